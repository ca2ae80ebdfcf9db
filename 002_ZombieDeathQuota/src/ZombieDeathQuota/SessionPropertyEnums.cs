namespace ZombieDeathQuota
{
    /// <summary>
    /// The slots of a network session's properties that the game fills (NetworkSessionProperties[(int)key]).
    /// </summary>
    public enum SPKeys
    {
        GameTypeKEY = 0,
        LobbyPrivacyKEY = 1,
    }

    /// <summary>
    /// The value stored in the session's GameTypeKEY slot.
    /// </summary>
    public enum SPGameTypes
    {
        OnlineMultiplayer,
    }

    /// <summary>
    /// The value stored in the session's LobbyPrivacyKEY slot: who may find and join the lobby.
    /// </summary>
    public enum SPLobbyPrivacy
    {
        OpenLobby,
        FriendsAndInvitesLobby,
    }

    /// <summary>
    /// A lobby's privacy as the screens see it, read back from the session's SPLobbyPrivacy.
    /// </summary>
    public enum LobbyType
    {
        NotKnownYet,
        OpenLobby,
        PrivateLobby,
    }
}

namespace ZombieDeathQuota
{
    /// <summary>
    /// Where the online gameplay screen goes when the session asks it to end.
    /// </summary>
    public enum EndSessionToScreen
    {
        DoNotEndSession,
        BackToLobby,
        MainMenu,
    }

    /// <summary>
    /// The online screen now active.
    /// </summary>
    public enum OnlineScreen
    {
        NotMultiplayer,
    }
}

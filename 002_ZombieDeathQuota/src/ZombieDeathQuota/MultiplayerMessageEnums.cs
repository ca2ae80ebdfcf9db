namespace ZombieDeathQuota
{
    /// <summary>
    /// A packet's first byte (its low 6 bits when flags ride along). A received value outside 1..MessageCount-1 is Invalid.
    /// </summary>
    public enum MultiplayerMessageType
    {
        Invalid = 0,
        SynchronizeClockTime,
        LobbyMenu,
        MovementData,
        MovementData_HittingOnePlayer,
        MovementData_Dieing,
        StartGameplay,
        MessageCount,
    }

    /// <summary>
    /// The game mode sent as a byte with StartGameplay; its value is the lobby menu's game mode setting (0, 1).
    /// </summary>
    public enum MultiplayerMessageGameMode
    {
        Activate = 0,
        Deathmatch = 1,
    }
}

namespace ZombieDeathQuota
{
    /// <summary>
    /// A player's look sensitivity during online play; same numbers as JoypadSensitivity (cast between them), stepped by +-1.
    /// </summary>
    public enum JoypadSensitivityOnlineMP
    {
        VeryLow = 0,
        Medium = 1,
        High = 2,
        VeryHigh = 3,
    }
}

namespace ZombieDeathQuota
{
    /// <summary>
    /// Whether a player holds a score zone.
    /// </summary>
    public enum ScoreZoneHolder
    {
        NotHeld,
        Held,
    }
}

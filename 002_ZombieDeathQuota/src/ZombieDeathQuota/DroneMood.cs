namespace ZombieDeathQuota
{
    /// <summary>
    /// What the drone ship is doing.
    /// </summary>
    public enum DroneMood
    {
        Wandering,
        Dieing,
    }
}

namespace ZombieDeathQuota
{
    /// <summary>
    /// The player model's animations (DudeAnimate has only the one).
    /// </summary>
    public enum DudeAnimName
    {
        Walk,
    }
}

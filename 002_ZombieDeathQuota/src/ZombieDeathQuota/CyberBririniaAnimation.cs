namespace ZombieDeathQuota
{
    /// <summary>
    /// The dog Bririnia's animations.
    /// </summary>
    public enum CyberBririniaAnimation
    {
        Idle,
        Wait,
        Howl,
    }
}

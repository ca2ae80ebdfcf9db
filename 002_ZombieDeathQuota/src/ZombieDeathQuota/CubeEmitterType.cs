namespace ZombieDeathQuota
{
    /// <summary>
    /// The particle simulation a CubeEmitter builds.
    /// </summary>
    public enum CubeEmitterType
    {
        NotSet,
        Blood,
        Fire,
        WaterSplash,
        RicochetMud,
        MuzzleFlashPistol,
        FlameThrower,
        ExplosionGrenade,
    }
}

namespace ZombieDeathQuota
{
    /// <summary>
    /// Which effect a playing cube emitter instance shows.
    /// </summary>
    public enum CubeEmitterInstanceName
    {
        NotSet,
        BloodGunshot,
        Fire,
        WaterSplash,
        RicochetMud,
        MuzzleFlashPistol,
        FlameThrower,
        ExplosionGrenade,
    }

    /// <summary>
    /// A variation of an emitter instance's look (the ghost dog's fire).
    /// </summary>
    public enum CubeEmitterInstanceExtraInfo
    {
        NotSet,
        Ghostdog,
    }

    /// <summary>
    /// Whether a cube emitter instance is playing.
    /// </summary>
    public enum CubeEmitterInstanceState
    {
        NotPlaying,
        Playing,
    }
}

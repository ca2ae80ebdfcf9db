namespace ZombieDeathQuota
{
    /// <summary>
    /// How a cube emitter's particle moves and looks.
    /// </summary>
    public enum CubeEmitterParticleType
    {
        NotSet,
        Fire,
        Blood1,
        Blood2,
        WaterSplash,
        RicochetMud,
        MuzzleFlashPistol,
        FlameThrower,
        ExplosionGrenade_Flame,
        ExplosionGrenade_Flash,
    }

    /// <summary>
    /// The eight corners of a particle's cube.
    /// </summary>
    public enum CubeEmitterVertexName
    {
        LeftTopFront,
        LeftBottomFront,
        LeftTopBack,
        LeftBottomBack,
        RightTopFront,
        RightBottomFront,
        RightTopBack,
        RightBottomBack,
    }
}

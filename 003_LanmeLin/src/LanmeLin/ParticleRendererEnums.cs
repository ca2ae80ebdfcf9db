namespace LanmeLin
{
    public enum ParticleRenderer_EffectName
    {
        Default_Simple,
        MultiTex,
        MultiTexMask,
    }

    public enum ParticleRenderer_ParticleType
    {
        Billboard,
        Sphere,
        Platonic_Icosa,
        Tube,
    }

    public enum ParticleRenderer_Space
    {
        WorldSpace,
    }

    public enum ParticleRendererSamplerState
    {
        LinearWrap,
        LinearClamp,
    }

    public enum ParticleRendererBlendState
    {
        AdditiveBlend,
        TransparentBlend,
    }

    public enum ParticleRendererDepthState
    {
        ZBufferNone,
        ZbufferNormal,
        ZbufferNoWrite,
    }
}

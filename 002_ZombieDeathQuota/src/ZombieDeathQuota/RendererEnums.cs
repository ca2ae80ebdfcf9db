namespace ZombieDeathQuota
{
    /// <summary>
    /// The renderer's scene lights.
    /// </summary>
    public enum LightType
    {
        Ambient,
        Key,
        Fill,
        Rim,
    }

    /// <summary>
    /// A level's weather, which picks the renderer's fog and lighting values.
    /// </summary>
    public enum FogAndLightingConditions
    {
        ClearDay,
        Foggy,
    }
}

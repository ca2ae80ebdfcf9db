namespace ZombieDeathQuota
{
    /// <summary>
    /// The game speed a start extra sets (GameStateManagementGame runs Hyper_1/2/3_Silly at 35/40/60 fps).
    /// </summary>
    public enum HyperSpeed
    {
        Normal,
        Hyper_1,
        Hyper_2,
        Hyper_3_Silly,
    }
}

namespace ZombieDeathQuota
{
    /// <summary>
    /// An experimental cube's material (dirt, rock, ...); no values are used yet.
    /// </summary>
    public enum ExCubeType
    {
    }

    /// <summary>
    /// An experimental cube's special role (e.g. a heart drop cube); no values are used yet.
    /// </summary>
    public enum SpecialCubeType
    {
    }
}

namespace ZombieDeathQuota
{
    /// <summary>
    /// Which way to turn towards a target.
    /// </summary>
    public enum AIHelperRotationalDirection
    {
        Neither,
        Left,
        Right,
    }
}

namespace ZombieDeathQuota
{
    /// <summary>
    /// The sign of a movement along one axis (CDHelpers.GetDirection).
    /// </summary>
    public enum CD_Direction
    {
        Negative,
        Positive,
    }
}

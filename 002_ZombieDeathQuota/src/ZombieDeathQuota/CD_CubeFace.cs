namespace ZombieDeathQuota
{
    /// <summary>
    /// The face of a level cube that a ray or point hits, naming the neighbour cell beyond it.
    /// </summary>
    public enum CD_CubeFace
    {
        NotSet,
        NoValidNeighbour,
        NegativeX,
        PositiveX,
        NegativeY,
        PositiveY,
        NegativeZ,
        PositiveZ,
    }
}

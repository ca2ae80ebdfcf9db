namespace LanmeLin
{
    /// <summary>
    /// The bands a value falls into, as sorted by CheapStateSorter.
    /// </summary>
    public enum CheapStates
    {
        state_A,
        state_B,
        state_C,
        NotSet,
    }
}

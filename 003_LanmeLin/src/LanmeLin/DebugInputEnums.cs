namespace LanmeLin
{
    /// <summary>
    /// The range a trigger's value is given in.
    /// </summary>
    public enum DebugInputRange
    {
        Triggers_ZeroToOne,
        Triggers_OneToZero,
    }

    /// <summary>
    /// A direction on the d-pad (or none).
    /// </summary>
    public enum DebugDPadDirection
    {
        Left,
        Right,
        Up,
        Down,
        Neutral,
    }
}

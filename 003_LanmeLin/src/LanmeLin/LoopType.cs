namespace LanmeLin
{
    /// <summary>
    /// What a counter does at its end: start again, stop, or turn back.
    /// </summary>
    public enum LoopType
    {
        Loop,
        OneWay,
        Reverse,
    }
}

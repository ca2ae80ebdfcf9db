namespace LanmeLin
{
    /// <summary>
    /// What a counter does at its end: start again, or stop.
    /// </summary>
    public enum LoopType
    {
        Loop,
        OneWay,
    }
}

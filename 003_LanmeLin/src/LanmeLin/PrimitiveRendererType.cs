namespace LanmeLin
{
    /// <summary>
    /// The kinds of primitive a PrimitiveRendererBatch holds.
    /// </summary>
    public enum PrimitiveRendererType
    {
        Quadrilateral,
        Line,
        ThickLine,
    }
}

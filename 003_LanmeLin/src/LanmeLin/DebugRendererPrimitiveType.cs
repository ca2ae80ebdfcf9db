namespace LanmeLin
{
    /// <summary>
    /// The shapes the debug renderer draws; each indexes its geometry's start index and primitive count (10 slots at most).
    /// </summary>
    public enum DebugRendererPrimitiveType
    {
        Line,
        Bone,
        Plane,
        Circle,
        Sphere,
        Arrow,
        CapsuleTube,
        Box,
    }
}

namespace ZombieDeathQuota.Tests.LanmeLin
{
    using System.Collections.Generic;
    using global::LanmeLin;
    using Microsoft.Xna.Framework;
    using Xunit;
    using ZombieDeathQuota.Tests.Harness;

    /// <summary>The debug renderer's shapes: where they are placed.</summary>
    [Collection(GameCollection.Name)]
    public class DebugRendererTests
    {
        readonly GameHarness harness;

        public DebugRendererTests(GameHarness harness)
        {
            this.harness = harness;
        }

        [Fact]
        public void ALineAlongTheDiagonalRunsFromItsStartToItsEnd()
        {
            Vector3 start = new Vector3(1, 2, 3), end = new Vector3(2, 3, 4);
            DebugRenderer.AddLine(start, end, Color.White);

            // the line shape runs from (0,0,0) to (0,0,1)
            Matrix world = harness.Field<LinkedList<DebugRendererPrimitive>>(typeof(DebugRenderer), "primitivesRenderList").Last.Value.positionAndRotation;
            AssertNear(start, Vector3.Transform(Vector3.Zero, world));
            AssertNear(end, Vector3.Transform(Vector3.Backward, world));
        }

        static void AssertNear(Vector3 expected, Vector3 actual)
        {
            Assert.Equal(expected.X, actual.X, 4);
            Assert.Equal(expected.Y, actual.Y, 4);
            Assert.Equal(expected.Z, actual.Z, 4);
        }
    }
}

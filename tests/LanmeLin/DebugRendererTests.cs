namespace ZombieDeathQuota.Tests.LanmeLin
{
    using System.Collections.Generic;
    using System.Linq;
    using global::LanmeLin;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Xunit;
    using ZombieDeathQuota.Tests.Harness;

    /// <summary>The debug renderer's shapes: where they are placed, and what the poly renderer draws (in the tests' game).</summary>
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

        [Fact]
        public void ACubeBottomInAColourFillsItsSquare()
        {
            int lit = harness.OnGameThread(() =>
            {
                GraphicsDevice device = harness.Game.GraphicsDevice;
                (BlendState, RasterizerState, SamplerState, DepthStencilState) gameStates = (device.BlendState, device.RasterizerState, device.SamplerStates[0], device.DepthStencilState);
                var polys = new DebugPolyRenderer();
                polys.LoadContent(device);
                polys.AddPrim_CubeBottom(Vector3.Zero, Color.White);

                // seen from above, the 0.5 square (at height 0.1) fills the target
                using var target = new RenderTarget2D(device, 16, 16, false, SurfaceFormat.Color, DepthFormat.Depth24);
                device.SetRenderTarget(target);
                device.Clear(Color.Black);
                polys.Draw(Matrix.CreateLookAt(new Vector3(0.25f, 5, 0.25f), new Vector3(0.25f, 0, 0.25f), Vector3.Forward),
                    Matrix.CreateOrthographic(0.5f, 0.5f, 1, 10));
                device.SetRenderTarget(null);
                (device.BlendState, device.RasterizerState, device.SamplerStates[0], device.DepthStencilState) = gameStates;  // the game's again

                Color[] pixels = new Color[16 * 16];
                target.GetData(pixels);
                return pixels.Count(pixel => pixel != Color.Black);
            });

            Assert.Equal(16 * 16, lit);
        }

        static void AssertNear(Vector3 expected, Vector3 actual)
        {
            Assert.Equal(expected.X, actual.X, 4);
            Assert.Equal(expected.Y, actual.Y, 4);
            Assert.Equal(expected.Z, actual.Z, 4);
        }
    }
}

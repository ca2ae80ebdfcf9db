using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ZombieDeathQuota
{
    /// <summary>
    /// Draws the cube type pickups (first aid packs, biohazard containers, grenades, ammo): each one is a
    /// cube filling its cell of the level, coloured by its type and lit by the level's light at that cell.
    /// PickupManager adds the pickups each update; they are all drawn in one call.
    ///
    /// The layout is ShadowRenderer's (instanced cubes, up to MaxNumberOfPickupsPerDrawCall a draw):
    /// one cube is built once, and each frame it is copied to every pickup's position.
    /// </summary>
    public class PickupRenderer
    {
        const int MaxNumberOfPickupsPerDrawCall = 200;
        const int NumVerticesPerCube = 36;

        GraphicsDevice graphicsDevice;
        DynamicVertexBuffer vertexBuffer;
        BasicEffect effectPickupCubes;

        int iNextAvailable;

        // this frame's pickups: the corner of their cell, and their colour (lit)
        Vector3[] pickupPositions;
        Color[] pickupColours;

        // one cube of size 1 from (0,0,0) to (1,1,1): position, and a shade per face
        Vector3[] cubeVertices;
        float[] cubeVertexShades;

        // each frame's copies, sent to vertexBuffer
        VertexPositionColor[] pickupVertices;

        public PickupRenderer()
        {
            graphicsDevice = null;
            vertexBuffer = null;
            effectPickupCubes = null;
            iNextAvailable = 0;
            pickupPositions = new Vector3[MaxNumberOfPickupsPerDrawCall];
            pickupColours = new Color[MaxNumberOfPickupsPerDrawCall];
            cubeVertices = new Vector3[NumVerticesPerCube];
            cubeVertexShades = new float[NumVerticesPerCube];
            pickupVertices = new VertexPositionColor[MaxNumberOfPickupsPerDrawCall * NumVerticesPerCube];
        }

        internal void LoadAndInitialise(GraphicsDevice graphicsDev, ContentManager content)
        {
            graphicsDevice = graphicsDev;

            effectPickupCubes = new BasicEffect(graphicsDev);
            effectPickupCubes.VertexColorEnabled = true;
            effectPickupCubes.LightingEnabled = false;
            effectPickupCubes.TextureEnabled = false;
            effectPickupCubes.World = Matrix.Identity;
            effectPickupCubes.FogEnabled = true;

            vertexBuffer = new DynamicVertexBuffer(graphicsDev, VertexPositionColor.VertexDeclaration, MaxNumberOfPickupsPerDrawCall * NumVerticesPerCube, BufferUsage.WriteOnly);
            BuildCube();
        }

        /// <summary>
        /// Each face is two clockwise triangles seen from outside (the default culling removes the back faces).
        /// </summary>
        private void BuildCube()
        {
            int f = 0;
            //      outward normal      u               v               shade
            BuildCubeFace(ref f, Vector3.Up,         Vector3.Right,  Vector3.Backward, 1.0f);  // Top
            BuildCubeFace(ref f, Vector3.Down,       Vector3.Backward, Vector3.Right,  0.5f);  // Bottom
            BuildCubeFace(ref f, Vector3.Right,      Vector3.Backward, Vector3.Up,     0.8f);  // Right
            BuildCubeFace(ref f, Vector3.Left,       Vector3.Up,     Vector3.Backward, 0.8f);  // Left
            BuildCubeFace(ref f, Vector3.Backward,   Vector3.Up,     Vector3.Right,    0.65f); // Front (+Z)
            BuildCubeFace(ref f, Vector3.Forward,    Vector3.Right,  Vector3.Up,       0.65f); // Back (-Z)
        }

        /// <summary>
        /// u x v must point into the cube (-normal) for the triangles to be clockwise from outside.
        /// </summary>
        private void BuildCubeFace(ref int f, Vector3 normal, Vector3 u, Vector3 v, float shade)
        {
            Vector3 centre = new Vector3(0.5f, 0.5f, 0.5f) + (normal * 0.5f);
            Vector3 p0 = centre - (u * 0.5f) - (v * 0.5f);
            Vector3 p1 = centre + (u * 0.5f) - (v * 0.5f);
            Vector3 p2 = centre + (u * 0.5f) + (v * 0.5f);
            Vector3 p3 = centre - (u * 0.5f) + (v * 0.5f);

            Vector3[] corners = { p0, p1, p2, p0, p2, p3 };

            for (int i = 0; i < corners.Length; ++i)
            {
                cubeVertices[f] = corners[i];
                cubeVertexShades[f] = shade;
                f++;
            }
        }

        public void ResetForThisFrame()
        {
            iNextAvailable = 0;
        }

        public void AddPickupToDrawThisFrame(PickupItemNames pickup_type, CanvasInt3 position)
        {
            if (iNextAvailable >= MaxNumberOfPickupsPerDrawCall) return;

            float light = World.Cubes.GetAmbientLightTransferAmount(position.iX, position.iY, position.iZ);

            pickupPositions[iNextAvailable] = position.ToVec3();
            pickupColours[iNextAvailable] = GetPickupColour(pickup_type) * light;
            pickupColours[iNextAvailable].A = 255;
            iNextAvailable++;
        }

        static Color GetPickupColour(PickupItemNames pickup_type)
        {
            switch (pickup_type)
            {
                case PickupItemNames.Heatlh_FirstAidPack: return new Color(225, 40, 40);    // red, as the hearts
                case PickupItemNames.BioHazard: return new Color(130, 230, 30);             // toxic green
                case PickupItemNames.Grenades: return new Color(75, 100, 45);               // army green
                case PickupItemNames.Ammo: return new Color(205, 160, 50);                  // brass
                default: return Color.Gray;
            }
        }

        bool AnyCubesToDraw()
        {
            return iNextAvailable > 0;
        }

        internal void DrawPickupItems()
        {
            if (!AnyCubesToDraw()) return;

            int f = 0;

            for (int iCube = 0; iCube < iNextAvailable; ++iCube)
            {
                Vector3 corner = pickupPositions[iCube];
                Color colour = pickupColours[iCube];

                for (int i = 0; i < NumVerticesPerCube; ++i)
                {
                    Color shaded = colour * cubeVertexShades[i];
                    shaded.A = 255;
                    pickupVertices[f] = new VertexPositionColor(corner + cubeVertices[i], shaded);
                    f++;
                }
            }

            vertexBuffer.SetData(pickupVertices, 0, f, SetDataOptions.Discard);

            graphicsDevice.SetVertexBuffer(vertexBuffer);
            graphicsDevice.Indices = null;

            graphicsDevice.BlendState = BlendState.Opaque;
            graphicsDevice.DepthStencilState = DepthStencilState.Default;

            Matrix view = World.Hack_ViewMatrix;
            effectPickupCubes.View = view;
            effectPickupCubes.Projection = Matrix.Invert(view) * World.ViewProjectionMatrix;

            effectPickupCubes.FogStart = Renderer.GetGlobalGraphicSettings_FogStart();
            effectPickupCubes.FogEnd = Renderer.GetGlobalGraphicSettings_FogEnd();
            effectPickupCubes.FogColor = Renderer.GetGlobalGraphicSettings_FogColour();

            effectPickupCubes.CurrentTechnique.Passes[0].Apply();
            graphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, iNextAvailable * (NumVerticesPerCube / 3));
        }
    }
}

/*
 * Draws up to 400 flat shadow quads per frame with at most two draw calls. A fixed vertex buffer
 * holds 200 identical horizontal quads, each tagged with its copy index in the vertex colour's
 * alpha. Each frame, callers run ResetForThisFrame and then AddShadowToDrawThisFrame, which packs
 * position and strength into two 200-entry Vector4 arrays. DrawShadows passes each array to the
 * effect as PickupPositions and draws one quad per stored entry. LoadAndInitialise must run first;
 * it also builds a byte texture that marks every level collision cube.
 */
using LanmeLin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ZDQContentPipelineFiles;

namespace ZombieDeathQuota
{
    public class ShadowRenderer
    {
        /// <summary>
        /// Sets both the length of each position array and the number of quads in the vertex
        /// buffer, so one draw call covers at most this many shadows.
        /// </summary>
        const int MaxNumberOfPickupsPerDrawCall = 200;
        /// <summary>
        /// Two arrays of 200 give room for 400 shadows; additions past this are dropped.
        /// </summary>
        const int MaxNumberOfShadowsPerFrame = 400;

        GraphicsDevice graphicsDevice;
        VertexBuffer vertexBuffer;

        Effect effectInstancedCubes;
        Texture2D cubesLookupTexture;

        /// <summary>
        /// Shadows added since the last reset: entries 0-199 go to the first array and 200-399 to
        /// the second.
        /// </summary>
        int iNextAvailable;

        // buffers of shaders to fill up, and pass into the shader
        Vector4[] shadowsPositionAndStrengthBuffer1;
        Vector4[] shadowsPositionAndStrengthBuffer2;

        public ShadowRenderer()
        {
            graphicsDevice = null;
            vertexBuffer = null;
            effectInstancedCubes = null;
            cubesLookupTexture = null;
            iNextAvailable = 0;
            shadowsPositionAndStrengthBuffer1 = new Vector4[MaxNumberOfPickupsPerDrawCall];
            shadowsPositionAndStrengthBuffer2 = new Vector4[MaxNumberOfPickupsPerDrawCall];
            for (int i = 0; i < MaxNumberOfPickupsPerDrawCall; ++i)
            {
                shadowsPositionAndStrengthBuffer1[i] = new Vector4();
                shadowsPositionAndStrengthBuffer2[i] = new Vector4();
            }
        }

        /// <summary>
        /// The slot is clamped to 0..199, so 250 writes slot 199. An iBuffer other than 0 or 1
        /// writes nothing.
        /// </summary>
        void WriteToShadowsPositionAndStrengthBuffer(int iBuffer, int iPosInBuffer, Vector4 vec4)
        {
            // "clamp" to the buffer
            if (iPosInBuffer < 0) iPosInBuffer = 0;
            else if (iPosInBuffer >= MaxNumberOfPickupsPerDrawCall) iPosInBuffer = MaxNumberOfPickupsPerDrawCall - 1;

            if (iBuffer == 0) shadowsPositionAndStrengthBuffer1[iPosInBuffer] = vec4;
            else if (iBuffer == 1) shadowsPositionAndStrengthBuffer2[iPosInBuffer] = vec4;
        }
        
        /// <summary>
        /// Sets graphicsDevice before CreateCubesLookupTexture, which needs it. The buffer has room
        /// for 12*3*200 = 7200 vertices, and BuildCubes fills the first 1200.
        /// </summary>
        internal void LoadAndInitialise(GraphicsDevice graphicsDev, ContentManager content, ZombieLevelFile zombielevel)
        {
            graphicsDevice = graphicsDev;
            effectInstancedCubes = content.Load<Effect>("ShadowEffect");

            vertexBuffer = new VertexBuffer(graphicsDev,VertexPositionColorTexture.VertexDeclaration,12 * 3 * 200,BufferUsage.WriteOnly);
            BuildCubes();
            CreateCubesLookupTexture(zombielevel);
            effectInstancedCubes.Parameters["CubeLookupTex"].SetValue(cubesLookupTexture);
        }

        /// <summary>
        /// Reads collisionCubeData in groups of four and uses the first three values as X, Y, Z.
        /// Each cube's linear index is marked 255. The 1024*2048 bytes match the Alpha8 texture at
        /// one byte per texel. The largest index, 1,999,999, fits. Example: cube (6,1,6) gives
        /// index 41206, which is texel column 246, row 40.
        /// </summary>
        internal void CreateCubesLookupTexture(ZombieLevelFile zombielevel)
        {
            byte[] cubes_lookup = new byte[1024 * 2 * 1024];
            int i;
            for (i = 0; i < (1024 * 2 * 1024); ++i) cubes_lookup[i] = 0;
            int iMax = zombielevel.collisionCubeData.Length;
            int spatialIndex = 0;
            for (int i_index_array = 0; i_index_array < iMax; i_index_array += 4)
            {
                spatialIndex = this.ConvertSpatialIndex(zombielevel.collisionCubeData[i_index_array + 0], zombielevel.collisionCubeData[i_index_array + 1], zombielevel.collisionCubeData[i_index_array + 2]);
                cubes_lookup[spatialIndex] = 255;
            }

            // SetData fills the texture row by row, so index i lands at column i % 1024, row i /
            // 1024.
            cubesLookupTexture = new Texture2D(graphicsDevice, 1024, 2048, false, SurfaceFormat.Alpha8);
            cubesLookupTexture.SetData(cubes_lookup);
        }

        /// <summary>
        /// Turns a texel column and row back into the same linear index used by the byte array.
        /// </summary>
        public int DebugCSpatialIndex(int iX, int iY) { return iX + (iY * (1024)); }

        void DebugTestValues(byte[] cubes_lookup)
        {
            cubes_lookup[ConvertSpatialIndex(6, 1, 6)] = 255;
            int sixsix = ConvertSpatialIndex(6, 1, 6);
            for (int Y = 0; Y < 200; ++Y)
            {
                for (int X = 0; X < 200; ++X)
                {
                    for (int red = 0; red < 50; ++red)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Clamps to a 200 x 50 x 200 grid, so out-of-range input lands on the nearest edge cell:
        /// (-3, 60, 250) becomes (0, 49, 199).
        /// </summary>
        void ValidateIndex_KeepAtEnds(ref int iX, ref int iY, ref int iZ)
        {
            if (iX < 0) iX = 0;
            else if (iX >= 200) iX = 200 - 1;
            if (iY < 0) iY = 0;
            else if (iY >= 50) iY = 50 - 1;
            if (iZ < 0) iZ = 0;
            else if (iZ >= 200) iZ = 200 - 1;
        }

        /// <summary>
        /// X varies fastest, then Z, then Y, in layers of 200*200. Example: (6,1,6) gives 6 + 1200
        /// + 40000 = 41206.
        /// </summary>
        public int ConvertSpatialIndex(int iX, int iY, int iZ)
        {
            ValidateIndex_KeepAtEnds(ref iX, ref iY, ref iZ);
            int index = iX + (iZ * 200) + (200 * 200 * iY);
            return index;
        }

        /// <summary>
        /// Puts the normal in RGB and the index in alpha as i/255. Indices up to 199 fit in one
        /// byte. The float Color constructor clamps to 0..1, so negative normal components become
        /// 0.
        /// </summary>
        Color EncodeNormalAndVertexIndex(Vector3 vert, int i)
        {
            float colx_0_1 = vert.X;
            float coly_0_1 = vert.Y;
            float colz_0_1 = vert.Z;
            float w_0_1 = ((float)i) / 255.0f;
            return new Color(colx_0_1, coly_0_1, colz_0_1, w_0_1);
        }

        /// <summary>
        /// Only the top face is used. Indices 16-19 form the triangles (16,17,18) and (16,18,19) at
        /// y = 0, a horizontal unit quad from -0.5 to 0.5 in X and Z. This quad is copied 200 times
        /// at 6 vertices each, giving 1200 vertices. Every copy has the same positions and UVs, so
        /// only the alpha index tells copies apart.
        /// </summary>
        private void BuildCubes()
        {
            float Z = -0.5f;
            float z = 0.5f;
            float y = 0;
            Vector3[] testv =
            {
                new Vector3(Z,z,z),new Vector3(z,z,z),new Vector3(z,Z,z),	new Vector3(Z,Z,z), 	// Front
            new Vector3(z,z,z),new Vector3(z,z,Z),new Vector3(z,Z,Z),	new Vector3(z,Z,z), 	// Right
            new Vector3(z,z,Z),new Vector3(Z,z,Z),new Vector3(Z,Z,Z),	new Vector3(z,Z,Z), 	// Back
            new Vector3(Z,z,Z),new Vector3(Z,z,z),new Vector3(Z,Z,z),	new Vector3(Z,Z,Z), 	// Left
            new Vector3(Z,y,z),new Vector3(Z,y,Z),new Vector3(z,y,Z),	new Vector3(z,y,z), 	// Top
            new Vector3(z,y,z),new Vector3(z,y,Z),new Vector3(Z,y,Z),    new Vector3(Z,y,z)      //Bottom
            };



            // With both factors 1 and both offsets 0, the top-face UVs reduce to (0,0), (1,0),
            // (1,1), (0,1).
            float factor_u = 1;
            float factor_v = 1;

            const float u0 = 0; // border around the base 1.0f
            const float v0 = 0; // border aruond the base 1.0f
            const float A0 = 1.0f;
            const float B0 = 0.0f;
            float A = A0 / factor_u;
            float B = B0 / factor_u;
            float C = 1.0f / factor_v;
            float D = 0.0f;

            float A2 = u0 / factor_u;
            float B2 = v0 / factor_u;
            float C2 = (u0 + A0) / factor_v;
            float D2 = (v0 + B0) / factor_v;
            Vector2[] uvs =
            {
                new Vector2(B+A2, D2), new Vector2(A+B+A2, D2),new Vector2(A+B+A2, C2),new Vector2(B+A2, C2), 	// Front
                new Vector2(B+A2, D2), new Vector2(A+B+A2, D2),new Vector2(A+B+A2, C2),new Vector2(B+A2, C2), 	// Right
                new Vector2(B+A2, D2), new Vector2(A+B+A2, D2),new Vector2(A+B+A2, C2),new Vector2(B+A2, C2), 	// Back
                new Vector2(B+A2, D2), new Vector2(A+B+A2, D2),new Vector2(A+B+A2, C2),new Vector2(B+A2, C2), 	// Left
                new Vector2(0+B2, D2), new Vector2(A+B2, D2), new Vector2(A+B2, C2),new Vector2(0+B2, C2), 	// Top
                new Vector2(0+B2, D2), new Vector2(A+B2, D2), new Vector2(A+B2, C2),new Vector2(0+B2, C2), 	// Bottom
            };

            Vector3[] normals =
            {
                new Vector3(0,0,1),new Vector3(0,0,1),new Vector3(0,0,1),new Vector3(0,0,1),	// Front
                new Vector3(1,0,0),new Vector3(1,0,0),new Vector3(1,0,0),new Vector3(1,0,0),	// Right
                new Vector3(0,0,0),new Vector3(0,0,0),new Vector3(0,0,0),new Vector3(0,0,0),	// Back
                new Vector3(0,0,0),new Vector3(0,0,0),new Vector3(0,0,0),new Vector3(0,0,0), // Left
                new Vector3(0,1,0),new Vector3(0,1,0),new Vector3(0,1,0),new Vector3(0,1,0),	// Top
                new Vector3(0,0,-0),new Vector3(0,0,-0),new Vector3(0,0,-0),new Vector3(0,0,-0),// Bottom
            };
            int[] indices = { 16, 17, 18, 16, 18, 19 }; // top only

            int cubeCount = 200;
            int nVert = cubeCount * 6;
            VertexPositionColorTexture[] cube_verts = new VertexPositionColorTexture[nVert];

            int f = 0;
            int indice;
            for (int iCube = 0; iCube < cubeCount; ++iCube)
            {
                for (indice = 0; indice < 6; indice++)
                {
                    cube_verts[f] = new VertexPositionColorTexture(testv[indices[indice]], EncodeNormalAndVertexIndex(normals[indices[indice]], iCube), uvs[indices[indice]]);
                    f++;
                }
            }

            vertexBuffer.SetData(cube_verts);
        }

        /// <summary>
        /// Only the count is reset, and the arrays keep old values. That is harmless because the
        /// draw counts come from iNextAvailable, so entries past it are never drawn.
        /// </summary>
        public void ResetForThisFrame()
        {
            iNextAvailable = 0;
        }

        /// <summary>
        /// Packs two clamped values into one float as strength*100 + diameter*100*1000. Example:
        /// strength 0.5 and diameter 2 give 50 + 200000 = 200050.
        /// </summary>
        float EncodeShadowStrengthAndSize(float strength_0_1, float size_diameter_0_5)
        {
            strength_0_1 = MathHelper.Clamp(strength_0_1, 0, 1);
            strength_0_1 = 100 * strength_0_1;
            size_diameter_0_5 = MathHelper.Clamp(size_diameter_0_5, 0, 5);
            size_diameter_0_5 = 100 * size_diameter_0_5;
            float encoded_0_1 = strength_0_1 + (size_diameter_0_5 * (1000));
            return encoded_0_1;
        }

        /// <summary>
        /// Moves a cube coordinate to the middle of the cell in X and Z, just above its base in Y:
        /// (3,2,7) becomes (3.5, 2.01, 7.5). The value 0.3 is passed as the w value.
        /// </summary>
        public void AddShadowToDrawThisFrame(CanvasInt3 centre_of_shadow_position)
        {
            Vector3 centre_0_1 = centre_of_shadow_position.ToVec3();
            float shadowDiameter = 0.3f;
            const float _addHalfToXZ = 0.5f;
            const float _addQuarterToY = 0.01f;
            centre_0_1.X += _addHalfToXZ;
            centre_0_1.Y += _addQuarterToY;
            centre_0_1.Z += _addHalfToXZ;
            AddShadowToDrawThisFrame(centre_0_1, shadowDiameter);
        }

        /// <summary>
        /// Returns without effect once 400 shadows are stored. Otherwise entry n goes to slot n of
        /// the first array, or slot n-200 of the second; for example, n = 230 goes to slot 30 of
        /// the second. Strength is stored unchanged in w.
        /// </summary>
        public void AddShadowToDrawThisFrame(Vector3 centre_of_shadow_position, float strength)
        {
            if (iNextAvailable >= MaxNumberOfShadowsPerFrame) return;
            int I_buffer;
            int i_pos_in_buffer;
            if (iNextAvailable >= MaxNumberOfPickupsPerDrawCall)
            {
                I_buffer = 1;
                i_pos_in_buffer = iNextAvailable - MaxNumberOfPickupsPerDrawCall;
            }
            else
            {
                I_buffer = 0;
                i_pos_in_buffer = iNextAvailable;
            }

            float combo = strength;
            WriteToShadowsPositionAndStrengthBuffer(I_buffer, i_pos_in_buffer, new Vector4(centre_of_shadow_position.X, centre_of_shadow_position.Y, centre_of_shadow_position.Z, combo));
            iNextAvailable++;
        }

        int GetNumberOfCubesToDrawThisFrame()
        {
            return iNextAvailable;
        }

        /// <summary>
        /// The first buffer gets min(count, 200), and the second gets count - 200 clamped to
        /// 0..200. Example: 230 gives 200 and 30, and 50 gives 50 and 0. Any other buffer number
        /// gives 0.
        /// </summary>
        int GetNumberOfCubesToDrawForBuffer(int i_buffer)
        {
            // buffer 0 - assume not dealing with more than 200, otherwise the test at the bottom is incomplete
            if (i_buffer == 0) { if (iNextAvailable >= MaxNumberOfPickupsPerDrawCall) return MaxNumberOfPickupsPerDrawCall; else return iNextAvailable; }
            else if (i_buffer == 1)
            {
                //keep as a test in case we ever deal with more than 200
                int result = iNextAvailable - MaxNumberOfPickupsPerDrawCall;
                if (result < 0) return 0;
                else if (result >= MaxNumberOfPickupsPerDrawCall) return MaxNumberOfPickupsPerDrawCall;
                else return result;
            }
            return 0;
        }

        bool AnyCubesToDraw()
        {
            return iNextAvailable > 0;
        }

        /// <summary>
        /// Sets render state and effect parameters, then draws the first array's shadows. If more
        /// than 200 were added, it swaps in the second array and applies the pass again before the
        /// second draw.
        /// </summary>
        internal void DrawShadows()
        {
            if (!AnyCubesToDraw()) return;

            effectInstancedCubes.CurrentTechnique = effectInstancedCubes.Techniques[0];

            graphicsDevice.SetVertexBuffer(vertexBuffer);
            // Drawing is non-indexed, so shadow k uses vertices 6k..6k+5 of the buffer.
            graphicsDevice.Indices = null;


            // Shadows blend over the scene and are hidden behind nearer geometry, but with depth
            // read-only they do not write depth.
            graphicsDevice.BlendState = BlendState.AlphaBlend;
            graphicsDevice.DepthStencilState = DepthStencilState.DepthRead;

            effectInstancedCubes.Parameters["ViewProj"].SetValue(World.ViewProjectionMatrix);
            effectInstancedCubes.Parameters["EyePosition"].SetValue(World.EyePosition);
            effectInstancedCubes.Parameters["PickupPositions"].SetValue(shadowsPositionAndStrengthBuffer1);
            effectInstancedCubes.Parameters["ShadowRadius"].SetValue(1.7f);
            float fogStart = Renderer.GetGlobalGraphicSettings_FogStart();
            float fogEnd = Renderer.GetGlobalGraphicSettings_FogEnd();
            Vector3 fogColour = Renderer.GetGlobalGraphicSettings_FogColour();
            effectInstancedCubes.Parameters["FogStart"].SetValue(fogStart);
            effectInstancedCubes.Parameters["FogEnd"].SetValue(fogEnd);
            effectInstancedCubes.Parameters["FogColor"].SetValue(fogColour);


            // Applied after every parameter is set so the draw sees these values.
            effectInstancedCubes.CurrentTechnique.Passes[0].Apply();
            int noCubesToDraw_buffer_0 = GetNumberOfCubesToDrawForBuffer(0);
            int noCubesToDraw_buffer_1 = GetNumberOfCubesToDrawForBuffer(1);

            // Two triangles per shadow from vertex 0 means n shadows use quads 0..n-1, whose alpha
            // indices match array slots 0..n-1.
            if (noCubesToDraw_buffer_0 > 0)
                graphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, noCubesToDraw_buffer_0 * 2);

            if (noCubesToDraw_buffer_1 > 0)
            {
                // The same quads 0..m-1 are drawn again, now indexing into the second array; the
                // pass must be re-applied to upload it.
                effectInstancedCubes.Parameters["PickupPositions"].SetValue(shadowsPositionAndStrengthBuffer2);
                effectInstancedCubes.CurrentTechnique.Passes[0].Apply();
                graphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, noCubesToDraw_buffer_1 * 2);
            }

        }
    }
}

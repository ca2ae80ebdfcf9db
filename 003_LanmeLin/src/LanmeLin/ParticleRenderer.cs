/*
 * Particles are collected as instances in a fixed array of up to 500 entries, grouped into batches
 * that each cover a contiguous slice, and drawn with one hardware-instanced draw call per batch.
 * LoadContent must run first to create the device, effect, model, default textures and instance
 * buffer. Each frame, callers use SetEffectState to pass the matrices, StartNewBatch to open a
 * batch and set up the public CurrentPrimitiveBatch, and AddPolygon to add particles, then call
 * DrawCached. DrawCached closes the open batch, uploads each batch's slice and draws it, then puts
 * the device state back to defaults. RemoveAllPrimitiveBatches rewinds the shared write index and
 * batch pool for the next frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LanmeLin
{
    public class ParticleRenderer
    {
#region Fields

        /// <summary>
        /// Sets the size of the CPU instance array and the GPU instance buffer; AddPolygon silently
        /// drops particles once this many have been written.
        /// </summary>
        const int MaxNumberOfVertices = 500;

        ContentManager contentManager;
        GraphicsDevice graphicsDevice;
        Effect renderSimplePolygons;
        Model particlePrimitives;

        #region render state

        ParticleRendererTexture defaultParticleTexture;
        ParticleRendererTexture defaultGradientTexture;

        Matrix viewMat;
        Matrix projectionMat;
        Matrix worldMat;
        Matrix cameraAxesMat;

        /// <summary>
        /// CPU-side instance data; only entries below indexNextVertexToWrite are valid this frame,
        /// and each batch owns the slice from its startIndex for numPrimitives entries.
        /// </summary>
        ParticleBuffer[] polygonBuffer;
        /// <summary>
        /// Next free slot in polygonBuffer; EndBatch also uses it as the end of the open batch.
        /// </summary>
        int indexNextVertexToWrite;

        /// <summary>
        /// Pool of batch objects: DispenseNextFree hands one out and ClearAll returns them all.
        /// </summary>
        public ActiveAndInactiveLists<ParticleRendererBatch> listOfBatches;
        /// <summary>
        /// Batch that receives newly added particles; null before the first StartNewBatch and after
        /// RemoveAllPrimitiveBatches.
        /// </summary>
        public ParticleRendererBatch CurrentPrimitiveBatch;
        bool runOutOfVertices;

        #endregion

        #region stuff for hardware instancing

        /// <summary>
        /// Per-instance vertex stream, refilled with Discard for every batch drawn.
        /// </summary>
        DynamicVertexBuffer instanceVertexBuffer;
        /// <summary>
        /// Chosen per batch in SetStateForParticleBatch and read by DrawModelHardwareInstancing, so
        /// the mesh must be chosen before the draw.
        /// </summary>
        ModelMeshPart meshPart;
        /// <summary>
        /// Reused binding pair: slot 0 holds the mesh geometry and slot 1 holds the per-instance
        /// data.
        /// </summary>
        VertexBufferBinding[] dualVBs;

        // Struct describing the vertex format used for hardware instancing - Per particles stuff.
        static VertexDeclaration instanceVertexDeclaration = new VertexDeclaration
        (
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 1),
            new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.BlendWeight, 0),
            new VertexElement(24, VertexElementFormat.Vector3, VertexElementUsage.BlendWeight, 1),
            new VertexElement(36, VertexElementFormat.Color, VertexElementUsage.Color, 0),
            new VertexElement(40, VertexElementFormat.Vector2, VertexElementUsage.BlendWeight, 2),
            new VertexElement(48, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 3),
            new VertexElement(64, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 4),
            new VertexElement(80, VertexElementFormat.Vector3, VertexElementUsage.BlendWeight, 5),
            new VertexElement(92, VertexElementFormat.Byte4, VertexElementUsage.BlendWeight, 6),
            new VertexElement(96, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 7),
            new VertexElement(112, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 8),
            new VertexElement(128, VertexElementFormat.Vector3, VertexElementUsage.BlendWeight, 9)
        );

        #endregion

#endregion

#region Initialization

        /// <summary>
        /// Allocates only CPU-side state; the device, effect, model and instance buffer stay null
        /// until LoadContent, so nothing can be drawn before it runs.
        /// </summary>
        public ParticleRenderer()
        {
            contentManager = null;
            graphicsDevice = null;
            renderSimplePolygons = null;
            particlePrimitives = null;
            defaultParticleTexture = new ParticleRendererTexture();
            defaultGradientTexture = new ParticleRendererTexture();

            viewMat = Matrix.Identity;
            projectionMat = Matrix.Identity;
            worldMat = Matrix.Identity;
            cameraAxesMat = Matrix.Identity;

            polygonBuffer = new ParticleBuffer[MaxNumberOfVertices];
            indexNextVertexToWrite = 0;

            // Replaces the identity view and projection assigned just above.
            SetSensibleDefaults();

            // The pool builds new batch objects through ParticleRendererBatch.CreateNewInstance.
            listOfBatches = new ActiveAndInactiveLists<ParticleRendererBatch>(
                        new ActiveAndInactiveLists<ParticleRendererBatch>.CreateInstanceOfItem(ParticleRendererBatch.CreateNewInstance), MaxNumberOfVertices);
            CurrentPrimitiveBatch = null;
            runOutOfVertices = false;

            dualVBs = new VertexBufferBinding[2];
        }

        /// <summary>
        /// Default camera: eye at the origin looking down -Z with Y up, a vertical field of view of
        /// 1 radian, aspect ratio 1, and near and far planes at 0.1 and 10.
        /// </summary>
        private void SetSensibleDefaults()
        {
            worldMat = Matrix.Identity;
            viewMat = Matrix.CreateLookAt(Vector3.Zero, Vector3.Forward, Vector3.Up);
            projectionMat = Matrix.CreatePerspectiveFieldOfView(1, 1, 0.1f, 10);
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        public void LoadContent(GameServiceContainer gameServices)
        {
            // LoadContent expects gameServices to hold an IGraphicsDeviceService; the device comes
            // from it.
            IGraphicsDeviceService graphicsDeviceService = (IGraphicsDeviceService)gameServices.GetService(typeof(IGraphicsDeviceService));

            // All assets below load relative to the "SyvoFenContent" root directory.
            contentManager = new ContentManager(gameServices, "SyvoFenContent");
            graphicsDevice = graphicsDeviceService.GraphicsDevice;

            renderSimplePolygons = contentManager.Load<Effect>("ParticleInstanceRenderer");
            particlePrimitives = contentManager.Load<Model>("ParticlePrimitives");

            // The cell counts given here are what the shader receives for batches that have no
            // first colour texture of their own.
            defaultParticleTexture.Initialize(contentManager, "SimpleParticle1", 4, 4);
            defaultGradientTexture.Initialize(contentManager, "Gradients", 1, 16);

            // The buffer has the same capacity as polygonBuffer, so any batch slice of it fits in
            // a single SetData.
            instanceVertexBuffer = new DynamicVertexBuffer(graphicsDevice, instanceVertexDeclaration, MaxNumberOfVertices, BufferUsage.WriteOnly);
        }

#endregion


#region Public Interface

        /// <summary>
        /// Only stores the matrices; view and projection reach the effect at the next DrawBatches.
        /// </summary>
        public void SetEffectState(ref Matrix world, ref Matrix view, ref Matrix projection)
        {
            worldMat = world;
            viewMat = view;
            projectionMat = projection;
        }

        /// <summary>
        /// Same as the overload above, but also stores the camera axes matrix.
        /// </summary>
        public void SetEffectState(ref Matrix world, ref Matrix view, ref Matrix projection, ref Matrix cameraAxes)
        {
            worldMat = world;
            viewMat = view;
            projectionMat = projection;
            cameraAxesMat = cameraAxes;
        }

        /// <summary>
        /// View and projection are set once for all batches. EndBatch runs first so the open batch
        /// gets its count before the loop reads it.
        /// </summary>
        public void DrawBatches()
        {
            renderSimplePolygons.Parameters["View"].SetValue(viewMat);
            renderSimplePolygons.Parameters["Projection"].SetValue(projectionMat);

            EndBatch();
            foreach (ParticleRendererBatch primBatch in listOfBatches.active)
            {
                // Skips batches with no particles, such as one opened by StartNewBatch when
                // nothing was added after it.
                if (primBatch.numPrimitives == 0) continue;

                // Sets state and draws, one batch at a time, in the order the pool lists its
                // active batches.
                SetStateForParticleBatch(primBatch);
            }
        }

        /// <summary>
        /// For one batch, sets the blend, depth and rasterizer state, the technique, the texture
        /// parameters and samplers, then picks the mesh part, applies pass 0 and issues the
        /// instanced draw.
        /// </summary>
        private void SetStateForParticleBatch(ParticleRendererBatch primBatch)
        {
            int techNum = 0;
            // If the batch value matches none of the handled cases, the blend or depth state is
            // not changed and keeps whatever the previous batch or caller set.
            SetState_BlendState(primBatch);

            renderSimplePolygons.Parameters["DebugTestValue"].SetValue(2f);
            
            // CullCounterClockwise drops triangles wound counter-clockwise on screen; CullNone
            // draws both faces.
            if (primBatch.cullBackFacingTriangles == true)
                graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            else
                graphicsDevice.RasterizerState = RasterizerState.CullNone;

            if (primBatch.effectTypeUsed == ParticleRenderer_EffectName.Default_Simple)
                techNum = 0;
            else if (primBatch.effectTypeUsed == ParticleRenderer_EffectName.MultiTex)
                techNum = 0;
            else if (primBatch.effectTypeUsed == ParticleRenderer_EffectName.MultiTexMask)
                techNum = 0;
            
            renderSimplePolygons.CurrentTechnique = renderSimplePolygons.Techniques[techNum];
                        
            // A batch with no first colour texture uses the default particle sheet, with linear
            // clamp filtering on sampler 0.
            if (primBatch.colourTexture1.texture != null)
            {
                renderSimplePolygons.Parameters["ColTexture1"].SetValue(primBatch.colourTexture1.texture);
                renderSimplePolygons.Parameters["tex1NumCellsX"].SetValue(primBatch.colourTexture1.numberCellsX);
                renderSimplePolygons.Parameters["tex1NumCellsY"].SetValue(primBatch.colourTexture1.numberCellsY);
                SetState_TextureFiltering(0, primBatch.colourTexture1_SamplerState);
			}
			else
			{
                renderSimplePolygons.Parameters["ColTexture1"].SetValue(defaultParticleTexture.texture);
                renderSimplePolygons.Parameters["tex1NumCellsX"].SetValue(defaultParticleTexture.numberCellsX);
                renderSimplePolygons.Parameters["tex1NumCellsY"].SetValue(defaultParticleTexture.numberCellsY);
                SetState_TextureFiltering(0, ParticleRendererSamplerState.LinearClamp);
			}
            // There is no else branch here or for the mask, so a batch without these textures
            // leaves the effect parameters set by an earlier batch in place.
            if (primBatch.colourTexture2.texture != null)
            {
                renderSimplePolygons.Parameters["ColTexture2"].SetValue(primBatch.colourTexture2.texture);
                renderSimplePolygons.Parameters["tex2NumCellsX"].SetValue(primBatch.colourTexture2.numberCellsX);
                renderSimplePolygons.Parameters["tex2NumCellsY"].SetValue(primBatch.colourTexture2.numberCellsY);
                SetState_TextureFiltering(1, primBatch.colourTexture2_SamplerState);
            }
            if (primBatch.maskShapeTexture.texture != null)
            {
                renderSimplePolygons.Parameters["MaskTexture"].SetValue(primBatch.maskShapeTexture.texture);
                renderSimplePolygons.Parameters["MaskTexNumCellsX"].SetValue(primBatch.maskShapeTexture.numberCellsX);
                renderSimplePolygons.Parameters["MaskTexNumCellsY"].SetValue(primBatch.maskShapeTexture.numberCellsY);
            }
            // With no gradient texture, the default gradient sheet is bound and the literal 16 is
            // sent as its cell count.
            if (primBatch.gradientRemapTexture.texture != null)
            {
                renderSimplePolygons.Parameters["GradientTexture"].SetValue(primBatch.gradientRemapTexture.texture);
                renderSimplePolygons.Parameters["GradientNumCellsY"].SetValue(primBatch.gradientRemapTexture.numberCellsY);
            }
			else
			{
                renderSimplePolygons.Parameters["GradientTexture"].SetValue(defaultGradientTexture.texture);
                renderSimplePolygons.Parameters["GradientNumCellsY"].SetValue(16);
			}

            // Mesh 0 is the default and the only mesh for other types; Sphere picks mesh 1,
            // Platonic_Icosa mesh 2 and Tube mesh 3, so for example a Tube batch draws Meshes[3].
            meshPart = particlePrimitives.Meshes[0].MeshParts[0];
            if (primBatch.particlePrimitiveType == ParticleRenderer_ParticleType.Sphere)
                meshPart = particlePrimitives.Meshes[1].MeshParts[0];
            if (primBatch.particlePrimitiveType == ParticleRenderer_ParticleType.Platonic_Icosa)
                meshPart = particlePrimitives.Meshes[2].MeshParts[0];
            else if (primBatch.particlePrimitiveType == ParticleRenderer_ParticleType.Tube)
                meshPart = particlePrimitives.Meshes[3].MeshParts[0];

            renderSimplePolygons.CurrentTechnique = renderSimplePolygons.Techniques[techNum];
            // Apply sends the parameters and technique set above to the device, so it must come
            // after all the SetValue calls and before the draw.
            renderSimplePolygons.CurrentTechnique.Passes[0].Apply();

            DrawModelHardwareInstancing(primBatch);
        }

        /// <summary>
        /// Draws the batch's slice of polygonBuffer as instances of meshPart in a single call.
        /// </summary>
        private void DrawModelHardwareInstancing(ParticleRendererBatch particleBatch)
        {
            // Count set by EndBatch. For example, startIndex 120 with 30 primitives copies
            // polygonBuffer[120..149] into instance buffer elements 0..29 and draws 30 copies of
            // the mesh.
            int instanceCount = particleBatch.numPrimitives;
            
            // Set the instance data/buffer as an additional vertex stream.
            graphicsDevice.SetVertexBuffer(null);
            // Transfer the latest instance data to the buffer.
            instanceVertexBuffer.SetData(polygonBuffer, particleBatch.startIndex, instanceCount, SetDataOptions.Discard);
            
            // Instance frequency 0 makes slot 0 advance per vertex; frequency 1 on slot 1 makes it
            // advance once per instance, so every copy of the mesh reads its own particle data.
            dualVBs[0] = new VertexBufferBinding(meshPart.VertexBuffer, meshPart.VertexOffset, 0);
            dualVBs[1] = new VertexBufferBinding(instanceVertexBuffer, 0, 1);
            
            graphicsDevice.SetVertexBuffers(dualVBs);
            // Mesh and index data come from the model, so the index buffer must match the vertex
            // buffer bound in slot 0.
            graphicsDevice.Indices = meshPart.IndexBuffer;

            // Draws the mesh part's index range once per instance, with base vertex and minimum
            // vertex index both 0.
            graphicsDevice.DrawInstancedPrimitives(PrimitiveType.TriangleList,
                                                   0,
                                                   0,
                                                   meshPart.NumVertices,
                                                   meshPart.StartIndex,
                                                   meshPart.PrimitiveCount,
                                                   instanceCount);
        }

        /// <summary>
        /// Does nothing if no particle was added since the last reset. It does not rewind the
        /// buffer; only RemoveAllPrimitiveBatches does that.
        /// </summary>
        public void DrawCached()
        {
            if (indexNextVertexToWrite == 0)
                return;
            
            DrawBatches();
            // Restores opaque blending, counter-clockwise culling, default depth testing and
            // linear clamp on sampler 0, so drawing after the particles starts from known state.
            HackSetStateBack();
        }

        /// <summary>
        /// Adds one instance to the current batch, with a size of (width*scale, height*scale,
        /// scale); for example width 2, height 3 and scale 0.5 give (1, 1.5, 0.5). The batch's
        /// count is only fixed later, by EndBatch.
        /// </summary>
        public void AddPolygon(Vector3 pos, Vector3 headingPitchBank, float scale, float width, float height, Color colour)
        {
            // When the array is full the particle is dropped with no error.
            if (indexNextVertexToWrite >= MaxNumberOfVertices)
                return;
            ParticleBuffer poly = new ParticleBuffer(pos, headingPitchBank, new Vector3(width * scale, height * scale, scale));
            poly.colour = colour;
            poly.SetAnim(8);

            polygonBuffer[indexNextVertexToWrite] = poly;
            indexNextVertexToWrite++;
        }

        /// <summary>
        /// Same as the basic overload, but the caller chooses the animation cell and the gradient
        /// cell instead of the fixed SetAnim(8).
        /// </summary>
        public void AddPolygon(Vector3 pos, Vector3 headingPitchBank, float scale, float width, float height, Color colour, int iAnimCell, int iGradientCell)
        {
            if (indexNextVertexToWrite >= MaxNumberOfVertices)
                return;
            ParticleBuffer poly = new ParticleBuffer(pos, headingPitchBank, new Vector3(width * scale, height * scale, scale));
            poly.colour = colour;
            poly.SetAnim(iAnimCell, 0, iGradientCell, 0);

            polygonBuffer[indexNextVertexToWrite] = poly;
            indexNextVertexToWrite++;
        }

        /// <summary>
        /// Also passes offsetY as the fourth argument of SetOffsets, with the other offsets set to
        /// zero.
        /// </summary>
        public void AddPolygon(Vector3 pos, Vector3 headingPitchBank, float scale, float width, float height, Color colour, int iAnimCell, int iGradientCell, float offsetY)
        {
            if (indexNextVertexToWrite >= MaxNumberOfVertices)
                return;
            ParticleBuffer poly = new ParticleBuffer(pos, headingPitchBank, new Vector3(width * scale, height * scale, scale));
            poly.colour = colour;
            poly.SetAnim(iAnimCell, 0, iGradientCell, 0);
            poly.SetOffsets(0, 0, 0, offsetY);

            polygonBuffer[indexNextVertexToWrite] = poly;
            indexNextVertexToWrite++;
        }

        /// <summary>
        /// Also stores colourBrightness in the X component of the modulator vector.
        /// </summary>
        public void AddPolygon(Vector3 pos, Vector3 headingPitchBank, float scale, float width, float height, Color colour, int iAnimCell, int iGradientCell, float offsetY, float colourBrightness)
        {
            if (indexNextVertexToWrite >= MaxNumberOfVertices)
                return;
            ParticleBuffer poly = new ParticleBuffer(pos, headingPitchBank, new Vector3(width * scale, height * scale, scale));
            poly.colour = colour;
            poly.SetAnim(iAnimCell, 0, iGradientCell, 0);
            poly.SetOffsets(0, 0, 0, offsetY);
            poly.BrightnessModulator_ColourMult_ColourAdd_AlphaMult_AlphaAdd.X = colourBrightness;

            polygonBuffer[indexNextVertexToWrite] = poly;
            indexNextVertexToWrite++;
        }

        /// <summary>
        /// Also stores alphaMultiply in the Z component of the modulator vector, next to brightness
        /// in X.
        /// </summary>
        public void AddPolygon(Vector3 pos, Vector3 headingPitchBank, float scale, float width, float height, Color colour, int iAnimCell, int iGradientCell, float offsetY, float colourBrightness, float alphaMultiply)
        {
            if (indexNextVertexToWrite >= MaxNumberOfVertices)
                return;
            ParticleBuffer poly = new ParticleBuffer(pos, headingPitchBank, new Vector3(width * scale, height * scale, scale));
            poly.colour = colour;
            poly.SetAnim(iAnimCell, 0, iGradientCell, 0);
            poly.SetOffsets(0, 0, 0, offsetY);
            poly.BrightnessModulator_ColourMult_ColourAdd_AlphaMult_AlphaAdd.X = colourBrightness;
            poly.BrightnessModulator_ColourMult_ColourAdd_AlphaMult_AlphaAdd.Z = alphaMultiply;

            polygonBuffer[indexNextVertexToWrite] = poly;
            indexNextVertexToWrite++;
        }

        public void AddScreenAlignedPolygon(Vector3 pos, float width, float height, Color colour)
        {

        }

        public void AddScreenAlignedPolygon(Vector3 pos, float width, float height, Color colour, float spin)
        {

        }

        /// <summary>
        /// Per-frame reset: the next particles overwrite from slot 0, all batches return to the
        /// pool and no batch is open. StartNewBatch must be called again before adding particles,
        /// or they fall in no batch and are never drawn.
        /// </summary>
        public void RemoveAllPrimitiveBatches()
        {
            indexNextVertexToWrite = 0;
            listOfBatches.ClearAll();
            CurrentPrimitiveBatch = null;
        }

        /// <summary>
        /// Closes the open batch and starts a new one at the current write index.
        /// </summary>
        public void StartNewBatch()
        {
            // The flag turns true once at most one slot remains; with 500 slots, index 498 gives
            // false and 499 gives true.
            if(indexNextVertexToWrite < MaxNumberOfVertices - 1)
                runOutOfVertices = false;
            else
                runOutOfVertices = true;

            // unless last batch was same (stuff already done by caller)
            if ((CurrentPrimitiveBatch != null) && (CurrentPrimitiveBatch.startIndex == indexNextVertexToWrite))
            {
                // The open batch is still empty, so its settings are reset and it is reused
                // instead of taking another batch. Two calls in a row with no particles between
                // them leave only one batch.
                CurrentPrimitiveBatch.ResetToNewInstance();
                CurrentPrimitiveBatch.startIndex = indexNextVertexToWrite;
                return;
            }

            // Fixes the previous batch's count before the new batch starts at the same index.
            EndBatch();

            CurrentPrimitiveBatch = listOfBatches.DispenseNextFree();
            CurrentPrimitiveBatch.ResetToNewInstance();
            CurrentPrimitiveBatch.startIndex = indexNextVertexToWrite;
        }

        /// <summary>
        /// The count is the write index minus the start index; for example start 40 and write index
        /// 75 give 35. DrawBatches calls this again, so particles added to the open batch after a
        /// draw are counted in the next one.
        /// </summary>
        private void EndBatch()
        {
            if (CurrentPrimitiveBatch != null)
            {
                CurrentPrimitiveBatch.numPrimitives = indexNextVertexToWrite - CurrentPrimitiveBatch.startIndex;
            }
        }

#endregion

#region Private Internal Functions

        /// <summary>
        /// Maps the batch's blend and depth settings to device states; depth ZBufferNone turns
        /// depth testing off, ZbufferNormal tests and writes, and ZbufferNoWrite tests only.
        /// </summary>
        private void SetState_BlendState(ParticleRendererBatch primBatch)
        {
            #region BlendState
            if (primBatch.blendState == ParticleRendererBlendState.AdditiveBlend)
            {
                graphicsDevice.BlendState = BlendState.Additive;
            }
            else if (primBatch.blendState == ParticleRendererBlendState.TransparentBlend)
            {
                graphicsDevice.BlendState = BlendState.AlphaBlend;
            }
            #endregion BlendState

            #region DepthState
            if (primBatch.depthState == ParticleRendererDepthState.ZBufferNone)
            {
                graphicsDevice.DepthStencilState = DepthStencilState.None;
                return;
            }
            else if (primBatch.depthState == ParticleRendererDepthState.ZbufferNormal)
            {
                graphicsDevice.DepthStencilState = DepthStencilState.Default;
            }
            else if (primBatch.depthState == ParticleRendererDepthState.ZbufferNoWrite)
            {
                graphicsDevice.DepthStencilState = DepthStencilState.DepthRead;
            }
            #endregion DepthState
        }

        /// <summary>
        /// Sets sampler slot iTex from the batch's filter setting; any other value leaves that slot
        /// unchanged.
        /// </summary>
        private void SetState_TextureFiltering(int iTex, ParticleRendererSamplerState texFiltering)
        {
            if (texFiltering == ParticleRendererSamplerState.LinearClamp)
            {
                graphicsDevice.SamplerStates[iTex] = SamplerState.LinearClamp;
                return;
            }

            else if (texFiltering == ParticleRendererSamplerState.LinearWrap)
            {
                graphicsDevice.SamplerStates[iTex] = SamplerState.LinearWrap;
            }
        }

        /// <summary>
        /// Called by DrawCached after all batches are drawn.
        /// </summary>
        private void HackSetStateBack()
        {
            graphicsDevice.BlendState = BlendState.Opaque;
            graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            graphicsDevice.DepthStencilState = DepthStencilState.Default;
            graphicsDevice.SamplerStates[0] = SamplerState.LinearClamp;
        }

#endregion

    } // class ParticleRenderer
} // namespace LanmeLin

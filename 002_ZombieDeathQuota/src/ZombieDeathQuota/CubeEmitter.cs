/*
 * Precomputes a particle effect as a baked animation of cubes and flat squares, then replays it
 * from one vertex buffer. Initialize loads the CubeEmitterEffect shader and runs Build_Simulation,
 * which steps a CubeEmitterSimulation 90 times. Each step opens a frame that records where it
 * starts in a shared vertex list, lets the simulation append geometry, then closes the frame with
 * its vertex count. Build_FinalizeBuilding copies the whole list into one buffer, so every frame
 * is a contiguous range of it. At draw time the caller sets matrices, fog and colour through
 * SetTransforms, then Draw picks a frame and issues one DrawPrimitives call over that frame's
 * range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using LanmeLin;
using ZDQContentPipelineFiles;

namespace ZombieDeathQuota
{
    // ---------------------------------------------------------------------
    //  CUBE EMITTER MASTER CLASS
    // 
    // NOTE - end up with a final array of buffer with a specific range of indices which will
    //        encapsulate one frame for a specific emitter. Then to draw call against that
    //        part divided vertex buffer to draw that frame or range.
    //
    // ---------------------------------------------------------------------
    public class CubeEmitter
    {
        // ---------------------------------------------------------------------
        //
        // Initialization data for transforms - set from simulation and extra calls from the 3rd person render (cube emitter controller)
        //
        // ---------------------------------------------------------------------
        private CubeEmitterType cubeEmitterType;

        //
        // shader and particle system 
        private Effect emitterEffects;
        //
        //
        // vertex buffer for particles.
        private VertexBuffer vertexBuffer;

        //
        private GraphicsDevice graphicsDevice;
        private ContentManager contentManager;

        // Vertex handling.
        private List<CubeEmitterFrame> animFrames;
        /// <summary>
        /// Birth frame given to vertices added through the two-argument Build_AddCubeVertex; only
        /// Clear sets it, always to 0.
        /// </summary>
        private int buildHelper_Frame;
        /// <summary>
        /// Vertices gathered while building. Frames refer into it by start index.
        /// Build_FinalizeBuilding sets it to null once the buffer is filled, so adding geometry
        /// after that needs Clear first.
        /// </summary>
        private List<CubeEmitterVertex> buildHelper_Vertices;

        //
        private float rot_xx;
        private float rot_yy;
        private Matrix rot_Mat;
        private Quaternion rot_Quat;

        //
        private int iCurrentFrame;
        /// <summary>
        /// Only Update looks at this flag; Draw always uses the frame index it is passed.
        /// </summary>
        private Boolean isAnimPlaying;

        /// <summary>
        /// Highest frame index holding any vertices, set in Build_FinalizeBuilding; stays 0 until a
        /// build produces vertices.
        /// </summary>
        public int lastFrameWithAnyVertices;

        // ---------------------------------------------------------------------
        //
        // CONSTRUCTORS
        //
        // ---------------------------------------------------------------------
        public CubeEmitter()
            : base()
        {
            cubeEmitterType = CubeEmitterType.NotSet;
            emitterEffects = null;
            vertexBuffer = null;
            graphicsDevice = null;
            contentManager = null;
            // Clear creates the frame list and the build vertex list, so it must run before any
            // Build_ call.
            Clear();
            iCurrentFrame = 0;
            isAnimPlaying = true;
            lastFrameWithAnyVertices = 0;
            //
        }
        private void Clear()
        {
            animFrames = new List<CubeEmitterFrame>();
            buildHelper_Frame = 0;
            buildHelper_Vertices = new List<CubeEmitterVertex>();
            rot_Mat = Matrix.Identity;
            rot_Quat = Quaternion.Identity;
            //
        }

        // ---------------------------------------------------------------------
        //
        // PUBLIC VIRTUAL FUNCTIONS
        // 
        // ---------------------------------------------------------------------
        public void Update()
        {
            // ----------------------- //
            if (isAnimPlaying == true)
            {
                // Wraps before incrementing, so after Update the frame sits in 1..Count. With 90
                // frames, 89 becomes 90; the next call sees 90 >= 90, resets to 0 and lands on 1.
                // Frame 0 is held only right after Restart or Stop.
                if ((iCurrentFrame < 0) || (iCurrentFrame >= animFrames.Count))
                    iCurrentFrame = 0;
                iCurrentFrame++;
            }
        }

        // ----------------------------------------- //
        public void AnimationControls_Restart()
        {
            // Rewinds and resumes; Stop below rewinds the same way but halts Update.
            iCurrentFrame = 0;
            isAnimPlaying = true;
        }
        public void AnimationControls_Stop()
        {
            iCurrentFrame = 0;
            isAnimPlaying = false;
        }
        public void AnimationControls_TogglePause()
        {
            // Toggling leaves the current frame where it is.
            if (isAnimPlaying == true)
            {
                isAnimPlaying = false;
            }
            else
            {
                isAnimPlaying = true;
            }
        }

        // ------------------- //
        public void Draw(int i_frame)
        {
            // NotSet makes Draw_Frame use plain alpha blending.
            Draw(i_frame, CubeEmitterInstanceExtraInfo.NotSet);
        }
        public void Draw(int i_frame, CubeEmitterInstanceExtraInfo extra_i)
        {
            // ------------------------------------- //
            iCurrentFrame = i_frame;
            // A frame index outside the built frames falls back to frame 0 instead of throwing;
            // Draw_Frame repeats this check for its own argument.
            if ((iCurrentFrame < 0) || (iCurrentFrame >= animFrames.Count))
                iCurrentFrame = 0;
            // ------------------------------------- //
            Renderer.SetDeviceState_BacktoDefault();

            // Expects Initialize to have loaded the effect and SetTransforms to have filled its
            // parameters; this only binds state and draws.
            Draw_Frame(iCurrentFrame, extra_i);
            // ------------------------------------- //
        }

        // ----------------------- //
        public void SetTransforms(Matrix rotationAndScalingMat, Matrix[] birthFrame_Positions,
                                  Matrix viewProjMat, Vector4 color_mult)
        {
            // setup the shader with the data required
            emitterEffects.Parameters["RotAndScaleMat"].SetValue(rotationAndScalingMat);
            // Each built vertex also carries the birth frame it was added with, alongside this
            // matrix array.
            emitterEffects.Parameters["BirthFramePositions"].SetValue(birthFrame_Positions);
            emitterEffects.Parameters["ViewProjMat"].SetValue(viewProjMat);
            //
            //
            // sort out the misc. fog values (that can globally set) to be passed in for the effect.
            float fog_start = Renderer.GetGlobalGraphicSettings_FogStart();
            float fog_end = Renderer.GetGlobalGraphicSettings_FogEnd();
            Vector3 fog_color = Renderer.GetGlobalGraphicSettings_FogColour();
            // Fog settings are read from the global renderer on each call, so a change there shows
            // up the next time transforms are set.
            emitterEffects.Parameters["FogStart"].SetValue(fog_start);
            emitterEffects.Parameters["FogEnd"].SetValue(fog_end);
            emitterEffects.Parameters["FogColor"].SetValue(fog_color);
            emitterEffects.Parameters["EyePosition"].SetValue(World.EyePosition);
            //
            // values to go in for colour multiplier, [3,0,0,0] by default and something different for ghost dog.
            emitterEffects.Parameters["emitterColourMult"].SetValue(color_mult);
        }

        // test function to move the system
        public void DebugTest_SetTransforms()
        {
            // Fills 30 matrices that all translate to (20, 4, 20) and overwrites only
            // BirthFramePositions, leaving the other parameters as last set.
            Matrix[] matrices_set_for_testing = new Matrix[30];
            for (int i = 0; i < matrices_set_for_testing.Length; i++)
            {
                matrices_set_for_testing[i] = Matrix.CreateTranslation(20, 4, 20);
            }
      
            emitterEffects.Parameters["BirthFramePositions"].SetValue(matrices_set_for_testing);
        }

        // ----------------------------------------- //
        private void Draw_Frame(int i_frame, CubeEmitterInstanceExtraInfo extra_i)
        {
            // Every frame shares this one buffer; frames differ only in start vertex and count.
            graphicsDevice.SetVertexBuffer(vertexBuffer);
            if (extra_i == CubeEmitterInstanceExtraInfo.NotSet)
            {
                // Any extra info other than NotSet swaps in the ghost-dog blend state instead.
                graphicsDevice.BlendState = BlendState.AlphaBlend;
            }
            else
            {
                graphicsDevice.BlendState = Renderer.GetBlendStateForGhostDog();
            }
            //
            graphicsDevice.DepthStencilState = DepthStencilState.DepthRead;

            // select which emitter to process and set the technique.
            switch (cubeEmitterType)
            {
                // Every emitter type, Fire included, uses the first technique.
                case CubeEmitterType.Fire:
                default:
                    emitterEffects.CurrentTechnique = emitterEffects.Techniques[0];
                    break;
            }
            // Apply pushes the parameters set in SetTransforms to the device before drawing.
            emitterEffects.CurrentTechnique.Passes[0].Apply();


            // 
            if ((i_frame < 0) || (i_frame >= animFrames.Count))
                i_frame = 0;


            // draw call
            CubeEmitterFrame frame = animFrames[i_frame];
            //
            int numPrims = frame.numVertices / 3;
            // A cube adds 36 vertices (12 triangles) and a square 6 (2 triangles). An empty frame
            // gives 0 primitives and no draw call.
            if ((numPrims > 0))
            {
                // A frame starting at vertex 360 with 72 vertices (two cubes) draws 24 triangles
                // from vertex 360.
                graphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, frame.startVertexIndex, numPrims);
            }
        }
        /// <summary>
        /// Draw_Frame leaves blend and depth states changed and Draw does not restore them; this
        /// resets them to opaque, default depth, counter-clockwise culling and linear-wrap
        /// sampling.
        /// </summary>
        public void SetStateBack()
        {
            // set all states back to normal.
            graphicsDevice.SetVertexBuffer(vertexBuffer);
            graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            graphicsDevice.BlendState = BlendState.Opaque;
            graphicsDevice.DepthStencilState = DepthStencilState.Default;
            graphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
        }




        // ---------------------------------------------------------------------
        //
        // BUILDING AND SIMULATION
        //
        // ---------------------------------------------------------------------
        public void Initialize(GraphicsDevice graphics, ContentManager content,
                                CubeEmitterType cube_emitter_type)
        {
            //
            graphicsDevice = graphics;
            contentManager = content;
            cubeEmitterType = cube_emitter_type;
            // The build runs straight after loading, so the emitter is ready to draw once this
            // returns.
            emitterEffects = content.Load<Effect>("CubeEmitterEffect");
            //
            Build_Simulation(cube_emitter_type);
        }
        public void Debug_BuildNewParticle()
        {
            // Clear drops the old frames and recreates the vertex list that finalizing set to
            // null. The rebuild is always FlameThrower, while cubeEmitterType keeps its value.
            Clear();
            Build_Simulation(CubeEmitterType.FlameThrower);
        }
        // -------------------------------------------------------- //
        private void Build_StartCurrentFrame()
        {
            // A frame opens at the current end of the list with a count of 0;
            // Build_EndCurrentFrame fills in the count.
            int current_startIndex = buildHelper_Vertices.Count;
            int numVertices = 0;
            animFrames.Add(new CubeEmitterFrame(current_startIndex, numVertices));
        }
        private void Build_EndCurrentFrame()
        {
            int totalVertices = buildHelper_Vertices.Count;
            int startVertexIndex = animFrames[animFrames.Count - 1].startVertexIndex;
            // If the frame opened at 360 and the list now holds 432 vertices, the frame gets 72.
            int numVertices = totalVertices - startVertexIndex;
            animFrames[animFrames.Count - 1] = new CubeEmitterFrame(startVertexIndex, numVertices);
            //
        }
        // -------------------------------------------------------- //
        private void Build_FinalizeBuilding(String debug_name_output)
        {
            int total_numVertices = buildHelper_Vertices.Count;
            // With no vertices it returns early: vertexBuffer stays as it was,
            // lastFrameWithAnyVertices keeps its old value and the list is not set to null.
            if (buildHelper_Vertices.Count <= 0)
                return;
            //
            vertexBuffer = new VertexBuffer(graphicsDevice, CubeEmitterVertex.VertexDeclaration, total_numVertices, BufferUsage.WriteOnly);
            vertexBuffer.SetData<CubeEmitterVertex>(buildHelper_Vertices.ToArray());
            //
            // calculate how many animation frames actually have vertices in, and how many won't - frames with no vertices will be skipped in checks in the update and not created
            // which means _lastFrameWithAnyVertices may well be less than animFrames.Count. A better way to do animFrames.Count!
            lastFrameWithAnyVertices = 0;
            // If frames 0 to 40 hold vertices and 41 to 89 are empty, this ends at 40.
            for (int i = 0; i < animFrames.Count; i++)
            {
                if (animFrames[i].numVertices > 0)
                    lastFrameWithAnyVertices = i;
            }
            //
            buildHelper_Vertices.Clear();
            buildHelper_Vertices = null;
            //
        }
        private void Build_AddCubeVertex(Vector3 pos, Color colour)
        {
            CubeEmitterVertex vertex = new CubeEmitterVertex(pos, colour, buildHelper_Frame);
            buildHelper_Vertices.Add(vertex);
        }
        private void Build_AddCubeVertex(Vector3 pos, Color colour, int birth_frame)
        {
            CubeEmitterVertex vertex = new CubeEmitterVertex(pos, colour, birth_frame);
            buildHelper_Vertices.Add(vertex);
        }
        //
        public void Build_AddCube(Vector3 LeftTopFront, Vector3 LeftBottomFront, Vector3 LeftTopBack, Vector3 LeftBottomBack,
                                          Vector3 RightTopFront, Vector3 RightBottomFront, Vector3 RightTopBack, Vector3 RightBottomBack,
                                          Color colour, int birth_frame)
        {

            //front face = DONE
            Build_AddCubeVertex(LeftTopFront, colour, birth_frame);
            // Six groups of six vertices, each group two triangles, all with the same colour and
            // birth frame; corners shared between faces are written again since no index buffer is
            // used.
            Build_AddCubeVertex(LeftBottomFront, colour, birth_frame);
            Build_AddCubeVertex(RightTopFront, colour, birth_frame);
            Build_AddCubeVertex(LeftBottomFront, colour, birth_frame);
            Build_AddCubeVertex(RightBottomFront, colour, birth_frame);
            Build_AddCubeVertex(RightTopFront, colour, birth_frame);

            //top face - done
            Build_AddCubeVertex(LeftTopBack, colour, birth_frame);
            Build_AddCubeVertex(RightTopBack, colour, birth_frame);
            Build_AddCubeVertex(LeftBottomBack, colour, birth_frame);
            Build_AddCubeVertex(LeftBottomBack, colour, birth_frame);
            Build_AddCubeVertex(RightTopBack, colour, birth_frame);
            Build_AddCubeVertex(RightBottomBack, colour, birth_frame);

            //bottom face - done
            Build_AddCubeVertex(LeftTopFront, colour, birth_frame);
            Build_AddCubeVertex(RightTopBack, colour, birth_frame);
            Build_AddCubeVertex(LeftTopBack, colour, birth_frame);
            Build_AddCubeVertex(LeftTopFront, colour, birth_frame);
            Build_AddCubeVertex(RightTopFront, colour, birth_frame);
            Build_AddCubeVertex(RightTopBack, colour, birth_frame);

            // - back - done
            Build_AddCubeVertex(LeftBottomFront, colour, birth_frame);
            Build_AddCubeVertex(LeftBottomBack, colour, birth_frame);
            Build_AddCubeVertex(RightBottomBack, colour, birth_frame);
            Build_AddCubeVertex(LeftBottomFront, colour, birth_frame);
            Build_AddCubeVertex(RightBottomBack, colour, birth_frame);
            Build_AddCubeVertex(RightBottomFront, colour, birth_frame);

            // - left - done
            Build_AddCubeVertex(LeftTopFront, colour, birth_frame);
            Build_AddCubeVertex(LeftBottomBack, colour, birth_frame);
            Build_AddCubeVertex(LeftBottomFront, colour, birth_frame);
            Build_AddCubeVertex(LeftTopBack, colour, birth_frame);
            Build_AddCubeVertex(LeftBottomBack, colour, birth_frame);
            Build_AddCubeVertex(LeftTopFront, colour, birth_frame);

            // -  right - done
            Build_AddCubeVertex(RightTopFront, colour, birth_frame);
            Build_AddCubeVertex(RightBottomFront, colour, birth_frame);
            Build_AddCubeVertex(RightBottomBack, colour, birth_frame);
            Build_AddCubeVertex(RightTopBack, colour, birth_frame);
            Build_AddCubeVertex(RightTopFront, colour, birth_frame);
            Build_AddCubeVertex(RightBottomBack, colour, birth_frame);
            //
        }
        // add a small flat square rather than a cube. For fire 
        // when cubes start to be too expensive! Nice and cheap polys.
        public void Build_AddSquare(Vector3 LeftTopFront, Vector3 LeftBottomFront,
                                            Vector3 RightTopFront, Vector3 RightBottomFront,
                                            Color colour, int birth_frame)
        {
            // front face = DONE
            Build_AddCubeVertex(LeftTopFront, colour, birth_frame);
            // One quad as two triangles, matching the first group of Build_AddCube.
            Build_AddCubeVertex(LeftBottomFront, colour, birth_frame);
            Build_AddCubeVertex(RightTopFront, colour, birth_frame);
            Build_AddCubeVertex(LeftBottomFront, colour, birth_frame);
            Build_AddCubeVertex(RightBottomFront, colour, birth_frame);
            Build_AddCubeVertex(RightTopFront, colour, birth_frame);
        }

        // -------------------------------------------- //
        private void Build_Simulation(CubeEmitterType emitterType)
        {
            //
            // set up a simulation to run
            CubeEmitterSimulation build_sim = new CubeEmitterSimulation();
            //
            ChangeRandomSeedValue(emitterType);
            //
            // Build all the frames clean and proper, and with good emitters, to be loaded and cycled through
            int build_end_frame = 90;
            // The frame count is fixed at 90 for every type.
            for (int frame = 0; frame < build_end_frame; frame++)
            {
                //
                Build_StartCurrentFrame();
                // 
                switch (emitterType)
                {
                    case CubeEmitterType.Fire:
                        build_sim.Update_Fire();
                        break;
                    case CubeEmitterType.Blood:
                        build_sim.Update_Blood();
                        break;
                    case CubeEmitterType.WaterSplash:
                        build_sim.Update_WaterSplash();
                        break;
                    case CubeEmitterType.RicochetMud:
                        build_sim.Update_RicochetMud();
                        break;
                    case CubeEmitterType.MuzzleFlashPistol:
                        build_sim.Update_MuzzleFlashPistol();
                        break;
                    case CubeEmitterType.FlameThrower:
                        build_sim.Update_FlameThrower();
                        break;
                    case CubeEmitterType.ExplosionGrenade:
                        build_sim.Update_ExplosionGrenade();
                        break;
                    case CubeEmitterType.NotSet:
                    // NotSet and unknown types skip the simulation step, but the frame is still
                    // opened, given vertices and closed.
                    default:
                        break;
                }
                // Any vertices appended during this call fall in the current frame, because
                // Build_EndCurrentFrame counts from the start index recorded when the frame
                // opened.
                build_sim.BuildParticleVertices(this);
                Build_EndCurrentFrame();
            }
            Build_FinalizeBuilding("" + emitterType);
            //
        }

        private void ChangeRandomSeedValue(CubeEmitterType emitterType)
        {
            switch (emitterType)
            {
                case CubeEmitterType.FlameThrower:
                    // Only FlameThrower reseeds GenerateRandom (to 1764) before building; every
                    // other type runs on whatever random state is current.
                    int random_Seed_Number_ = 764 + 1000;
                    GenerateRandom.SetSeed(random_Seed_Number_);
                    break;
            }

        }
    }
}

/*
 * Collects per-frame requests to draw animated person models and renders them as instanced batches
 * through one shader. Callers first hand over the device, effect and clothing textures with
 * SetTexturesAndEffects, then each frame call ClearDrawList, queue instances with AddToDrawList,
 * and render with Draw, DrawBatches or DrawRobotBatchesMenu. The draw methods set shared shader
 * parameters (fog, player torches, muzzle-flash point lights), split the queued instances into
 * groups of at most 34, copy each group into fixed-size shader arrays, and issue one
 * DrawPrimitives call per group. Each instance's animation frame is turned into a vertex offset
 * and count from the animFrames list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace ZombieDeathQuota
{
    /// <summary>
    /// Picks how the clothing is textured; the public SetTexturesAndEffects overloads pass
    /// SingleTextureLit for one texture and DualTextureLit for two.
    /// </summary>
    enum PersonModelRenderingStyle
    {
        None,
        SingleTextureLit,
        DualTextureLit,
        ClothingFill,
        NumberOfPatterns,
    }

    /// <summary>
    /// Holds the shared vertex data, the per-frame pool of queued instances and the per-draw-call
    /// shader arrays that the batching loops fill.
    /// </summary>
    public class CustomModel
    {
        /// <summary>
        /// The per-instance shader arrays are sized by this, so a single DrawBatch can carry at
        /// most 34 instances; the frame cap bounds how many AddToDrawList accepts before a
        /// ClearDrawList.
        /// </summary>
        public const int MAX_INSTANCE_PER_DRAW_CALL = 34;
        public const int MAX_NUM_INSTANCES_PER_FRAME = 300;

        /// <summary>
        /// Its width and height are also sent to the shader with the texture itself on every draw.
        /// </summary>
        public Texture2D vertexDataTexture;
        /// <summary>
        /// Bound with no index buffer, so DrawPrimitives reads its vertices in order.
        /// </summary>
        public VertexBuffer indicesVertexBuffer;
        Effect personShader;
        /// <summary>
        /// Every instance in a batch is drawn with this many vertices, whatever its own frame uses,
        /// so a batch's triangle count is this times the people in it, divided by three.
        /// </summary>
        public int maximumNumberOfVerticesPerInstance;

        /// <summary>
        /// Each entry supplies the vertexOffset and numIndicesUsed that the shader receives for one
        /// animation frame.
        /// </summary>
        [ContentSerializer]
        List<PersonModelAnimFrame> animFrames = new List<PersonModelAnimFrame>();

        Matrix[] shaderBuffer_Transforms;
        /// <summary>
        /// Per instance: x is the frame's vertex offset, y its numIndicesUsed, z the emissive
        /// blend.
        /// </summary>
        Vector3[] shaderBuffer_VertexOffset_numVerticesUsed_E1;

        Vector4[] shaderBuffer_AmbientLighting;
        Vector4[] shaderBuffer_DirectLighting;

        GraphicsDevice graphicsDev;
        Texture2D clothingTexture;
        Texture2D clothingExtraTexture;




        /// <summary>
        /// A preallocated pool reused every frame; only the first nextPersonInstanceToAdd entries
        /// are live, and the rest keep stale values.
        /// </summary>
        PersonModelInstance[] personInstances;
        int nextPersonInstanceToAdd;

        /// <summary>
        /// Allocates all shader arrays and the 300 pooled instances up front, so queuing and
        /// drawing allocate nothing per frame.
        /// </summary>
        CustomModel()
        {
            this.vertexDataTexture = null;
            this.indicesVertexBuffer = null;
            this.personShader = null;
            this.maximumNumberOfVerticesPerInstance = 0;
            this.shaderBuffer_Transforms = new Matrix[MAX_INSTANCE_PER_DRAW_CALL];
            this.shaderBuffer_VertexOffset_numVerticesUsed_E1 = new Vector3[MAX_INSTANCE_PER_DRAW_CALL];
            this.shaderBuffer_AmbientLighting = new Vector4[MAX_INSTANCE_PER_DRAW_CALL];
            this.shaderBuffer_DirectLighting = new Vector4[MAX_INSTANCE_PER_DRAW_CALL];

            this.graphicsDev = null;

            this.personInstances = new PersonModelInstance[MAX_NUM_INSTANCES_PER_FRAME];
            for (int i1 = 0; i1 < MAX_NUM_INSTANCES_PER_FRAME; i1++)
            {
                this.personInstances[i1] = new PersonModelInstance();
            }
            this.nextPersonInstanceToAdd = 0;

            // animFrames must be assigned (the [ContentSerializer] field is set by content
            // loading) before any draw, because GetAnimFrameOffset and
            // GetAnimFrameNumberOfVertices index it.
            this.animFrames = null;	//Might need this one while debugging
        }





        /// <summary>
        /// Single-texture form; the extra clothing texture is left null and is still sent to the
        /// shader as null.
        /// </summary>
        public void SetTexturesAndEffects(GraphicsDevice device, Effect effect, Texture2D clothing)
        {
            SetTexturesAndEffects(device, effect, PersonModelRenderingStyle.SingleTextureLit, clothing, null);
        }

        public void SetTexturesAndEffects(GraphicsDevice device, Effect effect, Texture2D clothing, Texture2D clothing_extra)
        {
            SetTexturesAndEffects(device, effect, PersonModelRenderingStyle.DualTextureLit, clothing, clothing_extra);
        }

        /// <summary>
        /// Must run before any draw call, since the draw methods dereference personShader and send
        /// both clothing textures without checks.
        /// </summary>
        void SetTexturesAndEffects(GraphicsDevice device, Effect effect, PersonModelRenderingStyle renderingStyle,
                                   Texture2D clothing, Texture2D clothing_extra)
        {
            this.graphicsDev = device;
            this.personShader = effect;
            this.clothingTexture = clothing;
            this.clothingExtraTexture = clothing_extra;
        }

        /**
         * Clear the person buffer before rendering
         * Only do the counting, don't write to vertex buffer here or it could overrun and overwrite
         */
        public void AddToDrawList(int animFrameNumber, Matrix transform, Vector4 lighting_Direct, Vector4 lighting_Ambient, float emissiveBlend)
        {
            // Once 300 instances are queued, further requests in the same frame are dropped
            // silently.
            if (nextPersonInstanceToAdd >= MAX_NUM_INSTANCES_PER_FRAME)
            {
                return;
            }
            
            // Initialise refills the pooled object in place instead of allocating a new one.
            personInstances[nextPersonInstanceToAdd].Initialise(animFrameNumber, transform, lighting_Direct, lighting_Ambient, emissiveBlend);
            nextPersonInstanceToAdd++;
        }

        /// <summary>
        /// Only resets the count; call once per frame before queuing, or instances from earlier
        /// frames stay in the list until the cap is reached.
        /// </summary>
        public void ClearDrawList()
        {
            nextPersonInstanceToAdd = 0;
        }

        /**
         * We need to write all the person data out ready for rendering, and only draw in batches of 34 or fewer per draw call
         */
        public void Draw(GraphicsDevice device, Matrix viewProjMat)
        {
            // Passing Identity as the view lets viewProjMat act as the combined matrix in the
            // shader's Projection slot.
            DrawBatches(device, Matrix.Identity, viewProjMat);
        }

        /// <summary>
        /// Sets every shared shader parameter, then walks the queued instances in groups of up to
        /// 34; nothing is drawn when the list is empty because the batch count is 0.
        /// </summary>
        public void DrawBatches(GraphicsDevice device, Matrix view, Matrix projection)
        {



            personShader.Parameters["VertexDataTexture_Width"].SetValue(vertexDataTexture.Width);
            personShader.Parameters["VertexDataTexture_Height"].SetValue(vertexDataTexture.Height);

            personShader.Parameters["View"].SetValue(view);
            personShader.Parameters["Projection"].SetValue(projection);
            personShader.Parameters["EyePosition"].SetValue(World.EyePosition);
            personShader.Parameters["VertexDataTexture"].SetValue(vertexDataTexture);
            personShader.Parameters["ClothingTexture"].SetValue(clothingTexture);
            personShader.Parameters["ClothingExtraTexture"].SetValue(clothingExtraTexture);

            // Fog comes from the global renderer settings here, unlike the fixed menu values in
            // DrawRobotBatchesMenu.
            float fogStart = Renderer.GetGlobalGraphicSettings_FogStart();
            float fogEnd = Renderer.GetGlobalGraphicSettings_FogEnd();
            Vector3 fogColour = Renderer.GetGlobalGraphicSettings_FogColour();
            personShader.Parameters["FogStart"].SetValue(fogStart);
            personShader.Parameters["FogEnd"].SetValue(fogEnd);
            personShader.Parameters["FogColor"].SetValue(fogColour);

            // White leaves the texture untinted; the menu path passes a caller-chosen colour
            // instead.
            personShader.Parameters["DelRoboCol"].SetValue(new Vector3(1f, 1f, 1f));


            //Set torch spotlight settings
            SetSpotlightSettings();

            //Set shared point light settings
            SetPointLightSettings();

            // Only the first technique is ever used, so the rendering style has no effect on
            // technique choice here.
            personShader.CurrentTechnique = personShader.Techniques[0];

            device.SetVertexBuffer(this.indicesVertexBuffer);
            device.Indices = null;



            // For example, 100 queued instances need 3 batches (34, 34 and 32).
            int num_draw_calls_required = GetNumberOfDrawCallsRequired();

            // ibatch keeps counting through personInstances across all batches, while i restarts
            // at 0 to index the per-call shader arrays.
            int ibatch = 0;
            for (int istart = 0; istart < num_draw_calls_required; istart++)
            {
                int num_people_this_draw_call = GetNumberPeopleForThisDrawCall(istart);

                for (int i = 0; i < num_people_this_draw_call; i++)    //Run through all items for this rendering pass
                {
                    int animFrameNumber = personInstances[ibatch].animFrameNumber;

                    shaderBuffer_VertexOffset_numVerticesUsed_E1[i] = new Vector3(GetAnimFrameOffset(animFrameNumber), GetAnimFrameNumberOfVertices(animFrameNumber), personInstances[ibatch].emissiveBlend);
                    shaderBuffer_Transforms[i] = personInstances[ibatch].transform;

                    shaderBuffer_AmbientLighting[i] = personInstances[ibatch].lighting_Ambient;
                    shaderBuffer_DirectLighting[i] = personInstances[ibatch].lighting_Direct;

                    ibatch++;
                }


                // With, say, 300 vertices per instance and a full batch of 34, this gives 10200 /
                // 3 = 3400 triangles; array slots past the batch's count keep values from an
                // earlier batch but fall outside the drawn vertex range.
                int num_polys = maximumNumberOfVerticesPerInstance * num_people_this_draw_call;
                num_polys /= 3;
                DrawBatch(device, num_polys);
            }
        }

        /**
         * We need to write all the person data out ready for rendering, and only draw in batches of 34 or fewer per draw call
         */
        public void DrawRobotBatchesMenu(GraphicsDevice device, Matrix view_projection, Vector3 colourize_tex_color, Vector3 eye_pos)
        {



            // Same batching as DrawBatches, but the eye position and tint come from the caller,
            // fog is fixed and both torches and muzzle-flash lights are switched off.
            personShader.Parameters["VertexDataTexture_Width"].SetValue(vertexDataTexture.Width);
            personShader.Parameters["VertexDataTexture_Height"].SetValue(vertexDataTexture.Height);

            personShader.Parameters["View"].SetValue(Matrix.Identity);
            personShader.Parameters["Projection"].SetValue(view_projection);
            personShader.Parameters["EyePosition"].SetValue(eye_pos);
            personShader.Parameters["VertexDataTexture"].SetValue(vertexDataTexture);
            personShader.Parameters["ClothingTexture"].SetValue(clothingTexture);
            personShader.Parameters["ClothingExtraTexture"].SetValue(clothingExtraTexture);

            // Fixed fog range and colour, so the menu does not depend on the global graphics
            // settings.
            personShader.Parameters["FogStart"].SetValue(1.0f);
            personShader.Parameters["FogEnd"].SetValue(200.0f);
            personShader.Parameters["FogColor"].SetValue(new Vector3(0.2509f, 0.2352f, 0.2235f));

            // Tints the robot texture with the caller's colour rather than the white used in
            // gameplay.
            personShader.Parameters["DelRoboCol"].SetValue(colourize_tex_color);

            //Set torch spotlight settings
            Vector3 cone = Renderer.GetGlobalGraphicsSettings_TorchSpotlightCone();
            float range = Renderer.GetGlobalGraphicsSettings_TorchSpotlight_Range();
            float falloff = Renderer.GetGlobalGraphicsSettings_TorchSpotlight_LinearFalloff();
            personShader.Parameters["Spotlight_Range"].SetValue(range);
            personShader.Parameters["Spotlight_Colour"].SetValue(new Vector3(1f, 1f, 1f));
            personShader.Parameters["Spotlight_Cone"].SetValue(cone);

            // Spotlights are turned off with an on value of 0; the position and direction are only
            // placeholders the shader still receives.
            float spotlightOn = 0f;
            Vector3 spotlightPos = new Vector3(0, 0, 0);
            Vector3 spotlightDir = new Vector3(0, 0, 1);
            personShader.Parameters["Spotlight_On"].SetValue(spotlightOn);
            personShader.Parameters["Spotlight_Pos"].SetValue(spotlightPos);
            personShader.Parameters["Spotlight_Dir"].SetValue(spotlightDir);

            float spotlightOn2 = 0f;
            Vector3 spotlightPos2 = new Vector3(0, 0, 0);
            Vector3 spotlightDir2 = new Vector3(0, 0, 1);
            personShader.Parameters["Spotlight_On_P2"].SetValue(spotlightOn2);
            personShader.Parameters["Spotlight_Pos_P2"].SetValue(spotlightPos2);
            personShader.Parameters["Spotlight_Dir_P2"].SetValue(spotlightDir2);

            //Set shared point light settings
            float pointlightRange = 13.0f;
            // Both point lights are off; they share the 13-unit range and light-yellow colour only
            // so that every parameter has a value.
            Vector3 pointlightPos = new Vector3(0f, 0f, 0f);
            float pointlightOn = 0f;
            Vector3 pointlightColour = Color.LightYellow.ToVector3();
            personShader.Parameters["PointLight_On"].SetValue(pointlightOn);
            personShader.Parameters["PointLight_Range"].SetValue(pointlightRange);
            personShader.Parameters["PointLight_Pos"].SetValue(pointlightPos);
            personShader.Parameters["PointLight_Colour"].SetValue(pointlightColour);

            Vector3 pointlightPos2 = new Vector3(0f, 0f, 0f);
            float pointlightOn2 = 0f;
            personShader.Parameters["PointLight_On_P2"].SetValue(pointlightOn2);
            personShader.Parameters["PointLight_Range_P2"].SetValue(pointlightRange);
            personShader.Parameters["PointLight_Pos_P2"].SetValue(pointlightPos2);
            personShader.Parameters["PointLight_Colour_P2"].SetValue(pointlightColour);



            // From here on the code matches DrawBatches: the same technique, the same vertex
            // buffer binding and the same batch splitting.
            personShader.CurrentTechnique = personShader.Techniques[0];

            device.SetVertexBuffer(this.indicesVertexBuffer);
            device.Indices = null;



            int num_draw_calls_required = GetNumberOfDrawCallsRequired();

            int ibatch = 0;
            for (int istart = 0; istart < num_draw_calls_required; istart++)
            {
                int num_people_this_draw_call = GetNumberPeopleForThisDrawCall(istart);

                for (int i = 0; i < num_people_this_draw_call; i++)    //Run through all items for this rendering pass
                {
                    int animFrameNumber = personInstances[ibatch].animFrameNumber;

                    shaderBuffer_VertexOffset_numVerticesUsed_E1[i] = new Vector3(GetAnimFrameOffset(animFrameNumber), GetAnimFrameNumberOfVertices(animFrameNumber), personInstances[ibatch].emissiveBlend);
                    shaderBuffer_Transforms[i] = personInstances[ibatch].transform;

                    shaderBuffer_AmbientLighting[i] = personInstances[ibatch].lighting_Ambient;
                    shaderBuffer_DirectLighting[i] = personInstances[ibatch].lighting_Direct;

                    ibatch++;
                }


                int num_polys = maximumNumberOfVerticesPerInstance * num_people_this_draw_call;
                num_polys /= 3;
                DrawBatch(device, num_polys);
            }
        }

        /// <summary>
        /// Feeds each player's torch state into its own set of spotlight parameters, with _P2 for
        /// the second player.
        /// </summary>
        void SetSpotlightSettings()
        {
            Vector3 cone = Renderer.GetGlobalGraphicsSettings_TorchSpotlightCone();
            float range = Renderer.GetGlobalGraphicsSettings_TorchSpotlight_Range();
            float falloff = Renderer.GetGlobalGraphicsSettings_TorchSpotlight_LinearFalloff();
            personShader.Parameters["Spotlight_Range"].SetValue(range);
            personShader.Parameters["Spotlight_Colour"].SetValue(new Vector3(1f, 1f, 1f));
            personShader.Parameters["Spotlight_Cone"].SetValue(cone);

            // The shader takes the on flag as a float, so the bool becomes 1 or 0.
            float spotlightOn = World.delaPlayer1.IsLightOn() ? 1f : 0f;
            Vector3 spotlightPos = World.delaPlayer1.GetPosition();
            Vector3 spotlightDir = World.delaPlayer1.GetDirection();
            personShader.Parameters["Spotlight_On"].SetValue(spotlightOn);
            personShader.Parameters["Spotlight_Pos"].SetValue(spotlightPos);
            personShader.Parameters["Spotlight_Dir"].SetValue(spotlightDir);

            float spotlightOn2 = World.ericPlayer2.IsLightOn() ? 1f : 0f;
            Vector3 spotlightPos2 = World.ericPlayer2.GetPosition();
            Vector3 spotlightDir2 = World.ericPlayer2.GetDirection();
            personShader.Parameters["Spotlight_On_P2"].SetValue(spotlightOn2);
            personShader.Parameters["Spotlight_Pos_P2"].SetValue(spotlightPos2);
            personShader.Parameters["Spotlight_Dir_P2"].SetValue(spotlightDir2);
        }
        /// <summary>
        /// Builds one point light per player from the current weapon's muzzle flash, then lets that
        /// player's active ammo override it.
        /// </summary>
        void SetPointLightSettings()
        {
            //Set shared point light settings
            float pointlightRange = World.delaPlayer1.GetCurrentWeapon_MuzzleFlashRange();
            Vector3 pointlightPos = World.delaPlayer1.GetGunMuzzleFlashPosition_ForCorridorsAmdEnemies();
            float pointlightOn = World.delaPlayer1.GetCurrentWeapon_IsMuzzleFlashOn();
            // The on value scales the intensity: an active flash (1) with intensity 0.6 sends 0.6,
            // and an inactive flash sends 0 whatever the intensity.
            pointlightOn *= World.delaPlayer1.GetCurrentWeapon_MuzzleFlashIntensity();
            Vector3 pointlightColour = World.delaPlayer1.GetCurrentWeapon_MuzzleFlashColour();

            // The override can change the on value, position and colour through ref, but not the
            // range, which stays the weapon's.
            World.activeAmmo.SetOverridePointLightSettings(ref pointlightOn, ref pointlightPos, ref pointlightColour);


            personShader.Parameters["PointLight_On"].SetValue(pointlightOn);
            personShader.Parameters["PointLight_Range"].SetValue(pointlightRange);
            personShader.Parameters["PointLight_Pos"].SetValue(pointlightPos);
            personShader.Parameters["PointLight_Colour"].SetValue(pointlightColour);

            float pointlightRange2 = World.ericPlayer2.GetCurrentWeapon_MuzzleFlashRange();
            Vector3 pointlightPos2 = World.ericPlayer2.GetGunMuzzleFlashPosition_ForCorridorsAmdEnemies();
            float pointlightOn2 = World.ericPlayer2.GetCurrentWeapon_IsMuzzleFlashOn();
            pointlightOn2 *= World.ericPlayer2.GetCurrentWeapon_MuzzleFlashIntensity();
            Vector3 pointlightColour2 = World.ericPlayer2.GetCurrentWeapon_MuzzleFlashColour();
            World.activeAmmo_Player2.SetOverridePointLightSettings(ref pointlightOn2, ref pointlightPos2, ref pointlightColour2);
            personShader.Parameters["PointLight_On_P2"].SetValue(pointlightOn2);
            personShader.Parameters["PointLight_Range_P2"].SetValue(pointlightRange2);
            personShader.Parameters["PointLight_Pos_P2"].SetValue(pointlightPos2);
            personShader.Parameters["PointLight_Colour_P2"].SetValue(pointlightColour2);
        }

        /// <summary>
        /// Ceiling division: 34 instances give (33 / 34) + 1 = 1 call, and 35 give (34 / 34) + 1 =
        /// 2.
        /// </summary>
        int GetNumberOfDrawCallsRequired()
        {
            if (nextPersonInstanceToAdd <= 0)
            {
                return 0;
            }
            int i1 = (nextPersonInstanceToAdd - 1) / MAX_INSTANCE_PER_DRAW_CALL + 1;
            return i1;
        }

        /// <summary>
        /// With 100 queued: batch 0 ends at 34 &lt; 100 and returns 34, while batch 2 ends at 102
        /// &gt;= 100 and returns 100 - 68 = 32.
        /// </summary>
        int GetNumberPeopleForThisDrawCall(int ibatch)
        {
            int end_person = this.nextPersonInstanceToAdd;
            int draw_end_index = (ibatch + 1) * MAX_INSTANCE_PER_DRAW_CALL;

            //If we have stored fewer than we could render, return those
            if (end_person <= draw_end_index)
            {
                return end_person - ibatch * MAX_INSTANCE_PER_DRAW_CALL;
            }

            return MAX_INSTANCE_PER_DRAW_CALL;  //We have stored more than will fit on one draw call, return a full list
        }

        /// <summary>
        /// Clamps out-of-range frames instead of failing: -2 becomes 0 and 5 with three frames
        /// becomes 2; an empty list still gives -1 and the indexer throws.
        /// </summary>
        int GetAnimFrameOffset(int i)
        {
            if (i < 0)
            {
                i = 0;
            }
            else
            {
                if (i >= this.animFrames.Count)
                {
                    i = this.animFrames.Count - 1;
                }
            }

            return this.animFrames[i].vertexOffset;
        }

        /// <summary>
        /// Clamps in the same way; the value returned is the frame's numIndicesUsed, which the
        /// shader gets in the y slot.
        /// </summary>
        int GetAnimFrameNumberOfVertices(int i)
        {
            if (i < 0)
            {
                i = 0;
            }
            else
            {
                if (i >= this.animFrames.Count)
                {
                    i = this.animFrames.Count - 1;
                }
            }

            return this.animFrames[i].numIndicesUsed;
        }

        /// <summary>
        /// Uploads the whole 34-entry arrays each time; Apply must come after the SetValue calls so
        /// the new values are committed before DrawPrimitives.
        /// </summary>
        public void DrawBatch(GraphicsDevice device, int num_polys)
        {
            personShader.Parameters["Inst_VertexOffset_numVerticesUsed_E1"].SetValue(shaderBuffer_VertexOffset_numVerticesUsed_E1);
            personShader.Parameters["Inst_Transforms"].SetValue(shaderBuffer_Transforms);
            personShader.Parameters["Inst_DirectLighting"].SetValue(shaderBuffer_DirectLighting);


            personShader.CurrentTechnique.Passes[0].Apply();

            device.DrawPrimitives(PrimitiveType.TriangleList, 0, num_polys);
        }

        /// <summary>
        /// Resets the list and queues a 10 by 10 grid of 100 instances whose frames cycle 0, 1, 2.
        /// </summary>
        public void Update()    //TEST METHOD ONLY
        {
            ClearDrawList();

            int anim_frame = 0;
            for (int j = 0; j < 10; j++)
            {
                for (int k = 0; k < 10; k++)
                {
                    // Spacing is 1.5 units: j = 0 gives x = -7.5 and j = 9 gives x = 6.0, and z
                    // follows the same values along k.
                    AddToDrawList(anim_frame++ % 3, Matrix.CreateTranslation(j * 1.5f - 7.5f, 0.0f, k * 1.5f - 7.5f), Vector4.One, Vector4.One, 1f);
                }
            }
        }
    }
}

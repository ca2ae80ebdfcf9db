/*
 * Draws up to 64 translucent four-sided zone walls in one draw call by passing per-zone data to
 * the shader as an array. LoadAndInitialiseContent loads the MultiplayerExtras effect and ZoneTex
 * texture and builds a static vertex buffer with 64 copies of a unit wall mesh, each vertex tagged
 * with its copy index. Each frame the caller empties the list with ClearAllZonesToBeRendered,
 * fills it through AddZoneToBeRendered, then calls Draw, which uploads the filled array as
 * ZoneInstances and draws only as many copies as were added. UpdateZoneNoiseAnimation advances a
 * texture offset that each added zone copies in.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using LanmeLin;

namespace ZombieDeathQuota
{
    public class MPZoneRenderer
    {
        // content data for rendering the zones - set in init, file based
        public GraphicsDevice graphicsDevice;
        public ContentManager contentManager;
        public VertexBuffer zoneVertices;
        private Effect extrasShader;
        private Texture2D zoneTexture;

        /// <summary>
        /// Four walls times two height bands times two triangles: 4 * 2 * 6 = 48 vertices.
        /// </summary>
        const int NUM_VERTS_PER_ZONE = 48;
        public const int MAX_NUM_ZONES_PER_DRAW_CALL = 64;
        /// <summary>
        /// Three Vector4s per zone: position and radius, colour, then the two heights and the
        /// animation offset; 64 * 3 = 192 entries.
        /// </summary>
        private Vector4[] shaderBuffer_InstanceData;
        //
        // dynamic data, the current instance we're going to draw.
        private int iNextZoneInstanceToAdd;
        //
        const int NumVector4sPerZone = 3;
        const int iPositionRadiusOffset = 0;
        const int iColourOffset = 1;
        const int iH1H2MiscOffset = 2;

        // vertex buffer creation working data
        private int iBuildVertexBuffer;
        /// <summary>
        /// Filled by AddVertexToBuffer through iBuildVertexBuffer, which is never reset, so the
        /// build can run only once per instance.
        /// </summary>
        private VertexPositionNormalTexture[] buildVertexBuffer;

        // animation in shader - udpdating it by hand on the cpu for now
        private Vector2 hack_AnimTex = new Vector2();
        // ------------------------------------------- // constructor
        public MPZoneRenderer()
        {
            //
            // set all to null
            graphicsDevice = null;
            contentManager = null;
            zoneVertices = null;
            extrasShader = null;
            zoneTexture = null;
            // do the effect parameters stuff
            shaderBuffer_InstanceData = new Vector4[MAX_NUM_ZONES_PER_DRAW_CALL * 3];        // 64 * whatever the extra values are at the moment!
            // values to be set before drawing.
            for (int i = 0; i < shaderBuffer_InstanceData.Length; i++)
            {
                shaderBuffer_InstanceData[i] = new Vector4(0, 0, 0, 0);
            }
            // Zero means nothing to draw; Draw returns early.
            iNextZoneInstanceToAdd = 0;

            //
            // vertex buffer creation
            iBuildVertexBuffer = 0;
            buildVertexBuffer = null;
            //
        }

        // ------------------------------------------- // content
        public void LoadAndInitialiseContent(GraphicsDevice graphicsDev, ContentManager content)
        {
            graphicsDevice = graphicsDev;
            contentManager = content;
            extrasShader = contentManager.Load<Effect>("MultiplayerExtras");
            zoneTexture = contentManager.Load<Texture2D>("ZoneTex");
            BuildZonesVertexBuffer();
        }

        // ------------------------------------------- // setting up each zone instance
        // this really should be done in the loading process, just doing it by line atm to get something to test!
        private void BuildZonesVertexBuffer()
        {
            // 64 zones * 48 vertices = 3072 entries.
            buildVertexBuffer = new VertexPositionNormalTexture[(MAX_NUM_ZONES_PER_DRAW_CALL * NUM_VERTS_PER_ZONE)];
            for (int i = 0; i < MAX_NUM_ZONES_PER_DRAW_CALL; i++)
            {
                // Walls run round the square x, z in -1..1. The first four groups span y 0 to 1,
                // the last four y 1 to 2, and u steps 0, 0.25, 0.5, 0.75, 1 round the ring so the
                // texture wraps once.
                AddVertexToBuffer(-1, 0, -1, i, 0.0f);
                AddVertexToBuffer(-1, 1, -1, i, 0.0f);
                AddVertexToBuffer(1, 1, -1, i, 0.25f);
                AddVertexToBuffer(-1, 0, -1, i, 0.0f);
                AddVertexToBuffer(1, 1, -1, i, 0.25f);
                AddVertexToBuffer(1, 0, -1, i, 0.25f);

                AddVertexToBuffer(1, 0, -1, i, 0.25f);
                AddVertexToBuffer(1, 1, -1, i, 0.25f);
                AddVertexToBuffer(1, 1, 1, i, 0.50f);
                AddVertexToBuffer(1, 0, -1, i, 0.25f);
                AddVertexToBuffer(1, 1, 1, i, 0.50f);
                AddVertexToBuffer(1, 0, 1, i, 0.50f);

                AddVertexToBuffer(1, 0, 1, i, 0.50f);
                AddVertexToBuffer(1, 1, 1, i, 0.50f);
                AddVertexToBuffer(-1, 1, 1, i, 0.75f);
                AddVertexToBuffer(1, 0, 1, i, 0.50f);
                AddVertexToBuffer(-1, 1, 1, i, 0.75f);
                AddVertexToBuffer(-1, 0, 1, i, 0.75f);

                AddVertexToBuffer(-1, 0, 1, i, 0.75f);
                AddVertexToBuffer(-1, 1, 1, i, 0.75f);
                AddVertexToBuffer(-1, 1, -1, i, 1.0f);
                AddVertexToBuffer(-1, 0, 1, i, 0.75f);
                AddVertexToBuffer(-1, 1, -1, i, 1.0f);
                AddVertexToBuffer(-1, 0, -1, i, 1.0f);

                AddVertexToBuffer(-1, 1, -1, i, 0.0f);
                AddVertexToBuffer(-1, 2, -1, i, 0.0f);
                AddVertexToBuffer(1, 2, -1, i, 0.25f);
                AddVertexToBuffer(-1, 1, -1, i, 0.0f);
                AddVertexToBuffer(1, 2, -1, i, 0.25f);
                AddVertexToBuffer(1, 1, -1, i, 0.25f);

                AddVertexToBuffer(1, 1, -1, i, 0.25f);
                AddVertexToBuffer(1, 2, -1, i, 0.25f);
                AddVertexToBuffer(1, 2, 1, i, 0.50f);
                AddVertexToBuffer(1, 1, -1, i, 0.25f);
                AddVertexToBuffer(1, 2, 1, i, 0.50f);
                AddVertexToBuffer(1, 1, 1, i, 0.50f);

                AddVertexToBuffer(1, 1, 1, i, 0.5f);
                AddVertexToBuffer(1, 2, 1, i, 0.5f);
                AddVertexToBuffer(-1, 2, 1, i, 0.75f);
                AddVertexToBuffer(1, 1, 1, i, 0.5f);
                AddVertexToBuffer(-1, 2, 1, i, 0.75f);
                AddVertexToBuffer(-1, 1, 1, i, 0.75f);

                AddVertexToBuffer(-1, 1, 1, i, 0.75f);
                AddVertexToBuffer(-1, 2, 1, i, 0.75f);
                AddVertexToBuffer(-1, 2, -1, i, 1.0f);
                AddVertexToBuffer(-1, 1, 1, i, 0.75f);
                AddVertexToBuffer(-1, 2, -1, i, 1.0f);
                AddVertexToBuffer(-1, 1, -1, i, 1.0f);
            }
            // Built once at load; only the instance array changes per frame.
            zoneVertices = new VertexBuffer(graphicsDevice, VertexPositionNormalTexture.VertexDeclaration, buildVertexBuffer.Length, BufferUsage.WriteOnly);
            zoneVertices.SetData<VertexPositionNormalTexture>(buildVertexBuffer);
        }
        private void AddVertexToBuffer(int x, int y, int z,
                                       int zone_index, float texcoord_u)
        {
            Boolean isH1 = (y == 1);
            Boolean isH2 = (y == 2);
            // The normal slot holds the zone index and two height flags rather than a normal, so
            // the shader can tell which instance and which height band a vertex belongs to.
            Vector3 posAndFlagsNoInfo = new Vector3(zone_index,
                                                    (isH1) ? 1.0f : 0.0f,
                                                    (isH2) ? 1.0f : 0.0f);
            //
            float texcoord_v = 1.0f;        // H1 on the ground
            // v is 1 at y = 0, 0.39999998 at y = 1 and 0 at y = 2.
            if (isH1)
            {
                
                texcoord_v = 0.39999998f;         // H2 - above the ground
            }
            if (isH2)
            {
                texcoord_v = 0.0f;         // invisible triangle at this point
            }
            Vector2 tex = new Vector2(texcoord_u, texcoord_v);
            buildVertexBuffer[iBuildVertexBuffer] = new VertexPositionNormalTexture(new Vector3(x, y, z),
                                                                                    posAndFlagsNoInfo, tex);
            iBuildVertexBuffer++;
        }

        // ------------------------------------------ // update instances
        public void ClearAllZonesToBeRendered()
        {
            iNextZoneInstanceToAdd = 0;
        }
        /// <summary>
        /// Zones past the 64th are dropped without notice until ClearAllZonesToBeRendered.
        /// </summary>
        public void AddZoneToBeRendered(Vector3 pos, Color colour)
        {
            // this also works for gun highlights - its designed around the H1 and H2 components ...
            // the max and default values
            float radius = 3.0f;
            float height1 = 1.5f;
            float height2 = 5.0f;
            // could alter these to get a fancy effect but leave 'em fat for now
            float alph = 0.2f;
            float mult = 0.90f;

            if (iNextZoneInstanceToAdd < MAX_NUM_ZONES_PER_DRAW_CALL)
            {
                int i = (iNextZoneInstanceToAdd * 3);
                shaderBuffer_InstanceData[i] = new Vector4(pos.X, pos.Y, pos.Z, radius);
                // RGB is scaled by 0.9 and alpha by 0.2, so Color.Red (1, 0, 0, 1) is stored as
                // (0.9, 0, 0, 0.2).
                shaderBuffer_InstanceData[i + 1] = (colour.ToVector4() * new Vector4(mult, mult, mult, alph));
                // The animation offset is copied now, so a zone keeps the value current when it
                // was added.
                shaderBuffer_InstanceData[i + 2] = new Vector4(height1, height2, hack_AnimTex.X, hack_AnimTex.Y);
                iNextZoneInstanceToAdd++;
            }
        }
        public void AddZoneToBeRendered(Vector3 pos, Color colour, float radius, float height1, float height2, float alph)
        {
            // for making your own custom ones
            // guns etc, radious should be about 1.0f, H1 same, H2 more like 2.0f or 3.0f, alpha as low as 0.3f but as much as 0.6f
            float mult = 1.0f;
            // Same slot layout as the default overload, but the colour is unscaled and alpha is
            // multiplied by alph.
            if (iNextZoneInstanceToAdd < MAX_NUM_ZONES_PER_DRAW_CALL)
            {
                int i = (iNextZoneInstanceToAdd * 3);
                shaderBuffer_InstanceData[i] = new Vector4(pos.X, pos.Y, pos.Z, radius);
                shaderBuffer_InstanceData[i + 1] = (colour.ToVector4() * new Vector4(mult, mult, mult, alph));
                shaderBuffer_InstanceData[i + 2] = new Vector4(height1, height2, hack_AnimTex.X, hack_AnimTex.Y);
                iNextZoneInstanceToAdd++;
            }
        }
        public void AddZoneToBeRendered(BoundingBox bbox, Color colour, float alpha)
        {
            // Centred in X and Z with its base at Min.Y. For Min (0, 0, 0) and Max (4, 2, 6) this
            // gives position (2, 0, 3), radius 2 and both heights 2; the Z extent does not affect
            // the radius.
            Vector3 pos = new Vector3( (bbox.Max.X + bbox.Min.X) * 0.5f, 
                                                 bbox.Min.Y, 
                                         (bbox.Max.Z + bbox.Min.Z) * 0.5f);
            //
            float radius = (bbox.Max.X - bbox.Min.X) * 0.5f;
            float height1 = (bbox.Max.Y - bbox.Min.Y);
            float height2 = height1;
            //
            AddZoneToBeRendered( pos, colour, radius, height1, height2, alpha );
        }
        public void UpdateZoneNoiseAnimation()
        {
            // Per call X moves 0.001 and Y 0.011, each pulled back by 1 once it passes 1.
            hack_AnimTex.X += 0.001f;
            hack_AnimTex.Y += 0.011f;
            if (hack_AnimTex.X > 1.0f)
                hack_AnimTex.X -= 1.0f;
            if (hack_AnimTex.Y > 1.0f)
                hack_AnimTex.Y -= 1.0f;
        }
        public void Draw(Matrix view_projection)
        {
            // don't draw if there are no zones
            if (iNextZoneInstanceToAdd <= 0)
                return;

            // ---------------------------------- // set up the effect parameters and technique first
            int num_instances_in_shader = iNextZoneInstanceToAdd;
            // 48 vertices per zone make 16 triangles, so 5 zones draw 80 triangles over the first
            // 240 vertices, whose zone indices 0 to 4 match the filled slots.
            int num_zone_prims_to_draw = NUM_VERTS_PER_ZONE * num_instances_in_shader / 3;

            //
            graphicsDevice.BlendState = BlendState.AlphaBlend;
            // No culling lets the inside of the walls show through the translucent outside.
            graphicsDevice.RasterizerState = RasterizerState.CullNone;
            graphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
            graphicsDevice.DepthStencilState = DepthStencilState.DepthRead;
            //
            extrasShader.Parameters["ViewProjection"].SetValue(view_projection);
            extrasShader.Parameters["ZoneTex"].SetValue(zoneTexture);

            //
            // ---------------------------------- // set vertex and index buffers
            extrasShader.CurrentTechnique = extrasShader.Techniques[0];
            graphicsDevice.SetVertexBuffer(zoneVertices);
            graphicsDevice.Indices = null;
            // The whole array is uploaded, but unused slots belong to mesh copies beyond the drawn
            // range.
            extrasShader.Parameters["ZoneInstances"].SetValue(shaderBuffer_InstanceData);
            extrasShader.CurrentTechnique.Passes[0].Apply();
            // These blend, rasterizer, sampler and depth states stay set after Draw returns.
            graphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, num_zone_prims_to_draw);
            //
        }


    }
}

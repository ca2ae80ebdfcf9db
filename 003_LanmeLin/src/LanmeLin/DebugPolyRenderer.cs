/*
 * Collects coloured triangles for debug drawing and renders them as one unindexed triangle list.
 * Vertices are appended to a linked list and a dirty flag is set; Draw copies the list into an
 * array only when that flag is set, sets up a vertex-coloured BasicEffect and device states, and
 * issues a single draw call. LoadContent must run before Draw, since it supplies the device and
 * effect Draw uses. Triangles stay in the list once added, so each Draw renders everything added
 * so far.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LanmeLin
{
    // This is a drawing class that works with position colour vertices.  You add triangles to it, it draws them
    // It should only really be used for debugging when the number of triangles is low.  It is slowish

    public class DebugPolyRenderer
    {
        GraphicsDevice graphicsDevice;

        /// <summary>
        /// Array snapshot of buildVertexData handed to the device; rebuilt only when
        /// vertexDataNeedRebuilding is set.
        /// </summary>
        VertexPositionColor[] vertexData;
        LinkedList<VertexPositionColor> buildVertexData;
        bool vertexDataNeedRebuilding;

         /// <summary>
         /// Triangle count from the last rebuild, vertex count divided by 3.
         /// </summary>
         int numPolys;
      
        BasicEffect basicEffect;


        // --------------------------------------------------------------------------------------------------------------------

        public DebugPolyRenderer()
        {
            graphicsDevice = null;
               vertexData = null;
               buildVertexData = new LinkedList<VertexPositionColor>();
               numPolys = 0;
            basicEffect = null;
            vertexDataNeedRebuilding = true;
        }





        // --------------------------------------------------------------------------------------------------------------------

        public void LoadContent( GraphicsDevice graphics )
         {
             graphicsDevice = graphics;

             // Must run before Draw, which uses both the device and this effect once any triangle
             // exists.
             basicEffect = new BasicEffect(graphicsDevice);
          }



        // --------------------------------------------------------------------------------------------------------------------

        void TestData()
        {
            // Builds 200 quads along two mirrored diagonals: i = 0 puts green at (0,10,0) and red
            // at (200,11,0), i = 99 puts green at (198,10,198) and red at (2,11,198).
            for (int i = 0; i < 100; ++i)
            {
                AddPrim_CubeBottom(new Vector3(i * 2, 10.0f, i * 2), Color.Green);
                AddPrim_CubeBottom(new Vector3(200-i * 2, 11.0f, i * 2), Color.Red);
            }
        }

        // --------------------------------------------------------------------------------------------------------------------

        public void AddPrim_CubeBottom(Vector3 pos, Color colour)
        {
            // A flat 0.5 by 0.5 square lying 0.1 above pos, with its corner at pos, extending
            // along +X and +Z.
            float y = 0.1f;
            float size = 0.5f;

            VertexPositionColor v1 = new VertexPositionColor(pos + new Vector3(0,y,0), colour);
            VertexPositionColor v2 = new VertexPositionColor(pos + new Vector3(size, y, 0), colour);
            VertexPositionColor v3 = new VertexPositionColor(pos + new Vector3(0, y, size), colour);
            VertexPositionColor v4 = new VertexPositionColor(pos + new Vector3(size, y, size), colour);

            // Two triangles sharing v2 and v3 cover the whole square.
            AddPoly(v1, v2, v3);
            AddPoly(v2, v4, v3);

        }


        // --------------------------------------------------------------------------------------------------------------------

        public void AddPrim_CubeBottom( Vector3 pos)
        {
            // Two triangles meeting at pos, 0.01 above it: an orange one toward +X/+Z and an
            // orchid one toward -X/-Z, each half of a 0.5 square.
            float y = 0.01f;
            float size = 0.5f;

            Color col1 = Color.Orange;
            Color col2 = Color.Orchid;

            AddPoly(new VertexPositionColor(pos + new Vector3(0, y, 0),col1), 
                        new VertexPositionColor(pos + new Vector3(size, y, 0), col1),
                        new VertexPositionColor(pos + new Vector3(0, y, size), col1));

            AddPoly(new VertexPositionColor(pos + new Vector3(0, y, 0), col2),
                        new VertexPositionColor(pos + new Vector3(-size, y, 0), col2),
                        new VertexPositionColor(pos + new Vector3(0, y, -size), col2));
        }

        // --------------------------------------------------------------------------------------------------------------------

        public void AddPoly(VertexPositionColor v1, VertexPositionColor v2, VertexPositionColor v3)
        {
            AddVertex(v1); AddVertex(v2); AddVertex(v3);
        }

        // --------------------------------------------------------------------------------------------------------------------

        public void AddVertex( VertexPositionColor vert )
        {
            buildVertexData.AddLast(vert);
            // Marks the array stale so the next Draw copies the list again.
            vertexDataNeedRebuilding = true;
        }

        // --------------------------------------------------------------------------------------------------------------------

        void BuildVertexData()
        {
            // Copying only when flagged keeps repeated Draw calls from reallocating the array
            // every frame.
            if (vertexDataNeedRebuilding)
            { 
                vertexData = new VertexPositionColor[buildVertexData.Count];
                buildVertexData.CopyTo(vertexData, 0);

                // Integer division drops leftover vertices: 7 vertices give 2 triangles and the
                // seventh is not drawn.
                numPolys = buildVertexData.Count / 3;

                vertexDataNeedRebuilding = false;               
            }
        }

        // --------------------------------------------------------------------------------------------------------------------

        public void Draw(Matrix viewMatrix, Matrix projMatrix)
        {
            BuildVertexData(); 
            
            // With no triangles, returning here also skips every effect and device call.
            if (numPolys<=0)
                return;

            
            basicEffect.World = Matrix.Identity;
            basicEffect.View = viewMatrix;
            basicEffect.Projection = projMatrix;
            basicEffect.VertexColorEnabled = true;

            basicEffect.CurrentTechnique = basicEffect.Techniques[0];
            // The pass is applied before DrawUserPrimitives so the view, projection and
            // vertex-colour settings are in effect for the draw.
            basicEffect.CurrentTechnique.Passes[0].Apply();

            SetDeviceState_BacktoDefault();

            graphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleList, vertexData, 0, numPolys);
        }
        
        // --------------------------------------------------------------------------------------------------------------------

        public void SetDeviceState_BacktoDefault()
        {
            // Sets additive blending, counter-clockwise culling, linear wrap sampling on slot 0
            // and default depth testing; these states stay on the device after Draw returns.
            graphicsDevice.BlendState = BlendState.Additive;
            graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            graphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
            graphicsDevice.DepthStencilState = DepthStencilState.Default;
        }

        // --------------------------------------------------------------------------------------------------------------------
    }
}

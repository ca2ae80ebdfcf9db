using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace LanmeLin
{
    /// <summary>
    /// This lets the calling code directly manipulate the vertex array, so can be faster than if you create
    /// a new PolygonInfo object everytime you want to draw a polygon with complex vertices. But the trade-off
    /// is that you need to do all of the calculations of vertices yourself.
    /// Also, this simply caches the vertices. When you call DrawCached, it does a single vertex and pixel
    /// shader pass for the entire set of cached polygons.
    /// </summary>
    public class PrimitiveRenderer
    {
        const int MaxNumberOfVertices = 0x15F90;
        ResourceContentManager contentManager;
        GraphicsDevice graphicsDevice;
        Effect renderSimplePolygons;
        VertexDeclaration vertexDeclaration;
        Texture2D defaultParticleTexture;
        Matrix viewMat;
        Matrix projectionMat;
        Matrix worldMat;
        Matrix cameraAxesMat;
        VertexPositionColorTexture[] polygonBuffer; // Used for efficient rendering. Must be pulled out as a member variable else the managed-to-unmanaged marshalling fails.
        int indexNextVertexToWrite;

        /// <summary>
        /// The list of complete and incomplete batches currently allocated to render this frame
        /// </summary>
        public ActiveAndInactiveLists<PrimitiveRendererBatch> listOfBatches;

        /// <summary>
        /// This is the current batch being updated with new additions via the Add...() member functions
        /// </summary>
        public PrimitiveRendererBatch CurrentPrimitiveBatch;

        bool runOutOfVertices;

        public PrimitiveRenderer()
        {
            contentManager = null;
            graphicsDevice = null;
            renderSimplePolygons = null;

            vertexDeclaration = null;
            defaultParticleTexture = null;

            viewMat = Matrix.Identity;
            projectionMat = Matrix.Identity;
            worldMat = Matrix.Identity;
            cameraAxesMat = Matrix.Identity;

            polygonBuffer = new VertexPositionColorTexture[MaxNumberOfVertices];
            indexNextVertexToWrite = 0;

            SetSensibleDefaults();

            listOfBatches = new ActiveAndInactiveLists<PrimitiveRendererBatch>(PrimitiveRendererBatch.CreateNewInstance, 1000);
            CurrentPrimitiveBatch = null;
            runOutOfVertices = false;
        }

        /// <summary>
        /// Give use some simple default so it never causes an exception if it is called before asigning it a proper world view
        /// or projection matrix.
        /// </summary>
        private void SetSensibleDefaults()
        {
            worldMat = Matrix.Identity;
            viewMat = Matrix.CreateLookAt(Vector3.Zero, Vector3.Forward, Vector3.Up);
            projectionMat = Matrix.CreatePerspectiveFieldOfView(1.0f, 1.0f, 0.1f, 10.0f);
        }

        public void LoadContent(GameServiceContainer gameServices)
        {
            IGraphicsDeviceService graphicsDeviceService = (IGraphicsDeviceService)gameServices.GetService(typeof(IGraphicsDeviceService));
            graphicsDevice = graphicsDeviceService.GraphicsDevice;

            ContentManager contentManager = new ContentManager(gameServices, "SyvoFenContent");
            renderSimplePolygons = contentManager.Load<Effect>(@"PrimitiveRenderer");
            defaultParticleTexture = contentManager.Load<Texture2D>(@"SimpleParticle1");
        }

        /// <summary>
        /// This has nothing to do with the graphic effect system. It's just a handy function if you want to set things
        /// up the way I usually do.
        /// </summary>
        public void SetEffectState(ref Matrix world, ref Matrix view, ref Matrix projection)
        {
            worldMat = world;
            viewMat = view;
            projectionMat = projection;
        }

        /// <summary>
        /// This version also includes a cameraAxesMat, which is only used for the screen-aligned polygons
        /// </summary>
        /// <param name="world"></param>
        /// <param name="view"></param>
        /// <param name="projection"></param>
        /// <param name="cameraAxes"></param>
        public void SetEffectState(ref Matrix world, ref Matrix view, ref Matrix projection, ref Matrix cameraAxes)
        {
            worldMat = world;
            viewMat = view;
            projectionMat = projection;
            cameraAxesMat = cameraAxes;
        }

        /// <summary>
        /// This is used seperately when we want to render the non-cached polygons of a bunch of PrimitiveRenderer objects all at once.
        /// Usually this will be done in a final global Draw() function at the end of a project, where we need to ensure that
        /// SetEffectState() has properly been called to set the view, world, and projection matrices.
        /// </summary>
        public void DrawBatches()
        {
            // Step One: Setup shader constants
            VertexPositionColorTexture[] p = polygonBuffer;
            PrimitiveType primType = PrimitiveType.TriangleList;
            int convexTechnique = 0;

            renderSimplePolygons.Parameters["View"].SetValue(viewMat);
            renderSimplePolygons.Parameters["Projection"].SetValue(projectionMat);

            // Step Two: End the previous batch so that future searches of the active lists are accurate
            EndBatch();

            foreach (PrimitiveRendererBatch currentBatch in listOfBatches.active)
            {
                // Check to see if we have any vertices to draw
                if (currentBatch.numPrimitives == 0)
                {
                    continue;
                }

                // Step Three: Setup render state
                SetStateAdditiveBlend();
                if (currentBatch.type == PrimitiveRendererType.Line)
                {
                    primType = PrimitiveType.LineList;
                }
                else
                {
                    primType = PrimitiveType.TriangleList;
                }
                // Check to see if it's textured
                if (currentBatch.IsTextured)
                {
                    convexTechnique = 0;
                    if (currentBatch.texture2D == null)
                    {
                        renderSimplePolygons.Parameters["ParticleTexture"].SetValue(defaultParticleTexture);
                    }
                    else
                    {
                        renderSimplePolygons.Parameters["ParticleTexture"].SetValue(currentBatch.texture2D);
                    }
                }
                else
                {
                    convexTechnique = 1;
                }


                // Step Four: Send shader constants SPECIFIC TO THIS BATCH
                renderSimplePolygons.Parameters["AlphaBaseValue"].SetValue(currentBatch.alphaBaseValue);
                renderSimplePolygons.Parameters["AlphaMultiplier"].SetValue(currentBatch.alphaMultiplier);
                renderSimplePolygons.Parameters["ColourBaseValue"].SetValue(currentBatch.colourBaseValue);
                renderSimplePolygons.Parameters["ColourMultiplier"].SetValue(currentBatch.colourMultiplier);

                // Step Five: Render the batch
                renderSimplePolygons.CurrentTechnique = renderSimplePolygons.Techniques[convexTechnique];
                renderSimplePolygons.CurrentTechnique.Passes[0].Apply();
                graphicsDevice.DrawUserPrimitives <VertexPositionColorTexture>(primType, p, currentBatch.startIndex, currentBatch.numPrimitives);

            }// END - foreach (PrimitiveRendererBatch currentBatch in listOfBatches.active)
        }// END - public void DrawBatches()

        /// <summary>
        /// This is used when we cache polygons, and then draw them all at once in "one" call (technically one through the map routine, ie a few calls per batch)
        /// </summary>
        public void DrawCached()
        {
            // Make sure we have something to draw
            if (indexNextVertexToWrite == 0)
                return;

            DrawBatches();

            // Hack, but sets the regular state back to normal so it doesn't affect the tunnel render state
            HackSetStateBack();
        }

        /// <summary>
        /// This will be centred on pos. For orientation, the polygon goes up, down, left, and right.
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="leftLength"></param>
        /// <param name="rightLength"></param>
        /// <param name="topLength"></param>
        /// <param name="bottomLength"></param>
        /// <param name="colour"></param>
        public void AddPolygon(Vector3 pos, float leftLength, float rightLength, float topLength, float bottomLength, Color colour, int animFrameIndex, ref Matrix orientation, ref Vector3 orientationAxisOffset)
        {
            // Caclulate the particle quad corners.
            leftLength *= 0.5f;
            rightLength *= 0.5f;
            topLength *= 0.5f;
            bottomLength *= 0.5f;

            // Check to see if we have any space left to add more particles
            if (indexNextVertexToWrite + 6 > MaxNumberOfVertices)
                return;
            if (runOutOfVertices) 
                return;

            Vector3 rotWorld;
            Vector3 rotVertex = orientationAxisOffset + new Vector3(-topLength, leftLength, 0.0f);
            Vector3.Transform(ref rotVertex, ref orientation, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(0.0f, 0.0f));
            indexNextVertexToWrite++;

            rotVertex = orientationAxisOffset + new Vector3(topLength, rightLength, 0.0f);
            Vector3.Transform(ref rotVertex, ref orientation, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(1f, 0.0f));
            indexNextVertexToWrite++;

            rotVertex = orientationAxisOffset + new Vector3(-bottomLength, -leftLength, 0.0f);
            Vector3.Transform(ref rotVertex, ref orientation, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(0.0f, 1f));
            indexNextVertexToWrite++;


            rotVertex = orientationAxisOffset + new Vector3(bottomLength, -rightLength, 0.0f);
            Vector3.Transform(ref rotVertex, ref orientation, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(1, 1f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 2];
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 4];
            indexNextVertexToWrite++;
        }

        /// <summary>
        /// This will be centred on pos. For orientation, the polygon goes up, down, left, and right.
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="colour"></param>
        public void AddPolygon(Vector3 pos, float width, float height, Color colour, ref Matrix orientation, ref Vector3 orientationAxisOffset)
        {
            // Caclulate the particle quad corners.
            width *= 0.5f;
            height *= 0.5f;

            // Check to see if we have any space left to add more particles
            if (indexNextVertexToWrite + 6 > MaxNumberOfVertices)
                return;
            if (runOutOfVertices)
                return;

            Vector3 rotWorld;
            Vector3 rotVertex = orientationAxisOffset + new Vector3(-width, height, 0.0f);
            Vector3.Transform(ref rotVertex, ref orientation, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(0.0f, 0.0f));
            indexNextVertexToWrite++;

            rotVertex = orientationAxisOffset + new Vector3(width, height, 0.0f);
            Vector3.Transform(ref rotVertex, ref orientation, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(1f, 0.0f));
            indexNextVertexToWrite++;

            rotVertex = orientationAxisOffset + new Vector3(-width, -height, 0.0f);
            Vector3.Transform(ref rotVertex, ref orientation, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(0.0f, 1f));
            indexNextVertexToWrite++;


            rotVertex = orientationAxisOffset + new Vector3(width, -height, 0.0f);
            Vector3.Transform(ref rotVertex, ref orientation, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(1, 1f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 2];
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 4];
            indexNextVertexToWrite++;
        }

        public void AddPolygon(Vector3 pos, float width, float height, Color colour, ref Matrix orientation)
        {
            // Caclulate the particle quad corners.
            width *= 0.5f;
            height *= 0.5f;

            // Check to see if we have any space left to add more particles
            if (indexNextVertexToWrite + 6 > MaxNumberOfVertices)
                return;
            if (runOutOfVertices)
                return;

            Vector3 rotWorld;
            Vector3 rotVertex = new Vector3(-width, height, 0.0f);
            Vector3.Transform(ref rotVertex, ref orientation, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(0.0f, 0.0f));
            indexNextVertexToWrite++;

            rotVertex = new Vector3(width, height, 0.0f);
            Vector3.Transform(ref rotVertex, ref orientation, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(1f, 0.0f));
            indexNextVertexToWrite++;

            rotVertex = new Vector3(-width, -height, 0.0f);
            Vector3.Transform(ref rotVertex, ref orientation, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(0.0f, 1f));
            indexNextVertexToWrite++;


            rotVertex = new Vector3(width, -height, 0.0f);
            Vector3.Transform(ref rotVertex, ref orientation, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(1, 1f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 2];
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 4];
            indexNextVertexToWrite++;
        }

        /// <summary>
        /// This version lets the calling code select all 4 corners
        /// </summary>
        /// <param name="topLeftCorner"></param>
        /// <param name="topRightCorner"></param>
        /// <param name="bottomLeftCorner"></param>
        /// <param name="bottomRightCorner"></param>
        /// <param name="colour"></param>
        public void AddPolygon(Vector3 topLeftCorner, Vector3 topRightCorner, Vector3 bottomLeftCorner, Vector3 bottomRightCorner, Color colour)
        {
            // Check to see if we have any space left to add more particles
            if (indexNextVertexToWrite + 6 > MaxNumberOfVertices)
                return;
            if (runOutOfVertices)
                return;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(topLeftCorner, colour, new Vector2(0.0f, 0.0f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(topRightCorner, colour, new Vector2(1f, 0.0f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(bottomLeftCorner, colour, new Vector2(0.0f, 1f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(bottomRightCorner, colour, new Vector2(1, 1f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 2];
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 4];
            indexNextVertexToWrite++;
        }


        /// <summary>
        /// This version lets the calling code select all 4 corners, and takes in the left and right texcoords
        /// (the top and bottom texcoords are fixed to 0.1f and 0.9f) for now, as this is a modified version
        /// of a previous method.
        /// </summary>
        /// <param name="topLeftCorner"></param>
        /// <param name="topRightCorner"></param>
        /// <param name="bottomLeftCorner"></param>
        /// <param name="bottomRightCorner"></param>
        /// <param name="leftU"></param>
        /// <param name="rightU"></param>
        /// <param name="colour"></param>
        public void AddPolygon(Vector3 topLeftCorner, Vector3 topRightCorner, Vector3 bottomLeftCorner, Vector3 bottomRightCorner, float leftU, float rightU, Color colour)
        {
            // Let's use fixed coordinates for now.
            float topV = 0.1f;
            float bottomV = 0.9f;

            // Check to see if we have any space left to add more particles
            if (indexNextVertexToWrite + 6 > MaxNumberOfVertices)
                return;
            if (runOutOfVertices)
                return;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(topLeftCorner, colour, new Vector2(leftU, topV));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(topRightCorner, colour, new Vector2(rightU, topV));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(bottomLeftCorner, colour, new Vector2(leftU, bottomV));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(bottomLeftCorner, colour, new Vector2(leftU, bottomV));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(topRightCorner, colour, new Vector2(rightU, topV));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(bottomRightCorner, colour, new Vector2(rightU, bottomV));
            indexNextVertexToWrite++;
        }

        public void AddPolygon(Vector3 pos, float size, Color colour)
        {
            // Check to see if we have any space left to add more particles
            if (indexNextVertexToWrite + 6 > MaxNumberOfVertices)
                return;
            if (runOutOfVertices)
                return;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(new Vector3(pos.X - size, pos.Y + size, pos.Z), colour, new Vector2(0.0f, 1f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(new Vector3(pos.X + size, pos.Y + size, pos.Z), colour, new Vector2(1f, 1f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(new Vector3(pos.X + size, pos.Y - size, pos.Z), colour, new Vector2(1, 0.0f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(new Vector3(pos.X - size, pos.Y + size, pos.Z), colour, new Vector2(0.0f, 1.0f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(new Vector3(pos.X + size, pos.Y - size, pos.Z), colour, new Vector2(1f, 0.0f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(new Vector3(pos.X - size, pos.Y - size, pos.Z), colour, new Vector2(0.0f, 0.0f));
            indexNextVertexToWrite++;
        }

        /// <summary>
        /// The polygon will be centred at pos (but in a world-space direction from that position), of the dimensions given.
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="colour"></param>
        public void AddScreenAlignedPolygon(Vector3 pos, float width, float height, Color colour)
        {
            // Caclulate the particle quad corners.
            Vector3 cameraRight = cameraAxesMat.Right * (width * 0.5f);
            Vector3 cameraUp = cameraAxesMat.Up * (height * 0.5f);

            // Check to see if we have any space left to add more particles
            if (indexNextVertexToWrite + 6 > MaxNumberOfVertices)
                return;
            if (runOutOfVertices)
                return;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - cameraRight + cameraUp, colour, new Vector2(0.0f, 1f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + cameraRight + cameraUp, colour, new Vector2(1f, 1f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + cameraRight - cameraUp, colour, new Vector2(1, 0.0f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - cameraRight + cameraUp, colour, new Vector2(0.0f, 1f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + cameraRight - cameraUp, colour, new Vector2(1, 0.0f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - cameraRight - cameraUp, colour, new Vector2(0.0f, 0.0f));
            indexNextVertexToWrite++;
        }

        public void AddScreenAlignedPolygon(Vector3 pos, float width, float height, Vector2 offset_UV, Color colour)
        {
            // Caclulate the particle quad corners.
            Vector3 cameraRight = cameraAxesMat.Right * (width * 0.5f);
            Vector3 cameraUp = cameraAxesMat.Up * (height * 0.5f);

            // Check to see if we have any space left to add more particles
            if (indexNextVertexToWrite + 6 > MaxNumberOfVertices)
                return;
            if (runOutOfVertices)
                return;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - cameraRight + cameraUp, colour, new Vector2(0.0f + offset_UV.X, 1f + offset_UV.Y));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + cameraRight + cameraUp, colour, new Vector2(1f + offset_UV.X, 1f + offset_UV.Y));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + cameraRight - cameraUp, colour, new Vector2(1f + offset_UV.X, 0.0f + offset_UV.Y));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - cameraRight + cameraUp, colour, new Vector2(0.0f + offset_UV.X, 1f + offset_UV.Y));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + cameraRight - cameraUp, colour, new Vector2(1f + offset_UV.X, 0.0f + offset_UV.Y));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - cameraRight - cameraUp, colour, new Vector2(0.0f + offset_UV.X, 0.0f + offset_UV.Y));
            indexNextVertexToWrite++;
        }

        /// <summary>
        /// The polygon will be centred at pos (but in a world-space direction from that position), of the dimensions given.
        /// 
        /// The polygon can also spin or offset (ie. rotate about it's centre, or rotate about a specified offset) using/
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="leftLength"></param>
        /// <param name="rightLength"></param>
        /// <param name="topLength"></param>
        /// <param name="bottomLength"></param>
        /// <param name="spin">Angle, should be in radians</param>
        /// <param name="spinOffset"></param>
        public void AddScreenAlignedPolygon(Vector3 pos, float leftLength, float rightLength, float topLength, float bottomLength, Color colour, float spin, Vector2 spinOffset)
        {
            // Caclulate the particle quad corners.
            Vector3 cameraRight = cameraAxesMat.Right;
            Vector3 cameraUp = cameraAxesMat.Up;
            Vector3 cameraRightUpOffset = cameraAxesMat.Right * spinOffset.X + cameraAxesMat.Up * spinOffset.Y;
            Matrix matSpin = Matrix.CreateFromAxisAngle(cameraAxesMat.Forward, spin);

            leftLength *= 0.5f;
            rightLength *= 0.5f;
            topLength *= 0.5f;
            bottomLength *= 0.5f;

            // Check to see if we have any space left to add more particles
            if (indexNextVertexToWrite + 6 > MaxNumberOfVertices)
                return;
            if (runOutOfVertices)
                return;

            Vector3 rotWorld;
            Vector3 rotVertex = cameraRightUpOffset + -topLength * cameraRight + leftLength * cameraUp;
            Vector3.Transform(ref rotVertex, ref matSpin, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(0.0f, 0.0f));
            indexNextVertexToWrite++;

            rotVertex = cameraRightUpOffset + topLength * cameraRight + rightLength * cameraUp;
            Vector3.Transform(ref rotVertex, ref matSpin, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(1f, 0.0f));
            indexNextVertexToWrite++;

            rotVertex = cameraRightUpOffset + -bottomLength * cameraRight + -leftLength * cameraUp;
            Vector3.Transform(ref rotVertex, ref matSpin, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(0.0f, 1f));
            indexNextVertexToWrite++;


            rotVertex = cameraRightUpOffset + bottomLength * cameraRight + -rightLength * cameraUp;
            Vector3.Transform(ref rotVertex, ref matSpin, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(1, 1f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 2];
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 4];
            indexNextVertexToWrite++;
        }

        /// <summary>
        /// The polygon will be centred at pos (but in a world-space direction from that position), of the dimensions given.
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="leftLength"></param>
        /// <param name="rightLength"></param>
        /// <param name="topLength"></param>
        /// <param name="bottomLength"></param>
        public void AddScreenAlignedPolygon(Vector3 pos, float leftLength, float rightLength, float topLength, float bottomLength, Color colour)
        {
            // Caclulate the particle quad corners.
            Vector3 cameraRight = cameraAxesMat.Right;
            Vector3 cameraUp = cameraAxesMat.Up;

            leftLength *= 0.5f;
            rightLength *= 0.5f;
            topLength *= 0.5f;
            bottomLength *= 0.5f;

            // Check to see if we have any space left to add more particles
            if (indexNextVertexToWrite + 6 > MaxNumberOfVertices)
                return;
            if (runOutOfVertices)
                return;

            Vector3 rotVertex = pos + -topLength * cameraRight + leftLength * cameraUp;
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotVertex, colour, new Vector2(0.0f, 0.0f));
            indexNextVertexToWrite++;

            rotVertex = pos + topLength * cameraRight + rightLength * cameraUp;
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotVertex, colour, new Vector2(1f, 0.0f));
            indexNextVertexToWrite++;

            rotVertex = pos + -bottomLength * cameraRight + -leftLength * cameraUp;
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotVertex, colour, new Vector2(0.0f, 1f));
            indexNextVertexToWrite++;


            rotVertex = pos + bottomLength * cameraRight + -rightLength * cameraUp;
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotVertex, colour, new Vector2(1, 1f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 2];
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 4];
            indexNextVertexToWrite++;
        }

        /// <summary>
        /// The polygon will be centred at pos (but in a world-space direction from that position), of the dimensions given.
        /// 
        /// The polygon can also spin (ie. rotate about it's centre).
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="spin">Angle, should be in radians</param>
        public void AddScreenAlignedPolygon(Vector3 pos, float width, float height, Color colour, float spin)
        {
            // Caclulate the particle quad corners.
            Vector3 cameraRight = cameraAxesMat.Right;
            Vector3 cameraUp = cameraAxesMat.Up;
            Matrix matSpin = Matrix.CreateFromAxisAngle(cameraAxesMat.Forward, spin);

            width *= 0.5f;
            height *= 0.5f;

            // Check to see if we have any space left to add more particles
            if (indexNextVertexToWrite + 6 > MaxNumberOfVertices)
                return;
            if (runOutOfVertices)
                return;

            Vector3 rotWorld;
            Vector3 rotVertex = -width * cameraRight + height * cameraUp;
            Vector3.Transform(ref rotVertex, ref matSpin, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(0.0f, 0.0f));
            indexNextVertexToWrite++;

            rotVertex = width * cameraRight + height * cameraUp;
            Vector3.Transform(ref rotVertex, ref matSpin, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(1f, 0.0f));
            indexNextVertexToWrite++;

            rotVertex = -width * cameraRight + -height * cameraUp;
            Vector3.Transform(ref rotVertex, ref matSpin, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(0.0f, 1f));
            indexNextVertexToWrite++;


            rotVertex = width * cameraRight + -height * cameraUp;
            Vector3.Transform(ref rotVertex, ref matSpin, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(1, 1f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 2];
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 4];
            indexNextVertexToWrite++;
        }

        /// <summary>
        /// The polygon will be centred at pos (but in a world-space direction from that position), of the dimensions given.
        /// 
        /// The polygon can also spin or offset (ie. rotate about it's centre, or rotate about a specified offset) using/
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="spin">Angle, should be in radians</param>
        /// <param name="spinOffset"></param>
        public void AddScreenAlignedPolygon(Vector3 pos, float width, float height, Color colour, float spin, Vector2 spinOffset)
        {
            // Caclulate the particle quad corners.
            Vector3 cameraRight = cameraAxesMat.Right;
            Vector3 cameraUp = cameraAxesMat.Up;
            Vector3 cameraRightUpOffset = cameraAxesMat.Right * spinOffset.X + cameraAxesMat.Up * spinOffset.Y;
            Matrix matSpin = Matrix.CreateFromAxisAngle(cameraAxesMat.Forward, spin);

            width *= 0.5f;
            height *= 0.5f;

            // Check to see if we have any space left to add more particles
            if (indexNextVertexToWrite + 6 > MaxNumberOfVertices)
                return;
            if (runOutOfVertices)
                return;

            Vector3 rotWorld;
            Vector3 rotVertex = cameraRightUpOffset + -width * cameraRight + height * cameraUp;
            Vector3.Transform(ref rotVertex, ref matSpin, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(0.0f, 0.0f));
            indexNextVertexToWrite++;

            rotVertex = cameraRightUpOffset + width * cameraRight + height * cameraUp;
            Vector3.Transform(ref rotVertex, ref matSpin, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(1f, 0.0f));
            indexNextVertexToWrite++;

            rotVertex = cameraRightUpOffset + -width * cameraRight + -height * cameraUp;
            Vector3.Transform(ref rotVertex, ref matSpin, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(0.0f, 1f));
            indexNextVertexToWrite++;


            rotVertex = cameraRightUpOffset + width * cameraRight + -height * cameraUp;
            Vector3.Transform(ref rotVertex, ref matSpin, out rotWorld);
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(rotWorld + pos, colour, new Vector2(1, 1f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 2];
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 4];
            indexNextVertexToWrite++;
        }

        /// <summary>
        /// This adds a line between two endpoints. It is still the caller's
        /// responsibility to ensure that the PrimitiveRenderer batch is of type LINE, so things get
        /// rendered correctly.
        /// </summary>
        /// <param name="startPosition"></param>
        /// <param name="endPosition"></param>
        public void AddLine(Vector3 startPosition, Vector3 endPosition, Color colour)
        {
            // Check to see if we have any space left to add more particles
            if (indexNextVertexToWrite + 2 > MaxNumberOfVertices)
                return;
            if (runOutOfVertices)
                return;

            // Add the polygon's 2 endpoints (note that it's up to the caller to ensure that the polygon type is a line list, else
            // the graphics card will draw incorrect stuff.
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(startPosition, colour, new Vector2(0.0f, 0.0f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(endPosition, colour, new Vector2(1f, 0.0f));
            indexNextVertexToWrite++;
        }

        /// <summary>
        /// ByRef version that does the same thing as AddLine(), but is faster since we can avoid copying two values
        /// (vector3's can be large objects, and so are passed by reference to avoid the copy overhead)
        /// </summary>
        public void AddLine(ref Vector3 startPosition, ref Vector3 endPosition, Color colour)
        {
            // Check to see if we have any space left to add more particles
            if (indexNextVertexToWrite + 2 > MaxNumberOfVertices)
                return;
            if (runOutOfVertices)
                return;

            // Add the polygon's 2 endpoints (note that it's up to the caller to ensure that the polygon type is a line list, else
            // the graphics card will draw incorrect stuff.
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(startPosition, colour, new Vector2(0.0f, 0.0f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(endPosition, colour, new Vector2(1f, 0.0f));
            indexNextVertexToWrite++;
        }

        /// <summary>
        /// This adds a screen-aligned square outline made of four lines, centred on pos. It is still the caller's
        /// responsibility to ensure that the PrimitiveRenderer batch is of type LINE, so things get
        /// rendered correctly.
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="size"></param>
        public void AddScreenAlignedLineSquare(Vector3 pos, float size, Color colour)
        {
            // Caclulate the particle quad corners.
            Vector3 cameraRight = cameraAxesMat.Right * size;
            Vector3 cameraUp = cameraAxesMat.Up * size;
            Vector2 texCoordF = new Vector2(1.0f, 0.0f);
            Vector2 texCoordE = new Vector2(0.0f, 1.0f);

            // Check to see if we have any space left to add more particles
            if (indexNextVertexToWrite + 8 > MaxNumberOfVertices)
                return;
            if (runOutOfVertices)
                return;

            // Add the square's 8 endpoints (note that it's up to the caller to ensure that the polygon type is a line list, else
            // the graphics card will draw incorrect stuff.
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - cameraRight + cameraUp, colour, texCoordF);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + cameraRight + cameraUp, colour, texCoordE);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - cameraRight - cameraUp, colour, texCoordF);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + cameraRight - cameraUp, colour, texCoordE);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - cameraRight + cameraUp, colour, texCoordF);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - cameraRight - cameraUp, colour, texCoordE);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + cameraRight + cameraUp, colour, texCoordF);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + cameraRight - cameraUp, colour, texCoordE);
            indexNextVertexToWrite++;
        }

        /// <summary>
        /// Specify a pos and orientation and we get a "square" made of lines (this is always a rectangle in
        /// WIDTH vs HEIGHT, never as DEPTH like AddLineBox().
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="colour"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="orientation"></param>
        public void AddLineSquare(Vector3 pos, Color colour, float width, float height, ref Matrix orientation)
        {
            // Caclulate the particle quad corners.
            Vector3 right = orientation.Right * width;
            Vector3 up = orientation.Up * height;
            Vector2 texCoordF = new Vector2(1.0f, 0.0f);
            Vector2 texCoordE = new Vector2(0.0f, 1.0f);

            // Check to see if we have any space left to add more particles
            if (indexNextVertexToWrite + 8 > MaxNumberOfVertices)
                return;
            if (runOutOfVertices)
                return;

            // Add the polygon's 8 (4 line segments, E = "exterior endpoint", F = "interior endpoint") endpoints 
            // (note that it's up to the caller to ensure that the polygon type is a LIST, else
            // the graphics card will draw incorrect rendering.
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - right + up, colour, texCoordF);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + right + up, colour, texCoordE);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - right - up, colour, texCoordF);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + right - up, colour, texCoordE);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - right + up, colour, texCoordF);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - right - up, colour, texCoordE);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + right + up, colour, texCoordF);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + right - up, colour, texCoordE);
            indexNextVertexToWrite++;
        }

        /// <summary>
        /// This creates a "box" with lines on the edges (non-filled in rectangle), this is a true 3D
        /// object, expecting a width, a height, AND a depth. These are the lengths needed for calculation
        /// along the 3-axes. This will always draw a non-filled box, to get a filled box use
        /// the "AddPolygon()" functions above with different orientations and translations.
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="colour"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="depth"></param>
        /// <param name="orientation"></param>
        public void AddLineBox(Vector3 pos, Color colour, float width, float height, float depth, ref Matrix orientation)
        {
            // Caclulate the particle quad corners.
            Vector3 right = orientation.Right * width;
            Vector3 up = orientation.Up * height;
            Vector3 forward = orientation.Forward * depth;
            Vector2 texCoordF = new Vector2(1.0f, 0.0f);
            Vector2 texCoordE = new Vector2(0.0f, 1.0f);

            // Check to see if we have any space left to add more particles
            if (indexNextVertexToWrite + 24 > MaxNumberOfVertices)
                return;
            if (runOutOfVertices)
                return;

            // Add the box's 24 (12 line segments, E = "exterior endpoint", F = "interior endpoint") endpoints 
            // (note that it's up to the caller to ensure that the polygon type is a LIST, else
            // the graphics card will draw incorrect rendering.
            // Forward Face
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - right + up + forward, colour, texCoordF);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + right + up + forward, colour, texCoordE);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - right - up + forward, colour, texCoordF);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + right - up + forward, colour, texCoordE);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - right + up + forward, colour, texCoordF);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - right - up + forward, colour, texCoordE);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + right + up + forward, colour, texCoordF);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + right - up + forward, colour, texCoordE);
            indexNextVertexToWrite++;

            // Back Face
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - right + up - forward, colour, texCoordF);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + right + up - forward, colour, texCoordE);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - right - up - forward, colour, texCoordF);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + right - up - forward, colour, texCoordE);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - right + up - forward, colour, texCoordF);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - right - up - forward, colour, texCoordE);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + right + up - forward, colour, texCoordF);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + right - up - forward, colour, texCoordE);
            indexNextVertexToWrite++;

            // Connecting edges
            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - right + up + forward, colour, texCoordF);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - right + up - forward, colour, texCoordE);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + right + up + forward, colour, texCoordF);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + right + up - forward, colour, texCoordE);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - right - up + forward, colour, texCoordF);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos - right - up - forward, colour, texCoordE);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + right - up + forward, colour, texCoordF);
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(pos + right - up - forward, colour, texCoordE);
            indexNextVertexToWrite++;

        }

        /// <summary>
        /// If you want a one-pixel thick line, use AddLine(). If you want a thicker line, that must be a polygon!
        /// </summary>
        /// <param name="startPosition"></param>
        /// <param name="endPosition"></param>
        /// <param name="thickness"></param>
        /// <param name="colour"></param>
        public void AddThickLine(Vector3 startPosition, Vector3 endPosition, float thickness, Color colour)
        {
            // View the line from the view matrix
            Vector3 cameraRight = cameraAxesMat.Right;
            Vector3 cameraUp = cameraAxesMat.Up;
            Vector3 lineVector = endPosition - startPosition;

            float alongRight = -Vector3.Dot(lineVector, cameraRight);
            float alongUp = Vector3.Dot(lineVector, cameraUp);

            Vector2 lineVecOnScreen = new Vector2(alongUp, alongRight);
            lineVecOnScreen.Normalize();
            lineVecOnScreen *= (thickness * 0.5f);

            Vector3 worldSpaceNormal = cameraRight * lineVecOnScreen.X + cameraUp * lineVecOnScreen.Y;

            // Check to see if we have any space left to add more particles
            if (indexNextVertexToWrite + 6 > MaxNumberOfVertices)
                return;
            if (runOutOfVertices)
                return;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(startPosition + worldSpaceNormal, colour, new Vector2(0.0f, 0.0f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(endPosition + worldSpaceNormal, colour, new Vector2(1f, 0.0f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(startPosition - worldSpaceNormal, colour, new Vector2(0.0f, 1f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(endPosition - worldSpaceNormal, colour, new Vector2(1, 1f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 2];
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 4];
            indexNextVertexToWrite++;
        }

        /// <summary>
        /// If you want a one-pixel thick line, use AddLine(). If you want a thicker line, that must be a polygon!
        /// </summary>
        /// <param name="startPosition"></param>
        /// <param name="endPosition"></param>
        /// <param name="startPosU"></param>
        /// <param name="endPosU"></param>
        /// <param name="thickness"></param>
        /// <param name="colour"></param>
        public void AddThickLine(ref Vector3 startPosition, ref Vector3 endPosition, float startPosU, float endPosU, float thickness, Color colour)
        {
            // View the line from the view matrix
            Vector3 cameraRight = cameraAxesMat.Right;
            Vector3 cameraUp = cameraAxesMat.Up;
            Vector3 lineVector = endPosition - startPosition;

            float alongRight = -Vector3.Dot(lineVector, cameraRight);
            float alongUp = Vector3.Dot(lineVector, cameraUp);

            Vector2 lineVecOnScreen = new Vector2(alongUp, alongRight);
            lineVecOnScreen.Normalize();
            lineVecOnScreen *= (thickness * 0.5f);

            Vector3 worldSpaceNormal = cameraRight * lineVecOnScreen.X + cameraUp * lineVecOnScreen.Y;

            // Check to see if we have any space left to add more particles
            if (indexNextVertexToWrite + 6 > MaxNumberOfVertices)
                return;
            if (runOutOfVertices)
                return;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(startPosition + worldSpaceNormal, colour, new Vector2(startPosU, 0.0f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(endPosition + worldSpaceNormal, colour, new Vector2(endPosU, 0.0f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(startPosition - worldSpaceNormal, colour, new Vector2(startPosU, 1f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = new VertexPositionColorTexture(endPosition - worldSpaceNormal, colour, new Vector2(endPosU, 1f));
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 2];
            indexNextVertexToWrite++;

            polygonBuffer[indexNextVertexToWrite] = polygonBuffer[indexNextVertexToWrite - 4];
            indexNextVertexToWrite++;
        }

        public void RemoveAllPrimitiveBatches()
        {
            indexNextVertexToWrite = 0;
            listOfBatches.ClearAll();

            // For safety's sake, to prevent it trying to continue in a batch with an old technique
            CurrentPrimitiveBatch = null;
        }

        public void StartNewBatch(PrimitiveRendererType primitiveType)
        {
            // If the buffer is almost full, let's not start a new batch - otherwise, we might get strange flickering artefacts
            // when we can't draw any more sortable components on a BSP node (especially since the BSP may not be sorted that
            // perfectly, but we are still adding components in sorted order, such that it is possible for me to run out of verts
            // before rendering all the BSP nodes that I have processed so far! The result was massing flicker of a few particle
            // systems placed in the render target levels. It is a biggie.
            if (indexNextVertexToWrite >= MaxNumberOfVertices - 32)
            {
                runOutOfVertices = true;
            }
            else
            {
                runOutOfVertices = false;
            }

            // If there is an empty batch at the end, reuse that instead of wasting time allocated a new batch
            if (CurrentPrimitiveBatch != null && CurrentPrimitiveBatch.startIndex == indexNextVertexToWrite)
            {
                CurrentPrimitiveBatch.ResetToNewInstance(primitiveType);
                CurrentPrimitiveBatch.startIndex = indexNextVertexToWrite;
                return;
            }

            // End the current batch (otherwise the PrimitiveBatches rendering will be incorrect)
            EndBatch();

            // Allocate a new batch to use
            CurrentPrimitiveBatch = listOfBatches.DispenseNextFree();
            CurrentPrimitiveBatch.ResetToNewInstance(primitiveType);

            CurrentPrimitiveBatch.startIndex = indexNextVertexToWrite;
        }

        private void EndBatch()
        {
            // End the previous batch
            if (CurrentPrimitiveBatch != null)
            {
                int verticesPerPrim = 6;
                if (CurrentPrimitiveBatch.type == PrimitiveRendererType.Line)
                {
                    verticesPerPrim = 2;
                }
                else if (CurrentPrimitiveBatch.type == PrimitiveRendererType.Quadrilateral)
                {
                    verticesPerPrim = 3;
                }
                else if (CurrentPrimitiveBatch.type == PrimitiveRendererType.ThickLine)
                {
                    verticesPerPrim = 3;
                }

                // Do the following manually, as we don't want to let the particle list lag behind the 
                // batches
                CurrentPrimitiveBatch.numPrimitives = (indexNextVertexToWrite - CurrentPrimitiveBatch.startIndex) / verticesPerPrim;
            }
        }

        /// <summary>
        /// Sets the graphicsDevice so that transparent rendering works properly.
        /// </summary>
        void SetStateTransparentBlend()
        {
            graphicsDevice.BlendState = BlendState.AlphaBlend;
            graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            graphicsDevice.DepthStencilState = DepthStencilState.Default;

            graphicsDevice.SamplerStates[0] = SamplerState.LinearClamp;
        }

        void SetStateAdditiveBlend()
        {
            graphicsDevice.BlendState = BlendState.Additive;
            graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            graphicsDevice.DepthStencilState = DepthStencilState.Default;

            graphicsDevice.SamplerStates[0] = SamplerState.LinearClamp;
        }

        void HackSetStateBack()
        {
            graphicsDevice.BlendState = BlendState.Opaque;
            graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            graphicsDevice.DepthStencilState = DepthStencilState.Default;

            graphicsDevice.SamplerStates[0] = SamplerState.LinearClamp;
        }
    }
}

/*
 * Keeps a static queue of debug shapes (lines, arrows, bones, spheres, circles, planes, boxes,
 * capsules, axes and frustums) and draws them as wireframes with one line effect. Each Add method
 * builds a DebugRendererPrimitive holding a type, colour, world transform, scale and frame
 * lifetime, then appends it to the shared list. Draw sets the camera matrices, draws the polygon
 * renderer, and then draws every queued primitive twice: once dimmed with depth testing off, once
 * at full brightness with depth testing on. Update then rebuilds the list without the primitives
 * that report they should be deleted. LoadContent must run before Draw, because the effect and
 * graphics device are null until it does.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace LanmeLin
{
    ///
    /// This lets you render 3D primitives. It is designed to help with debugging. For example it allows to
    /// show the collision bounding boxes.
    /// 
    /// Be noted, that this class is static and therefore you can simply call the drawing methods anywhere in
    /// your code. All 3D lines you are going to draw are memorized in a render queue and are processed at
    /// the end of a frame.
    /// 
    /// IMPORTANT: You have to call DebugRenderer.Update() at the end of each frame to process the internal
    ///            render queue.
    ///            
    public class DebugRenderer
    {
        /// <summary>
        /// Line shader loaded in LoadContent; it receives World, View, Projection and LineColour
        /// before each primitive is drawn.
        /// </summary>
        static Effect lineEffect = null;
        static ContentManager contentManager;
        static GraphicsDevice graphicsDevice = null;

        /// <summary>
        /// Shared render queue. The Add methods append to it and Update replaces it. Draw walks it
        /// in insertion order, so shapes added earlier are drawn first within each pass.
        /// </summary>
        static LinkedList<DebugRendererPrimitive> primitivesRenderList = new LinkedList<DebugRendererPrimitive>();

        /// <summary>
        /// These placeholders are overwritten on every Draw call, so their starting values only
        /// matter until the first Draw.
        /// </summary>
        static Matrix viewMatrix = Matrix.Identity;
        static Matrix projMatrix = Matrix.CreatePerspectiveFieldOfView(1,1,0.1f,10);
        /// <summary>
        /// Factor applied to the RGB channels by SetColourToEffect; Draw switches it between 0.2
        /// and 1.0 for its two passes.
        /// </summary>
        static float brightness = 1.0f;

        /// <summary>
        /// Separate renderer for filled polygons, drawn before the line primitives in Draw and set
        /// up in LoadContent.
        /// </summary>
        public static DebugPolyRenderer polyRenderer;
        
        /// <summary>
        /// The static constructor runs before any static member is used, so polyRenderer exists
        /// before LoadContent is called on it.
        /// </summary>
        static DebugRenderer()
        {
            polyRenderer = new DebugPolyRenderer();
        }

        /// Call this method once at the beginning of the game.
        public static bool LoadContent(GameServiceContainer gameServices)
        {
            // The cast and the next line assume an IGraphicsDeviceService is registered in
            // gameServices; if none is registered, the cast yields null and reading GraphicsDevice
            // throws.
            IGraphicsDeviceService graphicsDeviceService = (IGraphicsDeviceService)gameServices.GetService(typeof(IGraphicsDeviceService));
            graphicsDevice = graphicsDeviceService.GraphicsDevice;

            // A new ContentManager is created on each call. Its root directory is not set here, so
            // the asset name below is resolved relative to the default root.
            contentManager = new Microsoft.Xna.Framework.Content.ContentManager(gameServices);
            lineEffect = contentManager.Load<Effect>("SyvoFenContent\\LineRenderer");
            // Only technique 0 is selected here; every Draw* method then applies pass 0 of it.
            lineEffect.CurrentTechnique = lineEffect.Techniques[0];

            // Builds the shared vertex geometry for each primitive type on this device.
            // DrawShapePrimtive later draws from it, so this must happen before any Draw.
            DebugRendererPrimitiveGeometry.CreatePrimtives(graphicsDevice);

            polyRenderer.LoadContent(graphicsDevice);

            // The result is always true; failures show up as exceptions rather than as false.
            return true;
        }
        
        /// Call this method at the end of a frame.
        public static void Update()
        {
            // If the queue is empty, there is nothing to prune and the existing empty list is
            // kept.
            LinkedListNode<DebugRendererPrimitive> listElement = primitivesRenderList.First;
            if (listElement == null) return;
            
            // we create a new linked list which contains only primitives that shall be kept
            LinkedList<DebugRendererPrimitive> newRenderList = new LinkedList<DebugRendererPrimitive>(); 
            // Each primitive first updates its own lifetime state, then is asked whether it has
            // expired. Only survivors are copied, in their original order, so the relative draw
            // order is preserved across frames.
            foreach (DebugRendererPrimitive prim in primitivesRenderList)
            {
                prim.UpdateDeletionStatus();
                if (!prim.ShouldBeDeleted())
                {
                    // Building a fresh list avoids removing nodes from the collection while
                    // foreach is iterating it.
                    newRenderList.AddLast(prim);
                }                
            }

            // now we overwrite the old list whith the new one
            primitivesRenderList = newRenderList;
        }

        /// Call this method in the Draw() method.
        public static void Draw(Matrix view, Matrix projection)
        {            
            viewMatrix = view;
            projMatrix = projection;
            
            // Polygon shapes are drawn first, with whatever depth state the device already has,
            // before the line passes change it.
            polyRenderer.Draw(viewMatrix, projMatrix);

            lineEffect.Parameters["View"].SetValue(viewMatrix);
            lineEffect.Parameters["Projection"].SetValue(projMatrix);

            // Two passes over the same queue. Pass 0 draws every line at 20% brightness with depth
            // testing off, so lines hidden behind geometry still show faintly. Pass 1 redraws them
            // at full brightness with default depth testing, so the visible segments appear bright
            // on top.
            for (int i = 0; i < 2; i++)
            {
                if (i == 0)
                {
                    DebugRenderer.SetBrightnessOfLine(0.2f);
                    graphicsDevice.DepthStencilState = DepthStencilState.None;
                }
                else {
                    DebugRenderer.SetBrightnessOfLine(1.0f);
                    graphicsDevice.DepthStencilState = DepthStencilState.Default;
                }

                // Every primitive costs two draw calls per frame because of the two passes.
                foreach (DebugRendererPrimitive prim in primitivesRenderList)
                {
                    switch (prim.type)
                    {
                        // Any type not listed below falls through to the line drawer, so an
                        // unhandled enum value is drawn as a line.
                        default:
                        case DebugRendererPrimitiveType.Line: DrawLinePrimitive(prim); break;
                        case DebugRendererPrimitiveType.Arrow: DrawArrowPrimitive(prim); break;
                        case DebugRendererPrimitiveType.Bone: DrawBone(prim); break;
                        case DebugRendererPrimitiveType.Plane: DrawPlane(prim); break;
                        case DebugRendererPrimitiveType.Box: DrawBoxPrimitive(prim); break;
                        case DebugRendererPrimitiveType.Sphere: DrawSphere(prim); break;
                        case DebugRendererPrimitiveType.Circle: DrawCircle(prim); break;

                        case DebugRendererPrimitiveType.CapsuleTube: DrawCapsuleTube(prim); break;
                    }
                }
            }
            // Restores normal depth testing so later scene drawing is not left with depth disabled
            // from pass 0.
            graphicsDevice.DepthStencilState = DepthStencilState.Default;
        }

        /// <summary>
        /// Affects every colour set after this call until it is changed again; Draw sets it
        /// explicitly on each pass.
        /// </summary>
        public static void SetBrightnessOfLine(float bright)
        {
            brightness = bright;
        }
        
        /// <summary>
        /// Only RGB is multiplied, and alpha is left alone. For example, (1, 0.5, 0, 1) at
        /// brightness 0.2 becomes (0.2, 0.1, 0, 1). Vector4 is a struct, so the primitive's stored
        /// colour is not modified.
        /// </summary>
        static void SetColourToEffect(Vector4 col)
        {
            col.X *= brightness;
            col.Y *= brightness;
            col.Z *= brightness;
            lineEffect.Parameters["LineColour"].SetValue(col);
        }

        static void DrawLinePrimitive(DebugRendererPrimitive prim)
        {
            // Line transforms already carry the segment length in their Z scale (from
            // RotateAndScaleZOnto), so no extra scale is applied.
            Matrix world = prim.positionAndRotation;
            lineEffect.Parameters["World"].SetValue(world);
            
            SetColourToEffect(prim.colour);
            // The pass must be applied after World and LineColour are set so the draw call uses
            // this primitive's values.
            lineEffect.CurrentTechnique.Passes[0].Apply();

            DebugRendererPrimitiveGeometry.DrawShapePrimtive(graphicsDevice, DebugRendererPrimitiveType.Line);
        }

        static void DrawArrowPrimitive(DebugRendererPrimitive prim)
        {
            // Arrows use their stored matrix as-is. Arrows from the two-point overloads get their
            // length from it, while the rotation overloads add no scaling at all.
            Matrix world = prim.positionAndRotation;
            lineEffect.Parameters["World"].SetValue(world);

            SetColourToEffect(prim.colour);
            lineEffect.CurrentTechnique.Passes[0].Apply();

            DebugRendererPrimitiveGeometry.DrawShapePrimtive(graphicsDevice, DebugRendererPrimitiveType.Arrow);
        }

        static void DrawBoxPrimitive(DebugRendererPrimitive prim)
        {
            // Scale is applied before the stored rotation and translation, so dimensionsXYZ
            // stretch the box along its own local axes. For example, (2, 1, 4) stretches local X
            // by 2 and local Z by 4 before orientation is applied.
            Matrix mat = Matrix.CreateScale(prim.scale) * prim.positionAndRotation;
            lineEffect.Parameters["World"].SetValue(mat);

            SetColourToEffect(prim.colour);
            lineEffect.CurrentTechnique.Passes[0].Apply();

            DebugRendererPrimitiveGeometry.DrawShapePrimtive(graphicsDevice, DebugRendererPrimitiveType.Box);
        }

        static void DrawBone(DebugRendererPrimitive prim)
        {
            // Uniform scale from scale.Z. AddBone fills all three components with the length, so
            // any component would give the same result.
            Matrix world = Matrix.CreateScale(prim.scale.Z) * prim.positionAndRotation;
            lineEffect.Parameters["World"].SetValue(world);

            SetColourToEffect(prim.colour);
            lineEffect.CurrentTechnique.Passes[0].Apply();

            DebugRendererPrimitiveGeometry.DrawShapePrimtive(graphicsDevice, DebugRendererPrimitiveType.Bone);
        }

        static void DrawSphere(DebugRendererPrimitive prim)
        {
            // Uniform scale from scale.X only. AddSphere stores the diameter in all three
            // components.
            Matrix world = Matrix.CreateScale(prim.scale.X) * prim.positionAndRotation;
            lineEffect.Parameters["World"].SetValue(world);

            SetColourToEffect(prim.colour);
            lineEffect.CurrentTechnique.Passes[0].Apply();

            DebugRendererPrimitiveGeometry.DrawShapePrimtive(graphicsDevice, DebugRendererPrimitiveType.Sphere);
        }

        static void DrawCircle(DebugRendererPrimitive prim)
        {
            // Like the sphere, the circle scales uniformly by scale.X, taken from the diameter
            // given to AddCircle.
            Matrix world = Matrix.CreateScale(prim.scale.X) * prim.positionAndRotation;
            lineEffect.Parameters["World"].SetValue(world);

            SetColourToEffect(prim.colour);
            lineEffect.CurrentTechnique.Passes[0].Apply();

            DebugRendererPrimitiveGeometry.DrawShapePrimtive(graphicsDevice, DebugRendererPrimitiveType.Circle);
        }

        static void DrawPlane(DebugRendererPrimitive prim)
        {
            // Uniform scale from scale.Z. Every plane Add method fills all three components with
            // the same width.
            Matrix world = Matrix.CreateScale(prim.scale.Z) * prim.positionAndRotation;
            lineEffect.Parameters["World"].SetValue(world);

            SetColourToEffect(prim.colour);
            lineEffect.CurrentTechnique.Passes[0].Apply();

            DebugRendererPrimitiveGeometry.DrawShapePrimtive(graphicsDevice, DebugRendererPrimitiveType.Plane);
        }

        static void DrawCapsuleTube(DebugRendererPrimitive prim)
        {
            // The capsule scale is (diameter, diameter, 1), applied before the RotateAndScaleZOnto
            // matrix. Z therefore keeps the segment length while X and Y set the thickness. For
            // example, points (0,0,0) and (0,3,0) with diameter 0.5 give a tube 0.5 wide and 3
            // long along Y.
            Matrix world = Matrix.CreateScale(prim.scale) * prim.positionAndRotation;
            lineEffect.Parameters["World"].SetValue(world);

            SetColourToEffect(prim.colour);
            lineEffect.CurrentTechnique.Passes[0].Apply();

            DebugRendererPrimitiveGeometry.DrawShapePrimtive(graphicsDevice, DebugRendererPrimitiveType.CapsuleTube);
        }


        //----- this region has methods to ADD stuff to the rendering queue -----//
        #region Primitive Drawing Add Methods                    
        
        public static void AddLine(Vector3 startPos, Vector3 endPos, Color colour, int numFramesToRender)
        {
            // This overload uses the parameterless constructor and sets the lifetime through
            // DrawForThisNumberOfFrames afterwards, whereas some others pass the count to the
            // constructor.
            DebugRendererPrimitive prim = new DebugRendererPrimitive();
            prim.colour = colour.ToVector4();
            // Encodes both endpoints in one matrix: placed at startPos, local Z pointed at endPos
            // and stretched to the distance between them.
            prim.positionAndRotation = RotateAndScaleZOnto(startPos, endPos);
            prim.type = DebugRendererPrimitiveType.Line;

            prim.DrawForThisNumberOfFrames(numFramesToRender);

            primitivesRenderList.AddLast(prim);
        }

        public static void AddLine(Vector3 startPos, Vector3 endPos, Color colour)
        {
            AddLine(startPos, endPos, colour, 1);
        }

        public static void AddLine(Vector3 startPos, Vector3 endPos)
        {
            AddLine(startPos, endPos, Color.White, 1);
        }

        /// <summary>
        /// The Permanently variants pass DebugRendererPrimitive.PermanentDummyValue as the frame
        /// count. How long the shape then stays is decided by DebugRendererPrimitive's deletion
        /// logic.
        /// </summary>
        public static void AddLinePermanently(Vector3 startPos, Vector3 endPos, Color colour)
        {
            AddLine(startPos, endPos, colour, DebugRendererPrimitive.PermanentDummyValue);
        }

        public static void AddArrow(Vector3 startPos, Vector3 endPos, Color colour, int numFramesToRender)
        {
            DebugRendererPrimitive prim = new DebugRendererPrimitive(numFramesToRender);
            prim.colour = colour.ToVector4();
            // The same from/to transform as AddLine, so the arrow shape is stretched along its
            // local Z to span startPos to endPos.
            prim.positionAndRotation = RotateAndScaleZOnto(startPos, endPos);
            prim.type = DebugRendererPrimitiveType.Arrow;

            primitivesRenderList.AddLast(prim);
        }

        public static void AddArrow(Vector3 startPos, Vector3 endPos, Color colour)
        {
            AddArrow(startPos, endPos, colour, 1);
        }

        public static void AddArrow(Vector3 startPos, Vector3 endPos)
        {
            AddArrow(startPos, endPos, Color.White, 1);
        }


        public static void AddArrowPermanently(Vector3 startPos, Vector3 endPos, Color colour)
        {
            AddArrow(startPos, endPos, colour, DebugRendererPrimitive.PermanentDummyValue);
        }

        public static void AddArrow(Vector3 startPos, float rotation, Color col, int numFramesToRender)
        {
            DebugRendererPrimitive prim = new DebugRendererPrimitive(numFramesToRender);
            prim.colour = col.ToVector4();
            // Rotation is about the world Y axis (yaw) and is applied before moving to startPos.
            // There is no length scaling, so the arrow keeps the geometry's own size.
            prim.positionAndRotation = Matrix.CreateRotationY(rotation) * Matrix.CreateTranslation(startPos);
            prim.type = DebugRendererPrimitiveType.Arrow;

            primitivesRenderList.AddLast(prim);
        }

        public static void AddArrow(Vector3 startPos, float rotation, Color colour)
        {
            AddArrow(startPos, rotation, colour, 1);
        }

        public static void AddArrow(Vector3 startPos, float rotation)
        {
            AddArrow(startPos, rotation, Color.White, 1);
        }

        public static void AddArrowPermanently(Vector3 startPos, float rotation, Color colour)
        {
            AddArrow(startPos, rotation, colour, DebugRendererPrimitive.PermanentDummyValue);
        }

        public static void AddBone(Matrix bone, float length, Color colour, int numFramesToRender)
        {
            DebugRendererPrimitive prim = new DebugRendererPrimitive();
            // The bone matrix is used directly as position and orientation. The length goes into
            // scale, and DrawBone applies it uniformly.
            prim.positionAndRotation = bone;
            prim.scale = new Vector3(length);
            prim.type = DebugRendererPrimitiveType.Bone;
            prim.colour = colour.ToVector4();
            prim.DrawForThisNumberOfFrames(numFramesToRender);

            primitivesRenderList.AddLast(prim);
        }

        public static void AddBone(Matrix bone, float length, Color colour)
        {
            AddBone(bone, length, colour, 1);
        }

        public static void AddBone(Matrix bone, float length)
        {
            AddBone(bone, length, Color.White, 1);
        }

        public static void AddBonePermanently(Matrix bone, float length, Color colour)
        {
            AddBone(bone, length, colour, DebugRendererPrimitive.PermanentDummyValue);
        }

        public static void AddBoneSingleLine(Matrix bone, float length, Color colour, int numFramesToRender)
        {
            Vector3 startPos = bone.Translation;
            // Matrix.Forward is the negated Z row, so the line runs from the bone's translation
            // along its -Z axis. For example, an identity bone of length 2 gives a line from
            // (0,0,0) to (0,0,-2).
            Vector3 direction = bone.Forward;
            Vector3 endPos = startPos + direction * length;
            // This produces a plain Line primitive, not a Bone one, so it uses the line geometry.
            AddLine(startPos, endPos, colour, numFramesToRender);
        }

        public static void AddBoneSingleLine(Matrix bone, float length, Color colour)
        {
            AddBoneSingleLine(bone, length, colour, 1);
        }

        public static void AddBoneSingleLine(Matrix bone, float length)
        {
            AddBoneSingleLine(bone, length, Color.White, 1);
        }

        public static void AddBoneSingleLinePermanently(Matrix bone, float length, Color colour)
        {
            AddBoneSingleLine(bone, length, colour, DebugRendererPrimitive.PermanentDummyValue);
        }

        public static void AddSphere(Vector3 centre, float diameter, Color colour, int numFramesToRender)
        {
            DebugRendererPrimitive prim = new DebugRendererPrimitive(numFramesToRender);
            prim.positionAndRotation = Matrix.CreateTranslation(centre);
            prim.scale = new Vector3(diameter);
            prim.type = DebugRendererPrimitiveType.Sphere;
            prim.colour = colour.ToVector4();

            primitivesRenderList.AddLast(prim);
        }

        public static void AddSphere(Vector3 centre, float diameter, Color colour)
        {
            AddSphere(centre, diameter, colour, 1);
        }

        public static void AddSphere(Vector3 centre, float diameter)
        {
            AddSphere(centre, diameter, Color.White, 1);
        }

        /// <summary>
        /// Shortcut for a white sphere of diameter 0.3 on the y = 0 plane at (xx, zz).
        /// </summary>
        public static void AddSpherePermanently(float xx, float zz)
        {
            AddSphere(new Vector3(xx, 0, zz), 0.3f, Color.White, DebugRendererPrimitive.PermanentDummyValue);
        }

        public static void AddSpherePermanently(Vector3 centre, float diameter, Color colour)
        {
            AddSphere(centre, diameter, colour, DebugRendererPrimitive.PermanentDummyValue);
        }


        public static void AddCapsule(Vector3 point1, Vector3 point2, float diameter, Color colour, int numFramesToRender)
        {
            // add the two caps of capsule
            AddSphere(point1, diameter, colour, numFramesToRender);
            AddSphere(point2, diameter, colour, numFramesToRender);

            // add the tube part of capsule
            DebugRendererPrimitive prim = new DebugRendererPrimitive(numFramesToRender);
            prim.positionAndRotation = RotateAndScaleZOnto(point1, point2);
            // X and Y carry the thickness, and Z stays 1 because the length is already in
            // positionAndRotation's Z scale.
            prim.scale = new Vector3(diameter, diameter, 1);
            prim.type = DebugRendererPrimitiveType.CapsuleTube;
            prim.colour = colour.ToVector4();

            primitivesRenderList.AddLast(prim);
        }

        public static void AddCapsule(Vector3 point1, Vector3 point2, float diameter, Color colour)
        {
            AddCapsule(point1, point2, diameter, colour, 1);
        }

        public static void AddCapsule(Vector3 point1, Vector3 point2, float diameter)
        {
            AddCapsule(point1, point2, diameter, Color.White, 1);
        }

        public static void AddCapsulePermanently(Vector3 point1, Vector3 point2, float diameter, Color colour)
        {
            AddCapsule(point1, point2, diameter, colour, DebugRendererPrimitive.PermanentDummyValue);
        }

        public static void AddCircle(Vector3 centre, float diameter, Color colour, int numFramesToRender)
        {
            DebugRendererPrimitive prim = new DebugRendererPrimitive();
            // Only a translation is stored, so the circle is always drawn in the geometry's own
            // orientation; no rotation can be given here.
            prim.positionAndRotation = Matrix.CreateTranslation(centre);
            prim.scale = new Vector3(diameter);
            prim.type = DebugRendererPrimitiveType.Circle;
            prim.colour = colour.ToVector4();

            prim.DrawForThisNumberOfFrames(numFramesToRender);

            primitivesRenderList.AddLast(prim);
        }

        public static void AddCircle(Vector3 centre, float diameter, Color colour)
        {
            AddCircle(centre, diameter, colour, 1);
        }

        public static void AddCircle(Vector3 centre, float diameter)
        {
            AddCircle(centre, diameter, Color.White, 1);
        }

        public static void AddCirclePermanently(Vector3 centre, float diameter, Color colour)
        {
            AddCircle(centre, diameter, colour, DebugRendererPrimitive.PermanentDummyValue);
        }

        public static void AddPlane(Vector3 centre, Matrix orientation, float width_xz, Color colour, int numFramesToRender)
        {
            // The centre replaces whatever translation the orientation matrix had. Matrix is a
            // struct, so the caller's matrix is not changed.
            orientation.Translation = centre;
            DebugRendererPrimitive prim = new DebugRendererPrimitive(numFramesToRender);
            prim.positionAndRotation = orientation;
            // All three components are set to the width, since DrawPlane reads only scale.Z.
            prim.scale = new Vector3(width_xz);
            prim.type = DebugRendererPrimitiveType.Plane;
            prim.colour = colour.ToVector4();

            primitivesRenderList.AddLast(prim);
        }

        public static void AddPlane(Vector3 centre, Matrix orientation, float width_xz, Color colour)
        {
            AddPlane(centre, orientation, width_xz, colour, 1);
        }

        public static void AddPlane(Vector3 centre, Matrix orientation, float width_xz)
        {
            AddPlane(centre, orientation, width_xz, Color.White, 1);
        }

        public static void AddPlanePermanently(Vector3 centre, Matrix orientation, float width_xz, Color colour)
        {
            AddPlane(centre, orientation, width_xz, colour, DebugRendererPrimitive.PermanentDummyValue);
        }

        public static void AddPlaneXZ(Vector3 centre, float widthSquare, Color colour, int numFramesToRender)
        {
            DebugRendererPrimitive prim = new DebugRendererPrimitive(numFramesToRender);
            // An identity rotation leaves the plane in the geometry's default orientation,
            // translated to the centre.
            prim.positionAndRotation = Matrix.CreateTranslation(centre);
            prim.scale = new Vector3(widthSquare);
            prim.type = DebugRendererPrimitiveType.Plane;
            prim.colour = colour.ToVector4();

            primitivesRenderList.AddLast(prim);
        }

        public static void AddPlaneXZ(Vector3 centre, float widthSquare, Color colour)
        {
            AddPlaneXZ(centre, widthSquare, colour, 1);
        }

        public static void AddPlaneXZ(Vector3 centre, float widthSquare)
        {
            AddPlaneXZ(centre, widthSquare, Color.White, 1);
        }

        public static void AddPlaneXZPermanently(Vector3 centre, float widthSquare, Color colour)
        {
            AddPlaneXZ(centre, widthSquare, colour, DebugRendererPrimitive.PermanentDummyValue);
        }


        public static void AddPlaneXY(Vector3 centre, float widthSquare, Color colour, int numFramesToRender)
        {
            // A 90° rotation about X tips the default plane onto the orientation this method is
            // named for. The translation is set after the rotation is built.
            Matrix m = Matrix.CreateRotationX(MathHelper.PiOver2);
            m.Translation = centre;

            DebugRendererPrimitive prim = new DebugRendererPrimitive(numFramesToRender);
            prim.positionAndRotation = m;
            prim.scale = new Vector3(widthSquare);
            prim.type = DebugRendererPrimitiveType.Plane;
            prim.colour = colour.ToVector4();

            primitivesRenderList.AddLast(prim);
        }

        public static void AddPlaneXY(Vector3 centre, float widthSquare, Color colour)
        {
            AddPlaneXY(centre, widthSquare, colour, 1);
        }

        public static void AddPlaneXY(Vector3 centre, float widthSquare)
        {
            AddPlaneXY(centre, widthSquare, Color.White, 1);
        }

        public static void AddPlaneXYPermanently(Vector3 centre, float widthSquare, Color colour)
        {
            AddPlaneXY(centre, widthSquare, colour, DebugRendererPrimitive.PermanentDummyValue);
        }

        public static void AddPlaneZY(Vector3 centre, float widthSquare, Color colour, int numFramesToRender)
        {
            // A 90° rotation about Z tips the default plane onto the orientation this method is
            // named for.
            Matrix m = Matrix.CreateRotationZ(MathHelper.PiOver2);
            m.Translation = centre;

            DebugRendererPrimitive prim = new DebugRendererPrimitive(numFramesToRender);
            prim.positionAndRotation = m;
            prim.scale = new Vector3(widthSquare);
            prim.type = DebugRendererPrimitiveType.Plane;
            prim.colour = colour.ToVector4();

            primitivesRenderList.AddLast(prim);
        }

        public static void AddPlaneZY(Vector3 centre, float widthSquare, Color colour)
        {
            AddPlaneZY(centre, widthSquare, colour, 1);
        }

        public static void AddPlaneZY(Vector3 centre, float widthSquare)
        {
            AddPlaneZY(centre, widthSquare, Color.White, 1);
        }

        public static void AddPlaneZYPermanently(Vector3 centre, float widthSquare, Color colour)
        {
            AddPlaneZY(centre, widthSquare, colour, DebugRendererPrimitive.PermanentDummyValue);
        }

        public static void AddBox(Vector3 centre, Matrix orientation, Vector3 dimensionsXYZ, Color colour, int numFramesToRender)
        {
            // As with AddPlane, the centre overrides the orientation's translation on this local
            // copy only.
            orientation.Translation = centre;
            DebugRendererPrimitive prim = new DebugRendererPrimitive();
            prim.positionAndRotation = orientation;
            prim.scale = dimensionsXYZ;
            prim.type = DebugRendererPrimitiveType.Box;
            prim.colour = colour.ToVector4();

            prim.DrawForThisNumberOfFrames(numFramesToRender);

            primitivesRenderList.AddLast(prim);
        }

        public static void AddBox(Vector3 centre, Matrix orientation, Vector3 dimensionsXYZ, Color colour)
        {
            AddBox(centre, orientation, dimensionsXYZ, colour, 1);
        }

        /// <summary>
        /// A single float becomes equal X, Y and Z dimensions, giving a cube.
        /// </summary>
        public static void AddBox(Vector3 centre, Matrix orientation, float dimensionsXYZ, Color colour)
        {
            AddBox(centre, orientation, new Vector3(dimensionsXYZ), colour, 1);
        }

        public static void AddBox(Vector3 centre, Matrix orientation, Vector3 dimensionsXYZ)
        {
            AddBox(centre, orientation, dimensionsXYZ, Color.White, 1);
        }

        public static void AddBoxPermanently(Vector3 centre, Matrix orientation, Vector3 dimensionsXYZ, Color colour)
        {
            AddBox(centre, orientation, dimensionsXYZ, colour, DebugRendererPrimitive.PermanentDummyValue);
        }

        public static void AddBoxAxisAligned(Vector3 centre, Vector3 dimensionsXYZ, Color colour, int numFramesToRender)
        {
            // Passes an identity orientation, so the box edges follow the world axes.
            AddBox(centre, Matrix.Identity, dimensionsXYZ, colour, numFramesToRender);
        }

        public static void AddBoxAxisAligned(Vector3 centre, Vector3 dimensionsXYZ, Color colour)
        {
            AddBox(centre, Matrix.Identity, dimensionsXYZ, colour, 1);
        }

        public static void AddBoxAxisAligned(Vector3 centre, float dimensionsXYZ, Color colour)
        {
            AddBox(centre, Matrix.Identity, new Vector3(dimensionsXYZ), colour, 1);
        }

        public static void AddBoxAxisAligned(Vector3 centre, Vector3 dimensionsXYZ)
        {
            AddBox(centre, Matrix.Identity, dimensionsXYZ, Color.White, 1);
        }

        public static void AddBoxAxisAlignedPermanently(Vector3 centre, Vector3 dimensionsXYZ, Color colour)
        {
            AddBox(centre, Matrix.Identity, dimensionsXYZ, colour, DebugRendererPrimitive.PermanentDummyValue);
        }

        public static void AddAxes(Matrix orientation, Vector3 dimensionsXYZ, int numFramesToRender)
        {
            // Uses the matrix's own translation as the origin of all three arrows.
            Vector3 position = orientation.Translation;

            // Each axis is scaled by the matching component. For example, an identity matrix with
            // (1, 2, 3) gives arrows ending at (1,0,0), (0,2,0) and (0,0,3). Backward is the
            // matrix's +Z row.
            Vector3 right = position + orientation.Right * dimensionsXYZ.X;
            Vector3 up = position + orientation.Up * dimensionsXYZ.Y;
            Vector3 backward = position + orientation.Backward * dimensionsXYZ.Z;

            // The arrows are red, green and blue for the right, up and backward axes. The overload
            // with a colour draws all three in one colour instead.
            AddArrow(position, right, Color.Red, numFramesToRender);
            AddArrow(position, up, Color.Green, numFramesToRender);
            AddArrow(position, backward, Color.Blue, numFramesToRender);
        }

        public static void AddAxes(Matrix orientation, Vector3 dimensionsXYZ)
        {
            AddAxes(orientation, dimensionsXYZ, 1);
        }

        public static void AddAxes(Matrix orientation)
        {
            // Vector3.One gives arrows one unit long on each axis.
            AddAxes(orientation, Vector3.One, 1);
        }

        public static void AddAxesPermanently(Matrix orientation, Vector3 dimensionsXYZ)
        {
            AddAxes(orientation, dimensionsXYZ, DebugRendererPrimitive.PermanentDummyValue);
        }

        public static void AddAxes(Matrix orientation, Vector3 dimensionsXYZ, Color colour, int numFramesToRender)
        {
            Vector3 position = orientation.Translation;

            Vector3 right = position + orientation.Right * dimensionsXYZ.X;
            Vector3 up = position + orientation.Up * dimensionsXYZ.Y;
            Vector3 backward = position + orientation.Backward * dimensionsXYZ.Z;

            AddArrow(position, right, colour, numFramesToRender);
            AddArrow(position, up, colour, numFramesToRender);
            AddArrow(position, backward, colour, numFramesToRender);
        }

        public static void AddAxes(Matrix orientation, Vector3 dimensionsXYZ, Color colour)
        {
            AddAxes(orientation, dimensionsXYZ, colour, 1);
        }

        public static void AddAxes(Matrix orientation, Color colour)
        {
            AddAxes(orientation, Vector3.One, colour, 1);
        }

        public static void AddAxesPermanently(Matrix orientation, Vector3 dimensionsXYZ, Color colour)
        {
            AddAxes(orientation, dimensionsXYZ, colour, DebugRendererPrimitive.PermanentDummyValue);
        }

        public static void AddFrustum(Matrix viewProjectionMatrix, Color colour, int numFramesToRender)
        {
            // The frustum is built from a combined view-projection matrix. GetCorners returns
            // eight points, the first four on the near plane and the last four on the far plane.
            BoundingFrustum boundingFrustum = new BoundingFrustum(viewProjectionMatrix);
            Vector3[] corners = boundingFrustum.GetCorners();

            // The first four lines close the near-plane rectangle.
            AddLine(corners[0], corners[1], colour, numFramesToRender);
            AddLine(corners[1], corners[2], colour, numFramesToRender);
            AddLine(corners[2], corners[3], colour, numFramesToRender);
            AddLine(corners[3], corners[0], colour, numFramesToRender);

            // The next four close the far-plane rectangle.
            AddLine(corners[4], corners[5], colour, numFramesToRender);
            AddLine(corners[5], corners[6], colour, numFramesToRender);
            AddLine(corners[6], corners[7], colour, numFramesToRender);
            AddLine(corners[7], corners[4], colour, numFramesToRender);

            // The last four join each near corner to the matching far corner, making 12 separate
            // line primitives in total.
            AddLine(corners[0], corners[4], colour, numFramesToRender);
            AddLine(corners[1], corners[5], colour, numFramesToRender);
            AddLine(corners[2], corners[6], colour, numFramesToRender);
            AddLine(corners[3], corners[7], colour, numFramesToRender);
        }

        public static void AddFrustum(Matrix viewProjectionMatrix, Color colour)
        {
            AddFrustum(viewProjectionMatrix, colour, 1);
        }

        public static void AddFrustum(Matrix viewProjectionMatrix)
        {
            // The default colour for frustums is cyan, not white as in the other shorthand
            // overloads.
            AddFrustum(viewProjectionMatrix, Color.Cyan, 1);
        }

        public static void AddFrustumPermanently(Matrix viewProjectionMatrix, Color colour)
        {
            AddFrustum(viewProjectionMatrix, colour, DebugRendererPrimitive.PermanentDummyValue);
        }

        static Matrix RotateAndScaleZOnto(Vector3 fromPos, Vector3 toPos)
        {
            // The vector points from the end back to the start. Matrix.CreateWorld treats it as
            // forward, so the result's local +Z (Backward) points from fromPos toward toPos.
            Vector3 dirBackward = fromPos - toPos;

            float len = dirBackward.Length();

            // Coincident points return an all-zero scale, which collapses the shape onto the world
            // origin and leaves nothing visible there.
            if (len <= float.Epsilon) return Matrix.CreateScale(0,0,0);

            // This up vector is passed to CreateWorld and must not be parallel to the direction,
            // or the cross products would give a zero basis.
            Vector3 majorAxis = new Vector3(0, 1, 0);

            // For a nearly vertical direction (X and Z close to 0), world Y would be parallel, so
            // the up vector ends up as the X axis.
            if (Math.Abs(dirBackward.X) < 0.0001f && Math.Abs(dirBackward.Z) < 0.0001f)
            {
                majorAxis = new Vector3(0, 0, 1);
                majorAxis = new Vector3(1, 0, 0);
            }

            if (Math.Abs(dirBackward.Y) < 0.0001f && Math.Abs(dirBackward.X) < 0.0001f) { majorAxis = new Vector3(1, 1, 1); }
            if (Math.Abs(dirBackward.Y) < 0.0001f && Math.Abs(dirBackward.Z) < 0.0001f) { majorAxis = new Vector3(1, 1, 1); }

            // Z is scaled by the length before the world transform. Local (0,0,1) therefore lands
            // exactly on toPos. For example, from (0,0,0) to (0,3,0) gives len 3, and the Z scale
            // maps the unit Z onto the 3-unit segment.
            Matrix m = Matrix.CreateScale(1, 1, len) * Matrix.CreateWorld(fromPos, dirBackward, majorAxis);
            return m;
        }

        #endregion // Primitive Drawing Add Methods


    }
}

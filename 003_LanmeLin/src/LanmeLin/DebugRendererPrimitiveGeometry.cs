/*
 * Builds line-list geometry for a fixed set of debug shapes, packs it all into one static vertex
 * buffer, and draws any shape as its slice of that buffer. CreatePrimtives calls each shape
 * builder in turn. Each builder records its start vertex and line count through
 * BuildListOfShapePrimitives, and BuildMegaVertexBuffer then joins the vertices in that same
 * order. DrawShapePrimtive binds the buffer and draws the recorded range, so nothing appears until
 * CreatePrimtives has run.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace LanmeLin
{
    public class DebugRendererPrimitiveGeometry
    {
        /// <summary>
        /// The single buffer holding every shape; it is null until CreatePrimtives has run.
        /// </summary>
        private static VertexBuffer vb;
        /// <summary>
        /// Running vertex count, used as the next shape's start offset. Only the static constructor
        /// zeroes it, so the offsets match the buffer for the first CreatePrimtives call.
        /// </summary>
        private static int vertsUsedSoFar;
        /// <summary>
        /// Indexed by (int)DebugRendererPrimitiveType: X is the first vertex and Y the number of
        /// lines. Entries for types that are never built stay (0,0).
        /// </summary>
        private static List<Point> PrimitveGeometry_StartIndexAndPrimitiveCount;

        static DebugRendererPrimitiveGeometry()
        {
            vb = null;
            vertsUsedSoFar = 0;

            // Ten slots are filled in advance so the indexer assignment in
            // BuildListOfShapePrimitives has a slot to write to. A shape type whose value is 10 or
            // more would fall outside the list.
            int count = 10;
            PrimitveGeometry_StartIndexAndPrimitiveCount = new List<Point>( count );
            for ( int i = 0; i < count; i++ )
            {
                PrimitveGeometry_StartIndexAndPrimitiveCount.Add( new Point( 0, 0 ) );
            }
        }

        /// <summary>
        /// Each builder runs its own BuildListOfShapePrimitives call as it is invoked, so the
        /// offsets are fixed in this call order.
        /// </summary>
        public static void CreatePrimtives( GraphicsDevice device )
        {
            ////////////////////////////////////////////////////////////////////////////////////////////
            //Initialise all the primitives and store them together in waiting
            ////////////////////////////////////////////////////////////////////////////////////////////
            var primitiveLists = new LinkedList<LinkedList<VertexPositionColor>>();

            primitiveLists.AddLast( CreateBonePrimtive( device ) );
            primitiveLists.AddLast( CreatePlanePrimtive( device ) );
            primitiveLists.AddLast( CreateCircleShape( device ) );
            primitiveLists.AddLast( CreateSphereShape( device ) );
            primitiveLists.AddLast( CreateLineShape( device ) );
            primitiveLists.AddLast( CreateArrowShape( device ) );
            primitiveLists.AddLast( CreateTubeForCapsuleShape( device ) );
            primitiveLists.AddLast( CreateBoxPrimitive( device ) );

            BuildMegaVertexBuffer( device, primitiveLists );
        }

        /// <summary>
        /// Turns the per-shape lists into one flat array and uploads it as a single buffer.
        /// </summary>
        private static void BuildMegaVertexBuffer( GraphicsDevice device, LinkedList<LinkedList<VertexPositionColor>> buildVB_PrimitiveVertices )
        {
            //Find out the total amount of vertices we're going to need
            int totalVerts = 0;
            // This first pass sizes the flat array exactly.
            foreach ( var listOfVerts in buildVB_PrimitiveVertices )
            {
                totalVerts += listOfVerts.Count;
            }

            VertexPositionColor[] verts = new VertexPositionColor[totalVerts];

            //Copy the verticies into a mega array for our shapes, start them at a point 
            int index = 0;
            foreach ( var listOfVerts in buildVB_PrimitiveVertices )
            {
                // Each shape is copied at the running index. That index matches the start offset
                // recorded for the shape, because both advance by the same counts in the same
                // order.
                listOfVerts.CopyTo( verts, index );
                index += listOfVerts.Count;
            }

            //Build the mega vetex buffer for rendering and set its data
            vb = new VertexBuffer( device, VertexPositionColor.VertexDeclaration, verts.Length, BufferUsage.None );
            // The joined vertices are uploaded once; later draws only pick ranges of this buffer.
            vb.SetData( verts );
        }

        private static void BuildListOfShapePrimitives( DebugRendererPrimitiveType shape, LinkedList<VertexPositionColor> listOfLines )
        {
            // In a LineList two vertices make one line, so the primitive count is half the vertex
            // count: the box's 24 vertices give 12 lines.
            Point p = new Point( vertsUsedSoFar, listOfLines.Count / 2 );
            PrimitveGeometry_StartIndexAndPrimitiveCount[(int)shape] = p;
            vertsUsedSoFar += listOfLines.Count;
        }

        private static LinkedList<VertexPositionColor> CreateBonePrimtive(GraphicsDevice device)
        {
            // The bone points down -Z. Its tip is at z = -1 and its four-corner collar at z =
            // -0.2, 0.04 from the axis on each side.
            const float length = -0.2f;
            const float size = 0.04f;

            //add a bone
            var colour = Color.Green;
            LinkedList<VertexPositionColor> listOfLines = new LinkedList<VertexPositionColor>();

            VertexPositionColor back = new VertexPositionColor( new Vector3( 0, 0, 0 ), colour );
            VertexPositionColor front = new VertexPositionColor( new Vector3( 0, 0, -1 ), colour );
            VertexPositionColor TopRight = new VertexPositionColor( new Vector3( size, size, length ), colour );
            VertexPositionColor TopLeft = new VertexPositionColor( new Vector3( -size, size, length ), colour );
            VertexPositionColor BottomLeft = new VertexPositionColor( new Vector3( -size, -size, length ), colour );
            VertexPositionColor BottomRight = new VertexPositionColor( new Vector3( size, -size, length ), colour );

            // Four lines from the base at the origin to each collar corner.
            listOfLines.AddLast( back );
            listOfLines.AddLast( TopRight );
            listOfLines.AddLast( back );
            listOfLines.AddLast( BottomRight );
            listOfLines.AddLast( back );
            listOfLines.AddLast( TopLeft );
            listOfLines.AddLast( back );
            listOfLines.AddLast( BottomLeft );

            // Four lines from each collar corner to the tip.
            listOfLines.AddLast( TopRight );
            listOfLines.AddLast( front );
            listOfLines.AddLast( BottomRight );
            listOfLines.AddLast( front );
            listOfLines.AddLast( TopLeft );
            listOfLines.AddLast( front );
            listOfLines.AddLast( BottomLeft );
            listOfLines.AddLast( front );

            // Four lines close the square collar, making 12 lines from 24 vertices.
            listOfLines.AddLast( TopRight );
            listOfLines.AddLast( BottomRight );
            listOfLines.AddLast( BottomRight );
            listOfLines.AddLast( TopLeft );
            listOfLines.AddLast( TopLeft );
            listOfLines.AddLast( BottomLeft );
            listOfLines.AddLast( BottomLeft );
            listOfLines.AddLast( TopRight );

            BuildListOfShapePrimitives( DebugRendererPrimitiveType.Bone, listOfLines );

            return listOfLines;
        }

        private static LinkedList<VertexPositionColor> CreatePlanePrimtive( GraphicsDevice device )
        {
            //add a Plane
            var colour = Color.Green;
            LinkedList<VertexPositionColor> listOfLines = new LinkedList<VertexPositionColor>();

            // Because the loop is inclusive, 20 segments give 21 lines in each direction, spaced
            // 0.05 apart across -0.5..0.5 on the XZ plane: 84 vertices, 42 lines.
            int segments = 20;
            if ( segments <= 0 )
                segments = 1;

            float segmentLength = 1.0f / segments;
            for ( int i = 0; i <= segments; i++ )
            {
                float index = (float)i;

                // The first pair is a line along X at this Z; the second is a line along Z at this
                // X.
                listOfLines.AddLast( new VertexPositionColor( new Vector3( -0.5f, 0, -0.5f + segmentLength * index ), colour ) );
                listOfLines.AddLast( new VertexPositionColor( new Vector3( 0.5f, 0, -0.5f + segmentLength * index ), colour ) );
                listOfLines.AddLast( new VertexPositionColor( new Vector3( -0.5f + segmentLength * index, 0, -0.5f ), colour ) );
                listOfLines.AddLast( new VertexPositionColor( new Vector3( -0.5f + segmentLength * index, 0, 0.5f ), colour ) );
            }

            BuildListOfShapePrimitives( DebugRendererPrimitiveType.Plane, listOfLines );

            return listOfLines;
        }

        private static LinkedList<VertexPositionColor> CreateCircleShape( GraphicsDevice device )
        {
            //add a Circle
            var colour = Color.Green;
            LinkedList<VertexPositionColor> listOfLines = new LinkedList<VertexPositionColor>();

            int resolution = 25;
            if ( resolution <= 0 )
                resolution = 1;

            // The step is 2π/25 and the loop is inclusive, so 26 segments are emitted at radius
            // 0.5 on the XZ plane. The last spans 2π to 2π+δ, the same arc as the first.
            float deltaTheta = MathHelper.TwoPi / resolution;
            Vector3 a;
            Vector3 b;
            float radius = 0.5f;

            for ( int i = 0; i <= resolution; i++ )
            {
                float thetaA = i * deltaTheta;
                float thetaB = ( i + 1 ) * deltaTheta;

                a = new Vector3( (float)Math.Cos( thetaA ) * radius, 0.0f, (float)Math.Sin( thetaA ) * radius );
                b = new Vector3( (float)Math.Cos( thetaB ) * radius, 0.0f, (float)Math.Sin( thetaB ) * radius );

                listOfLines.AddLast( new VertexPositionColor( a, colour ) );
                listOfLines.AddLast( new VertexPositionColor( b, colour ) );
            }

            BuildListOfShapePrimitives( DebugRendererPrimitiveType.Circle, listOfLines );

            return listOfLines;
        }

        private static LinkedList<VertexPositionColor> CreateSphereShape( GraphicsDevice device )
        {
            //add a Sphere
            var colour = Color.Green;
            LinkedList<VertexPositionColor> listOfLines = new LinkedList<VertexPositionColor>();

            int resolution = 20;
            if ( resolution <= 0 )
                resolution = 1;

            float deltaTheta = MathHelper.TwoPi / resolution;
            Vector3 a;
            Vector3 b;

            int index = 0;

            // Four great circles: the XZ circle rotated about Z by i·π/4, that is 0°, 45°, 90° and
            // 135°. axis stays 0, so the X-rotation branch is not taken.
            int circleResolution = 4;
            int axis = 0; //0 for the rings 1 for the sideways circles

            for ( int i = 0; i < circleResolution; i++ )
            {
                float theta = i * MathHelper.Pi / circleResolution;
                float radius = 0.5f;
                Matrix rot;

                if ( axis == 0 )
                {
                    rot = Matrix.CreateRotationZ( theta );
                }
                else
                {
                    rot = Matrix.CreateRotationX( theta );
                }

                // The inclusive loop gives 21 segments (42 vertices) per circle, so this pass adds
                // 168 vertices.
                for ( int j = 0; j <= resolution; j++ )
                {
                    float thetaA = j * deltaTheta;
                    float thetaB = ( j + 1 ) * deltaTheta;

                    // Each circle is built flat in XZ and then rotated about Z, so all four keep
                    // the points (0,0,±0.5) in common.
                    a = new Vector3( (float)Math.Cos( thetaA ) * radius, 0.0f, (float)Math.Sin( thetaA ) * radius );
                    b = new Vector3( (float)Math.Cos( thetaB ) * radius, 0.0f, (float)Math.Sin( thetaB ) * radius );

                    a = Vector3.Transform( a, rot );
                    b = Vector3.Transform( b, rot );

                    listOfLines.AddLast( new VertexPositionColor( a, colour ) );
                    listOfLines.AddLast( new VertexPositionColor( b, colour ) );

                    index += 2;
                }
            }

            float radius2 = 0;
            int circleResolution2 = 8;
            // Eight rings parallel to XY. theta runs from 0 to 7/8, so the angle (theta·2−1)·π/2
            // runs from −π/2 to 3π/8. Radius and height are the cosine and sine of that angle,
            // halved, so each ring lies on the sphere of radius 0.5.
            for ( int i = 0; i < circleResolution2; i++ )
            {
                float theta = i * 1f / circleResolution2;

                // For i = 4, theta is 0.5 and the angle 0, giving radius 0.5 at z = 0, the
                // equator. For i = 0 the angle is −π/2 and the radius 0, so that ring collapses to
                // the point (0,0,−0.5).
                radius2 = (float)Math.Cos( (theta * 2 - 1) * 0.5f * MathHelper.Pi ) / 2f;
                float zOffset = (float)Math.Sin( (theta * 2 - 1) * 0.5f * MathHelper.Pi ) / 2f;

                // Each ring also emits 21 segments, so this pass adds 336 vertices, 504 for the
                // whole sphere.
                for ( int j = 0; j <= resolution; j++ )
                {
                    float thetaA = j * deltaTheta;
                    float thetaB = ( j + 1 ) * deltaTheta;

                    a = new Vector3( (float)Math.Cos( thetaA ) * radius2, (float)Math.Sin( thetaA ) * radius2, zOffset );
                    b = new Vector3( (float)Math.Cos( thetaB ) * radius2, (float)Math.Sin( thetaB ) * radius2, zOffset );

                    listOfLines.AddLast( new VertexPositionColor( a, colour ) );
                    listOfLines.AddLast( new VertexPositionColor( b, colour ) );

                    index += 2;
                }
            }

            BuildListOfShapePrimitives( DebugRendererPrimitiveType.Sphere, listOfLines );

            return listOfLines;
        }

        private static LinkedList<VertexPositionColor> CreateLineShape( GraphicsDevice device )
        {
            //add a Line
            var colour = Color.Green;
            LinkedList<VertexPositionColor> listOfLines = new LinkedList<VertexPositionColor>();

            Vector3 start = new Vector3( 0, 0, 0 );
            // The unit line along +Z, matching the +Z direction and the Z scale that
            // DebugRendererPrimitive.InitialiseLine builds.
            Vector3 end = new Vector3( 0, 0, 1 ); 

            listOfLines.AddLast( new VertexPositionColor( start, colour ) );
            listOfLines.AddLast( new VertexPositionColor( end, colour ) );

            BuildListOfShapePrimitives( DebugRendererPrimitiveType.Line, listOfLines );

            return listOfLines;
        }

        private static LinkedList<VertexPositionColor> CreateArrowShape( GraphicsDevice device )
        {
            //add a Arrow
            var colour = Color.Green;
            LinkedList<VertexPositionColor> listOfLines = new LinkedList<VertexPositionColor>();

            int resolution = 25;
            if ( resolution <= 0 )
                resolution = 1;

            float deltaTheta = MathHelper.TwoPi / resolution;
            Vector3 a;
            Vector3 b;
            // The head radius also serves as the head's length: the head ring sits at z = 1 − 0.1
            // = 0.9 with radius 0.1 / 2.5 = 0.04.
            float arrowHeadRadius = 0.1f;
            float arrowHeadTipRadius = arrowHeadRadius / 2.5f;

            float arrowHeadSplit = 1 - arrowHeadRadius;

            // The shaft runs from the origin to the tip at z = 1.
            a = new Vector3( 0, 0, 0 );
            b = new Vector3( 0, 0, 1 );
            listOfLines.AddLast( new VertexPositionColor( a, colour ) );
            listOfLines.AddLast( new VertexPositionColor( b, colour ) );

            //draw the circle
            for ( int i = 0; i <= resolution; i++ )
            {
                float thetaA = i * deltaTheta;
                float thetaB = ( i + 1 ) * deltaTheta;

                // A ring of 26 segments at the base of the head, with the same inclusive count as
                // the circle shape.
                a = new Vector3( (float)Math.Cos( thetaA ) * arrowHeadTipRadius, (float)Math.Sin( thetaA ) * arrowHeadTipRadius, arrowHeadSplit );
                b = new Vector3( (float)Math.Cos( thetaB ) * arrowHeadTipRadius, (float)Math.Sin( thetaB ) * arrowHeadTipRadius, arrowHeadSplit );

                listOfLines.AddLast( new VertexPositionColor( a, colour ) );
                listOfLines.AddLast( new VertexPositionColor( b, colour ) );
            }

            //draw the connecting lines
            for ( int i = 0; i <= resolution; i++ )
            {
                float thetaA = i * deltaTheta;

                // Spokes from 26 ring points to the tip form the cone, bringing the arrow to 106
                // vertices, 53 lines.
                a = new Vector3( (float)Math.Cos( thetaA ) * arrowHeadTipRadius, (float)Math.Sin( thetaA ) * arrowHeadTipRadius, arrowHeadSplit );
                b = new Vector3( 0, 0, 1 );

                listOfLines.AddLast( new VertexPositionColor( a, colour ) );
                listOfLines.AddLast( new VertexPositionColor( b, colour ) );
            }

            BuildListOfShapePrimitives( DebugRendererPrimitiveType.Arrow, listOfLines );

            return listOfLines;
        }

        private static LinkedList<VertexPositionColor> CreateTubeForCapsuleShape( GraphicsDevice device )
        {
            ////////////////////////////////////////////////////////////////////////////////////////////
            //Add a tube for a capsule ... it just connnects circle shapes
            ////////////////////////////////////////////////////////////////////////////////////////////
            var colour = Color.Green;
            LinkedList<VertexPositionColor> listOfLines = new LinkedList<VertexPositionColor>();

            int resolution = 13;
            if ( resolution <= 0 )
                resolution = 1;

            float deltaTheta = MathHelper.TwoPi / resolution;
            Vector3 a;
            Vector3 b;
            float radius = 0.5f;

            // 13 steps with an inclusive loop give 14 lines along Z at radius 0.5, from z = 0 to z
            // = 1. The last line sits at angle 2π, on top of the first, and no rings are part of
            // this shape.
            for ( int i = 0; i <= resolution; i++ )
            {
                float theta = i * deltaTheta;

                a = new Vector3( (float)Math.Cos( theta ) * radius, (float)Math.Sin( theta ) * radius, 0 );
                b = new Vector3( (float)Math.Cos( theta ) * radius, (float)Math.Sin( theta ) * radius, 1 );

                listOfLines.AddLast( new VertexPositionColor( a, colour ) );
                listOfLines.AddLast( new VertexPositionColor( b, colour ) );
            }

            BuildListOfShapePrimitives( DebugRendererPrimitiveType.CapsuleTube, listOfLines );

            return listOfLines;
        }

        private static LinkedList<VertexPositionColor> CreateBoxPrimitive( GraphicsDevice device )
        {
            //add a bounding box
            var colour = Color.Green;

            LinkedList<VertexPositionColor> listOfLines = new LinkedList<VertexPositionColor>();
            float size = 0.5f; //half extent, so the box is 1 unit across
            Vector3 TTL = new Vector3( -size, size, -size );
            Vector3 TTR = new Vector3( size, size, -size );
            Vector3 TBR = new Vector3( size, -size, -size );
            Vector3 TBL = new Vector3( -size, -size, -size );
            Vector3 ZTL = new Vector3( -size, size, size );
            Vector3 ZTR = new Vector3( size, size, size );
            Vector3 ZBR = new Vector3( size, -size, size );
            Vector3 ZBL = new Vector3( -size, -size, size );

            // Four edges of the z = −0.5 face.
            listOfLines.AddLast( new VertexPositionColor( TTL, colour ) );
            listOfLines.AddLast( new VertexPositionColor( TTR, colour ) );
            listOfLines.AddLast( new VertexPositionColor( TTR, colour ) );
            listOfLines.AddLast( new VertexPositionColor( TBR, colour ) );
            listOfLines.AddLast( new VertexPositionColor( TBR, colour ) );
            listOfLines.AddLast( new VertexPositionColor( TBL, colour ) );
            listOfLines.AddLast( new VertexPositionColor( TBL, colour ) );
            listOfLines.AddLast( new VertexPositionColor( TTL, colour ) );

            // Four edges of the z = +0.5 face.
            listOfLines.AddLast( new VertexPositionColor( ZTL, colour ) );
            listOfLines.AddLast( new VertexPositionColor( ZTR, colour ) );
            listOfLines.AddLast( new VertexPositionColor( ZTR, colour ) );
            listOfLines.AddLast( new VertexPositionColor( ZBR, colour ) );
            listOfLines.AddLast( new VertexPositionColor( ZBR, colour ) );
            listOfLines.AddLast( new VertexPositionColor( ZBL, colour ) );
            listOfLines.AddLast( new VertexPositionColor( ZBL, colour ) );
            listOfLines.AddLast( new VertexPositionColor( ZTL, colour ) );

            // Four edges join matching corners of the two faces, for 24 vertices and 12 lines.
            listOfLines.AddLast( new VertexPositionColor( TTL, colour ) );
            listOfLines.AddLast( new VertexPositionColor( ZTL, colour ) );
            listOfLines.AddLast( new VertexPositionColor( TTR, colour ) );
            listOfLines.AddLast( new VertexPositionColor( ZTR, colour ) );
            listOfLines.AddLast( new VertexPositionColor( TBR, colour ) );
            listOfLines.AddLast( new VertexPositionColor( ZBR, colour ) );
            listOfLines.AddLast( new VertexPositionColor( TBL, colour ) );
            listOfLines.AddLast( new VertexPositionColor( ZBL, colour ) );

            BuildListOfShapePrimitives( DebugRendererPrimitiveType.Box, listOfLines );

            return listOfLines;
        }

        public static void DrawShapePrimtive( GraphicsDevice device, DebugRendererPrimitiveType shape )
        {
            // The shared buffer is bound on every call, so drawing still works after other code
            // has bound a different buffer.
            device.SetVertexBuffer( vb );

            var startIndexNumPrimitves = PrimitveGeometry_StartIndexAndPrimitiveCount[(int)shape];
            // Types that were never built keep a count of 0 and are skipped without a draw. Before
            // CreatePrimtives runs, every type is in this state.
            if ( startIndexNumPrimitves.Y != 0 )
            {
                device.DrawPrimitives( PrimitiveType.LineList, startIndexNumPrimitves.X, startIndexNumPrimitves.Y );
            }
        }

    }
}

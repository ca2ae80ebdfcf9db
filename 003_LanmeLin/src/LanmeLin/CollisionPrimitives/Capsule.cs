/*
 * Models a capsule as the segment from PointA to PointB swept by Radius. It tests against spheres
 * and other capsules by comparing a closest-distance value from CollisionHelpers with the squared
 * sum of both radii, which avoids a square root. Each test has a by-value and a ref overload that
 * do the same work; the ref form passes the struct argument without copying it. TransformPosition
 * returns a new capsule and leaves this one unchanged.
 */
#region Using Statements
using Microsoft.Xna.Framework;
#endregion

namespace LanmeLin.CollisionPrimitives
{
    public struct Capsule
    {
        public Vector3 PointA;
        public Vector3 PointB;
        public float Radius;

        public Capsule(Vector3 a, Vector3 b, float radius)
        {
            PointA = a;
            PointB = b;
            Radius = radius;
        }

        /// <summary>
        /// Sets all three fields so an existing value can be reused without constructing a new
        /// struct.
        /// </summary>
        public void Initialise(Vector3 point_a, Vector3 point_b, float radius)
        {
            PointA = point_a;
            PointB = point_b;
            Radius = radius;
        }

        /// <summary>
        /// Gets the midpoint between point A and B
        /// </summary>
        public Vector3 GetMidPoint()
        {
            return (PointA + PointB) * 0.5f;
        }

        public bool Intersects(BoundingSphere sphere)
        {
            float dist = CollisionHelpers.SqDistPointSegment(PointA, PointB, sphere.Center);
            // Shapes that just touch count as intersecting because the test uses <=; for radii 1
            // and 1.5 the threshold is 2.5 squared, 6.25.
            float radius = sphere.Radius + Radius;
            return (dist <= radius * radius);
        }

        public bool Intersects(ref BoundingSphere sphere)
        {
            float dist = CollisionHelpers.SqDistPointSegment(PointA, PointB, sphere.Center);
            float radius = sphere.Radius + Radius;
            return (dist <= radius * radius);
        }

        /// <summary>
        /// Checks for intersection between two Capsules
        /// </summary>
        public bool Intersects(Capsule capsule)
        {
            // some variables when we calculate the closest point between the 2 SEGMENTS
            float s, t;
            Vector3 c1, c2;

            // Only the returned value is used. The segment parameters s, t and the closest points
            // c1, c2 are required out arguments and are then discarded.
            float dist = CollisionHelpers.ClosestPtSegmentSegment(PointA, PointB, capsule.PointA, capsule.PointB,
                                                                   out s, out t, out c1, out c2);
            float radius = Radius + capsule.Radius;
            return (dist <= radius * radius);
        }

        /// <summary>
        /// Checks for intersection between two Capsules
        /// </summary>
        public bool Intersects(ref Capsule capsule)
        {
            // some variables when we calculate the closest point between the 2 SEGMENTS
            float s, t;
            Vector3 c1, c2;

            float dist = CollisionHelpers.ClosestPtSegmentSegment(PointA, PointB, capsule.PointA, capsule.PointB,
                                                                   out s, out t, out c1, out c2);
            float radius = Radius + capsule.Radius;
            return (dist <= radius * radius);
        }

        /// <summary>
        /// Transforms the points defining this capsule, using the matrix provided
        /// </summary>
        public Capsule TransformPosition(Matrix mat)
        {
            Capsule result = new Capsule();
            Vector3.Transform(ref PointA, ref mat, out result.PointA);
            Vector3.Transform(ref PointB, ref mat, out result.PointB);
            // Radius is copied unchanged, so a scaling matrix moves and stretches the segment but
            // leaves the capsule's thickness as it was.
            result.Radius = Radius;
            return result;
        }

        public Capsule TransformPosition(ref Matrix mat)
        {
            Capsule result = new Capsule();
            Vector3.Transform(ref PointA, ref mat, out result.PointA);
            Vector3.Transform(ref PointB, ref mat, out result.PointB);
            result.Radius = Radius;
            return result;
        }
    }
}

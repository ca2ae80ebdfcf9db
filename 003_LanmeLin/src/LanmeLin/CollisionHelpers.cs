#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace LanmeLin
{
    /// <summary>
    /// Segment geometry for the collision primitives (capsules); all distances are squared.
    /// </summary>
    public static class CollisionHelpers
    {
        /// <summary>
        /// Squared distance between point c and the segment ab
        /// </summary>
        public static float SqDistPointSegment(Vector3 a, Vector3 b, Vector3 c)
        {
            Vector3 ab = b - a;
            Vector3 ac = c - a;
            float e = Vector3.Dot(ac, ab);

            // c projects outside ab, on a's side
            if (e <= 0f)
            {
                return Vector3.Dot(ac, ac);
            }

            float f = Vector3.Dot(ab, ab);

            // c projects outside ab, on b's side
            if (e >= f)
            {
                Vector3 bc = c - b;
                return Vector3.Dot(bc, bc);
            }

            // c projects onto ab
            return Vector3.Dot(ac, ac) - e * e / f;
        }

        /// <summary>
        /// Closest points c1 = p1 + s * (q1 - p1) and c2 = p2 + t * (q2 - p2) of the segments p1q1 and p2q2;
        /// returns the squared distance between them
        /// </summary>
        public static float ClosestPtSegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2,
                                                    out float s, out float t, out Vector3 c1, out Vector3 c2)
        {
            const float epsilon = 1e-6f;

            Vector3 d1 = q1 - p1;
            Vector3 d2 = q2 - p2;
            Vector3 r = p1 - p2;
            float a = Vector3.Dot(d1, d1);
            float e = Vector3.Dot(d2, d2);
            float f = Vector3.Dot(d2, r);

            if (a <= epsilon && e <= epsilon)
            {
                // both segments are points
                s = t = 0f;
            }
            else if (a <= epsilon)
            {
                // the first segment is a point
                s = 0f;
                t = MathHelper.Clamp(f / e, 0f, 1f);
            }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e <= epsilon)
                {
                    // the second segment is a point
                    t = 0f;
                    s = MathHelper.Clamp(-c / a, 0f, 1f);
                }
                else
                {
                    float b = Vector3.Dot(d1, d2);
                    float denom = a * e - b * b;

                    // parallel segments: any s will do, take 0
                    s = (denom != 0f) ? MathHelper.Clamp((b * f - c * e) / denom, 0f, 1f) : 0f;
                    t = (b * s + f) / e;

                    // t outside the second segment: clamp it and find s again
                    if (t < 0f)
                    {
                        t = 0f;
                        s = MathHelper.Clamp(-c / a, 0f, 1f);
                    }
                    else if (t > 1f)
                    {
                        t = 1f;
                        s = MathHelper.Clamp((b - c) / a, 0f, 1f);
                    }
                }
            }

            c1 = p1 + d1 * s;
            c2 = p2 + d2 * t;
            Vector3 diff = c1 - c2;
            return Vector3.Dot(diff, diff);
        }
    }
}

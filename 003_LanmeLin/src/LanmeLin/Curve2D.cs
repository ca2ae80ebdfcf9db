/*
 * Wraps an XNA Curve built from a flat list of alternating position and value floats, and
 * evaluates it at a position.
 */
#region Using Statements
using Microsoft.Xna.Framework;
#endregion

namespace LanmeLin
{
    public class Curve2D
    {
        public Curve curve;

        public Curve2D(CurveTangent curveType, CurveLoopType preCurveInterpolation, CurveLoopType postCurveInterpolation, params float[] points)
        {
            Initialise(curveType, preCurveInterpolation, postCurveInterpolation, points);
        }

        public void Initialise(CurveTangent curveType, CurveLoopType preCurveInterpolation, CurveLoopType postCurveInterpolation, params float[] points)
        {
            curve = new Curve();

            // With no points the fresh curve stays empty, and its loop types and tangents are
            // never set.
            if (points.Length <= 0)
            {
                return;
            }

            // Reads the numbers as (x, y) pairs, and an odd trailing number has no partner and is
            // skipped; for example, 0, 1, 5 adds a single key at (0, 1).
            for (int i = 0; i + 1 < points.Length; i += 2)
            {
                AddNewCurveKey(points[i], points[i + 1]);
            }

            curve.PreLoop  = preCurveInterpolation;
            curve.PostLoop = postCurveInterpolation;
            // Tangents are computed only once every key has been added.
            curve.ComputeTangents(curveType);
        }

        #region AddNewCurveKey

        private void AddNewCurveKey(float x, float y)
        {
            CurveKey key = new CurveKey(x, y);
            curve.Keys.Add(key);
        }
        #endregion

        public float Evaluate(float position)
        {
            return curve.Evaluate(position);
        }
    }
}

/*
 * Builds and copies XNA curves and supplies easing functions. DuplicateCurve rebuilds a curve key
 * by key through DuplicateCurveKey. CreateCurveInitialiserString writes C# source text that calls
 * CreateCurveFromString to rebuild a curve's keys. The Smooth functions map x across a
 * start-to-end range into a 0 to 1 result and clamp outside that range.
 */
#region Using Statements
using System.Globalization;
using Microsoft.Xna.Framework;
#endregion

namespace LanmeLin
{
    public class CurveHelpers
    {
        public static Curve DuplicateCurve(Curve original)
        {
            Curve result = new Curve();

            // Each key is recreated from its position, value, tangents and continuity, so the copy
            // holds new CurveKey objects; the loop types are copied afterwards.
            int count = original.Keys.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    result.Keys.Add(DuplicateCurveKey(original.Keys[i]));
                }
            }
            result.PostLoop = original.PostLoop;
            result.PreLoop = original.PreLoop;
            return result;
        }

        public static CurveKey DuplicateCurveKey(CurveKey original)
        {
            return new CurveKey(original.Position,
                                original.Value,
                                original.TangentIn,
                                original.TangentOut,
                                original.Continuity);
        }

        public static Curve CreateCurveFromString(CurveLoopType PreLoop,
                                                  CurveLoopType PostLoop,
                                                  params CurveKey[] curveKeys)
        {
            Curve curve = new Curve();
            for (int i = 0; i < curveKeys.Length; i++)
            {
                curve.Keys.Add(curveKeys[i]);
            }
            curve.PreLoop = PreLoop;
            curve.PostLoop = PostLoop;
            return curve;
        }

        public static string CreateCurveInitialiserString(Curve curve)
        {
            // Null curves and curves without keys return a plain message instead of source text.
            if (curve == null)
                return "Curve was null";

            int count = curve.Keys.Count;
            if (count < 1)
                return "Curve does not have any points";
            
            string result = "CurveHelpers.CreateCurveFromString(";
            result += "CurveLoopType.Constant";
            result += ", CurveLoopType.Constant";
            CurveKey key;
            // Format "F" with the invariant culture gives two decimals and a '.' separator
            // whatever the machine locale, so a position of 1.5 is written 1.50f.
            string roundTo = "F";
            for (int i = 0; i < count; i++)
            {
                key = curve.Keys[i];
                result += ", new CurveKey(";
                result += key.Position.ToString(roundTo, CultureInfo.InvariantCulture) + "f, ";
                result += key.Value.ToString(roundTo, CultureInfo.InvariantCulture) + "f, ";
                result += key.TangentIn.ToString(roundTo, CultureInfo.InvariantCulture) + "f, ";
                result += key.TangentOut.ToString(roundTo, CultureInfo.InvariantCulture) + "f, ";
                // Any continuity other than Smooth is written as Step.
                if (key.Continuity == CurveContinuity.Smooth)
                {
                    result += "CurveContinuity.Smooth)";
                }
                else
                {
                    result += "CurveContinuity.Step)";
                }
            }
            result += ");";
            return result;
        }

        private float Remap(float start, float end, float x)
        {
            if (x <= start)
                return 0;
            else if (x >= end)
                return 1;
            return (x - start) / (end - start);
        }

        public static float SmoothInAndOut_Linear(float start, float end, float x)
        {
            // Plain linear ramp. The two guards also cover start equal to end, where every x
            // returns before the division.
            if (x <= start)
                return 0;
            else if (x >= end)
                return 1;
            return (x - start) / (end - start);
        }

        public static float SmoothIn_Quadratic(float start, float end, float x)
        {
            if (x <= start)
                return 0;
            else if (x >= end)
                return 1;
            // Normalises x into 0 to 1 before squaring; with start 0, end 10 and x 5 the result is
            // 0.25, so it eases in slowly.
            x = (x - start) / (end - start);
            return x * x;
        }

        public static float SmoothIn_Cubic(float start, float end, float x)
        {
            if (x <= start)
                return 0;
            else if (x >= end)
                return 1;
            x = (x - start) / (end - start);
            if (x < 0) x = -x;
            return x * x * x;
        }

        public static float SmoothOut_Quadratic(float start, float end, float x)
        {
            if (x <= start)
                return 1;
            else if (x >= end)
                return 0;
            // Measures from end instead of start, so the value falls from 1 to 0; with start 0,
            // end 10 and x 5 it is 0.5 squared, 0.25.
            x = ((end - x) / (end - start));
            return x * x;
        }

        /// <summary>
        /// Provide a 0-1 or 0-50, whatever, between "start" and "end".
        /// Will remove the stepped efect at the beginning and end
        /// </summary>
        public static float SmoothInAndOut(float start, float end, float x)
        {
            if (x <= start)
                return 0;
            else if (x >= end)
                return 1;
            x = (x - start) / (end - start);
            // Smoothstep polynomial 3x² − 2x³, flat at both ends; x = 0.25 gives 0.0625 * 2.5 =
            // 0.15625.
            return x * x * (3 - 2 * x);
        }
    }
}

#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
#endregion

namespace LanmeLin
{
    /// <summary>
    /// Provides support for some maths calculations that are not natively supported by XNA
    /// </summary>
    public class GeneralMathsHelpers
    {
        private const float VerySmallValue = 0.000001f;

        /// <summary>
        /// PI = 180 degrees
        /// </summary>
        public const float Pi = 3.14159f;
        /// <summary>
        /// PI/2 = 90 degrees
        /// </summary>
        public const float PiOver2 = 1.5708f;
        /// <summary>
        /// PI/4 = 45 degrees
        /// </summary>
        public const float PiOver4 = 0.785398f;
        /// <summary>
        /// PI*2 = 360 degrees
        /// </summary>
        public const float TwoPi = 6.28319f;

        public static float PowerCurveForControlPad(float value)
        {
            return ((float)Math.Pow(Math.Abs(value), 3) * Math.Sign(value));
        }

        public static float PowerCurveForControlPad(float value, float power)
        {
            return ((float)Math.Pow(Math.Abs(value), power) * Math.Sign(value));
        }

        /// <summary>
        /// Gives you back a 0 to 1 value, where you have provided 0 to 1 for 't_0_1'; no matter what the power,
        /// it will always map 0 to 0 and 1 to 0.
        /// </summary>
        /// <param name="t_0_1">Value between 0 and 1</param>
        /// <param name="power">An even number, although not enforced, **requires at least 2**</param>
        /// <returns>Value between 0 and 1</returns>
        public static float Curve_Bell(float t_0_1, float power)
        {
            if (t_0_1 < 0) { t_0_1 = 0; }
            else if (t_0_1 > 1) { t_0_1 = 1; }
            t_0_1 = (t_0_1 - 0.5f) * 2;
            return 1 - Math.Abs((float)Math.Pow(Math.Abs(t_0_1), power));
        }

        /// <summary>
        /// Simpler power of 2 version
        /// </summary>
        public static float Curve_Bell(float t_0_1)
        {
            if (t_0_1 < 0) { t_0_1 = 0; }
            else if (t_0_1 > 1) { t_0_1 = 1; }
            t_0_1 = (t_0_1 - 0.5f) * 2;
            return 1 - Math.Abs(t_0_1 * t_0_1);
        }

        /// <summary>
        /// Simple inverted "bell" curve
        /// </summary>
        public static float Curve_FallOff(float t_0_1)
        {
            if (t_0_1 < 0) { t_0_1 = 0; }
            else if (t_0_1 > 1) { t_0_1 = 1; }
            return 1 - Math.Abs(t_0_1 * t_0_1);
        }

        /// <summary>
        /// Starts out small and builds up to 1
        /// </summary>
        public static float Curve_GradualIncrease(float t_0_1)
        {
            if (t_0_1 < 0) { t_0_1 = 0; }
            else if (t_0_1 > 1) { t_0_1 = 1; }
            t_0_1 = 1 - t_0_1;
            return 1 - Math.Abs(t_0_1 * t_0_1);
        }

        //--------------------------------------------------

        public static bool AreEqual(float val1, float val2)
        {
            return (val1 < val2 + VerySmallValue &&
                    val1 > val2 - VerySmallValue);
        }

        public static bool AreEqualRoughly(float val1, float val2)
        {
            return (val1 < val2 + .0001f &&
                    val1 > val2 - .0001f);
        }

        /// <summary>
        /// Tests for &lt; 0.0001f &amp;&amp; &gt; -0.0001f
        /// </summary>
        public static bool EqualsZeroRoughly(float val)
        {
            return (val < .0001f &&
                    val > -.0001f);
        }

        /// <summary>
        /// Restricts a value to be within a specified range
        /// </summary>
        /// <param name="value">The value to clamp.</param>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value</param>
        /// <returns>The clamped value</returns>
        public static float Range(float value, float min, float max)
        {
            if (value < min) value = min;
            else if (value > max) value = max;
            return value;
        }

        /// <summary>
        /// Restricts a value to be within the range of 0 to 1
        /// </summary>
        public static float Clamp0To1(float value)
        {
            if (value < 0) value = 0;
            else if (value > 1) value = 1;
            return value;
        }

        public static float ClampGreaterThanZero(float value)
        {
            if (value < 0)
                return 0;
            return value;
        }

        public static Vector3 ClampOver(Vector3 vec, float max)
        {
            if (vec.X > max)
                vec.X = max;
            if (vec.Y > max)
                vec.Y = max;
            if (vec.Z > max)
                vec.Z = max;
            return vec;
        }

        /// <summary>
        /// Increment a value within a specified range, clamping it if necessary
        /// </summary>
        /// <param name="value">The value to increment.</param>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value</param>
        /// <param name="increment">The amount to increment the value by</param>
        /// <returns>The clamped and incremented value</returns>
        public static float Increment(float value, float min, float max, float increment)
        {
            value += increment;
            return Range(value, min, max);
        }

        /// <summary>
        /// Restricts a value to be within a specified range
        /// </summary>
        /// <param name="value">The value to clamp.</param>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value</param>
        /// <returns>The clamped value</returns>
        public static int Range(int value, int min, int max)
        {
            if (value < min) value = min;
            else if (value > max) value = max;
            return value;
        }

        /// <summary>
        /// Increment a value within a specified range, clamping it if necessary
        /// </summary>
        /// <param name="value">The value to increment.</param>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value</param>
        /// <param name="increment">The amount to increment the value by</param>
        /// <returns>The clamped and incremented value</returns>
        public static int Increment(int value, int min, int max, int increment)
        {
            value += increment;
            return Range(value, min, max);
        }

        public static int Pow2(int raiseToThePowerOf)
        {
            return (int)Math.Pow(2, raiseToThePowerOf);
        }

        /// <summary>
        /// Given your min and max values, it will return a value that fades in 
        /// from min to hold_start. Will remain 1 until hold_end, at which point
        /// it will fade out to 0.
        /// </summary>
        public static float MapTo_FadeIn_Hold_FadeOut(int min, int hold_start, int hold_end, int max, int x)
        {
            return MapTo_FadeIn_Hold_FadeOut((float)min, (float)hold_start, (float)hold_end, (float)max, (float)x);
        }

        /// <summary>
        /// Given your min and max values, it will return a value that fades in 
        /// from min to hold_start. Will remain 1 until hold_end, at which point
        /// it will fade out to 0.
        /// </summary>
        public static float MapTo_FadeIn_Hold_FadeOut(float min, float hold_start, float hold_end, float max, float x)
        {
            if (x < min) return 0;
            if (x >= max) return 0;
            if (x >= hold_start &&
                x < hold_end)
                return 1;
            if (x < hold_start)
            {
                return (x - min) / (hold_start - min);
            }
            return 1 - ((x - hold_end) / (max - hold_end));
        }

        /// <summary>
        /// Given your min and max values, this will return a 0 to 1 position.
        /// </summary>
        public static float MapToBetween0And1(float min, float max, float x)
        {
            if (x < min) return 0;
            if (x >= max) return 1;
            return (x - min) / (max - min);
        }

        /// <summary>
        /// Given a number between fromMin and fromMax, this will return you a proportional position between toMin and toMax
        /// </summary>
        public static float MapTo(float fromMin, float fromMax, float toMin, float toMax, float x)
        {
            if (x < fromMin) return toMin;
            if (x >= fromMax) return toMax;
            x = (x - fromMin) / (fromMax - fromMin);  // x now represents a position in the 'fromMin' to 'fromMax' line
            return toMin + ((toMax - toMin) * x); // Now get the value the x represents in the 'toMin' to 'toMax' line - and return it
        }

        /// <summary>
        /// Performs a smooth Hermite interpolation between 0 (returns a) and 
        /// 1 (returns b). Requires that a &lt; b.
        /// </summary>
        public static float SmoothStep(float a, float b, float x)
        {
            if (x < a) return 0;
            else if (x >= b) return 1;
            x = (x - a) / (b - a);
            return x * x * (3 - 2 * x);
        }

        /// <summary>
        /// Performs a smooth Hermite interpolation between 0 (returns a) and 
        /// 1 (returns b).
        /// </summary>
        public static float SmoothStepValidated(float a, float b, float x)
        {
            if (a < b - VerySmallValue)
                return SmoothStep(a, b, x);
            else if (a > b + VerySmallValue)
                return (1 - SmoothStep(b, a, x));
            return 0; // return 0 if a and b are equal
        }

        /// <summary>
        /// Given a value in radians, this will make sure the
        /// radian value is within the range Zero to TwoPi
        /// </summary>
        public static float WrapAngle(float angle)
        {
            if (angle < 0)
            {
                for (; angle < 0; angle += TwoPi) ;
            }
            else if (angle > TwoPi)
            {
                for (; angle > TwoPi; angle -= TwoPi) ;
            }
            return angle;
        }

        /// <summary>
        /// Given two angles in radians, find their difference (ignoring
        /// clockwise and anti-clockwise)
        /// </summary>
        public static float FindAngleDifference(float angle1, float angle2)
        {
            float theta1 = angle1 > angle2 ? angle1 - angle2 : angle2 - angle1;
            if (theta1 > Pi) theta1 = TwoPi - theta1;
            return theta1;
        }

        /// <summary>
        /// Returns true if the difference bettwen the two angles (in radians) is 
        /// less than the provided value (in degrees)
        /// </summary>
        public static bool AreAnglesEqual(float ang1, float ang2, float toleranceDegrees)
        {
            float tolerance = MathHelper.ToRadians(toleranceDegrees * 0.5f);

            bool outcome = false;
            float difference = ang1 - ang2;
            difference = WrapAngle(difference);
            if (difference > (MathHelper.TwoPi - tolerance) || difference < tolerance)
                outcome = true;

            return outcome;
        }

        /// <summary>
        /// Normalizes the vector(x,y,z) if its length is greater than 0.001, otherwise 
        /// the vector will be zero
        /// </summary>
        /// <returns>
        /// (True) If successfully normalized, (False) otherwise.
        /// </returns>
        public static bool SafeNormalize(ref Vector3 vec_in_out)
        {
            bool output;
            float length = vec_in_out.Length();
            if (length > 0.001f)
            {
                vec_in_out /= length;
                output = true;
            }
            else
            {
                vec_in_out = new Vector3();
                output = false;
            }
            return output;
        }

        /// <summary>
        /// Normalizes the vector(x,y,z) if its length is greater than 0.001, otherwise 
        /// the vector will be set to the provided default
        /// </summary>
        /// <returns>
        /// (True) If successfully normalized, (False) otherwise.
        /// </returns>
        public static bool SafeNormalize(ref Vector3 vec_in_out, Vector3 defaultTo_OnFail)
        {
            bool output;
            float length = vec_in_out.Length();
            if (length > 0.001f)
            {
                vec_in_out /= length;
                output = true;
            }
            else
            {
                vec_in_out = defaultTo_OnFail;
                output = false;
            }
            return output;
        }

        /// <summary>
        /// Inclusive of end points 
        /// lowerBoundary &lt;= val &lt;= upperBoundary 
        /// </summary>
        public static bool IsValueBetweenInclusive(int val,
                                                       int lowerBoundary,
                                                       int upperBoundary)
        {
            return (val >= lowerBoundary &&
                    val <= upperBoundary);
        }

        /// <summary>
        /// Exclusive of end points 
        /// lowerBoundary &lt; val &lt; upperBoundary 
        /// </summary>
        public static bool IsValueBetweenExclusive(int val,
                                                       int lowerBoundary,
                                                       int upperBoundary)
        {
            return (val > lowerBoundary &&
                    val < upperBoundary);
        }

        /// <summary>
        /// Inclusive of end points 
        /// lowerBoundary &lt;= val &lt;= upperBoundary 
        /// </summary>
        public static bool IsValueBetweenInclusive(float val,
                                                       float lowerBoundary,
                                                       float upperBoundary)
        {
            return (val >= lowerBoundary &&
                    val <= upperBoundary);
        }

        /// <summary>
        /// Exclusive of end points 
        /// lowerBoundary &lt; val &lt; upperBoundary 
        /// </summary>
        public static bool IsValueBetweenExclusive(float val,
                                                       float lowerBoundary,
                                                       float upperBoundary)
        {
            return (val > lowerBoundary &&
                    val < upperBoundary);
        }

        public static float SignedMinimumMagnitude(float val, float minMagnitude)
        {
            if (val < 0)
            {
                if (-val < minMagnitude)
                    return -minMagnitude;
                return val;
            }
            if (val < minMagnitude)
                return minMagnitude;
            return val;
        }

        public static float Min(float v1, float v2, float v3)
        {
            float smallest = v1;
            if (v2 < smallest)
                smallest = v2;
            if (v3 < smallest)
                smallest = v3;
            return smallest;
        }

        public static float Max(float v1, float v2, float v3)
        {
            float biggest = v1;
            if (v2 > biggest)
                biggest = v2;
            if (v3 > biggest)
                biggest = v3;
            return biggest;
        }

        public static int Min(int v1, int v2, int v3)
        {
            int smallest = v1;
            if (v2 < smallest)
                smallest = v2;
            if (v3 < smallest)
                smallest = v3;
            return smallest;
        }

        public static int Max(int v1, int v2, int v3)
        {
            int biggest = v1;
            if (v2 > biggest)
                biggest = v2;
            if (v3 > biggest)
                biggest = v3;
            return biggest;

        }

        public static Vector3 Vec4xyz_to_Vec3xyz(ref Vector4 vec4)
        {
            return new Vector3(vec4.X, vec4.Y, vec4.Z);
        }

        public static Vector3 Vec4xyz_to_Vec3xyz(Vector4 vec4)
        {
            return new Vector3(vec4.X, vec4.Y, vec4.Z);
        }

        public static Color Vec4_to_Color(Vector4 vec4, float replaceAlpha)
        {
            return new Color(vec4.X, vec4.Y, vec4.Z, replaceAlpha);
        }

        public static Color Vec4_to_Color(Vector4 vec4, float multiplyVec4, float replaceAlpha)
        {
            return new Color(vec4.X * multiplyVec4, vec4.Y * multiplyVec4, vec4.Z * multiplyVec4, replaceAlpha);
        }

        public static Vector3 Abs(Vector3 v)
        {
            v.X = Math.Abs(v.X);
            v.Y = Math.Abs(v.Y);
            v.Z = Math.Abs(v.Z);
            return v;
        }

        public static Rectangle RectangleLerp(ref Rectangle rect1, ref Rectangle rect2, float t)
        {
            Rectangle nextRect = new Rectangle(
                (int)MathHelper.Lerp((float)rect1.X, (float)rect2.X, t),
                (int)MathHelper.Lerp((float)rect1.Y, (float)rect2.Y, t),
                (int)MathHelper.Lerp((float)rect1.Width, (float)rect2.Width, t),
                (int)MathHelper.Lerp((float)rect1.Height, (float)rect2.Height, t));

            return nextRect;
        }

        public static Vector2 CalculatePointOnCircle(Vector2 center, float radius, float angle_radians)
        {
            Vector2 pos = new Vector2()
            {
                X = center.X + radius * (float)Math.Cos(angle_radians),
                Y = center.Y + radius * (float)Math.Sin(angle_radians),
            };
            return pos;
        }

        public static Vector2 CalculateAngleVector(float angle_radians)
        {
            Vector2 direction = new Vector2()
            {
                X = (float)Math.Cos(angle_radians),
                Y = (float)Math.Sin(angle_radians)
            };
            return direction;
        }

        /// <summary>
        /// For use with the joysticks on 360 control pads
        /// </summary>
        /// <param name="joy">The joystick's position</param>
        /// <param name="deadzone">Within that position, how much deadzone there is. Pass in 0.1f for 10%, etc</param>
        public static Vector2 CalculateDeadzone(Vector2 joy, float deadzone)
        {
            float joyMagnitude = joy.Length();
            if (joyMagnitude > deadzone)
            {
                float joyX = joy.X / joyMagnitude;
                float joyY = joy.Y / joyMagnitude;

                if (joyMagnitude > 1)
                {
                    joyMagnitude = 1;
                }

                float deadMagnitude = (joyMagnitude - deadzone) / (1 - deadzone);
                return new Vector2(joyX * deadMagnitude, joyY * deadMagnitude);
            }

            return new Vector2(0, 0);
        }
    }
}

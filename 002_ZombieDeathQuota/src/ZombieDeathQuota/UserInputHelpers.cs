/*
 * Reshapes analog stick input through fixed response curves. Each axis is handled on its own: its
 * magnitude is looked up on a curve and its sign is put back. Two curves are built once in the
 * static constructor, one general and one for left-stick movement, and a pass-through variant
 * returns the stick unchanged.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using LanmeLin;

namespace ZombieDeathQuota
{
    public static class UserInputHelpers
    {
        private static Curve joyCurve2;


        static UserInputHelpers()
        {
            // The keys map 0.39 to 0.14 and 0.77 to 0.55 and end at 1 to 1, so small and middle
            // deflections are reduced while full deflection stays full; Constant looping holds the
            // end values outside 0 to 1.
            joyCurve2 = LanmeLin.CurveHelpers.CreateCurveFromString(CurveLoopType.Constant, CurveLoopType.Constant,
                                                              new CurveKey(0, 0, 0.0f, 0.14f, CurveContinuity.Smooth),
                                                              new CurveKey(0.39f, 0.14f, 0.28f, 0.27f, CurveContinuity.Smooth),
                                                              new CurveKey(0.77f, 0.55f, 0.54f, 0.32f, CurveContinuity.Smooth),
                                                              new CurveKey(1, 1, 0.45f, 0, CurveContinuity.Smooth));

            // The movement curve is flatter at low input: 0.37 maps to 0.05 and 0.72 to 0.32,
            // still reaching 1 at full deflection.
            joyCurve_LeftStick = LanmeLin.CurveHelpers.CreateCurveFromString(CurveLoopType.Constant, CurveLoopType.Constant,
                                                              new CurveKey(0, 0, 0.0f, 0.05f, CurveContinuity.Smooth),
                                                              new CurveKey(0.37f, 0.05f, 0.17f, 0.16f, CurveContinuity.Smooth),
                                                              new CurveKey(0.72f, 0.32f, 0.52f, 0.43f, CurveContinuity.Smooth),
                                                              new CurveKey(1, 1, 0.68f, 0, CurveContinuity.Smooth));
        }



        private static Curve joyCurve_LeftStick;

        /// <summary>
        /// Curves X and Y separately, so a diagonal push is reshaped per axis rather than by its
        /// overall length.
        /// </summary>
        public static Vector2 ProcessJoypad_Curve1(Vector2 joy)
        {
            float x = ProcessJoypad_Curve1Scalar(joy.X);
            float y = ProcessJoypad_Curve1Scalar(joy.Y);

            return new Vector2(x, y);
        }

        /// <summary>
        /// Returns the stick unchanged, with no curve applied.
        /// </summary>
        public static Vector2 ProcessJoypad_CurveLeftStick_Simple(Vector2 joy)
        {
            return new Vector2(joy.X, joy.Y);
        }

        public static Vector2 ProcessJoypad_CurveLeftStick(Vector2 joy)
        {
            float x = ProcessJoypad_CurveScalarLeftStickMovement(joy.X);
            float y = ProcessJoypad_CurveScalarLeftStickMovement(joy.Y);

            return new Vector2(x, y);
        }




        /// <summary>
        /// Zero counts as positive. With v = -0.39, the curve gives 0.14 for the magnitude and the
        /// sign makes it -0.14.
        /// </summary>
        public static float ProcessJoypad_Curve1Scalar(float v)
        {
            // C - curve the curve
            float ff = (v >= 0) ? 1.0f : -1.0f;
            float n_c = joyCurve2.Evaluate(Math.Abs(v));
            return n_c * ff;
        }

        /// <summary>
        /// Same sign-and-magnitude handling on the movement curve: with v = -0.72 the result is
        /// -0.32.
        /// </summary>
        public static float ProcessJoypad_CurveScalarLeftStickMovement(float v)
        {
            // C - curve the curve
            float ff = (v >= 0) ? 1.0f : -1.0f;
            float n_c = joyCurve_LeftStick.Evaluate(Math.Abs(v));
            return n_c * ff;
        }
    }
}

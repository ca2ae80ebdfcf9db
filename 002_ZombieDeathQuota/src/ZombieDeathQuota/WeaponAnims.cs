/*
 * Builds two pistol animation curves once, in the static constructor, and evaluates them at a
 * normalised time given by callers. Both curves extend as constants at either end, so times
 * outside 0..1 return the end values.
 */
using Microsoft.Xna.Framework;
using LanmeLin;


namespace ZombieDeathQuota
{
    public static class WeaponAnims
    {
        static Curve pistolRecoilCurve;
        static Curve pistolReloadCurve;

        static WeaponAnims()
        {
            // Recoil rises to 0.5 a third of the way through and is back at 0 by two thirds.
            pistolRecoilCurve = CurveHelpers.CreateCurveFromString(
              CurveLoopType.Constant, CurveLoopType.Constant,
                new CurveKey(0.0f, 0.0f, 0.0f, 0.5f),
                new CurveKey(0.33f, 0.5f, 0, 0),
                new CurveKey(0.67f, 0.0f, -0.25f, -0.25f),
                new CurveKey(1.0f, 0.0f, 0, 0)
            );
            pistolRecoilCurve.ComputeTangents(CurveTangent.Smooth);


            // Reload rises from 0 to 1 between a quarter and halfway, holds until three quarters,
            // and returns to 0 at the end.
            pistolReloadCurve = CurveHelpers.CreateCurveFromString(
              CurveLoopType.Constant, CurveLoopType.Constant,
                new CurveKey(0.0f, 0.0f, 0, 0),
                new CurveKey(1.0f / 4.0f, 0.0f, 0.5f, 0.5f),
                new CurveKey(2.0f / 4.0f, 1.0f, 0.5f, 0.5f),
                new CurveKey(3.0f / 4.0f, 1.0f, -0.5f, -0.5f),
                new CurveKey(1.0f, 0.0f, -1.0f, 0)
            );
            pistolReloadCurve.ComputeTangents(CurveTangent.Smooth);
        
        }

        public static float GetPistolRecoilCurve(float t)
        {        
            return pistolRecoilCurve.Evaluate(t);
        }

        public static float GetPistolReloadCurve(float t)
        {
            return pistolReloadCurve.Evaluate(t);
        }
        
    }
}

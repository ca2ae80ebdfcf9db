namespace ZombieDeathQuota.Tests.LanmeLin
{
    using global::LanmeLin;
    using Microsoft.Xna.Framework;
    using Xunit;
    using M = global::LanmeLin.GeneralMathsHelpers;

    public class GeneralMathsHelpersTests
    {
        [Fact]
        public void ClampsKeepValuesInsideTheirBounds()
        {
            Assert.Equal(2f, M.Range(1f, 2f, 5f));
            Assert.Equal(5f, M.Range(9f, 2f, 5f));
            Assert.Equal(5, M.Range(9, 2, 5));
            Assert.Equal(2, M.Range(-9, 2, 5));
            Assert.Equal(5f, M.Increment(4f, 0f, 5f, 3f));
            Assert.Equal(0, M.Increment(1, 0, 5, -3));
            Assert.Equal(4, M.Increment(1, 0, 5, 3));
            Assert.Equal(0f, M.Clamp0To1(-0.5f));
            Assert.Equal(1f, M.Clamp0To1(1.5f));
            Assert.Equal(0f, M.ClampGreaterThanZero(-2f));
            Assert.Equal(new Vector3(1, -4, 0.5f), M.ClampOver(new Vector3(3, -4, 0.5f), 1f));
            Assert.Equal(0.3f, M.SignedMinimumMagnitude(0.1f, 0.3f));   // pushed out to the minimum, sign kept
            Assert.Equal(-0.3f, M.SignedMinimumMagnitude(-0.1f, 0.3f));
            Assert.Equal(-0.5f, M.SignedMinimumMagnitude(-0.5f, 0.3f));
        }

        [Fact]
        public void MappingsAreLinearInsideAndPinnedOutside()
        {
            Assert.Equal(125f, M.MapTo(0, 10, 100, 200, 2.5f));
            Assert.Equal(100f, M.MapTo(0, 10, 100, 200, -1f));
            Assert.Equal(200f, M.MapTo(0, 10, 100, 200, 12f));
            Assert.Equal(0.25f, M.MapToBetween0And1(2, 6, 3));
            Assert.Equal(0f, M.MapToBetween0And1(2, 6, 1));
            Assert.Equal(1f, M.MapToBetween0And1(2, 6, 6));

            // fade in over 0..2, hold over 2..6, fade out over 6..10, zero outside
            Assert.Equal(0f, M.MapTo_FadeIn_Hold_FadeOut(0f, 2f, 6f, 10f, -1f));
            Assert.Equal(0.5f, M.MapTo_FadeIn_Hold_FadeOut(0f, 2f, 6f, 10f, 1f));
            Assert.Equal(1f, M.MapTo_FadeIn_Hold_FadeOut(0f, 2f, 6f, 10f, 2f));
            Assert.Equal(0.5f, M.MapTo_FadeIn_Hold_FadeOut(0f, 2f, 6f, 10f, 8f));
            Assert.Equal(0f, M.MapTo_FadeIn_Hold_FadeOut(0f, 2f, 6f, 10f, 10f));
            Assert.Equal(0.75f, M.MapTo_FadeIn_Hold_FadeOut(0, 2, 6, 10, 7));
        }

        [Fact]
        public void SmoothStepEasesAndTheValidatedFormRunsEitherWay()
        {
            Assert.Equal(0f, M.SmoothStep(0, 10, -1));
            Assert.Equal(0.104f, M.SmoothStep(0, 10, 2), 5);
            Assert.Equal(0.5f, M.SmoothStep(0, 10, 5), 5);
            Assert.Equal(1f, M.SmoothStep(0, 10, 10));

            Assert.Equal(0.104f, M.SmoothStepValidated(0, 10, 2), 5);
            Assert.Equal(0.104f, M.SmoothStepValidated(10, 0, 8), 5);    // from 10 down to 0
            Assert.Equal(0f, M.SmoothStepValidated(10, 0, 10));
            Assert.Equal(0f, M.SmoothStepValidated(3, 3, 7));
        }

        [Fact]
        public void CurvesHaveTheirShapes()
        {
            Assert.Equal(0f, M.Curve_Bell(0f), 5);
            Assert.Equal(0.75f, M.Curve_Bell(0.25f), 5);
            Assert.Equal(1f, M.Curve_Bell(0.5f), 5);
            Assert.Equal(0f, M.Curve_Bell(2f), 5);
            Assert.Equal(0.9375f, M.Curve_Bell(0.25f, 4f), 5);
            Assert.Equal(0f, M.Curve_Bell(-1f, 4f), 5);
            Assert.Equal(1f, M.Curve_FallOff(-1f));
            Assert.Equal(0.75f, M.Curve_FallOff(0.5f));
            Assert.Equal(0f, M.Curve_GradualIncrease(0f));
            Assert.Equal(0.75f, M.Curve_GradualIncrease(0.5f));
            Assert.Equal(1f, M.Curve_GradualIncrease(3f));
            Assert.Equal(-0.125f, M.PowerCurveForControlPad(-0.5f), 5);  // sign kept
            Assert.Equal(-0.25f, M.PowerCurveForControlPad(-0.5f, 2f), 5);
        }

        [Fact]
        public void AnglesWrapIntoOneTurnAndCompareAcrossZero()
        {
            Assert.Equal(4.71239f, M.WrapAngle(-M.PiOver2), 4);
            Assert.Equal(1f, M.WrapAngle(1f + 2 * M.TwoPi), 4);
            Assert.Equal(1f, M.WrapAngle(1f), 4);

            Assert.Equal(0.18319f, M.FindAngleDifference(0.1f, 6.2f), 4);    // the short way round
            Assert.Equal(0.18319f, M.FindAngleDifference(6.2f, 0.1f), 4);
            Assert.Equal(2f, M.FindAngleDifference(1f, 3f), 4);

            Assert.True(M.AreAnglesEqual(0.02f, 6.27f, 10f));
            Assert.True(M.AreAnglesEqual(6.27f, 0.02f, 10f));
            Assert.False(M.AreAnglesEqual(0f, 0.2f, 10f));
            Assert.False(M.AreAnglesEqual(0.2f, 0f, 10f));
        }

        [Fact]
        public void VectorHelpersFallBackBelowTheirThresholds()
        {
            Assert.Equal(Vector2.Zero, M.CalculateDeadzone(new Vector2(0.1f, 0.1f), 0.2f));
            AssertNear(new Vector2(0.375f, 0), M.CalculateDeadzone(new Vector2(0.5f, 0), 0.2f));     // rescaled past the deadzone
            AssertNear(new Vector2(0, -1), M.CalculateDeadzone(new Vector2(0, -2), 0.2f));           // capped
            AssertNear(new Vector2(0.3f, 0.4f), M.CalculateDeadzone(new Vector2(0.36f, 0.48f), 0.2f));

            var v = new Vector3(3, 4, 0);
            Assert.True(M.SafeNormalize(ref v));
            AssertNear(new Vector2(0.6f, 0.8f), new Vector2(v.X, v.Y));
            v = new Vector3(0.0005f, 0, 0);
            Assert.False(M.SafeNormalize(ref v));
            Assert.Equal(Vector3.Zero, v);
            v = new Vector3(0.0005f, 0, 0);
            Assert.False(M.SafeNormalize(ref v, Vector3.Up));
            Assert.Equal(Vector3.Up, v);
        }

        [Fact]
        public void TransformAxesLeavesItsInputsAsTheyWere()
        {
            var parent = new Axes3D();
            parent.SetPosition(1, 0, 0);
            var child = new Axes3D();
            child.SetPosition(0, 2, 0);

            Axes3D.TransformAxes(out Axes3D world, ref parent, ref child);

            Assert.Equal(new Vector3(1, 2, 0), world.GetPosition());
            Assert.Equal(new Vector3(1, 0, 0), parent.GetPosition());

            Axes3DStruct.TransformAxes(out world, ref parent, ref child);   // its twin

            Assert.Equal(new Vector3(1, 2, 0), world.GetPosition());
            Assert.Equal(new Vector3(1, 0, 0), parent.GetPosition());
        }

        static void AssertNear(Vector2 expected, Vector2 actual)
        {
            Assert.Equal(expected.X, actual.X, 4);
            Assert.Equal(expected.Y, actual.Y, 4);
        }
    }
}

namespace ZombieDeathQuota.Tests.LanmeLin
{
    using global::LanmeLin;
    using global::LanmeLin.CollisionPrimitives;
    using Microsoft.Xna.Framework;
    using Xunit;

    /// <summary>Segment geometry (Ericson) behind the capsule and circle tests.</summary>
    public class CollisionTests
    {
        static readonly Vector3 Origin = Vector3.Zero;
        static readonly Vector3 TenX = new Vector3(10, 0, 0);

        [Fact]
        public void CapsuleHitsSpheresAlongItsSideAndRoundItsEndsOnly()
        {
            var capsule = new Capsule(Origin, TenX, 1f);

            Assert.True(capsule.Intersects(new BoundingSphere(new Vector3(5, 2, 0), 1f)));      // touching counts
            Assert.False(capsule.Intersects(new BoundingSphere(new Vector3(5, 2.5f, 0), 1f)));
            Assert.True(capsule.Intersects(new BoundingSphere(new Vector3(11.5f, 0, 0), 0.6f)));  // round cap
            // 1.5 from the infinite line, but 2.5 from the end B: a miss
            var pastEnd = new BoundingSphere(new Vector3(12, 1.5f, 0), 0.5f);
            Assert.False(capsule.Intersects(pastEnd));
            Assert.False(capsule.Intersects(ref pastEnd));
            var beforeStart = new BoundingSphere(new Vector3(-2, 1.5f, 0), 0.5f);
            Assert.False(capsule.Intersects(beforeStart));
        }

        [Fact]
        public void CrossingSegmentsMeetAtTheirClosestPoints()
        {
            float d = CollisionHelpers.ClosestPtSegmentSegment(new Vector3(-5, 0, 0), new Vector3(5, 0, 0),
                new Vector3(0, -5, 1.5f), new Vector3(0, 5, 1.5f), out float s, out float t, out Vector3 c1, out Vector3 c2);

            Assert.Equal(2.25f, d, 4);
            Assert.Equal(0.5f, s, 4);
            Assert.Equal(0.5f, t, 4);
            Assert.Equal(Vector3.Zero, c1);
            Assert.Equal(new Vector3(0, 0, 1.5f), c2);

            var a = new Capsule(new Vector3(-5, 0, 0), new Vector3(5, 0, 0), 1f);
            Assert.True(a.Intersects(new Capsule(new Vector3(0, -5, 1.5f), new Vector3(0, 5, 1.5f), 1f)));
            Assert.False(a.Intersects(new Capsule(new Vector3(0, -5, 2.5f), new Vector3(0, 5, 2.5f), 1f)));
        }

        [Fact]
        public void ParallelCapsulesUseTheGapBetweenThemAndBetweenTheirEnds()
        {
            var a = new Capsule(Origin, TenX, 1f);

            var alongside = new Capsule(new Vector3(2, 1.5f, 0), new Vector3(8, 1.5f, 0), 1f);
            Assert.True(a.Intersects(alongside));
            Assert.True(a.Intersects(ref alongside));
            Assert.False(a.Intersects(new Capsule(new Vector3(2, 2.5f, 0), new Vector3(8, 2.5f, 0), 1f)));

            // on a parallel line but beyond the end: closest points are (10,0,0) and (12,1,0), squared gap 5
            float d = CollisionHelpers.ClosestPtSegmentSegment(Origin, TenX, new Vector3(12, 1, 0), new Vector3(20, 1, 0),
                out float s, out float t, out Vector3 c1, out Vector3 c2);
            Assert.Equal(5f, d, 4);
            Assert.Equal(TenX, c1);
            Assert.Equal(new Vector3(12, 1, 0), c2);
            Assert.False(a.Intersects(new Capsule(new Vector3(12, 1, 0), new Vector3(20, 1, 0), 1f)));
            Assert.True(new Capsule(Origin, TenX, 1.2f).Intersects(new Capsule(new Vector3(12, 1, 0), new Vector3(20, 1, 0), 1.2f)));
        }

        [Fact]
        public void SkewSegmentsClampToTheEndOfTheOtherSegment()
        {
            // B stands off A's line: the infinite lines cross, the segments are 3 apart
            var a = new Capsule(Origin, TenX, 1f);
            var up = new Capsule(new Vector3(5, 3, 0), new Vector3(5, 8, 0), 1f);     // t clamps to 0
            var down = new Capsule(new Vector3(5, 8, 0), new Vector3(5, 3, 0), 1f);   // t clamps to 1
            Assert.False(a.Intersects(up));
            Assert.False(a.Intersects(down));

            float d = CollisionHelpers.ClosestPtSegmentSegment(Origin, TenX, down.PointA, down.PointB,
                out float s, out float t, out Vector3 c1, out Vector3 c2);
            Assert.Equal(9f, d, 4);
            Assert.Equal(0.5f, s, 4);
            Assert.Equal(1f, t);
            Assert.True(new Capsule(Origin, TenX, 1.5f).Intersects(new Capsule(up.PointA, up.PointB, 1.5f)));
        }

        [Fact]
        public void ZeroLengthSegmentsActAsPoints()
        {
            Vector3 dot = new Vector3(5, 1.5f, 0);
            var line = new Capsule(Origin, TenX, 1f);
            var ball = new Capsule(dot, dot, 0.5f);
            var farBall = new Capsule(new Vector3(12, 1.5f, 0), new Vector3(12, 1.5f, 0), 0.5f);

            Assert.True(ball.Intersects(line));      // first segment is a point
            Assert.True(line.Intersects(ball));      // second segment is a point
            Assert.False(farBall.Intersects(line));
            Assert.False(line.Intersects(farBall));
            Assert.True(ball.Intersects(new Capsule(new Vector3(5, 0.5f, 0), new Vector3(5, 0.5f, 0), 0.5f)));
            Assert.False(ball.Intersects(new Capsule(new Vector3(5, -0.5f, 0), new Vector3(5, -0.5f, 0), 0.5f)));
        }

        [Fact]
        public void CircleInfiniteYIgnoresHeight()
        {
            var circle = new CircleInfiniteY(new Vector3(0, 100, 0), 2f);

            Assert.True(circle.Intersects(new Vector3(1, -50, 1)));
            Assert.True(circle.Intersects(new Vector3(2, 999, 0)));        // on the rim
            Assert.False(circle.Intersects(new Vector3(2, 100, 1)));
            Vector3 p = new Vector3(1, -500, 1);
            Assert.True(circle.Intersects(ref p, out float sq));
            Assert.Equal(2f, sq, 4);
            Assert.False(new CircleInfiniteY(3, 4, 3.5f).Intersects(ref p));
        }
    }
}

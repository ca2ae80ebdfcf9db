namespace ZombieDeathQuota.Tests.LanmeLin
{
    using System;
    using global::LanmeLin;
    using Xunit;

    public class CounterTests
    {
        static float[] Run(ref CycleFloat f, int updates)
        {
            var seen = new float[updates];
            for (int i = 0; i < updates; i++) { f.Update(); seen[i] = f.currentValue; }
            return seen;
        }

        static float[] Run(ref BlendFloat f, int updates)
        {
            var seen = new float[updates];
            for (int i = 0; i < updates; i++) { f.Update(); seen[i] = f.Value; }
            return seen;
        }

        [Fact]
        public void CounterLoopsBackToItsStartAndOnlyCountsWhileRunning()
        {
            var c = new Counter(false, 0, 0, 3);
            c.Update();
            Assert.Equal(0, c.countValue);

            c.Start();
            c.Update(); c.Update(); c.Update();
            Assert.True(c.IsAtEnd());
            c.Update();
            Assert.True(c.IsAtBeginning());

            c.Update();
            c.Pause();
            c.Update();
            Assert.Equal(1, c.countValue);

            c.Start();
            c.StopAndResetIfAtEnd();                                   // not at the end: carries on
            Assert.True(c.IsCounting);
            c.Update(); c.Update();
            c.StopAndResetIfAtEnd();
            Assert.False(c.IsCounting);
            Assert.Equal(0, c.countValue);

            c = new Counter(true, 3, 0, 3);
            c.ChangeStartAndEndValues(1, 2);
            c.Update();
            Assert.Equal(1, c.countValue);                             // wraps to the new start
            Assert.Equal(0.5f, new Counter(false, 6, 4, 8).GetPositionBetweenStartAndEnd());
        }

        [Fact]
        public void CounterStopAtEndRunsOnePastItsLimitThenHolds()
        {
            var c = new CounterStopAtEnd(4);
            c.Update();
            Assert.Equal(0, c.GetCounterValue());

            c.Start();
            c.Update(); c.Update();
            Assert.Equal(0.5f, c.Position);
            Assert.Equal(0.25f, c.GetPositionOneBehind());
            Assert.Equal(0.5f, c.GetPositionOneBehindAndRemapped(0.5f));
            Assert.Equal(0.5f, c.GetPositionOneBehindAndRemapped(2));
            Assert.False(c.IsAtEnd);

            c.Update(); c.Update();
            Assert.True(c.IsAtEnd);
            Assert.True(c.IsCounting);
            c.Update();
            Assert.False(c.IsCounting);
            c.Update();
            Assert.Equal(5, c.GetCounterValue());
            Assert.Equal(1f, c.Position);
            Assert.Equal(1f, c.GetPositionOneBehind());

            c = new CounterStopAtEnd(2);
            c.Start();
            c.Update_ResetAtEnd(); c.Update_ResetAtEnd();
            Assert.Equal(2, c.GetCounterValue());
            c.Update_ResetAtEnd();
            Assert.Equal(0, c.GetCounterValue());
        }

        [Fact]
        public void CycleFloatOneWayHoldsAtTheEndWhileLoopJumpsBackToTheStart()
        {
            var oneWay = new CycleFloat(0f, 1f, 0.375f, LoopType.OneWay);
            Assert.Equal(new[] { 0.375f, 0.75f, 1f, 1f }, Run(ref oneWay, 4));
            oneWay.ResetToLowerBound();
            Assert.Equal(0f, oneWay.currentValue);

            var loop = new CycleFloat(0f, 1f, 0.25f, LoopType.Loop);
            Assert.Equal(new[] { 0.25f, 0.5f, 0.75f, 0f, 0.25f }, Run(ref loop, 5));   // the end itself is never shown
            loop.SetIncrementAmount(0.5f);
            Assert.Equal(new[] { 0.75f, 0f }, Run(ref loop, 2));
            loop.Update(0.125f);                                       // a step given for this update only
            Assert.Equal(0.125f, loop.currentValue);
        }

        [Fact]
        public void CycleFloatReverseTurnsBackAtEachEnd()
        {
            var reverse = new CycleFloat(0f, 1f, 0.5f, LoopType.Reverse);
            Assert.Equal(new[] { 0.5f, 1f, 0.5f, 0f, 0.5f }, Run(ref reverse, 5));
        }

        [Fact]
        public void CheapStateSorterGivesAValueTheStateOfTheBoundsItIsBetween()
        {
            int[] values = { 5, 10, 19, 20, 35, 40 };
            Assert.Equal(new[] { CheapStates.NotSet, CheapStates.state_A, CheapStates.state_A, CheapStates.state_B, CheapStates.state_C, CheapStates.NotSet },
                         Array.ConvertAll(values, v => CheapStateSorter.FindState(v, 10, 20, 30, 40)));
        }

        [Fact]
        public void BlendFloatStepsTowardsItsTargetAndSnapsOnArrival()
        {
            var b = new BlendFloat(0f);
            b.SetTargetValue(8f, 4);                                   // four steps
            Assert.Equal(new[] { 2f, 4f, 6f, 8f, 8f }, Run(ref b, 5));

            b.SetTargetValue(2f, 3);                                   // down again
            Assert.Equal(new[] { 6f, 4f, 2f, 2f }, Run(ref b, 4));
            b.SetTargetValue(3f, -0.375f);                             // the sign of the rate is ignored; 3.125 snaps to 3
            Assert.Equal(new[] { 2.375f, 2.75f, 3f }, Run(ref b, 3));

            var v2 = new BlendFloat(10f);
            v2.SetTargetValue_V2(4f, 3);
            var seen = new float[4];
            for (int i = 0; i < 4; i++) { v2.Update_V2(); seen[i] = v2.Value; }
            Assert.Equal(new[] { 8f, 6f, 4f, 4f }, seen);
        }

        [Fact]
        public void BlendFloatHackTargetWaitsUntilTheCurrentTargetIsReached()
        {
            var b = new BlendFloat(0f);
            b.HackSetTargetValue(3f, 1f);
            b.Update();
            b.HackSetTargetValue(-5f, 1f);                             // still on the way: refused
            b.Update(); b.Update(); b.Update();
            Assert.Equal(3f, b.Value);

            b.HackSetTargetValue(1f, 1f);                              // arrived: accepted
            b.Update();
            Assert.Equal(2f, b.Value);
            b.HackSetTargetValue(9f, 1f);
            b.Update();
            Assert.Equal(1f, b.Value);
        }

        [Fact]
        public void BlendFloatSmoothedValueEasesBetweenTheLastTwoTargets()
        {
            var up = new BlendFloat(0f);
            Assert.Equal(0f, up.SmoothedValue);
            up.SetTargetValue(10f, 10);
            up.Update(); up.Update();
            Assert.Equal(1.04f, up.SmoothedValue, 4);                  // slow start
            for (int i = 0; i < 3; i++) up.Update();
            Assert.Equal(5f, up.SmoothedValue, 4);
            for (int i = 0; i < 5; i++) up.Update();
            Assert.Equal(10f, up.SmoothedValue, 4);

            var down = new BlendFloat(10f);
            down.SetTargetValue(0f, 10);
            down.Update(); down.Update();
            Assert.Equal(8.96f, down.SmoothedValue, 4);
        }
    }

    /// <summary>CounterTimer's frame length is static: this class alone sets it, and puts it back.</summary>
    public class CounterTimerTests : IDisposable
    {
        const float DefaultMsPerFrame = 16.6833320f;

        public CounterTimerTests() => CounterTimer.SetMillisecondsPerFrameForClass(62.5f);   // 16 frames a second
        public void Dispose() => CounterTimer.SetMillisecondsPerFrameForClass(DefaultMsPerFrame);

        [Fact]
        public void CountsOnlyWhileStartedAndStopResets()
        {
            var t = new CounterTimer(false);
            t.Update();
            Assert.True(t.IsAtBeginning());

            t.Start();
            t.Update(); t.Update(); t.Update();
            t.Pause();
            t.Update();
            Assert.Equal(3, t.Frame);

            t.RestartFromBeginning();
            t.Update();
            Assert.Equal(1, t.Frame);
            t.Stop();
            t.Update();
            Assert.Equal(0, t.Frame);
            Assert.False(t.IsCounting);
        }

        [Fact]
        public void FramesAndSecondsConvertWithTheClassFrameLength()
        {
            var t = new CounterTimer(true);
            for (int i = 0; i < 8; i++) t.Update();

            Assert.Equal(0.5f, t.Time_Seconds);
            Assert.Equal(500f, t.Time_Milliseconds);
            Assert.Equal(16, t.GetFrameFromTime(1f));
            Assert.Equal(1, t.GetFrameFromTime(0.1f));                 // 1.6 frames: truncated
            Assert.Equal(2f, t.GetTimeInSecondsFromFrame(32));

            Assert.True(t.IsAtTime(0.5f));
            Assert.True(t.IsPastTime(0.45f));
            Assert.True(t.IsBeforeTime(0.6f));
            Assert.True(t.IsWithinRange(0.5f, 1));
            Assert.False(t.IsWithinRange(0.6f, 1));
            Assert.True(t.IsWithinRange(0.25f, 0.5f) && !t.IsWithinRange(0.25f, 0.45f));
            Assert.True(t.IsWithinRange(8, 8) && !t.IsWithinRange(9, 20));
            Assert.True(t.IsPastFrame(7) && !t.IsPastFrame(8));
            Assert.True(t.IsBeforeFrame(9) && !t.IsBeforeFrame(8));
        }
    }
}

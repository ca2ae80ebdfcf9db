/*
 * Gives one process-wide Stopwatch, started the first time the class is used, plus tick rates for
 * turning ElapsedTicks into seconds, milliseconds or microseconds.
 */
using System.Diagnostics;

namespace LanmeLin
{
    public static class DebugTimer
    {
        public static Stopwatch DebugStopwatch;

        static DebugTimer()
        {
            DebugStopwatch = Stopwatch.StartNew();
        }

        public static long ElapsedTicks
        {
            get
            {
                return DebugStopwatch.ElapsedTicks;
            }
        }

        public static long TicksPerSecond
        {
            get
            {
                return Stopwatch.Frequency;
            }
        }

        public static long TicksPerMillisecond
        {
            get
            {
                return Stopwatch.Frequency / 1000;
            }
        }

        public static long TicksPerMicrosecond
        {
            get
            {
                // Integer division: a Frequency of 10,000,000 gives 10, and any Frequency under
                // 1,000,000 gives 0; the float version below keeps the fraction.
                return Stopwatch.Frequency / 1000000;
            }
        }

        public static float TicksPerMicrosecondDoublePrecision
        {
            get
            {
                return (float)Stopwatch.Frequency / 1000000.0f;
            }
        }
    }

}

/*
 * A frame counter that runs up from 0 toward countLimit once Start is called, and reports progress
 * as a fraction from 0 to 1. Both the constructor and Initialise leave it stopped, so Start must
 * be called first. Update then advances it one step per call and stops it once the counter passes
 * the limit.
 */
using System.Linq;

namespace LanmeLin
{
    /// <summary>
    /// Simple counter that counts up from 0 to a limit, and stops counting once it has gone past that limit.
    /// </summary>
    public struct CounterStopAtEnd
    {
        bool isCounting;
        int counter;
        int countLimit;

        /// <summary>
        /// True from the frame the counter reaches countLimit, one Update before counting stops;
        /// with a limit of 0 it is true at once.
        /// </summary>
        public bool IsAtEnd { get { return counter >= countLimit; } }

        /// <summary>
        /// The current position of the counter, between 0 and 1.
        /// </summary>
        public float Position
        {
            get
            {
                if (counter <= 0) { return 0f; }
                if (counter >= countLimit) { return 1f; }
                // Example with countLimit 4: counter 1 gives 0.25, while 4 and 5 give 1. With a
                // limit of 0 the two checks above catch every value, so this division is never
                // reached.
                return (float)counter / (float)countLimit;
            }
        }

        public float Debug_GetPositionForParticularFrame(int test_counter)
        {
            if (test_counter <= 0) { return 0f; }
            if (test_counter >= countLimit) { return 1f; }
            return (float)test_counter / (float)countLimit;
        }

        /// <summary>
        /// Same fraction for counter - 1, which is the value Position gave before the latest
        /// Update; a counter of 0 or 1 gives 0.
        /// </summary>
        public float GetPositionOneBehind()
        {
            float previousCount = counter - 1;
            if (previousCount <= 0f) { return 0f; }
            if (previousCount >= countLimit) { return 1f; }
            return previousCount / countLimit;
        }

        public float GetPositionOneBehindAndRemapped(int new_count_limit)
        {
            float previousCount = counter - 1;
            if (previousCount <= 0f) { return 0f; }
            if (previousCount >= new_count_limit) { return 1f; }
            return previousCount / new_count_limit;
        }

        public float GetPositionOneBehindAndRemapped(float max_0_1)
        {
            return GeneralMathsHelpers.MapToBetween0And1(0f, max_0_1, GetPositionOneBehind());
        }

        public int GetCounterValue() { return counter; }
        public int GetCountLimit() { return countLimit; }

        public bool IsCounting { get { return isCounting; } }
        public float Count { get { return counter; } }

        public CounterStopAtEnd(int duration)
        {
            isCounting = false;
            counter = 0;
            countLimit = duration;
        }

        public void Initialise(int duration)
        {
            isCounting = false;
            counter = 0;
            countLimit = duration;
        }

        public void Reset()
        {
            isCounting = false;
            counter = 0;
        }

        /// <summary>
        /// Restarts from 0 even if it is already counting.
        /// </summary>
        public void Start()
        {
            isCounting = true;
            counter = 0;
        }

        public void Update()
        {
            if (isCounting == false) { return; }
            counter++;
            // Uses > rather than >=, so with countLimit 3 the counter runs 1, 2, 3, 4 and stops at
            // 4; Position still reads that as 1.
            if (counter > countLimit)
            {
                isCounting = false;
            }
        }

        /// <summary>
        /// Same as Update, but resets the counter back to the beginning once it goes past the limit.
        /// </summary>
        public void Update_ResetAtEnd()
        {
            if (isCounting == false) { return; }
            counter++;
            if (counter > countLimit)
            {
                // Reset also clears isCounting, so after passing the limit the counter sits at 0
                // and stays there until Start is called again.
                Reset();
            }
        }
    }
}

/*
 * A float that steps between startValue and endValue on each Update, depending on loopType: it
 * stops at the end, wraps back to the start, or bounces between the two. The parameterless Update
 * uses the stored increment and decrement amounts. Update(float) instead takes a single step size
 * from its caller and uses it in both directions. The reversing flag carries the bounce direction
 * from one call to the next, and only the bounce branch reads it.
 */
namespace LanmeLin
{
    public struct CycleFloat
    {
        public float currentValue;
        private float startValue;
        private float endValue;
        private LoopType loopType;
        private float incrementValue;
        private float decrementValue;

        /// <summary>
        /// True while a bounce is heading back down toward startValue; every other branch forces it
        /// to false.
        /// </summary>
        private bool reversing;

        /// <summary>
        /// currentVal is not checked against the range, so in Loop mode a value above endValue
        /// snaps to startValue on the first Update.
        /// </summary>
        public CycleFloat(float currentVal, float start, float end, float incr, float decr, LoopType loop)
        {
            currentValue = currentVal;
            startValue = start;
            endValue = end;
            incrementValue = incr;
            decrementValue = decr;
            loopType = loop;
            reversing = false;
        }
        /// <summary>
        /// Starts at startValue and uses the same step size going up and going down.
        /// </summary>
        public CycleFloat(float start, float end, float incrdecr, LoopType loop)
        {
            currentValue = start;
            startValue = start;
            endValue = end;
            incrementValue = incrdecr;
            decrementValue = incrdecr;
            loopType = loop;
            reversing = false;
        }
        /// <summary>
        /// Use if you need to force the float back to the beginning, regardless of what its doing when you call this method.
        /// </summary>
        public void ResetToLowerBound()
        {
            currentValue = startValue;
            // Clearing reversing makes a bouncing value move upward again from the start, rather
            // than carrying on downward.
            reversing = false;
        }
        public void SetIncrementAmount(float incr)
        {
            incrementValue = incr;
        }
        public void SetDecrementAmount(float decr)
        {
            decrementValue = decr;
        }
        public void SetIncrementAndDecrementAmount(float incrdecr)
        {
            incrementValue = incrdecr;
            decrementValue = incrdecr;
        }
        public void SetIncrementAndDecrementAmount(float incr, float decr)
        {
            incrementValue = incr;
            decrementValue = decr;
        }
        /// <summary>
        /// In the bounce branch the same increment is used both up and down, so decrementValue is
        /// ignored here.
        /// </summary>
        public void Update(float increment)
        {
            // One Way.
            if (loopType == LoopType.OneWay)
            {
                currentValue += increment;
                if (currentValue >= endValue)
                {
                    // The value stays at endValue on later calls, since each call adds the step
                    // and clamps again.
                    currentValue = endValue;    // Could just clamp, but why do it.
                    reversing = false;
                }
            }
            // Loop.
            else if (loopType == LoopType.Loop)
            {
                currentValue += increment;
                if (currentValue >= endValue)
                {
                    // Any overshoot is dropped. With start 0, end 1 and step 0.3 the values run
                    // 0.3, 0.6, 0.9, and then 1.2 becomes 0, so endValue itself is never held in
                    // this mode.
                    currentValue = startValue;
                    reversing = false;
                }
            }
            // Reverse.
            else
            {
                // if reverse, decrement
                if (reversing)
                {
                    currentValue -= increment;
                    if (currentValue <= startValue)
                    {
                        currentValue = startValue;
                        reversing = false;
                    }
                }
                // otherwise, increment
                else
                {
                    currentValue += increment;
                    if (currentValue >= endValue)
                    {
                        currentValue = endValue;
                        reversing = true;
                    }
                }
            }
        }
        /// <summary>
        /// Uses incrementValue going up and decrementValue coming down, so a bounce can rise and
        /// fall at different rates.
        /// </summary>
        public void Update()
        {
            // One Way.
            if (loopType == LoopType.OneWay)
            {
                currentValue += incrementValue;
                if (currentValue >= endValue)
                {
                    currentValue = endValue;    // Could just clamp, but why do it.
                    reversing = false;
                }
            }
            // Loop.
            else if (loopType == LoopType.Loop)
            {
                currentValue += incrementValue;
                if (currentValue >= endValue)
                {
                    currentValue = startValue;
                    reversing = false;
                }
            }
            // Reverse.
            else
            {
                // if reverse, decrement
                if (reversing)
                {
                    // Example with start 0, end 1, increment 0.5 and decrement 0.25: 0.5, then 1
                    // (turns), 0.75, 0.5, 0.25, then 0 (turns upward again).
                    currentValue -= decrementValue;
                    if (currentValue <= startValue)
                    {
                        currentValue = startValue;
                        reversing = false;
                    }
                }
                // otherwise, increment
                else
                {
                    currentValue += incrementValue;
                    if (currentValue >= endValue)
                    {
                        currentValue = endValue;
                        reversing = true;
                    }
                }
            }
        }

    }
}

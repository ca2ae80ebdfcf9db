using System;
using Microsoft.Xna.Framework;

namespace LanmeLin
{
    /// <summary>
    /// Simple integer-only counter within a set range, with control over how and when it stops or loops.
    /// Uses the same 'LoopType' enum as 'CycleFloat' does.
    /// </summary>
    public struct Counter
    {
        public int countValue;
        private int startValue;
        private int endValue;
        private LoopType loopType;
        private int incrementValue;
        private int decrementValue;
        private bool reversing;

        private bool isCounting;

        public bool IsCounting { get { return isCounting; } }

        public Counter(bool startCounting, int currentVal, int start, int end)
        {
            countValue = currentVal;
            startValue = start;
            endValue = end;
            loopType = LoopType.Loop;
            incrementValue = 1;
            decrementValue = 1;
            reversing = false;
            // Counting?
            isCounting = false;
            if (startCounting) { Start(); }
        }
        public Counter(bool startCounting, int endValue)
            : this(startCounting, 0, 0, endValue)
        {
        }

        public bool IsAtEnd() { return countValue == endValue; }
        public bool IsAtBeginning() { return countValue == startValue; }

        public void Update()
        {
            if (isCounting == false) { return; }
            countValue += incrementValue;
            if (countValue > endValue)
            {
                countValue = startValue;
            }
        }
        public float GetPositionBetweenStartAndEnd()
        {
            return (float)(this.countValue - startValue) / (float)(endValue - startValue);
        }

        public void Start() { isCounting = true; }
        public void Pause() { isCounting = false; }

        public void Reset()
        {
            isCounting = false;
            countValue = startValue;
        }
        /// <summary>
        /// This is a helper for preventing a loop. E.g. if the counter is ticking down between 1 - 20. StopAndResetIfAtEnd: if the value is 20,
        /// it will then be set to 1 and stop. If it's less than 20, it will do nothing.
        /// </summary>
        public void StopAndResetIfAtEnd()
        {
            if (IsAtEnd()) { Reset(); }
        }

        private void Validate()
        {
            countValue = GeneralMathsHelpers.Range(countValue, startValue, endValue);
        }

        public void ChangeStartAndEndValues(int start, int end)
        {
            startValue = start;
            endValue = end;
        }

    }
}

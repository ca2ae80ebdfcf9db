using System;

namespace LanmeLin
{
    /// <summary>
    /// Represents a value that can be set to increase/decrease to reach a target value.
    /// </summary>
    public struct BlendFloat
    {
        public float currentValue;         // The current value of this float.
        private float targetValue;          // The value we want to be at.
        private float increment;            // The amount by which to increase/decrease.
        private float lastTargetValue;      // Used for smoothing animation. Stores the target value before it's about to change.

        public float Value { get { return currentValue; } }
        public float SmoothedValue
        {
            get
            {
                if (GeneralMathsHelpers.AreEqual(lastTargetValue, targetValue)) { return currentValue; }  // If targets are the same requesting a smoothing value is pointless.
                // Smoother implementation.
                float toReturn = lastTargetValue + ((targetValue - lastTargetValue) * GeneralMathsHelpers.SmoothStepValidated(lastTargetValue, targetValue, currentValue));
                return toReturn;
            }
        }

        public BlendFloat(float currentVal)
        {
            currentValue = currentVal;
            targetValue = currentVal;
            increment = 0f;
            lastTargetValue = currentVal;
        }

        /// <summary>
        /// Sets a target value to increase/decrease up to. Uses the numberofStepsToTake parameter to control the rate of how quickly it will get there.
        /// </summary>
        /// <param name="target">What value the float should end up at.</param>
        /// <param name="numberofStepsToTake">How many steps it should take to reach the target value.</param>
        public void SetTargetValue(float target, int numberofStepsToTake)
        {
            SetTargetValue(target, (target - currentValue) / numberofStepsToTake);
        }
        /// <summary>
        /// Sets a target value to increase/decrease up to. Directly specify increment amount as parameter.
        /// </summary>
        /// <param name="target">What value the float should end up at.</param>
        /// <param name="incrementDecrementAmount">The rate at which to go to that value - direction will be set for you.</param>
        public void SetTargetValue(float target, float incrementDecrementAmount)
        {
            lastTargetValue = targetValue;
            targetValue = target;
            float incrDecr = Math.Abs(incrementDecrementAmount);
            if (currentValue <= targetValue)
            {
                increment = incrDecr;                // If current < target, increase.
            }
            else
            {
                increment = -incrDecr;              // If current > target, decrease.
            }
        }

        public void SetTargetValue_V2(float target, int numberofStepsToTake)
        {
            SetTargetValue_V2(target, (target - currentValue) / numberofStepsToTake);
        }
        public void SetTargetValue_V2(float target, float incrementDecrementAmount)
        {
            lastTargetValue = targetValue;
            targetValue = target;
            float incrDecr = Math.Abs(incrementDecrementAmount);
            increment = incrDecr;
        }
        /// <summary>
        /// HACK - used as the alternative function for 'SetTargetValue' in the classes that use this struct (e.g. BlendVector2).
        /// </summary>
        /// <param name="target"></param>
        /// <param name="incrementDecrementAmount"></param>
        public void HackSetTargetValue(float target, float incrementDecrementAmount)
        {
            if (AcceptNewTarget() == false) { return; }  // If increment is negative but currentValue not yet lower than targetValue,
                                                         // or increment is positive but currentValue is not yet greater than targetValue, do not accept new targetValue.
            lastTargetValue = targetValue;
            targetValue = target;
            float incrDecr = Math.Abs(incrementDecrementAmount);
            if (currentValue <= targetValue)
            {
                increment = incrDecr;                // If current < target, increase.
            }
            else
            {
                increment = -incrDecr;              // If current > target, decrease.
            }
        }

        public void Update()
        {
            if (currentValue < targetValue)
            {
                if (currentValue + increment > targetValue)     // Cap increase to targetValue if +=increment exceeds it.
                {
                    currentValue = targetValue;                 // Just snap at end, it doesn't matter.
                }
                else                                            // Otherwise, increase the value.
                {
                    currentValue += increment;
                }
            }
            else if (currentValue > targetValue)
            {
                if (currentValue + increment < targetValue)     // Cap decrease to targetValue if +=increment exceeds it.
                {
                    currentValue = targetValue;
                }
                else                                            // Otherwise, decrease the value.
                {
                    currentValue += increment;
                }
            }
        }

        public void Update_V2()
        {
            if (currentValue < targetValue)
            {
                if (currentValue + increment > targetValue)     // Cap increase to targetValue if +=increment exceeds it.
                {
                    currentValue = targetValue;                 // Just snap at end, it doesn't matter.
                }
                else                                            // Otherwise, increase the value.
                {
                    currentValue += increment;
                }
            }
            else if (currentValue > targetValue)
            {
                if (currentValue - increment < targetValue)     // Cap decrease to targetValue if -=increment exceeds it.
                {
                    currentValue = targetValue;
                }
                else                                            // Otherwise, decrease the value.
                {
                    currentValue -= increment;
                }
            }
        }

        // Private Helper methods.

        private bool AcceptNewTarget()
        {
            // If increment is negative but currentValue not yet lower than targetValue, do not accept new targeValue.
            if (increment >= 0f)
            {
                if (currentValue >= targetValue) { return true; }
            }
            // Or increment is positive but currentValue is not yet greater than targetValue, do not accept new targetValue.
            else
            {
                if (currentValue <= targetValue) { return true; }
            }
            return false;
        }

    }
}

using System;

namespace LanmeLin
{
    struct LimitFloats
    {
        public float min;
        public float max;

        public float Centre
        {
            get 
            {
                return (min + max) * 0.5f;
            }
        }

        public LimitFloats( float minVal, float maxVal )
        {
            this.min = minVal;
            this.max = maxVal;
        }

        public void Initialise( float minVal, float maxVal )
        {
            this.min = minVal;
            this.max = maxVal;
        }

        /// <summary>
        /// This is used for setting imperfect constants, i.e. you don't care if 0.17 - 0.23 is the alllowed range when you specifity 0.2
        /// </summary>
        public void InitialiseCentreValueAndTolerance( float centreVal, float tolerance ) 
        {
            tolerance = Math.Abs( tolerance );
            this.min = centreVal - tolerance;
            this.max = centreVal + tolerance;
        }

    }
}

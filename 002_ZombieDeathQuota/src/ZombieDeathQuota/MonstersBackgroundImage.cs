/*
 * Animates a scrolling background of robot columns. Each Update advances a shared offset and pulls
 * it back by the full cycle length once it passes 0. The same call advances an eye-brightness
 * counter and ramps a worship counter between 0 and 10 toward the state set by WorshipBririnia.
 * For each column position, callers use GetCycledPositionAndBrightness to get the wrapped
 * position, a dim factor and a dimmed eye brightness, and GetAnimFrame to choose the sprite frame.
 * All speeds are per Update call.
 */
using Microsoft.Xna.Framework;
using GameStateManagement;
using Microsoft.Xna.Framework.Graphics;
using LanmeLin;

namespace ZombieDeathQuota
{
    public class BackgroundImageAnim
    {
        #region Fields
        /// <summary>
        /// The eye curve is normalized against 110, while the counter itself wraps at 150.
        /// </summary>
        private const int MaxEyeCounter = 110;
        /// <summary>
        /// With a spacing of 2, eight columns make a cycle length of 16.
        /// </summary>
        public const int NumberOfRobotColumnsBack = 8;

        /// <summary>
        /// Starts at -20 and climbs; after the first wrap it stays between about -16 and 0.
        /// </summary>
        public float firstRobotPosition;

        public int eyeBrightnessCounter;

        public int animFrame;

        private bool worshipTransition;
        private int worshipTransitionCounter;
        #endregion

        public BackgroundImageAnim(int width, int height)
        {
            firstRobotPosition = -20;
            eyeBrightnessCounter = 0;

            animFrame = 0;
            worshipTransition = false;
            worshipTransitionCounter = 0;
        }

        public void Update()
        {
            // Climbing 0.08 per call from -20 takes about 250 calls to pass 0; the wrap then
            // subtracts 16.
            firstRobotPosition += 0.08f;
            if (firstRobotPosition > 0)
            {
                ResetFirstRobotPosition();
            }

            // Resetting before the increment below means that after each Update the counter lies
            // between 1 and 150.
            if (eyeBrightnessCounter >= 150)
            {
                eyeBrightnessCounter = 0;
            }


            // Melt into or out of worshipping
            // transition is over 9 frames
            //
            if (worshipTransition)
            {
                // Counts up to 10 and stays there; the else branch counts down and stays at 0.
                worshipTransitionCounter++;

                if (worshipTransitionCounter > 9)
                { 
                    worshipTransitionCounter = 10;
                }
            }
            else
            {
                worshipTransitionCounter--;

                if (worshipTransitionCounter <= 0)
                {
                    worshipTransitionCounter = 0;
                }
            }



            eyeBrightnessCounter++;
        }

        private void ResetFirstRobotPosition()
        {
            firstRobotPosition -= GetMaxDistanceToBack();
        }

        private float GetMaxDistanceToBack()
        {
            // Equals 2 * 8 = 16.
            return GetDistanceBehind() * NumberOfRobotColumnsBack;
        }

        #region Main Drawing Methods

		 public float GetDistanceBehind()
        {
            return 2f;
        }

        public void SetLayerDimmer(float zero_is_dim)
        {
        }


		 
		/// <summary>
		/// Wraps only once: with the offset at -3, position 5 gives 2, then -14.
		/// </summary>
		public float GetCycledPosition(float pos)
		{
				pos += firstRobotPosition;

				if (pos > 0)
				{
						pos -= GetMaxDistanceToBack();
				}

				return pos;
		}

        /// <summary>
        /// Pos in FIRST COLUMN
        /// Returns a vector - X is cycled pos, Y the dim, Z the eye brightness
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public Vector3 GetCycledPositionAndBrightness(float pos)
        {

            // Negative cycle length (-16), used as the far end of the dim range.
            float max_distance_to_back = -GetMaxDistanceToBack();
            // Find our position in the first column row
            pos += firstRobotPosition;

            if (pos > 0)
            {
                pos -= GetDistanceBehind() * NumberOfRobotColumnsBack;
            }


            // The range passed is -16 to -8: the start plus the column count, not the full cycle
            // length.
            float dim = GeneralMathsHelpers.MapToBetween0And1(max_distance_to_back, max_distance_to_back + NumberOfRobotColumnsBack, pos);


            // Far robots get dimmer eyes because brightness is scaled by the dim factor.
            float eyeB = GetEyeBrightness() * dim;

            return new Vector3(pos, dim, eyeB); //the cycle's pos, and the dim
        }

        /// <summary>
        /// 0,1,2,1,0
        /// </summary>
        /// <returns></returns>
        public float GetEyeBrightness()
        {
            // The counter, normalized against 110, drives a bell curve.
            float c = GeneralMathsHelpers.Curve_Bell(

            GeneralMathsHelpers.MapToBetween0And1(0, BackgroundImageAnim.MaxEyeCounter, eyeBrightnessCounter));

            // Remaps so that a curve value of 0 becomes about 0.286 while 1 stays 1.
            c = (c + 0.4f) / 1.4f; //Brighten up the bottom
            return c;
        }

        /// <summary>
        /// /36-17  = close eyes
        /// </summary>
        /// <returns></returns>
        public int GetAnimFrame()
        {
            // Counter at 0 gives frame 1, at 1 gives 36, and from 2 to 10 gives 35.
            if (worshipTransitionCounter == 0)
            {
                return 1;
            }

            if (worshipTransitionCounter < 2)
            {
                return 36;
            }

           return 35;

        }

        #endregion


        #region Active Robot Hack - Worship
        /// <summary>
        /// Only sets the direction; the counter moves one step per Update.
        /// </summary>
        internal void WorshipBririnia(bool worship)
        {
           worshipTransition = worship;
        }
        #endregion
    }
}

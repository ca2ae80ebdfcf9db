/*
 * Turns a cyclic walk phase in radians into alternating left and right footstep triggers. Each
 * foot fires when the phase comes within 0.2 of its activation angle. After one foot fires, only
 * the other foot is checked, so a phase that stays inside one window fires once.
 */
using Microsoft.Xna.Framework;
using LanmeLin;

namespace ZombieDeathQuota
{
    public class DelaFootstepActivate
    {
        public float activateValueLeftFoot;
        public float activateValueRightFoot;
        public bool checkingForLeftFootNow;

        public DelaFootstepActivate(float activate_0_to_1)
        {
            SetActivationPoints(activate_0_to_1);
            Reset();
        }

        public void Reset()
        {
            checkingForLeftFootNow = true;
        }

        /// <summary>
        /// Maps a 0..1 fraction of the cycle to the left foot's angle and puts the right foot half
        /// a cycle later, wrapped past 2π. Example: 0.75 gives left 3π/2 and right 5π/2 − 2π = π/2.
        /// </summary>
        private void SetActivationPoints(float activate_0_to_1)
        {
            activate_0_to_1 = GeneralMathsHelpers.Clamp0To1(activate_0_to_1);

            activateValueLeftFoot = activate_0_to_1 * MathHelper.TwoPi;
            activateValueRightFoot = activateValueLeftFoot + MathHelper.Pi;

            if (activateValueRightFoot > MathHelper.TwoPi)
            {
                activateValueRightFoot -= MathHelper.TwoPi;
            }
        }

        /// <summary>
        /// Takes both angles directly, with no clamping or wrapping.
        /// </summary>
        public DelaFootstepActivate(float activate_left_foot, float activate_right_foot)
        {
            activateValueLeftFoot = activate_left_foot;
            activateValueRightFoot = activate_right_foot;

            checkingForLeftFootNow = true;
        }

        public bool ShouldMakeFootstepSound(float t)
        {
            if ( checkingForLeftFootNow == true )
            {
                if ( InRange(t,activateValueLeftFoot ) == true )
                {
                    checkingForLeftFootNow = false;
                    return true;
                }
            }
            else
            {
                if (InRange(t, activateValueRightFoot) == true)
                {
                    checkingForLeftFootNow = true;
                    return true;
                }
            }
            
            return false;
        }

        private bool InRange(float a, float b)
        {
            float tolerance = 0.2f;
            // Strict comparison with no wrap at 2π: a target of 0.1 matches only phases in (−0.1,
            // 0.3).
            return ((a < b + tolerance) && (a > b - tolerance));
        }
    }
}

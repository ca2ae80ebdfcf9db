/*
 * Picks one sprite frame index for a character each update from how far it moved, which weapon it
 * holds, whether an arm is thrust out, whether it hangs from the helicopter and whether it is
 * dying. SetDistanceMovedLastFrame, SetCurrentWeaponWeAreHolding and
 * SetIsCurrentlyHangingFromHelicopter store state, Update advances the stride cycle and counters
 * and recomputes the frame, and GetAnimFrame reads the result. The frames lie in blocks: 0-9
 * standing, 10-109 walking, 110-129 running, 130-134 hanging, and from 135 upward dying, which
 * overrides all the others. Punches and grenade throws share one short counter that marks the arm
 * as out.
 */
using System;
using System.Linq;

using LanmeLin;

namespace ZombieDeathQuota
{
    public class DudeAnim
    {
        /// <summary>
        /// Returns 0 for any name.
        /// </summary>
        public int GetAnimFrame(DudeAnimName anim_name)
        {
            return 0;
        }
    }

    public class DudeAnimate
    {
        /// <summary>
        /// Movement per frame at or below this counts as standing still, both for the cycle reset
        /// and for the stance flag.
        /// </summary>
        const float StanceThreshold = 0.01f;

        // cycle goes from 0 - 1 - 0 - 1 - 0 - 1..  then back to 0 then starts over again...
        float cycleWalkAndRun;
        /// <summary>
        /// Absolute distance from the last SetDistanceMovedLastFrame call; it drives both the
        /// stride cycle speed and the stance checks.
        /// </summary>
        float travelDistanceLastframe;

        int iCurrentAnimFrame;
        WeaponNames weaponWeAreHolding;

        bool isInStance;
        bool isWalking;
        bool isRunning;
        bool isHangingFromHeli;


        CounterStopAtEnd deathAnim;
        CounterStopAtEnd punchAnim;

        public DudeAnimate()
        {
            Reset();
        }

        public void Reset()
        {
            this.cycleWalkAndRun = 0;
            this.travelDistanceLastframe = 0;
            this.iCurrentAnimFrame = 0;
            this.weaponWeAreHolding = WeaponNames.Pistol;

            this.isInStance = false;
            this.isWalking = false;
            this.isRunning = false;
            this.isHangingFromHeli = false;

            // The death counter is rebuilt on each Reset, so a reset character can die again.
            this.deathAnim = new CounterStopAtEnd(34); // index starting at 0

        }

        public int GetAnimFrame()
        {
            // Death frames take priority over every other pose once the death counter has started,
            // even after it stops at its end.
            if (IsDeathAnimPlaying())
            {
                return GetDeathAnimFrame();
            }
            return iCurrentAnimFrame;
        }

        private int GetConvertCycleToFrames()
        {

            // Maps the 0..1 cycle to whole frame offsets 0..10. Example: a cycle of 0.47 gives 4;
            // a cycle of exactly 1.0, which the wrap allows, gives 10.
            int val = (int)(cycleWalkAndRun * 10);

            if (val < 0)
            {
                val = 0;
            }

            if (val > 10)
            {
                val = 10;
            }

            return val;
        }

        public DudeAnimName GetAnimName()
        {
            return DudeAnimName.Walk;
        }

        public void Update()
        {
            // The cycle must be advanced before the frame is chosen, because the walk and run
            // frames are read from it.
            CalculateWalkRunCyclePosition();
            CalculateCurrentFrame();


            
            // Counters step after the frame is chosen, so a punch started this frame first shows
            // as arm out on this update, and the counter only advances afterwards.
            this.deathAnim.Update();
            this.punchAnim.Update_ResetAtEnd();
        }

        private void CalculateWalkRunCyclePosition()
        {
            // Standing still snaps the cycle back to the start, so each new walk begins on the
            // first stride frame.
            if (this.travelDistanceLastframe < StanceThreshold)
            {
                this.cycleWalkAndRun = 0;
                return;
            }

            // Example: moving 0.3 per frame adds 0.15, so after seven frames the cycle reaches
            // 1.05 and wraps to 0.05.
            this.cycleWalkAndRun += this.travelDistanceLastframe *0.5f;// divide by 2 to have 10 frames per

            if (this.cycleWalkAndRun < 0)
            {
                this.cycleWalkAndRun = 0;
                return;
            }
            
            if (this.cycleWalkAndRun > 1)
            {
                // Subtracting 1 instead of resetting to 0 keeps the overshoot, so the stride phase
                // stays smooth.
                this.cycleWalkAndRun--;
            }
        }

        private void CalculateCurrentFrame()
        {
            // Hanging is checked before stance so a character on the helicopter shows the hanging
            // frame whatever its movement.
            if (this.isHangingFromHeli)
            {
                CalculateCurrentFrame_HangingFromHeli();
                return;
            }

            if (this.isInStance)
            {
                CalculateCurrentFrame_Stance();
                return;
            }

            // hmm no specific run states at the moment! weird
            CalculateCurrentFrame_WalkRun();
        }

        private void CalculateCurrentFrame_HangingFromHeli()
        {
            if (this.weaponWeAreHolding == WeaponNames.Pistol)
            {
                // Hanging frames 130 to 134 run one per weapon in the same order as the other
                // blocks; a weapon outside these five leaves the previous frame in place.
                this.iCurrentAnimFrame = 130;
                return;
            }

            if (this.weaponWeAreHolding == WeaponNames.Shotgun)
            {
                this.iCurrentAnimFrame = 131;
                return;
            }

            if (this.weaponWeAreHolding == WeaponNames.Rifle)
            {
                this.iCurrentAnimFrame = 132;
                return;
            }

            if (this.weaponWeAreHolding == WeaponNames.MachineGun)
            {
                this.iCurrentAnimFrame = 133;
                return;
            }

            if (this.weaponWeAreHolding == WeaponNames.FlameThrower)
            {
                this.iCurrentAnimFrame = 134;
                return;
            }
        }

        /// <summary>
        /// Frames 0-9 pair up by weapon: the even frame has the arm down and the odd frame the arm
        /// out, so pistol uses 0 and 1 and flamethrower uses 8 and 9.
        /// </summary>
        private void CalculateCurrentFrame_Stance()
        {
            // 2 for each weapon

            if(!IsArmOut())
            {

            if (this.weaponWeAreHolding == WeaponNames.Pistol)
            {
                this.iCurrentAnimFrame = 0;
                return;
            }

            if (this.weaponWeAreHolding == WeaponNames.Shotgun)
            {
                this.iCurrentAnimFrame = 2;
                return;
            }

            if (this.weaponWeAreHolding == WeaponNames.Rifle)
            {
                this.iCurrentAnimFrame = 4;
                return;
            }

            if (this.weaponWeAreHolding == WeaponNames.MachineGun)
            {
                this.iCurrentAnimFrame = 6;
                return;
            }

            if (this.weaponWeAreHolding == WeaponNames.FlameThrower)
            {
                this.iCurrentAnimFrame = 8;
                return;
            }
            }
            else
            {
                if (this.weaponWeAreHolding == WeaponNames.Pistol)
                {
                    this.iCurrentAnimFrame = 1;
                    return;
                }

                if (this.weaponWeAreHolding == WeaponNames.Shotgun)
                {
                    this.iCurrentAnimFrame = 3;
                    return;
                }

                if (this.weaponWeAreHolding == WeaponNames.Rifle)
                {
                    this.iCurrentAnimFrame = 5;
                    return;
                }

                if (this.weaponWeAreHolding == WeaponNames.MachineGun)
                {
                    this.iCurrentAnimFrame = 7;
                    return;
                }

                if (this.weaponWeAreHolding == WeaponNames.FlameThrower)
                {
                    this.iCurrentAnimFrame = 9;
                    return;
                }
            }
        }

        private void CalculateCurrentFrame_WalkRun()
        {
            // start at 10
            // each weapon is 10 + (10 * weapon)

            this.iCurrentAnimFrame = GetConvertCycleToFrames();

            // Walk frames are 10 times the weapon's place plus the cycle offset, and arm out adds
            // 50. Example: shotgun at offset 4 gives 24, or 74 with the arm out.
            if (this.isWalking)
            {
                if (this.weaponWeAreHolding == WeaponNames.Pistol)
                {
                    this.iCurrentAnimFrame += 10;
                }
                else if (this.weaponWeAreHolding == WeaponNames.Shotgun)
                {
                    this.iCurrentAnimFrame += 20;
                }
                else if (this.weaponWeAreHolding == WeaponNames.Rifle)
                {
                    this.iCurrentAnimFrame += 30;
                }
                else if (this.weaponWeAreHolding == WeaponNames.MachineGun)
                {
                    this.iCurrentAnimFrame += 40;
                }
                else if (this.weaponWeAreHolding == WeaponNames.FlameThrower)
                {
                    this.iCurrentAnimFrame += 50;
                }

                if (IsArmOut())
                {
                    this.iCurrentAnimFrame += 50;
                }
            }
            else // is running
            {
                // Running ignores the weapon: frames 110-120, or 120-130 with the arm out.
                this.iCurrentAnimFrame += 110;

                if (IsArmOut())
                {
                    this.iCurrentAnimFrame += 10;
                }
            }

        }

        public void SetDistanceMovedLastFrame(float travel_moved_last_frame, bool is_run_toggle_on)
        {
            // Direction is dropped, so moving backward animates the same as moving forward.
            travel_moved_last_frame = Math.Abs(travel_moved_last_frame);

            this.travelDistanceLastframe = travel_moved_last_frame;

            if (travel_moved_last_frame <= StanceThreshold)
            {
                this.isInStance = true;
                this.isWalking = false;
                this.isRunning = false;
            }
            else
            {
                this.isInStance = false;
                this.isWalking = true;
                this.isRunning = false;
            }

            // Running needs both the toggle and more than 0.1 movement; between 0.01 and 0.1 with
            // the toggle on the character still walks.
            if (is_run_toggle_on && travel_moved_last_frame > 0.1f)
            {
                this.isInStance = false;
                this.isWalking = false;
                this.isRunning = true;
            }
        }

        public void SetCurrentWeaponWeAreHolding(WeaponNames weapon_name)
        {
            this.weaponWeAreHolding = weapon_name;
        }

        public void SetIsCurrentlyHangingFromHelicopter(bool is_hanging_from_heli)
        {
            this.isHangingFromHeli = is_hanging_from_heli;
        }

        public void StartDeathAnimation()
        {
            // A running or finished death animation is left alone, so repeated calls while health
            // stays at zero do not restart it.
            if (this.deathAnim.IsCounting)
            {
                return;
            }

            if (this.deathAnim.IsAtEnd)
            {
                return; // only start once...
                // have to stop death anim for it to restart
            }

            // Reset before Start so the death counter always begins from its first value.
            this.deathAnim.Reset();
            this.deathAnim.Start();
        }

        private bool IsDeathAnimPlaying()
        {
            return this.deathAnim.IsCounting || this.deathAnim.IsAtEnd;
        }

        private int GetDeathAnimFrame()
        {
            // Halving the counter shows each death frame for two updates. Example: a counter of 20
            // gives frame 145.
            return (this.deathAnim.GetCounterValue() / 2) + 135; // to given the 60 fps overwork frames a bit less work
        }

        public void StopDeathAnimation()
        {
            // After this reset IsDeathAnimPlaying is false again, which also lets
            // StartDeathAnimation run again.
            this.deathAnim.Reset();
        }

        // punch... 

        public void StartPunch()
        {
            // A new punch is ignored while one is still counting, so holding the button does not
            // extend the arm-out time.
            if (this.punchAnim.IsCounting)
            {
                return;
            }

            // Re-initialised on every punch with a length of 3, so the arm stays out for that
            // short count.
            this.punchAnim.Initialise(3);
            this.punchAnim.Start();
        }

        public bool IsArmOut()
        {
            // The arm counts as out only while the punch counter is running; Update_ResetAtEnd
            // clears it when it reaches its end.
            return this.punchAnim.IsCounting;
        }

        public void StartGrenadeThrow()
        {
            StartPunch(); // just thrusts one arm out, same as punching...
        }

        // horrible hack - I could not see where the death animation was being reset at the last second of the last frame
        // of death anim...
        public void CheckForDeath(int health)
        {
            // Called with the current health so the death animation starts as soon as health is
            // zero or below.
            if (health <= 0)
            {
                StartDeathAnimation();
            }
        }
    }
}

/*
 * Holds each player's extra state for online matches: health, death and respawn, stocks of
 * bullets, x-rays, boosts and shields that refill on frame counters, a jump count, jetpack
 * forward-boost and hover timers, and pause-menu options. Update is meant to run once per frame
 * with the owning Dela. In order, it refills stock, checks for respawn, refills and counts down
 * the shield, and counts frames alive. ClearPolledSwitchesForThisFrame wipes the one-frame flags
 * (firing, hurt, opponent hit) that other code sets and reads within a frame. Pause-menu input
 * changes sensitivity and up-is-up, then copies them into PlayerOptionsByIndex under the
 * character's joypad index.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using LanmeLin;
using Microsoft.Xna.Framework.Graphics;
using GameStateManagement;

namespace ZombieDeathQuota
{
    public class DellaOnlineExtra
    {
        /// <summary>
        /// Counts hits taken since the last ClearPolledSwitchesForThisFrame; both damage methods
        /// increase it.
        /// </summary>
        public int debug_Hurt = 0;

        /// <summary>
        /// playerHealth is kept between 0 and this value; GetHealth divides by 100 to give a 0 to 1
        /// fraction.
        /// </summary>
        public const int MAX_HEALTH = 100;

        bool isOnMap;
        bool isFiring;
        /// <summary>
        /// Set by the damage methods, read through WereWeHitThisFrame, and cleared each frame.
        /// </summary>
        bool isHurtThisFrame;
        int numOpponentsShot;
        int hitOpponent1, hitOpponent2;
        bool haveShotAnotherPlayerThisFrame;
        /// <summary>
        /// Frames alive since spawn or respawn; while this is under 150 the player cannot be hurt.
        /// </summary>
        int numberFramesOnCurrentLife;

        public int numBulletsLeft;
        /// <summary>
        /// The bullet counter advances every frame, while the x-ray, boost and shield counters
        /// advance only while their stock is below its maximum.
        /// </summary>
        int bulletReplenishmentCounter;
        public int MaxNumBullets;


        public int numXRaysLeft;
        int xrayReplenishmentCounter;
        /// <summary>
        /// Frames of x-ray vision left; set to 180 on use.
        /// </summary>
        int xrayActiveCountdown;
        public int MaxNumXRays;

        public int numBoostsLeft;
        int boostReplenishmentCounter;
        public int MaxNumBoosts;

        public int numShieldsLeft;
        int shieldReplenishmentCounter;
        public int MaxNumShields;
        /// <summary>
        /// Frames of shield left; set to 60 on use.
        /// </summary>
        public int shieldActiveCoundown;

        public int playerHealth;
        /// <summary>
        /// Zero while alive; counts dead frames and triggers a respawn once it passes 240.
        /// </summary>
        int respawnCounter;
        int numDeaths;

        /// <summary>
        /// Jumps since the count was last reset; AmIAbleToJumpNow_V2 allows at most 2, and respawn,
        /// a new level and a forward boost all reset the count to 0.
        /// </summary>
        public int numJumpsPerformed;

        //forward boost 
        public bool hoverModeActive;
        /// <summary>
        /// Set back to 0 when UpdateHoverCounter sees ground contact or when a forward boost
        /// starts.
        /// </summary>
        public int hoverActivatedNumberOfTimesSinceGrounded;

        public bool forwardBoostActive;
        public int boostFramesRemaining;
        public int hoverFramesRemaining;
        public int boostFramesTouchingGroundAfterLaunch;
        const int MaxForwardBoostFrames = 105; //the number of frames dela is moved foward by the boost
        const int MaxHoverFrames = 47; //the number of frames before the hover expires when boost is being used


        public bool omp_Paused;
        public bool UpIsUp;
        public JoypadSensitivity Sensitivity;
        public bool RumbleOn;
        /// <summary>
        /// Pause-menu row from 0 to 3: row 0 resumes, row 1 changes sensitivity, row 2 toggles
        /// up-is-up, and row 3 exits after a second A press.
        /// </summary>
        public int iMenuItem;
        /// <summary>
        /// Becomes true after the first A press on row 3; a second A press then leaves for the main
        /// menu.
        /// </summary>
        public bool iMenuItemExitPressed_NeedConfirmNow;

        public bool scoreMenuButtonDown;




        /// <summary>
        /// The maxima must be set before Clear runs, because Clear fills every stock from them.
        /// </summary>
        public DellaOnlineExtra()
        {
            UpIsUp = true;
            Sensitivity = JoypadSensitivity.Medium;
            RumbleOn = false;

            //FOR TESTING
            MaxNumBullets = 5;
            MaxNumXRays = 2;
            MaxNumBoosts = 3;
            MaxNumShields = 2;

            Clear();
        }

        public void ResetForNewLevel()
        {
            Clear();
        }

        /// <summary>
        /// Restores the start-of-level state, including numDeaths and the pause-menu state.
        /// ResetJustForRespawn leaves those alone.
        /// </summary>
        private void Clear()
        {
            isOnMap = true;
            isFiring = false;
            isHurtThisFrame = false;
            numOpponentsShot = 0;
            hitOpponent1 = 0;
            hitOpponent2 = 0;
            haveShotAnotherPlayerThisFrame = false;
            numberFramesOnCurrentLife = 0;

            numBulletsLeft = MaxNumBullets;
            bulletReplenishmentCounter = 0;
            numJumpsPerformed = 0;

            numXRaysLeft = MaxNumXRays;
            xrayReplenishmentCounter = 0;
            xrayActiveCountdown = 0;

            numBoostsLeft = MaxNumBoosts;
            boostReplenishmentCounter = 0;

            numShieldsLeft = MaxNumShields;
            shieldReplenishmentCounter = 0;
            shieldActiveCoundown = 0;

            playerHealth = MAX_HEALTH;
            respawnCounter = 0;
            numDeaths = 0;

            hoverModeActive = false;
            hoverActivatedNumberOfTimesSinceGrounded = 0;

            forwardBoostActive = false;
            boostFramesRemaining = 0;
            hoverFramesRemaining = 0;
            boostFramesTouchingGroundAfterLaunch = 0;

            omp_Paused = false;
            iMenuItem = 0;
            iMenuItemExitPressed_NeedConfirmNow = false;

            scoreMenuButtonDown = false;

        }

        /// <summary>
        /// since we can use playerIndex, we no longer need this function! :D
        /// </summary>
        private void Debug_HurtFalse()
        {

        }

        /// <summary>
        /// Meant to run once per frame before new events are logged, so a hit or shot logged
        /// afterwards stays visible until the next call.
        /// </summary>
        public void ClearPolledSwitchesForThisFrame()
        {
            debug_Hurt = 0;

            isFiring = false;
            isHurtThisFrame = false;
            numOpponentsShot = 0;
            hitOpponent1 = 0;
            hitOpponent2 = 0;
            haveShotAnotherPlayerThisFrame = false;
        }

        /// <summary>
        /// Does the same resets as Clear but keeps numDeaths, the pause flag, the menu cursor, the
        /// confirmation flag and scoreMenuButtonDown, so a death does not close an open menu or
        /// lose the death tally.
        /// </summary>
        private void ResetJustForRespawn()
        {
            isOnMap = true;
            isFiring = false;
            isHurtThisFrame = false;
            numOpponentsShot = 0;
            hitOpponent1 = 0;
            hitOpponent2 = 0;
            haveShotAnotherPlayerThisFrame = false;
            numberFramesOnCurrentLife = 0;
            numBulletsLeft = MaxNumBullets;
            bulletReplenishmentCounter = 0;
            numJumpsPerformed = 0;

            numXRaysLeft = MaxNumXRays;
            xrayReplenishmentCounter = 0;
            xrayActiveCountdown = 0;

            numBoostsLeft = MaxNumBoosts;
            boostReplenishmentCounter = 0;

            numShieldsLeft = MaxNumShields;
            shieldReplenishmentCounter = 0;
            shieldActiveCoundown = 0;
            playerHealth = MAX_HEALTH;
            respawnCounter = 0;

            hoverModeActive = false;
            hoverActivatedNumberOfTimesSinceGrounded = 0;

            forwardBoostActive = false;
            boostFramesRemaining = 0;
            hoverFramesRemaining = 0;
            boostFramesTouchingGroundAfterLaunch = 0;
        }

        public void FireWeapon()
        {
            isFiring = true;
        }

        public bool IsFiringWeapon()
        {
            return isFiring;
        }

        public bool IsInvincible()
        {
            // True during the first 150 frames of each life, and at any other time while the
            // shield countdown is running.
            bool shield_active = IsShieldActive();
            if (numberFramesOnCurrentLife < 150)
            {
                return true;
            }

            return shield_active;
        }

        public void TogglePaused()
        {
            omp_Paused = !omp_Paused;

            // Unpausing while an exit confirmation is pending cancels it and moves the cursor back
            // to row 0.
            if (iMenuItemExitPressed_NeedConfirmNow)
            {
                iMenuItem = 0;
                iMenuItemExitPressed_NeedConfirmNow = false;
            }
        }

        public bool IsPaused()
        {
            return omp_Paused;
        }

        internal void PauseMenu_ReceiveJoypadMenuInput(GameStateManagement.InputState inputState, Dela players_character) // ##SPLITS To avoid no override of multiple players this is now a separate call
        {
            // Each call handles one action at most, in priority order: down, up, left, right, then
            // B, then A.
            if (inputState == null)
            {
                return;
            }

            bool debugmenumode = true;

            // The exit confirmation only holds while the cursor is on row 3.
            if (iMenuItem != 3)
            {
                iMenuItemExitPressed_NeedConfirmNow = false;
            }

            if ((inputState.Player_IsButtonPressed_LessSensitiveAnalogue(Buttons.DPadDown)) || (inputState.Player_IsButtonPressed_LessSensitiveAnalogue(Buttons.LeftThumbstickDown)))
            {
                // A pending exit confirmation locks the cursor, so the only ways out are A to exit
                // or B to close the menu.
                if (!iMenuItemExitPressed_NeedConfirmNow)
                {
                    iMenuItem = iMenuItem + 1;

                    int iMenu_Options_Max;

                    // debugmenumode is true here, so the lowest row is 3 and the exit row can be
                    // reached.
                    if (debugmenumode)
                    {
                        iMenu_Options_Max = 3;
                    }
                    else
                    {
                        iMenu_Options_Max = 2;
                    }

                    // The cursor stops at the last row without wrapping, and the move sound plays
                    // only when the cursor actually moved.
                    if (iMenuItem > iMenu_Options_Max)
                    {
                        iMenuItem = iMenu_Options_Max;
                    }
                    else
                    {
                        AudioManager.PlaySound_UIMove();
                    }
                }
            }
            else if ((inputState.Player_IsButtonPressed_LessSensitiveAnalogue(Buttons.DPadUp)) || (inputState.Player_IsButtonPressed_LessSensitiveAnalogue(Buttons.LeftThumbstickUp)))
            {
                if (!iMenuItemExitPressed_NeedConfirmNow)
                {
                    iMenuItem = iMenuItem - 1;
                    if (iMenuItem < 0)
                    {
                        iMenuItem = 0;
                    }
                    else
                    {
                        AudioManager.PlaySound_UIMove();
                    }
                }
            }
            else if ((inputState.Player_IsButtonPressed_LessSensitiveAnalogue(Buttons.DPadLeft)) || (inputState.Player_IsButtonPressed_LessSensitiveAnalogue(Buttons.LeftThumbstickLeft)))
            {
                // On row 2, left and right both toggle up-is-up, since it has only two states.
                if (iMenuItem == 1)
                {
                    PauseMenu_DecreaseSensitivity(players_character);
                }
                else if (iMenuItem == 2)
                {
                    PauseMenu_ToggleUpIsUp(players_character);
                }
            }
            else if ((inputState.Player_IsButtonPressed_LessSensitiveAnalogue(Buttons.DPadRight)) || (inputState.Player_IsButtonPressed_LessSensitiveAnalogue(Buttons.LeftThumbstickRight)))
            {
                if (iMenuItem == 1)
                {
                    PauseMenu_IncreaseSensitivity(players_character);
                }
                else if (iMenuItem == 2)
                {
                    PauseMenu_ToggleUpIsUp(players_character);
                }
            }
            else
            {

                if (inputState.Player_IsButtonPressed(Buttons.B))
                {
                    // Both branches close the menu with B; the pending-confirmation branch also
                    // moves the cursor back to row 0.
                    if (!iMenuItemExitPressed_NeedConfirmNow)
                    {
                        TogglePaused();
                        AudioManager.PlaySound_UIBack();
                        iMenuItemExitPressed_NeedConfirmNow = false;
                    }
                    else
                    {
                        TogglePaused();
                        AudioManager.PlaySound_UIBack();
                        iMenuItem = 0;
                        iMenuItemExitPressed_NeedConfirmNow = false;
                    }
                }
                else if (inputState.Player_IsButtonPressed(Buttons.A))
                {
                    // Only rows 0 and 3 react to A; rows 1 and 2 are changed with left and right.
                    if ((iMenuItem == 0) || (iMenuItem == 3))//user only has two options this way :)
                    {
                        if (iMenuItem == 0)
                        {
                            TogglePaused();
                            AudioManager.PlaySound_UIAccept();
                        }

                        if (iMenuItem == 3)
                        {
                            AudioManager.PlaySound_UIAccept();

                            // The first A on row 3 only arms the confirmation; the second
                            // unpauses, clears the menu state and leaves for the main menu.
                            if (iMenuItemExitPressed_NeedConfirmNow)
                            {
                                iMenuItem = 0;
                                iMenuItemExitPressed_NeedConfirmNow = false;
                                this.omp_Paused = false;

                                ScreenManager.CloseEverything_GoTo_MainMenu();
                            }
                            else
                            {
                                iMenuItemExitPressed_NeedConfirmNow = true;
                            }
                        }
                    }
                }
            }
        }


        internal void PauseMenu_ToggleUpIsUp(Dela players_character)
        {
            UpIsUp = !UpIsUp;
            AudioManager.PlaySound_UIMoveSlider();
            Hack_SetPlayerOptions_DuplicatingSettingsHorrible(players_character);
        }

        internal void PauseMenu_IncreaseSensitivity(Dela players_character)
        {
            // Sensitivity moves one enum step and stops at VeryHigh; the options are copied to the
            // character even when nothing changed.
            if (Sensitivity != JoypadSensitivity.VeryHigh)
            {
                Sensitivity = Sensitivity + 1;
                AudioManager.PlaySound_UIMoveSlider();
            }
            Hack_SetPlayerOptions_DuplicatingSettingsHorrible(players_character);
        }

        internal void PauseMenu_DecreaseSensitivity(Dela players_character)
        {
            // Moves one enum step down and stops at VeryLow, with the slider sound only on a real
            // change.
            if (Sensitivity != JoypadSensitivity.VeryLow)
            {
                Sensitivity = Sensitivity - 1;
                AudioManager.PlaySound_UIMoveSlider();
            }
            Hack_SetPlayerOptions_DuplicatingSettingsHorrible(players_character);
        }

        /// <summary>
        /// Copies this object's UpIsUp and Sensitivity into PlayerOptionsByIndex under the
        /// character's joypad index; with a null character, the local values change but nothing is
        /// copied.
        /// </summary>
        internal void Hack_SetPlayerOptions_DuplicatingSettingsHorrible(Dela players_character)
        {
            if (players_character == null)
            {
                return;
            }

            PlayerIndex p = (PlayerIndex)players_character.GetThisPlayersJoypadIndex();
            PlayerOptionsByIndex.SetUpisUp(p, UpIsUp);
            PlayerOptionsByIndex.SetSensitivity(p, Sensitivity);
        }


        /// <summary>
        /// The respawn check runs before the frames-alive count, so on the frame of a respawn the
        /// count goes from 0 to 1.
        /// </summary>
        public void Update(Dela parentDela)
        {
            UpdateBulletReplenishment();
            UpdateXRayReplenishment();
            UpdateBoostReplenishment();
            UpdateRespawnCounter(parentDela);
            UpdateShieldReplenishment();
            UpdateShield();

            if (IsAlive())
            {
                numberFramesOnCurrentLife++;
            }
        }

        /// <summary>
        /// Example: on the first dead frame the counter is 0, so numDeaths goes up once and the
        /// counter becomes 1; on the 241st dead frame the counter reaches 241, passes 240, and
        /// Respawn runs.
        /// </summary>
        private void UpdateRespawnCounter(Dela parentDela)
        {
            if (!IsAlive())
            {
                if (respawnCounter == 0)
                {
                    numDeaths++;
                }

                respawnCounter++;

                if (respawnCounter > 240)
                {
                    Respawn(parentDela);
                }
            }
        }

        private void Respawn(Dela parentDela)
        {
            // Local state is reset first, then the Dela's own online state, then the character is
            // moved to a random spawn point from the online world.
            ResetJustForRespawn();

            parentDela.RespawnResetOnlineWorld();
            parentDela.SetPosition_OnlineVersion(World.onlineWorld.GetSpawnPoint_Random());
        }

        /// <summary>
        /// Every 12th frame adds one bullet, capped at MaxNumBullets; with a maximum of 5, an empty
        /// magazine is full again after 60 frames.
        /// </summary>
        private void UpdateBulletReplenishment()
        {
            bulletReplenishmentCounter++;
            if (bulletReplenishmentCounter > 11)
            {
                bulletReplenishmentCounter = 0;

                numBulletsLeft++;

                if (numBulletsLeft > MaxNumBullets)
                {
                    numBulletsLeft = MaxNumBullets;
                }
            }
        }

        /// <summary>
        /// The x-ray countdown runs first. Then, while stock is below the maximum, the counter
        /// advances each frame and adds one x-ray once it has passed 450, playing a sound. The
        /// counter is not reset when an x-ray is spent, so it keeps its progress between uses.
        /// </summary>
        private void UpdateXRayReplenishment() //ALSO DOES THE ACTIVE PART OF xray vision!
        {
            //xray vision timer
            if (xrayActiveCountdown > 0)
            {
                xrayActiveCountdown--;
            }

            if (numXRaysLeft < MaxNumXRays)
            {
                if (xrayReplenishmentCounter > 450)
                {
                    xrayReplenishmentCounter = 0;

                    numXRaysLeft++;

                    if (numXRaysLeft > MaxNumXRays)
                    {
                        numXRaysLeft = MaxNumXRays;
                    }
                    else
                    {
                        AudioManager.PlaySound(SoundNames.FishTeeth);
                    }
                }

                xrayReplenishmentCounter++;
            }

        }

        /// <summary>
        /// Uses the same refill pattern as x-ray with a threshold of 600 frames; spending a boost
        /// does not reset the counter.
        /// </summary>
        private void UpdateBoostReplenishment()
        {
            if (numBoostsLeft < MaxNumBoosts)
            {
                if (boostReplenishmentCounter > 600)
                {
                    boostReplenishmentCounter = 0;

                    numBoostsLeft++;

                    if (numBoostsLeft > MaxNumBoosts)
                    {
                        numBoostsLeft = MaxNumBoosts;
                    }
                    else
                    {
                        AudioManager.PlaySound(SoundNames.EmptyCartridge);
                    }
                }

                boostReplenishmentCounter++;
            }

        }

        private int GetNumShieldDurationFrames()
        {
            return 60;
        }

        /// <summary>
        /// x comes from the remaining shield frames, mapped against a 0 to 5 frame range. At x = 0
        /// the colour is dark blue at alpha 0.1, and at x = 1 it is light blue at alpha 0.4.
        /// </summary>
        public Vector4 GetShieldColour()
        {
            int num_frames = GetNumShieldDurationFrames();
            float fade_frames = 5;
            float x = GeneralMathsHelpers.MapToBetween0And1(0, fade_frames, shieldActiveCoundown);

            Vector4 bas = Color.DarkBlue.ToVector4();
            bas.W = 0.1f;
            return Vector4.Lerp(bas, new Vector4(Color.LightBlue.ToVector3(), 0.4f), x);
        }

        public float GetShieldColourAlphaForFadeOut()
        {
            float fade_frames = 5;
            float x = GeneralMathsHelpers.MapToBetween0And1(0, fade_frames, shieldActiveCoundown);
            return MathHelper.Lerp(0.1f, 0.4f, x);
        }

        public bool UseShield()
        {
            // Refused while more than 50 frames remain, which is the first 10 frames after
            // activation. Later presses spend another charge and restart the full 60-frame
            // countdown.
            if (shieldActiveCoundown > GetNumShieldDurationFrames() - 10)
            {
                return false;
            }

            if (numShieldsLeft > 0)
            {
                numShieldsLeft--;

                // Resetting the refill counter means a spent shield waits a full refill period
                // again.
                shieldReplenishmentCounter = 0;

                shieldActiveCoundown = GetNumShieldDurationFrames();

                AudioManager.PlaySound(SoundNames.ForceField);

                return true;
            }

            return false;

        }

        public void UpdateShield()
        {
            if (shieldActiveCoundown > 0)
            {
                shieldActiveCoundown--;
            }
        }

        public bool IsShieldActive()
        {
            return (shieldActiveCoundown > 0);
        }

        /// <summary>
        /// returns between 0 and 60ish (num frames since the shield was activated)
        /// </summary>
        /// <returns>int</returns>
        public int GetTimeSinceShieldActivated()
        {
            int max_frames = GetNumShieldDurationFrames();
            // Example: with 45 frames left, this returns 60 - 45 = 15; when the countdown is 0 it
            // returns 60.
            int t = max_frames - shieldActiveCoundown;
            if (t < 0)
            {
                t = 0;
            }
            return t;
        }

        private void UpdateShieldReplenishment()
        {

            // Refills silently, one shield each time the counter passes 450, and only while below
            // the maximum.
            if (numShieldsLeft < MaxNumShields)
            {
                if (shieldReplenishmentCounter > 450)
                {
                    shieldReplenishmentCounter = 0;

                    numShieldsLeft++;

                    if (numShieldsLeft > MaxNumShields)
                    {
                        numShieldsLeft = MaxNumShields;
                    }
                }

                shieldReplenishmentCounter++;
            }

        }

        public float GetHealth()
        {
            // Example: a health of 68 gives 0.68.
            return playerHealth / 100.0f;
        }

        public int GetNumberOfBoostsLeft()
        {
            return numBoostsLeft;
        }

        public int GetNumberOfXRaysLeft()
        {
            return numXRaysLeft;
        }

        public bool HaveBulletsLeft()
        {
            return numBulletsLeft > 0;
        }

        public void UseBullet()
        {
            numBulletsLeft--;

            // Clamped at 0, so extra calls with an empty magazine cannot make the count negative.
            if (numBulletsLeft < 0)
            {
                numBulletsLeft = 0;
            }
        }

        public bool AmIAbleToJumpNow_V2(int last_on_ground_frames_ago, bool pressing_jump_button)
        {
            // Ground contact counts if it was less than 10 frames ago.
            bool is_touching_ground = last_on_ground_frames_ago < 10;

            // Up to two jumps are allowed until something resets numJumpsPerformed; the count
            // rises only when the button is pressed and the jump is granted.
            bool able_to_jump = numJumpsPerformed < 2;

            if (numJumpsPerformed == 0)
            {
                if (is_touching_ground)
                {
                    able_to_jump = true;
                }
            }

            if (able_to_jump)
            {
                if (pressing_jump_button)
                {
                    numJumpsPerformed++;
                    return true;

                }
            }
            return false;
        }

        public void PerformXRayVision()
        {
            // Cannot be used again while active; using it spends one x-ray and starts 180 frames
            // of vision.
            if (!(IsXRayVisionActive()))
            {
                if (numXRaysLeft > 0)
                {
                    xrayActiveCountdown = 180;
                    numXRaysLeft--;
                    AudioManager.PlaySound(SoundNames.SlowMoOut);
                }
            }
        }

        public bool IsXRayVisionActive()
        {
            return xrayActiveCountdown > 0;
        }

        public bool PerformForwardBoost()
        {
            // Refused while a boost is running. Otherwise it spends one boost, starts the
            // 105-frame boost, clears the hover count and resets the jump count.
            if (forwardBoostActive)
            {
                return false;
            }

            if (numBoostsLeft > 0)
            {
                numBoostsLeft--;

                forwardBoostActive = true;
                boostFramesRemaining = MaxForwardBoostFrames;

                hoverActivatedNumberOfTimesSinceGrounded = 0;

                boostFramesTouchingGroundAfterLaunch = 0;

                //allow another jump while being boosted:
                numJumpsPerformed = 0;
                return true;
            }

            return false;
        }

        /// <summary>
        /// only works while boosting forward
        /// </summary>
        public void StopForwardBoost()
        {
            if (!(forwardBoostActive))
            {
                return;
            }
            boostFramesRemaining = 0;
            forwardBoostActive = false;
            boostFramesTouchingGroundAfterLaunch = 0;
        }

        /// <summary>
        /// also works while boosting forward because the game does (current two buttons)
        /// </summary>
        /// <returns></returns>
        public bool PerformBoostHover()
        {

            // Refused only while a hover is already running; it costs no boost charge and cancels
            // any forward boost.
            if (hoverModeActive)
            {
                return false;
            }

            hoverModeActive = true;
            hoverActivatedNumberOfTimesSinceGrounded++;

            hoverFramesRemaining = MaxHoverFrames;

            boostFramesRemaining = 0;
            forwardBoostActive = false;

            AudioManager.PlaySound(SoundNames.JetBoost);

            return true;

        }

        public void StopHover()
        {
            hoverModeActive = false;
        }

        /// <summary>
        /// The boost stays active for 106 updates after it starts: the counter goes from 105 to 0
        /// over 105 updates, the next update sees 0 and ends the boost, and the counter ends at -1.
        /// </summary>
        public void UpdateForwardBoostCounter(bool is_touching_ground)
        {
            if (forwardBoostActive)
            {
                if (boostFramesRemaining <= 0)
                {
                    forwardBoostActive = false;
                }

                boostFramesRemaining--;

                if (is_touching_ground)
                {
                    boostFramesTouchingGroundAfterLaunch++;
                }
            }
        }

        public void UpdateHoverCounter(bool is_touching_ground)
        {
            // Ends in the same way as the boost, on the update that finds no frames left.
            if (hoverModeActive)
            {
                if (hoverFramesRemaining <= 0)
                {
                    hoverModeActive = false;
                }

                hoverFramesRemaining--;
            }

            // Ground contact clears the hover count whether or not a hover is running.
            if (is_touching_ground)
            {
                hoverActivatedNumberOfTimesSinceGrounded = 0;
            }
        }

        public bool IsUsingJetpackToBoostOrHover()
        {
            return (forwardBoostActive || hoverModeActive);
        }

        //forward boost starts out as a sudden fast forwards move (driven by speed)
        public bool IsForwardBoostActiveAndPastFrame10()
        {
            // True once more than 10 boost frames have passed, that is, once boostFramesRemaining
            // drops below 95.
            if (!forwardBoostActive)
            {
                return false;
            }

            return (MaxForwardBoostFrames - this.boostFramesRemaining) > 10;
        }

        public int GetHoverFrameNumber()
        {
            return (MaxHoverFrames - this.hoverFramesRemaining);
        }

        /// <summary>
        /// returns frame num.
        /// 1-10 are the initial ramp up speed.
        /// </summary>
        /// <returns></returns>
        public int GetForwardBoostFrameNumber()
        {
            return MaxForwardBoostFrames - this.boostFramesRemaining;
        }

        public float GetForwardBoostInitialLiftPhase(int phase_length)
        {
            // Falls from 1 at the start of the boost to 0 at phase_length frames; example: with
            // phase_length 20, frame 5 gives 1 - 0.25 = 0.75.
            int n = GetForwardBoostFrameNumber();
            float x = 1f - GeneralMathsHelpers.Clamp0To1((float)n / phase_length);
            return x;
        }

        public float GetForwardBoostCompletionPercentage()
        {
            if (!forwardBoostActive)
            {
                return 0f;
            }
            // Example: with 63 frames left, (105 - 63) / 105 = 0.4.
            float x = ((float)(MaxForwardBoostFrames - boostFramesRemaining) / (float)(MaxForwardBoostFrames));
            return GeneralMathsHelpers.Clamp0To1(x);
        }

        public void LogMessage_HaveShotAnotherPlayer(byte id)
        {
            // Only the latest target id is kept, so a second hit in the same frame replaces the
            // first.
            haveShotAnotherPlayerThisFrame = true;
            hitOpponent1 = id;
        }

        public bool DidWeHitAnOpponentThisFrame()
        {
            return haveShotAnotherPlayerThisFrame;
        }

        public int DidWeHitAnOpponentThisFrame_PlayersID()
        {
            return hitOpponent1;
        }

        internal void TakeDamage()
        {
            // Invincible players take no damage.
            if (IsInvincible())
            {
                return;
            }

            if (playerHealth > 0)
            {
                // Each shot removes 16, so a player at full health dies on the 7th hit: 6 hits
                // leave 4, and the next takes health to 0. IsAlive then turns false, and Update
                // starts the respawn counter.
                playerHealth -= Damage_Gunshot();
                isHurtThisFrame = true;
                debug_Hurt++;
            }

            if (playerHealth <= 0)
            {
                playerHealth = 0;
            }
        }

        private static int Damage_Gunshot()
        {
            return 16;
        }

        public static float Damage_Gunshot_0_to_1()
        {
            return Damage_Gunshot() / 100f;
        }

        internal void TakeDamage_Piranha()
        {
            if (IsInvincible())
            {
                return;
            }

            if (playerHealth > 0)
            {
                // Piranha damage removes 2 per call, so 50 calls take a player from full health to
                // 0.
                playerHealth -= 2;
                isHurtThisFrame = true;
                debug_Hurt++;
            }

            if (playerHealth <= 0)
            {
                playerHealth = 0;
            }
        }

        public bool IsAlive()
        {
            return playerHealth > 0;
        }

        public bool IsOnMap()
        {
            return isOnMap;
        }

        public bool WereWeHitThisFrame()
        {
            return isHurtThisFrame;
        }

        public bool AreWeDieing()
        {
            // True from the first dead Update until Respawn resets the counter.
            return respawnCounter > 0;
        }

        internal void SetWeJustDiedReceiveKillerID(int character_player_ID)
        {

        }
    }
}

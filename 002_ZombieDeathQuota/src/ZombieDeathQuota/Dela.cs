using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LanmeLin;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using ZDQContentPipelineFiles;
using GameStateManagement;

namespace ZombieDeathQuota
{
    public class Dela
    {
        /// <summary>
        /// Field of view recomputed every frame by Sim_RunBuildUp from the run build-up. Only the
        /// constructor and ResetForNewLevel copy it into fov, which is the value the projection
        /// matrix is built from.
        /// </summary>
        public float fov_just_delas_eyes;
        /// <summary>
        /// Lower clamp for lastFramesFocalDistance, applied in FocalDistance_UpdateForNearbyZombie.
        /// </summary>
        public const float MinStereo3DFocalDistance = 0.5f;
        /// <summary>
        /// Start value and per-frame reset value for the three focal distances. It also acts as the
        /// "no zombie nearby" distance.
        /// </summary>
        public const float MaxStereo3DFocalDistance = 30f;
        /// <summary>
        /// Added to position.Y every frame once the character is on board the helicopter, with all
        /// momentum cleared. At the 75 frames that IsEvacuationTakeoffComplete waits for, that is
        /// 75 × 0.15 = 11.25 units of climb.
        /// </summary>
        public const float HeliEvacAscendSpeed = 0.15f;
        private const int SniperTransitionEndValue = 10;
        /// <summary>
        /// Per-player online state (pause, health, shield, jumps, forward boost, hover). It is also
        /// used by the offline update path, so it must exist before any update runs; the
        /// constructor creates it.
        /// </summary>
        public DellaOnlineExtra onlineExtraInfo;
        /// <summary>
        /// Selects which splitscreen slot this instance serves. It picks the blood haze renderer,
        /// the active ammo list, the joypad index, the session member and which World player
        /// receives the scoreboard flag.
        /// </summary>
        public SplitscreenPlayer playerNameAndView;

#region RenderingState
        /// <summary>
        /// Public rendering outputs written near the end of each update from the simulated state.
        /// Readers see last frame's values until that point.
        /// </summary>
        public Matrix ViewMatrix;
        public Matrix ProjectionMatrix;
        public Vector3 EyePosition;
        public Vector3 EyeDirection;
        /// <summary>
        /// Damage box around the body, rebuilt from position by Update_BoundingVolume. Zombie and
        /// ghost dog attacks test against it, so it lags if position changes after that call in a
        /// frame.
        /// </summary>
        BoundingBox takeDamageHitBox;
#endregion RenderingState

#region Fields
        #region SimulationState

        /// <summary>
        /// Camera orientation with no translation. The head rotation methods rebuild it every frame
        /// from yaw, pitch and roll, so values set through SetDirection or SetRotation last only
        /// until the next update.
        /// </summary>
        private Matrix rotation;
        /// <summary>
        /// Eye (camera) position in world units. The body's feet sit 1.7 below it, as used by
        /// GetPositionForDudes and the collision box offsets.
        /// </summary>
        private Vector3 position;
        /// <summary>
        /// Copied from position at the end of SimulateHeadBobble. The horizontal difference between
        /// the two gives the distance travelled this frame.
        /// </summary>
        private Vector3 positionLastFrame;
        /// <summary>
        /// Head bobble phase in radians. It advances only while on the ground and wraps to 0 once
        /// it reaches 2π.
        /// </summary>
        private float headBobbleCyclePosition;
        /// <summary>
        /// Bobble strength: distance travelled this frame divided by the maximum jog speed, capped
        /// by the per-play-style multiplier.
        /// </summary>
        private float headBobbleEffectStrength;
        DelaFootstepActivate footstepHelper;

        /// <summary>
        /// Vertical camera shake from the grenade cycler, rewritten every frame by
        /// SimulateHeadShockShake.
        /// </summary>
        private Vector3 headShockShake;
        private Vector3 headHeadbuttPushEffect;
        /// <summary>
        /// Drives the grenade shake; Sim_AddShockShakeGrenade starts it and SimulateHeadShockShake
        /// advances it.
        /// </summary>
        private CounterStopAtEnd headShockShakeCycler;

        /// <summary>
        /// A 180° spin adds π/12 to heading on each of these 12 frames, giving π in total.
        /// </summary>
        const int MaxSpin180Frames = 12;
        private float rotationSpeed;
        private float forwardMovementSpeed;
        private float upDownLeftRightMovementSpeed;
        /// <summary>
        /// fov, aspectRatio, nearPlane and farPlane are the inputs to CalculateProjectionMatrix.
        /// aspectRatio is overwritten there every frame.
        /// </summary>
        private float fov;
        private float aspectRatio;
        private float nearPlane;
        private float farPlane;

        /// <summary>
        /// Euler angles in radians that rotation is built from. Pitch is clamped to ±π/2, and
        /// heading is pulled back by 2π whenever it passes ±2π.
        /// </summary>
        private float headHeading;        
        private float headPitch;
        private float headBank;

        /// <summary>
        /// Reassigned to the same constant at the start of each simulation step, so setting it from
        /// outside has no lasting effect.
        /// </summary>
        public float simGravity;                
        /// <summary>
        /// Velocity in world units per frame. Movement, jump, boost, hover, jet and zombie
        /// push-back all write it; the substep integration consumes it.
        /// </summary>
        public Vector3 simSpeed;        
        /// <summary>
        /// Gates the special-block callbacks. Only InitialiseForModeChange_WalkAndJump sets it
        /// true; the constructor and ResetForNewLevel clear it.
        /// </summary>
        public bool canReactToSpecialCubes;
        /// <summary>
        /// Written by the cube collision response (passed by ref) and forced true by the water
        /// plane. It is read next frame by jump, falling and bobble logic.
        /// </summary>
        public bool isTouchingGround;
        public bool isTouchingWall;

        /// <summary>
        /// Frames since the character was last on the ground, passed to AmIAbleToJumpNow_V2 so that
        /// decision can depend on how long the character has been airborne.
        /// </summary>
        public int lastOnGroundFramesAgo;
        /// <summary>
        /// Frames the right stick has been held past 0.65 length. This count drives the turning
        /// acceleration ramp, and the next field does the same for pitch.
        /// </summary>
        private int headMotion_framesTurningFast;
        private int headMotion_framesTurningFast_Pitch;
        /// <summary>
        /// Raw right-stick value from the previous frame, stored before spin and sniper scaling,
        /// and used to detect sign reversals.
        /// </summary>
        private Vector2 previousFrameRightAnalogue;

        /// <summary>
        /// Set by Sim_RestrictByGroundPlane once the body base is at or below -1.3. It halves
        /// movement, raises jump force and feeds the piranha timer.
        /// </summary>
        public bool IsUnderWater = false;
        /// <summary>
        /// Frames the body base has been at or below -0.3. The splash sound and particles fire only
        /// while it is 0, so they happen once on entry.
        /// </summary>
        int framesUnderwater = 0;
        public bool isLightOn = false;
        public DelaHealthWeaponsItemsAndScore healthWeaponsAndItems;

        /// <summary>
        /// First-person gun world matrix, rebuilt by CalculateGunPosition each update; muzzle,
        /// laser and arm positions are all derived from it.
        /// </summary>
        public Matrix gunPositionMatrix;
        /// <summary>
        /// Gun matrix used for the other player's view of this character, built from heading only
        /// by CalculateGunPositionParticlesMatrixForOtherView.
        /// </summary>
        public Matrix gunPositionMatrix_ForOtherViewer;

        /// <summary>
        /// Piranha attack state. The delay counter counts frames in water, Count and Duration time
        /// one bite cycle, and Movement is that cycle's head push direction.
        /// </summary>
        bool piranhaAttacking;
        int piranhaAttackDelayCounter;
        Vector2 piranhaAttackMovement;
        int piranhaAttackCount;
        int piranhaAttackDuration;

        /// <summary>
        /// Counts bites. Its remainders select which bite sounds and blood splats play, and it is
        /// reset only on ground or in mid-flight.
        /// </summary>
        int piranhaAttackDelaHurtSoundCounter;

        /// <summary>
        /// Latches true when the helicopter reach test passes. From then on, input jumps are
        /// ignored, momentum is cleared and the character climbs each frame.
        /// </summary>
        public bool evacuationSuccessOnBoardHeli;
        /// <summary>
        /// Frames since boarding; drives IsEvacuationTakeoffComplete and the wobble value.
        /// </summary>
        int evacFramesSoFar;
        public float evacFlyAwayHeight;


        /// <summary>
        /// A spin is active for MaxSpin180Frames frames. The direction flag records the sign of the
        /// last real turn, so the spin continues that way.
        /// </summary>
        bool isSpin180Active;
        int spin180Counter;

        bool spin180DirectionNegative;

        /// <summary>
        /// Frames spent falling with negative vertical speed. It decides the landing sound, and in
        /// MeasureFallDistanceAndSpeed also fall damage.
        /// </summary>
        int numFramesFalling;
        /// <summary>
        /// Consecutive grounded frames. Footstep sounds from the bobble need more than 6 of them.
        /// </summary>
        int numFramesTouchingGround_FootstepSoundHack;
        float distanceFallenSoFar;

        /// <summary>
        /// Vertical speed at the moment Sim_HaltFalling zeroed it; jetpack fall damage compares it
        /// against -0.6 and -0.9.
        /// </summary>
        float speedWhenStoppedFromFalling;

        /// <summary>
        /// Frames of jet thrust remaining. Sim_AddJetPackForce sets it to 37, and the jet force
        /// helpers apply thrust only while it is above 30.
        /// </summary>
        int jetForceCountdown;
        CounterStopAtEnd jetsActiveCounter;

        int numFramesOffGroundForJetpack;

        /// <summary>
        /// Both fuel and run energy are kept in 0..1. Fuel regains 1/150 per frame in the jet
        /// update; run energy is handled in Sim_RunTiredness.
        /// </summary>
        float jetFuelLevel;
        float runEnergyLevel;

        private bool haveJetpack;
        private bool isPlayStyle_Messenger;

        /// <summary>
        /// Stereo focus distances. zombieFocalDistance collects the nearest zombie during a frame,
        /// lastFramesFocalDistance keeps the folded result, and activeFocalDistance eases toward it
        /// for the laser and stereo view.
        /// </summary>
        public float lastFramesFocalDistance;
        public float zombieFocalDistance;
        public float activeFocalDistance;

        public Ray delaShootingRay;

        /// <summary>
        /// Frame counters for punch, push and block animations. Start methods replace them with new
        /// counters of the needed length.
        /// </summary>
        public CounterStopAtEnd armPunchCounter;
        public CounterStopAtEnd armPushCounter;
        public CounterStopAtEnd armBlockCounter;
        public bool grenadeIsInPunchingHand;
        /// <summary>
        /// Set on the first blocked hit of a block. It triggers slow motion once, and from then on
        /// the block counter advances twice per frame.
        /// </summary>
        public bool parryHasBlockedIncomingAttack;

        /// <summary>
        /// Frames of head shake left, with the per-frame heading and pitch added while it counts
        /// down. The next pair does the same for gun recoil.
        /// </summary>
        int headShockCounter;
        Vector2 headShockDirection;
        int headShockGunRecoilCounter;
        Vector2 headShockGunRecoilDirection;

        /// <summary>
        /// Run ramp in 0..1: it rises by 0.05 per frame while running and falls by 0.12 otherwise.
        /// It blends jog to run speed and widens the field of view.
        /// </summary>
        float runSpeedBuildUp;
        /// <summary>
        /// 0..1 amount the weapon is pulled back and down. It is derived from the run ramp, forced
        /// to 1 when dead online, and also fades the laser sight.
        /// </summary>
        float runningMoveWeaponBack;
        bool isRunToggledOn;

        /// <summary>
        /// Horizontal distance moved in the last bobble update. Running is cancelled below 0.05,
        /// and it is passed to the animation.
        /// </summary>
        float travelMovedLastFrame;

        /// <summary>
        /// Ambient light sampled at the hand by DrawWeapon every time it runs, even when the weapon
        /// itself is not drawn.
        /// </summary>
        public float ambientLightFromHandPosition;

        public float cut3DEffect;

        /// <summary>
        /// Particle lists: two follow the gun (first-person and other-player view), one follows the
        /// body and one sits in world space.
        /// </summary>
        private CubeEmitterInstanceList emitters_AttachedToGunMuzzle;
        private CubeEmitterInstanceList emitters_AttachedToGunMuzzle_OtherPlayerView;
        private CubeEmitterInstanceList emitters_Body;
        private CubeEmitterInstanceList emitters_World;

        public DudeAnimate dudeAnimation;

        #endregion SimulationStat
        #endregion Fields

        /// <summary>
        /// Animation curves and block rotations, built in InitialiseDelaWeapons and read by arm
        /// rendering elsewhere.
        /// </summary>
        public Curve punchForwardAmountCurve;
        public Curve punchSwipeAmountCurve;

        public Curve armBlockCurve;
        public Curve armPunchCurve;
        public Curve armPushCurve;
        public Quaternion armBlock_Q1;
        public Quaternion armBlock_Q2;
        

        /// <summary>
        /// Creates a fresh online state and resets it; the constructor calls this, so
        /// onlineExtraInfo is never null after construction.
        /// </summary>
        public void Initialize_OnlineMultiplayerExtras()
        {
            this.onlineExtraInfo = new DellaOnlineExtra();
            this.onlineExtraInfo.ResetForNewLevel();
        }
        /// <summary>
        /// Requires Initialize_OnlineMultiplayerExtras to have run first, since it resets the
        /// existing instance instead of creating one.
        /// </summary>
        public void ResetForNewLevel_OnlineMultiplayerExtras()
        {
            this.onlineExtraInfo.ResetForNewLevel();
        }
        public bool OMP_IsPaused()
        {
            return this.onlineExtraInfo.omp_Paused;
        }
        public void OMP_TogglePaused()
        {
            this.onlineExtraInfo.TogglePaused();
        }

        /// <summary>
        /// Per-frame online update. Input and movement come first, then the world-limit clamp and
        /// hit box on the final position. Weapons and the gun matrix follow, then view, projection
        /// and eye values, and audio last so the listener uses this frame's eye. Unlike Update, it
        /// has no explosion, pickup, shield zone or helicopter check.
        /// </summary>
        internal void Update_OnlineVersion(InputState inputState)
        {
            GetAndDisseminateNetworkMessagesReceivedThisFrame();
            UpdateInput_OnlineVersion(inputState);
            UpdatePosition_UserInput_OnlinePlayer(inputState);
           
            // Runs after movement so the bounding volume, gun and view below all use the clamped
            // position.
            RestrictCameraToCameraWorldLimits();
            Update_BoundingVolume();
            Update_Weapons_OnlineVersion();
            healthWeaponsAndItems.Update();
            
            // The view is built from the bobbled eye, and EyePosition uses the same bobble offset,
            // so rendering and sound agree.
            ViewMatrix = GetViewMatrixWithHeadBobble();
            CalculateProjectionMatrix();
            EyePosition = GetEyePositionWithBobble();
            EyeDirection = GetDirection();

            UpdateAnimations();

            UpdatePiranhaRedHazeAndRumble();
            UpdateParticles();

            AudioManager.HackPan_Set3DSound_Listener_NewVersion(EyePosition, this.rotation, this.playerNameAndView);
        }
        
        /// <summary>
        /// Start toggles pause even while already paused, so the same button also unpauses. Firing
        /// and X-ray vision work only when unpaused and alive.
        /// </summary>
        private void UpdateInput_OnlineVersion(InputState inputState)
        {
            if (IsControlInputAllowed() == false)
            {
                return;
            }

            if (inputState.Player_IsButtonPressed(Buttons.Start))
            {
                OMP_TogglePaused();
            }

            if (OMP_IsPaused() == false && this.onlineExtraInfo.IsAlive())
            {
                // fireInstant is true only on the first pressed frame; holding the trigger keeps
                // calling FireWeapon_OnlinePlayer, which receives that flag to tell the two cases
                // apart.
                bool fireInstant = inputState.Player_IsButtonPressed(Buttons.RightTrigger);
                if (fireInstant || inputState.Player_IsButtonDown(Buttons.RightTrigger))
                {
                    healthWeaponsAndItems.FireWeapon_OnlinePlayer(this, GetShootingRay(), fireInstant);
                }

                if (inputState.Player_IsButtonPressed(Buttons.RightShoulder))
                {
                    this.onlineExtraInfo.PerformXRayVision();
                }
            }
        }

        /// <summary>
        /// Online movement for one frame. It collects buttons, zeroes input when paused, blocked or
        /// dead, then updates run energy, head rotation, jump, fall tracking, run build-up, jet,
        /// boost and movement forces. Three-substep collision, zombie push-back and world clamps
        /// come next, and bobble and shake finish the frame. Head rotation runs before the forces
        /// because the movement direction follows the heading.
        /// </summary>
        public void UpdatePosition_UserInput_OnlinePlayer(InputState inputState)
        {
            Vector2 leftAnalogue = inputState.Player_GetLeftAnalogue_ProcessedForEditor();
            Vector2 rightAnalogue = inputState.Player_GetRightAnalogue_ProcessedForEditor();
            
            bool omp_isPaused = this.OMP_IsPaused();
            // While paused, the joypad drives the pause menu instead; the check below then also
            // zeroes both sticks.
            if (omp_isPaused == true)
            {
                this.onlineExtraInfo.PauseMenu_ReceiveJoypadMenuInput(inputState,this);
            }

            bool jump = false;
            bool jumpBoostForward = false;
            bool boostHover = false;
            bool run_button_down = false;
            bool try_to_toggle_shield = false;
            bool viewScoreboard = false;
            
            if (IsControlInputAllowed() == true && omp_isPaused == false)
            {
                if (evacuationSuccessOnBoardHeli == false)
                {
                    jump = inputState.Player_IsButtonPressed(Buttons.A);
                    try_to_toggle_shield = inputState.Player_IsButtonPressed(Buttons.LeftTrigger);

                    // Holding Back or any D-pad direction shows the scoreboard. The flag is
                    // cleared again on any frame none of them are held.
                    if (inputState.Player_IsButtonDown(Buttons.Back) || inputState.Player_IsButtonDown(Buttons.DPadUp) || inputState.Player_IsButtonDown(Buttons.DPadDown) || inputState.Player_IsButtonDown(Buttons.DPadLeft) || inputState.Player_IsButtonDown(Buttons.DPadRight))
                    {
                        viewScoreboard = true;
                    }
                }
                else
                {
                    jump = false;
                    jumpBoostForward = false;
                }
            }
            else
            {
                leftAnalogue = default(Vector2);
                rightAnalogue = default(Vector2);
            }

            // The flag is written on the World player object that matches this slot, not on this
            // instance's own onlineExtraInfo field.
            if (viewScoreboard == true)
            {
                if (this.playerNameAndView == SplitscreenPlayer.One_LHS_Della)
                {
                    World.delaPlayer1.onlineExtraInfo.scoreMenuButtonDown = true;
                }
                else if (this.playerNameAndView == SplitscreenPlayer.Two_RHS_Eric)
                {
                    World.ericPlayer2.onlineExtraInfo.scoreMenuButtonDown = true;
                }
            }
            else if (this.playerNameAndView == SplitscreenPlayer.One_LHS_Della)
            {
                World.delaPlayer1.onlineExtraInfo.scoreMenuButtonDown = false;
            }
            else if (this.playerNameAndView == SplitscreenPlayer.Two_RHS_Eric)
            {
                World.ericPlayer2.onlineExtraInfo.scoreMenuButtonDown = false;
            }

            // A dead player keeps scoreboard access, since that was handled above, but loses all
            // movement and shield input.
            if (this.onlineExtraInfo.IsAlive() == false)
            {
                leftAnalogue = default(Vector2);
                rightAnalogue = default(Vector2);

                jump = false;
                jumpBoostForward = false;
                boostHover = false;
                run_button_down = false;
                try_to_toggle_shield = false;
            }

            if (try_to_toggle_shield == true)
            {
                this.onlineExtraInfo.UseShield();
            }

            // Recovers or drains run energy before Sim_RunBuildUp decides whether running can
            // continue this frame.
            Sim_RunTiredness();

            SimHeadRotation_OnlinePlayer(rightAnalogue, false);

            // Landing clears the jump count, so multi-jump limits inside onlineExtraInfo restart
            // from the ground.
            if (isTouchingGround)
            {
                this.onlineExtraInfo.numJumpsPerformed = 0;
            }

            if (isTouchingGround)
            {
                this.lastOnGroundFramesAgo = 0;
            }
            else
            {
                this.lastOnGroundFramesAgo++;
            }



            // Sounds: a 1-in-10 chance of the voice sound, plus the whoosh on every jump.
            if (jump == true && this.onlineExtraInfo.AmIAbleToJumpNow_V2(this.lastOnGroundFramesAgo,jump))
            {
                Sim_AddJumpForce_OnlinePlayer();

                if (GenerateRandom.Chance_OneOutOf(10))
                {
                    AudioManager.PlaySound(SoundNames.JumpSound);
                }
                AudioManager.PlaySound(SoundNames.JumpWhoosh);
                
            }

            if (jumpBoostForward == true)
            { 
                if (this.onlineExtraInfo.forwardBoostActive == false)
                {
                    this.onlineExtraInfo.PerformForwardBoost();
                }
            }

            if (boostHover == true)
            {
                if (!this.isTouchingGround && this.onlineExtraInfo.hoverActivatedNumberOfTimesSinceGrounded < 1)
                {
                    this.onlineExtraInfo.PerformBoostHover();
                }
            }
           

            // True while airborne or on the frame a jump starts. Sim_AddMovementForce_OnlinePlayer
            // receives it, but picks its blend rate from its own ground and boost checks.
            bool isAboutToJump_or_isInJump = false;
            if (!this.isTouchingGround || jump == true)
            {
                isAboutToJump_or_isInJump = true;
            }

            // Uses the ground flag from the previous frame's collision, because this frame's
            // collision has not run yet.
            MeasureFallDistanceAndSpeed_OnlinePlayer();

            

            float left_analogue_mag1 = leftAnalogue.Length();
            left_analogue_mag1 = GeneralMathsHelpers.Clamp0To1(left_analogue_mag1);

            Sim_RunBuildUp(run_button_down,leftAnalogue);

            // Normal flight path. Jet force and boost/hover overwrite velocity before movement
            // blends toward the stick target, and collision then moves the character.
            if (this.evacuationSuccessOnBoardHeli == false)
            {
                Sim_UpdateJetForces_OnlinePlayer_2();
                Sim_UpdateBoostForces_OnlinePlayer(leftAnalogue);
                Sim_AddMovementForce_OnlinePlayer(leftAnalogue, isAboutToJump_or_isInJump, run_button_down);

                // Zombie push-back is skipped when the World flag is false.
                if (World.weDoNotHaveRemotePlayersUpdateZombies)
                {
                    ZombieCollisionResponse();
                }

                Simulation_HackForBetterCollisionResponse_OnlineVersion();

                // Clamps position after collision so the box limits hold even if collision pushed
                // the character out of them.
                JetPackHack_RestrictPosition();
            }
            else
            {
                Sim_StopAllMomentum();
                // On the helicopter: velocity cleared and a fixed climb per frame, with no
                // collision.
                this.position.Y += HeliEvacAscendSpeed;
            }

            SimulateHeadBobble();
            SimulateHeadShockShake();
            onlineExtraInfo.Update(this);
        }

        /// <summary>
        /// Applies gravity (skipped while hovering), caps falling speed at -1.2, then moves in
        /// three equal substeps with collision resolved after each. At the -1.2 cap each substep is
        /// 0.4 units, so the character never moves more than that between collision checks.
        /// </summary>
        private void Simulation_HackForBetterCollisionResponse_OnlineVersion()
        {
            // gravity
            simGravity = 3.266667E-02f;

            
            if (this.onlineExtraInfo.hoverModeActive == false)
            {
                this.simSpeed.Y -= simGravity;
            }

            if (simSpeed.Y < -1.2f)
            {
                simSpeed.Y = -1.2f;
            }

            // 0.33333 × 3 = 0.99999, so the three substeps move almost exactly one full velocity
            // per frame.
            Vector3 posOneThird = this.simSpeed * 0.33333f;

            MoveInWorldAxes(ref posOneThird);
            UpdateCollisionResponse_LittlePerson_OnlineVersion(); 

            MoveInWorldAxes(ref posOneThird);
            UpdateCollisionResponse_LittlePerson_OnlineVersion();

            MoveInWorldAxes(ref posOneThird);
            UpdateCollisionResponse_LittlePerson_OnlineVersion();

            BeachCollide();
        }

        /// <summary>
        /// Collision box of half extents 0.25, 0.35, 0.25 centred 0.25 below the eye, with a 1.45
        /// leg. The ground point is therefore 0.25 + 1.45 = 1.7 below the eye, matching the body
        /// offset used elsewhere.
        /// </summary>
        public void UpdateCollisionResponse_LittlePerson_OnlineVersion()
        {
            Vector3 dimen = new Vector3(0.25f, 0.35f, 0.25f);
            float collisionPrimOffsetYFromCamera = -0.25f;
            float legLengthDistanceToGroundCentreOfCollisionPrim = 1.45f;
            UpdateCollisionResponse_Test(dimen, collisionPrimOffsetYFromCamera, legLengthDistanceToGroundCentreOfCollisionPrim,true);
        }


        /// <summary>
        /// Offline only: when the drone plasma explosion is active and this eye is within its
        /// radius, it checks line of sight and then reports either a shielded hit or an explosion
        /// hit. Squared lengths are compared so no square root is needed.
        /// </summary>
        private void UpdateExplosionCheck()
        {
            bool wasExploding = World.droneManager.isDronePlasmaExploding;
            Vector3 pos = World.droneManager.dronePlasmaExplosionPosition;
            float size = World.droneManager.dronePlasmaExplosionRadius;

            if (wasExploding == true)
            {
                Vector3 vec = (pos - this.position);
                float magSq = vec.LengthSquared();

                if (magSq < size * size)
                {
                    if (IsExplosionNotObstructedRayCast3(pos, size) == true)
                    {
                        if (this.onlineExtraInfo.IsShieldActive())
                        {
                            this.healthWeaponsAndItems.Message_DelaHasBeenHitShielded();
                        }
                        else
                        {
                            this.healthWeaponsAndItems.Message_DelaHasBeenHit_Explosion(World.droneManager.dronePlasmaExplosion_ActuallyRoboExploder);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Casts a ray from the eye toward the explosion and returns true when no cube is selected.
        /// When eye and explosion coincide, the direction cannot be normalised and the method
        /// returns true straight away.
        /// </summary>
        private bool IsExplosionNotObstructedRayCast(Vector3 explosion_pos, float range)
        {
            Vector3 ray_dir = explosion_pos - this.position;

            bool safeNormalize = GeneralMathsHelpers.SafeNormalize(ref ray_dir);
            if (safeNormalize == false)
            {
                return true;
            }

            Ray fwdRay = new Ray(this.position, ray_dir);
            CDSnappingCollision testResult;

            // The ray stops 0.5 short of the explosion range, starting 0.1 from the eye.
            range -= 0.5f;

            testResult = World.Cubes.CD_CastRay(ref fwdRay, 0.1f, range);

            return !testResult.haveValidSelectedCube;
        }

        /// <summary>
        /// Samples 21 evenly spaced points from the eye up to and including the explosion centre,
        /// and returns false at the first solid cube. Coordinates are truncated toward zero by the
        /// short cast, so -0.5 maps to cell 0.
        /// </summary>
        private bool IsExplosionNotObstructedRayCast2(Vector3 explosion_pos, float range)
        {
            Vector3 delta_pos = (explosion_pos - this.position) / 21;
            const int num_steps_to_check = 21;

            Vector3 pos = this.position;
            for (int i = 0; i < num_steps_to_check; i++)
            {
                pos += delta_pos;
                if (World.Cubes.IsSpaceEmpty((short)(pos.X), (short)(pos.Y), (short)(pos.Z)) == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Walks two sample lines of 21 steps: one to the explosion centre and one to a point 1.1
        /// above it. Each line stops at its first solid cube. The method returns false only when
        /// both lines are blocked, so one clear line is enough to take the hit.
        /// </summary>
        private bool IsExplosionNotObstructedRayCast3(Vector3 explosion_pos, float range)
        {
            Vector3 delta_pos = (explosion_pos - this.position) / 21;
            Vector3 delta_pos_other_height = (new Vector3(explosion_pos.X,explosion_pos.Y + 1.1f,explosion_pos.Z) - this.position) / 21;

            Vector3 pos = this.position;
            Vector3 pos_2 = this.position;

            const int num_steps_to_check = 21;

            bool stillChecking = true;
            bool stillChecking2 = true;

            for (int i = 0; i < num_steps_to_check; i++)
            {
                if (stillChecking == true)
                {
                    pos += delta_pos;
                    stillChecking = World.Cubes.IsSpaceEmpty((short)(pos.X), (short)(pos.Y), (short)(pos.Z));
                }

                if (stillChecking2 == true)
                {
                    pos_2 += delta_pos_other_height;
                    stillChecking2 = World.Cubes.IsSpaceEmpty((short)(pos_2.X), (short)(pos_2.Y), (short)(pos_2.Z));
                }

                if (stillChecking == false && stillChecking2 == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Cancels hover and forward boost so they cannot override the jump velocity. It then sets
        /// vertical speed to 0.40, or 0.50 under water, replacing any falling speed instead of
        /// adding to it.
        /// </summary>
        private void Sim_AddJumpForce_OnlinePlayer()
        {
            this.onlineExtraInfo.StopHover();
            this.onlineExtraInfo.StopForwardBoost();
            float jumpForce = 0.40f;
            if (IsUnderWater)
            {
                jumpForce += 0.1f;
            }

            this.simSpeed.Y = jumpForce;
        }


        /// <summary>
        /// Blends horizontal velocity toward a stick-driven target: speed += (target − speed) /
        /// divisor. Example on ground with full forward stick and jog 0.1667: target 0.1667 × 1.8 =
        /// 0.3, and from rest the speed goes 0.15, 0.225, 0.2625. Vertical speed is left alone.
        /// </summary>
        private void Sim_AddMovementForce_OnlinePlayer(Vector2 leftAnalogue, bool isAirborneOrAboutToJump, bool run_button_down)
        {
            float underwaterMove = IsUnderWater ? 0.5f : 1.0f;

            float jog_speed = Sim_GetMaximumSpeed_Jog();
            const float adjust = 1.8f;

            float movementSpeedReduceWhenAirborne = 1f;
            if (this.onlineExtraInfo.hoverModeActive)
            {
                movementSpeedReduceWhenAirborne = 0.45f;
            }
            // The stick's Y is negated because GetBody_Vector treats negative forward_amount as
            // ahead of the character.
            Vector3 normMove = new Vector3(leftAnalogue.X, 0, -leftAnalogue.Y) * (jog_speed * adjust * movementSpeedReduceWhenAirborne);

            normMove *= underwaterMove;

            // Divisor 2 on ground gives a quick response. Airborne or hovering it is 7, a slow
            // drift. During forward boost it is 5 with a zero target, so boost velocity loses a
            // fifth per frame after Sim_UpdateBoostForces_OnlinePlayer sets it.
            float divisor = 2f;
            if (this.onlineExtraInfo.forwardBoostActive)
            {
                divisor = 5f;
            }
            else if (this.onlineExtraInfo.hoverModeActive)
            {
                divisor = 7f;
            }
            else
            {
                if (isTouchingGround == false)
                {
                    divisor = 7f;
                }
            }

            Vector3 simIdealSpeed = GetBody_Vector(normMove.Z, normMove.X);

            if (this.onlineExtraInfo.forwardBoostActive == true)
            {
                simIdealSpeed = default(Vector3);
            }

            float speedReductionEqualToMultiplicativeFramesMinus1AndLastFrameOnly = 1.0f;

            this.simSpeed.X += (simIdealSpeed.X - this.simSpeed.X * speedReductionEqualToMultiplicativeFramesMinus1AndLastFrameOnly) / divisor;
            this.simSpeed.Z += (simIdealSpeed.Z - this.simSpeed.Z * speedReductionEqualToMultiplicativeFramesMinus1AndLastFrameOnly) / divisor;
        }
        /// <summary>
        /// Turns the right stick into heading and pitch. Punch and recoil shakes are added first,
        /// then a spin end-boost and sniper damping. Sensitivity and a speed ramp scale the stick,
        /// then come spin rotation and piranha head jerks. Finally pitch is clamped, heading
        /// wrapped and rotation rebuilt. Online settings come from onlineExtraInfo; SimHeadRotation
        /// reads the same settings from per-joypad options.
        /// </summary>
        private void SimHeadRotation_OnlinePlayer(Vector2 rightAnalogue, bool inOfflineStoryMode)
        {
            // Raw stick copy taken before spin or sniper scaling, so direction-reversal detection
            // compares unscaled values frame to frame.
            Vector2 previousFrameRA = rightAnalogue;

            UpdateSpin180Action();
            Update_HeadShockBeingPunched();
            Update_HeadShockGunRecoilBeingPunched();





            // On the last spin frame, pushing the stick against the spin direction adds 20 to the
            // turning counter. That puts the ramp straight at its full rate of 20 frames.
            int spin180sequencecount = 0;
            if (IsSpinActiveAndAtLastFrame())
            {
                if (rightAnalogue.X > 0.001f)
                {
                    if (spin180DirectionNegative)
                    {
                        spin180sequencecount = 20;
                    }
                }
                else if (rightAnalogue.X < -0.001f)
                {
                    if (!spin180DirectionNegative)
                    {
                        spin180sequencecount = 20;
                    }
                }
            }
            if (isSpin180Active)
            {
                rightAnalogue.X = 0f;
            }

            // As the sniper transition goes 0 to 1, stick input is scaled from 1 down to 0.19.
            float max_joystick_for_sniper = 0.19f;
            float sniper_deMagnify_turning_rate_x = MathHelper.Lerp(1.0f, max_joystick_for_sniper, healthWeaponsAndItems.GetSniperTransitionPosition());
            float sniper_deMagnify_turning_rate_y = MathHelper.Lerp(1.0f, max_joystick_for_sniper, healthWeaponsAndItems.GetSniperTransitionPosition());

            int joypadIndex = this.GetThisPlayersJoypadIndex();
            rightAnalogue.X = rightAnalogue.X * sniper_deMagnify_turning_rate_x;
            rightAnalogue.Y = rightAnalogue.Y * sniper_deMagnify_turning_rate_y;


            bool upIsUp = this.onlineExtraInfo.UpIsUp;
            // UpIsUp inverts pitch: -1 makes stick-up raise the view, +1 makes it lower the view.
            float up_go_up_factor = upIsUp ? -1.0f : 1.0f;




            JoypadSensitivity joypadSensiEnum = this.onlineExtraInfo.Sensitivity;

            // Unlisted sensitivity values keep 0.5 with ramp maxima 3.5 (pitch) and 4.8 (yaw); the
            // listed ones change sensitivity and use 3.0 for both.
            float joypad_sensitivity_left_right = 0.5f;


            float smoothRateUpDown = 3.5f;
            float smoothRateLeftRight = 4.8f;

            if (joypadSensiEnum == JoypadSensitivity.VeryLow)
            {
                joypad_sensitivity_left_right = 0.3f;

                smoothRateUpDown = 3.0f;
                smoothRateLeftRight = 3.0f;
            }
            else if (joypadSensiEnum == JoypadSensitivity.Medium)
            {
                joypad_sensitivity_left_right = 0.55f;

                smoothRateUpDown = 3.0f;
                smoothRateLeftRight = 3.0f;
            }
            else if (joypadSensiEnum == JoypadSensitivity.High)
            {
                joypad_sensitivity_left_right = 0.7f;

                smoothRateUpDown = 3.0f;
                smoothRateLeftRight = 3.0f;
            }
            else if (joypadSensiEnum == JoypadSensitivity.VeryHigh)
            {
                joypad_sensitivity_left_right = 0.9f;

                smoothRateUpDown = 3.0f;
                smoothRateLeftRight = 3.0f;
            }




            // Per-frame yaw rate per unit of stick is sensitivity / 10, and pitch is 70% of that.
            // Medium gives 0.055 yaw and 0.0385 pitch radians per frame before the ramp.
            float joypad_sensitivity_left_right_adj = joypad_sensitivity_left_right / 10.0f;
            float joypad_sensitivity_up_down_adj = joypad_sensitivity_left_right_adj;

            joypad_sensitivity_up_down_adj = joypad_sensitivity_up_down_adj * 0.7f;

            float max_stay_still_range = 0.65f;


            int from0 = 0;
            int to1 = 20; // speed up speed

            float maxRate = smoothRateLeftRight;
            float maxRateUpDown = smoothRateUpDown;

            // Both counters use the full stick length, not each axis, so a hard diagonal ramps
            // both yaw and pitch.
            float stick_len = rightAnalogue.Length();

            if (JoyChangeOfDirection_LeftRight(previousFrameRightAnalogue, previousFrameRA))
            {
                this.headMotion_framesTurningFast = 0;
            }
            if (JoyChangeOfDirection_UpDown(previousFrameRightAnalogue, previousFrameRA))
            {
                this.headMotion_framesTurningFast_Pitch = 0;
            }

            if (Math.Abs(stick_len) > max_stay_still_range)
            {
                this.headMotion_framesTurningFast++;
            }
            else
            {
                this.headMotion_framesTurningFast = 0;
            }

            if (Math.Abs(stick_len) > max_stay_still_range)
            {
                this.headMotion_framesTurningFast_Pitch++;
            }
            else
            {
                this.headMotion_framesTurningFast_Pitch = 0;
            }


            this.headMotion_framesTurningFast += spin180sequencecount;

            float rightanax = rightAnalogue.X;
            float rightanay = rightAnalogue.Y;

            // The ramp maps 0..20 held frames to a multiplier of 1..maxRate. Example: VeryHigh at
            // full ramp gives 1 × 3.0 × 0.09 = 0.27 radians of yaw per frame for a full stick.
            float right_analogue_speed_ramp = GeneralMathsHelpers.MapTo(from0, to1, 1f, maxRate, this.headMotion_framesTurningFast);
            float right_analogue_speed_ramp_pitch = GeneralMathsHelpers.MapTo(from0, to1, 1f, maxRateUpDown, this.headMotion_framesTurningFast_Pitch);


            // Yaw is negated, so pushing the stick right (positive X) lowers headHeading.
            float x = rightanax * right_analogue_speed_ramp * -joypad_sensitivity_left_right_adj;

            this.headHeading += x + GetSpin180Angle();
            this.headPitch += rightanay * -joypad_sensitivity_up_down_adj * up_go_up_factor * right_analogue_speed_ramp_pitch;

            // Records the turn direction from this frame's yaw, so a later spin continues the way
            // the player was turning.
            SetSpin180Direction(x);



            Vector2 piranhaRotation = SimulatePiranhaAttackHeadMovement_OnlineVersion(inOfflineStoryMode);

            this.headHeading += piranhaRotation.X;
            this.headPitch += piranhaRotation.Y;

            // Pitch stops at straight up or down. Heading is only pulled back by one 2π per frame,
            // which is enough for normal turn speeds.
            if (this.headPitch > MathHelper.PiOver2)
            {
                this.headPitch = MathHelper.PiOver2;
            }
            else if (this.headPitch < -MathHelper.PiOver2)
            {
                this.headPitch = -MathHelper.PiOver2;
            }

            if (this.headHeading > MathHelper.TwoPi)
            {
                this.headHeading -= MathHelper.TwoPi;
            }
            else if (this.headHeading < -MathHelper.TwoPi)
            {
                this.headHeading += MathHelper.TwoPi;
            }

            rotation = Matrix.CreateFromYawPitchRoll(headHeading, headPitch, headBank);

            previousFrameRightAnalogue = previousFrameRA;
        }

        /// <summary>
        /// Jet thrust per frame is 1.3 / 30 ≈ 0.0433. After Sim_AddJetPackForce sets the countdown
        /// to 37, the first frame (37 − 30 = 7) gets full thrust, the next six (6..1) get 40%, and
        /// from 30 down there is none. Thrust is skipped whenever it would push vertical speed to
        /// 0.3 or more. Fuel refills by 1/150 per frame, clamped to 1.
        /// </summary>
        private void Sim_UpdateJetForces_OnlinePlayer()
        {
            if (isTouchingGround == true)
            {
                numFramesOffGroundForJetpack = 0;
            }
            else
            {
                numFramesOffGroundForJetpack++;
            }

            float jetpackforcenormal = (1.3f / 30f);
            float jetpackforce1 = jetpackforcenormal;

            if (jetForceCountdown - 30 < 7)
            {
                jetpackforce1 *= 0.4f;
            }

            if (jetForceCountdown - 30 <= 0)
            {
                jetpackforce1 = 0f;
            }



            jetsActiveCounter.Update();

            float jetpackMaxFallSpeed = 0.3f;

            if (this.simSpeed.Y + jetpackforce1 < jetpackMaxFallSpeed)
            {
                this.simSpeed.Y += jetpackforce1;
            }

            if (jetForceCountdown > 0)
            {
                jetForceCountdown--;
            }



            float addJetFuel = (1f / 150f);
            jetFuelLevel += addJetFuel;
            jetFuelLevel = GeneralMathsHelpers.Clamp0To1(jetFuelLevel);
        }

        /// <summary>
        /// Same jet thrust, countdown and fuel refill steps as Sim_UpdateJetForces_OnlinePlayer,
        /// and it is the version both update paths call.
        /// </summary>
        private void Sim_UpdateJetForces_OnlinePlayer_2()
        {
            bool forwardBoost = this.onlineExtraInfo.forwardBoostActive;



            if (isTouchingGround == true)
            {
                numFramesOffGroundForJetpack = 0;
            }
            else
            {
                numFramesOffGroundForJetpack++;
            }

            float jetpackforcenormal = (1.3f / 30f);
            float jetpackforce1 = jetpackforcenormal;

            if (jetForceCountdown - 30 < 7)
            {
                jetpackforce1 *= 0.4f;
            }

            if (jetForceCountdown - 30 <= 0)
            {
                jetpackforce1 = 0f;
            }



            jetsActiveCounter.Update();

            float jetpackMaxFallSpeed = 0.3f;

            if (this.simSpeed.Y + jetpackforce1 < jetpackMaxFallSpeed)
            {
                this.simSpeed.Y += jetpackforce1;
            }

            if (jetForceCountdown > 0)
            {
                jetForceCountdown--;
            }

            float addJetFuel = (1f / 150f);
            jetFuelLevel += addJetFuel;
            jetFuelLevel = GeneralMathsHelpers.Clamp0To1(jetFuelLevel);
        }


        /// <summary>
        /// Forward boost replaces the whole velocity each frame with a forward push steered by the
        /// stick. Hover damps vertical speed by 20% per frame while the simulation skips gravity.
        /// Both counters then advance with this frame's ground state.
        /// </summary>
        private void Sim_UpdateBoostForces_OnlinePlayer(Vector2 left_analogue)
        {
            float boosting_and_hovering_yspeed = 0;

            if (this.onlineExtraInfo.forwardBoostActive == true)
            {
                int forwardBoostFrameNumber = this.onlineExtraInfo.GetForwardBoostFrameNumber();
                if (forwardBoostFrameNumber == 0)
                {
                    AudioManager.PlaySound(SoundNames.JetBoost);
                }

                // The jetpack loop sound plays when (frame + 8) is a multiple of 14, that is on
                // boost frames 6, 20, 34 and so on. The start sound plays on frame 0.
                int test1 = forwardBoostFrameNumber + 8;
                int testMax1 = Math.Max(test1,0);

                if (testMax1 % 14 == 0)
                {
                    AudioManager.PlaySound(SoundNames.Jetpack);
                }

                boosting_and_hovering_yspeed *= 0.4f;
                
                float phase = onlineExtraInfo.GetForwardBoostInitialLiftPhase(20);

                // The heading vector points behind the character, so its negation is the
                // horizontal look direction. The stick's X steers sideways at 0.8 strength.
                Vector3 boostForce = -GetBody_HeadingVector();
                float followSpeed = 0.8f;
                boostForce += GetBody_Heading_RightVector() * (left_analogue.X * followSpeed);
                // Lift is (1.5 × lift phase + stick Y × 0.8) × 0.5. With phase 1 and a neutral
                // stick that is 0.75 up, combined with 0.8 forward after the horizontal scaling.
                boostForce.Y = (1.5f * phase) + left_analogue.Y * followSpeed;
                boostForce.Y = boostForce.Y * 0.5f;


                float multipleforwardboostSpeed = 0.8f;
                boostForce.X *= multipleforwardboostSpeed;
                boostForce.Z *= multipleforwardboostSpeed;

                this.simSpeed = boostForce;
            }

            if (this.onlineExtraInfo.hoverModeActive == true)
            {
                int count = this.onlineExtraInfo.GetHoverFrameNumber();

                int test1 = count + 8;
                int testMax1 = Math.Max(test1, 0);
              
                if (testMax1 % 14 == 0)
                {
                    AudioManager.PlaySound(SoundNames.Jetpack);
                }

                float hoverSpeedMult = 1.0f;
                // Each hover frame keeps 80% of vertical speed, so any jump speed fades
                // geometrically. The horizontal multiplier of 1 leaves horizontal speed unchanged.
                this.simSpeed.Y *= 0.8f;
                this.simSpeed.X *= hoverSpeedMult;
                this.simSpeed.Z *= hoverSpeedMult;
            }

            this.onlineExtraInfo.UpdateForwardBoostCounter(this.isTouchingGround);
            this.onlineExtraInfo.UpdateHoverCounter(this.isTouchingGround);
        }

        /// <summary>
        /// Tracks falling without damage (the online rules). Water resets everything. A landing
        /// after more than 2 falling frames plays a footstep, and distance builds only while
        /// airborne with negative vertical speed. The grounded counter feeds the bobble footstep
        /// rule.
        /// </summary>
        private void MeasureFallDistanceAndSpeed_OnlinePlayer()
        {
            bool falling = this.simSpeed.Y < 0;

            if (IsUnderWater == true)
            {
                numFramesFalling = 0;
                distanceFallenSoFar = 0;
                numFramesTouchingGround_FootstepSoundHack = 0;
                return;
            }

            if (isTouchingGround)
            {
                this.numFramesTouchingGround_FootstepSoundHack++;
            }
            else
            {
                this.numFramesTouchingGround_FootstepSoundHack = 0;
            }

            if (isTouchingGround && numFramesFalling > 2)
            {
                AudioManager.PlaySound(SoundNames.FootstepGrassBlock);
            }


            if (isTouchingGround && numFramesFalling > 14)
            {
                // have just landed.
                numFramesFalling = 0;
                distanceFallenSoFar = 0;
            }
            else if (isTouchingGround || !falling)
            {
                numFramesFalling = 0;
                distanceFallenSoFar = 0;
            }
            else
            {
                numFramesFalling++;
                distanceFallenSoFar -= this.simSpeed.Y;
            }
        }
        public void Sim_HeadShockShootingGun_HackForTestingGunRecoil_OnlinePlayer()
        {
        }
        /// <summary>
        /// Starts a 2-frame head shake with random yaw and pitch offsets drawn with amount 0.005.
        /// Update_HeadShockBeingPunched then applies it once per frame.
        /// </summary>
        public void Sim_HeadShockBeingShot_OnlineVersion()
        {
            float shake_amount = 0.005f;
            headShockCounter = 2;
            headShockDirection = new Vector2(GenerateRandom.FloatPositiveOrNegative(shake_amount), GenerateRandom.FloatPositiveOrNegative(shake_amount));
        }
        /// <summary>
        /// Same shake mechanism but stronger (0.015) and for 45 frames, for the death reaction.
        /// </summary>
        public void Sim_HeadShockBeingKilled_OnlineVersion()
        {
            float shake_amount = 0.015f;
            headShockCounter = 45;
            headShockDirection = new Vector2(GenerateRandom.FloatPositiveOrNegative(shake_amount), GenerateRandom.FloatPositiveOrNegative(shake_amount));
        }
        /// <summary>
        /// Piranha logic. Eight or more frames in water start attacks, and the attack stops only on
        /// ground, in mid-flight or after helicopter boarding, not just by leaving the water. Each
        /// bite cycle lasts a random 3..5 frames with one random head push direction, and the bite
        /// itself lands on the cycle's first frame.
        /// </summary>
        private Vector2 SimulatePiranhaAttackHeadMovement_OnlineVersion(bool inOfflineStoryMode)
        {
            if (IsUnderWater)
            {
                this.piranhaAttackDelayCounter++;
            }
            else if (isTouchingGround || IsInMidFlight)
            {
                this.piranhaAttackDelayCounter = 0;
                this.piranhaAttackDelaHurtSoundCounter = 0;
            }

            if (this.piranhaAttackDelayCounter > 7)
            {
                this.piranhaAttacking = true;
            }
            else
            {
                if (isTouchingGround || IsInMidFlight)
                {
                    this.piranhaAttacking = false;
                }
            }

            if (this.evacuationSuccessOnBoardHeli == true)
            {
                this.piranhaAttacking = false;
            }

            if (this.IsUnderWater == true || this.piranhaAttacking == true)
            {
                RumbleManager.AddRumbleForce(RumblerType.Water);
            }

            // Head push per frame is the random direction (components drawn with amount 0.5) times
            // 0.14, so up to 0.07 radians per frame for the whole cycle.
            float shake_amount = 0.14f;

            


            if (this.piranhaAttacking == true)
            {
                if (this.piranhaAttackCount >= this.piranhaAttackDuration)
                {
                    piranhaAttackCount = 0;
                }

                if (this.piranhaAttackCount == 0)
                {
                    this.piranhaAttackMovement = new Vector2(GenerateRandom.FloatPositiveOrNegative(0.5f), GenerateRandom.FloatPositiveOrNegative(0.5f));
                    this.piranhaAttackDuration = GenerateRandom.Integer(3, 5);
                }

                // Only the first frame of each cycle deals damage and plays effects. Story mode
                // sends a message; online mode applies damage directly.
                bool show_hurt_message = this.piranhaAttackCount == 0;
                if (show_hurt_message == true)
                {
                    // bite!
                    if (inOfflineStoryMode == true)
                    {
                        this.healthWeaponsAndItems.Message_DelaHasBeenHitByPiranha(false);
                    }
                    else
                    {
                        // online version
                        bool wasAlive = this.onlineExtraInfo.IsAlive();
                        this.onlineExtraInfo.TakeDamage_Piranha();
                        bool isAlive = this.onlineExtraInfo.IsAlive();

                        // A death is credited only on the alive-to-dead transition, so later bites
                        // on a dead player do not add deaths.
                        if (isAlive == false)
                        {
                            if (wasAlive == true)
                            {
                                IncrementDeathsFromPiranhas();
                            }
                        }
                    }

                    // Sound and blood choice by bite number: the hurt voice every 14th bite,
                    // splash every 3rd, teeth every 4th, blood every 2nd. Bite 0 triggers all
                    // four.
                    if (this.piranhaAttackDelaHurtSoundCounter % 14 == 0)
                    {
                        AudioManager.PlaySound(SoundNames.DelaHurt1);
                    }
                    
                    if (this.piranhaAttackDelaHurtSoundCounter % 3 == 0)
                    {
                        AudioManager.PlaySound(SoundNames.FishSplash);
                    }
                    if (this.piranhaAttackDelaHurtSoundCounter % 4 == 0)
                    {
                        AudioManager.PlaySound(SoundNames.FishTeeth);
                    }
                    if (this.piranhaAttackDelaHurtSoundCounter % 2 == 0)
                    {
                        GetOurBloodHazeRenderer().AddBloodSplats_PiranhaBites();
                    }

                    this.piranhaAttackDelaHurtSoundCounter++;
                }

                this.piranhaAttackCount++;

                return this.piranhaAttackMovement * shake_amount;
            }
            else
            {
                this.piranhaAttackMovement = default(Vector2);
                this.piranhaAttackCount = 0;
                this.piranhaAttackDuration = 0;
            }

            return default(Vector2);
        }

        /// <summary>
        /// Starts from the first local member and switches to the second for the player-two slot.
        /// Nothing is counted when the member is null.
        /// </summary>
        private void IncrementDeathsFromPiranhas()
        {
            SessionMember member = OnlineMultiplayerManager.sessionMember_FirstLocalPlayer;
            if (this.playerNameAndView == SplitscreenPlayer.One_LHS_Della)
            {
                member = OnlineMultiplayerManager.sessionMember_FirstLocalPlayer;
            }
            else if (this.playerNameAndView == SplitscreenPlayer.Two_RHS_Eric)
            {
                member = OnlineMultiplayerManager.sessionMember_SecondLocalPlayer;
            }

            if (member != null)
            {
                member.numDeaths++;
            }
        }

        private void Update_Weapons_OnlineVersion()
        {
            // Dead online players get their weapon pulled fully back. Sim_RunBuildUp has already
            // set this value earlier in the frame, so this overrides it for the gun matrix built
            // below.
            if (this.onlineExtraInfo.IsAlive() == false)
            {
                this.runningMoveWeaponBack = 1.0f;
            }

            healthWeaponsAndItems.UpdateWeapons();
            CalculateGunPosition();
            CalculateGunPositionParticlesMatrixForOtherView();
            
            // Advances punch, push and block counters after the gun matrix so hit boxes use this
            // frame's look direction.
            Update_RunAndPunchCounters();
        }

        public void FireShotInOnlineWorld()
        {
        }
        
        /// <summary>
        /// Setting positionLastFrame too makes the bobble see zero travel, so a teleport causes no
        /// head bob or footstep.
        /// </summary>
        public void SetPosition_OnlineVersion(Vector3 pos)
        {
            this.position = pos;
            
            positionLastFrame = pos;
        }

        /// <summary>
        /// W carries the heading in radians, written straight into headHeading for the next
        /// rotation rebuild.
        /// </summary>
        public void SetPosition_OnlineVersion(Vector4 pos_and_heading)
        {
            this.position = new Vector3(pos_and_heading.X, pos_and_heading.Y, pos_and_heading.Z);

            positionLastFrame = position;
            
            this.headHeading = pos_and_heading.W;
        }

        /// <summary>
        /// Clears motion, water, piranha, evacuation, falling, jet, animation, shake and run state
        /// for a respawn. Position, fuel, run energy and the spin state are not touched here.
        /// </summary>
        public void RespawnResetOnlineWorld()
        {
            this.EyeDirection = Vector3.UnitZ;

            rotation = Matrix.Identity;

            this.headHeading = 0;
            this.headPitch = 0;
            this.headBank = 0;
            this.simGravity = 0;
            this.simSpeed = default(Vector3);
            this.IsUnderWater = false;
            this.framesUnderwater = 0;
            this.isLightOn = false;
            
            this.piranhaAttacking = false;
            this.piranhaAttackDelayCounter = 0;
            this.piranhaAttackMovement = default(Vector2);
            this.piranhaAttackCount = 0;
            this.piranhaAttackDuration = 0;

            this.evacuationSuccessOnBoardHeli = false;
            this.evacFramesSoFar = 0;
            this.evacFlyAwayHeight = 0f;


            this.numFramesFalling = 0;
            this.numFramesTouchingGround_FootstepSoundHack = 0;
            this.distanceFallenSoFar = 0f;

            this.speedWhenStoppedFromFalling = 0f;

            this.jetForceCountdown = 0;
            this.jetsActiveCounter.Reset();

            this.dudeAnimation.Reset();

            this.numFramesOffGroundForJetpack = 0;

            this.headShockCounter = 0;
            this.headShockDirection = default(Vector2);
            this.headShockGunRecoilCounter = 0;
            this.headShockGunRecoilDirection = default(Vector2);

            this.runSpeedBuildUp = 0f;
            this.runningMoveWeaponBack = 0f;

            this.travelMovedLastFrame = 0f;
        }

        
        /// <summary>
        /// Returns null when the slot is neither player one nor player two.
        /// </summary>
        public SessionMember GetCharactersSessionMember()
        {
            SessionMember member = null;

            if (this.playerNameAndView == SplitscreenPlayer.One_LHS_Della)
            {
                member = OnlineMultiplayerManager.sessionMember_FirstLocalPlayer;
            }
            else if (this.playerNameAndView == SplitscreenPlayer.Two_RHS_Eric)
            {
                member = OnlineMultiplayerManager.sessionMember_SecondLocalPlayer;
            }

            return member;
        }


        public void GetAndDisseminateNetworkMessagesReceivedThisFrame()
        {
        }
        
        /// <summary>
        /// The scoreboard is drawn at half opacity while its button is held, otherwise fully
        /// transparent.
        /// </summary>
        public float GetScoreboardAlpha()
        {
            if (!this.onlineExtraInfo.scoreMenuButtonDown)
            {
                return 0;
            }
            else
            {
                float opacity = 0.5f;
                return opacity;
            }
        }

        
        /// <summary>
        /// Axis-aligned box test around the eye. Vertically it accepts from 2.0 below to 0.4 above
        /// (eye Y 10 accepts 8.0..10.4), and ±0.3 on X and Z.
        /// </summary>
        public bool IsPlasmaColliding(Vector3 plasma_pos)
        {
            if (plasma_pos.Y < EyePosition.Y - 1.7f - 0.3f)
                return false;

            if (plasma_pos.Y > EyePosition.Y + 0.1f + 0.3f)
                return false;

            if (plasma_pos.X < EyePosition.X - 0.3f)
                return false;
            if (plasma_pos.X > EyePosition.X + 0.3f)
                return false;
            if (plasma_pos.Z < EyePosition.Z - 0.3f)
                return false;
            if (plasma_pos.Z > EyePosition.Z + 0.3f)
                return false;

            return true;
        }
        
        public bool IsInJetPackMode
        {
            get
            {
                return this.haveJetpack;
            }
        }

        public bool IsPlayStyle_Messenger
        {
            get
            {
                return isPlayStyle_Messenger;
            }
        }

        public void SetJetpackMode(bool do_we_have_jetpack)
        {
            this.haveJetpack = do_we_have_jetpack;
        }

        public void SetPlayStyleMode(bool is_fast_messenger)
        {
            this.isPlayStyle_Messenger = is_fast_messenger;
        }

        

        public bool IsInMidFlight_OLD
        {
            get
            {
                // Older mid-flight rule: jetpack owned, not in water, off the ground for more than
                // 2 frames and jet countdown still running.
                return IsUnderWater == false && numFramesOffGroundForJetpack > 2 && jetForceCountdown > 0 && IsInJetPackMode;
            }
        }

        public bool IsInMidFlight
        {
            get
            {
                // Mid-flight means out of water with a forward boost past its tenth frame. It ends
                // piranha attacks and raises jog speed in jetpack mode.
                return IsUnderWater == false && onlineExtraInfo.IsForwardBoostActiveAndPastFrame10();
            }
        }

        private float RotationSpeed
        {
            get { return rotationSpeed; }
            set { rotationSpeed = value; }
        }
        private float ForwardMovementSpeed
        {
            get { return forwardMovementSpeed; }
            set { forwardMovementSpeed = value; }
        }
        private float UpDownLeftRightMovementSpeed
        {
            get { return upDownLeftRightMovementSpeed; }
            set { upDownLeftRightMovementSpeed = value; }
        }
        public void SetFOV(float field_of_view)
        {
            this.fov = field_of_view;
        }

        /// <summary>
        /// Lerps 45° to 60° (in radians) by the 0..1 speed distortion.
        /// </summary>
        private float CalculateFieldOfViewWithSpeedDistortion_ZDQ1(float speed_distortion_0_1)
        {
            float normal_zdq1 = MathHelper.ToRadians(45f);
            float max_zdq1 = MathHelper.ToRadians(60f);
            return MathHelper.Lerp(normal_zdq1, max_zdq1, speed_distortion_0_1);
        }

        /// <summary>
        /// Base field of view is 45° (0.785 rad), or 1.38367 rad in a two-player game. Full speed
        /// distortion adds 0.2618 rad, which is 15°, so a run build-up of 0.5 adds 7.5°.
        /// </summary>
        private float CalculateFieldOfViewWithSpeedDistortion(float speed_distortion_0_1)
        {
            float normal = MathHelper.ToRadians(45f);

            if (World.IsTwoPlayerGame())
            {
                normal = 1.38367f;
            }

            float max = 0.2618f;
            return MathHelper.Lerp(normal, normal + max, speed_distortion_0_1);
        }
        /// <summary>
        /// Builds the initial state. The collision and weapon helper objects are created before
        /// InitialiseDelaWeapons builds the curves and before the online extras exist, so
        /// DelaHealthWeaponsItemsAndScore receives an instance whose online state is not yet
        /// created.
        /// </summary>
        public Dela(SplitscreenPlayer name_view)
        {
            this.playerNameAndView = name_view;

            #region RenderingState
            ViewMatrix = Matrix.Identity;
            ProjectionMatrix = Matrix.Identity;
            EyePosition = default(Vector3);
            EyeDirection = Vector3.UnitZ;
            takeDamageHitBox = default(BoundingBox);
            #endregion RenderingState


            #region Fields

            #region SimulationState
            rotation = Matrix.Identity;
            position = Vector3.Zero;
            positionLastFrame = Vector3.Zero;
            headBobbleCyclePosition = 0f;
            headBobbleEffectStrength = 0f;
            footstepHelper = new DelaFootstepActivate(0.2f);

            headShockShake = default(Vector3);
            // Grenade shake runs over a 7-step counter.
            headShockShakeCycler = new CounterStopAtEnd(7);

            headHeadbuttPushEffect = default(Vector3);

            rotationSpeed = 0.05f;
            forwardMovementSpeed = 0.05f;
            upDownLeftRightMovementSpeed = 0.01f;


            fov_just_delas_eyes = CalculateFieldOfViewWithSpeedDistortion(0f);
            fov = fov_just_delas_eyes;


            aspectRatio = 16f / 9f;
            nearPlane = 0.1f;
            farPlane = 1100f;



            // A projection is built at once so it is valid before the first update;
            // CalculateProjectionMatrix replaces it each frame with the split-screen aspect.
            this.ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(this.fov, this.aspectRatio, this.nearPlane, this.farPlane);

            // PointTowards2 makes the camera look from (0, 5, 16) at the origin. The heading and
            // pitch set just after take over at the next rotation rebuild.
            this.SetPosition(0f, 5f, 16f);
            this.PointTowards2(new Vector3(0f, 0f, 0f));


            headHeading = 0f;
            headPitch = 0f;
            headBank = 0f;


            this.simGravity = 0f;
            this.simSpeed = default(Vector3);
            this.canReactToSpecialCubes = false;
            this.isTouchingGround = false;
            this.isTouchingWall = false;

            this.lastOnGroundFramesAgo = 0;

            headMotion_framesTurningFast = 0;
            headMotion_framesTurningFast_Pitch = 0;

            previousFrameRightAnalogue = default(Vector2);

            IsUnderWater = false;
            this.framesUnderwater = 0;
            isLightOn = false;

            healthWeaponsAndItems = new DelaHealthWeaponsItemsAndScore(this);

            gunPositionMatrix = Matrix.Identity;
            gunPositionMatrix_ForOtherViewer = Matrix.Identity;

            piranhaAttacking = false;
            piranhaAttackDelayCounter = 0;
            piranhaAttackMovement = default(Vector2);
            piranhaAttackCount = 0;
            piranhaAttackDuration = 0;

            this.evacuationSuccessOnBoardHeli = false;
            this.evacFramesSoFar = 0;
            this.evacFlyAwayHeight = 0f;


            this.isSpin180Active = false;
            this.spin180Counter = 0;
            this.spin180DirectionNegative = false;

            this.numFramesFalling = 0;
            this.numFramesTouchingGround_FootstepSoundHack = 0;
            this.distanceFallenSoFar = 0f;

            this.speedWhenStoppedFromFalling = 0f;

            this.jetForceCountdown = 0;
            // The jet counter runs 14 steps and only gates the start sound in Sim_AddJetPackForce.
            this.jetsActiveCounter = new CounterStopAtEnd(14);

            this.dudeAnimation = new DudeAnimate();

            this.numFramesOffGroundForJetpack = 0;

            this.jetFuelLevel = 1f;
            this.runEnergyLevel = 1f;

            this.haveJetpack = false;
            this.isPlayStyle_Messenger = false;


            this.lastFramesFocalDistance = MaxStereo3DFocalDistance;
            this.activeFocalDistance = MaxStereo3DFocalDistance;
            this.zombieFocalDistance = MaxStereo3DFocalDistance;

            this.delaShootingRay = new Ray(default(Vector3), Vector3.Up);

            this.armPunchCounter = new CounterStopAtEnd(10);
            this.armPushCounter = new CounterStopAtEnd(9);
            // The block counter starts at 18 steps; StartArmBlock replaces it with a 19-step
            // counter.
            this.armBlockCounter = new CounterStopAtEnd(19 - 1);
            this.grenadeIsInPunchingHand = false;
            this.parryHasBlockedIncomingAttack = false;

            this.headShockCounter = 0;
            this.headShockDirection = default(Vector2);
            this.headShockGunRecoilCounter = 0;
            this.headShockGunRecoilDirection = default(Vector2);

            this.runSpeedBuildUp = 0f;
            this.runningMoveWeaponBack = 0f;
            this.isRunToggledOn = false;

            this.travelMovedLastFrame = 0f;

            this.ambientLightFromHandPosition = 0f;
            this.cut3DEffect = 1f;



            this.emitters_AttachedToGunMuzzle = new CubeEmitterInstanceList();
            this.emitters_AttachedToGunMuzzle_OtherPlayerView = new CubeEmitterInstanceList();
            this.emitters_Body = new CubeEmitterInstanceList();
            this.emitters_World = new CubeEmitterInstanceList();
            #endregion SimulationState

            #endregion Fields

            this.InitialiseDelaWeapons();



            Initialize_OnlineMultiplayerExtras();
            playerSkin = CharacterSelectorNames.C1_Bryce;
        }

        /// <summary>
        /// Offline per-frame update. Buttons and movement come first, then an explosion check
        /// against the new position and the world-limit clamp. The hit box, pickups, weapons and
        /// gun matrix follow, then view and eye data, animation, particles and the shield zone. The
        /// helicopter check comes last, so boarding affects movement from the next frame.
        /// </summary>
        internal void Update(InputState inputState)
        {
            UpdateInput(inputState);

            UpdatePosition_UserInput_OfflineRobotGame(inputState);
            UpdateExplosionCheck();

            FindCloseCubesInView();

            RestrictCameraToCameraWorldLimits();
            Update_BoundingVolume();
            Update_Pickups();
            Update_Weapons();
            healthWeaponsAndItems.Update();
            
            ViewMatrix = GetViewMatrixWithHeadBobble();
            CalculateProjectionMatrix();
            EyePosition = GetEyePositionWithBobble();
            EyeDirection = GetDirection();

            UpdateAnimations();

            UpdatePiranhaRedHazeAndRumble();
            UpdateParticles();

            debug_AddShield();

            CheckForHelicopterEvac();

            AudioManager.HackPan_Set3DSound_Listener_NewVersion(EyePosition, this.rotation, this.playerNameAndView);
        }

        /// <summary>
        /// While a shield is active, draws a light blue zone at the feet (1.7 below the eye). Its
        /// alpha is the fade-out value plus a flash of 0.3 that shrinks linearly over 17 frames,
        /// for example +0.15 after 8.5 frames.
        /// </summary>
        private void debug_AddShield()
        {
            if (this.onlineExtraInfo.IsShieldActive() == false)
            {
                return;
            }

            int framesSince = this.onlineExtraInfo.GetTimeSinceShieldActivated();
            float alpha = this.onlineExtraInfo.GetShieldColourAlphaForFadeOut();





            Vector3 pos = this.position;
            pos.Y += -1.7f;

            alpha += (1f - GeneralMathsHelpers.MapToBetween0And1(0f, 17f, framesSince)) * 0.3f;
            Renderer.zoneRenderer.AddZoneToBeRendered(pos, Color.LightBlue, 0.59f, 1.0f, 2.6f, alpha);
        }


        /// <summary>
        /// Gathers alive, hit, firing, score, deaths, health, skin and boost state, copies current
        /// health into the session member, and sends one movement message followed by the local
        /// data package. The position sent is the eye position without bobble.
        /// </summary>
        public void Update_SendNetworkData()
        {
            bool alive = this.onlineExtraInfo.IsAlive();
            bool inactive = true;
            bool invincible = this.onlineExtraInfo.IsInvincible();
            bool hit = this.onlineExtraInfo.WereWeHitThisFrame();
            bool firing = this.onlineExtraInfo.IsFiringWeapon();
            bool hitSomeone = this.onlineExtraInfo.DidWeHitAnOpponentThisFrame();
            int hit_players_id = this.onlineExtraInfo.DidWeHitAnOpponentThisFrame_PlayersID();
            int score = 0;
            int play_skin = 0;
            int health = this.onlineExtraInfo.playerHealth;
            bool die = this.onlineExtraInfo.AreWeDieing();
            int killed_by_id = 0;
            int frame_counter = 0;
            int deaths = 0;
            bool boost_on = this.onlineExtraInfo.IsUsingJetpackToBoostOrHover();


            // The world frame counter is sent with each message.
            frame_counter = World.onlineWorld.GetFrameCounter();
            SessionMember member = this.GetCharactersSessionMember();
            if (member != null)
            {
                score = member.playerKills;
                deaths = member.numDeaths;
                killed_by_id = member.killedByID;
                member.playerHealth = this.onlineExtraInfo.playerHealth;

                play_skin = member.playerCaptures;
            }
            
            play_skin = this.GetPlayerSkinByte();

            OnlineMultiplayerManager.SendMessage_CharacterMovementData(GetPosition(), GetBody_Heading(), alive, inactive, invincible, hit, firing, hitSomeone, hit_players_id, score, play_skin, frame_counter, die, killed_by_id, deaths, health,boost_on, false);
            OnlineMultiplayerManager.SendDataPackage_LocalPlayer(this.playerNameAndView);
        }

        /// <summary>
        /// The animation is told the current weapon and health before it advances, so death and
        /// weapon changes show in the same frame.
        /// </summary>
        private void UpdateAnimations()
        {
            this.dudeAnimation.SetCurrentWeaponWeAreHolding(this.healthWeaponsAndItems.GetCurrentWeaponType());
            this.dudeAnimation.CheckForDeath(this.healthWeaponsAndItems.player_Health);
            this.dudeAnimation.Update();
        }
        /// <summary>
        /// Boarding is latched: once inside jump reach, the helicopter is told and the hanging
        /// animation starts. After that only the evacuation frame count advances.
        /// </summary>
        private void CheckForHelicopterEvac()
        {
            if (this.evacuationSuccessOnBoardHeli == false)
            {
                if (World.evacHeli.Dela_IsWithinJumpReach(this.position) == true)
                {
                    this.evacuationSuccessOnBoardHeli = true;
                    World.evacHeli.PlayerIsBoarding(this.playerNameAndView,this.position);
                    this.dudeAnimation.SetIsCurrentlyHangingFromHelicopter(true);
                }
            }
            else
            {
                this.evacFramesSoFar++;
            }
        }
        
        /// <summary>
        /// Offline buttons: right shoulder toggles the torch with a sound, and right stick toggles
        /// the sniper scope. Repeating firearms fire on every held frame, others only on the press.
        /// B uses first aid, Y swaps weapons and X reloads.
        /// </summary>
        private void UpdateInput(InputState inputState)
        {
            if (IsControlInputAllowed() == false)
            {
                return;
            }

            if (inputState.Player_IsButtonPressed(Buttons.RightShoulder))
            {
                AudioManager.PlaySound(SoundNames.TorchSwitch);

                isLightOn = !isLightOn;
            }

            if (inputState.Player_IsButtonPressed(Buttons.RightStick))
            {
                healthWeaponsAndItems.ToggleSniperMode();
            }

            if (healthWeaponsAndItems.IsFirearmRepeatingType())
            {
                bool fireInstant = inputState.Player_IsButtonPressed(Buttons.RightTrigger);
                if (fireInstant || inputState.Player_IsButtonDown(Buttons.RightTrigger))
                {
                    healthWeaponsAndItems.FireWeapon(this, GetShootingRay(), fireInstant);
                }
            }
            else
            {
                if (inputState.Player_IsButtonPressed(Buttons.RightTrigger))
                {
                    healthWeaponsAndItems.FireWeapon(this, GetShootingRay());
                }
            }   

            if (inputState.Player_IsButtonPressed(Buttons.B))
            {
                healthWeaponsAndItems.UseFirstAidPack();
            }

            if (inputState.Player_IsButtonPressed(Buttons.Y))
            {
                healthWeaponsAndItems.DelaAttempt_WeaponSwap();
            }

            if (inputState.Player_IsButtonPressed(Buttons.X))
            {
                healthWeaponsAndItems.DelaAttempt_ReloadWeapon(); 
            }
        }

        /// <summary>
        /// Starts a punch only when no punch, push or block is already running and the character is
        /// not on the helicopter.
        /// </summary>
        private void UpdateInput_CombatMoves(InputState inputState)
        {
            if (this.armBlockCounter.IsCounting == true)
            {
                return;
            }

            if (this.armPushCounter.IsCounting == true)
            {
                return;
            }

            if (this.armPunchCounter.IsCounting == true)
            {
                return;
            }

            if (evacuationSuccessOnBoardHeli == true)
            {
                return;
            }

            StartArmPunch(false);
            dudeAnimation.StartPunch();
        }

        /// <summary>
        /// Box 0.5 wide on X and Z, running from 1.6 below the eye to 0.2 above it. An eye at Y 10
        /// covers 8.4..10.2.
        /// </summary>
        private void Update_BoundingVolume()
        {
            float xyExtent = 0.25f;

            float yExtentDown = 1.6f;
            float yExtentUp = 0.2f;

            takeDamageHitBox = new BoundingBox(this.position + new Vector3(-xyExtent, -yExtentDown, -xyExtent), this.position + new Vector3(xyExtent, yExtentUp, xyExtent));

        }

        /// <summary>
        /// Applies any nearby pickup to the matching weapon or item. The item starts as NotInUse in
        /// case nothing is found.
        /// </summary>
        private void Update_Pickups()
        {
            PickupItemNames item = PickupItemNames.NotInUse;
            bool found_pickup_item = World.pickupManager.GetAnyCloseByPickup(this.position, out item);

            if (found_pickup_item == true)
            {
                switch (item)
                {
                    case PickupItemNames.MachineGun:
                        healthWeaponsAndItems.PickupWeapon(WeaponNames.MachineGun);
                        break;

                    case PickupItemNames.Shotgun:
                        healthWeaponsAndItems.PickupWeapon(WeaponNames.Shotgun);
                        break;

                    case PickupItemNames.FlameThrower:
                        healthWeaponsAndItems.PickupWeapon(WeaponNames.FlameThrower);
                        break;

                    case PickupItemNames.Rifle:
                        healthWeaponsAndItems.PickupWeapon(WeaponNames.Rifle);
                        break;

                    case PickupItemNames.Ammo:
                        healthWeaponsAndItems.PickupAmmo();
                        break;

                    case PickupItemNames.BioHazard:
                        healthWeaponsAndItems.PickupBioHazard();
                        break;

                    case PickupItemNames.Grenades:
                        healthWeaponsAndItems.PickupGrenades();
                        break;

                    case PickupItemNames.Heatlh_FirstAidPack:
                        healthWeaponsAndItems.PickupFirstAidPack();
                        break;
                }
            }

            // Unless the messenger style is on, the grenade limit is applied every frame,
            // including frames with no pickup.
            if (isPlayStyle_Messenger == false)
            {
                healthWeaponsAndItems.RestrictNumberOfGrenadesCarriedByMartialArtsMaster();
            }
        }
        
        private void Update_Weapons()
        {
            healthWeaponsAndItems.UpdateWeapons();
            CalculateGunPosition();
            CalculateGunPositionParticlesMatrixForOtherView();            

            Update_RunAndPunchCounters();
        }
        
        /// <summary>
        /// The current-weapon getters below all read the weapon returned here and expect it to be
        /// non-null.
        /// </summary>
        private FirearmWeapon GetCurrentWeapon()
        {
            return healthWeaponsAndItems.GetCurrentWeapon();
        }
        public WeaponNames GetCurrentWeapon_Type()
        {
            FirearmWeapon weapon = GetCurrentWeapon();
            return weapon.weaponType;
        }
        private float GetCurrentWeapon_RecoilAmount()
        {
            FirearmWeapon weapon = GetCurrentWeapon();
            return weapon.GetRecoil();
        }
        private float GetCurrentWeapon_ReloadAnimPosition()
        {
            FirearmWeapon weapon = GetCurrentWeapon();
            return weapon.GetReload();
        }
        private float GetCurrentWeapon_SwapOutAnimPosition()
        {
            FirearmWeapon weapon = GetCurrentWeapon();
            return weapon.GetSwapOutPosition();
        }
        private bool GetCurrentWeapon_IsSwappingOut()
        {
            FirearmWeapon weapon = GetCurrentWeapon();
            return weapon.weaponState == WeaponState.SwappingWeaponOut;
        }
        private float GetCurrentWeapon_SwapInAnimPosition()
        {
            FirearmWeapon weapon = GetCurrentWeapon();
            return weapon.GetSwapInPosition();
        }
        private bool GetCurrentWeapon_IsSwappingIn()
        {
            FirearmWeapon weapon = GetCurrentWeapon();
            return weapon.weaponState == WeaponState.SwappingWeaponIn;
        }
        #region camera

        public float GetCurrentWeapon_MuzzleFlashIntensity()
        {
            FirearmWeapon weapon = GetCurrentWeapon();
            return weapon.GetCurrentWeapon_MuzzleFlashIntensity();
        }
        public Vector3 GetCurrentWeapon_MuzzleFlashColour()
        {
            FirearmWeapon weapon = GetCurrentWeapon();
            return weapon.GetCurrentWeapon_MuzzleFlashColour();
        }
        /// <summary>
        /// Returns 1 or 0 as a float so it can be used directly as a multiplier; any intensity
        /// above 0.001 counts as on.
        /// </summary>
        public float GetCurrentWeapon_IsMuzzleFlashOn()
        {
            if (GetCurrentWeapon_MuzzleFlashIntensity() > 0.001f)
            {
                return 1.0f;
            }
            return 0.0f;
        }
        public float GetCurrentWeapon_MuzzleFlashRange()
        {
            FirearmWeapon weapon = GetCurrentWeapon();
            return weapon.GetCurrentWeapon_MuzzleFlashRange();
        }
        #endregion camera

        //Modifications
        public void SetPosition(float xx, float yy, float zz)
        {
            this.position.X = xx;
            this.position.Y = yy;
            this.position.Z = zz;
        }
        public void SetPosition(ref Vector3 pos)
        {
            this.position = pos;
        }
        public void SetPosition(Vector3 pos)
        {
            this.position = pos;
        }
        public void SetPositionAndHeading(Vector3 pos, float heading)
        {
            this.position = pos;
            this.headHeading = heading;
        }
        public void SetPositionAndHeading(Vector4 pos_and_heading)
        {
            this.position = new Vector3(pos_and_heading.X, pos_and_heading.Y, pos_and_heading.Z);
            this.headHeading = pos_and_heading.W;
        }
        public void SetRotation(ref Matrix mat)
        {
            this.rotation = mat;
        }
        public void SetRotationToZero()
        {
            this.rotation = Matrix.Identity;
        }
        public void SetPositionToZero()
        {
            this.position = Vector3.Zero;
        }
        /// <summary>
        /// Splits a world matrix into position (its translation) and a rotation with the
        /// translation cleared.
        /// </summary>
        public void SetPositionAndRotation(ref Matrix mat)//Camera position and rotation matrix for traditional multiplication interop with models.
        {
            this.position = mat.Translation;
            this.rotation = mat;
            this.rotation.Translation = Vector3.Zero;
        }
        /// <summary>
        /// Writes each axis as a matrix row, the convention used by MoveInLocalAxes and
        /// ConvertLocalVectorToWorldVector.
        /// </summary>
        public void SetAxes(ref Vector3 pos, ref Vector3 xaxis, ref Vector3 yaxis, ref Vector3 zaxis)
        {
            this.position = pos;
            this.rotation.M11 = xaxis.X; this.rotation.M12 = xaxis.Y; this.rotation.M13 = xaxis.Z; this.rotation.M14 = 0f;
            this.rotation.M21 = yaxis.X; this.rotation.M22 = yaxis.Y; this.rotation.M23 = yaxis.Z; this.rotation.M24 = 0f;
            this.rotation.M31 = zaxis.X; this.rotation.M32 = zaxis.Y; this.rotation.M33 = zaxis.Z; this.rotation.M34 = 0f;
            this.rotation.M41 = 0f; this.rotation.M42 = 0f; this.rotation.M43 = 0f; this.rotation.M44 = 1f;
        }
        /// <summary>
        /// Builds a basis whose third row is the given vector, with X from world-up × z and Y from
        /// z × X. XNA's Forward is the negated third row, so the camera looks opposite the passed
        /// vector. The vector must not be zero or parallel to world up, since the cross product
        /// then has zero length before normalising.
        /// </summary>
        public void SetDirection(Vector3 zAxis)//Sets camera to look in the direction given, with the Y axis pointing up.
        {
            zAxis.Normalize();
            Vector3 xAxis, yAxis;
            Vector3 temp = Vector3.Zero;
            temp.X = 0;
            temp.Y = 1;
            temp.Z = 0;
            Vector3.Cross(ref temp, ref zAxis, out xAxis); xAxis.Normalize(); Vector3.Cross(ref zAxis, ref xAxis, out yAxis);
            this.rotation.M11 = xAxis.X; this.rotation.M21 = yAxis.X; this.rotation.M31 = zAxis.X; this.rotation.M41 = 0f;
            this.rotation.M12 = xAxis.Y; this.rotation.M22 = yAxis.Y; this.rotation.M32 = zAxis.Y; this.rotation.M42 = 0f;
            this.rotation.M13 = xAxis.Z; this.rotation.M23 = yAxis.Z; this.rotation.M33 = zAxis.Z; this.rotation.M43 = 0f;
            this.rotation.M14 = 0f; this.rotation.M24 = 0f; this.rotation.M34 = 0f; this.rotation.M44 = 1f;
        }
        /// <summary>
        /// Forward in XNA is the negated third row, so this is the look direction used for shooting
        /// and punch hit boxes.
        /// </summary>
        public Vector3 GetDirection()
        {
            return this.rotation.Forward;
        }
        public void SetPositionAndDirection(Vector3 pos, Vector3 zAxisDirection)
        {
            this.position = pos;
            this.SetDirection(zAxisDirection);
        }
        /// <summary>
        /// Passes target − position, so the look direction (Forward) ends up pointing away from the
        /// target.
        /// </summary>
        public void PointTowards(Vector3 zPointsTo)
        {
            Vector3 dir = zPointsTo - this.position;
            this.SetDirection(dir);
        }
        /// <summary>
        /// Passes position − target, so the look direction points at the target; the constructor
        /// and ResetForNewLevel use this one.
        /// </summary>
        public void PointTowards2(Vector3 zPointsTo)
        {
            Vector3 dir = this.position - zPointsTo;
            this.SetDirection(dir);
        }
        /// <summary>
        /// Pre-multiplying rotates about the camera's own axis; the world-axis versions below
        /// post-multiply instead.
        /// </summary>
        public void RotateAroundLocalXAxis(float rotx)
        {
            this.rotation = Matrix.CreateRotationX(rotx) * this.rotation;
        }
        public void RotateAroundLocalYAxis(float roty)
        {
            this.rotation = Matrix.CreateRotationY(roty) * this.rotation;
        }
        public void RotateAroundLocalZAxis(float rotz)
        {
            this.rotation = Matrix.CreateRotationZ(rotz) * this.rotation;
        }
        public void RotateAroundWorldXAxis(float rotx)
        {
            this.rotation = this.rotation * Matrix.CreateRotationX(rotx);
        }
        public void RotateAroundWorldYAxis(float roty)
        {
            this.rotation = this.rotation * Matrix.CreateRotationY(roty);
        }
        public void RotateAroundWorldZAxis(float rotz)
        {
            this.rotation = this.rotation * Matrix.CreateRotationZ(rotz);
        }
        /// <summary>
        /// Moves by a camera-space offset using the rotation rows as axes; a negative z moves
        /// toward the look direction.
        /// </summary>
        public void MoveInLocalAxes(float xx, float yy, float zz)
        {
            position.X += rotation.M11 * xx + rotation.M21 * yy + rotation.M31 * zz;
            position.Y += rotation.M12 * xx + rotation.M22 * yy + rotation.M32 * zz;
            position.Z += rotation.M13 * xx + rotation.M23 * yy + rotation.M33 * zz;
        }

        public Vector3 ConvertLocalVectorToWorldVector(float xx, float yy, float zz)
        {
            var vecWorld = new Vector3();

            vecWorld.X =   rotation.M11 * xx   +   rotation.M21 * yy   +   rotation.M31 * zz;
            vecWorld.Y =   rotation.M12 * xx   +   rotation.M22 * yy   +   rotation.M32 * zz;
            vecWorld.Z =   rotation.M13 * xx   +   rotation.M23 * yy   +   rotation.M33 * zz;

            return vecWorld;
        }

        internal Vector3 ConvertLocalVectorToWorldSpacePosition(float xx, float yy, float zz)
        {
            return this.position + ConvertLocalVectorToWorldVector(xx, yy, zz);
        }

        /// <summary>
        /// Tilts the frame by fixed angles (0.34 about X, -0.32 about Y) before the head rotation.
        /// The offset is then placed in that tilted frame and added to the eye.
        /// </summary>
        public Matrix BodyPositionToWorldOrientationAndPosition(float xx,float yy,float zz)
        {
            Matrix mat = rotation;

            mat = Matrix.CreateRotationX(0.34f) * Matrix.CreateRotationY(-0.32f) * mat;

            Vector3 vec = new Vector3();
            vec.X =   mat.M11 * xx   +   mat.M21 * yy   +   mat.M31 * zz;
            vec.Y =   mat.M12 * xx   +   mat.M22 * yy   +   mat.M32 * zz;
            vec.Z =   mat.M13 * xx   +   mat.M23 * yy   +   mat.M33 * zz;
            
            mat.Translation = position + vec;
            return mat;
        }

        

        /// <summary>
        /// Same as BodyPositionToWorldOrientationAndPosition with an extra roll of punch_rot
        /// applied first.
        /// </summary>
        public Matrix BodyPositionToWorldOrientationAndPosition_0(float xx, float yy, float zz, float punch_rot)
        {
            Matrix mat = rotation;

            mat = Matrix.CreateRotationZ(punch_rot) * (Matrix.CreateRotationX(0.34f) * Matrix.CreateRotationY(-0.32f)) * mat;

            Vector3 vec = new Vector3();
            vec.X = mat.M11 * xx + mat.M21 * yy + mat.M31 * zz;
            vec.Y = mat.M12 * xx + mat.M22 * yy + mat.M32 * zz;
            vec.Z = mat.M13 * xx + mat.M23 * yy + mat.M33 * zz;

            mat.Translation = position + vec;

            return mat;
        }

        public Matrix TransformByHeadRotationAndTranslateByPosition(Matrix mat)
        {
            mat = mat * rotation;
            mat.Translation += position;
            return mat;
        }
        public void MoveInLocalAxes(ref Vector3 pos)
        {
            MoveInLocalAxes(pos.X, pos.Y, pos.Z);
        }

        public void MoveInWorldAxes(float xx, float yy, float zz)
        {
            this.position.X += xx;
            this.position.Y += yy;
            this.position.Z += zz;
        }

        public void MoveInWorldAxes(ref Vector3 pos)
        {
            this.position += pos;
        }

        public Matrix GetAxes()
        {
            Matrix TEMP = rotation;
            TEMP.Translation = position;
            return TEMP;
        }
        public void GetAxes(out Matrix mat)
        {
            mat = rotation;
            mat.Translation = position;
        }
        /// <summary>
        /// Uses heading only, with no pitch. At heading 0 it is (0, 0, 1), which points behind the
        /// look direction, so boost code negates it.
        /// </summary>
        public Vector3 GetBody_HeadingVector()
        {
            Matrix mat = Matrix.CreateRotationY(headHeading);
            return Vector3.Transform(Vector3.Backward, mat);
        }

        public Vector3 GetBody_Heading_RightVector()
        {
            Matrix mat = Matrix.CreateRotationY(headHeading);
            return mat.Right;
        }
        public float GetBody_Heading()
        {
            return this.headHeading;
        }
        public Vector3 GetBody_RightVector()
        {
            Matrix mat = Matrix.CreateRotationY(headHeading);
            return Vector3.Transform(Vector3.Right, mat);
        }
        /// <summary>
        /// forward_amount runs along the behind vector (negative is ahead) and right_amount runs
        /// along the heading's right. Both are horizontal only.
        /// </summary>
        public Vector3 GetBody_Vector(float forward_amount, float right_amount)
        {
            Matrix mat = Matrix.CreateRotationY(headHeading);
            return Vector3.Transform(Vector3.Backward, mat) * forward_amount + Vector3.Transform(Vector3.Right, mat) * right_amount;
        }
        /// <summary>
        /// Uses Forward, so positive distances are ahead of the character on the horizontal plane.
        /// </summary>
        public Vector3 GetPositionInFront(float distance_in_front)
        {
            Matrix mat = Matrix.CreateRotationY(headHeading);
            return this.position + Vector3.Transform(Vector3.Forward, mat) * distance_in_front;
        }
        public Vector3 GetPositionInFrontWithOffsetAngle(float distance_in_front, float offset_angle)
        {
            Matrix mat = Matrix.CreateRotationY(headHeading + offset_angle);
            return this.position + Vector3.Transform(Vector3.Forward, mat) * distance_in_front;
        }
        public Vector3 GetPositionInFront(float distance_in_front, float distance_to_right)
        {
            Matrix mat = Matrix.CreateRotationY(headHeading);
            return this.position + Vector3.Transform(Vector3.Forward, mat) * distance_in_front + Vector3.Transform(Vector3.Right, mat) * distance_to_right;
        }

        public Vector3 GetPosition()
        {
            return this.position;
        }

        public Matrix GetRotation()
        {
            return this.rotation;
        }
        /// <summary>
        /// Places character models at the feet, 1.7 below the eye.
        /// </summary>
        public Matrix GetPositionForDudes()
        {
            Vector3 rot_pos = this.position;
            rot_pos.Y -= 1.7f;

            return Matrix.CreateTranslation(rot_pos);
        }
        public Matrix GetPositionRotationForDudes()
        {
            Vector3 rot_pos = this.position;
            rot_pos.Y -= 1.7f;

            // Adds π so the model, which faces the opposite way from the camera basis, turns
            // toward the look direction.
            return Matrix.CreateRotationY(headHeading + MathHelper.Pi) * Matrix.CreateTranslation(rot_pos);
        }
        public Vector3 GetEyePositionWithBobble()
        {
            Vector3 cameraHeadBobbleWorldSpace = Sim_GetHeadBobble_WorldSpaceCameraOffset();

            Vector3 eyepos1 = position + cameraHeadBobbleWorldSpace;

            return eyepos1;
        }

        public Vector3 GetCameraUp()
        {
            return this.rotation.Up;
        }

        
        public Vector3 GetCameraRight()
        {
            return this.rotation.Right;
        }

        
        public Matrix GetGunPosition_old(WeaponNames name)
        {
            
                Vector3 gun_position = Vector3.Normalize(this.GetDirection()) * 2.0f;

                gun_position += this.position;
                return Matrix.CreateTranslation(gun_position);
            
        }

        /// <summary>
        /// Multiplies 0..1 factors, so any one of them at 0 hides the laser. Recoil or reload at
        /// 0.2 or more, swapping, the flamethrower, the rifle scope view, the HUD intro before 0.7
        /// and running pull-back at 0.2 or more each do so. Example: recoil 0.1 gives a factor of
        /// 0.5.
        /// </summary>
        public float CalculateLaserSightIsReady()
        {
            var weapon_recoil_0_1 = 1.0f - GeneralMathsHelpers.MapToBetween0And1(0f, 0.2f, GetCurrentWeapon_RecoilAmount());
            var weapon_reload_0_1 = 1.0f - GeneralMathsHelpers.MapToBetween0And1(0f, 0.2f, GetCurrentWeapon_ReloadAnimPosition());

            bool swapping1 = (GetCurrentWeapon_IsSwappingIn() || GetCurrentWeapon_IsSwappingOut());
            float weaponSwappingZeroOrOne = swapping1 ? 0f : 1f;

            WeaponNames nameType = healthWeaponsAndItems.GetCurrentWeaponType();
            float flameThrowerZeroOrOne = nameType == WeaponNames.FlameThrower ? 0f : 1f;


            if (nameType == WeaponNames.Rifle)
            {
                if (healthWeaponsAndItems.IsInSniperMode_ShowScope() == true)
                {
                    flameThrowerZeroOrOne = 0f;
                }
            }
            float intro = GeneralMathsHelpers.MapToBetween0And1(0.7f - 0f, 1.0f - 0f, World.aiMasterBrain.LevelIntro_HUDFadeInValue());
            float runningCountsZeroOrOne = 1f - GeneralMathsHelpers.MapToBetween0And1(0f, 0.2f, runningMoveWeaponBack);
            return weapon_recoil_0_1 * weapon_reload_0_1 * weaponSwappingZeroOrOne * flameThrowerZeroOrOne * intro * runningCountsZeroOrOne;
        }
        /// <summary>
        /// Returns the point along the shooting ray at the eased focal distance.
        /// </summary>
        public Vector3 CalculateLaserSpotlight()
        {
            Ray ray = GetShootingRay();
            float best_dist1 = Math.Min(this.zombieFocalDistance, this.lastFramesFocalDistance);
            best_dist1 = Math.Max(MinStereo3DFocalDistance, this.lastFramesFocalDistance);

            return ray.Position + ray.Direction * activeFocalDistance;
        }
        
        public float CalculateLaserLength()
        {
            return activeFocalDistance;
        }

        /// <summary>
        /// Builds the first-person gun matrix. The gun is rotated by bobble, recoil, reload and
        /// swap angles, then the camera rotation is applied, and it is placed at camera offset
        /// (0.22 right, 0.22 down, 0.47 ahead) plus a backward recoil and swap push.
        /// </summary>
        public void CalculateGunPosition()
        {

            float globalOffset = -0.47f;

            float Ypos = -0.22f;
            float Xpos = 0.22f;

            float upYpath = 0.15f;

            float bobAmount = 0.06f;
            float bobble = Sim_GetHeadBobble_GunWaveAmount();
            float recoil = GetCurrentWeapon_RecoilAmount();
            float recoilMovement = WeaponAnims.GetPistolRecoilCurve(recoil);

            float gun_shuffle = GetCurrentWeapon_SwapOutAnimPosition();
            float gun_shuffle_in = GetCurrentWeapon_SwapInAnimPosition();

            float gun_shuffle_1 = 0;
            float gun_shuffle_2 = 0;
            // Swapping out lowers the gun as the swap position grows; swapping in uses 1 −
            // position, so the gun rises back.
            if (GetCurrentWeapon_IsSwappingOut() == true)
            {
                gun_shuffle_2 = gun_shuffle;
                gun_shuffle_1 = gun_shuffle;
            }
            if (GetCurrentWeapon_IsSwappingIn() == true)
            {
                gun_shuffle_2 = 1.0f - gun_shuffle_in;
                gun_shuffle_1 = 1.0f - gun_shuffle_in;
            }

            // Before the HUD has faded in, or while running, the gun is pushed down and back by up
            // to 1 each.
            gun_shuffle_1 += (1f - World.aiMasterBrain.LevelIntro_HUDFadeInValue()) * 1.0f + runningMoveWeaponBack;
            gun_shuffle_2 += (1f - World.aiMasterBrain.LevelIntro_HUDFadeInValue()) * 1.0f + runningMoveWeaponBack;

            WeaponNames nameType = GetCurrentWeapon_Type();
            // The flamethrower gets no upward path, no bob and 10% recoil; the pistol gets 80%
            // recoil and the rest 70%.
            if (nameType == WeaponNames.FlameThrower)
            {
                upYpath = 0;
                bobAmount = 0;

                recoilMovement *= 0.1f;
            }
            else if (nameType == WeaponNames.Pistol)
            {
                recoilMovement = recoilMovement * 0.8f;
            }
            else
            {
                recoilMovement = recoilMovement * 0.7f;
            }


            float reload2 = GetCurrentWeapon_ReloadAnimPosition();
            float reloadMovement = WeaponAnims.GetPistolReloadCurve(reload2);


            // The Y rotation of −π/2 plus small offsets turns the gun model, and the X rotation
            // tilts it by bob, recoil, reload and swap.
            Matrix mat = Matrix.CreateRotationY(-MathHelper.PiOver2 + upYpath + bobble + reloadMovement) * Matrix.CreateRotationX(bobAmount + recoilMovement + reloadMovement - gun_shuffle_2);



            Matrix result = mat * rotation;

            // Positive local z is behind the look direction, so recoil and swap amounts, scaled by
            // 0.3788, pull the gun back toward the camera.
            float pistol_recoilMovement = (recoilMovement + gun_shuffle_1) * 0.3788f;



            Vector3 vec = ConvertLocalVectorToWorldVector(Xpos, Ypos, globalOffset + pistol_recoilMovement);

            vec += position;
            result.Translation = vec;



            gunPositionMatrix = result;
        }
        /// <summary>
        /// Gun matrix for how the other player sees this character: yaw from heading −π/2, roll
        /// from pitch only for the flamethrower. It is then offset per weapon using heading only.
        /// </summary>
        private void CalculateGunPositionParticlesMatrixForOtherView()
        {
            float angle = -this.headPitch;

            WeaponNames nameType = healthWeaponsAndItems.GetCurrentWeaponType();
            if (nameType != WeaponNames.FlameThrower)
            {
                angle = 0;
            }

            this.gunPositionMatrix_ForOtherViewer = Matrix.CreateFromYawPitchRoll(this.headHeading - MathHelper.PiOver2,0, angle);

            Vector3 posoffset = this.gunPositionMatrix_ForOtherViewer.Right * 0.88f;
            if (nameType != WeaponNames.FlameThrower)
            {
                posoffset = default(Vector3);
            }

            Vector3 gunOffset = new Vector3(0.800f, 0.198f, 0.627f);
            if (nameType == WeaponNames.Pistol)
            {
                gunOffset = new Vector3(0.920f, 0.230f, 0.570f);
            }
            else if (nameType == WeaponNames.MachineGun)
            {
                gunOffset = new Vector3(0.790f, 0.240f, 0.530f); 
            }
            else if (nameType == WeaponNames.Shotgun)
            {
                gunOffset = new Vector3(1.080f, 0.240f, 0.530f);
            }
            else if (nameType == WeaponNames.Rifle)
            {
                gunOffset = new Vector3(1.190f, 0.230f, 0.550f);
            }
            else if (nameType == WeaponNames.FlameThrower)
            {
                gunOffset = new Vector3(0.800f, 0.198f, 0.627f);
            }

            

            if (this.evacuationSuccessOnBoardHeli == true)
            {
                if (nameType == WeaponNames.Pistol)
                {
                    gunOffset = new Vector3(0.570f, 0.230f, 0.690f);
                }
                else if (nameType == WeaponNames.MachineGun)
                {
                    gunOffset = new Vector3(0.790f, 0.240f, 0.680f);
                }
                else if (nameType == WeaponNames.Shotgun)
                {
                    gunOffset = new Vector3(1.080f, 0.240f, 0.690f);
                }
                else if (nameType == WeaponNames.Rifle)
                {
                    gunOffset = new Vector3(1.190f, 0.230f, 0.710f);
                }
                else if (nameType == WeaponNames.FlameThrower)
                {
                    gunOffset = new Vector3(0.83f, 0.198f, 0.787f);
                }
            }

            // The offset's X is ahead of the body, Y is to its right, and Z below the eye. A
            // pistol sits 0.92 ahead, 0.23 right and 0.57 below the eye.
            Vector3 fgunOffset = GetBody_Vector(-gunOffset.X, gunOffset.Y);
            fgunOffset.Y = -gunOffset.Z;


            this.gunPositionMatrix_ForOtherViewer.Translation = position + fgunOffset + posoffset;
        }
        /// <summary>
        /// Returns the matrix cached by CalculateGunPosition for every weapon name, so it is
        /// current only after Update_Weapons has run this frame.
        /// </summary>
        public Matrix GetGunPosition(WeaponNames name)
        {
            return this.gunPositionMatrix;
        }
        /// <summary>
        /// Converts gun-space offsets (forward and left-right are negated to match the gun model's
        /// axes). TransformNormal rotates them without the gun's translation, and the result is
        /// added to the gun position.
        /// </summary>
        public Matrix GetGunMuzzleFlashPosition(float forwardAlongGun, float upInGunSpace, float leftToRightInGunSpace)
        {
            Vector3 gunMuzzleOffset = new Vector3(-forwardAlongGun, upInGunSpace, -leftToRightInGunSpace);

            Vector3.TransformNormal(ref gunMuzzleOffset, ref this.gunPositionMatrix, out gunMuzzleOffset);


            Matrix result = this.gunPositionMatrix;
            result.Translation += gunMuzzleOffset;

            return result;
        }
        public Matrix GetGunMuzzleFlashPosition(Vector3 offsetGunSpace)
        {
            Vector3 gunMuzzleOffset = new Vector3();

            Vector3.TransformNormal(ref offsetGunSpace, ref this.gunPositionMatrix, out gunMuzzleOffset);


            Matrix result = this.gunPositionMatrix;
            result.Translation += gunMuzzleOffset;

            return result;
        }
        public Vector3 GetGunMuzzleFlashPosition_old()
        {
            return this.gunPositionMatrix.Translation + new Vector3(0f, 0.3f, 0f);
        }
        /// <summary>
        /// Muzzle point for the flash light, using the point-light offset table with forward and
        /// sideways negated into gun space.
        /// </summary>
        public Vector3 GetGunMuzzleFlashPosition()
        {
            WeaponNames firearmType = healthWeaponsAndItems.GetCurrentWeaponType();
            Vector3 gunMuzzleOffset = GetMuzzleFlashOffsetForFirearmType_PointLightVersion(firearmType);
            Vector3 gunMuzzleOffset1 = new Vector3(-gunMuzzleOffset.X, gunMuzzleOffset.Y, -gunMuzzleOffset.Z);

            Vector3.TransformNormal(ref gunMuzzleOffset1, ref this.gunPositionMatrix, out gunMuzzleOffset1);



            return this.gunPositionMatrix.Translation + gunMuzzleOffset1;
        }


        public Vector3 GetGunMuzzleFlashPosition_LaserScope()
        {
            WeaponNames firearmType = healthWeaponsAndItems.GetCurrentWeaponType();
            Vector3 gunMuzzleOffset = GetMuzzleFlashOffsetForFirearmType_LaserScope(firearmType);
            Vector3 gunMuzzleOffset1 = new Vector3(-gunMuzzleOffset.X, gunMuzzleOffset.Y, -gunMuzzleOffset.Z);

            Vector3.TransformNormal(ref gunMuzzleOffset1, ref this.gunPositionMatrix, out gunMuzzleOffset1);



            return this.gunPositionMatrix.Translation + gunMuzzleOffset1;
        }

        public Vector3 GetGunMuzzleFlashPosition_ForCorridorsAmdEnemies()
        {
            return GetPosition();
        }
        /// <summary>
        /// Gun position relative to the eye, lifted by 1.1.
        /// </summary>
        public Vector3 GetGunMuzzleFlash_Offset()
        {
            Matrix m = this.gunPositionMatrix;
            m.Translation -= this.position;
            return m.Translation + new Vector3(0f, 1.1f, 0f);
        }
        private Matrix GetViewMatrix()
        {
            return Matrix.CreateLookAt(position, position + this.rotation.Forward, this.rotation.Up);
        }
        /// <summary>
        /// Looks from the bobbled eye one unit along the look direction, using the rotation's up
        /// vector.
        /// </summary>
        public Matrix GetViewMatrixWithHeadBobble()
        {
            Vector3 cameraHeadBobbleWorldSpace = Sim_GetHeadBobble_WorldSpaceCameraOffset();
            return Matrix.CreateLookAt(position + cameraHeadBobbleWorldSpace, position + cameraHeadBobbleWorldSpace + rotation.Forward, rotation.Up );
        }
        /// <summary>
        /// Shifts each eye sideways by the stereo separation along camera right, while both look at
        /// the same point at the focal distance, so the two views converge there. Bobble applies to
        /// both eyes.
        /// </summary>
        public Matrix GetViewMatrixWithHeadBobble_Stereoscopic3D(bool leftside, bool for_arm_rendering)
        {
            float eyeSign = leftside ? -1 : 1;

    
            Vector3 cameraHeadBobbleWorldSpace = Sim_GetHeadBobble_WorldSpaceCameraOffset();
            float diagonal_distance = this.activeFocalDistance;




            float stereoScale = Stereo3D.GetStereoStrength_EyeSeparation(for_arm_rendering, diagonal_distance);
            Vector3 if3DStereo = ConvertLocalVectorToWorldVector(eyeSign * stereoScale, 0, 0);


            return Matrix.CreateLookAt(position + cameraHeadBobbleWorldSpace + if3DStereo, position + cameraHeadBobbleWorldSpace +  rotation.Forward * diagonal_distance, rotation.Up);
        }
        private void CalculateProjectionMatrix()
        {


            // Two-player games use 16:18, which is 8:9, half the width of a 16:9 screen. Single
            // player uses 16:9.
            bool doWeMatch = SplitscreenMultiplayer.IsInMultiplayerMode();

            if (World.IsTwoPlayerGame())
            {
                this.aspectRatio = 16f / 18f;
            }
            else
            {
                this.aspectRatio = 16f / 9f;
            }


            this.ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(this.fov, this.aspectRatio, this.nearPlane, this.farPlane);
        }
        private Matrix GetProjectionMatrix()
        {
            return this.ProjectionMatrix;
        }
        public Matrix GetViewProjectionMatrix()
        {
            return this.GetViewMatrixWithHeadBobble() * this.ProjectionMatrix;
        }

        public Matrix GetViewProjectionMatrix_Stereoscopic3D(bool leftside, bool for_arm_rendering)
        {
            return this.GetViewMatrixWithHeadBobble_Stereoscopic3D(leftside, for_arm_rendering) * this.ProjectionMatrix;
        }

        /// <summary>
        /// Starts at the eye without bobble and points along the look direction.
        /// </summary>
        internal Ray GetShootingRay()
        {
            Vector3 r = this.position;


            Vector3 gunDir = Vector3.Normalize(this.GetDirection());

            return new Ray(r, gunDir);
        }
        /// <summary>
        /// Throws start 0.19 right, 0.33 down and 0.7 ahead of the eye in camera space.
        /// </summary>
        internal Ray GetShootingRayFromThrowPosition() //grenade shoot off right hand shoulder
        {
            Vector3 r = this.position;

            r += ConvertLocalVectorToWorldVector(0.19f, -0.33f, -0.7f);


            Vector3 gunDir = Vector3.Normalize(this.GetDirection());

            return new Ray(r, gunDir);
        }
        internal Ray GetShootingRayFromThrowPosition_V2() //grenade shoot off right hand shoulder
        {
            Vector3 r = GetGunMuzzleFlashPosition(-0.1f, 0, 0).Translation;


            Vector3 gunDir = Vector3.Normalize(this.GetDirection());

            return new Ray(r, gunDir);
        }
        /// <summary>
        /// Keeps the eye within 250 units horizontally of (50, 50) in X and Z, and passes Y through
        /// GeneralMathsHelpers.Range with bounds −100 and 200. Example: X 350, Z 50 is 300 from
        /// centre, so it is scaled to 250 and X becomes 300.
        /// </summary>
        internal void RestrictCameraToCameraWorldLimits()
        {
            Vector3 newPosition = GetPosition();
            Vector3 centreOfWorld = new Vector3(newPosition.X - 50f, 0, newPosition.Z - 50f);
            float dist = centreOfWorld.Length();
            float surroundRadius = 100f;
            float worldRadius = 250f;
            if (dist > worldRadius)
            {
                centreOfWorld *= worldRadius / dist;
                newPosition.X = centreOfWorld.X + 50f;
                newPosition.Z = centreOfWorld.Z + 50f;
            }

            newPosition.Y = GeneralMathsHelpers.Range(newPosition.Y, -surroundRadius, 100f + surroundRadius);

            SetPosition(ref newPosition);
        }
        internal void SetToStartupLocation()
        {
            SetPosition(50, 5.0f, 20f);
            this.headPitch = -0.2305f; // heading and pitch right at very beginning
            this.headHeading = MathHelper.Pi;
        }
        internal void SetToStartupLocationFor_NewTerrain()
        {
            SetPosition(105.3697f, 17.78095f, 16.20432f);
            this.headPitch = -0.1868689f;
            this.headHeading = 1.98877f;
        }
        /// <summary>
        /// Zeroes motion and contact flags and turns on special-block reactions.
        /// </summary>
        public void InitialiseForModeChange_WalkAndJump()
        {
            this.simGravity = 0.0f;
            this.simSpeed = default(Vector3);
            this.canReactToSpecialCubes = true;
            this.isTouchingGround = false;
            this.isTouchingWall = false;
        }

        /// <summary>
        /// Recovers heading and pitch from the current look direction and stores them in the head
        /// angles, so the next rotation rebuild keeps the same view.
        /// </summary>
        public void GetHeadingAndPitchFromCameraRotation(ref float h_heading, ref float h_pitch)
        {
            Vector3 cameraHeading = this.GetDirection();

            float heading = MiscHelpers.CalculateAngle(cameraHeading.X, cameraHeading.Z) - (float)Math.PI;
            float pitch = -(MiscHelpers.CalculateAngle((float)Math.Sqrt(cameraHeading.X * cameraHeading.X + cameraHeading.Z * cameraHeading.Z), cameraHeading.Y) - (float)Math.PI / 2);

            this.headHeading = heading;
            this.headPitch = pitch;
        }
        /// <summary>
        /// Offline box: half extents 0.25, 0.7, 0.25 centred 0.6 below the eye with a 1.1 leg, so
        /// the ground point is again 1.7 below the eye.
        /// </summary>
        public void UpdateCollisionResponse_LittlePerson()
        {
            Vector3 dimen = new Vector3(0.25f, 0.7f, 0.25f);

            float collisionPrimOffsetYFromCamera = -0.6f;
            float legLengthDistanceToGroundCentreOfCollisionPrim = 1.1f;

            UpdateCollisionResponse_Test(dimen, collisionPrimOffsetYFromCamera, legLengthDistanceToGroundCentreOfCollisionPrim,true);
        }

        /// <summary>
        /// Order per substep: the leg suspension test (which may trigger special-block callbacks),
        /// a wall-proximity check 0.05 wide, the cube push-out (which also updates the ground flag
        /// by ref), halting any fall if grounded, and the water plane, which can force grounded.
        /// </summary>
        public void UpdateCollisionResponse_Test(Vector3 dimen, float collisionPrimOffsetYFromCamera, float legLengthDistanceToGroundCentreOfCollisionPrim, bool useLegLength)
        {
            Vector3 vecToMoveByInWorldSpace = new Vector3();

            Vector3 camPos = GetPosition();
            Vector3 selfPosHigh = camPos;
            selfPosHigh.Y += collisionPrimOffsetYFromCamera;
            if (useLegLength == true)
            {
                Sim_CollisionDetection_SelfVsCubes_IsTouchingGround(selfPosHigh, dimen, legLengthDistanceToGroundCentreOfCollisionPrim);
            }


            this.isTouchingWall = Sim_CollisionDetection_SelfVsCubes_IsWithinProximity(selfPosHigh, dimen, 0.05f);



            if (World.Cubes.CollisionResponse_SelfVsCubes(selfPosHigh, dimen, useLegLength, legLengthDistanceToGroundCentreOfCollisionPrim, ref vecToMoveByInWorldSpace, ref isTouchingGround))
            {

                MoveInWorldAxes(ref vecToMoveByInWorldSpace);
                Sim_HaltSidewaysAndForwardMotion();
            }

            if (isTouchingGround)
            {
                Sim_HaltFalling();
            }

            if (Sim_RestrictByGroundPlane(selfPosHigh, dimen, useLegLength, legLengthDistanceToGroundCentreOfCollisionPrim))
            {
                isTouchingGround = true;
            }
        }

        /// <summary>
        /// Offline movement follows the online steps, with these differences: no pause or death
        /// zeroing, the left trigger always uses the shield, zombie push-back always runs, and
        /// piranha bites go through story-mode messages.
        /// </summary>
        public void UpdatePosition_UserInput_OfflineRobotGame(InputState inputState)
        {
            Vector2 leftAnalogue = inputState.Player_GetLeftAnalogue_ProcessedForEditor();
            Vector2 rightAnalogue = inputState.Player_GetRightAnalogue_ProcessedForEditor();
            
            bool jump = false;
            bool jumpBoostForward = false;
            bool boostHover = false;
            bool run_button_down = false;

            if (IsControlInputAllowed() == true)
            {
                if (evacuationSuccessOnBoardHeli == false)
                {
                    jump = inputState.Player_IsButtonPressed(Buttons.A);
                    boostHover = inputState.Player_IsButtonPressed(Buttons.LeftTrigger);
                }
                else
                {
                    jump = false;
                    jumpBoostForward = false;
                }
            }
            else
            {
                leftAnalogue = default(Vector2);
                rightAnalogue = default(Vector2);
            }

            if (boostHover == true)
            {
                this.onlineExtraInfo.UseShield();
            }
            

            Sim_RunTiredness();

            SimHeadRotation_OnlinePlayer(rightAnalogue,true);


            if (isTouchingGround)
            {
                onlineExtraInfo.numJumpsPerformed = 0;
                    
            }

            if (isTouchingGround)
            {
                this.lastOnGroundFramesAgo = 0;
            }
            else
            {
                this.lastOnGroundFramesAgo++;
            }



            if (jump == true && this.onlineExtraInfo.AmIAbleToJumpNow_V2(this.lastOnGroundFramesAgo, jump))
            {
                Sim_AddJumpForce_OnlinePlayer();
                if (GenerateRandom.Chance_OneOutOf(10))
                {
                    AudioManager.PlaySound(SoundNames.JumpSound);
                }
                AudioManager.PlaySound(SoundNames.JumpWhoosh);
            }

            if (jumpBoostForward == true)
            {
                if (this.onlineExtraInfo.forwardBoostActive == false)
                {
                    this.onlineExtraInfo.PerformForwardBoost();
                }
            }
            


            bool isAboutToJump_or_isInJump = false;
            if (!this.isTouchingGround || jump == true)
            {
                isAboutToJump_or_isInJump = true;
            }

            MeasureFallDistanceAndSpeed_OnlinePlayer();

            float left_analogue_mag1 = leftAnalogue.Length();
            left_analogue_mag1 = GeneralMathsHelpers.Clamp0To1(left_analogue_mag1);

            Sim_RunBuildUp(run_button_down, leftAnalogue);

            if (this.evacuationSuccessOnBoardHeli == false)
            {
                Sim_UpdateJetForces_OnlinePlayer_2();
                Sim_UpdateBoostForces_OnlinePlayer(leftAnalogue);
                Sim_AddMovementForce_OnlinePlayer(leftAnalogue, isAboutToJump_or_isInJump, run_button_down);
                ZombieCollisionResponse();

                Simulation_HackForBetterCollisionResponse_OnlineVersion();

                JetPackHack_RestrictPosition();
            }
            else
            {
                Sim_StopAllMomentum();
                this.position.Y += HeliEvacAscendSpeed;
            }

            SimulateHeadBobble();
            SimulateHeadShockShake();
            onlineExtraInfo.Update(this);
        }

        /// <summary>
        /// Box clamp: X and Z stay within −30..230 and Y at most 70. It runs after collision, so it
        /// has the final word in the simulation step.
        /// </summary>
        private void JetPackHack_RestrictPosition()
        {
            if (this.position.X > 230f)
            {
                this.position.X = 230f;
            }
            else if (this.position.X < -30f)
            {
                this.position.X = -30f;
            }

            if (this.position.Z > 230f)
            {
                this.position.Z = 230f;
            }
            else if (this.position.Z < -30f)
            {
                this.position.Z = -30f;
            }

            if (this.position.Y > 70f)
            {
                this.position.Y = 70f;
            }
        }

        /// <summary>
        /// Like the online fall tracking, but landings after more than 14 falling frames cause
        /// damage. Without a jetpack, damage scales with the falling frame count and adds rumble.
        /// With a jetpack it depends on impact speed: below −0.6 sends 15, and below −0.9 sends
        /// both 15 and 20.
        /// </summary>
        private void MeasureFallDistanceAndSpeed()
        {
            bool falling = this.simSpeed.Y < 0;

            if (IsUnderWater == true)
            {
                numFramesFalling = 0;
                distanceFallenSoFar = 0;
                numFramesTouchingGround_FootstepSoundHack = 0;
                return;
            }

            if (isTouchingGround)
            {
                this.numFramesTouchingGround_FootstepSoundHack++;
            }
            else
            {
                this.numFramesTouchingGround_FootstepSoundHack = 0;
            }

            if (isTouchingGround && numFramesFalling > 2)
            {
                AudioManager.PlaySound(SoundNames.FootstepGrassBlock);
            }


            if (isTouchingGround && numFramesFalling > 14)
            {
                // have just landed.
                if (IsInJetPackMode == false)
                {
                    healthWeaponsAndItems.Message_DelaHasFallen(numFramesFalling);
                    RumbleManager.AddRumbleForce(RumblerType.Fall);
                }
                else
                {
                    if (speedWhenStoppedFromFalling < -0.6f)
                    {
                        healthWeaponsAndItems.Message_DelaHasFallen(15);
                    }

                    if (speedWhenStoppedFromFalling < -0.9f)
                    {
                        healthWeaponsAndItems.Message_DelaHasFallen(20);
                    }
                }
                numFramesFalling = 0;
                distanceFallenSoFar = 0;
            }
            else if (isTouchingGround || !falling)
            {
                numFramesFalling = 0;
                distanceFallenSoFar = 0;
            }
            else
            {
                numFramesFalling++;
                distanceFallenSoFar -= this.simSpeed.Y;
            }
        }
        /// <summary>
        /// Starts the grenade camera shake counter from the beginning.
        /// </summary>
        public void Sim_AddShockShakeGrenade()
        {
            this.headShockShakeCycler.Start();
        }
        /// <summary>
        /// Each unit of counter position gives two sine periods. Amplitude is 0.7 × 0.02 = 0.014
        /// units up and down, with the result read by the camera offset.
        /// </summary>
        private void SimulateHeadShockShake()
        {
            float head_shock_shake_cycle = this.headShockShakeCycler.Position * MathHelper.Pi * 4;
            float head_shock_shake_tiny = (float)Math.Sin(head_shock_shake_cycle) * 0.7f * 0.02f;

            this.headShockShake = new Vector3(0.0f, head_shock_shake_tiny, 0.0f); 
            this.headShockShakeCycler.Update();
        }
        
        /// <summary>
        /// Bobble strength is this frame's horizontal travel over the maximum jog speed. A normal
        /// jog of 0.1667 per frame gives strength 1 and advances the phase 0.3, about 21 frames per
        /// cycle. A footstep needs strength above 0.5, the helper's cue and more than 6 grounded
        /// frames.
        /// </summary>
        private void SimulateHeadBobble()
        {
            Vector2 horizMove = new Vector2(position.X - positionLastFrame.X, position.Z - positionLastFrame.Z);
            float travelMoved = horizMove.Length();
            this.travelMovedLastFrame = travelMoved;

            float max_joggingspeed = Sim_GetMaximumJoggingSpeedForPlayerType();
            float HeadBobbleMax = Sim_GetMaximumJoggingSpeedHeadBobbleMultiplierForPlayerType();

            headBobbleEffectStrength = travelMoved / max_joggingspeed;
            if (headBobbleEffectStrength > HeadBobbleMax)
            {
                headBobbleEffectStrength = HeadBobbleMax;
            }
            if (isTouchingGround)
            {
                headBobbleCyclePosition += 0.3f * headBobbleEffectStrength;
                if (headBobbleCyclePosition >= MathHelper.TwoPi)
                {
                    headBobbleCyclePosition = 0;
                }
                if (headBobbleEffectStrength > 0.5f && footstepHelper.ShouldMakeFootstepSound(this.headBobbleCyclePosition) == true && this.numFramesTouchingGround_FootstepSoundHack > 6)
                {
                    AudioManager.PlaySound(SoundNames.FootstepGrassBlock);
                }
            }

            positionLastFrame = position;
        }
        /// <summary>
        /// Scales an offset by the square of the clamped strength, so half strength gives a quarter
        /// of the amplitude.
        /// </summary>
        private float Sim_HeadBobbleOffsetToSpeedCurve(float offset, float t)
        {
            t = GeneralMathsHelpers.Clamp0To1(t);

            float tSquare = t * t;
            float scaleOffset = offset * tSquare;
            return scaleOffset;
        }
        /// <summary>
        /// Sideways sway of 0.03 × sin(phase) and vertical bob of 0.015 × sin(2·phase), so there
        /// are two vertical bobs per sway cycle. Both are scaled by the speed curve, then shake and
        /// push offsets are added in camera space and turned into world space.
        /// </summary>
        private Vector3 Sim_GetHeadBobble_WorldSpaceCameraOffset()
        {
            float max1 = 0.030f;
            float max2 = 0.015f;
            float headBobbleAmount1 = (float)Math.Sin(headBobbleCyclePosition) * max1;
            float headBobbleAmount2 = (float)Math.Sin(2f * headBobbleCyclePosition) * max2;
            headBobbleAmount1 = Sim_HeadBobbleOffsetToSpeedCurve(headBobbleAmount1, headBobbleEffectStrength);
            headBobbleAmount2 = Sim_HeadBobbleOffsetToSpeedCurve(headBobbleAmount2, headBobbleEffectStrength);

            ReleaseChanges.Release_2();
            Vector3 headBobbleCameraOffsetLocalSpace = ConvertLocalVectorToWorldVector(headBobbleAmount1 + headShockShake.X + headHeadbuttPushEffect.X, headBobbleAmount2 + headShockShake.Y + headHeadbuttPushEffect.Y, 0.0f + headHeadbuttPushEffect.Z);
            
            return headBobbleCameraOffsetLocalSpace;
        }
        private Vector3 Sim_GetHeadBobble_WorldSpaceCameraOffset_Stereoscopic3D(float offset)
        {
            float max1 = 0.030f;
            float max2 = 0.015f;
            float headBobbleAmount1 = (float)Math.Sin(headBobbleCyclePosition) * max1;
            float headBobbleAmount2 = (float)Math.Sin(2f * headBobbleCyclePosition) * max2;
            headBobbleAmount1 = Sim_HeadBobbleOffsetToSpeedCurve(headBobbleAmount1, headBobbleEffectStrength);
            headBobbleAmount2 = Sim_HeadBobbleOffsetToSpeedCurve(headBobbleAmount2, headBobbleEffectStrength);


            ReleaseChanges.Release_2();
            Vector3 headBobbleCameraOffsetLocalSpace = ConvertLocalVectorToWorldVector(offset + headBobbleAmount1 + headShockShake.X + headHeadbuttPushEffect.X, headBobbleAmount2 + headShockShake.Y + headHeadbuttPushEffect.Y, 0.0f + headHeadbuttPushEffect.Z);
            
            return headBobbleCameraOffsetLocalSpace;
        }
        /// <summary>
        /// Gun sway of −0.08 × sin(phase), scaled by the same speed curve as the camera.
        /// </summary>
        private float Sim_GetHeadBobble_GunWaveAmount()
        {
            float max1 = -0.08f;
            float headBobbleAmount1 = (float)Math.Sin(headBobbleCyclePosition) * max1;
            headBobbleAmount1 = Sim_HeadBobbleOffsetToSpeedCurve(headBobbleAmount1, headBobbleEffectStrength);
            return headBobbleAmount1;
        }

        /// <summary>
        /// Applies the random punch jolt to heading and pitch at once instead of spreading it over
        /// frames.
        /// </summary>
        public void Sim_HeadShockBeingPunched_old()
        {
            this.headShockCounter = 5;
            this.headShockDirection = default(Vector2);
            Vector2 posOrNeg = new Vector2(GenerateRandom.FloatPositiveOrNegative(0.5f), GenerateRandom.FloatPositiveOrNegative(0.5f) ) * 0.35f;
            this.headHeading += posOrNeg.X;
            this.headPitch += posOrNeg.Y;
        }
        /// <summary>
        /// Spreads one random jolt (components drawn with amount 0.5) over 5 frames by dividing by
        /// 5, so the total turn equals a single draw.
        /// </summary>
        public void Sim_HeadShockBeingPunched()
        {
            this.headShockCounter = 5;
            this.headShockDirection = new Vector2(GenerateRandom.FloatPositiveOrNegative(0.5f), GenerateRandom.FloatPositiveOrNegative(0.5f)) * (1.0f / headShockCounter );
        }
        /// <summary>
        /// The recoil kick is spread over 3 frames; the flamethrower uses a tenth of the usual
        /// 0.025 amount.
        /// </summary>
        public void Sim_HeadShockShootingGun_HackForTestingGunRecoil(WeaponNames weapon_n)
        {
            this.headShockGunRecoilCounter = 3;
            
            float shake_amount = 0.025f;
            if (weapon_n == WeaponNames.FlameThrower)
            {
                shake_amount = 0.0025f;
            }

            this.headShockGunRecoilDirection = new Vector2(GenerateRandom.FloatPositiveOrNegative(shake_amount), GenerateRandom.FloatPositiveOrNegative(shake_amount)) * (1.0f / headShockGunRecoilCounter);
        }

        /// <summary>
        /// Adds one frame's share of the jolt and counts down; it does nothing once the counter
        /// reaches 0.
        /// </summary>
        public void Update_HeadShockBeingPunched()
        {
            if (this.headShockCounter <= 0)
            {
                return;
            }

            this.headHeading += this.headShockDirection.X;
            this.headPitch += this.headShockDirection.Y;
            this.headShockCounter--;
        }

        public void Update_HeadShockGunRecoilBeingPunched()
        {
            if (this.headShockGunRecoilCounter <= 0)
            {
                return;
            }

            this.headHeading += this.headShockGunRecoilDirection.X;
            this.headPitch += this.headShockGunRecoilDirection.Y;
            this.headShockGunRecoilCounter--;
        }

        /// <summary>
        /// Offline piranha logic, the same as the online version except that each bite sends a
        /// message, with the hurt voice requested on every 14th bite.
        /// </summary>
        private Vector2 SimulatePiranhaAttackHeadMovement()
        {
            if (IsUnderWater)
            {
                this.piranhaAttackDelayCounter++;
            }
            else if (isTouchingGround || IsInMidFlight)
            {
                this.piranhaAttackDelayCounter = 0;
                this.piranhaAttackDelaHurtSoundCounter = 0;
            }

            if (this.piranhaAttackDelayCounter > 7)
            {
                this.piranhaAttacking = true;
            }
            else
            {
                if (isTouchingGround || IsInMidFlight)
                {
                    this.piranhaAttacking = false;
                }
            }

            if (this.evacuationSuccessOnBoardHeli == true)
            {
                this.piranhaAttacking = false;
            }

            if (this.IsUnderWater == true || this.piranhaAttacking == true)
            {
                RumbleManager.AddRumbleForce(RumblerType.Water);
            }

            float shake_amount = 0.14f;




            if (this.piranhaAttacking == true)
            {
                if (this.piranhaAttackCount >= this.piranhaAttackDuration)
                {
                    piranhaAttackCount = 0;
                }

                if (this.piranhaAttackCount == 0)
                {
                    this.piranhaAttackMovement = new Vector2(GenerateRandom.FloatPositiveOrNegative(0.5f), GenerateRandom.FloatPositiveOrNegative(0.5f));
                    this.piranhaAttackDuration = GenerateRandom.Integer(3, 5);
                }

                bool show_hurt_message = this.piranhaAttackCount == 0;
                if (show_hurt_message == true)
                {
                    // bite!
                    this.healthWeaponsAndItems.Message_DelaHasBeenHitByPiranha(this.piranhaAttackDelaHurtSoundCounter % 14 == 0);

                    if (this.piranhaAttackDelaHurtSoundCounter % 3 == 0)
                    {
                        AudioManager.PlaySound(SoundNames.FishSplash);
                    }
                    if (this.piranhaAttackDelaHurtSoundCounter % 4 == 0)
                    {
                        AudioManager.PlaySound(SoundNames.FishTeeth);
                    }
                    if (this.piranhaAttackDelaHurtSoundCounter % 2 == 0)
                    {
                        GetOurBloodHazeRenderer().AddBloodSplats_PiranhaBites();
                    }

                    this.piranhaAttackDelaHurtSoundCounter++;
                }

                this.piranhaAttackCount++;

                return this.piranhaAttackMovement * shake_amount;
            }
            else
            {
                this.piranhaAttackMovement = default(Vector2);
                this.piranhaAttackCount = 0;
                this.piranhaAttackDuration = 0;
            }

            return default(Vector2);
        }

        /// <summary>
        /// Player one uses the main blood haze renderer; any other slot uses the second one.
        /// </summary>
        private BloodHazeRenderer GetOurBloodHazeRenderer()
        {
            if (this.playerNameAndView == SplitscreenPlayer.One_LHS_Della)
            {
                return Renderer.bloodHazeRenderer;
            }
            return Renderer.bloodHazeRenderer_player2;
        }

        /// <summary>
        /// The counter runs 1..12 while a spin is active. On the update where it would reach 13,
        /// the spin ends before its angle is added, so exactly 12 steps of π/12 are applied.
        /// </summary>
        private void UpdateSpin180Action()
        {
            if (this.isSpin180Active == false)
            {
                this.spin180Counter = 0;
                return;
            }

            this.spin180Counter++;
            if (this.spin180Counter > MaxSpin180Frames)
            {
                this.isSpin180Active = false;
                this.spin180Counter = 0;
            }
        }

        /// <summary>
        /// True on the twelfth, final spin frame; head rotation uses it for the counter-turn boost.
        /// </summary>
        private bool IsSpinActiveAndAtLastFrame()
        {
            return this.spin180Counter == MaxSpin180Frames;
        }

        /// <summary>
        /// Does nothing if a spin is already running, so repeated requests do not restart it.
        /// </summary>
        private void Activate_Spin180()
        {
            if (this.isSpin180Active == false)
            {
                this.isSpin180Active = true;
                this.spin180Counter = 0;
            }
        }

        private float GetSpin180Angle()
        {
            if (this.isSpin180Active == false)
            {
                return 0f;
            }
            float sign1 = this.spin180DirectionNegative ? -1 : 1;
            return sign1 * MathHelper.Pi / (float)MaxSpin180Frames;
        }
        
        /// <summary>
        /// Only changes direction while no spin is running, and ignores turns of 0.001 or less.
        /// </summary>
        private void SetSpin180Direction(float turn_angle_change)
        {
            if (this.isSpin180Active == false)
            {
                if (turn_angle_change > 0.001f)
                {
                    this.spin180DirectionNegative = false;
                    return;
                }
                if (turn_angle_change < -0.001f)
                {
                    this.spin180DirectionNegative = true;
                }
            }
        }
        /// <summary>
        /// Offline head rotation: the same steps as SimHeadRotation_OnlinePlayer, but with
        /// inversion and sensitivity read from per-joypad options. VeryLow ramps to 3.7/6.3, High
        /// to 2.4/3.5, and other settings keep 3.5/4.8.
        /// </summary>
        private void SimHeadRotation(Vector2 rightAnalogue)
        {
            Vector2 previousFrameRA = rightAnalogue;

            UpdateSpin180Action();
            Update_HeadShockBeingPunched();
            Update_HeadShockGunRecoilBeingPunched();


            





            int spin180sequencecount = 0;
            if (IsSpinActiveAndAtLastFrame())
            {
                if (rightAnalogue.X > 0.001f)
                {
                    if (spin180DirectionNegative)
                    {
                        spin180sequencecount = 20;
                    }
                }
                else if (rightAnalogue.X < -0.001f)
                {
                    if (!spin180DirectionNegative)
                    {
                        spin180sequencecount = 20;
                    }
                }
            }
            if (isSpin180Active)
            {
                rightAnalogue.X = 0f;
            }

            float max_joystick_for_sniper = 0.19f;
            float sniper_deMagnify_turning_rate_x = MathHelper.Lerp(1.0f, max_joystick_for_sniper, healthWeaponsAndItems.GetSniperTransitionPosition());
            float sniper_deMagnify_turning_rate_y = MathHelper.Lerp(1.0f, max_joystick_for_sniper, healthWeaponsAndItems.GetSniperTransitionPosition());

            int joypadIndex = this.GetThisPlayersJoypadIndex();
            rightAnalogue.X = rightAnalogue.X * sniper_deMagnify_turning_rate_x;
            rightAnalogue.Y = rightAnalogue.Y * sniper_deMagnify_turning_rate_y;


            bool upIsUp = PlayerOptionsByIndex.GetUpIsUp(joypadIndex);
            float up_go_up_factor = upIsUp ? -1.0f : 1.0f; 



            GameStateManagement.JoypadSensitivity joypadSensiEnum = PlayerOptionsByIndex.GetSensitivity(joypadIndex);
            
            float joypad_sensitivity_left_right = 0.5f;

            float smoothRateUpDown = 3.5f;
            float smoothRateLeftRight = 4.8f;

            if (joypadSensiEnum == GameStateManagement.JoypadSensitivity.VeryLow)
            {
                joypad_sensitivity_left_right = 0.3f;

                smoothRateUpDown = 3.7f;
                smoothRateLeftRight = 6.3f;
            }
            else if (joypadSensiEnum == GameStateManagement.JoypadSensitivity.High)
            {
                joypad_sensitivity_left_right = 0.7f;

                smoothRateUpDown = 2.4f;
                smoothRateLeftRight = 3.5f;
            }
            


            float joypad_sensitivity_left_right_adj = joypad_sensitivity_left_right / 10.0f;
            float joypad_sensitivity_up_down_adj = joypad_sensitivity_left_right_adj;

            float max_stay_still_range = 0.65f;


            int from0 = 0;
            int to1 = 20; // speed up speed

            float maxRate = smoothRateLeftRight;
            float maxRateUpDown = smoothRateUpDown;

            joypad_sensitivity_up_down_adj = joypad_sensitivity_up_down_adj * 0.7f;

            float stick_len = rightAnalogue.Length();

            if (JoyChangeOfDirection_LeftRight(previousFrameRightAnalogue, previousFrameRA))
            {
                this.headMotion_framesTurningFast = 0;
            }
            if (JoyChangeOfDirection_UpDown(previousFrameRightAnalogue, previousFrameRA))
            {
                this.headMotion_framesTurningFast_Pitch = 0;
            }


            if (Math.Abs(stick_len) > max_stay_still_range)
            {
                this.headMotion_framesTurningFast++;
            }
            else
            {
                this.headMotion_framesTurningFast = 0;
            }



            if (Math.Abs(stick_len) > max_stay_still_range)
            {
                this.headMotion_framesTurningFast_Pitch++;
            }
            else
            {
                this.headMotion_framesTurningFast_Pitch = 0;
            }


            this.headMotion_framesTurningFast += spin180sequencecount;

            float rightanax = rightAnalogue.X;
            float rightanay = rightAnalogue.Y;



            float right_analogue_speed_ramp = GeneralMathsHelpers.MapTo(from0, to1, 1f, maxRate, this.headMotion_framesTurningFast);
            float right_analogue_speed_ramp_pitch = GeneralMathsHelpers.MapTo(from0, to1, 1f, maxRateUpDown, this.headMotion_framesTurningFast_Pitch);
            


            float x = rightanax * right_analogue_speed_ramp * -joypad_sensitivity_left_right_adj;
            
            this.headHeading += x + GetSpin180Angle();
            this.headPitch += rightanay * -joypad_sensitivity_up_down_adj * up_go_up_factor * right_analogue_speed_ramp_pitch;
            
            SetSpin180Direction(x);



            Vector2 piranhaRotation = SimulatePiranhaAttackHeadMovement();

            this.headHeading += piranhaRotation.X;
            this.headPitch += piranhaRotation.Y;

            if (this.headPitch > MathHelper.PiOver2)
            {
                this.headPitch = MathHelper.PiOver2;
            }
            else if (this.headPitch < -MathHelper.PiOver2)
            {
                this.headPitch = -MathHelper.PiOver2;
            }

            if (this.headHeading > MathHelper.TwoPi)
            {
                this.headHeading -= MathHelper.TwoPi;
            }
            else if (this.headHeading < -MathHelper.TwoPi)
            {
                this.headHeading += MathHelper.TwoPi;
            }

            rotation = Matrix.CreateFromYawPitchRoll(headHeading, headPitch, headBank);

            previousFrameRightAnalogue = previousFrameRA;
        }


        /// <summary>
        /// True only when the X sign flips strictly between frames; passing through exactly 0 does
        /// not count.
        /// </summary>
        private bool JoyChangeOfDirection_LeftRight(Vector2 cur_joy, Vector2 old_joy)
        {
            bool result = (cur_joy.X > 0f && old_joy.X < 0f) || (cur_joy.X < 0f && old_joy.X > 0f);
            return result;
        }
        private bool JoyChangeOfDirection_UpDown(Vector2 cur_joy, Vector2 old_joy)
        {
            bool result = (cur_joy.Y > 0f && old_joy.Y < 0f) || (cur_joy.Y < 0f && old_joy.Y > 0f);
            return result;
        }
        
        #region Food and Torch
        internal bool IsLightOn()
        {
            return isLightOn;
        }
        #endregion 


        /// <summary>
        /// Per-frame jog speed that gives bobble strength 1: 0.1667 normally and about 0.2407 for
        /// the messenger style.
        /// </summary>
        private float Sim_GetMaximumJoggingSpeedForPlayerType()
        {
            if (this.isPlayStyle_Messenger)
            {
                float jog_speed_for_messenger = 0.24074075f;
                return jog_speed_for_messenger;
            }

            float jog_speed = 0.16666667f;
            return jog_speed;
            
        }
        private float Sim_GetMaximumJoggingSpeedHeadBobbleMultiplierForPlayerType()
        {
            if (isPlayStyle_Messenger == true)
            {
                float jog_head_multiplier = 1.38f;

                return jog_head_multiplier;
            }

            return 1.25f;
        }

        /// <summary>
        /// Jetpack mid-flight allows 0.2593 per frame (0.3333 for messenger). Otherwise the speed
        /// blends jog to run by the build-up: 0.1667 at 0, 0.1898 at 0.5, 0.2130 at 1.
        /// </summary>
        private float Sim_GetMaximumSpeed_Jog()
        {
            if (this.IsInJetPackMode && IsInMidFlight)
            {
                if (this.IsPlayStyle_Messenger)
                {
                    return 0.33333334f;
                }
                return 0.25925925f;
            }
            return Sim_GetMaximumSpeed_JogToRun();
        }

        private float Sim_GetMaximumSpeed_JogToRun()
        {
            float jog_speed1 = 0.16666667f;

            float run_speed = 0.21296297f;

            float t = this.Sim_GetJogToRunTransitionPosition();
            return MathHelper.Lerp(jog_speed1, run_speed, t);
        }
        public void Sim_StopRunning()
        {
            this.isRunToggledOn = false;
        }

        /// <summary>
        /// Weights X by 4.2 inside the length, needs Y above 0.5 and a weighted length above 0.8.
        /// (0, 0.9) passes; (0.2, 0.55) gives about 0.686 and fails.
        /// </summary>
        private bool IsPushingADirectionAndForwardEnough(Vector2 left_analogue)
        {
            float magNotSquare = (float)Math.Sqrt(left_analogue.X * left_analogue.X * 4.2f + left_analogue.Y * left_analogue.Y);
            bool forward_enough = left_analogue.Y > 0.5f;

            if (magNotSquare > 0.8f)
            {
                return forward_enough;
            }

            return false;
        }

        private bool IsPushingADirectionAndForwardEnough_(Vector2 left_analogue)
        {
            return left_analogue.Y > 0.7f;
        }

        /// <summary>
        /// Running turns on only with a forward enough stick, the run button held and energy above
        /// 0.2. It turns off when the stick is not forward enough or last frame's travel was under
        /// 0.05. The build-up rises 0.05 per frame (20 frames to full) and falls 0.12 (about 9
        /// frames to empty).
        /// </summary>
        private void Sim_RunBuildUp(bool is_attempting_to_run, Vector2 leftAnalogue)
        {
            float buildUpMs = 1.0f / 20.0f;
            float rampDownMs = 0.12f;

            if (IsPushingADirectionAndForwardEnough(leftAnalogue))
            {
                if (is_attempting_to_run == true && this.Sim_IsTiredOfRunning() == false)
                {
                    this.isRunToggledOn = true;
                }
            }
            else
            {
                this.isRunToggledOn = false;
            }

            if (this.travelMovedLastFrame < 0.05f)
            {
                this.isRunToggledOn = false;
            }


            dudeAnimation.SetDistanceMovedLastFrame(this.travelMovedLastFrame, this.isRunToggledOn);

            if (this.isRunToggledOn)
            {
                // Starting or continuing a run knocks the player out of sniper mode.
                healthWeaponsAndItems.HitTakenKnockOutOfSniperMode();
                runSpeedBuildUp += buildUpMs;
            }
            else
            {
                runSpeedBuildUp -= rampDownMs;
            }

            // Weapon pull-back rises over build-up 0.1..0.5. It is computed before the clamp
            // below.
            runningMoveWeaponBack = GeneralMathsHelpers.MapToBetween0And1(0.1f, 0.5f, runSpeedBuildUp);

            if (runSpeedBuildUp >= 1.0f)
            {
                runSpeedBuildUp = 1.0f;
            }
            else if (runSpeedBuildUp <= 0.0f)
            {
                runSpeedBuildUp = 0.0f;
            }

            // The run field of view is refreshed every frame here; fov itself is set elsewhere.
            fov_just_delas_eyes = CalculateFieldOfViewWithSpeedDistortion(runSpeedBuildUp);
        }

        public bool Sim_IsAttemptingToRun()
        {
            return this.runSpeedBuildUp > 0.1f;
        }

        public float Sim_GetJogToRunTransitionPosition()
        {
            return this.runSpeedBuildUp;
        }
        /// <summary>
        /// The graticule is fully visible at no build-up and hidden from 0.2 upward.
        /// </summary>
        public float Sim_GetJogToRunGraticuleTransparency()
        {
            return 1f - GeneralMathsHelpers.MapToBetween0And1(0f, 0.2f, runSpeedBuildUp);
        }

        /// <summary>
        /// Older offline movement blend: the target is the stick times jog speed, with a fixed
        /// divisor of 5.
        /// </summary>
        private void Sim_AddMovementForce(Vector2 leftAnalogue, bool isAirborneOrAboutToJump, bool run_button_down)
        {
            float underwaterMove = IsUnderWater ? 0.5f : 1.0f;

            float jog_speed = Sim_GetMaximumSpeed_Jog();

            Vector3 normMove = new Vector3(leftAnalogue.X, 0, -leftAnalogue.Y) * jog_speed;

            normMove *= underwaterMove;


            float divisor = 5f;

            Vector3 simIdealSpeed = GetBody_Vector(normMove.Z, normMove.X);

            float speedReductionEqualToMultiplicativeFramesMinus1AndLastFrameOnly = 1.0f;

            this.simSpeed.X += (simIdealSpeed.X - this.simSpeed.X * speedReductionEqualToMultiplicativeFramesMinus1AndLastFrameOnly) / divisor;
            this.simSpeed.Z += (simIdealSpeed.Z - this.simSpeed.Z * speedReductionEqualToMultiplicativeFramesMinus1AndLastFrameOnly) / divisor;
        }

        /// <summary>
        /// Single-step integration with gravity and the −1.2 cap, with no collision.
        /// </summary>
        private void Simulation()
        {
            // gravity
            simGravity = 3.266667E-02f;
            this.simSpeed.Y -= simGravity;
            if (simSpeed.Y < -1.2f)
            {
                simSpeed.Y = -1.2f;
            }
            MoveInWorldAxes(ref simSpeed);
        }

        /// <summary>
        /// Offline copy of the three-substep integration, using the larger offline collision box.
        /// </summary>
        private void Simulation_HackForBetterCollisionResponse()
        {
            // gravity
            simGravity = 3.266667E-02f;

            if (this.onlineExtraInfo.hoverModeActive == false)
            {
                this.simSpeed.Y -= simGravity;
            }

            if (simSpeed.Y < -1.2f)
            {
                simSpeed.Y = -1.2f;
            }

            Vector3 posOneThird = this.simSpeed * 0.33333f;

            MoveInWorldAxes(ref posOneThird);
            UpdateCollisionResponse_LittlePerson();

            MoveInWorldAxes(ref posOneThird);
            UpdateCollisionResponse_LittlePerson();

            MoveInWorldAxes(ref posOneThird);
            UpdateCollisionResponse_LittlePerson();

            BeachCollide();
        }

        /// <summary>
        /// Energy recovers 1/150 per frame (plus 1/300 for messenger), clamped to 1, and running
        /// then drains 1/100 (plus the same extra). The net drain while running is 1/300 per frame
        /// either way, so full energy lasts 300 frames. At 0, running stops.
        /// </summary>
        private void Sim_RunTiredness()
        {
            float waterOrChill = 0;
            if (this.IsPlayStyle_Messenger == true)
            {
                waterOrChill = (1f / 5f) / 60;
            }
            this.runEnergyLevel += (1f / 150f) + waterOrChill; // 5 seconds
            this.runEnergyLevel = GeneralMathsHelpers.Clamp0To1(this.runEnergyLevel);

            if (this.isRunToggledOn)
            {
                this.runEnergyLevel -= (1f / 100f) + waterOrChill;
                if (this.runEnergyLevel <= 0)
                {
                    this.runEnergyLevel = 0;
                    this.isRunToggledOn = false;
                }
            }
        }
        /// <summary>
        /// At or below 0.2, Sim_RunBuildUp will not turn running on, though an ongoing run
        /// continues until 0.
        /// </summary>
        private bool Sim_IsTiredOfRunning()
        {
            bool tired = this.runEnergyLevel <= 0.2f;
            return tired;
        }
        public float GetRunEnergyLevel()
        {
            return this.runEnergyLevel;
        }

        private void Sim_StopAllMomentum()
        {
            this.simSpeed = default(Vector3);
        }
        /// <summary>
        /// Stores the impact speed for jetpack fall damage before zeroing a downward speed; upward
        /// speed is left alone.
        /// </summary>
        private void Sim_HaltFalling()
        {
            if (simSpeed.Y < 0)
            {
                this.speedWhenStoppedFromFalling = simSpeed.Y;
                simSpeed.Y = 0;
            }
        }
        private void Sim_HaltSidewaysAndForwardMotion_O()
        {
            simSpeed.X = 0;
            simSpeed.Z = 0;
        }

        private void Sim_HaltSidewaysAndForwardMotion()
        {
        }
        private void Sim_AddJumpForce()
        {
            float jumpForce = 0.30f;


            if (IsUnderWater)
            {
                jumpForce += 0.1f;
            }

            simSpeed.Y = jumpForce;
        }

        /// <summary>
        /// Spends 1/150 + 1/1000 fuel. With the 1/150 refill in the jet update, sustained use costs
        /// 1/1000 net per frame. While fuel remains it restarts the 37-frame countdown and plays
        /// the start sound unless the jet counter is already running.
        /// </summary>
        private void Sim_AddJetPackForce()
        {
            jetFuelLevel -= (1f / 150f) + (1f / 1000f);

            if (jetFuelLevel > 0)
            {
                jetForceCountdown = 37;
                if (!jetsActiveCounter.IsCounting)
                {
                    AudioManager.PlaySound(SoundNames.Jetpack);
                    jetsActiveCounter.Start();
                }
            }

            jetFuelLevel = GeneralMathsHelpers.Clamp0To1(jetFuelLevel);
        }

        /// <summary>
        /// Applies the countdown-based jet thrust without decrementing; Sim_UpdateJetForces does
        /// that afterwards.
        /// </summary>
        private void Sim_UpdateJetPackForce2()
        {
            float jetpackforcenormal = 1.3f / 30f;
            float jetpackforce1 = jetpackforcenormal;

            if (jetForceCountdown - 30 < 7)
            {
                jetpackforce1 *= 0.4f;
            }

            if (jetForceCountdown - 30 <= 0)
            {
                jetpackforce1 = 0f;
            }



            jetsActiveCounter.Update();

            float jetpackMaxFallSpeed = 0.3f;

            if (this.simSpeed.Y + jetpackforce1 < jetpackMaxFallSpeed)
            {
                this.simSpeed.Y += jetpackforce1;
            }
        }

        private void Sim_UpdateJetForces()
        {
            if (isTouchingGround == true)
            {
                numFramesOffGroundForJetpack = 0;
            }
            else
            {
                numFramesOffGroundForJetpack++;
            }
            
            Sim_UpdateJetPackForce2();

            if (jetForceCountdown > 0)
            {
                jetForceCountdown --;
            }



            float addJetFuel = (1f / 150f);
            jetFuelLevel += addJetFuel;
            jetFuelLevel = GeneralMathsHelpers.Clamp0To1(jetFuelLevel);
        }

        public float JetPack_FuelLevel()
        {
            return this.jetFuelLevel;
        }

        private bool Sim_LittleManIncreaseSpeedWhilstAirborne(bool can_cling)
        {
            bool jump = false;
            
            jump = !isTouchingGround;
            
            return jump;
        }
        
        /// <summary>
        /// Scales the whole velocity, vertical included, down to length max when it is longer.
        /// </summary>
        private void Sim_RestrictSimSpeed(float max)
        {
            float len = 0.0f;
            Vector3 normalized = this.simSpeed;
            MiscHelpers.SafeNormalize(ref normalized, out len);
            if (len > max)
            {
                this.simSpeed = normalized * max;
            }
        }
        /// <summary>
        /// Converts km/h to world units per frame by /3.6 then /30. 36 km/h gives 10 m/s and then a
        /// cap of 0.3333 on horizontal speed.
        /// </summary>
        private void Sim_RestrictLateralSpeed_KPH(float restrict_to_KPH)
        {
            float restrict_to_meterspersecond = restrict_to_KPH * 1000.0f / 3600.0f;

            float convert_to_x_z_m_per_s =    1 * restrict_to_meterspersecond / 30.0f;
            float restrict_to_meterspersecond_convert = convert_to_x_z_m_per_s;


            Vector3 vec = new Vector3((simSpeed.X ), 0.0f, (simSpeed.Z ));
            float currentMagnitude = vec.Length();
            if (currentMagnitude > restrict_to_meterspersecond_convert)     // too quick?
            {
                float multiplier = restrict_to_meterspersecond_convert /currentMagnitude;
                simSpeed.X *= multiplier;
                simSpeed.Z *= multiplier;
            }
        }
        /// <summary>
        /// The reduction is scaled by the current magnitude, so the speed shrinks by the fraction
        /// (km/h / 3.6 / 30) each call. 36 km/h removes a third; at 108 km/h or above the fraction
        /// reaches 1 and horizontal speed is zeroed. A zero speed also takes the zeroing branch,
        /// avoiding a division by zero.
        /// </summary>
        private void Sim_ReducesLateralSpeed_KPH(float reduceSpeed_in_KPH)
        {
            float x = reduceSpeed_in_KPH * 1000.0f / 3600.0f;

            float convert_to_x_z_m_per_s =   1 * x / 30.0f;
            float reduceSpeedMetersPerSecond_Convert = convert_to_x_z_m_per_s;

            Vector3 vec = new Vector3((simSpeed.X), 0.0f, (simSpeed.Z));
            float currentMagnitude = vec.Length();
           
            reduceSpeedMetersPerSecond_Convert *= currentMagnitude;

            if (currentMagnitude <= reduceSpeedMetersPerSecond_Convert)
            {
                simSpeed.X = 0f;
                simSpeed.Z = 0f;
                return;
            }
            simSpeed.X -= simSpeed.X * reduceSpeedMetersPerSecond_Convert / currentMagnitude;
            simSpeed.Z -= simSpeed.Z * reduceSpeedMetersPerSecond_Convert / currentMagnitude;
            
        }

        /// <summary>
        /// Inverse of the conversion above: 0.3333 per frame reads as 36 km/h.
        /// </summary>
        private float Sim_CalculateLateralSpeed_KPH()
        {
            Vector3 vec = new Vector3((simSpeed.X), 0.0f, (simSpeed.Z));
            float currentMagnitude = vec.Length();
            float mag_kph = currentMagnitude / (1000.0f / 3600.0f / 30.0f);
            return mag_kph; 
        }

        private float Sim_CalculateVerticalSpeed_KPH()
        {
            float mag_kph = simSpeed.Y / (1000.0f / 3600.0f / 30.0f);
            return mag_kph;
        }

        /// <summary>
        /// Vectors of length 0.001 or less return zero instead of being scaled.
        /// </summary>
        public static Vector3 NormalizeAndScale(Vector3 vec3, float scale)
        {
            float mag = vec3.Length();
            
            if (mag > 0.001f)
            {
                vec3 *= (scale / mag);
            }
            else
            {
                vec3 = default(Vector3);
            }

            return vec3;
        }
        /// <summary>
        /// The body base is the box centre minus the larger of half height and leg length. At or
        /// below −0.3 the splash plays once on entry. At or below −1.3 the character is lifted so
        /// the base sits exactly at −1.3, falling halts and true is returned so the caller marks it
        /// grounded. Online, that leaves the eye floating at 0.4.
        /// </summary>
        public bool Sim_RestrictByGroundPlane(Vector3 selfPos, Vector3 selfDimensions, bool useLegLength, float legLength)
        {
            Vector3 selfPosBasement = selfPos;

            if (useLegLength == true)
            {
                selfPosBasement.Y -= Math.Max(selfDimensions.Y, legLength);
            }
            else
            {
                selfPosBasement.Y -= selfDimensions.Y;
            }

            float sea_level = 1.3f;

            if (selfPosBasement.Y <= -0.3f)
            {
                if (this.framesUnderwater == 0)
                {
                    AudioManager.PlaySound(SoundNames.SplashLarge);
                    AddParticle_WaterSplash(new Vector3(this.position.X,0f,this.position.Z));
                }
                this.framesUnderwater++;
            }
            else
            {
                this.framesUnderwater = 0;
            }


            if (selfPosBasement.Y <= -sea_level)
            {
                IsUnderWater = true;
                MoveInWorldAxes(0f, (-selfPosBasement.Y) - sea_level, 0f);
                Sim_HaltFalling();
                return true;
            }
            else
            {
                IsUnderWater = false;
                return false;
            }
        }

        /// <summary>
        /// Scans every cube cell within maxSize + 1 of the box centre. The first solid cube that
        /// passes the suspension push-up test fires the directly-over callback and returns true;
        /// the impact value it fills is not used here.
        /// </summary>
        public bool Sim_CollisionDetection_SelfVsCubes_IsTouchingGround(Vector3 selfPos, Vector3 selfDimensions, float legLength)
        {
            float maxSize = (float)(Math.Max(GeneralMathsHelpers.Max(selfDimensions.X, selfDimensions.Y, selfDimensions.Z), legLength));
            Vector3 diag = new Vector3(maxSize + 1, maxSize + 1, maxSize + 1);
            CanvasInt3 start = new CanvasInt3(selfPos - diag);
            CanvasInt3 end = new CanvasInt3(selfPos + diag);

            Vector3 impact;
            impact = default(Vector3);

            ZombieLevelBlockTypeLookup blocktype = ZombieLevelBlockTypeLookup.PlainBlockPattern;

            for (int iX = start.iX; iX <= end.iX; ++iX)
            {
                for (int iY = start.iY; iY <= end.iY; ++iY)
                {
                    for (int iZ = start.iZ; iZ <= end.iZ; ++iZ)
                    {
                        if (World.Cubes.IsValidIndex(iX, iY, iZ) == true)
                        {
                            if (World.Cubes.IsSpaceFullGetCubeType(iX, iY, iZ, ref blocktype) == true)
                            {
                                if (World.Cubes.CollisionResponseSelfVsCubePushUp_Suspension(new CanvasInt3(iX, iY, iZ), selfPos, legLength, ref impact))
                                {
                                    Callback_IsDirectlyOverCubeType(iX, iY, iZ, blocktype);
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        private void BeachCollide()
        {
        }

        /// <summary>
        /// Unlike the ground test, scans every nearby cell and fires the proximity callback for
        /// each solid cube touching the box grown by the border. It returns whether any did.
        /// </summary>
        public bool Sim_CollisionDetection_SelfVsCubes_IsWithinProximity(Vector3 selfPos, Vector3 selfDimensions, float proximityBorder)
        {
            Vector3 diag = selfDimensions + new Vector3(proximityBorder + 1, proximityBorder + 1, proximityBorder + 1);
            CanvasInt3 start = new CanvasInt3(selfPos - diag);
            CanvasInt3 end = new CanvasInt3(selfPos + diag);

            ZombieLevelBlockTypeLookup blocktype = ZombieLevelBlockTypeLookup.PlainBlockPattern;


            bool result = false;

            for (int iX = start.iX; iX <= end.iX; ++iX)
            {
                for (int iY = start.iY; iY <= end.iY; ++iY)
                {
                    for (int iZ = start.iZ; iZ <= end.iZ; ++iZ)
                    {
                        if (World.Cubes.IsValidIndex(iX, iY, iZ) == true)
                        {
                            if (World.Cubes.IsSpaceFullGetCubeType(iX, iY, iZ, ref blocktype) == true)
                            {
                                if (World.Cubes.CollisionDetection_SelfVsCube(new CanvasInt3(iX, iY, iZ), selfPos, selfDimensions + new Vector3(proximityBorder, proximityBorder, proximityBorder)))
                                {
                                    Callback_IsCloseToCubeType(iX, iY, iZ, blocktype);
                                    result = true;
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }
        
        /// <summary>
        /// Both callbacks do nothing unless special-cube reactions are enabled.
        /// </summary>
        public void Callback_IsCloseToCubeType(int iX, int iY, int iZ, ZombieLevelBlockTypeLookup blocktype)
        {
            if (canReactToSpecialCubes == false)
                return;

            SpecialBlockReactions_V1(blocktype,iX, iY, iZ);
        }

        public void Callback_IsDirectlyOverCubeType(int iX, int iY, int iZ, ZombieLevelBlockTypeLookup blocktype)
        {
            if (canReactToSpecialCubes == false)
                return;

            SpecialBlockReactions_V1(blocktype, iX, iY, iZ);
        }

        public void SpecialBlockReactions_V1(ZombieLevelBlockTypeLookup blocktype, int iX, int iY, int iZ)
        {
        }

#region DRAWBITS
        /// <summary>
        /// Samples ambient light 0.25 below the eye and stores it before deciding whether to draw,
        /// so the stored value is fresh even when the gun is hidden in scope view. The same light
        /// tints both colour inputs.
        /// </summary>
        public void DrawWeapon()
        {
            WeaponNames weapon_name = GetCurrentWeapon_Type();
            Matrix m = GetGunPosition(weapon_name);

            float ambforweapon = World.Cubes.GetAmbientLightTransferAmountFiltered(this.position.X, this.position.Y - 0.25f, this.position.Z);

            this.ambientLightFromHandPosition = ambforweapon;

            if (ShouldWeDrawWeapon() == false)
                return;
            
            Vector3 col = new Vector3(ambforweapon);
            Vector3 col2 = new Vector3(ambforweapon);
            Renderer.SetDeviceState_BacktoDefault();

            Renderer.DrawWeapon_CloseBy(weapon_name, ref m, col, col2);
        }
#endregion DRAWBITS
        /// <summary>
        /// The drowning haze runs at full strength while piranhas are attacking and is stopped
        /// otherwise.
        /// </summary>
        private void UpdatePiranhaRedHazeAndRumble()
        {
            if (this.piranhaAttacking == true)
            {
                GetOurBloodHazeRenderer().StartDrowningBloodHazeEffect(1.0f); 
            }
            else
            {
                GetOurBloodHazeRenderer().StopDrowningBloodHazeEffect();
            }
        }

        /// <summary>
        /// Moves live muzzle particles to the gun's muzzle using the per-weapon offset. The
        /// other-view list follows the other-viewer gun matrix. The body list sits 1 above the eye
        /// and the world list at identity. The flag passed is false only for the flamethrower.
        /// </summary>
        private void UpdateParticles()
        {
            var muzzleflash = emitters_AttachedToGunMuzzle;
            if (muzzleflash.HaveActiveParticles())
            {
                WeaponNames firearmType = healthWeaponsAndItems.GetCurrentWeaponType();
                Vector3 muzzlePositionOffsetFromForward = GetMuzzleFlashOffsetForFirearmType(firearmType);
                Matrix m = GetGunMuzzleFlashPosition(muzzlePositionOffsetFromForward.X, muzzlePositionOffsetFromForward.Y, muzzlePositionOffsetFromForward.Z);
                muzzleflash.Update_HACK_FOR_MUZZLE_FLASH(ref m, firearmType != WeaponNames.FlameThrower);
            }

            var muzzleflash_otherview = emitters_AttachedToGunMuzzle_OtherPlayerView;
            if (muzzleflash_otherview.HaveActiveParticles())
            {
                WeaponNames firearmType = healthWeaponsAndItems.GetCurrentWeaponType();
                Vector3 muzzlePositionOffsetFromForward = GetMuzzleFlashOffsetForFirearmType(firearmType);
                muzzlePositionOffsetFromForward.X = 0;
                muzzlePositionOffsetFromForward.Y = 0;
                muzzlePositionOffsetFromForward.Z = 0;
                Matrix m = GetGunMuzzleFlashPosition(muzzlePositionOffsetFromForward.X, muzzlePositionOffsetFromForward.Y, muzzlePositionOffsetFromForward.Z);
                m = this.gunPositionMatrix_ForOtherViewer;
                muzzleflash_otherview.Update_HACK_FOR_MUZZLE_FLASH(ref m, firearmType != WeaponNames.FlameThrower);
            }

            var bodyExplosions = emitters_Body;
            if (bodyExplosions.HaveActiveParticles())
            {
                Matrix m = Matrix.CreateTranslation(position.X, position.Y + 1.0f, position.Z);
                bodyExplosions.Update(ref m);
            }

            var worldexploions = emitters_World;
            if (worldexploions.HaveActiveParticles())
            {
                Matrix m = (Matrix.Identity);
                worldexploions.Update(ref m);
            }
        }

        /// <summary>
        /// Returns emitters from each list that exists, skipping null lists.
        /// </summary>
        public void ReturnAllParticles()
        {
            if (this.emitters_AttachedToGunMuzzle != null)
            {
                this.emitters_AttachedToGunMuzzle.ReturnAllEmitters();
            }
            if (this.emitters_AttachedToGunMuzzle_OtherPlayerView != null)
            {
                this.emitters_AttachedToGunMuzzle_OtherPlayerView.ReturnAllEmitters();
            }
            if (this.emitters_Body != null)
            {
                this.emitters_Body.ReturnAllEmitters();
            }
            if (this.emitters_World != null)
            {
                this.emitters_World.ReturnAllEmitters();
            }
        }

        /// <summary>
        /// First-person draw: this player's own muzzle list plus the body and world lists.
        /// </summary>
        public void DrawParticles_PlayerView()
        {
            var muzzleflash = emitters_AttachedToGunMuzzle;
            if (muzzleflash.HaveActiveParticles())
            {
                muzzleflash.Draw();
            }

            var bodyExplosions = emitters_Body;
            if (bodyExplosions.HaveActiveParticles())
            {
                bodyExplosions.Draw();
            }

            var worldexploions = emitters_World;
            if (worldexploions.HaveActiveParticles())
            {
                worldexploions.Draw();
            }
        }


        /// <summary>
        /// Draws the other-view muzzle list, gated by the first-person list's activity; both lists
        /// receive the same muzzle effects when they are added.
        /// </summary>
        public void DrawParticles_WorldView()
        {
            var muzzleflash = emitters_AttachedToGunMuzzle;
            if (muzzleflash.HaveActiveParticles())
            {
                emitters_AttachedToGunMuzzle_OtherPlayerView.Draw();
            }

            var bodyExplosions = emitters_Body;
            if (bodyExplosions.HaveActiveParticles())
            {
                bodyExplosions.Draw();
            }

            var worldexploions = emitters_World;
            if (worldexploions.HaveActiveParticles())
            {
                worldexploions.Draw();
            }
        }


        public void DrawParticles(bool player1_leftside, bool two_player_game)
        {
            var muzzleflash = emitters_AttachedToGunMuzzle;
            if (muzzleflash.HaveActiveParticles())
            {
                muzzleflash.Draw();
            }

            var bodyExplosions = emitters_Body;
            if (bodyExplosions.HaveActiveParticles())
            {
                bodyExplosions.Draw();
            }

            var worldexploions = emitters_World;
            if (worldexploions.HaveActiveParticles())
            {
                worldexploions.Draw();
            }
        }

        #region AddParticles
            

        public void AddParticle_WaterSplash(Vector3 pos)
        {
            emitters_Body.AddEffect_WaterSplash(pos);
        }

        /// <summary>
        /// Each explosion gets a random scale of 0.7..1 and a random yaw so repeated blasts look
        /// different.
        /// </summary>
        public void AddParticle_ExplosionGrenade(Vector3 pos, Color colour)
        {
            Matrix particleWorld = Matrix.CreateScale(GenerateRandom.Float(0.7f, 1.0f)) * Matrix.CreateRotationY(GenerateRandom.Float(MathHelper.TwoPi));
            emitters_World.AddEffect_ExplosionGrenade(pos, colour.ToVector4(), particleWorld);
        }

        public void AddParticle_ExplosionGrenade(Vector3 pos, float min_size, float max_size, Color colour)
        {
            Matrix particleWorld = Matrix.CreateScale(GenerateRandom.Float(min_size, max_size)) * Matrix.CreateRotationY(GenerateRandom.Float(MathHelper.TwoPi));
            emitters_World.AddEffect_ExplosionGrenade(pos, colour.ToVector4(), particleWorld);
        }

        public void AddParticle_ExplosionGrenade(Vector3 pos, float scale)
        {
            Matrix particleWorld = Matrix.CreateScale(scale) * Matrix.CreateRotationY(GenerateRandom.Float(MathHelper.TwoPi));
            emitters_World.AddEffect_ExplosionGrenade(pos, new Vector4(1f), particleWorld);
        }

        public void AddParticle_FlameThrower()
        {
            emitters_AttachedToGunMuzzle.AddEffect_FlameThrower();
            emitters_AttachedToGunMuzzle_OtherPlayerView.AddEffect_FlameThrower();
        }

        public void AddParticle_MuzzleFlashPistol(Vector3 pos, float scale)
        {
            emitters_AttachedToGunMuzzle.AddEffect_MuzzleFlashPistol(pos, scale);
            emitters_AttachedToGunMuzzle_OtherPlayerView.AddEffect_MuzzleFlashPistol(pos, scale);
        }

        public void AddParticle_RicochetMud(Vector3 pos, Color colour)
        {
            Matrix particleWorld = Matrix.CreateScale(GenerateRandom.Float(0.7f, 1.0f)) * Matrix.CreateRotationY(GenerateRandom.Float(6.3f));
            emitters_World.AddEffect_Ricochet(pos, colour.ToVector4(), particleWorld);
        }

        public void AddParticle_DroneSpark(Vector3 pos)
        {
            Matrix particleWorld = Matrix.CreateScale(GenerateRandom.Float(0.7f, 1.0f) * 1.2f) * Matrix.CreateRotationY(GenerateRandom.Float(6.3f));
            emitters_World.AddEffect_Ricochet(pos, new Vector4(0.8f, 0.8f, 0.8f, 1.0f), particleWorld);
        }

        public void AddParticle_DroneSpark(Vector3 pos, float grey, float scale)
        {
            Matrix particleWorld = Matrix.CreateScale(GenerateRandom.Float(0.7f, 1.0f) * scale) * Matrix.CreateRotationY(GenerateRandom.Float(6.3f));
            emitters_World.AddEffect_Ricochet(pos, new Vector4(grey, grey, grey, 1.0f), particleWorld);
        }

        /// <summary>
        /// Adds several ricochet-style splashes with random size in 0.7..1 × scale and colour
        /// blended between light steel blue and sky blue.
        /// </summary>
        public void AddParticle_WaterSplash(Vector3 pos, float scale, int num_splashes)
        {
            for (int i = 0; i < num_splashes; i++)
            {
                Matrix particleWorld = Matrix.CreateScale(GenerateRandom.Float(0.7f * scale, 1.0f * scale)) * Matrix.CreateRotationY(GenerateRandom.Float(6.3f));
                Color col1 = Color.LightSteelBlue;
                Vector4 c1 = Vector4.Lerp(col1.ToVector4(), Color.SkyBlue.ToVector4(), GenerateRandom.Float());
                emitters_World.AddEffect_Ricochet(pos, c1, particleWorld);
            }
        }
        /// <summary>
        /// Same splash pattern with dark reds blended between two fixed colours.
        /// </summary>
        public void AddParticle_GrenadePunchBloodSplash(Vector3 pos, float scale, int num_splashes)
        {
            Vector4 col1 = new Vector4(0.176f, 0.00f, 0.0196f, 1f);
            Vector4 col2 = new Vector4(0.290f, 0.00f, 0.031f, 1f);
            for (int i = 0; i < num_splashes; i++)
            {
                Matrix particleWorld = Matrix.CreateScale(GenerateRandom.Float(0.7f * scale, 1.0f * scale)) * Matrix.CreateRotationY(GenerateRandom.Float(6.3f));
                Vector4 c1 = Vector4.Lerp(col1, col2, GenerateRandom.Float());
                emitters_World.AddEffect_Ricochet(pos, c1, particleWorld);
            }
        }

#endregion renderingbits


        /// <summary>
        /// Hit test of the damage box against a sphere whose radius is half the attack diameter. A
        /// parry in its window blocks damage and an active shield turns the hit into a shielded
        /// one. True is returned on any contact, blocked or not.
        /// </summary>
        internal bool AI_ZombieAttack(Vector3 hitpos, float attack_dia, ZombieTypes zombieType)
        {
            const float hackSuperMan = 0.5f;

            if (takeDamageHitBox.Intersects(new BoundingSphere(hitpos, attack_dia * hackSuperMan)))
            {
                if (IsParrying(true) == false)
                {

                    if (this.onlineExtraInfo.IsShieldActive())
                    {
                        this.healthWeaponsAndItems.Message_DelaHasBeenHitShielded();
                    }
                    else
                    {
                        healthWeaponsAndItems.Message_DelaHasBeenHit(zombieType);
                    }
                }
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// No shield check here. Damage is skipped while slow motion is active or the parry window
        /// is open, and any contact returns true.
        /// </summary>
        public bool AI_GhostDogAttack(ref BoundingSphere dog_head)
        {
            if (takeDamageHitBox.Intersects(dog_head))
            {
                if (IsParrying(true) == false)
                {
                    if (World.IsSlowMoActive() == false)
                    {
                        healthWeaponsAndItems.Message_DelaHasBeenHit(ZombieTypes.GhostDog);
                    }
                }
                return true;
            }
            return false;
        }

        #region ResetForNewLevel

        /// <summary>
        /// Returns the character to start-of-level state. It resets the weapons first, then the
        /// rendering and simulation fields, places the eye at (0, 5, 16) looking at the origin, and
        /// resets the online extras last. Jetpack and messenger modes are cleared, so they must be
        /// set again after this call.
        /// </summary>
        internal void ResetForNewLevel()
        {
            this.isLightOn = false;

            this.evacuationSuccessOnBoardHeli = false;
            this.evacFramesSoFar = 0;
            this.evacFlyAwayHeight = 0f;

            this.headMotion_framesTurningFast = 0;
            this.headMotion_framesTurningFast_Pitch = 0;
            this.previousFrameRightAnalogue = default(Vector2);


            this.isSpin180Active = false;
            this.spin180Counter = 0;
            this.spin180DirectionNegative = false;

            this.numFramesFalling = 0;
            this.distanceFallenSoFar = 0f;

            this.speedWhenStoppedFromFalling = 0f;

            this.headShockCounter = 0;
            this.headShockDirection = default(Vector2);

            healthWeaponsAndItems.ResetForNewLevel();
            


            #region RenderingState
            this.fov_just_delas_eyes = CalculateFieldOfViewWithSpeedDistortion(0f);
            this.fov = this.fov_just_delas_eyes;
            
            EyePosition = default(Vector3);
            EyeDirection = Vector3.UnitZ;
            #endregion RenderingState

            #region SimulationState
            this.rotation = Matrix.Identity;
            this.position = Vector3.Zero;
            this.positionLastFrame = Vector3.Zero;
            this.headBobbleCyclePosition = 0f;
            this.headBobbleEffectStrength = 0f;

            this.footstepHelper.Reset();

            this.headShockShake = default(Vector3);
            this.headShockShakeCycler.Reset();

            this.headHeadbuttPushEffect = default(Vector3);

            this.rotationSpeed = 0.05f;
            this.forwardMovementSpeed = 0.05f;
            this.upDownLeftRightMovementSpeed = 0.01f;

            this.SetPosition(0f, 5f, 16f);
            this.PointTowards2(new Vector3(0f, 0f, 0f));


            this.headHeading = 0f;
            this.headPitch = 0f;
            this.headBank = 0f;


            this.simGravity = 0f;
            this.simSpeed = default(Vector3);
            this.canReactToSpecialCubes = false;
            this.isTouchingGround = false;
            this.isTouchingWall = false;

            this.lastOnGroundFramesAgo = 0;


            IsUnderWater = false;
            this.framesUnderwater = 0;
            this.isLightOn = false;

            this.gunPositionMatrix = Matrix.Identity;
            this.gunPositionMatrix_ForOtherViewer = Matrix.Identity;

            this.piranhaAttacking = false;
            this.piranhaAttackDelayCounter = 0;
            this.piranhaAttackMovement = default(Vector2);
            this.piranhaAttackCount = 0;
            this.piranhaAttackDuration = 0;

            this.evacuationSuccessOnBoardHeli = false;
            this.evacFramesSoFar = 0;
            this.evacFlyAwayHeight = 0f;

            this.isSpin180Active = false;
            this.spin180Counter = 0;
            this.spin180DirectionNegative = false;

            this.numFramesFalling = 0;
            this.numFramesTouchingGround_FootstepSoundHack = 0;
            this.distanceFallenSoFar = 0f;

            this.speedWhenStoppedFromFalling = 0f;

            this.jetForceCountdown = 0;
            this.jetsActiveCounter.Reset();

            this.dudeAnimation.Reset();

            this.numFramesOffGroundForJetpack = 0;

            this.jetFuelLevel = 1f;
            this.runEnergyLevel = 1f;

            this.haveJetpack = false;
            this.isPlayStyle_Messenger = false;


            this.lastFramesFocalDistance = MaxStereo3DFocalDistance;
            this.activeFocalDistance = MaxStereo3DFocalDistance;
            this.zombieFocalDistance = MaxStereo3DFocalDistance;

            this.delaShootingRay = new Ray(default(Vector3), Vector3.Up);

            // The arm counters are reset in place rather than replaced, keeping whatever lengths
            // the last Start methods gave them.
            this.armPunchCounter.Reset();
            this.armPushCounter.Reset();
            this.armBlockCounter.Reset();
            this.grenadeIsInPunchingHand = false;
            this.parryHasBlockedIncomingAttack = false;

            this.headShockCounter = 0;
            this.headShockDirection = default(Vector2);
            this.headShockGunRecoilCounter = 0;
            this.headShockGunRecoilDirection = default(Vector2);

            this.runSpeedBuildUp = 0f;
            this.runningMoveWeaponBack = 0f;
            this.isRunToggledOn = false;

            this.travelMovedLastFrame = 0f;

            this.ambientLightFromHandPosition = 0f;
            this.cut3DEffect = 1f;
            #endregion SimulationState


            this.ResetForNewLevel_OnlineMultiplayerExtras();
        }
#endregion ResetForNewLevel


        /// <summary>
        /// Input is ignored until the level intro text has finished, and while dead.
        /// </summary>
        private bool IsControlInputAllowed()
        {
            return World.aiMasterBrain.LevelIntroTextHasFinishedShowing() && !healthWeaponsAndItems.IsDead();
        }
        public bool IsInvulnerable()
        {
            return evacuationSuccessOnBoardHeli == true;
        }
        public bool IsDead()
        {
            return healthWeaponsAndItems.IsDead();
        }
        public bool IsAlive()
        {
            return !healthWeaponsAndItems.IsDead();
        }
        /// <summary>
        /// Takeoff finishes after 75 frames on board, during which the climb adds 11.25 units.
        /// </summary>
        public bool IsEvacuationTakeoffComplete()
        {
            return evacFramesSoFar > 75f;
        }
        /// <summary>
        /// Falls linearly from 1 at boarding to 0.05 at 15 frames and stays there.
        /// </summary>
        public float IsEvacuationTakeoffHelicopterWobble()
        {
            float wobble = 1.0f - GeneralMathsHelpers.MapToBetween0And1(0f, 15f, evacFramesSoFar) * (0.95f);
            return wobble;
        }
        /// <summary>
        /// Checks 300 zombie slots. It pushes back only from active, living zombies flagged as near
        /// this player, whose feet are between 1.25 below and 0.25 above this character's feet, and
        /// within 0.9 horizontally. Zombies closer than 0.01 are skipped because no push direction
        /// can be formed.
        /// </summary>
        public void ZombieCollisionResponse()
        {

            Vector3 vecToZombie = new Vector3();

            for (int i = 0; i < 300; ++i)
            {
                if (MonsterManager.zombies[i].IsActive)
                    if (MonsterManager.zombies[i].AI_IsDead() == false)
                        if (MonsterManager.zombies[i].DistanceToPlayerIsSmall(this.playerNameAndView)==true)
                {
                    vecToZombie = MonsterManager.zombies[i].position - this.position;
                    float HeightZombieYMinusCameraY = (vecToZombie.Y) + 1.7f;
                    if (HeightZombieYMinusCameraY < 0.25f)
                    {
                        if (HeightZombieYMinusCameraY > -1.25f)
                        {
                            float radius = 0.9f;
                            vecToZombie.Y = 0;
                            float len = vecToZombie.Length();

                            if (len < radius)
                            {
                                if (len > 0.01f)
                                {
                                    vecToZombie /= len;
                                    ZombieCollisionResponsePushBack2(vecToZombie);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Pushes velocity away from the zombie by a tenth of the unit direction.
        /// </summary>
        private Vector3 ZombieCollisionResponsePushBack1(Vector3 to_zomb_vec)
        {
            simSpeed -= to_zomb_vec * 0.1f;
            return to_zomb_vec;
        }
        /// <summary>
        /// Splits horizontal velocity into a part toward the zombie and a perpendicular part, and
        /// drops the toward part only while it is positive. Example: zombie along +X and velocity
        /// (0.2, y, 0.1) leaves (0, y, 0.1). Vertical speed is untouched.
        /// </summary>
        private void ZombieCollisionResponsePushBack2(Vector3 direction_to_zombie)
        {
            Vector3 direction_to_zombie_normal = new Vector3(direction_to_zombie.Z, 0f, -direction_to_zombie.X);
            float speed_floor_to_zom = Vector3.Dot(direction_to_zombie, simSpeed);
            float speed_norm_zom_to_floor = Vector3.Dot(direction_to_zombie_normal, simSpeed);


            Vector3 speed_floor_to_zom_vec = speed_floor_to_zom * direction_to_zombie;
            Vector3 speed_norm_zom_to_floor_vec = speed_norm_zom_to_floor * direction_to_zombie_normal;

            if (speed_floor_to_zom > 0)
            {
                speed_floor_to_zom_vec = default(Vector3);
            }
            simSpeed.X = speed_norm_zom_to_floor_vec.X + speed_floor_to_zom_vec.X;
            simSpeed.Z = speed_norm_zom_to_floor_vec.Z + speed_floor_to_zom_vec.Z;
        }
        /// <summary>
        /// Adds a full 0.6 shadow at foot level (1.65 below the eye) and a second one a unit lower
        /// whose strength falls with the foot height's fractional part. Eye Y 10.3 gives fraction
        /// 0.65, strength 0.35, so opacity 0.21.
        /// </summary>
        public void AddShadow()
        {
            Vector3 posBodoy = position;
            float fifty = 1.0f - GeneralMathsHelpers.Clamp0To1((posBodoy.Y - 1.65f) - (int)(posBodoy.Y - 1.65f));
            Renderer.shadowRenderer.AddShadowToDrawThisFrame(new Vector3(posBodoy.X,posBodoy.Y - 2.65f,posBodoy.Z),0.6f * fifty);
            Renderer.shadowRenderer.AddShadowToDrawThisFrame(new Vector3(posBodoy.X, posBodoy.Y - 1.65f, posBodoy.Z), 0.6f);
        }

        public CharacterSelectorNames playerSkin;
        public CharacterSelectorNames GetPlayerSkin()
        {
            return this.playerSkin;
        }
        /// <summary>
        /// The skin enum as an integer, the form sent in network messages.
        /// </summary>
        public int GetPlayerSkinByte()
        {
            return (int)this.playerSkin;
        }
        public void SetPlayerSkin(CharacterSelectorNames skin)
        {
            playerSkin = skin;
        }

        /// <summary>
        /// Drops a pickup 5 units along +X from the eye and 1 unit below it.
        /// </summary>
        public void DebugAddPickup()
        {
            Vector3 vec2 = this.position;
            vec2.X += 5f;
            vec2.Y -= 1f;

            World.pickupManager.AddPickupToWorld_RobotDrop(vec2);
        }

        /// <summary>
        /// Builds the arm animation curves from key positions, values and tangents. ComputeTangents
        /// then recalculates all tangents (Flat for four curves, Smooth for the push curve), so the
        /// tangents written in the keys do not survive. It also builds the two block rotations.
        /// </summary>
        private void InitialiseDelaWeapons()
        {
            this.punchForwardAmountCurve = LanmeLin.CurveHelpers.CreateCurveFromString(CurveLoopType.Constant, CurveLoopType.Constant, new CurveKey[]
            {
                new CurveKey(0.0f, 0.0f, 0.000f, 0.990f, CurveContinuity.Smooth), 
                new CurveKey(0.19f, 0.99f, 0.990f, 0.01f, CurveContinuity.Smooth),
                new CurveKey(0.49f, 1.0f, 0.010f, -1.000f, CurveContinuity.Smooth), 
                new CurveKey(1.0f, 0.0f, -1.000f, 0.000f, CurveContinuity.Smooth), 
            });
            this.punchForwardAmountCurve.ComputeTangents(CurveTangent.Flat);

            this.punchSwipeAmountCurve = LanmeLin.CurveHelpers.CreateCurveFromString(CurveLoopType.Constant, CurveLoopType.Constant, new CurveKey[]
            {
                new CurveKey(0.0f, 0.0f, 0.000f, 0.140f, CurveContinuity.Smooth), 
                new CurveKey(0.43f, 0.15f, 0.140f, 0.080f, CurveContinuity.Smooth), 
                new CurveKey(1.0f, 0.22f, 0.080f, 0.000f, CurveContinuity.Smooth), 
            });
            this.punchSwipeAmountCurve.ComputeTangents(CurveTangent.Flat);

            this.armBlockCurve = LanmeLin.CurveHelpers.CreateCurveFromString(CurveLoopType.Constant, CurveLoopType.Constant, new CurveKey[]
            {
                new CurveKey(0.0f, 0.0f, 0.000f, 0.980f, CurveContinuity.Smooth), 
                new CurveKey(0.1f, 0.98f, 0.980f, 0.020f, CurveContinuity.Smooth), 
                new CurveKey(0.38f, 1.0f, 0.020f, -0.070f, CurveContinuity.Smooth), 
                new CurveKey(0.58f, 0.93f, -0.070f, -0.930f, CurveContinuity.Smooth), 
                new CurveKey(1.0f, 0.0f, -0.930f, 0.000f, CurveContinuity.Smooth), 
            });
            this.armBlockCurve.ComputeTangents(CurveTangent.Flat);

            this.armPunchCurve = LanmeLin.CurveHelpers.CreateCurveFromString(CurveLoopType.Constant, CurveLoopType.Constant, new CurveKey[]
            {
                new CurveKey(0.0f, 0.0f, 0.000f, 0.490f, CurveContinuity.Smooth), 
                new CurveKey(0.13f, 0.49f, 0.490f, 0.010f, CurveContinuity.Smooth), 
                new CurveKey(0.38f, 0.5f, 0.010f, 0.500f, CurveContinuity.Smooth), 
                new CurveKey(1.0f, 1.0f, 0.500f, 0.000f, CurveContinuity.Smooth)
            });
            this.armPunchCurve.ComputeTangents(CurveTangent.Flat);

            this.armPushCurve = LanmeLin.CurveHelpers.CreateCurveFromString(CurveLoopType.Constant, CurveLoopType.Constant, new CurveKey[]
            {
                new CurveKey(0.0f, 0.0f, 0.000f, 0.690f, CurveContinuity.Smooth), 
                new CurveKey(0.5f, 0.69f, 0.500f, 0.500f, CurveContinuity.Smooth), 
                new CurveKey(1.0f, 1.0f, 0.310f, 0.000f, CurveContinuity.Smooth), 
            });
            this.armPushCurve.ComputeTangents(CurveTangent.Smooth);


            this.armBlock_Q1 = Quaternion.CreateFromYawPitchRoll(-1.2f, 0.1f, 0.3f);
            this.armBlock_Q2 = Quaternion.CreateFromYawPitchRoll(-1.5f, 1.1f, 0);

        }

        /// <summary>
        /// Keeps the nearest zombie distance seen since the last fold, pulled in by 0.8 and not
        /// below 0. It is called once per zombie before FocalDistance_UpdateForNearbyZombie.
        /// </summary>
        public void FocalDistance_SetClosestFocalDistanceForZombie(float fdist)
        {
            fdist -= 0.8f;
            if (fdist < 0f)
            {
                fdist = 0f;
            }
            this.zombieFocalDistance = Math.Min(fdist, this.zombieFocalDistance);
        }

        /// <summary>
        /// Folds this frame's nearest zombie into the kept distance, keeps it at least 0.5, and
        /// resets the collector to 30 for the next frame.
        /// </summary>
        public void FocalDistance_UpdateForNearbyZombie()
        {
            this.lastFramesFocalDistance = Math.Min(this.zombieFocalDistance, this.lastFramesFocalDistance);
            this.lastFramesFocalDistance = Math.Max(MinStereo3DFocalDistance, this.lastFramesFocalDistance);
            this.zombieFocalDistance = MaxStereo3DFocalDistance;
        }

        /// <summary>
        /// Moves the active focus 60% of the way to the target each call, limited to 4 per call.
        /// When the target is under 10 and the focus is nearer than the target, the limit drops to
        /// 0.2 so focus eases outward. Gaps of about 0.007 or less are ignored. Example: active 30,
        /// target 5 gives 26 after one call.
        /// </summary>
        private void UpdateActiveFocus()
        {
            float difference = this.lastFramesFocalDistance - this.activeFocalDistance;
            float step = difference * 0.6f;
            float maxStep = 4f;
            if (this.lastFramesFocalDistance < 10f && this.activeFocalDistance < this.lastFramesFocalDistance)
            {
                maxStep = 0.2f;
            }
            step = Math.Max(step, -maxStep);
            step = Math.Min(step, maxStep);
            if (difference * difference > 5e-05f)
            {
                this.activeFocalDistance += step;
            }
        }

        /// <summary>
        /// Muzzle offsets per weapon along the gun, passed through World.ChangeBodyViewZ before
        /// use. Unlisted weapons start from zero.
        /// </summary>
        public Vector3 GetMuzzleFlashOffsetForFirearmType(WeaponNames firearm)
        {
            Vector3 offset = default(Vector3);
            switch (firearm)
            {
                case WeaponNames.FlameThrower:
                    offset = new Vector3(-0.86f, 0.06f, 0f);
                    break;
                case WeaponNames.Pistol:
                    offset = new Vector3(0.32f, 0.08f, 0f);
                    break;
                case WeaponNames.MachineGun:
                    offset = new Vector3(0.3f, 0.08f, 0f);
                    break;
                case WeaponNames.Rifle:
                    offset = new Vector3(0.6f, 0.1f, 0f);
                    break;
                case WeaponNames.Shotgun:
                    offset = new Vector3(0.36f, 0.1f, 0f);
                    break;
            }
            World.ChangeBodyViewZ(ref offset);
            return offset;
        }

        /// <summary>
        /// Separate offsets for the laser origin, returned without the World adjustment.
        /// </summary>
        public Vector3 GetMuzzleFlashOffsetForFirearmType_LaserScope(WeaponNames firearm)
        {
            Vector3 offset = default(Vector3);
            switch (firearm)
            {
                case WeaponNames.FlameThrower:
                    offset = new Vector3(-0.86f, 0.06f, 0f);
                    break;
                case WeaponNames.Pistol:
                    offset = new Vector3(0.23728f, 0.06776f, 0f);
                    break;
                case WeaponNames.MachineGun:
                    offset = new Vector3(0.19728f, 0.10076f, 0f);
                    break;
                case WeaponNames.Rifle:
                    offset = new Vector3(0.07f, 0.09f, 0f);
                    break;
                case WeaponNames.Shotgun:
                    offset = new Vector3(-0.19f, 0.09f, 0f);
                    break;
            }
            return offset;
        }

        /// <summary>
        /// Light version of the muzzle offset: the flamethrower gets X 0.68, then every weapon gets
        /// Z −0.2 and 0.1 added to X and Y.
        /// </summary>
        public Vector3 GetMuzzleFlashOffsetForFirearmType_PointLightVersion(WeaponNames firearm)
        {
            Vector3 offset = GetMuzzleFlashOffsetForFirearmType(firearm);
            if (firearm == WeaponNames.FlameThrower)
            {
                offset.X = 0.68f;
            }
            offset.Z = -0.2f;
            offset.Y += 0.1f;
            offset.X += 0.1f;
            return offset;
        }

        public bool ShouldWeDrawWeapon()
        {
            return healthWeaponsAndItems.SniperModeShouldWeShowGun();
        }

        /// <summary>
        /// Each block gets a new 19-step counter and a clear parry flag, so a new block can trigger
        /// slow motion again.
        /// </summary>
        public void StartArmBlock()
        {
            this.armBlockCounter = new CounterStopAtEnd(19);
            this.armBlockCounter.Start();
            this.parryHasBlockedIncomingAttack = false;
            AudioManager.PlaySound(SoundNames.DelaBlockSwish);
        }

        /// <summary>
        /// Punches run 14 steps and always swish; the voice line plays 1 time in 3.
        /// </summary>
        public void StartArmPunch(bool is_grenade_punch)
        {
            this.armPunchCounter = new CounterStopAtEnd(14);
            this.armPunchCounter.Start();
            this.grenadeIsInPunchingHand = is_grenade_punch;
            AudioManager.PlaySound(SoundNames.DelaArmSwish2);
            if (GenerateRandom.Chance_OneOutOf(3))
            {
                AudioManager.PlaySound(SoundNames.DelaPunchVoice);
            }
        }

        public void StartArmPush()
        {
            this.armPushCounter = new CounterStopAtEnd(16);
            this.armPushCounter.Start();
            AudioManager.PlaySound(SoundNames.DelaArmSwish1);
        }

        /// <summary>
        /// When the punch counter reads 2, three punch spheres 2.1, 1.3 and 0.4 ahead along the
        /// look direction are handed to this player's active ammo. After a successful parry the
        /// block counter advances twice per frame, so the block finishes early.
        /// </summary>
        private void Update_RunAndPunchCounters()
        {
            if (this.armPunchCounter.IsCounting == true)
            {
                int counter = this.armPunchCounter.GetCounterValue();
                if (counter == 2)
                {
                    ActiveAmmo active = this.GetThisPlayersActiveAmmo();
                    active.combatMoves.SetActiveCombatMoveHitbox_Punch(CombatMove_GetPunchHitbox(), CombatMove_GetPunchHitbox2(), CombatMove_GetPunchHitbox3(), this.GetDirection(), grenadeIsInPunchingHand);
                }
            }

            this.armPunchCounter.Update_ResetAtEnd();
            this.armPushCounter.Update_ResetAtEnd();
            this.armBlockCounter.Update_ResetAtEnd();

            if (this.parryHasBlockedIncomingAttack == true)
            {
                this.armBlockCounter.Update_ResetAtEnd();
            }
        }

        /// <summary>
        /// The parry window is block counter values 0..7. When called for a real attack, it also
        /// records the block.
        /// </summary>
        private bool IsParrying(bool being_attacked)
        {
            if (this.armBlockCounter.IsCounting == true)
            {
                int block_counter = this.armBlockCounter.GetCounterValue();
                if (block_counter >= 0 && block_counter <= 7)
                {
                    if (being_attacked == true)
                    {
                        this.ParryHandleIncomingAttack();
                    }
                    return true;
                }
            }

            return false;
        }

        public void ParryHasConnectedAllowNextMoveQuicker()
        {
        }
        /// <summary>
        /// Slow motion is triggered only for the first blocked attack of each block.
        /// </summary>
        private void ParryHandleIncomingAttack()
        {
            if (this.parryHasBlockedIncomingAttack == false)
            {
                World.Message_ActivateSlowMo();
            }
            this.parryHasBlockedIncomingAttack = true;
        }

        public bool ShouldWeDrawPunchGrenade()
        {
            return this.armPunchCounter.IsCounting;
        }
        public bool ShouldWeDraw_ArmBlock()
        {
            return this.armBlockCounter.IsCounting;
        }
        public bool ShouldWeDraw_ArmPush()
        {
            return this.armPushCounter.IsCounting;
        }

        /// <summary>
        /// Arm position taken as a fixed gun-space offset from the current gun matrix.
        /// </summary>
        public Matrix GetGunHoldingArmPosition()
        {
            return GetGunMuzzleFlashPosition(-0.161f, -0.030f, 0.011f);
        }


        /// <summary>
        /// Punch spheres of radius 0.5 placed along the full look direction, pitch included; the
        /// push spheres below are larger and closer.
        /// </summary>
        private BoundingSphere CombatMove_GetPunchHitbox()
        {
            float ratio = 0.5f;
            Vector3 vec = ConvertLocalVectorToWorldSpacePosition(0f, 0f, -2.1f);
            return new BoundingSphere(vec, ratio);
        }

        private BoundingSphere CombatMove_GetPunchHitbox2()
        {
            float ratio = 0.5f;
            Vector3 vec = ConvertLocalVectorToWorldSpacePosition(0f, 0f, -1.3f);
            return new BoundingSphere(vec, ratio);
        }

        private BoundingSphere CombatMove_GetPunchHitbox3()
        {
            float ratio = 0.5f;
            Vector3 vec = ConvertLocalVectorToWorldSpacePosition(0f, 0f, -0.4f);
            return new BoundingSphere(vec, ratio);
        }

        private BoundingSphere CombatMove_GetPushHitbox()
        {
            float ratio = 0.9f;
            Vector3 vec = ConvertLocalVectorToWorldSpacePosition(0f, 0f, -1.5f); 
            return new BoundingSphere(vec, ratio);
        }

        private BoundingSphere CombatMove_GetPushHitbox2()
        {
            float ratio = 0.7f;
            Vector3 vec = ConvertLocalVectorToWorldSpacePosition(0f, 0f, -0.8f); 
            return new BoundingSphere(vec, ratio);
        }
        
        private void FindCloseCubesInView()
        {
        }

        /// <summary>
        /// Player one uses the main active ammo list; any other slot uses the second.
        /// </summary>
        public ActiveAmmo GetThisPlayersActiveAmmo()
        {
            if (this.playerNameAndView == SplitscreenPlayer.One_LHS_Della)
            {
                return World.activeAmmo;
            }
            return World.activeAmmo_Player2;
        }


        /// <summary>
        /// Indices outside 0..3 from the input state fall back to 0.
        /// </summary>
        public int GetThisPlayersJoypadIndex()
        {
            int index = 0;
            
            if (this.playerNameAndView == SplitscreenPlayer.One_LHS_Della)
            {
                index = ScreenManager.Input_HACK_Player1.controllingPlayerIndex;
            }
            else
            {
                index = ScreenManager.Input_HACK_Player2.controllingPlayerIndex;
            }

            if (index < 0 || index > 3)
            {
                index = 0;
            }

            return index;

        }
    }
}

/*
 * Simulates one enemy in a voxel level: a per-frame state machine (wander, notice, chase, punch,
 * jump, teleport, taunt, sit, crawl and explode) plus gravity, drag, cube collision, animation,
 * burning, and hit tests against bullets, flames, grenades, drone plasma and melee moves. Update
 * runs a fixed pipeline each frame: refresh distances to both players, pick the animation frame,
 * run the state's logic (which sets velocities and timers), then physics, burning, shield drawing,
 * particles and shadow. Hit handlers called from outside change energy, velocity, heading and
 * state, mostly through SetState, which resets the per-state frame counter and sets the state's
 * length. Instances are reused: Clear blanks one and AddToWorld places it.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using LanmeLin;

namespace ZombieDeathQuota
{
    public class MonsterZombie
    {
        /// <summary>
        /// Length given to Crawling and Sitting, so NeedToSetNewState never reports them as
        /// finished in practice; those states end only through their own checks or through hits.
        /// </summary>
        private const int INFINITE_STATE_LENGTH = 10000000;

        /// <summary>
        /// Set by AddToWorld and cleared by Clear and by the crawler's explosion; this class never
        /// reads it, so it serves the code that owns and updates the instances.
        /// </summary>
        public bool IsActive;
        private ZombieTypes zombieType;
        /// <summary>
        /// Current behaviour. UpdateState, UpdateAnim and the hit tests all branch on it; change it
        /// through SetState so the frame counter and the state's length are reset with it.
        /// </summary>
        private ZombieStates state;
        Vector3 intialSpawnPoint;

        public Vector3 position;
        /// <summary>
        /// Position at the end of the previous Simulation, compared with the new position to count
        /// frames in which a chasing zombie barely moved.
        /// </summary>
        public Vector3 positionLastFrame;
        int framesNotMovingMuch;
        /// <summary>
        /// Heading in radians about the Y axis; GetForwardDirection gives (sin h, 0, cos h), so
        /// heading 0 faces +Z and pi/2 faces +X.
        /// </summary>
        public float heading;
        /// <summary>
        /// Velocity in units per frame. States overwrite X and Z every frame through
        /// Sim_SetLateralMovementForce, hits add impulses to it, and Simulation adds gravity to Y
        /// and drag to X and Z.
        /// </summary>
        public Vector3 simSpeed;
        /// <summary>
        /// Set by the cube collision response and by the ground-plane clamp; while it is true,
        /// downward speed is zeroed each frame.
        /// </summary>
        bool isTouchingGround;
        bool isInWater;

        /// <summary>
        /// iAnimFrame is the frame index handed to the renderer through GetAnimFrame;
        /// iAnimFrameCounter is the step within the current state's animation and is zeroed by
        /// every SetState.
        /// </summary>
        int iAnimFrame;
        int iAnimFrameCounter;
        bool anim_NeedToRestartAnim;
        /// <summary>
        /// Counts every Update; UpdateAnim advances an animation only on frames where this divides
        /// evenly by the state's step interval.
        /// </summary>
        int iFramesAliveCounter;
        /// <summary>
        /// Counts Updates once energy is at or below zero; it stops fire effects after 60 frames
        /// and fades the eyes in GetRobotEyeBrightness.
        /// </summary>
        int iFramesDeadCounter;
        /// <summary>
        /// Frames spent in the current state and the length SetState chose for it;
        /// NeedToSetNewState compares the two, though the chase and explosion states keep their own
        /// timing.
        /// </summary>
        int numFramesInState;
        int numFramesForCurrentState;
        /// <summary>
        /// Point the zombie turns toward: a random nearby spot while wandering, the hunted player's
        /// own position while chasing or crawling.
        /// </summary>
        public Vector3 wandToPosition;
        /// <summary>
        /// Point on the line from the hunted player toward the zombie where it stops to strike: 1.5
        /// units from the player while chasing and 3.5 while crawling.
        /// </summary>
        public Vector3 attackFromPosition;
        /// <summary>
        /// Horizontal distances (Y dropped) refreshed by CheckSurroundings; the OnlyHeight fields
        /// hold the player's Y minus the zombie's Y, so a positive value means the player is above.
        /// They stop updating once the zombie is dead.
        /// </summary>
        float distanceToPlayer1;
        float distanceToPlayer1OnlyHeight;
        Vector3 player1Position;
        float distanceToPlayer2;
        float distanceToPlayer2OnlyHeight;
        Vector3 player2Position;
        
        /// <summary>
        /// Health: 200 for RedJumper and 100 for other types. AI_IsDead is true at zero or below;
        /// burning clamps it at zero, bullet and melee damage can take it below.
        /// </summary>
        int energyLevel;
        bool isBurning;
        /// <summary>
        /// Set by any bullet-type hit; a grenade hit on a zombie that is burning and has this set
        /// earns a badge.
        /// </summary>
        bool hasBeenShotByBulletAtleastOnce;
        /// <summary>
        /// Gates flame damage and knockback: each flame hit that does damage clears it, and
        /// UpdateBurning sets it again after a wait counted in nextPossibleFlameHitCounter.
        /// </summary>
        bool canBeFlamed;

        int framesBurning;
        int nextPossibleFlameHitCounter;
        bool isHeadless;
        bool isStationaryType;
        /// <summary>
        /// Set when a swipe lands, so the rest of a strike's contact window deals no more hits;
        /// reset on the first frame of each strike.
        /// </summary>
        bool attackHasMadeContact;
        bool havePlayedKnockedDownSound;
        bool havePlayedSplashSound;
        /// <summary>
        /// Reported in the death message; DeathType.BlownUp also changes when the corpse gets its
        /// landing bounce.
        /// </summary>
        DeathType causeOfDeath;
        /// <summary>
        /// Punch cooldown: a punch may start only while this counter is not counting, and each
        /// punch replaces it with a new counter of a random length between 55 and 90 and starts it.
        /// </summary>
        CounterStopAtEnd timeSinceLastPunch;

        /// <summary>
        /// Which player the zombie is hunting; set when it notices someone, when a crawler picks a
        /// target and by every ranged, flame or melee hit through SetPlayerToAttack.
        /// </summary>
        SplitscreenPlayer attackingPlayerName;

        /// <summary>
        /// Credit for the kill, passed to World.Message_ZombieDied; both are updated even when a
        /// shield blocks the hit.
        /// </summary>
        SplitscreenPlayer lastBurntByWho;
        SplitscreenPlayer lastAttackedByWho;

        /// <summary>
        /// Fire and blood emitters carried with the zombie and drawn at its position.
        /// </summary>
        CubeEmitterInstanceList emittersList;
        /// <summary>
        /// Shield height (0 to 1) and visibility are written each frame by the teleport and taunt
        /// states and wiped at the start of every frame by CheckSurroundings, so the shield shows
        /// only while one of those states keeps setting them.
        /// </summary>
        float shieldHeight;
        bool shieldVisible;

        /// <summary>
        /// Updates since the last teleport; another teleport needs more than 150.
        /// </summary>
        int teleportFrameSinceLastTeleport;
        /// <summary>
        /// 0 or another value from GenerateRandom.Integer(2); picks the taunt's animation rate,
        /// frames and shield radius.
        /// </summary>
        int tauntType;

        /// <summary>
        /// True only while taunting, since CheckSurroundings clears it each frame and
        /// UpdateState_Taunting sets it again; while set, bullets, flames, grenades and drone
        /// plasma do no damage or push.
        /// </summary>
        bool isShielded;

        /// <summary>
        /// Latched once a crawler spots a player and cleared only by Clear; detonationTimer counts
        /// crawling frames from then on.
        /// </summary>
        bool gotDetonationTarget;
        int detonationTimer;

        /// <summary>
        /// Crawler eye glow from 0 to 1, and the frames left before the proximity sound may play
        /// again.
        /// </summary>
        float eyeBrightnessForCrawlAndSit;
        int eyeBrightnessCreepySoundCounter;

        /// <summary>
        /// Consecutive chase frames with the target more than 40 units away; past 150 the zombie
        /// gives up and wanders.
        /// </summary>
        int numFramesAttackButNotNear;

        private float CurrentAnimPositionInState
        {
            get 
            {
                // A zero length is treated as 1 so the division cannot fail; example: 15 frames
                // into a 60-frame state gives 0.25.
                float length_of_state = numFramesForCurrentState > 0 ? (float)numFramesForCurrentState : 1f;
                float result = ((float)numFramesInState / length_of_state);
                return result; 
            }
        }

        public MonsterZombie()
        {
            // The emitter list must exist before Clear runs, because Clear returns all of its
            // emitters.
            emittersList = new CubeEmitterInstanceList();
            Clear();
        }

        /// <summary>
        /// Returns every field to its blank value so an instance can be reused. Energy starts at
        /// 100 here, but AddToWorld sets the real value per type. The punch cooldown becomes a
        /// fresh 60-frame counter that has not been started, so the first punch is not delayed.
        /// </summary>
        internal void Clear()
        {
            IsActive = false;
            zombieType = ZombieTypes.NotSet;
            state = ZombieStates.NotSet;
            intialSpawnPoint = new Vector3();
            position = new Vector3();
            positionLastFrame = new Vector3();
            framesNotMovingMuch = 0;
            heading = 0;
            simSpeed = new Vector3();
            isTouchingGround = false;
            isInWater = false;
            iAnimFrame = 0;
            iAnimFrameCounter = 0;
            anim_NeedToRestartAnim = true;
        
            iFramesAliveCounter = 0;
            iFramesDeadCounter = 0;

            attackingPlayerName = SplitscreenPlayer.One_LHS_Della;

            lastBurntByWho = SplitscreenPlayer.One_LHS_Della;
            lastAttackedByWho = SplitscreenPlayer.One_LHS_Della;
            
            numFramesInState = 0;
            numFramesForCurrentState = 0;
            wandToPosition = new Vector3();
            attackFromPosition = new Vector3();
            distanceToPlayer1 = 0;
            distanceToPlayer1OnlyHeight = 0;
            player1Position = new Vector3();
            distanceToPlayer2 = 0;
            distanceToPlayer2OnlyHeight = 0;
            player2Position = new Vector3();
            
            energyLevel = 100;
            isBurning = false;
            hasBeenShotByBulletAtleastOnce = false;
            canBeFlamed = true;
            framesBurning = 0;
            nextPossibleFlameHitCounter = 0;
            isHeadless = false;
            isStationaryType = false;
            attackHasMadeContact =false;
            havePlayedKnockedDownSound = false;
            havePlayedSplashSound = false;
            causeOfDeath = DeathType.NotSet;
            // A counter that is created but not started reports IsCounting false, which
            // UpdateState_Attacking treats as ready to punch.
            timeSinceLastPunch = new CounterStopAtEnd(60);
            teleportFrameSinceLastTeleport = 0;
            shieldHeight = 0;
            shieldVisible = false;

            tauntType = 0;
            isShielded = false;

            gotDetonationTarget = false;
            detonationTimer = 0;
            eyeBrightnessForCrawlAndSit = 0f;
            eyeBrightnessCreepySoundCounter = 0;

            numFramesAttackButNotNear = 0;

            // Any fire or blood still playing from the instance's previous use is dropped here.
            emittersList.ReturnAllEmitters();
        }

        /// <summary>
        /// Called first thing every frame so the shield appears only in frames where the teleport
        /// or taunt state sets it again.
        /// </summary>
        private void ClearShieldTeleportGraphicalState()
        {
            isShielded = false;
            shieldHeight = 0;
            shieldVisible = false;
        }

        public void RemoveFromWorld()
        {
        }

        public void RemoveFromWorld_BecauseOfExplosion()
        {
            // Only deactivates the zombie; position, energy and the other fields keep their values
            // until Clear.
            IsActive = false;
        }

        /// <summary>
        /// Order matters: distances must be fresh before the state logic reads them, the state
        /// logic sets velocities before Simulation applies them, and the shield flags cleared in
        /// CheckSurroundings must be set again by UpdateState before UpdateShieldAndTeleportAnim
        /// draws them.
        /// </summary>
        public void Update()
        {
            CheckSurroundings();

            // Runs before UpdateState, so a state chosen this frame shows its first animation step
            // on the next Update.
            UpdateAnim();

            UpdateState();

            Simulation();

            UpdateBurning();

            UpdateShieldAndTeleportAnim();

            UpdateParticles();

            AddShadow();

            // Counters advance after all logic, so every step of one frame sees the same values.
            iFramesAliveCounter++;
            teleportFrameSinceLastTeleport++;
            timeSinceLastPunch.Update();

            // Counts only after energy has reached zero, which can happen mid-frame from burning,
            // so the first dead frame is counted here.
            if (AI_IsDead() == true)
                iFramesDeadCounter++;
        }

        private void UpdateBurning()
        {
            // Nothing in this class clears isBurning except Clear, so once lit a zombie keeps
            // burning, losing energy and feeding the flame music until it is cleared.
            if (isBurning == false)
                return;

            World.activeAmmo.SetFlameMusicCounter_ZombieStillFlaming();

            World.delaPlayer1.healthWeaponsAndItems.Stats_ZombiesBurningIncreaseCounter();

            //reduce the zombies energy every quarter of a second
            if (framesBurning % 15 == 0)
            {
                // framesBurning starts at 0, so the first burning frame already costs 10 energy;
                // later ticks come at 15, 30 and so on. A 100-energy zombie dies on its tenth tick
                // at frame 135, a 200-energy RedJumper at frame 285.
                Energy_BurningReduceEnergy();
            }

            // Two fire emitters, the second 0.8 above the feet, every 30 burning frames, stopping
            // once the zombie has been dead for 60 frames.
            if(framesBurning % 30 == 0 && iFramesDeadCounter < 60)//at 30 burning generate a bit of fire
            {
                emittersList.AddEffect_FireEmitter();
                emittersList.AddEffect_FireEmitter(new Vector3(0f, 0.8f, 0f));
            }

            //reset random chance of hitting with flame
            if(canBeFlamed == false)
            {
                //wait for x frames
                if (nextPossibleFlameHitCounter > 5)
                {
                    // The counter has to reach 6 before flames can hurt again, and the increment
                    // below leaves it at 1 afterwards, so the first wait lasts seven updates and
                    // later waits six.
                    canBeFlamed = true;
                    nextPossibleFlameHitCounter = 0;
                }
                nextPossibleFlameHitCounter++;
            }

            framesBurning++;
        }

        /// <summary>
        /// Draws a light-blue cylinder zone around the feet. Its height is twice shieldHeight with
        /// the top 0.5 above that, so shieldHeight 0.5 gives 1.0 and 1.5; the radius grows from
        /// 0.59 to 0.68 while taunting with type 1.
        /// </summary>
        private void UpdateShieldAndTeleportAnim()
        {
            if (shieldVisible == false)
                return;

            float shield_height_top = 1f;
            float shield_height_max = 1f;
            float shield_opacity = 0.4f;

            float shield_rad = 0.59f;

            if (state == ZombieStates.Taunt && tauntType == 1)
                shield_rad = 0.68f;

            shield_height_max = shieldHeight * 2f;

            shield_height_top = shield_height_max + 0.5f;

            Renderer.zoneRenderer.AddZoneToBeRendered(position, Color.LightBlue, shield_rad, shield_height_max, shield_height_top, shield_opacity);
        }

        private void AddShadow()
        {
            // A 0.6 blob shadow at the feet is queued every frame, dead or alive.
            Renderer.shadowRenderer.AddShadowToDrawThisFrame(
                    position,
                    0.6f);
        }

        private void UpdateParticles()
        {
            if (emittersList.HaveActiveParticles() == false)
                return;                        

            // A translation with no rotation, so effect offsets such as blood hit points are
            // relative to the feet and do not turn with the heading.
            Matrix matrix_rotate_and_location = Matrix.CreateTranslation(position);

            emittersList.Update(ref matrix_rotate_and_location);
        }

        public void ReturnAllParticles()
        {
            if (emittersList == null)
                return;

            emittersList.ReturnAllEmitters();
        }

        public void DrawParticles()
        {
            if (emittersList.HaveActiveParticles() == false)
                return;

            emittersList.Draw();
        }

        /// <summary>
        /// Each state sets a step interval in frames and advances when iFramesAliveCounter divides
        /// by it. Because the test uses the lifetime counter, the first step after a state change
        /// comes anywhere within that interval. Looping states increment before the lookup and
        /// wrap; one-shot states (knock-back, knock-down, punch, jump, reach-out, sitting attack)
        /// look up first and increment after, never wrapping, so their index grows from 0 until
        /// SetState zeroes it.
        /// </summary>
        private void UpdateAnim()
        {
            int animspeed = 10;//the frames between animation updates

            if (state == ZombieStates.Resting)
            {
                // Steps every 9 frames; the counter wraps after 10, cycling through 11 idle
                // frames.
                animspeed = 9;
                if (iFramesAliveCounter % animspeed == 0)
                {
                    iAnimFrameCounter++;
                    if (iAnimFrameCounter > 10)
                        iAnimFrameCounter = 0;

                    iAnimFrame = MonsterAnimFramesMap.Idle(iAnimFrameCounter);
                }
            }
            else if (state == ZombieStates.Wandering)
            {
                // Walk cycle of 12 frames at one step every 6 frames, so one loop takes 72 frames.
                animspeed = 6;
                if (iFramesAliveCounter % animspeed == 0)
                {
                    iAnimFrameCounter++;
                    if (iAnimFrameCounter >= 12)
                        iAnimFrameCounter = 0;

                    iAnimFrame = MonsterAnimFramesMap.Walk(iAnimFrameCounter);
                }
            }
            else if (state == ZombieStates.Attacking) 
            {
                // The same 12-frame cycle run at one step every 3 frames, a 36-frame loop.
                animspeed = 3;
                if (iFramesAliveCounter % animspeed == 0)
                {
                    iAnimFrameCounter++;
                    if (iAnimFrameCounter >= 12)
                        iAnimFrameCounter = 0;
                    iAnimFrame = MonsterAnimFramesMap.Run(iAnimFrameCounter);
                }
            }
            else if (state == ZombieStates.Hit_GetKnockedBack)
            {
                // One step every 2 frames over the 20-frame knock-back gives about ten frames from
                // index 0 upward.
                animspeed = 2;
                if (iFramesAliveCounter % animspeed == 0)
                {
                    iAnimFrame = MonsterAnimFramesMap.KnockBackRobotVer(iAnimFrameCounter);
                    iAnimFrameCounter++;
                    //animation doesn't restart
                }
            }
            else if (state == ZombieStates.Hit_GetKnockedDown)
            {
                // Knock-down lasts at least 38 frames, so about 19 steps at one per 2 frames, more
                // while the zombie is still airborne.
                animspeed = 2;
                if (iFramesAliveCounter % animspeed == 0)
                {
                    iAnimFrame = MonsterAnimFramesMap.KnockDown(iAnimFrameCounter);
                    iAnimFrameCounter++;
                }
            }

            else if (state == ZombieStates.Attacking_Punch)
            {
                // Roughly 13 or 14 steps over the 40-frame punch.
                animspeed = 3;
                if (iFramesAliveCounter % animspeed == 0)
                {
                    iAnimFrame = MonsterAnimFramesMap.Attack(iAnimFrameCounter);
                    iAnimFrameCounter++;
                }

            }
            else if (state == ZombieStates.Attacking_JumpingAttack)
            {
                // Up to 18 steps over the jump, which ends early on landing.
                animspeed = 5;
                if (iFramesAliveCounter % animspeed == 0)
                {
                    iAnimFrame = MonsterAnimFramesMap.Jump4(iAnimFrameCounter);
                    iAnimFrameCounter++;
                }

            }
            else if (state == ZombieStates.Crawling)
            {
                // Once a crawler has a target it animates every frame; until then it holds one
                // fixed frame.
                animspeed = 1;

                if (gotDetonationTarget == true)
                {
                    if (iFramesAliveCounter % animspeed == 0)
                    {
                        iAnimFrameCounter++;
                        if (iAnimFrameCounter >= 12)
                            iAnimFrameCounter = 0;

                        iAnimFrame = MonsterAnimFramesMap.Crawl(iAnimFrameCounter);
                    }
                }
                else
                    iAnimFrame = 91;
            }
            else if (state == ZombieStates.Crawling_ReachExplode)
            {
                animspeed = 3;

                if (iFramesAliveCounter % animspeed == 0)
                {
                    iAnimFrame = MonsterAnimFramesMap.CrawlingReachOut(iAnimFrameCounter);
                    iAnimFrameCounter++;
                }
            }
            else if (state == ZombieStates.Sitting)
            {
                // Six sitting frames, one step every 9 frames.
                animspeed = 9;

                if (iFramesAliveCounter % animspeed == 0)
                {
                    iAnimFrameCounter++;
                    if (iAnimFrameCounter >= 6)
                        iAnimFrameCounter = 0;

                    iAnimFrame = MonsterAnimFramesMap.Sitting(iAnimFrameCounter);
                }
            }
            else if (state == ZombieStates.SittingAttack)
            {
                animspeed = 3;
                if (iFramesAliveCounter % animspeed == 0)
                {
                    iAnimFrame = MonsterAnimFramesMap.SittingAttack(iAnimFrameCounter);
                    iAnimFrameCounter++;
                }

            }
            else if (state == ZombieStates.Interested_TurningToLook)
            {
                // Cycles four frames (counter 1, 2, 3, 0, ...) at one step every 3 frames.
                animspeed = 3;

                if (iFramesAliveCounter % animspeed == 0)
                {
                    iAnimFrameCounter++;
                    if (iAnimFrameCounter > 3)
                        iAnimFrameCounter = 0;

                    iAnimFrame = MonsterAnimFramesMap.Interested_TurningToLook(iAnimFrameCounter);
                }

            }
            else if (state == ZombieStates.Attacking_Teleport)
            {
                // One frame for the whole teleport; the shield cylinder carries the visual.
                iAnimFrame = 0;
            }
            else if (state == ZombieStates.Taunt)
            {
                // Taunts alternate between two frames by counter parity: type 0 between 66 and 68
                // every 7 frames, the other type between 68 and 69 every 5 frames.
                if (tauntType == 0)
                    animspeed = 7;
                else
                    animspeed = 5;

                if (iFramesAliveCounter % animspeed == 0)
                {
                    iAnimFrameCounter++;
                    int anim_period = 2;
                    int modulus_period_anim_counter = iAnimFrameCounter % anim_period;

                    if (tauntType == 0)
                    {
                        if (modulus_period_anim_counter == 0)
                            iAnimFrame = 66;
                        else
                            iAnimFrame = 68;
                    }
                    else
                        iAnimFrame = 68 + modulus_period_anim_counter;
                }
            }
        }

        private void CheckInWaterChangeState()
        {
        }

        private void CheckSurroundings()
        {
            // Cleared even for dead zombies, before the early return below.
            ClearShieldTeleportGraphicalState();

            // Dead zombies skip the rest, so their stored distances freeze at the last living
            // frame.
            if (AI_IsDead() == true)
                return;

            player1Position = World.AI_PlayerOne_Info_GetPlayerPos();
            Vector3 me_to_player1 = player1Position - position;

            // The height is kept before flattening, so distances ignore vertical offset. Example:
            // a player at (3, 2, 4) relative to the zombie gives height 2 and distance 5.
            distanceToPlayer1OnlyHeight = me_to_player1.Y;
            me_to_player1.Y = 0;
            distanceToPlayer1 = me_to_player1.Length();

            player2Position = World.AI_PlayerTwo_Info_GetPlayerPos();
            Vector3 me_to_player2 = player2Position - position;

            distanceToPlayer2OnlyHeight = me_to_player2.Y;
            me_to_player2.Y = 0;
            distanceToPlayer2 = me_to_player2.Length();

            // Only idle-like states react. In a two-player game only the nearer player is tested,
            // so if that one is out of range the farther one is not considered this frame; equal
            // distances go to player two.
            if (CanGetInterestedFromCurrentState() == true)
            {
                if (World.IsTwoPlayerGame() == true)
                {
                    //find closest out of two!
                    if (distanceToPlayer1 < distanceToPlayer2)
                    {
                        if (AI_IsPlayerInInterestRange_TwoPlayerVersion(World.AI_PlayerOne_Info_IsLightOn(), SplitscreenPlayer.One_LHS_Della) == true)
                        {
                            SetState(ZombieStates.Interested_TurningToLook);
                            attackingPlayerName = SplitscreenPlayer.One_LHS_Della;
                        }
                    }
                    else
                    {
                        if (AI_IsPlayerInInterestRange_TwoPlayerVersion(World.AI_PlayerTwo_Info_IsLightOn(), SplitscreenPlayer.Two_RHS_Eric) == true)
                        {
                            SetState(ZombieStates.Interested_TurningToLook);
                            attackingPlayerName = SplitscreenPlayer.Two_RHS_Eric;
                        }
                    }
                }
                else
                {
                    // Single-player games test only player one.
                    if (AI_IsPlayerInInterestRange_TwoPlayerVersion(World.AI_PlayerOne_Info_IsLightOn(), SplitscreenPlayer.One_LHS_Della) == true)
                    {
                        SetState(ZombieStates.Interested_TurningToLook);
                        attackingPlayerName = SplitscreenPlayer.One_LHS_Della;
                    }
                }
            }
        }

        public bool IsNotInState(ZombieStates zombieState)
        {
            return (state != zombieState);
        }

        public bool IsNotInEitherState(ZombieStates zombieState1, ZombieStates zombieState2)
        {
            return ((state != zombieState1) && (state != zombieState2));
        }

        /// <summary>
        /// Idle-like states from which noticing a player may interrupt; chasing, hits, sitting,
        /// crawling and death are never interrupted this way.
        /// </summary>
        public bool CanGetInterestedFromCurrentState()
        {
            return (
                state == ZombieStates.Wandering
                ||
                state == ZombieStates.Resting
                ||
                state == ZombieStates.InitialState_StandingStill
                ||
                state == ZombieStates.InitialState_Wandering
                ||
                state == ZombieStates.NotSet
                );
        }

        /// <summary>
        /// Always zeroes the animation counter. Each listed state also zeroes numFramesInState and
        /// sets its length, drawn by GenerateRandom.Integer between 60 and 180 for wandering and
        /// resting, 120 and 180 for chasing, 90 and 150 for taunting. The initial states and NotSet
        /// keep the previous counters. Calling it with the current state restarts that state.
        /// </summary>
        public void SetState(ZombieStates zombieState)
        {
            iAnimFrameCounter = 0;

            if (zombieState == ZombieStates.Wandering)
            {
                numFramesInState = 0;
                numFramesForCurrentState = GenerateRandom.Integer(60,180);//frames to wander
                // The new wander target is within 5 units on each axis of the current position.
                wandToPosition = AI_GetNearbyWanderPosition();
            }
            else if (zombieState == ZombieStates.Attacking)
            {
                numFramesInState = 0;
                numFramesForCurrentState = GenerateRandom.Integer(120,180);//frames to attack
                // Stop point 3 units from the player and facing point 1 unit from the player, both
                // toward the zombie; the chase recomputes them as 1.5 and 0 on its first frame.
                attackFromPosition = AI_GetPositionInFrontOfPlayerThatIsBeingAttacked(3.0f);
                wandToPosition = AI_GetPositionInFrontOfPlayerThatIsBeingAttacked(1f);
            }
            else if (zombieState == ZombieStates.Resting)
            {
                numFramesInState = 0;
                numFramesForCurrentState = GenerateRandom.Integer(60,180);//frames for resting
            }
            else if (zombieState == ZombieStates.Interested_TurningToLook)
            {
                numFramesInState = 0;
                numFramesForCurrentState = 15;//time for player to turn and have a look at something
            }
            else if (zombieState == ZombieStates.Hit_GetKnockedBack)
            {
                numFramesInState = 0;
                numFramesForCurrentState = 20;//time for hits/bullets
            }
            else if (zombieState == ZombieStates.Hit_GetKnockedDown)
            {
                numFramesInState = 0;
                numFramesForCurrentState = 38;
            }
            else if (zombieState == ZombieStates.DeadAtRestingPlace)
            {
                numFramesInState = 0;
                numFramesForCurrentState = 90;
            }
            else if (zombieState == ZombieStates.Attacking_Punch)
            {
                numFramesInState = 0;
                numFramesForCurrentState = 40;//time for punch
            }
            else if (zombieState == ZombieStates.Attacking_JumpingAttack)
            {
                numFramesInState = 0;
                numFramesForCurrentState = 90;//time for jump attack
            }
            else if (zombieState == ZombieStates.Attacking_Teleport)
            {
                numFramesInState = 0;
                numFramesForCurrentState = 20;//time for shield
            }
            else if (zombieState == ZombieStates.Crawling)
            {
                numFramesInState = 0;
                // Crawling never times out; it ends only through the detonation checks or a hit.
                numFramesForCurrentState = INFINITE_STATE_LENGTH;
            }
            else if (zombieState == ZombieStates.Crawling_ReachExplode)
            {
                numFramesInState = 0;
                numFramesForCurrentState = 30;
            }
            else if (zombieState == ZombieStates.Sitting)
            {
                numFramesInState = 0;
                numFramesForCurrentState = INFINITE_STATE_LENGTH;
            }
            else if (zombieState == ZombieStates.SittingAttack)
            {
                numFramesInState = 0;
                numFramesForCurrentState = 30;
            }
            else if (zombieState == ZombieStates.Taunt)
            {
                numFramesInState = 0;
                numFramesForCurrentState = GenerateRandom.Integer(90,150);
            }
            // Assigned last, so the branches above compare against the requested state, not the
            // old one.
            state = zombieState;
        }

        private void UpdateState()
        {
            // The initial states hand over to resting or wandering on the very first update.
            // NotSet has no branch, so such a zombie only falls and collides until something sets
            // a state.
            if (state == ZombieStates.InitialState_StandingStill)
            {
                SetState(ZombieStates.Resting);
            }
            else if (state == ZombieStates.InitialState_Wandering)
            {
                SetState(ZombieStates.Wandering);
            }
            else if (state == ZombieStates.Wandering)
            {
                UpdateState_Wandering();
            }
            else if (state == ZombieStates.Resting)
            {
                UpdateState_Resting();
            }
            else if (state == ZombieStates.Interested_TurningToLook)
            {
                UpdateState_InterestedTurningToLook_TwoPlayerVersion();
            }
            else if (state == ZombieStates.Attacking)
            {
                UpdateState_Attacking();
            }
            else if (state == ZombieStates.Hit_GetKnockedBack)
            {
                UpdateState_HitGetKnockedBack();
            }
            else if (state == ZombieStates.Hit_GetKnockedDown)
            {
                UpdateState_HitGetKnockedDown();
            }
            else if (state == ZombieStates.DeadAtRestingPlace)
            {
                UpdateState_DeadAtRestingPlace();
            }
            else if (state == ZombieStates.Attacking_Punch)
            {
                UpdateState_AttackingPunch();
            }
            else if (state == ZombieStates.Attacking_JumpingAttack)
            {
                UpdateState_AttackingJumpingAttack();
            }
            else if (state == ZombieStates.Attacking_Teleport)
            {
                UpdateState_AttackingTeleport();
            }
            else if (state == ZombieStates.Sitting)
            {
                UpdateState_Sitting();
            }
            else if (state == ZombieStates.SittingAttack)
            {
                UpdateState_SittingPunch();
            }
            else if (state == ZombieStates.Crawling)
            {
                UpdateState_Crawling();
            }
            else if (state == ZombieStates.Crawling_ReachExplode)
            {
                UpdateState_CrawlingReachExplode();
            }
            else if (state == ZombieStates.Taunt)
            {
                UpdateState_Taunting();
            }
        }

        private void UpdateState_Resting()
        {
            // NeedToSetNewState keeps returning true after the time is up, so for stationary
            // zombies this check repeats every frame; they leave resting only when
            // CheckSurroundings makes them interested.
            if (NeedToSetNewState() == true)
            {
                if (isStationaryType == true)
                    return;

                DecideWhatToDo();
            }
        }

        private void UpdateState_Wandering()
        {
            // NeedToSetNewState is evaluated first in the condition below, so the frame counter
            // still advances on the frame the target is reached.
            bool at_p = AI_IsAtWanderToPosition();
            if (NeedToSetNewState() == true || at_p == true)
            {
                DecideWhatToDo();
            }
            else
            {
                // Turns 0.0209 radians (1.2 degrees) per frame toward the target; the returned
                // alignment is 1 when facing it and 0 when facing directly away.
                float congruency = AI_TurnTowardsFacePoint(wandToPosition, 0.020943953f);

                // Alignment 0 becomes 0.3, 0.5 becomes 0.65 and 1 stays 1.
                congruency = congruency * 0.7f + 0.3f;//make sure they still move at 30%

                // Wander speed is at most 0.02 units per frame and still 0.006 when facing away.
                Vector3 direction = AI_DirectionToWanderToPoint() * 0.02f * congruency;
                Sim_SetLateralMovementForce(direction.X, direction.Z);
            }
        }

        /// <summary>
        /// Spends 15 frames turning toward the chosen player. If that player leaves interest range
        /// the zombie rests; when the time runs out it charges only if it ended within 0.2 radians
        /// of facing them, and otherwise goes back to idle choices.
        /// </summary>
        private void UpdateState_InterestedTurningToLook_TwoPlayerVersion()
        {
            bool light_on = false;
            bool torch_facing_closest = false;
            bool is_within_liking_range = false;
            Vector3 dir_to_player = new Vector3();

            if (attackingPlayerName == SplitscreenPlayer.One_LHS_Della)
            {
                dir_to_player = player1Position;
                light_on = World.AI_PlayerOne_Info_IsLightOn();
                torch_facing_closest = AI_IsFacingPoint(player1Position, 0.2f);
                is_within_liking_range = AI_IsPlayerInInterestRange_TwoPlayerVersion(light_on, SplitscreenPlayer.One_LHS_Della);
            }
            else
            {
                dir_to_player = player2Position;
                light_on = World.AI_PlayerTwo_Info_IsLightOn();
                torch_facing_closest = AI_IsFacingPoint(player2Position, 0.2f);
                is_within_liking_range = AI_IsPlayerInInterestRange_TwoPlayerVersion(light_on, SplitscreenPlayer.Two_RHS_Eric);
            }

            // Range is checked every frame with the current light state, so a light switched off
            // can drop the player out of range before the 15 frames end.
            if (is_within_liking_range == false)
            {
                SetState(ZombieStates.Resting);
                return;
            }

            if (NeedToSetNewState() == true)
            {
                if (torch_facing_closest == true)
                {
                    Sim_AddAlertBooble(true, light_on);
                    SetState(ZombieStates.Attacking);
                }
                else
                {
                    DecideWhatToDo();
                }
            }
            else
            {
                // NeedToSetNewState has already counted this frame, so 1 means the first frame of
                // the state: a small hop and, out of water, the alert sound.
                if(numFramesInState == 1)
                {
                    Sim_AddAlertBooble(false, light_on);
                    if (isInWater == false)
                        PlaySound3DForZombie(SoundNames.ZombieAlertBobble);
                }

                const float SPEED_NORMAL = 0.1f;
                const float SPEED_FAST = 0.10f;

                float speed = light_on ? SPEED_FAST : SPEED_NORMAL;

                // (0.1 * 2 pi) / 30 is about 0.0209 radians, roughly 1.2 degrees per frame.
                AI_TurnTowardsFacePoint(dir_to_player, (speed * MathHelper.TwoPi) / 30);
            }
        }

        /// <summary>
        /// The chase counts its own frames and never calls NeedToSetNewState, so the length from
        /// SetState does not end it. It ends by giving up at distance, a jump, a teleport, a taunt
        /// or a punch. A SetState here does not return, so the remaining steps still run this
        /// frame.
        /// </summary>
        private void UpdateState_Attacking()
        {
            //only play footsteps if they move
            int numFramesTillFootstepSound = 18;

            // Footsteps on frames 4, 22, 40, ... of the chase; skipped in water and once the
            // zombie has barely moved for over 180 frames. Wading splashes use a 36-frame period.
            int numFramesTillFootstepSoundModulus = numFramesInState % numFramesTillFootstepSound;
            if (numFramesTillFootstepSoundModulus == 4 && isInWater == false && HasBeenAttackingAndStillForAWhile()==false)
            {
                PlaySound3DForZombie(SoundNames.ZombieFootstepDirt1);
            }

            if (numFramesInState % 36 == 4 && isInWater == true)
            {
                PlaySound3DForZombie(SoundNames.WadingWaterSplash);
            }

            numFramesInState++;
            // Recomputed every frame to follow the player: the facing target is the player's own
            // position and the stop point is 1.5 units from the player toward the zombie.
            wandToPosition = AI_GetPositionInFrontOfPlayerThatIsBeingAttacked(0);
            attackFromPosition = AI_GetPositionInFrontOfPlayerThatIsBeingAttacked(1.5f);

            bool at_attack_from_p = AI_IsAtAttackFromPosition();

            float dist_to_attacking_player = AI_GetDistanceToPlayer(attackingPlayerName);

            bool doing_anim_and_cant_do_anything_else = false;

            // More than 150 consecutive frames beyond 40 units send it wandering; any closer frame
            // resets the count.
            if (dist_to_attacking_player > 40f)
            {
                numFramesAttackButNotNear++;

                if (numFramesAttackButNotNear > 150)
                {
                    SetState(ZombieStates.Wandering);
                    numFramesAttackButNotNear = 0;
                }
            }
            else
            {
                numFramesAttackButNotNear = 0;
            }

            // Jumpers leap when the target is between 7 and 15 units away; this blocks the
            // teleport and taunt checks for the frame.
            if(zombieType == ZombieTypes.RedJumper)
            {
                if (dist_to_attacking_player > 7f && dist_to_attacking_player < 15f)
                {
                    SetState(ZombieStates.Attacking_JumpingAttack);
                    PlaySound3DForZombie(SoundNames.ZombieHiss);
                    doing_anim_and_cant_do_anything_else = true;
                }
            }

            // Within 8 units a teleport is tried first: it needs the shared brain's permission and
            // more than 150 updates since this zombie's last one, and both timers are consumed.
            // Otherwise, if not burning, a random chance and the brain's taunt limit may start a
            // taunt.
            if (dist_to_attacking_player < 8f && doing_anim_and_cant_do_anything_else == false)
            {
                bool has_used_anim_rest = false;

                if (World.aiMasterBrain.HaveThereBeenTooManyTeleportsRecently() == false && ShouldWeTeleport_UpdateTeleportTimer() == true)
                {
                    teleportFrameSinceLastTeleport = 0;

                    World.aiMasterBrain.UseTeleportPower();

                    SetState(ZombieStates.Attacking_Teleport);
                    has_used_anim_rest = true;
                }
                
                if (has_used_anim_rest == false && isBurning == false && GenerateRandom.Chance_OnceEvery(1.5f) && World.aiMasterBrain.HaveThereBeenTooManyTauntsRecently() == false)
                {
                    World.aiMasterBrain.UseTauntPower();
                    SetState(ZombieStates.Taunt);
                    
                    tauntType = GenerateRandom.Integer(2);
                }
            }

            // Captured before a punch can restart the cooldown, so the slow-down below applies
            // only to frames after an earlier punch, not to the frame a new one starts.
            bool prev_state_punch = timeSinceLastPunch.IsCounting;

            // A punch needs the zombie at the stop point, a line to the player free of cubes at
            // one of the two heights, and no cooldown counting.
            if (at_attack_from_p == true && HasClearStrikeOn_TwoPlayerVersion() == true)
            {
                if (timeSinceLastPunch.IsCounting == false)
                {
                    SetState(ZombieStates.Attacking_Punch);
                    // The cooldown is longer than the 40-frame punch, so after returning to the
                    // chase there is a pause of 15 to 50 frames before the next swing.
                    timeSinceLastPunch = new CounterStopAtEnd(GenerateRandom.Integer(55,90));
                    timeSinceLastPunch.Start();
                }
            }
            
            // About 3.6 degrees per frame, three times the wandering turn rate, so it can track a
            // moving player.
            const float TURN_SPEED = 0.06283186f;
            float congruency = AI_TurnTowardsFacePoint(wandToPosition, TURN_SPEED);

            if (at_attack_from_p == false)
            {
                congruency = congruency * 0.7f + 0.3f;//make sure they still move at 30%

                float speed_modification = 1f;

                // After a punch the speed is scaled by MapToBetween0And1 of the target distance
                // between 1.8 and 3.5 units.
                if (prev_state_punch == true)
                {
                    //slow down when near the character after a punch
                    speed_modification = GeneralMathsHelpers.MapToBetween0And1(1.8f, 3.5f, GetDistancePlayerWeWantToAttack());
                }
            
                // Full chase speed is 0.2 units per frame, ten times the wander speed, bent by the
                // wobble so the path weaves.
                Vector3 direction = AI_DirectionToAttackFromPoint_WobblieRun() * 0.2f * congruency * speed_modification;
                Sim_SetLateralMovementForce(direction.X, direction.Z);
            }
            else
            {
                // At the stop point it stands still, but the turn above still keeps it facing the
                // player.
                Sim_SetLateralMovementForce(0f, 0f);
            }

        }

        private bool IsCrawlingZombie()
        {
            // Judged by state, not type: any zombie in one of the crawling states counts.
            return state == ZombieStates.Crawling || state == ZombieStates.Crawling_ReachExplode;
        }

        private float GetCrawlerEyeBrightness()
        {
            // Non-crawlers report full brightness, so GetRobotEyeBrightness dims only crawlers by
            // proximity.
            if (IsCrawlingZombie() == false)
                return 1f;
            else
                return eyeBrightnessForCrawlAndSit;
        }

        /// <summary>
        /// Eyes glow when the nearest player (ties go to player one) is within 13 units
        /// horizontally and at most 4.5 above or less than 3 below. Brightness climbs 0.05 per
        /// frame (20 frames to full) and falls 0.02 (50 frames to dark), clamped to 0..1.
        /// </summary>
        private void CalculateCrawlerEyeBrightness()
        {
            float closest_distance_to_player = distanceToPlayer2 < distanceToPlayer1 ? distanceToPlayer2 : distanceToPlayer1;
            float height_diff_to_closest_player = distanceToPlayer2 < distanceToPlayer1 ? distanceToPlayer2OnlyHeight : distanceToPlayer1OnlyHeight;

            bool heights_match_for_eyes_to_light_up = height_diff_to_closest_player > 0f ?
                height_diff_to_closest_player < 4.5f :
                height_diff_to_closest_player > -3f;

            if (closest_distance_to_player < 13f && heights_match_for_eyes_to_light_up == true)
            {
                eyeBrightnessForCrawlAndSit += 0.05f;

                // Plays when a player comes near and the counter is zero. The 450-frame counter
                // only counts down while no player is near, so the sound replays only after 450
                // frames away. It is not positional.
                if (eyeBrightnessCreepySoundCounter == 0)
                {
                    AudioManager.PlaySound(SoundNames.DogBeg);
                    eyeBrightnessCreepySoundCounter = 450;
                }
            }
            else
            {
                eyeBrightnessForCrawlAndSit -= 0.02f;

                if (eyeBrightnessCreepySoundCounter > 0)
                    eyeBrightnessCreepySoundCounter--;
            }

            if (eyeBrightnessForCrawlAndSit > 1f)
                eyeBrightnessForCrawlAndSit = 1f;
            else if (eyeBrightnessForCrawlAndSit < 0f)
                eyeBrightnessForCrawlAndSit = 0f;
        }

        /// <summary>
        /// A crawler lies still until a player on about the same floor comes within 10 units, then
        /// latches on. It crawls toward them and switches to reach-and-explode at the point 3.5
        /// units from the player or on frame 90 of pursuit, whichever comes first.
        /// </summary>
        private void UpdateState_Crawling()
        {
            numFramesInState++;

            CalculateCrawlerEyeBrightness();

            // The player counts as on the same floor when above by less than 3.5 or below by less
            // than 2; a height difference of exactly 0 passes through the second test.
            bool is_on_floor_player1 = distanceToPlayer1OnlyHeight > 0 ? 
                distanceToPlayer1OnlyHeight < 3.5f :
                distanceToPlayer1OnlyHeight > -2f;//spot him if you are standing close to him, or even close to underneath him

            bool is_on_floor_player2 = distanceToPlayer2OnlyHeight > 0 ?
                distanceToPlayer2OnlyHeight < 3.5f :
                distanceToPlayer2OnlyHeight > -2f;//spot him if you are standing close to him, or even close to underneath him

            if (World.IsTwoPlayerGame() == false)
            {
                if (distanceToPlayer1 < 10f)
                {
                    if (is_on_floor_player1 == true)
                    {
                        attackingPlayerName = SplitscreenPlayer.One_LHS_Della;
                        gotDetonationTarget = true;
                    }
                }
            }
            else
            {
                // With both players eligible the nearer one is chosen, ties going to player one;
                // otherwise whichever qualifies. The latch stays, but the target can still switch
                // on later frames if the other player qualifies and is nearer.
                if (is_on_floor_player1 == true && is_on_floor_player2 == true)
                {
                    if (distanceToPlayer2 < distanceToPlayer1)
                    {
                        if (distanceToPlayer2 < 10f)
                        {
                            attackingPlayerName = SplitscreenPlayer.Two_RHS_Eric;
                            gotDetonationTarget = true;
                        }
                    }
                    else
                    {
                        if (distanceToPlayer1 < 10f)
                        {
                            attackingPlayerName = SplitscreenPlayer.One_LHS_Della;
                            gotDetonationTarget = true;
                        }
                    }
                }
                else if (is_on_floor_player1 == true)
                {
                    if (distanceToPlayer1 < 10f)
                    {
                        attackingPlayerName = SplitscreenPlayer.One_LHS_Della;
                        gotDetonationTarget = true;
                    }
                }
                else if (is_on_floor_player2 == true)
                {
                    if (distanceToPlayer2 < 10f)
                    {
                        attackingPlayerName = SplitscreenPlayer.Two_RHS_Eric;
                        gotDetonationTarget = true;
                    }
                }
            }

            if (gotDetonationTarget == true)
            {
                // Counts only frames after a target has been found.
                detonationTimer++;

                wandToPosition = AI_GetPositionInFrontOfPlayerThatIsBeingAttacked(0);
                attackFromPosition = AI_GetPositionInFrontOfPlayerThatIsBeingAttacked(3.5f);

                bool at_attack_from_p = AI_IsAtAttackFromPosition();

                // The comparison is exact, so the timeout fires once, on frame 90 of pursuit; a
                // bullet or grenade hit while crawling also goes straight to the explosion.
                if (at_attack_from_p == true || detonationTimer == 90)
                {
                    //dont let him out of the state - but then do use the crawling explode animation
                    SetState(ZombieStates.Crawling_ReachExplode);
                }

                // Turns pi/30 radians (6 degrees) per frame toward the player, including on the
                // frame the state has just switched above.
                float congruency = AI_TurnTowardsFacePoint(wandToPosition, 0.10471976f);

                if (at_attack_from_p == false)
                {
                    congruency = congruency * 0.7f + 0.3f;//make sure they still move at 30%

                    Vector3 direction = AI_DirectionToAttackFromPoint_WobblieRun() * 0.2f * congruency;
                    Sim_SetLateralMovementForce(direction.X, direction.Z);

                    //only give this "alert" sound as it goes towards us
                    if (numFramesInState % 6 == 3 && isInWater == false)
                    {
                        // Alert sound on frames 3, 9, 15, ... while approaching out of water.
                        PlaySound3DForZombie(SoundNames.ZombieAlertBobble);
                    }
                }
            }
            else
            {
                Sim_SetLateralMovementForce(0f, 0f);
            }
        }

        /// <summary>
        /// Fixed timeline from frame 0: attack sound at 2; explosion particles and sound, plus a
        /// splash in water, at 15; sparks at 17. From frame 19 on, the zombie is deactivated and a
        /// drone plasma explosion is raised 0.5 above its feet. The 30-frame length set by SetState
        /// is not consulted.
        /// </summary>
        private void UpdateState_CrawlingReachExplode()
        {
            // Forced to full so the eyes glow during the reach-out even if the player never came
            // close.
            eyeBrightnessForCrawlAndSit = 1f;

            if (numFramesInState == 2)
            {
                PlaySound3DForZombie(SoundNames.ZombieAttack1);
            }
            if (numFramesInState == 15)
            {
                World.delaPlayer1.AddParticle_ExplosionGrenade(new Vector3(position.X, position.Y + 0.5f, position.Z), 1.2f);
                PlaySound3DForZombie(SoundNames.GrenadeExplosion);
                if (isInWater)
                {
                    World.delaPlayer1.AddParticle_WaterSplash(position, 5f, 5);
                }
            }
            if (numFramesInState == 17)
            {
                World.delaPlayer1.AddParticle_DroneSpark(position, 0.6f, 4f);
            }
            if (numFramesInState > 18)
            {
                RemoveFromWorld_BecauseOfExplosion();
                // The plasma explosion pushes nearby zombies through
                // CheckExplosionCollision_DronePlasma.
                World.droneManager.SetPlasmaExplosion(new Vector3(position.X, position.Y + 0.5f, position.Z), true);
            }

            numFramesInState++;
        }

        /// <summary>
        /// Sits indefinitely and strikes when a player within 3 units stands inside a 1.6 by 2 by
        /// 1.6 box centred 0.6 units ahead. In two-player games player one is checked first and
        /// player two only if player one is not caught.
        /// </summary>
        private void UpdateState_Sitting()
        {
            numFramesInState++;

            bool need_to_attack = false;

            if (World.IsTwoPlayerGame() == false)
            {
                if (distanceToPlayer1 < 3f)
                {
                    BoundingBox attack_bb = AI_GetAttackTriggerBoundingBox(0.6f, 0.80f);

                    // ContainmentType.Contains is returned for a point strictly inside or on the
                    // box.
                    need_to_attack = attack_bb.Contains(World.GetPlayerPosition(SplitscreenPlayer.One_LHS_Della)) == ContainmentType.Contains;
                }
            }
            else
            {
                if (distanceToPlayer1 < 3f || distanceToPlayer2 < 3f)
                {
                    BoundingBox attack_bb = AI_GetAttackTriggerBoundingBox(0.6f, 0.80f);

                    if (distanceToPlayer1 < 3f)
                    {
                        need_to_attack = attack_bb.Contains(World.GetPlayerPosition(SplitscreenPlayer.One_LHS_Della)) == ContainmentType.Contains;
                    }

                    if (need_to_attack == false && distanceToPlayer2 < 3f)
                    {
                        need_to_attack = attack_bb.Contains(World.GetPlayerPosition(SplitscreenPlayer.Two_RHS_Eric)) == ContainmentType.Contains;
                    }
                }
            }

            if (need_to_attack == true)
            {
                // This cue is not positional, so it plays at the same level wherever the zombie
                // sits.
                AudioManager.PlaySound(SoundNames.UIAccept);
                SetState(ZombieStates.SittingAttack);
            }
        }

        /// <summary>
        /// The strike counts its frames through NeedToSetNewState at the end, so the first frame
        /// sees 0.
        /// </summary>
        private void UpdateState_SittingPunch()
        {
            if (numFramesInState == 0)
            {
                attackHasMadeContact = false;
                PlaySound3DForZombie(SoundNames.ZombieAttack1);
            }

            int numFramesBeforeContact = 3;
            int numFramesWhereContactCanOccur = 3;

            // Contact is tried on frames 4 and 5 only (above 3 and below 6), and not again once a
            // swipe lands; after 30 frames it sits again.
            if (numFramesInState > numFramesBeforeContact && numFramesInState < numFramesBeforeContact + numFramesWhereContactCanOccur && attackHasMadeContact == false)
            {
                AttackPlayer();
            }

            if (NeedToSetNewState() == true)
            {
                SetState(ZombieStates.Sitting);
            }
        }

        private bool ShouldWeTeleport_UpdateTeleportTimer()
        {
            // The counter starts at 0, so no zombie teleports during its first 150 updates.
            return (teleportFrameSinceLastTeleport > 150.00f);
        }

        private float GetDistancePlayerWeWantToAttack()
        {
            if (attackingPlayerName == SplitscreenPlayer.One_LHS_Della)
                return distanceToPlayer1;
            else
                return distanceToPlayer2;
        }

        /// <summary>
        /// Single-player games count only player one; two-player games take the nearer by
        /// horizontal distance.
        /// </summary>
        private float GetDistanceToClosestPlayer()
        {
            if (World.IsTwoPlayerGame() == false)
                return distanceToPlayer1;
            else
            {
                if (distanceToPlayer1 < distanceToPlayer2)
                    return distanceToPlayer1;
                else
                    return distanceToPlayer2;
            }
        }

        /// <summary>
        /// Sounds are dropped when every player is more than 50 units away horizontally; at exactly
        /// 50 they still play.
        /// </summary>
        private void PlaySound3DForZombie(SoundNames sound_name)
        {
            //if closer than 50 play the sounds. good.
            if (World.IsTwoPlayerGame() == true)
            {
                if (distanceToPlayer1 > 50f && distanceToPlayer2 > 50f)
                {
                    return;
                }
            }
            else
            {
                if (distanceToPlayer1 > 50f)
                {
                    return;
                }
            }

            AudioManager.PlaySound3D(sound_name, position);
        }

        /// <summary>
        /// Tests two level lines between the zombie and the hunted player, 1.5 and then 0.5 above
        /// the zombie's feet; the strike is clear if either is free of cubes. The player's height
        /// is replaced by the zombie's, so both ends of each line are at the zombie's level.
        /// </summary>
        private bool HasClearStrikeOn_TwoPlayerVersion()
        {
            Vector3 adjustedposition = position;
            adjustedposition.Y += 1.5f;

            Vector3 p2 = new Vector3();
            p2 = World.GetPlayerPosition(attackingPlayerName);
            // The player's end is pulled to the same height so the test is a level swing.
            p2.Y = adjustedposition.Y;

            if(AttackArmHasClearStrike(p2, adjustedposition) == true)
                return true;
            else
            {
                adjustedposition.Y -= 1f;
                p2.Y = adjustedposition.Y;

                return AttackArmHasClearStrike(p2, adjustedposition);
            }
        }

        /// <summary>
        /// On the first frame it snaps to face the player and plays the swing sound; contact is
        /// tried on frames 11 to 15 until a swipe lands; after 40 frames it returns to chasing,
        /// which rolls a new chase length and new attack points.
        /// </summary>
        private void UpdateState_AttackingPunch()
        {
            if (numFramesInState == 0)
            {
                attackHasMadeContact = false;
            }

            if (numFramesInState <= 0)
            {
                AI_TurnToFacePlayerPos();
            }

            if (numFramesInState == 0)
            {
                PlaySound3DForZombie(SoundNames.ZombieAttack1);
            }

            int numFramesBeforeContact = 10;
            int numFramesWhereContactCanOccur = 6;
                        
            // The window is above 10 and below 16, so five chances to land a swipe.
            if (numFramesInState > numFramesBeforeContact && numFramesInState < numFramesBeforeContact + numFramesWhereContactCanOccur && attackHasMadeContact==false)
            {
                AttackPlayer();
            }

            if (NeedToSetNewState() == true)
            {
                SetState(ZombieStates.Attacking);
            }
        }

        /// <summary>
        /// Samples five points from p1 to p2 inclusive, each a quarter of the way further, and
        /// fails on the first cell that is neither empty nor outside the level. Coordinates are
        /// cast to int, truncating. Example: ends 4 units apart are sampled every 1 unit. Called
        /// here with the player's end first.
        /// </summary>
        bool AttackArmHasClearStrike(Vector3 p1, Vector3 p2)
        {
            p2 = (p2 - p1) / 4f;

            for (int i = 0; i < 5; i++)
            {
                if (World.Cubes.IsSpaceEmptyOrOffCanvas((int)p1.X, (int)p1.Y, (int)p1.Z) == false)
                {
                    return false;
                }
                             
                p1 += p2;
            }

            return true;
        }

        /// <summary>
        /// Probes three points 1 unit above the feet along GetForwardDirection, at 2.6, 1.75 (their
        /// midpoint) and 0.9 units out. For each player the points are tried far to near and stop
        /// at the first hit, so one swipe can hit both players but each at most once, with
        /// knockback 1.4.
        /// </summary>
        void AttackPlayer()
        {
            float knockback_amount = 1.4f;

            Vector3 forward_dir = GetBackwardsDirection_WasIncorrectlyForward();

            Vector3 pos = new Vector3(position.X, position.Y + 1f, position.Z);//head height
            
            float periph1_dist = 2.6f;
            float periph2_dist = 0.9f;

            float middle = (periph1_dist + periph2_dist) * 0.5f;

            // Subtracting the backwards vector moves forward, along GetForwardDirection.
            Vector3 periph1 = pos - forward_dir * periph1_dist;
            Vector3 middle_pos = pos - forward_dir * middle;
            Vector3 periph2 = pos - forward_dir * periph2_dist;

            //swipe the arm
            if (World.delaPlayer1.AI_ZombieAttack(periph1, knockback_amount, zombieType) == true)
            {
                attackHasMadeContact = true;
            }
            else if (World.delaPlayer1.AI_ZombieAttack(middle_pos, knockback_amount, zombieType) == true)
            {
                attackHasMadeContact = true;
            }
            else if (World.delaPlayer1.AI_ZombieAttack(periph2, knockback_amount, zombieType) == true)
            {
                attackHasMadeContact = true;
            }

            if (World.ericPlayer2.AI_ZombieAttack(periph1, knockback_amount, zombieType) == true)
            {
                attackHasMadeContact = true;
            }
            else if (World.ericPlayer2.AI_ZombieAttack(middle_pos, knockback_amount, zombieType) == true)
            {
                attackHasMadeContact = true;
            }
            else if (World.ericPlayer2.AI_ZombieAttack(periph2, knockback_amount, zombieType) == true)
            {
                attackHasMadeContact = true;
            }
        }

        /// <summary>
        /// Snaps to the player at frame 0, splashes at 12, launches at 19. The impulse is
        /// GetForwardDirection plus 0.45 up, times 1.1: 1.1 horizontal and about 0.5 vertical. Drag
        /// removes a tenth of horizontal speed per frame, so before collisions it carries about 11
        /// units, and gravity stops the rise after about 15 frames. It ends on landing after frame
        /// 25 or after 90 frames.
        /// </summary>
        void UpdateState_AttackingJumpingAttack()
        {
            if (numFramesInState == 0)
            {
                AI_TurnToFacePlayerPos();
            }

            if (numFramesInState == 12)
            {
                if (isInWater == true)
                {
                    PlaySound3DForZombie(SoundNames.SplashLarge);
                    World.delaPlayer1.AddParticle_WaterSplash(position, 4f, 5);
                }
            }

            if (numFramesInState == 19)
            {
                simSpeed += (-GetBackwardsDirection_WasIncorrectlyForward() + new Vector3(0,0.45f,0f)) * 1.1f;
            }

            bool jump_state_met = false;
            // The frame check uses the count before NeedToSetNewState increments it, and requiring
            // frame 25 keeps the take-off frame from counting as a landing.
            if(isTouchingGround == true && numFramesInState > 25)
            {
                jump_state_met = true;
            }

            if (NeedToSetNewState() == true || jump_state_met == true)
            {
                SetState(ZombieStates.Attacking);
            }
        }

        /// <summary>
        /// shieldHeight is mapped from frames 0 to 10 onto 0 to 1, then taken as one minus the
        /// clamped mapping of frames 10 to 20, so it rises and falls around the jump. At frame 10
        /// it tries a spot 4.5 units from the hunted player at a random angle offset from their
        /// front; if the level offers no valid spot it stays put.
        /// </summary>
        void UpdateState_AttackingTeleport()
        {
            if (numFramesInState <= 10)
            {
                shieldHeight = GeneralMathsHelpers.MapTo(0, 10, 0, 1f, numFramesInState);
            }
            else
            {
                shieldHeight = 1f - GeneralMathsHelpers.Clamp0To1(GeneralMathsHelpers.MapTo(10, 20, 0, 1f, numFramesInState));
            }

            shieldVisible = true;

            if (numFramesInState == 0)
            {
                PlaySound3DForZombie(SoundNames.RobotTeleport);
            }

            if (numFramesInState == 10)
            {
                PlaySound3DForZombie(SoundNames.RobotTeleport);

                Vector3 teleport_point = new Vector3();
                float angle = GenerateRandom.AngleRadians();
                float range_between_closest_remaining_point = 4.5f;

                if (CalculateRobotTeleportPoint(attackingPlayerName, angle, range_between_closest_remaining_point, ref teleport_point) == true)
                {
                    position = teleport_point;
                    // Snapping to face after landing means the next chase frame starts already
                    // looking at the player.
                    AI_TurnToFacePlayerPos();
                }
            }

            if (NeedToSetNewState() == true)
            {
                SetState(ZombieStates.Attacking);
            }
        }

        /// <summary>
        /// Holds a full shield, which blocks ranged damage, and turns 0.03 radians per frame toward
        /// the player; the laugh is not positional. Lasts the random 90 to 150 frames from
        /// SetState, then chases again.
        /// </summary>
        void UpdateState_Taunting()
        {
            if (numFramesInState == 0)
            {
                AudioManager.PlaySound(SoundNames.RobotLaugh);
            }

            shieldHeight = 1f;
            shieldVisible = true;
            isShielded = true;

            AI_TurnToFacePlayerPos(0.030f);

            if (NeedToSetNewState() == true)
            {
                SetState(ZombieStates.Attacking);
            }
        }

        /// <summary>
        /// A 20-frame stagger; a new hit during it restarts it through SetState, replaying the hurt
        /// sound. It ends in death or back in the chase depending on energy.
        /// </summary>
        void UpdateState_HitGetKnockedBack()
        {
            if (numFramesInState == 0)
            {
                PlaySound3DForZombie(SoundNames.ZombieHurt);
            }

            if (NeedToSetNewState() == true)
            {
                if (AI_IsDead() == true)
                {
                    SetState(ZombieStates.DeadAtRestingPlace);
                }
                else
                {
                    SetState(ZombieStates.Attacking);
                }
            }
        }

        /// <summary>
        /// The state ends only after at least 38 frames and then only when the zombie is on the
        /// ground or has spent 90 frames in it, so it lasts between 38 and 90 frames. The landing
        /// sound plays once, after frame 15 and out of water; landing after frame 18 adds a bounce
        /// unless the death was a blast.
        /// </summary>
        void UpdateState_HitGetKnockedDown()
        {
            if (numFramesInState == 0)
            {
                havePlayedKnockedDownSound = false;
            }

            if (numFramesInState == 0 && AI_IsDead() == true)
            {
                if (zombieType == ZombieTypes.GreenRunner)
                    PlaySound3DForZombie(SoundNames.ZombieDeath_RedZombie);
                else
                    PlaySound3DForZombie(SoundNames.ZombieDeath_RedZombie);
            }

            if (isTouchingGround == true && havePlayedKnockedDownSound == false && numFramesInState > 15)
            {
                havePlayedKnockedDownSound = true;
                if (isInWater == false)
                {
                    PlaySound3DForZombie(SoundNames.ZombieFall);
                    if (numFramesInState > 18 && causeOfDeath != DeathType.BlownUp)
                    {
                        if (isTouchingGround == true)
                            Sim_AddFallToGroundFromGreatHeightBounceBackForce();
                    }
                }
            }

            bool forced_new_state = false;

            // Either touching ground or a 90-frame cap; the cap lets a zombie stuck in the air
            // still leave the state.
            if (isTouchingGround == true || numFramesInState >= 90)
            {
                forced_new_state = true;
            }

            if (NeedToSetNewState() == true)
            {
                if (forced_new_state == true)
                {
                    if (AI_IsDead() == true)
                    {
                        SetState(ZombieStates.DeadAtRestingPlace);
                    }
                    else
                    {
                        SetState(ZombieStates.Attacking);
                    }
                }
            }
        }

        /// <summary>
        /// At frame 0 a blown-up corpse resting on the ground gets a bounce; at frame 1 the death
        /// is reported once; at frame 15 there is a one-in-three chance of a pickup drop in offline
        /// games, with a sound only if one was placed. From frame 90 on, RemoveFromWorld is called
        /// each frame while NeedToSetNewState stays true.
        /// </summary>
        void UpdateState_DeadAtRestingPlace()
        {
            if (numFramesInState == 0)
            {
                if (causeOfDeath == DeathType.BlownUp)
                {
                    if (isTouchingGround == true)
                        Sim_AddFallToGroundFromGreatHeightBounceBackForce();
                }
            }

            if (numFramesInState == 1)
            {
                // Sent on frame 1, not 0, so it goes out once even if a hit restarts the
                // knock-down on the frame of entry.
                World.Message_ZombieDied(zombieType, causeOfDeath, lastBurntByWho, lastAttackedByWho);
            }
            if (numFramesInState == 15)
            {
                if (GenerateRandom.Chance_OneOutOf(3) == true)
                {
                    if (World.gameTypeIsOnline == false)
                    {
                        if (World.pickupManager.AddPickupToWorld_RobotDrop(position) == true)
                        {
                            AudioManager.PlaySound(SoundNames.RobotDrop);
                        }
                    }
                }
            }

            if (NeedToSetNewState() == true)
            {
                RemoveFromWorld();
            }
        }

        /// <summary>
        /// Always increments, and reports true once the count had reached the length before
        /// incrementing. Example: length 20 returns false for counts 0 to 19 and true from the 21st
        /// call, and keeps returning true every frame until a SetState resets it.
        /// </summary>
        private bool NeedToSetNewState()
        {
            if (numFramesInState >= numFramesForCurrentState)
            {
                numFramesInState++;
                return true;
            }
            else
            {
                numFramesInState++;
                return false;
            }
        }

        private void DecideWhatToDo()
        {
            // Below 0.7 wanders and otherwise rests, so GenerateRandom.Float decides the 70/30
            // split.
            float wander_or_sleep = GenerateRandom.Float();
            if (wander_or_sleep < 0.7f)
            {
                SetState(ZombieStates.Wandering);
            }
            else
            {
                SetState(ZombieStates.Resting);
            }
        }

        public void AddToWorld(ZombieTypes zombie_type, ZombieStates zombieStates, CanvasInt3 pos, float direction_facing)
        {
            // Sets state directly, not through SetState, so the counters stay as Clear left them
            // and the initial states convert on the first Update. Burning, death cause, cooldowns
            // and the other fields are not touched, so an instance being reused needs Clear first.
            IsActive = true;
            zombieType = zombie_type;
            state = zombieStates;
            // Only zombies placed standing still become stationary, and that stays for the
            // instance's life.
            isStationaryType = zombieStates == ZombieStates.InitialState_StandingStill ? true : false;
            energyLevel = zombie_type == ZombieTypes.RedJumper ? 200 : 100;

            Vector3 v3_pos = pos.GetCenteOfCubeVec3();
            v3_pos.Y -= 0.5f;//lower the planted position from the centre of the cube to the top of the block below
            intialSpawnPoint = v3_pos;
            position = v3_pos;
            positionLastFrame = v3_pos;
            // Wrapped so later turning starts from a normalised angle.
            heading = GeneralMathsHelpers.WrapAngle(direction_facing);
        }

        private void Debug_SetStateToAttack()
        {
            // Writes state directly, skipping SetState, so the frame counter and state length are
            // not reset.
            state = ZombieStates.Attacking;
        }

        private void Debug_SetStateToResting()
        {
            state = ZombieStates.Resting;
        }

        private void Debug_SetStateDirectionRandomly()
        {
            heading = GenerateRandom.AngleRadians();
        }

        internal float GetBrightness()
        {
            const float hovering_above_ground = 1.1f;
            // Ambient light from the cube cell 1.1 above the feet, with indices truncated to int.
            return World.Cubes.GetAmbientLightTransferAmount((int)position.X, (int)(position.Y + hovering_above_ground), (int)position.Z);
        }

        internal int GetAnimFrame()
        {
            return iAnimFrame;
        }

        #region high level
        public Matrix GetWorldMatrix()
        {
            // Rotation about Y by heading first, then translation to the feet.
            return Matrix.CreateRotationY(heading) * Matrix.CreateTranslation(position);
        }

        public Vector3 GetForwardDirection_OLD()
        {
            // XNA's Matrix.Forward is the negated third row, so for heading h this is (-sin h, 0,
            // -cos h), the same vector as GetBackwardsDirection_WasIncorrectlyForward.
            return Matrix.CreateRotationY(heading).Forward;
        }

        //because forward was incorrectly headed this is the forward/backwards 
        public Vector3 GetBackwardsDirection_WasIncorrectlyForward()
        {
            // The negation of GetForwardDirection: heading 0 gives (0, 0, -1). Callers that
            // subtract or negate it, such as AttackPlayer, the jump impulse and the head sphere,
            // end up moving along GetForwardDirection.
            return new Vector3(-(float)Math.Sin(heading), 0f, -(float)Math.Cos(heading));
        }

        public Vector3 GetForwardDirection()
        {
            // Heading 0 gives (0, 0, 1) and pi/2 gives (1, 0, 0).
            return new Vector3((float)Math.Sin(heading), 0f, (float)Math.Cos(heading));
        }

        public bool IsHeadless()
        {
            return isHeadless;
        }

        public ZombieTypes GetZombieType()
        {
            return zombieType;
        }

        public bool AI_IsDead()
        {
            // Zero counts as dead.
            bool result = energyLevel <= 0;
            return result;
        }

        #endregion

        #region AI
        /// <summary>
        /// Range is the shared brain's attention distance, raised to at least 22 when the player's
        /// light is on, with a strict comparison. Example: attention 15 and a player 18 away:
        /// noticed with the light on, not with it off.
        /// </summary>
        private bool AI_IsPlayerInInterestRange_TwoPlayerVersion(bool light_is_on, SplitscreenPlayer name)
        {
            float distance = AI_GetDistanceToPlayer(name);

            float distance_mod_for_illuminator = World.aiMasterBrain.GetCurrentZombieAttentionDistance();

            float min_lit_radius = 22f;
            if (light_is_on)
            {
                if (distance_mod_for_illuminator < min_lit_radius)
                    distance_mod_for_illuminator = min_lit_radius;

                return distance < distance_mod_for_illuminator;
            }
            else
                return distance < distance_mod_for_illuminator;
        }

        private float AI_GetDistanceToPlayer(SplitscreenPlayer name)
        {
            if (name == SplitscreenPlayer.One_LHS_Della)
                return distanceToPlayer1;
            else
                return distanceToPlayer2;
        }

        private BoundingBox AI_GetAttackTriggerBoundingBox(float distance_to_centre_bb, float bb_rad)
        {
            // The box is 2 * bb_rad wide and deep and 2 tall from the feet, centred
            // distance_to_centre_bb ahead; the sitting check gives 1.6 by 2 by 1.6, 0.6 ahead.
            Vector3 head_pos = GetForwardDirection() * distance_to_centre_bb + position;
            BoundingBox bb = new BoundingBox(new Vector3(head_pos.X - bb_rad, head_pos.Y, head_pos.Z - bb_rad), new Vector3(head_pos.X + bb_rad, head_pos.Y + 2f, head_pos.Z + bb_rad));

            return bb;
        }

        /// <summary>
        /// Point distance_in_front from the player toward the zombie. Example: player (10, 0, 10),
        /// zombie (14, 0, 10), distance 3 gives (13, 0, 10). The offset is not flattened, so a
        /// height difference tilts it; 0 gives the player's own position.
        /// </summary>
        public Vector3 AI_GetPositionInFrontOfPlayerThatIsBeingAttacked(float distance_in_front)
        {
            Vector3 player_pos = World.GetPlayerPosition(attackingPlayerName);

            Vector3 dir_vec_with_dist = (position - player_pos);
            GeneralMathsHelpers.SafeNormalize(ref dir_vec_with_dist);
            dir_vec_with_dist *= distance_in_front;

            return player_pos + dir_vec_with_dist;
        }

        private Vector3 AI_GetNearbyWanderPosition()
        {
            Vector3 result = new Vector3();
            // Offsets X and Z by GenerateRandom.IntegerPositiveOrNegative(5), truncates to whole
            // numbers and passes them through Range with 0 and 199; Y keeps the current height.
            result.X = position.X + GenerateRandom.IntegerPositiveOrNegative(5);
            result.Y = position.Y;
            result.Z = position.Z + GenerateRandom.IntegerPositiveOrNegative(5);

            result.X = GeneralMathsHelpers.Range((int)result.X, 0, 199);
            result.Z = GeneralMathsHelpers.Range((int)result.Z, 0, 199);

            return result;
        }

        private bool AI_IsAtWanderToPosition()
        {
            Vector3 to_see_if_been_there = (wandToPosition - position);
            to_see_if_been_there.Y = 0;
            // Squared lengths are compared, so 0.25 means within 0.5 units horizontally.
            bool can_assume_been_there = to_see_if_been_there.LengthSquared() < 0.5f * 0.5f;

            return can_assume_been_there;
        }

        /// <summary>
        /// Horizontal-only form of the stop-point test, without the height window below.
        /// </summary>
        private bool AI_IsAtAttackFromPosition_OldLeadsToSlownessbecauseOfOtherFunctionFurtherDown()
        {
            Vector3 to_see_if_been_there = (attackFromPosition - position);
            to_see_if_been_there.Y = 0;
            bool can_assume_been_there = to_see_if_been_there.LengthSquared() < 0.5f * 0.5f;

            return can_assume_been_there;
        }

        private bool AI_IsAtAttackFromPosition()
        {
            Vector3 to_see_if_been_there = (attackFromPosition - position);
            float hight_diff = to_see_if_been_there.Y;
            to_see_if_been_there.Y = 0;

            // The stop point must lie between 0.9 below and 1.5 above the feet. Example: a stop
            // point 2 units up is never reached, so no punch starts from there.
            if (hight_diff < -0.9f || hight_diff > 1.5f)
                return false;

            bool can_assume_been_there = to_see_if_been_there.LengthSquared() < 0.5f * 0.5f;

            return can_assume_been_there;
        }

        private Vector3 AI_DirectionToWanderToPoint()
        {
            Vector3 dir = (wandToPosition - position);
            dir.Y = 0;

            GeneralMathsHelpers.SafeNormalize(ref dir);

            return dir;
        }

        private Vector3 AI_DirectionToAttackFromPoint()
        {
            // Flattened unit direction toward the stop point.
            Vector3 dir = (attackFromPosition - position);
            dir.Y = 0;

            GeneralMathsHelpers.SafeNormalize(ref dir);

            return dir;
        }

        private Vector3 AI_DirectionToAttackFromPoint_WobblieRun()
        {
            // The base direction is flattened and normalised before the wobble is added.
            Vector3 dir = (attackFromPosition - position);
            dir.Y = 0;

            GeneralMathsHelpers.SafeNormalize(ref dir);

            float wobble_period = 30;
            float wobble_distance = 0.30f;
            // The wobble radius is 0.3 scaled by MapToBetween0And1 of the target distance between
            // 4 and 7 units.
            float wobble_speed_mod = GeneralMathsHelpers.MapToBetween0And1(4f, 7f, GetDistancePlayerWeWantToAttack());
            wobble_distance *= wobble_speed_mod;

            // The wobble circles once every 30 frames of the state; example: frame 15 gives pi, so
            // sin 0 and cos -1 push the direction 0.3 times the scale along -Z before
            // renormalising.
            float proportion_of_wobble = (float)(numFramesInState % wobble_period) / wobble_period;
            float wobble_rads = MathHelper.TwoPi * proportion_of_wobble;

            float sin_wobble = (float)Math.Sin(wobble_rads);
            float cosine_wobble = (float)Math.Cos(wobble_rads);

            dir.X += sin_wobble * wobble_distance;
            dir.Z += cosine_wobble * wobble_distance;

            // Renormalised, so the wobble changes direction only and callers keep full speed.
            GeneralMathsHelpers.SafeNormalize(ref dir);

            return dir;
        }

        private void AI_TurnToFaceWanderPoint()
        {
            AI_TurnToFacePoint(wandToPosition);
        }

        private void AI_TurnToFacePlayerPos()
        {
            if(attackingPlayerName ==  SplitscreenPlayer.One_LHS_Della)
                AI_TurnToFacePoint(player1Position);
            else
                AI_TurnToFacePoint(player2Position);
        }

        private void AI_TurnToFacePlayerPos(float amount)
        {
            if (attackingPlayerName == SplitscreenPlayer.One_LHS_Della)
                AI_TurnTowardsFacePoint(player1Position, amount);
            else
                AI_TurnTowardsFacePoint(player2Position, amount);
        }

        private void AI_TurnToFacePoint(Vector3 point)
        {
            float angle = 0;
            // When AIHelpers.CalculateAngle fails the heading is kept.
            if (AIHelpers.CalculateAngle(position, point, ref angle) == true)
            {
                heading = angle;

            }
        }

        /// <summary>
        /// Moves heading by a fixed step toward the target, left or right as
        /// AIHelpers.ClosestRotationalDirection decides with tolerance 0.1, and returns the
        /// alignment 1 - |offset| / pi, clamped. Example: an offset of pi/2 returns 0.5. When the
        /// angle cannot be computed it returns 0, which callers turn into the 30% minimum speed.
        /// </summary>
        private float AI_TurnTowardsFacePoint(Vector3 point, float amount)
        {
            float angle = 0;
            if (AIHelpers.CalculateAngle(position, point, ref angle) == true)//do nothing only when they are on top of each other
            {
                float offset = 0;
                AIHelperRotationalDirection lr_offset_return_result = AIHelpers.ClosestRotationalDirection(heading, angle, 0.1f, out offset);
                
                if (lr_offset_return_result == AIHelperRotationalDirection.Left)
                {
                    heading += amount;
                }
                else if (lr_offset_return_result == AIHelperRotationalDirection.Right)
                {
                    heading -= amount;
                }

                // Alignment from the offset before this frame's step, so the returned value lags
                // the turn by one frame.
                float congruency_of_direction = 1f - (GeneralMathsHelpers.Clamp0To1(Math.Abs(offset) / MathHelper.Pi));
                return congruency_of_direction;
            }
            else
                return 0f;
        }

        /// <summary>
        /// Facing means the signed angle difference lies strictly inside plus or minus tolerance
        /// radians.
        /// </summary>
        private bool AI_IsFacingPoint(Vector3 point, float tolerance)
        {
            float angle = 0;
            if (AIHelpers.CalculateAngle(position, point, ref angle) == true)
            {
                float signed_difference = AIHelpers.CalculateAngleToPlusOrMinusPi(heading, angle);
                float abs = signed_difference;
                    
                return (abs < tolerance) && (abs > -tolerance);
            }
            else
                return false;
        }
        #endregion


        #region low level physics and simulation
        /// <summary>
        /// Moves the position directly with no collision; collision is applied afterwards in
        /// Simulation.
        /// </summary>
        public void MoveInWorldAxes(float xx, float yy, float zz)
        {
            //move player in world space not local space! different to before!
            position.X += xx;
            position.Y += yy;
            position.Z += zz;
        }

        public void MoveInWorldAxes(ref Vector3 pos)
        {
            //move player in world space not local space! different to before!
            position += pos;
        }

        /// <summary>
        /// Gravity first, then the move, so this frame's state velocity is applied in full before
        /// drag reduces it; collision then corrects the position, and the movement since last frame
        /// is measured last.
        /// </summary>
        private void Simulation()
        {
            //gravity and other simulations

            simSpeed.Y -= 0.03266667f;

            MoveInWorldAxes(ref simSpeed);

            Sim_AddDragToLateralMovement();

            UpdateCollisionResponse_LittlePersonZ();

            CalculateMovementSinceLastFrame();
        }

        private void CalculateMovementSinceLastFrame()
        {
            // Only chasing counts stillness; every other state zeroes it.
            if (state != ZombieStates.Attacking)
            {
                framesNotMovingMuch = 0;
            }
            else
            {
                float xDiff = positionLastFrame.X - position.X;
                float zDiff = positionLastFrame.Z - position.Z;

                // Squared horizontal movement times 100 must exceed 3, meaning a move of more than
                // about 0.173 units per frame; slower frames count as still.
                float totaldiff = ((zDiff * zDiff) + (xDiff * xDiff)) * 100f;

                const float keep_alive_threshold = 3f;

                if(totaldiff > keep_alive_threshold)
                    framesNotMovingMuch = 0;
                else
                    framesNotMovingMuch++;
            }

            // Stored after collision, so a zombie pushed back by a wall registers as not moving.
            positionLastFrame = position;
        }

        private bool HasBeenAttackingAndStillForAWhile()
        {
            return framesNotMovingMuch > 180;
        }

        private void Sim_StopAllMomentum()
        {
            this.simSpeed = new Vector3();
        }

        private void Sim_HaltFalling()
        {
            // Keeps upward speed, so hops and bounces survive a ground contact.
            if (simSpeed.Y < 0)
                simSpeed.Y = 0;
        }

        private void Sim_HaltSidewaysAndForwardMotion_O()
        {
        }

        private void Sim_HaltSidewaysAndForwardMotion()
        {
        }

        private void Sim_AddDragToLateralMovement()
        {
            float lateralDrag = 10.0f;

            // Removes a tenth of lateral speed per frame: 0.5 becomes 0.45, then 0.405.
            simSpeed.X -= (simSpeed.X / lateralDrag);
            simSpeed.Z -= (simSpeed.Z / lateralDrag);

            float lateralDragThreshold = 0.01f;
            // Anything below 0.01 is zeroed; example: a 0.006 wander component becomes 0.0054
            // after drag and is zeroed, but the state sets it again next frame.
            if (simSpeed.X < lateralDragThreshold && simSpeed.X > -lateralDragThreshold)
                simSpeed.X = 0.0f;
            if (simSpeed.Z < lateralDragThreshold && simSpeed.Z > -lateralDragThreshold)
                simSpeed.Z = 0.0f;
        }

        private void Sim_SetLateralMovementForce(float xx, float zz)
        {
            // Overwrites rather than adds, so state-driven movement replaces any knockback X and Z
            // left from a hit.
            this.simSpeed.X = xx;
            this.simSpeed.Z = zz;
        }

        private void Sim_AddAlertBooble(bool up, bool torch_on)
        {
            // Sets, not adds, vertical speed: 10/60 (about 0.167) for the hop when charging, 5/60
            // (about 0.083) for the first-frame hop.
            const float velocity_sync = 1f / 60f;

            if (up == true)
            {
                simSpeed.Y = velocity_sync * 10f;
            }
            else
            {
                simSpeed.Y = velocity_sync * 5;
            }
        }

        private void Sim_AddJumpForce()
        {
        }

        private void Sim_AddFallToGroundFromGreatHeightBounceBackForce()
        {
            float VELOCITY_SYNC = 1f / 60f;

            // Adds 7/60, about 0.117 upward.
            simSpeed.Y += VELOCITY_SYNC * 7f;//some bounce back from landing hard
        }

        private void Sim_AddKnockToGroundBounceBackForce()
        {
            float VELOCITY_SYNC = 1f / 60f;
            
            simSpeed.Y += VELOCITY_SYNC * 4f;//some bounce back from landing hard.
        }

        /// <summary>
        /// An ammo-specific impulse along the shot, tilted 0.2 upward before normalising, then the
        /// zombie turns to face where the shot came from with a random jitter up to 0.3 radians.
        /// Example: a level shot (1, 0, 0) becomes about (0.98, 0.20, 0), and a shotgun round adds
        /// about (0.88, 0.18, 0).
        /// </summary>
        private void Sim_AddForce_BulletKnockBack(Vector3 bullet_dir, ActiveAmmoName activeAmmoName, bool headshot)
        {
            float stamp_force;

            switch (activeAmmoName)
            {
                case ActiveAmmoName.FlameThrower:
                    stamp_force = 0.05f;
                    break;
                case ActiveAmmoName.Bullet9MM:
                    stamp_force = 0.3f;
                    break;
                case ActiveAmmoName.MachineGunBullet:
                    stamp_force = 0.1f;
                    break;
                case ActiveAmmoName.ShotgunRound:
                    stamp_force = 0.9f;
                    break;
                case ActiveAmmoName.RifleRound:
                    stamp_force = 0.6f;
                    break;
                default:
                    stamp_force = 0.6f;
                    break;
            }
            //make him get pushed up
            const float justup = 0.2f;
            bullet_dir.Y += justup;

            // If the direction cannot be normalised, speed and heading are left untouched.
            if (GeneralMathsHelpers.SafeNormalize(ref bullet_dir) == true)
            {
                simSpeed += bullet_dir * stamp_force;

                // position - bullet_dir lies back along the shot, so the zombie turns toward the
                // shooter.
                AI_TurnToFacePoint(position - bullet_dir);
                heading += GenerateRandom.FloatPositiveOrNegative(0.3f);
            }
        }

        void DecideOnHeadlessness()
        {
        }

        /// <summary>
        /// Treats the zombie as a small head box 1.5 above the feet with 1.5-long legs. The cube
        /// response returns a push that is applied and sets isTouchingGround by reference; the
        /// ground plane then clamps the feet at -1. Feet below 0.25 count as water.
        /// </summary>
        public void UpdateCollisionResponse_LittlePersonZ()
        {
            Vector3 selfDimensions = new Vector3(0.25f, 0.3f, 0.25f);
            float legLength = 1.5f;
            bool useLegLength = true;

            Vector3 topple_force = new Vector3();

            Vector3 heading_head_position = new Vector3(position.X, position.Y + legLength, position.Z);

            bool touched_cube = World.Cubes.CollisionResponse_ZombieVsCubes(heading_head_position, selfDimensions, legLength, ref topple_force, ref isTouchingGround);
            if(touched_cube==true)
            {
                MoveInWorldAxes(ref topple_force);

                Sim_HaltSidewaysAndForwardMotion();
            }
            //if player is considered touching ground as part of the foot collision resolution, zero the falling motion.
            if (isTouchingGround == true)
                Sim_HaltFalling();


            // Uses the head position computed before the cube push was applied.
            if (Sim_RestrictByGroundPlane(heading_head_position, selfDimensions, useLegLength, legLength) == true)
            {
                isTouchingGround = true;
            }

            
            if (position.Y < 0.25f)
            {
                isInWater = true;

                //dont want to play the sound always. if he is wading dont play it. good.
                if (havePlayedSplashSound == false)
                {
                    // The splash plays only on the first frame in water; the flag resets only
                    // after leaving it, so wading does not repeat it.
                    havePlayedSplashSound = true;

                    float dist_to_closest_player = GetDistanceToClosestPlayer();

                    if (dist_to_closest_player < 50f)
                    {
                        PlaySound3DForZombie(SoundNames.SplashLarge);
                    }
                    Color use_color;
                    Color sea_colour = Color.LightSteelBlue;
                    // Spray colour is a random blend between two blues.
                    use_color = new Color(Vector3.Lerp(sea_colour.ToVector3(), Color.SkyBlue.ToVector3(), GenerateRandom.Float()));
                    World.delaPlayer1.AddParticle_RicochetMud(new Vector3(position.X, 0.25f, position.Z), use_color);
                }
            }
            else
            {
                isInWater = false;
                havePlayedSplashSound = false;
            }
        }

        /// <summary>
        /// selfPos is the head; the foot lies the larger of the box height and the leg length below
        /// it. Example: head at 0.3 with leg 1.5 puts the foot at -1.2, which is lifted 0.2 to -1,
        /// and falling stops.
        /// </summary>
        public bool Sim_RestrictByGroundPlane(Vector3 selfPos, Vector3 selfDimensions, bool useLegLength, float legLength)
        {
            //remember selfpos is at the top of your head

            const float ground_plane_height = -1f;
            const float approx_to_ground = 0f;

            Vector3 predicted_foot_pos = selfPos;

            if (useLegLength == false)
            {
                predicted_foot_pos.Y = predicted_foot_pos.Y - selfDimensions.Y;
            }
            else
            {
                float foot_length = Math.Max(selfDimensions.Y, legLength);

                predicted_foot_pos.Y = predicted_foot_pos.Y - foot_length;
            }

            if (predicted_foot_pos.Y <= ground_plane_height + approx_to_ground)
            {
                MoveInWorldAxes(0f,
                    -predicted_foot_pos.Y + ground_plane_height + approx_to_ground,
                     0);

                Sim_HaltFalling();

                return true;
            }

            return false;
        }

        // this "suspension" is a cheaper version of the full AABB cube VS AABB cube detector
        public bool Sim_CollisionDetection_SelfVsCubes_IsTouchingGround(Vector3 selfPos, Vector3 selfDimensions, float legLength)
        {
            //middle of the object is passed as the arg
            float selfDimensionMax = Math.Max(
                GeneralMathsHelpers.Max(selfDimensions.X, selfDimensions.Y, selfDimensions.Z), legLength);

            // The search reaches the largest of the box dimensions and leg length, plus 1, in
            // every direction; with leg 1.5 that is 2.5 units.
            Vector3 vecSelfDimMax = new Vector3(selfDimensionMax + 1f);
            CanvasInt3 iv3Start = new CanvasInt3(selfPos - vecSelfDimMax);
            CanvasInt3 iv3End = new CanvasInt3(selfPos + vecSelfDimMax);

            Vector3 pushUp = new Vector3();

            ZombieLevelBlockTypeLookup selectBlockLookup = ZombieLevelBlockTypeLookup.PlainBlockPattern;

            for (int x = iv3Start.iX; x <= iv3End.iX; x++)
            {
                for (int y = iv3Start.iY; y <= iv3End.iY; y++)
                {
                    for (int z = iv3Start.iZ; z <= iv3End.iZ; z++)
                    {
                        if (World.Cubes.IsValidIndex(x, y, z) == false)
                            continue;

                        //isSpaceFull AND it is of a given blocktype
                        if (World.Cubes.IsSpaceFullGetCubeType(x, y, z, ref selectBlockLookup) == false)
                            continue;

                        // Returns at the first full cube that pushes up, after calling the
                        // callback for it.
                        if (World.Cubes.CollisionResponseSelfVsCubePushUp_Suspension(
                            new CanvasInt3(x, y, z),
                            selfPos, //middle of shape
                            legLength,
                            ref pushUp) == true)
                        {
                            Callback_IsDirectlyOverCubeType(x, y, z, selectBlockLookup);

                            //exit loops when find a hit
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool Sim_CollisionDetection_SelfVsCubes_IsWithinProximity(Vector3 selfPos, Vector3 selfDimensions, float proximityBorder)
        {
            //add a border inbetween to all three dimensions of the object
            Vector3 selfDimensionsPlusProx = selfDimensions + new Vector3(proximityBorder + 1f);

            // The scan range adds 1 beyond the border, but each cube is tested against the
            // dimensions grown only by the border.
            CanvasInt3 iv3Start = new CanvasInt3(selfPos - selfDimensionsPlusProx);
            CanvasInt3 iv3End = new CanvasInt3(selfPos + selfDimensionsPlusProx);

            ZombieLevelBlockTypeLookup blockLookup = ZombieLevelBlockTypeLookup.PlainBlockPattern;
            bool anyCloseEnoughResult = false;

            for (int x = iv3Start.iX; x <= iv3End.iX; x++)
            {
                for (int y = iv3Start.iY; y <= iv3End.iY; y++)
                {
                    for (int z = iv3Start.iZ; z <= iv3End.iZ; z++)
                    {
                        if (World.Cubes.IsValidIndex(x, y, z) == false)
                            continue;

                        //isSpaceFull AND it is of a given blocktype
                        if (World.Cubes.IsSpaceFullGetCubeType(x, y, z, ref blockLookup) == false)
                            continue;

                        // cube given the extra area round the player/object
                        if (World.Cubes.CollisionDetection_SelfVsCube(
                            new CanvasInt3(x, y, z),
                            selfPos,
                            selfDimensions + new Vector3(proximityBorder)) == true)
                        {
                            //use the success to trigger logic
                            Callback_IsCloseToCubeType(x, y, z, blockLookup);
                            // Unlike the ground test, the scan continues, so the callback runs for
                            // every close cube.
                            anyCloseEnoughResult = true;
                        }
                    }
                }
            }
            return anyCloseEnoughResult;
        }

        public void Callback_IsCloseToCubeType(int iX, int iY, int iZ, ZombieLevelBlockTypeLookup blocktype)
        {
        }

        public void Callback_IsDirectlyOverCubeType(int iX, int iY, int iZ, ZombieLevelBlockTypeLookup blocktype)
        {
        }

        #endregion


        #region splitscreen collision detection and callbacks
        private BoundingSphere CD_GetHeadBoundingSphere()
        {
            // Radius 0.29, centred 1.56 above the feet and 0.12 along GetForwardDirection, so the
            // sphere's top is 1.85 up.
            float head_rad = 0.29f;
            Vector3 push_forward_amount = GetBackwardsDirection_WasIncorrectlyForward() * -0.12f;
            return new BoundingSphere(new Vector3(position.X, position.Y + 1.8f - head_rad + 0.05f, position.Z) + push_forward_amount, head_rad);
        }

        private BoundingBox CD_GetBodyBoundingBox()
        {
            return new BoundingBox(new Vector3(position.X - 0.3f, position.Y, position.Z - 0.3f), new Vector3(position.X + 0.3f, position.Y + 1.3f, position.Z + 0.3f));
        }

        private BoundingSphere CD_GetHeadBoundingSphere(ActiveAmmoName ammo_hack)
        {
            // Shotgun rounds get radius 0.47; the 0.18 lift cancels the larger radius so the
            // centre stays 1.56 up, and the top rises to 2.03.
            float head_rad = 0.29f;
            
            float height_diff = 0f;

            if (ammo_hack == ActiveAmmoName.ShotgunRound)
            {
                head_rad += 0.18f;
                height_diff = .18f;
            }

            Vector3 push_forward_amount = GetBackwardsDirection_WasIncorrectlyForward() * -0.12f;
            return new BoundingSphere(new Vector3(position.X, position.Y + 1.8f - head_rad + 0.05f + height_diff, position.Z) + push_forward_amount, head_rad);
        }

        private BoundingBox CD_GetBodyBoundingBox(ActiveAmmoName ammo_hack)
        {
            // A box 0.6 square by 1.3 tall; shotgun rounds get 0.9 square by 1.375.
            float height_addon = 1.3f;
            float rad_addon = 0.3f;

            if (ammo_hack == ActiveAmmoName.ShotgunRound)
            {
                rad_addon += 0.15f;
                height_addon += 0.075f;
            }

            return new BoundingBox(new Vector3(position.X - rad_addon, position.Y, position.Z - rad_addon), new Vector3(position.X + rad_addon, position.Y + height_addon, position.Z + rad_addon));
        }

        //a different bounding box when they are sitting
        private BoundingBox CD_GetBodyBoundingBox_Sitting()
        {
            // Sitting body, 1.2 square by 1.25 tall.
            return new BoundingBox(new Vector3(position.X - 0.6f, position.Y, position.Z - 0.6f), new Vector3(position.X + 0.6f, position.Y + 1.25f, position.Z + 0.6f));
        }
        private BoundingBox CD_GetBodyBoundingBox_Crawling()
        {
            // Crawling body, 1.8 square and 0.9 tall.
            return new BoundingBox(new Vector3(position.X - 0.9f, position.Y, position.Z - 0.9f), new Vector3(position.X + 0.9f, position.Y + 0.9f, position.Z + 0.9f));
        }

        //deliberately more expanded - a bit of splash damage is not a bad thing for grenades
        public BoundingBox CD_GetBodyBoundingBoxForGrenadeCheckOnly()
        {
            // Spans from 0.2 below the feet to 2.0 above, 1.0 square.
            return new BoundingBox(new Vector3(position.X - 0.5f, position.Y - 0.2f, position.Z - 0.5f), new Vector3(position.X + 0.5f, position.Y + 1.8f +0.2f, position.Z + 0.5f));
        }

        public BoundingBox CD_GetBodyBoundingBoxForCombatMoves()
        {
            // Full standing height of 1.8, 0.6 square.
            return new BoundingBox(new Vector3(position.X - 0.3f, position.Y - 0.0f, position.Z - 0.3f), new Vector3(position.X + 0.3f, position.Y + 1.8f + 0, position.Z + 0.3f));
        }

        private float? CD_IsBodyCircleCollidingWithRay(Ray eye_ray)
        {
            // Projects the vector to a point 1.2 above the feet onto the ray; a point behind the
            // origin misses, otherwise it hits when the point is within 1.5 of the ray. The
            // returned projection is the distance along the ray when the direction has unit
            // length.
            Vector3 eye_ray_reference = new Vector3(position.X, position.Y + 1.2f, position.Z) - eye_ray.Position;
            float th = Vector3.Dot(eye_ray.Direction, eye_ray_reference);

            if (th <= 0)
                return null;

            float rad2 = 1.5f * 1.5f;

            if ((eye_ray.Direction * th - eye_ray_reference).LengthSquared() < rad2)
                return th;
            else
                return null;
        }

        internal bool CheckAmmoCollision_OLD(ActiveAmmo activeAmmo)
        {
            return (CheckAmmoCollision_Head(activeAmmo) || CheckAmmoCollision_Body(activeAmmo));
        }

        /// <summary>
        /// Sitting and crawling zombies use one enlarged body box; others test head then body, and
        /// the short-circuit means a head hit skips the body test, so one bullet counts once.
        /// </summary>
        internal bool CheckAmmoCollision(ActiveAmmo activeAmmo)
        {
            if (state == ZombieStates.Sitting || state == ZombieStates.SittingAttack)
            {
                return (CheckAmmoCollision_Body_SittingOrCrawling(activeAmmo, true));
            }
            else if (state == ZombieStates.Crawling || state == ZombieStates.Crawling_ReachExplode)
            {
                return (CheckAmmoCollision_Body_SittingOrCrawling(activeAmmo, false));
            }
            else
            {
                return (CheckAmmoCollision_Head(activeAmmo) || CheckAmmoCollision_Body(activeAmmo));
            }
        }

        public void Debug_ShowCollisionPrimitives()
        {
            BoundingSphere head_bs = CD_GetHeadBoundingSphere(ActiveAmmoName.ShotgunRound);
            BoundingBox body_bb = CD_GetBodyBoundingBox(ActiveAmmoName.ShotgunRound);

            BoundingBox body_bb_g = CD_GetBodyBoundingBoxForGrenadeCheckOnly();
        }

        internal bool CheckAmmoCollision_Head(ActiveAmmo activeAmmo)
        {
            float? shorthit = 0f;
            

            BoundingSphere b_sphere = CD_GetHeadBoundingSphere(activeAmmo.ammoType);

            // XNA's Ray.Intersects leaves the result null on a miss; hits beyond the bullet's
            // range are ignored.
            activeAmmo.bulletFlightPath.Intersects(ref b_sphere, out shorthit);

            if (shorthit.HasValue == true && 
                shorthit.Value < activeAmmo.bulletRange)
            {
                // Hit point is the ray origin plus direction times the hit distance; it places the
                // blood effect.
                Vector3 hit_here = activeAmmo.bulletFlightPath.Position + (activeAmmo.bulletFlightPath.Direction * (shorthit.Value));

                Sim_HasBeenHit(activeAmmo.bulletFlightPath.Direction, activeAmmo.ammoType, true, hit_here, activeAmmo.playerOwner);
                // Any hit also makes the shooter the hunted player.
                SetPlayerToAttack(activeAmmo);

                return true;
            }

            return false;
        }

        

        internal bool CheckAmmoCollision_Body(ActiveAmmo activeAmmo)
        {
            float? shorthit = 0f;
            
            BoundingBox b_box = CD_GetBodyBoundingBox(activeAmmo.ammoType);

            activeAmmo.bulletFlightPath.Intersects(ref b_box, out shorthit);

            if (shorthit.HasValue == true &&
                shorthit.Value < activeAmmo.bulletRange)
            {
                Vector3 hit_here = activeAmmo.bulletFlightPath.Position + (activeAmmo.bulletFlightPath.Direction * (shorthit.Value));

                Sim_HasBeenHit(activeAmmo.bulletFlightPath.Direction, activeAmmo.ammoType, false, hit_here, activeAmmo.playerOwner);
                SetPlayerToAttack(activeAmmo);

                return true;
            }

            return false;
        }

        internal bool CheckAmmoCollision_Body_SittingOrCrawling(ActiveAmmo activeAmmo, bool sitting_else_crawling)
        {
            float? shorthit = 0f;

            BoundingBox b_box = new BoundingBox();
            // true selects the sitting box, false the crawling box.
            if (sitting_else_crawling == true)
            {
                b_box = CD_GetBodyBoundingBox_Sitting();
            }
            else
            {
                b_box = CD_GetBodyBoundingBox_Crawling();
            }

            activeAmmo.bulletFlightPath.Intersects(ref b_box, out shorthit);

            if (shorthit.HasValue == true &&
                shorthit.Value < activeAmmo.bulletRange)
            {
                Vector3 hit_here = activeAmmo.bulletFlightPath.Position + (activeAmmo.bulletFlightPath.Direction * (shorthit.Value));

                Sim_HasBeenHit(activeAmmo.bulletFlightPath.Direction, activeAmmo.ammoType, false, hit_here, activeAmmo.playerOwner);
                SetPlayerToAttack(activeAmmo);

                return true;
            }

            return false;
        }

        internal void CheckFlameCollision(ActiveAmmo activeAmmo)
        {
            // Flames are tested at 0.9 above the feet; the flame system supplies the push force.
            Vector3 pos_for_fire = new Vector3(position.X, position.Y + 0.9f, position.Z);

            Vector3 resultantFlameForce = new Vector3();
            if (activeAmmo.flameThrowerFlames.IsFlameAffecting(pos_for_fire, ref resultantFlameForce) == true)
            {
                Sim_HasBeenHitByFlame(resultantFlameForce, activeAmmo.playerOwner);
                SetPlayerToAttack(activeAmmo);
            }
        }

        internal void CheckDelaHandToHandCombatCollision(ActiveAmmo activeAmmo, 
            ref bool grenade_punch_has_hit, 
            ref bool normal_punch_has_hit, 
            ref bool push_has_hit)
        {
            BoundingBox own_bbox = CD_GetBodyBoundingBoxForCombatMoves();
            Vector3 fist_force = new Vector3();

            CombatMoveNames combat_move_type = activeAmmo.combatMoves.GetActiveCombatMove();
            fist_force = activeAmmo.combatMoves.GetActiveCombatMovePushOrPunchDirection();

            // IsHitboxAffectingZombie may change fist_force by reference before it is applied.
            if (activeAmmo.combatMoves.IsHitboxAffectingZombie(position, ref own_bbox, ref fist_force) == true)
            {
                Sim_HasBeenHitByCombatMove(fist_force, combat_move_type, activeAmmo.playerOwner);

                // Tells the caller which move landed; moves other than these three set no flag.
                if (combat_move_type == CombatMoveNames.GrenadePunch)
                    grenade_punch_has_hit = true;
                else if (combat_move_type == CombatMoveNames.Punch)
                    normal_punch_has_hit = true;
                else if (combat_move_type == CombatMoveNames.Push)
                    push_has_hit = true;

                SetPlayerToAttack(activeAmmo);
            }
        }

        void SetPlayerToAttack(ActiveAmmo activeAmmo)
        {
            attackingPlayerName = activeAmmo.playerOwner;
        }

        internal bool CheckExplosionCollision(ActiveAmmo activeAmmo)
        {
            // Blasts are tested at 0.9 above the feet. Unlike other hits, this does not change the
            // hunted player.
            Vector3 pos_for_explosion = new Vector3(position.X, position.Y + 0.9f, position.Z);

            Vector3 resultantExplosiveBlastForceForce = new Vector3();//resultant force from the explosion, this is set in the parameter
            if (activeAmmo.grenadesAndExplosions.IsExplosionAffecting(pos_for_explosion, ref resultantExplosiveBlastForceForce) == true)
            {
                Sim_HasBeenHitByGrenade(resultantExplosiveBlastForceForce, activeAmmo.playerOwner);

                return true;
            }

            return false;
        }

        internal void CheckExplosionCollision_DronePlasma(Vector3 plasma_explosion_pos, float explosion_rad)
        {
            Vector3 pos_for_explosion = new Vector3(position.X, position.Y + 0.9f, position.Z);

            Vector3 force_for_bomb = pos_for_explosion - plasma_explosion_pos;
            // Inside the radius, boundary included, squared lengths compared.
            if (force_for_bomb.LengthSquared() > explosion_rad * explosion_rad)
            {
                return;
            }

            if (isShielded == true)
                return;

            // Normalised with Up as the fallback, then Y forced to 0.45. Example: a blast on the
            // -X side gives (1, 0.45, 0), pushed as (1.2, 0.54, 0).
            GeneralMathsHelpers.SafeNormalize(ref force_for_bomb, Vector3.Up);
            force_for_bomb.Y = 0.45f;//so they tip over

            Sim_HasBeenHitByDronePlasma(force_for_bomb);
        }

        /// <summary>
        /// Unshielded zombies are pushed 1.2 times the blast, killed outright, turned to face the
        /// blast, and counted toward badges and the thrower's stats. lastAttackedByWho is set
        /// either way.
        /// </summary>
        void Sim_HasBeenHitByGrenade(Vector3 push_force, SplitscreenPlayer grenade_owner)
        {
            if (isShielded == false)
            {

                simSpeed += push_force * 1.2f;

                AI_HasBeenHit_Grenade(push_force);

                Vector3 turn_away_direction = push_force;
                turn_away_direction.Y = 0;

                if (GeneralMathsHelpers.SafeNormalize(ref turn_away_direction) == true)
                {
                    AI_TurnToFacePoint(position - turn_away_direction);
                }

                if (isBurning == true && hasBeenShotByBulletAtleastOnce == true)
                {
                    // Needs both a burning zombie and an earlier bullet hit.
                    PlayerBadgesLevelsScoringAndSettings.AwardBadge_BadgeName(BadgeName.UnnecessaryViolence);
                }
                World.GetWorldPlayer(grenade_owner).healthWeaponsAndItems.Stats_ZombiesGrenadeDeathsIncreaseCounter();

                PlayerBadgesLevelsScoringAndSettings.AwardBadge_IncrementLifetimeCounter_ZombiesBlownUp();      
            }

            lastAttackedByWho = grenade_owner;
        }

        void Sim_HasBeenHitByDronePlasma(Vector3 push_force)
        {
            //no shield check here, the plasma doesnt actually hurt, it only pushes and rotates them
            simSpeed += push_force * 1.2f;

            Vector3 turn_away_direction = push_force;
            turn_away_direction.Y = 0;

            if (GeneralMathsHelpers.SafeNormalize(ref turn_away_direction) == true)
            {
                AI_TurnToFacePoint(position - turn_away_direction);
            }
        }

        /// <summary>
        /// Shielded zombies only play the force-field sound. Otherwise the first ignition starts
        /// the flame music and counts toward badges and the owner's stats; each flame hit while
        /// canBeFlamed is set deals flamethrower damage and knockback. lastBurntByWho is set either
        /// way.
        /// </summary>
        void Sim_HasBeenHitByFlame(Vector3 bullet_dir, SplitscreenPlayer flame_owner)
        {
            if (isShielded == false)
            {
                ActiveAmmoName translate_from_flamethrower = ActiveAmmoName.FlameThrower;
                bool translate_headshot = false;

                if (isBurning == false)
                {
                    AudioManager.PlaySound(SoundNames.ZombieIgnite);
                    World.activeAmmo.SetFlameMusic_StartFlameMusic();

                    PlayerBadgesLevelsScoringAndSettings.AwardBadge_IncrementLifetimeCounter_ZombiesSetAlight();
                    World.GetWorldPlayer(flame_owner).healthWeaponsAndItems.Stats_IncreaseCounter_ZombiesSetAlight();
                }

                isBurning = true;

                if (canBeFlamed == true)
                {
                    Sim_AddForce_BulletKnockBack(bullet_dir, translate_from_flamethrower, translate_headshot);
                    AI_HasBeenHit_Bullet(bullet_dir, translate_from_flamethrower, translate_headshot, flame_owner);
                    // Flame damage then waits for UpdateBurning to re-enable it.
                    canBeFlamed = false;//prevents overly-generous flame throwers
                }


                World.activeAmmo.SetFlameMusicCounter_ZombieBeingFlamed();
            }
            else
            {
                AudioManager.PlaySound(SoundNames.ForceFieldHit);
            }

            lastBurntByWho = flame_owner;
        }

        void Sim_HasBeenHit(Vector3 bullet_dir, ActiveAmmoName activeAmmoName, bool headshot, Vector3 collision_point, SplitscreenPlayer bullet_owner)
        {
            // Shielded zombies only play the force-field sound; unshielded ones take knockback,
            // damage and a blood effect.
            if (isShielded == false)
            {
                Sim_AddForce_BulletKnockBack(bullet_dir, activeAmmoName, headshot);
                AI_HasBeenHit_Bullet(bullet_dir, activeAmmoName, headshot, bullet_owner);

                AddScreenBloodSpatter(activeAmmoName);

                // Blood is placed relative to the feet, matching the translation-only emitter
                // matrix.
                Vector3 position_on_zombie_surface = collision_point - new Vector3(position.X, position.Y, position.Z);
                emittersList.AddEffect_BloodSplatter(position_on_zombie_surface);
            }
            else
            {
                AudioManager.PlaySound(SoundNames.ForceFieldHit);
            }

            lastAttackedByWho = bullet_owner;
        }

        void Sim_HasBeenHitByCombatMove(Vector3 push_force, CombatMoveNames combat_move, SplitscreenPlayer person_who_punched)
        {
            // Strength 0.6 for a punch, 0.8 for a grenade punch and 0.4 for other moves. No
            // isShielded test here, so melee pushes and damages even during a taunt.
            float use_strength = 0.4f;

            if (combat_move == CombatMoveNames.Punch)
                use_strength = 0.6f;
            else if (combat_move == CombatMoveNames.GrenadePunch)
                use_strength = 0.8f;

            simSpeed += push_force * use_strength;

            AI_HasBeenHit_CombatMove(combat_move);

            Vector3 turn_away_direction = push_force;
            turn_away_direction.Y = 0;

            if (GeneralMathsHelpers.SafeNormalize(ref turn_away_direction) == true)
            {
                AI_TurnToFacePoint(position - turn_away_direction);
            }

            lastAttackedByWho = person_who_punched;
        }

        private void SetSomeAwardFlags(ActiveAmmoName activeAmmoName, bool headshot)
        {
            switch (activeAmmoName)
            {
                case ActiveAmmoName.Bullet9MM:
                case ActiveAmmoName.RifleRound:
                case ActiveAmmoName.MachineGunBullet:
                case ActiveAmmoName.ShotgunRound:
                    // Only bullet-type ammo sets the flag; flames do not.
                    hasBeenShotByBulletAtleastOnce = true;
                    break;
                default:
                    break;
            }

            if (activeAmmoName == ActiveAmmoName.ShotgunRound)
            {
                // A shotgun headshot after frame 20 of a jump attack earns a badge.
                if(state == ZombieStates.Attacking_JumpingAttack && numFramesInState > 20)
                {
                    if (headshot == true)
                        PlayerBadgesLevelsScoringAndSettings.AwardBadge_BadgeName(BadgeName.Pull);
                }
            }
        }

        /// <summary>
        /// Subtracts the ammo's damage, then on death records the cause: flamethrower as burnt,
        /// headshots as Headshot (machine-gun variant; rifle headshots counted for the shooter),
        /// others as Shot (machine-gun variant). The switch below can set Headshot again and mark
        /// the zombie headless. Crawlers explode instead of staggering.
        /// </summary>
        void AI_HasBeenHit_Bullet(Vector3 bullet_dir, ActiveAmmoName activeAmmoName, bool headshot, SplitscreenPlayer buller_owner)
        {
            SetSomeAwardFlags(activeAmmoName, headshot);

            //reduce energy
            energyLevel -= ActiveAmmo.AmmoDamageLookup(activeAmmoName, headshot);

            bool isDead = AI_IsDead();

            if (isDead == true)
            {
                if (activeAmmoName == ActiveAmmoName.FlameThrower)
                {
                    causeOfDeath = DeathType.FlamedBurnt;
                }
                else if (headshot == true)
                {
                    causeOfDeath = DeathType.Headshot;
                    if (activeAmmoName == ActiveAmmoName.MachineGunBullet)
                    {
                        causeOfDeath = DeathType.Headshot_MachineGun;
                    }
                    if (activeAmmoName == ActiveAmmoName.RifleRound)
                    {
                        World.GetWorldPlayer(buller_owner).healthWeaponsAndItems.Stats_ZombiesRifleHeadshotDeathsIncreaseCounter();
                    }
                }
                else
                {
                    causeOfDeath = DeathType.Shot;
                    if (activeAmmoName == ActiveAmmoName.MachineGunBullet)
                    {
                        causeOfDeath = DeathType.Shot_MachineGun;
                    }
                }
            }

            switch (activeAmmoName)
            {
                case ActiveAmmoName.Bullet9MM:
                case ActiveAmmoName.ShotgunRound:
                case ActiveAmmoName.RifleRound:

                    // Killing headshots from pistol, shotgun or rifle leave the zombie headless;
                    // other hits just make a flesh sound, and flames play none here.
                    if (headshot == true && isDead == true)
                    {
                        isHeadless = true;
                        PlaySound3DForZombie(SoundNames.Headshot);
                        causeOfDeath = DeathType.Headshot;
                    }
                    else
                    {
                        PlaySound3DForZombie(SoundNames.FleshShot);
                    }
                    break;
                case ActiveAmmoName.MachineGunBullet:
                    PlaySound3DForZombie(SoundNames.FleshShot);
                    break;

                case ActiveAmmoName.BulletMagnumBullet:
                    break;
            }

            // Standing zombies stagger or fall; crawlers go into the explosion unless already in
            // it, so repeated hits do not restart its timeline.
            if (IsCrawlingZombie() == false)
            {
                if (isDead == true)
                    SetState(ZombieStates.Hit_GetKnockedDown);
                else
                    SetState(ZombieStates.Hit_GetKnockedBack);
            }
            else
            {
                if (state != ZombieStates.Crawling_ReachExplode)
                    SetState(ZombieStates.Crawling_ReachExplode);
            }
        }

        private void AddScreenBloodSpatter(ActiveAmmoName activeAmmoName)
        {
        }

        void AI_HasBeenHit_Grenade(Vector3 bullet_dir)
        {
            if (IsCrawlingZombie() == true)
            {
                // Grenades kill outright whatever the remaining energy.
                energyLevel = 0;
                causeOfDeath = DeathType.BlownUp;
                SetState(ZombieStates.Crawling_ReachExplode);
            }
            else
            {
                SetState(ZombieStates.Hit_GetKnockedDown);
                //zombies just dead.
                energyLevel = 0;
                causeOfDeath = DeathType.BlownUp;
            }
        }

        void AI_HasBeenHit_CombatMove(CombatMoveNames combat_move)
        {
            // Melee damage can take energy below zero; only burning clamps it.
            energyLevel -= ActiveAmmo.CombatMovesDamageLookup(combat_move);

            bool isDead = AI_IsDead();

            if (isDead == true)
                causeOfDeath = DeathType.CombatMove;

            if (isDead == true)
                SetState(ZombieStates.Hit_GetKnockedDown);
            else
                SetState(ZombieStates.Hit_GetKnockedBack);
        }

        /// <summary>
        /// Clamps at zero and knocks down only on the alive-to-dead transition, so a burning corpse
        /// does not fall again. Example: 15 becomes 5, then -5 clamped to 0, and it dies.
        /// </summary>
        void Energy_BurningReduceEnergy()
        {
            bool wasAlive = energyLevel > 0;

            energyLevel -= 10;

            if (energyLevel <= 0)
            {
                energyLevel = 0;
                if (wasAlive == true)
                {
                    causeOfDeath = DeathType.FlamedBurnt;
                    SetState(ZombieStates.Hit_GetKnockedDown);
                }
            }
        }

        internal bool DistanceToDelaLessThanAmountForGrenade()
        {
            // All these thresholds use horizontal distance: 25 for grenades, 3 for small, 4 for
            // hand-to-hand.
            return distanceToPlayer1 < 25f;
        }

        internal bool DistanceToDelaIsSmall()
        {
            return distanceToPlayer1 < 3f;
        }

        internal bool DistanceToPlayerIsSmall(SplitscreenPlayer character_name)
        {
            if (character_name == SplitscreenPlayer.One_LHS_Della)
                return distanceToPlayer1 < 3f;
            else
                return distanceToPlayer2 < 3f;
        }

        internal bool DistanceToDelaLessThanAmountHandToHandCombat()
        {
            return distanceToPlayer1 < 4f;
        }

        internal bool DistanceToPlayerTwo_LessThanAmountForGrenade()
        {
            return distanceToPlayer2 < 25f;
        }

        internal bool DistanceToPlayerTwo_IsSmall()
        {
            return distanceToPlayer2 < 3f;
        }

        internal bool DistanceToPlayerTwo_LessThanAmountHandToHandCombat()
        {
            return distanceToPlayer2 < 4f;
        }

        public float GetRobotEyeBrightness()
        {
            // Eyes fade through MapToBetween0And1 over 45 to 90 frames dead, multiplied by the
            // crawler glow.
            float client_eyes = 1f - (GeneralMathsHelpers.MapToBetween0And1(45f, 90f, iFramesDeadCounter));

            return client_eyes * GetCrawlerEyeBrightness();
        }

        public bool CalculateRobotTeleportPoint(SplitscreenPlayer player_character, bool spawn_in_front, ref Vector3 place_to_spawn)
        {
            float none = 0f;

            // 5 units in front of the player or 2.8 behind, using the level's ghost-dog spawn
            // query; place_to_spawn is filled by that query.
            float dist_to_spawn = spawn_in_front ? 5f : -(1.8f + 1f);
            Dela p1 = World.GetWorldPlayer(player_character);

            if (World.Cubes.CD_GetGhostDogSpawnPoint(p1.GetPositionInFront(dist_to_spawn), ref place_to_spawn, ref none) == true)
            {
                return true;
            }
            
            return false;
        }

        //wont be added if they're out of bounds
        public bool CalculateRobotTeleportPoint(SplitscreenPlayer player_character, float angle_spawn, float dist_to_spawn, ref Vector3 place_to_spawn)
        {
            Dela p1 = World.GetWorldPlayer(player_character);

            // The player's point at the given distance and angle offset is checked by the level's
            // teleport query, which fills place_to_spawn on success.
            if (World.Cubes.CD_GetRobotTeleportPoint(p1.GetPositionInFrontWithOffsetAngle(dist_to_spawn, angle_spawn), ref place_to_spawn) == true)
            {
                return true;
            }

            return false;
        }
        #endregion



    }

}

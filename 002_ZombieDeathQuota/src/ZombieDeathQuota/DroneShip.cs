using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using LanmeLin;

namespace ZombieDeathQuota
{
    public class DroneShip
    {
        // How long since the drone last attacked one of the characters, used for deciding if the drone is "alerted" or not
        private const int LastAttackedMax = 10000;

        private const int PLASMA_MIN_WAIT = 48;
        private const int PLASMA_MAX_ANIMATIONS = 108;
        private const float PLASMA_MOVEMENT_PER_UPDATE = 0.35f;

        private bool activeInWorld;

        private Vector3 position;
        private float direction;
        private DroneMood colinsMood;

        private int frameCounter;
        private float alphaTranspanrency;
        private bool appearanceLightFlashOnTex;

        private BoundingBox boundingSphere_HitBox1;
        private int beenHitCountdown = 0;
        private int energyLevel;
        private int deathCounter;

        private bool firingPlasma;
        private SplitscreenPlayer plasmaTarget;
        private int plasmaCounter;    // to change size
        private float plasmaRotation;
        private float plasmaScale;
        private Vector3 plasmaPosition, plasmaDirection;

        private int alertCountdown;            // After being hit it keeps on looking for who hit it. After going out of range it keeps looking for a bit.
        private int lastAttackedCounter_Player1;       // A counter that starts at 0 when the drone is attacked and counts upwards each frame
        private int lastAttackedCounter_Player2;       // A counter that starts at 0 when the drone is attacked and counts upwards each frame
        private SplitscreenPlayer attributeDeathToo;
        private const float DETECTION_RANGE = 15; // Maximum detection distance that the drone can detect the player
        private const float DETECTION_RANGE_SQUARED = DETECTION_RANGE * DETECTION_RANGE; // Maximum detection distance squared
        private const float DETECTION_RANGE_FAR_PHASE1 = 25; // Maximum detection distance that the drone can detect the player
        private const float DETECTION_RANGE_FAR_PHASE1_SQUARED = DETECTION_RANGE_FAR_PHASE1 * DETECTION_RANGE_FAR_PHASE1; // Maximum detection distance squared
        private ActiveAmmoName casueOfDeath;
        private float distanceToPlayer1;
        private float distanceToPlayer2;
        private int lastInRange_Player1;             // A counter that starts at 0 when the drone comes into the player's range and counts upwards each frame
        private int lastInRange_Player2;             // A counter that starts at 0 when the drone comes into the player's range and counts upwards each frame

        private Vector3 motionStartPoint;
        private Vector3 motionEndPoint;
        private int numInteruptionIntervalFrames;
        private int numEndpointPauseFrames;
        private int numMidpointPauseFrames;
        private int timeInPath;
        private int pathEndPointTime;
        private int pauseMovementCounter;

        public DroneShip()
        {
            ResetForNewLevel();
        }

        public void StopForNewLevel ()
        {
            activeInWorld = false;
        }

        internal void ResetForNewLevel()
        {
            activeInWorld = false;
            position = new Vector3();
            direction = 0.0f;
            colinsMood = DroneMood.Wandering;

            frameCounter = 0;                        // frame Count
            alphaTranspanrency = 1.0f;
            appearanceLightFlashOnTex = false;

            boundingSphere_HitBox1 = new BoundingBox();
            beenHitCountdown = 0;
            energyLevel = 100;
            deathCounter = 0;

            firingPlasma = false;
            plasmaTarget = SplitscreenPlayer.One_LHS_Della;
            plasmaCounter = 0;
            plasmaRotation = 0.0f;
            plasmaScale = 1.0f;
            plasmaPosition = new Vector3();
            plasmaDirection = new Vector3();

            alertCountdown = 0;
            lastAttackedCounter_Player1 = LastAttackedMax;
            lastAttackedCounter_Player2 = LastAttackedMax;

            attributeDeathToo = SplitscreenPlayer.One_LHS_Della;
            casueOfDeath = ActiveAmmoName.NotSet;
            distanceToPlayer1 = 10000.0f; // Set it to a lot higher than DETECTION_RANGE_FAR_PHASE1_SQUARED by default so that it isn't in range
            distanceToPlayer2 = 10000.0f;
            lastInRange_Player1 = LastAttackedMax;
            lastInRange_Player2 = LastAttackedMax;

            motionStartPoint = new Vector3();
            motionEndPoint = new Vector3();
            numInteruptionIntervalFrames = 0;
            numEndpointPauseFrames = 10;
            numMidpointPauseFrames = 5;
            timeInPath = 0;
            pathEndPointTime = 300;
            pauseMovementCounter = 0;
        }

        internal void Update()
        {
            if (activeInWorld == false)
            { return; }

            CheckThreat();
            UpdateThreatCounters();
            UpdateFiring();

            if (colinsMood == DroneMood.Dieing)
            { Update_Dieing(); }
            else
            { 
                Update_Wandering(); 
            }

            Update_Plasma();
            UpdateCollisionSphere();
            UpdateDirection();

            frameCounter++;

            if (beenHitCountdown > 0)
            { beenHitCountdown--; }
        }

        private void DebugDrawPath()
        {
            for (int i = 0; i < 6; i++)
            {
                Renderer.zoneRenderer.AddZoneToBeRendered(Vector3.Lerp(this.motionStartPoint, this.motionEndPoint, i / (5.0f)), Color.Orange, 0.5f, 1.5f, 1.5f, 0.2f);
            }
        }

        private void UpdateDirection()
        {
            if (!IsAlert())
            {
                direction += 0.02f;
            }
            if (direction > MathHelper.TwoPi)
            {
                direction -= MathHelper.TwoPi;
            }
        }

        public void FirePlasmaAtPlayer(SplitscreenPlayer player_side)
        {
            if (firingPlasma == true)
            { return; }

            plasmaTarget = player_side;
            if (CanSeePlayerRoughly() == false)
            {
                return;
            }

            firingPlasma = true;
            plasmaCounter = 0;
            plasmaRotation = 0.0f;

            AudioManager.PlaySound(SoundNames.DronePlasma);
        }

        /// <summary>
        /// Uses a simple ray to work out if the drone has a clear line of site to the player. Used
        /// to make sure the drone doesnt fire through cubes while the player is behind cover.
        /// </summary>
        /// <returns></returns>
        private bool CanSeePlayerRoughly()
        {
            Ray r = new Ray();
            Vector3 pos = new Vector3();
            r.Position = this.position;
            r.Position.Y += PlasmaYOffset();  // lower it to make it  fire from its middle
            if (plasmaTarget == SplitscreenPlayer.One_LHS_Della)
            { pos = World.delaPlayer1.EyePosition - r.Position; }
            else
            {
                pos = World.ericPlayer2.EyePosition - r.Position;
            }

            float distance = pos.Length();
            float distancefinal = distance - 0.1f; // back up from the centre a bit

            if (distancefinal < 1.0f)
            {
                return true;
            }
            else
            {
                if (distancefinal > 1.5f)
                { distancefinal -= 1.0f; }// can hit it easier

                distance = 1 / distance;
                pos *= distance;
                r.Direction = pos;

                CDSnappingCollision hrs = World.Cubes.CD_CastRay(ref r, 0.1f, distancefinal);

                if (hrs.haveValidSelectedCube == true)
                {
                    return false;
                }
                else { return true; }
            }

        }

        /// <summary>
        /// Sets the plasmaPosition at the drones eye level and
        /// sets the plasmaDirection to the Eric View Centre
        /// </summary>
        private void AimPlasma()
        {
            plasmaPosition = this.position;
            plasmaPosition.Y += PlasmaYOffset();  // lower it to make it  fire from its middle
            if (plasmaTarget == SplitscreenPlayer.One_LHS_Della)
            { plasmaDirection = World.delaPlayer1.EyePosition - this.plasmaPosition; }
            else
            {
                plasmaDirection = World.ericPlayer2.EyePosition - this.plasmaPosition;
            }
            plasmaDirection.Y -= 1.9f;  // aim lower than the eyes so that it shoots lower

            GeneralMathsHelpers.SafeNormalize(ref this.plasmaDirection, Vector3.Down);
        }

        private float PlasmaYOffset()
        {
            return 0.4f;
        }

        private void ResetPlasma()
        {
            firingPlasma = false;
            plasmaCounter = 0;
            plasmaRotation = 0.0f;
            plasmaScale = 1.0f;
            plasmaPosition = new Vector3();
            plasmaDirection = new Vector3();
        }

        private bool CheckPlasmaCollision()
        {
            if (World.Cubes.IsSpaceFull((int)plasmaPosition.X, (int)plasmaPosition.Y, (int)plasmaPosition.Z) == true)
            {
                return true;
            }

            if (World.delaPlayer1.IsPlasmaColliding(plasmaPosition) == true)
            {
                return true;
            }

            /// Though the player is either person, we need to confirm the other player is in the multiplayer game too
            if (World.IsTwoPlayerGame())
            {
                if (World.ericPlayer2.IsPlasmaColliding(plasmaPosition) == true)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Can Kill Player
        /// </summary>
        private void Update_Plasma()
        {
            if (firingPlasma == false)
            { return; }

            bool plasmaDidCollide = false;
            Vector3 vect = new Vector3();

            plasmaScale = GeneralMathsHelpers.MapToBetween0And1(0.0f, 31.0f, (float)plasmaCounter);

            if (plasmaCounter < PLASMA_MIN_WAIT)
            {
                plasmaPosition = this.position;
                plasmaPosition.Y += PlasmaYOffset();  // lower it to make it  fire from its middle
            }
            else
            {

                if (plasmaCounter == PLASMA_MIN_WAIT)
                {
                    AimPlasma();
                }

                vect = plasmaPosition;
                plasmaPosition += plasmaDirection * PLASMA_MOVEMENT_PER_UPDATE;
                if (CheckPlasmaCollision() == true)
                { plasmaDidCollide = true; }

                else
                {
                    vect = plasmaPosition;
                    plasmaPosition += plasmaDirection * PLASMA_MOVEMENT_PER_UPDATE;
                    if (CheckPlasmaCollision() == true)
                    { plasmaDidCollide = true; }
                    else
                    {
                        vect = plasmaPosition;
                        plasmaPosition += plasmaDirection * PLASMA_MOVEMENT_PER_UPDATE;
                        if (CheckPlasmaCollision() == true)
                        { plasmaDidCollide = true; }
                    }
                }

                if (plasmaDidCollide)
                {
                    plasmaPosition = vect; // back it up one
                    // Explode
                    World.delaPlayer1.AddParticle_ExplosionGrenade(plasmaPosition, 1.5f);
                    World.droneManager.SetPlasmaExplosion(plasmaPosition, false);

                    // Sound
                    AudioManager.PlaySound3D(SoundNames.GrenadeExplosion, plasmaPosition);
                }
            }

            plasmaRotation += 0.9f;
            if (plasmaRotation > MathHelper.TwoPi)
            {
                plasmaRotation -= MathHelper.TwoPi;
            }
            plasmaCounter++;
            if (plasmaCounter == PLASMA_MAX_ANIMATIONS || plasmaDidCollide)
            {
                ResetPlasma();
            }
        }

        private void Update_Wandering()
        {
            Update_Movement();
        }


        private void MakeDroneAlert()
        {
            alertCountdown = 90;
        }

        private void CheckThreat()
        {
            distanceToPlayer1 = (World.delaPlayer1.GetPosition() - position).LengthSquared();
            if (distanceToPlayer1 < DETECTION_RANGE_SQUARED)
            {
                MakeDroneAlert(); // Start it looking for a player
                lastInRange_Player1 = 0;
            }

            if (distanceToPlayer1 < DETECTION_RANGE_FAR_PHASE1_SQUARED)
            {
                World.droneManager.isAnyDroneAlerted = true;
            }

            if (World.IsTwoPlayerGame())
            {
                distanceToPlayer2 = (World.ericPlayer2.GetPosition() - position).LengthSquared();
                if (distanceToPlayer2 < DETECTION_RANGE_SQUARED)
                {
                    MakeDroneAlert();// Start it looking for a player
                    lastInRange_Player2 = 0;
                }

                if (distanceToPlayer2 < DETECTION_RANGE_FAR_PHASE1_SQUARED)
                {
                    World.droneManager.isAnyDroneAlerted = true;
                }
            }

        }

        private void UpdateThreatCounters()
        {
            if (alertCountdown > 0)
            {
                alertCountdown--;
                appearanceLightFlashOnTex = true;
            }
            else
            {
                appearanceLightFlashOnTex = false;
                lastAttackedCounter_Player1 = LastAttackedMax;
                lastAttackedCounter_Player2 = LastAttackedMax;
                lastInRange_Player1 = LastAttackedMax;
                lastInRange_Player2 = LastAttackedMax;
            }

            if (lastAttackedCounter_Player1 < LastAttackedMax)
            { lastAttackedCounter_Player1++; }
            if (lastAttackedCounter_Player2 < LastAttackedMax)
            { lastAttackedCounter_Player2++; }
            if (lastInRange_Player1 < LastAttackedMax)
            { lastInRange_Player1++; }
            if (lastInRange_Player2 < LastAttackedMax)
            { lastInRange_Player2++; }

        }

        private void UpdateFiring()
        {
            if (IsAlive() == false) return;

            // Determine whether a target player is current and still valid
            bool target_player_1_is_valid = true;
            bool target_player_2_is_valid = true;
            SplitscreenPlayer target = SplitscreenPlayer.One_LHS_Della;

            if (IsAlert())
            {
                /// Check to see we have not exceeded the timer for last attacked
                if (lastAttackedCounter_Player1 > 90 && lastInRange_Player1 > 90)
                {
                    target_player_1_is_valid = false;
                }

                if (lastAttackedCounter_Player2 > 90 && lastInRange_Player2 > 90)
                {
                    target_player_2_is_valid = false;
                }

                /// Both players are valid, so select which one to make a target, we round robin it with every shot, thus
                /// effectively making a target every second shot
                if (target_player_1_is_valid == true && target_player_2_is_valid == false)
                {
                    target = SplitscreenPlayer.One_LHS_Della;
                }
                else if (target_player_1_is_valid == true && target_player_2_is_valid == true)
                {
                    if (plasmaTarget == SplitscreenPlayer.One_LHS_Della)
                        target = SplitscreenPlayer.Two_RHS_Eric;
                    else
                        target = SplitscreenPlayer.One_LHS_Della;
                }
                else if (target_player_1_is_valid == false)
                {
                    if (target_player_2_is_valid == true)
                        target = SplitscreenPlayer.Two_RHS_Eric;
                }
                // Else neither is valid, so defaults to player 1

                // Fire at it
                FirePlasmaAtPlayer(target);
            }
        }

        private bool IsAlert()
        {
            return alertCountdown > 0;
        }

        bool IsAlive()
        {
            return energyLevel > 0;
        }

        private void Update_Dieing()
        {
            alphaTranspanrency = 1.0f - GeneralMathsHelpers.MapToBetween0And1(2.0f, 6.0f, (float)deathCounter);
            if (deathCounter == 0)
            {
                World.delaPlayer1.AddParticle_ExplosionGrenade(new Vector3(position.X, position.Y + 0.5f, position.Z), 0.4f, 
                    0.6f, Color.White);
                AudioManager.PlaySound3D(SoundNames.GrenadeExplosion, position);
            }
            if (deathCounter == 1)
            {
                World.delaPlayer1.AddParticle_DroneSpark(new Vector3(position.X, position.Y + 0.9f, position.Z), 0.6f, 3.5f);
            }

            if (deathCounter == 1 || deathCounter == 2)
            {
                World.droneManager.isADroneExploding = true;
                World.droneManager.isADroneExplodingPosition = new Vector3(position.X, position.Y + 0.5f, position.Z);
            }

            int death_end_frame = 20;
            if (deathCounter == death_end_frame)
            {
                Scoreboard_IncrementDeaths();
                RemoveFromWorld();
            }
            deathCounter++;
        }

        private void Scoreboard_IncrementDeaths()
        {
            Dela p = World.GetWorldPlayer(attributeDeathToo);
            if (casueOfDeath == ActiveAmmoName.Grenade)
            {
                p.healthWeaponsAndItems.Stats_ZombiesGrenadeDeathsIncreaseCounter();
            }
            else if (casueOfDeath == ActiveAmmoName.FlameThrower)
            {
                // Flame deaths are not counted
            }
            else
            {
                p.healthWeaponsAndItems.stats_NumGreenZombiesDeaths++;
            }
        }

        private void Update_Movement()
        {
            float amount = ((float)timeInPath / (float)pathEndPointTime);
            position = Vector3.Lerp(this.motionStartPoint, this.motionEndPoint, amount);

            if (pauseMovementCounter == 0) // Normal path
            {
                timeInPath++;
                if (timeInPath == pathEndPointTime)
                {
                    pauseMovementCounter = numEndpointPauseFrames;
                }
                else
                {
                    // Check if we have hit an interval frame i.e. a stop point
                    if (timeInPath != 0 && timeInPath % numInteruptionIntervalFrames == 0)
                    {// Then its an interval frame, so pause for that length of time 
                        pauseMovementCounter = numMidpointPauseFrames;
                    }
                }
            }
            else
            {
                pauseMovementCounter--;
            }

            // Now decide direction at the end of the path
            if (timeInPath > pathEndPointTime)
            {
                timeInPath = 0;
                Vector3 swap = motionStartPoint;
                motionStartPoint = motionEndPoint;
                motionEndPoint = swap;
            }
        }

        public void DroneHasBeenHit(Vector3 dir, SplitscreenPlayer player_who, ActiveAmmoName ammo_name)
        {
            if (energyLevel > 0) { attributeDeathToo = player_who; casueOfDeath = ammo_name; }

            MakeDroneAlert();// it is alerted by bing shot at
            if (player_who == SplitscreenPlayer.One_LHS_Della)
            {
                lastAttackedCounter_Player1 = 0;
            }
            else
            {
                lastAttackedCounter_Player2 = 0;
            }

            if (beenHitCountdown <= 0) { beenHitCountdown = 5; }

            if (beenHitCountdown == 5)
            {
                World.delaPlayer1.AddParticle_DroneSpark(new Vector3(position.X, position.Y + 1.1f, position.Z));
            }

            TakeEnergy(ammo_name);
        }

        private void TakeEnergy(ActiveAmmoName ammo_name)
        {
            int x = 26;
            if (ammo_name == ActiveAmmoName.MachineGunBullet)
            {
                x = 17;
            }
            else if (ammo_name == ActiveAmmoName.FlameThrower)
            {
                x = 10;
            }
            else if (ammo_name == ActiveAmmoName.RifleRound)
            {
                x = 110;
            }
            else if (ammo_name == ActiveAmmoName.Grenade)
            {
                x = 110;
            }

            energyLevel -= x;
            if (energyLevel < 0)
            { energyLevel = 0; }

            if (energyLevel == 0)
            { colinsMood = DroneMood.Dieing; }
        }

        private void RemoveFromWorld()
        {
            this.activeInWorld = false;
            ResetForNewLevel();
        }

        // Called each time we adjust the drones position and rotation
        private void UpdateCollisionSphere()
        {
            boundingSphere_HitBox1 = new BoundingBox();
            boundingSphere_HitBox1.Min = new Vector3(position.X - 0.45f, position.Y + 0.167f, position.Z - 0.45f);
            boundingSphere_HitBox1.Max = new Vector3(position.X + 0.45f, position.Y + 1.367f, position.Z + 0.45f);
        }

        // TO BE USED FOR GrenadeCollision CHECKS ONLY
        public BoundingBox CD_GetBodyBoundingBoxForGrenadeCheckOnly()
        {
            float extra_width = 0.15f;
            float extra_height = 0.1f;
            BoundingBox boundingSphere_HitBox1 = new BoundingBox();
            boundingSphere_HitBox1.Min = new Vector3(position.X - 0.45f - extra_width, position.Y + 0.167f - extra_height, position.Z - 0.45f - extra_width);
            boundingSphere_HitBox1.Max = new Vector3(position.X + 0.45f + extra_width, position.Y + 1.367f + extra_height, position.Z + 0.45f + extra_width);

            return boundingSphere_HitBox1;
        }

        public void Draw(SplitscreenPlayer player_view)
        {
            if (activeInWorld == false)
            {
                return;
            }
            if (alphaTranspanrency <= 0.1f)
            {
                return;
            }

            Matrix worldMatrix = Matrix.CreateRotationY(direction) * Matrix.CreateTranslation(position);
            Renderer.DrawDrone(ref worldMatrix, 1.0f, alphaTranspanrency, appearanceLightFlashOnTex, player_view, beenHitCountdown > 0);
        }

        public void DrawDroneBolt(SplitscreenPlayer player_view)
        {
            if (activeInWorld == false)
            {
                return;
            }
            if (firingPlasma == false)
            {
                return;
            }

            Matrix worldMatrix = Matrix.CreateScale(plasmaScale) * Matrix.CreateRotationY(plasmaRotation) * Matrix.CreateTranslation(plasmaPosition);
            Renderer.DrawDroneBolt(ref worldMatrix, 1.0f, alphaTranspanrency, player_view);
        }

        public void TurnToFacePlayer(SplitscreenPlayer player_to_face)
        {
            Vector3 playerPOsition = World.GetPlayerPosition(player_to_face);
            float playerAngle = 0.0f;
            bool success = AIHelpers.CalculateAngle(this.position, playerPOsition, 0.5f, ref playerAngle);
            if (success == true)
            { this.direction = playerAngle; }
        }

        public void TurnToFacePlayerSlowly(SplitscreenPlayer player_to_face)
        {
            Vector3 playerPOsition = World.GetPlayerPosition(player_to_face);
            AI_TurnTowardsFacePoint(playerPOsition, 0.020943953f);
        }

        public void TurnToFacePlayerSlowly(SplitscreenPlayer player_to_face, float sp)
        {
            Vector3 playerPOsition = World.GetPlayerPosition(player_to_face);
            AI_TurnTowardsFacePoint(playerPOsition, sp * MathHelper.TwoPi/30);
        }

        //Returns a float between 0-1. 1.0 when facing the point exactly, 0.0 when facing away from it. 
        //This can be used by the AI to shoot when they need to. To determine if the turn is valid
        private float AI_TurnTowardsFacePoint(Vector3 point, float amount)
        {
            float playerAngle = 0.0f;
            bool success = AIHelpers.CalculateAngle(this.position, point, ref playerAngle);
            if (success == true)
            {
                float diff = 0.0f;
                AIHelperRotationalDirection rotationDirection =
                    AIHelpers.ClosestRotationalDirection(this.direction, playerAngle, 0.1f, out diff);
                if (rotationDirection == AIHelperRotationalDirection.Left)
                {
                    this.direction += amount;
                }
                else if (rotationDirection == AIHelperRotationalDirection.Right)
                {
                    this.direction -= amount;
                }

                // Value between -pi and 0 and 0 to pi
                return (1.0f - GeneralMathsHelpers.Clamp0To1(Math.Abs(diff) / MathHelper.Pi));// 0 if its way off, 1 if its aimed right
            }

            return 0.0f;
        }

        /// <summary>
        /// Place at a World Location
        /// </summary>
        /// <param name="xx"></param>
        /// <param name="yy"></param>
        /// <param name="zz"></param>
        public void PlaceIntoWorld(int xx, int yy, int zz)
        {
            if (this.activeInWorld) 
            { 
                return; 
            }

            ResetForNewLevel();
            this.activeInWorld = true;
            this.position = new Vector3(xx * 1.0f, yy * 1.0f, zz * 1.0f); 
            this.colinsMood = DroneMood.Wandering;
        }


        /// <summary>
        /// Place at a World Location
        /// </summary>
        /// <param name="xx"></param>
        /// <param name="yy"></param>
        /// <param name="zz"></param>
        /// <param name="movement_span"></param>
        /// <param name="angle"></param>
        /// <param name="seconds_to_end_not_including_stops"></param>
        public void PlaceIntoWorld(int xx, int yy, int zz, float movement_span, float angle, int seconds_to_end_not_including_stops)
        {
            int minutes_to_end_including_stops = seconds_to_end_not_including_stops * 30; // 30 frames per second

            Vector3 start_point = new Vector3(xx * 1.0f, yy * 1.0f, zz * 1.0f);
            Vector3 end_point = start_point + (Vector3.TransformNormal(Vector3.UnitZ, Matrix.CreateRotationY(angle))) * movement_span;

            PlaceIntoWorld(start_point, end_point, minutes_to_end_including_stops, 9, 10, 3);
        }

        /// <summary>
        /// Place at a World Location
        /// Sets the animation into place that the drone can do
        /// </summary>
        /// <param name="start_pos"></param>
        /// <param name="end_pos"></param>
        /// <param name="end_pos_frame"></param>
        /// <param name="num_midpoint_stops"></param>
        /// <param name="num_end_pause_frames"></param>
        /// <param name="num_midpoint_pause_frames"></param>

        public void PlaceIntoWorld(Vector3 start_pos, Vector3 end_pos, int end_pos_frame, 
            int num_midpoint_stops, int num_end_pause_frames, int num_midpoint_pause_frames)
        {
            if (end_pos_frame < 30) 
            {
                end_pos_frame = 30; // A sensible minimum so it doesn't zoom around the room
            }

            ResetForNewLevel();

            this.activeInWorld = true;
            this.position = start_pos;
            this.colinsMood = DroneMood.Wandering;

            // set movement parameters
            this.motionStartPoint = start_pos;
            this.motionEndPoint = end_pos;
            this.numEndpointPauseFrames = num_end_pause_frames;
            this.numMidpointPauseFrames = num_midpoint_pause_frames;
            this.pathEndPointTime = end_pos_frame;
            this.timeInPath = 0;
            this.pauseMovementCounter = 0;

            // must be done after setting pathEndPointTime.
            int intervals = num_midpoint_stops + 1;
            if (intervals < 1)
            {
                intervals = 1;
            }
            this.numInteruptionIntervalFrames = pathEndPointTime / intervals; // Work out intervals without error of divide by 0. timeInPath / pathEndPointTime
            if (numInteruptionIntervalFrames < 3)
            {
                this.numInteruptionIntervalFrames = pathEndPointTime;
            }

            if (numEndpointPauseFrames < 0)
            { 
                this.numEndpointPauseFrames = 0; 
            }
            if (numMidpointPauseFrames < 0)
            { 
                this.numMidpointPauseFrames = 0; 
            }
        }

        public bool CheckAmmoCollision(ActiveAmmo activeAmmo)
        {
            float? candidateDistanceNullable = new float?(0.0f);

            activeAmmo.bulletFlightPath.Intersects(ref boundingSphere_HitBox1, out candidateDistanceNullable);

            if (candidateDistanceNullable.HasValue && candidateDistanceNullable.Value < activeAmmo.bulletRange)
            {
                this.DroneHasBeenHit(activeAmmo.bulletFlightPath.Direction, activeAmmo.playerOwner, activeAmmo.ammoType);
                return true;
            }

            return false;
        }

        internal void CheckFlameCollision(ActiveAmmo activeAmmo)
        {
            Vector3 correnctedPositionForCheckToChest = new Vector3(position.X, position.Y + 0.767f, position.Z);
            Vector3 damageDirection = new Vector3();

            if (activeAmmo.flameThrowerFlames.IsFlameAffecting(correnctedPositionForCheckToChest, ref damageDirection) == true)
            {
                this.DroneHasBeenHit(damageDirection, activeAmmo.playerOwner, ActiveAmmoName.FlameThrower);
            }
        }

        internal bool CheckExplosionCollision(ActiveAmmo activeAmmo)
        {
            bool killed = false;
            Vector3 correnctedPositionForCheckToChest = new Vector3(position.X, position.Y + 0.767f, position.Z);
            Vector3 damageDirection = new Vector3();

            if (activeAmmo.grenadesAndExplosions.IsExplosionAffecting(correnctedPositionForCheckToChest, ref damageDirection) == true)
            {
                this.DroneHasBeenHit(damageDirection, activeAmmo.playerOwner, ActiveAmmoName.Grenade);
                killed = true;
            }

            return killed;
        }

        // For rendering loop checks if we are alive
        public bool IsActive()
        {
            return activeInWorld;
        }
    }
}

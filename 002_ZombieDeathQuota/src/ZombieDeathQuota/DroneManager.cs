/*
 * Owns a fixed pool of drone ships for a level and drives them from the game loop. The constructor
 * builds every DroneShip once and resets it. LoadLevel_InitialisePositions then places drones
 * between pairs of configured locations and randomly resets some again. Each frame Update advances
 * every drone and paces an alert sound, CheckAmmoHits and CheckGrenadeHits_TwoPlayerVersion test
 * both players' weapons against active drones, and Draw renders them in two passes. Drone
 * explosion state sits in public fields that other code reads between frames. The same class also
 * chooses spawn timing, spawn mood and spawn points for the hell hound.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using LanmeLin;
using ZDQContentPipelineFiles;

namespace ZombieDeathQuota
{
    public class DroneManager
    {
// maximum numbero of Drones
        const int MaxNumberDrones = 10;


        /// <summary>
        /// Allocated once in the constructor; later levels reuse the same objects through
        /// ResetForNewLevel rather than creating new ones.
        /// </summary>
        DroneShip[] droneShips;

        Vector3 posInFrontOfPlayer;  // where the ghost dog will try to appear
        /// <summary>
        /// Spawn position handed to PutBririniaInWorld; zeroed on each level reset.
        /// </summary>
        Vector3 dogSpawnPoint;
        /// <summary>
        /// Spawn position used only by PutBririniaInWorld_HHAttack; zeroed on each level reset.
        /// </summary>
        Vector3 hellHoundAttackSpawnPoint;

        bool keepTryingToSpawnDog;
        /// <summary>
        /// Delay until the next spawn attempt, in frames rather than seconds, as computed by
        /// CalculateNextSpawnTime.
        /// </summary>
        int timeToNextSpawnAttemptsFrames;


        int dogSpwanCounter;
        /// <summary>
        /// Frame counter advanced at the end of each Update; it only paces the drone alert sound.
        /// </summary>
        int framesSinceStart;

        /// <summary>
        /// Read by SetOverridePointLightSettings to light the scene at isADroneExplodingPosition;
        /// cleared by ClearDroneExplosionFlags.
        /// </summary>
        public bool isADroneExploding;
        public Vector3 isADroneExplodingPosition;

        /// <summary>
        /// Set together with the three fields below by SetPlasmaExplosion. ClearDroneExplosionFlags
        /// clears only this flag, so the position, radius and robo flag keep their last values
        /// until the next level reset.
        /// </summary>
        public bool isDronePlasmaExploding;
        public Vector3 dronePlasmaExplosionPosition;
        public float dronePlasmaExplosionRadius;
        public bool dronePlasmaExplosion_ActuallyRoboExploder;

        /// <summary>
        /// Cleared at the start of every Update before the drones update, so it is true only if
        /// something sets it during the current frame.
        /// </summary>
        public bool isAnyDroneAlerted;


        public DroneManager()
        {
            droneShips = new DroneShip[MaxNumberDrones];

            for (int index = 0; index < MaxNumberDrones; index++)
            {
                droneShips[index] = new DroneShip();
            }

            // Must run after the loop above, because it calls ResetForNewLevel on every element of
            // droneShips.
            ResetForNewLevel();
        }

        internal void ResetForNewLevel()
        {
            posInFrontOfPlayer = new Vector3();

            dogSpawnPoint = new Vector3();
            hellHoundAttackSpawnPoint = new Vector3();

            keepTryingToSpawnDog = false;
            timeToNextSpawnAttemptsFrames = 0;

            dogSpwanCounter = 0;
            framesSinceStart = 0;

            isADroneExploding = false;
            isADroneExplodingPosition = new Vector3();


            isDronePlasmaExploding = false;
            dronePlasmaExplosionPosition = new Vector3();

            isAnyDroneAlerted = false;

            // Default used until SetPlasmaExplosion overwrites it with 4 or 6.
            dronePlasmaExplosionRadius = 5.0f;
            dronePlasmaExplosion_ActuallyRoboExploder = false;

            for (int indexDrone = 0; indexDrone < MaxNumberDrones; indexDrone++)
            {
                droneShips[indexDrone].ResetForNewLevel();
            }
        }



        /// <summary>
        /// Resets every drone except index 1, which keeps its placement. This is the same reset
        /// that LoadLevel_DeactivateSomeDronesForEarlyLevels applies to drones it rolls out.
        /// </summary>
        void Debug_DisableSomeForEasierTesting()
        {
            for (int indexDrone = 0; indexDrone < MaxNumberDrones; indexDrone++)
            {
                if (indexDrone == 1 )
                    continue;

                droneShips[indexDrone].ResetForNewLevel();
            }
        }





        /// <summary>
        /// Turns the configured spawn window in seconds into frames. For example, 10 to 20 seconds
        /// at 60 fps gives 600 to 1200 frames, and a random frame count is drawn between them. When
        /// both bounds give the same frame count, that value is used directly and no random number
        /// is drawn.
        /// </summary>
        void CalculateNextSpawnTime()
        {
            int min_frames = PlayerBadgesLevelsScoringAndSettings.initLevel_DogSpawn_NumSecondsMin * PlayerStandardAvatarInterface.Standard_FPS_Rate;
            int max_frames = PlayerBadgesLevelsScoringAndSettings.initLevel_DogSpawn_NumSecondsMax * PlayerStandardAvatarInterface.Standard_FPS_Rate;

            min_frames = Math.Min(min_frames, max_frames);
            max_frames = Math.Max(min_frames, max_frames);

            if (min_frames == max_frames)
            {
                timeToNextSpawnAttemptsFrames = min_frames;
                return;
            }

            timeToNextSpawnAttemptsFrames = GenerateRandom.Integer(min_frames, max_frames);
        }

        /// <summary>
        /// Picks a mood from one random draw using cumulative thresholds. With HHAttack 0.3 and
        /// BririniaSad 0.5, a draw at or below 0.3 gives HellhoundAttack. A draw above 0.3 and up
        /// to 0.8 gives BririniaSad, and anything higher falls through to HellHoundScare.
        /// </summary>
        HellHoundMood DecideDogSpawnType()
        {
            // MUST ADD UP TO 100% and RESULT IN ATTACK

            float f_chanceOfDogAttack = PlayerBadgesLevelsScoringAndSettings.initLevel_DogSpawn_HHAttack;
            float f_chanceOfInitialBririniaSad = f_chanceOfDogAttack + PlayerBadgesLevelsScoringAndSettings.initLevel_DogSpawn_BririniaSad;
            //inital hound scared then attack will happen

            float f_random = GenerateRandom.Float();

            if (f_random <= f_chanceOfDogAttack)
            {
                return HellHoundMood.HellhoundAttack;
            }

            if (f_random <= f_chanceOfInitialBririniaSad)
            {
                return HellHoundMood.BririniaSad;
            }

            return HellHoundMood.HellHoundScare;
        }


        /// <summary>
        /// Clears only the two exploding flags; positions, radius and the robo flag are left as
        /// they were.
        /// </summary>
        public void ClearDroneExplosionFlags()
        {
            this.isADroneExploding = false;
            this.isDronePlasmaExploding = false;
        }


    


        /// <summary>
        /// Call once per frame. The drones update first so that the alert check below sees this
        /// frame's state.
        /// </summary>
        public void Update()
        {
            isAnyDroneAlerted = false;

            int OneSecond = PlayerStandardAvatarInterface.Standard_FPS_Rate;

            for (int indexDrone = 0; indexDrone < MaxNumberDrones; indexDrone++)
            {
                droneShips[indexDrone].Update();
            }


            // play alert sound
            if ( (isAnyDroneAlerted == true) &&
                 ( (framesSinceStart % (OneSecond * 3)) == 0 ))
            {
                // Sounds only on frames where framesSinceStart is a multiple of three seconds of
                // frames. At 60 fps that means frames 0, 180, 360 and so on. An alert that is
                // active only between those frames plays nothing.
                AudioManager.PlaySound(SoundNames.DroneScan);
            }

            framesSinceStart++;
        }


        /// <summary>
        /// Probes the world 5 units in front of the player, or 2.8 units behind through the
        /// negative distance, for a hell hound spawn cell. It succeeds only if the world query
        /// finds a point and that point's light value is no more than max_light_allowed. For
        /// example, a lightval of 0.4 against a limit of 0.3 returns false.
        /// </summary>
        private bool CalculateSpawnPoint(SplitscreenPlayer player_character, bool spawn_in_front, ref Vector3 place_to_spawn,
            float max_light_allowed)
        {
            float lightval = 0.0f;

            float distance = spawn_in_front ? 5.0f : -2.8f;

            Dela delaToUse = World.GetWorldPlayer(player_character);

            if (World.Cubes.CD_GetGhostDogSpawnPoint(delaToUse.GetPositionInFront(distance), ref place_to_spawn, ref lightval) == false)
            {
                return false;
            }

            if (lightval <= max_light_allowed)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Uses the same probe as CalculateSpawnPoint but skips the light test, so the only failure
        /// is the world query finding no point.
        /// </summary>
        public bool CalculateRobotTeleportPoint(SplitscreenPlayer player_character, bool spawn_in_front,
            ref Vector3 place_to_spawn)
        {
            // same code as CalculateSpawnPoint but ignores lightval and always returns true unless fail=return false

            float lightval = 0.0f;

            float distance = spawn_in_front ? 5.0f : -2.8f;

            Dela delaToUse = World.GetWorldPlayer(player_character);

            if (World.Cubes.CD_GetGhostDogSpawnPoint(delaToUse.GetPositionInFront(distance), ref place_to_spawn, ref lightval) == false)
            {
                return false;
            }

            return true;
        }




        /// <summary>
        /// Draws in two passes: all drone bodies under the ghost-dog device state first, then all
        /// bolts with additive blending and no depth writes. This order keeps the bolts from
        /// writing depth over bodies drawn later.
        /// </summary>
        public void Draw(SplitscreenPlayer player_view)
        {
            Renderer.SetDeviceState_GhostDog();



            for (int indexDrone = 0; indexDrone < MaxNumberDrones; indexDrone++)
            {
                droneShips[indexDrone].Draw(player_view);
            }

            Renderer.SetDeviceState_AdditiveBlend_NoZWrite();

            for (int indexDrone = 0; indexDrone < MaxNumberDrones; indexDrone++)
            {
                droneShips[indexDrone].DrawDroneBolt(player_view);
            }

        }


        internal void DrawHellHoundParticles()
        {
        }



        public void PutBririniaInWorld(HellHoundMood mood)
        {
            // Always spawns relative to player one, whichever player triggered it.
            World.hellHound.PutBririniaInWorld(mood, SplitscreenPlayer.One_LHS_Della, dogSpawnPoint);
        }


        public void PutBririniaInWorld_HHAttack()
        {
            World.hellHound.PutBririniaInWorld(HellHoundMood.HellhoundAttack, SplitscreenPlayer.One_LHS_Della, hellHoundAttackSpawnPoint);
        }

        public bool IsAnyGhostDogInTheWorld()
        {
            return World.hellHound.IsActive();
        }




        /// <summary>
        /// Tests each active drone against both players' bullets, flame and explosions. It returns
        /// early when neither player has any ammo or explosives in use. A bullet hit flags that
        /// player's ammo as having hit a monster. Bullet and explosion hits are also gathered per
        /// player, so after the loop each player is credited at most one accurate shot per category
        /// per call.
        /// </summary>
        public void CheckAmmoHits()
        {
            ActiveAmmo activeAmmo = World.activeAmmo;
            ActiveAmmo activeAmmo_P2 = World.activeAmmo_Player2;

            if (   activeAmmo.IsAnyAmmoOrExplosivesInUse == false &&
                activeAmmo_P2.IsAnyAmmoOrExplosivesInUse == false)
            {
                return;
            }

            bool AnyShotsHit = false;
            bool AnyShotsHit_P2 = false;

            bool anyShortHits_filter = false;
            bool anyShortHits_filter_P2 = false;

            for (int indexDrone = 0; indexDrone < MaxNumberDrones; indexDrone++)
            {
                DroneShip droneShip = droneShips[indexDrone];

                if (droneShip.IsActive() == false)
                {
                    continue;
                }

                // bullets

                if (activeAmmo.IsAnyBulletActive == true)
                {
                    if (droneShip.CheckAmmoCollision(activeAmmo) == true)
                    {
                        activeAmmo.SetFlag_ActiveBulletHasHitAMonster();
                        AnyShotsHit = true;
                    }
                }

                // flame thrower
           
                if (activeAmmo.IsFlameThrowerActive == true)
                {
                    // The flame collision result is not recorded, so flame hits never count toward
                    // accuracy stats here.
                    droneShip.CheckFlameCollision(activeAmmo);
                }

                // explosion - both 5 and 6 taking damage

                if (activeAmmo.IsExplosionActive == true)
                {
                    if (droneShip.CheckExplosionCollision(activeAmmo) == true)
                    {
                        anyShortHits_filter = true;
                    }
                }

                // P2

                if (activeAmmo_P2.IsAnyBulletActive == true)
                {
                    if (droneShip.CheckAmmoCollision(activeAmmo_P2) == true)
                    {
                        activeAmmo_P2.SetFlag_ActiveBulletHasHitAMonster();
                        AnyShotsHit_P2 = true;
                    }
                }


                // flame thrower
                if (activeAmmo_P2.IsFlameThrowerActive == true)
                {
                    droneShip.CheckFlameCollision(activeAmmo_P2);
                }

                // explosion - both 5 and 6 taking damage

                if (activeAmmo_P2.IsExplosionActive == true)
                {
                    if (droneShip.CheckExplosionCollision(activeAmmo_P2) == true)
                    {
                        anyShortHits_filter_P2 = true;
                    }
                }

            }

            // checks above bullets but general

            if (activeAmmo.IsAnyBulletActive == true)
            {
                // Credits one accurate shot no matter how many drones were hit. Three drones
                // struck by bullets in the same call still add one.
                if (AnyShotsHit == true)
                {
                    World.delaPlayer1.healthWeaponsAndItems.Stats_FiredShot_Accurate();
                }
            }

            if (activeAmmo.IsExplosionActive == true)
            {
                if (anyShortHits_filter == true)
                {
                    World.delaPlayer1.healthWeaponsAndItems.Stats_FiredShot_Accurate();
                }
            }


            // P2

            if (activeAmmo_P2.IsAnyBulletActive == true)
            {
                if (AnyShotsHit_P2 == true)
                {
                    World.ericPlayer2.healthWeaponsAndItems.Stats_FiredShot_Accurate();
                }
            }

            if (activeAmmo_P2.IsExplosionActive == true)
            {
                if (anyShortHits_filter_P2 == true)
                {
                    World.ericPlayer2.healthWeaponsAndItems.Stats_FiredShot_Accurate();
                }
            }


        }






        // keeping as separate function in case other monsters need checking too
        public void Check_Drone_Hits()
        {
            CheckAmmoHits();
        }



        /// <summary>
        /// Consumes droneLocations in pairs: drone i gets entries 2i and 2i+1 as its two end
        /// points. It expects at least two entries, because the first pair is read before the
        /// length test. With 7 locations, drones 0 to 2 are placed and the loop stops once the
        /// index reaches 6. Drones 3 to 9 keep their reset state.
        /// </summary>
        public void LoadLevel_InitialisePositions(WorldLevelName level)
        {

            int indexDronePosition = 0;

            for (int indexDrone = 0; indexDrone < droneShips.Length; indexDrone++)
            {
                // All four movement parameters are the same for every drone: 210 above the start
                // location, no height change per loop, 10 loops and no movement after them.
                int f_height_above_start_loc       = 210; // lowest
                int f_height_difference_per_loop   = 0;   // goingup
                int f_number_drone_loops           = 10;      // how many times to do the height difference vs.moving
                int f_movement_after_height_loops  = 0;
                
                droneShips[indexDrone].PlaceIntoWorld(PlayerBadgesLevelsScoringAndSettings.droneLocations[indexDronePosition].GetCenteOfCubeVec3(),
                    PlayerBadgesLevelsScoringAndSettings.droneLocations[indexDronePosition + 1].GetCenteOfCubeVec3(),
                    f_height_above_start_loc,
                    f_height_difference_per_loop,
                    f_number_drone_loops,          
                    f_movement_after_height_loops);


                indexDronePosition += 2;

                if (indexDronePosition + 1 >= PlayerBadgesLevelsScoringAndSettings.droneLocations.Length)
                    break;
            }

            // Runs after placement, so a drone placed above can still be reset here.
            LoadLevel_DeactivateSomeDronesForEarlyLevels(level);
        }

        /// <summary>
        /// Each drone rolls independently and is reset when the random draw is above the chance.
        /// Whatever the level, the chance used in the loop is the 0.8 assigned just before it.
        /// Unplaced drones roll too, but they are already in their reset state.
        /// </summary>
        private void LoadLevel_DeactivateSomeDronesForEarlyLevels(WorldLevelName level)
        {
            bool drone_is_active = true;

            float chance_of_drone_existing = 1.0f;

            if (level == WorldLevelName.First)
            {
                chance_of_drone_existing = 1.0f;
            }
            else
            {
                // 2nd and after
                if (level == WorldLevelName.Second)
                {
                    chance_of_drone_existing = 1.0f; // match no.of tunnels
                }
            }

            chance_of_drone_existing = 0.8f;

            for (int indexDrone = 0; indexDrone < droneShips.Length; indexDrone++)
            {
                drone_is_active = (GenerateRandom.Float() <= chance_of_drone_existing);

                if (drone_is_active == false)
                {
                    droneShips[indexDrone].ResetForNewLevel();
                }
            }
        }









        /// <summary>
        /// Tests every active drone's body box against both players' grenades. The collision test
        /// and any resulting explosion are handled inside grenadesAndExplosions. The method returns
        /// early when neither player has a grenade active.
        /// </summary>
        internal void CheckGrenadeHits_TwoPlayerVersion(ActiveAmmo activeAmmo, ActiveAmmo activeAmmo_P2)
        {

            if (activeAmmo.grenadesAndExplosions.AreAnyGrenadesActive() == false &&
                activeAmmo_P2.grenadesAndExplosions.AreAnyGrenadesActive() == false)
            {
                return;
            }

            for (int index = 0; index < MaxNumberDrones; index++)
            {
                DroneShip droneShip = droneShips[index];

                if (droneShip.IsActive() == false)
                    continue;

                BoundingBox boundingBox_head = droneShip.CD_GetBodyBoundingBoxForGrenadeCheckOnly();

                activeAmmo.grenadesAndExplosions.CheckForCollisionWithBoxAndExplodeGrenades(boundingBox_head);
                activeAmmo_P2.grenadesAndExplosions.CheckForCollisionWithBoxAndExplodeGrenades(boundingBox_head);
            }

        }


        /// <summary>
        /// Overrides the point light only while a drone is exploding: intensity 2, at the explosion
        /// position, light yellow. Otherwise the ref arguments are left untouched, so the caller's
        /// own values pass through.
        /// </summary>
        internal void SetOverridePointLightSettings(ref float point_light_on, ref Vector3 point_light_pos,
            ref Vector3 colour_explosion)
        {
            if (isADroneExploding == true)
            {
                point_light_on = 2.0f;
                point_light_pos = isADroneExplodingPosition;

                colour_explosion = Color.LightYellow.ToVector3();
                return;
            }
        }

        /// <summary>
        /// Records a plasma explosion for use on later frames. The radius is 6 for the robo
        /// exploder and 4 otherwise. The robo flag stays set after ClearDroneExplosionFlags and is
        /// only reset by ResetForNewLevel or the next call here.
        /// </summary>
        public void SetPlasmaExplosion(Vector3 pos, bool is_actually_robo_exploder)
        {
            dronePlasmaExplosionPosition = pos;

            isDronePlasmaExploding = true;
           //if we're using the roboexploder gun it needs to be bigger
            dronePlasmaExplosionRadius = is_actually_robo_exploder ? 6.0f : 4.0f;

            //used for our knockback setting later (has to be stored to survice between frames)
            dronePlasmaExplosion_ActuallyRoboExploder = is_actually_robo_exploder;

        }

    }
}

/*
 * Times and places the ghost dog and relays hits on it from both players' attacks. Update, called
 * once per frame, recomputes two candidate spawn points near player one and then calls
 * SpawnGhostDogInWorld, which waits through a random delay and, once a dark enough free spot is
 * found, puts the dog in the world with a randomly chosen mood. The delay counter only advances
 * while no dog is active and the evacuation helicopter is hidden, and it is restarted after each
 * spawn. CheckCombatMoveHits and CheckAmmoHits test melee, bullets, flame and explosions from both
 * players against the dog and record shot accuracy.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanmeLin;

namespace ZombieDeathQuota
{
    public class GhostDogManager
    {
        /// <summary>
        /// Refreshed each Update from player one; the two spawn points below are filled from it and
        /// from the spot behind the player.
        /// </summary>
        private Vector3 posInFrontOfPlayer;
        private Vector3 dogSpawnPoint;
        private Vector3 hellHoundAttackSpawnPoint;
        private bool keepTryingToSpawnDog;
        /// <summary>
        /// Target delay in frames before the next spawn attempt, drawn by CalculateNextSpawnTime.
        /// </summary>
        private int timeToNextSpawnAttemptsFrames;
        private int dogSpwanCounter;
        /// <summary>
        /// Counts Update calls since the last level reset; zero marks the first update, when the
        /// first delay is drawn.
        /// </summary>
        private int framesSinceStart;

        public GhostDogManager()
        {
            ResetForNewLevel();
        }

        internal void ResetForNewLevel()
        {
            this.posInFrontOfPlayer = new Vector3();
            this.dogSpawnPoint = new Vector3();
            this.hellHoundAttackSpawnPoint = new Vector3();
            this.keepTryingToSpawnDog = false;
            this.timeToNextSpawnAttemptsFrames = 0;
            this.dogSpwanCounter = 0;
            this.framesSinceStart = 0;
        }

        private void CalculateNextSpawnTime()
        {
            // The seconds settings are multiplied by 30 to give frame counts, and the swap below
            // keeps min at or below max even if the settings are reversed. Example: 20 and 10
            // seconds give a range of 300 to 600 frames.
            int min = PlayerBadgesLevelsScoringAndSettings.initLevel_DogSpawn_NumSecondsMin * 30;
            int max = PlayerBadgesLevelsScoringAndSettings.initLevel_DogSpawn_NumSecondsMax * 30;
            int lower = Math.Min(min, max);
            max = Math.Max(min, max);
            min = lower;
            if (min == max)
            {
                this.timeToNextSpawnAttemptsFrames = min;
                return;
            }

            this.timeToNextSpawnAttemptsFrames =
                GenerateRandom.Integer(min, max);
        }

        private HellHoundMood DecideDogSpawnType()
        {
            // The mood weights are cumulative: a roll up to the attack weight gives an attack, up
            // to attack plus sad weight gives sad, and anything above gives scare. Example:
            // weights 0.2 and 0.3 with a roll of 0.35 give BririniaSad.
            float hhatck = PlayerBadgesLevelsScoringAndSettings.initLevel_DogSpawn_HHAttack;
            float sad = hhatck + PlayerBadgesLevelsScoringAndSettings.initLevel_DogSpawn_BririniaSad;

            float rand = GenerateRandom.Float();

            if (rand <= hhatck)
            {
                return HellHoundMood.HellhoundAttack;
            }

            if (rand <= sad)
            {
                return HellHoundMood.BririniaSad;
            }

            return HellHoundMood.HellHoundScare;
        }

        ///////////////////////////////////////////////////
        //
        //          C A L C U L A T I N G    S P A W N    P O S I T I O N   
        // 
        /////////////////////////////////////////
        public void SpawnGhostDogInWorld()
        {
            if (!PlayerBadgesLevelsScoringAndSettings.initLevel_DogSpawn_AllowSpawn)
            {
                return;
            }

            // No spawns during the first 450 updates of a level.
            if (this.framesSinceStart < 450)
            {
                return;
            }


            // Returning here also skips the counter increment below, so the delay is paused while
            // a dog is active or the helicopter is visible.
            if (IsAnyGhostDogInTheWorld())
            {
                return;
            }

            if (World.evacHeli.IsVisible())
            {
                return;
            }

            Vector3 positionInWorld = new Vector3();

            if (this.dogSpwanCounter > this.timeToNextSpawnAttemptsFrames)
            {
                SplitscreenPlayer player_to_use = SplitscreenPlayer.One_LHS_Della;

                if (World.IsTwoPlayerGame())
                {
                    // In a two-player game either player is picked with even chance as the one the
                    // dog appears near.
                    player_to_use = GenerateRandom.Bool() ? SplitscreenPlayer.One_LHS_Della : SplitscreenPlayer.Two_RHS_Eric;
                }

                HellHoundMood mood = DecideDogSpawnType();

                // hard to know what the tri does, as when he atacks your dead, you don't see that he tries to
                // run to the dead player at first.... this is the reason that spawn in front is false here.
                // we just throw him in the wrold, he does seem to trun out when he is spawned in front.

                bool spawn_in_front = (mood != HellHoundMood.HellhoundAttack);

                float max_light_allowed = PlayerBadgesLevelsScoringAndSettings.initLevel_DogSpawn_MaximumBrightnessCanSpawnIn;

                bool got_spawn_point = CalculateSpawnPoint(
                    player_to_use,
                    spawn_in_front,
                    ref positionInWorld,
                    max_light_allowed);

                // If no spot passes the light check the counter is not reset, so a new attempt is
                // made on every following frame until one succeeds.
                if (got_spawn_point)
                {
                    World.hellHound.PutBririniaInWorld(
                        mood,
                        player_to_use,
                        positionInWorld);

                    this.dogSpwanCounter = 0;
                    // Both resets happen before the increment below, so the next count starts at
                    // 1.
                    CalculateNextSpawnTime();
                }
            }

            this.dogSpwanCounter++;
        }

        public void Update()
        {
            // The first delay is drawn here rather than in ResetForNewLevel, on the first Update
            // after a reset.
            if (this.framesSinceStart == 0)
            {
                //  this is time in frames

                CalculateNextSpawnTime();
            }
            
            float light_level = 0;
            float dist_in_front = 5f;
            this.posInFrontOfPlayer = World.delaPlayer1.GetPositionInFront(dist_in_front);
            
            // The light level returned here is not checked; these points are stored only for the
            // PutBririniaInWorld helpers, which always use player one.
            World.Cubes.CD_GetGhostDogSpawnPoint(
                this.posInFrontOfPlayer, 
                ref this.dogSpawnPoint, 
                ref light_level);

            // A negative distance gives a point behind player one, the same offset used for attack
            // spawns.
            World.Cubes.CD_GetGhostDogSpawnPoint(
                World.delaPlayer1.GetPositionInFront(-2.8f),
                ref this.hellHoundAttackSpawnPoint,
                ref light_level);

            SpawnGhostDogInWorld();

            this.framesSinceStart++;
        }

        private bool CalculateSpawnPoint(
            SplitscreenPlayer player_character,
            bool spawn_in_front,
            ref Vector3 place_to_spawn,
            float max_light_allowed)
        {
            float light_level = 0;
            // 5 units ahead for most moods, or 2.8 units behind for attacks.
            float distance_in_front = spawn_in_front ? 5.0f : -2.8f;

            Dela player_to_spawn_near = World.GetWorldPlayer(player_character);

            bool found_a_place = World.Cubes.CD_GetGhostDogSpawnPoint(
                player_to_spawn_near.GetPositionInFront(distance_in_front),
                ref place_to_spawn,
                ref light_level);

            // A spot is used only if the cube lookup found one and its light is no brighter than
            // the level's limit.
            return (found_a_place && light_level <= max_light_allowed);
        }

        internal void Draw()
        {
        }

        internal void DrawHellHoundParticles()
        {
        }

        /// <summary>
        /// Spawns at the front point found by the last Update, skipping the timer, the light check
        /// and the mood roll.
        /// </summary>
        public void PutBririniaInWorld(HellHoundMood mood)
        {
            World.hellHound.PutBririniaInWorld(
                mood,
                SplitscreenPlayer.One_LHS_Della,
                this.dogSpawnPoint);
        }

        public void PutBririniaInWorld_HHAttack()
        {
            World.hellHound.PutBririniaInWorld(
                HellHoundMood.HellhoundAttack,
                SplitscreenPlayer.One_LHS_Della,
                this.hellHoundAttackSpawnPoint);
        }

        public bool IsAnyGhostDogInTheWorld()
        {
            return World.hellHound.IsActive();
        }

        internal void CheckCombatMoveHits()
        {
            // Nothing to test unless at least one player is punching or pushing, and a dog that is
            // already dying and was hit is skipped.
            if (!World.activeAmmo.IsDelaPunchingOrPushing && 
                !World.activeAmmo_Player2.IsDelaPunchingOrPushing)
            {
                return;
            }

            if (World.hellHound.IsDieingHasAlreadyBeenHit())
            {
                return;
            }
            
            bool struck = World.hellHound.CheckDelaHandToHandCombatCollision(World.delaPlayer1);

            if (World.IsTwoPlayerGame())
            {
                // The OR keeps player one's hit while still running player two's collision check,
                // so one sound and one rumble play whichever player struck.
                struck |= World.hellHound.CheckDelaHandToHandCombatCollision(World.ericPlayer2);
            }

            if (struck)
            {
                AudioManager.PlaySound(SoundNames.PunchHit);
                RumbleManager.AddRumbleForce(RumblerType.ShotgunShot);
            }
        }

        ///////////////////////////////////////////////////
        //
        //          A M M O       C O L L I S I O N   
        // 
        /////////////////////////////////////////
        public void CheckAmmoHits()
        {
            ActiveAmmo ammo1 = World.activeAmmo;
            ActiveAmmo ammo2 = World.activeAmmo_Player2;

            if (!ammo1.IsAnyAmmoOrExplosivesInUse && !ammo2.IsAnyAmmoOrExplosivesInUse)
            {
                return;
            }

            if (World.hellHound.IsDieingHasAlreadyBeenHit())
            {
                return;
            }

            bool bulletHit1 = false;
            bool explosionHit1 = false;
            bool bulletHit2 = false;
            bool explosionHit2 = false;

            // A bullet that hits is flagged on that player's ammo so it counts as having hit a
            // monster.
            if (ammo1.IsAnyBulletActive &&
                World.hellHound.CheckAmmoCollision(ammo1))
            {
                ammo1.SetFlag_ActiveBulletHasHitAMonster();
                
                bulletHit1 = true;
            }

            if (ammo1.IsFlameThrowerActive)
            {
                // Flame contact is passed to the dog without a result, so it adds nothing to the
                // accuracy stats below.
                World.hellHound.CheckFlameCollision(ammo1);
            }

            if (ammo1.IsExplosionActive &&
                World.hellHound.CheckExplosionCollision(ammo1))
            {
                explosionHit1 = true;
            }

            if (ammo2.IsAnyBulletActive && 
                World.hellHound.CheckAmmoCollision(ammo2))
            {
                ammo2.SetFlag_ActiveBulletHasHitAMonster();
                bulletHit2 = true;
            }

            if (ammo2.IsFlameThrowerActive)
            {
                World.hellHound.CheckFlameCollision(ammo2);
            }

            if (ammo2.IsExplosionActive && 
                World.hellHound.CheckExplosionCollision(ammo2))
            {
                explosionHit2 = true;
            }

            // Accuracy is logged on every call while bullets or explosions are active, passing
            // whether they hit the dog this frame; bullets and explosions are logged separately.
            if (ammo1.IsAnyBulletActive)
            {
                World.delaPlayer1.healthWeaponsAndItems.Stats_FiredShotAccurate(bulletHit1);
            }

            if (ammo1.IsExplosionActive)
            {
                World.delaPlayer1.healthWeaponsAndItems.Stats_FiredShotAccurate(explosionHit1);
            }

            if (ammo2.IsAnyBulletActive)
            {
                World.ericPlayer2.healthWeaponsAndItems.Stats_FiredShotAccurate(bulletHit2);
            }

            if (ammo2.IsExplosionActive)
            {
                World.ericPlayer2.healthWeaponsAndItems.Stats_FiredShotAccurate(explosionHit2);
            }
        }
    }
}

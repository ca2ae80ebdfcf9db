using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using LanmeLin;

namespace ZombieDeathQuota
{
    /// <summary>
    /// Owns every zombie (robot) in the level: puts them in the world, updates and draws them, and checks the players'
    /// bullets, flames, explosions, grenades and fists against them. The zombies themselves do the work (MonsterZombie).
    /// </summary>
    public static class MonsterManager
    {
        /// <summary>
        /// The most zombies in a level at once (the players walk through all 300 for their collision response)
        /// </summary>
        const int MaxNumberZombies = 300;

        public static MonsterZombie[] zombies;

        /// <summary>
        /// Cheat: the zombies' punches do the players no damage
        /// </summary>
        public static bool HACK_TakeNoDamage = false;

        static MonsterManager()
        {
            zombies = new MonsterZombie[MaxNumberZombies];

            for (int i = 0; i < MaxNumberZombies; i++)
            {
                zombies[i] = new MonsterZombie();
            }
        }

        /// <summary>
        /// Nothing of its own to load: the zombie model is World.monsterRenderer's. Starts with no zombie in the world.
        /// </summary>
        public static void InitialiseLoadContent(GraphicsDevice graphicsDev, ContentManager content)
        {
            ClearZombies_AlsoReturnEmittersFromZombies();
        }

        #region Adding and clearing

        /// <summary>
        /// Puts a zombie in the first free place, facing a random way. Does nothing when all the zombies are in use.
        /// </summary>
        public static void AddZombieToWorld(CanvasInt3 pos, ZombieStates state, ZombieTypes zombie_type)
        {
            AddZombieToWorld(pos, state, zombie_type, GenerateRandom.AngleRadians());
        }

        /// <summary>
        /// Puts a zombie in the first free place, facing direction_facing (radians). Does nothing when all the zombies are in use.
        /// </summary>
        public static void AddZombieToWorld(CanvasInt3 pos, ZombieStates state, ZombieTypes zombie_type, float direction_facing)
        {
            for (int i = 0; i < MaxNumberZombies; i++)
            {
                if (zombies[i].IsActive == false)
                {
                    zombies[i].Clear();//the place may still hold a zombie that blew itself up
                    zombies[i].AddToWorld(zombie_type, state, pos, direction_facing);
                    return;
                }
            }
        }

        public static void ClearZombies_AlsoReturnEmittersFromZombies()
        {
            for (int i = 0; i < MaxNumberZombies; i++)
            {
                zombies[i].ReturnAllParticles();
                zombies[i].Clear();
            }
        }

        #endregion

        #region Update

        public static void UpdateMonsters()
        {
            for (int i = 0; i < MaxNumberZombies; i++)
            {
                MonsterZombie zombie = zombies[i];

                if (zombie.IsActive == false)
                    continue;

                zombie.Update();

                if (zombie.IsActive == false)
                {
                    //it has just left the world (blown itself up), its emitters go back to the dispenser
                    zombie.ReturnAllParticles();
                }
            }
        }

        /// <summary>
        /// Online: the zombies run as usual, but their punches do the players no damage
        /// </summary>
        public static void UpdateMonsters_HackNoDamageTaken()
        {
            bool take_no_damage_before = HACK_TakeNoDamage;

            HACK_TakeNoDamage = true;

            UpdateMonsters();

            HACK_TakeNoDamage = take_no_damage_before;
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws every zombie in the world (the dead ones lie where they fell) for the current view
        /// </summary>
        public static void DrawMonsters()
        {
            MonsterRenderer monsterRenderer = World.monsterRenderer;

            monsterRenderer.ClearZombieDrawList();

            for (int i = 0; i < MaxNumberZombies; i++)
            {
                MonsterZombie zombie = zombies[i];

                if (zombie.IsActive == false)
                    continue;

                monsterRenderer.AddZombieDrawList(zombie.GetWorldMatrix(), zombie.GetBrightness(), zombie.GetAnimFrame(), zombie.GetRobotEyeBrightness());
            }

            monsterRenderer.DrawZombies();
        }

        public static void DrawMonsterParticles()
        {
            for (int i = 0; i < MaxNumberZombies; i++)
            {
                if (zombies[i].IsActive == false)
                    continue;

                zombies[i].DrawParticles();
            }
        }

        #endregion

        #region Hit checks
        //the dead are left out of every check: a hit would kill them a second time

        public static void CheckCombatMoveHits_TwoPlayerVersion(ActiveAmmo activeAmmo, ActiveAmmo activeAmmo_P2)
        {
            if (activeAmmo.IsDelaPunchingOrPushing == false &&
                activeAmmo_P2.IsDelaPunchingOrPushing == false)
            {
                return;
            }

            CheckCombatMoveHits(activeAmmo);
            CheckCombatMoveHits(activeAmmo_P2);
        }

        private static void CheckCombatMoveHits(ActiveAmmo activeAmmo)
        {
            if (activeAmmo.IsDelaPunchingOrPushing == false)
                return;

            bool is_player1 = activeAmmo.playerOwner == SplitscreenPlayer.One_LHS_Della;

            bool grenade_punch_has_hit = false;
            bool normal_punch_has_hit = false;
            bool push_has_hit = false;

            MonsterZombie grenade_punched_zombie = null;

            for (int i = 0; i < MaxNumberZombies; i++)
            {
                MonsterZombie zombie = zombies[i];

                if (zombie.IsActive == false || zombie.AI_IsDead() == true)
                    continue;

                bool within_reach = is_player1 ?
                    zombie.DistanceToDelaLessThanAmountHandToHandCombat() :
                    zombie.DistanceToPlayerTwo_LessThanAmountHandToHandCombat();

                if (within_reach == false)
                    continue;

                bool grenade_punch_had_hit = grenade_punch_has_hit;

                zombie.CheckDelaHandToHandCombatCollision(activeAmmo, ref grenade_punch_has_hit, ref normal_punch_has_hit, ref push_has_hit);

                if (grenade_punch_has_hit == true && grenade_punch_had_hit == false)
                    grenade_punched_zombie = zombie;
            }

            if (normal_punch_has_hit == true)
            {
                AudioManager.PlaySound(SoundNames.PunchHit);
                RumbleManager.AddRumbleForce(RumblerType.ShotgunShot);
            }

            if (push_has_hit == true)
            {
                AudioManager.PlaySound(SoundNames.PushHit);
            }

            if (grenade_punched_zombie != null)
            {
                GrenadePunchHasHit(activeAmmo, grenade_punched_zombie);
            }
        }

        /// <summary>
        /// The grenade in the fist is used up: it goes off against the first zombie it hit
        /// </summary>
        private static void GrenadePunchHasHit(ActiveAmmo activeAmmo, MonsterZombie zombie)
        {
            Dela puncher = World.GetWorldPlayer(activeAmmo.playerOwner);

            AudioManager.PlaySound(SoundNames.DelaGrenadePunch);
            RumbleManager.AddRumbleForce(RumblerType.ShotgunShot);

            puncher.healthWeaponsAndItems.GrenadePunchHasHit();

            Vector3 chest = new Vector3(zombie.position.X, zombie.position.Y + 0.9f, zombie.position.Z);
            puncher.AddParticle_GrenadePunchBloodSplash(chest, 1f, 5);

            if (activeAmmo.grenadesAndExplosions.ThrowGrenade(chest, Vector3.Zero) == true)
            {
                activeAmmo.grenadesAndExplosions.CheckForCollisionWithBoxAndExplodeGrenades(zombie.CD_GetBodyBoundingBoxForGrenadeCheckOnly());
            }
        }

        public static void CheckAmmoHits_TwoPlayerVersion(ActiveAmmo activeAmmo, ActiveAmmo activeAmmo_P2)
        {
            CheckAmmoHits(activeAmmo);
            CheckAmmoHits(activeAmmo_P2);
        }

        /// <summary>
        /// Bullets (which go through every zombie in their range), flames and this frame's explosions; then the owner's accuracy
        /// </summary>
        private static void CheckAmmoHits(ActiveAmmo activeAmmo)
        {
            if (activeAmmo.IsAnyAmmoOrExplosivesInUse == false)
                return;

            bool is_bullet_active = activeAmmo.IsAnyBulletActive;
            bool is_flame_thrower_active = activeAmmo.IsFlameThrowerActive;
            bool is_explosion_active = activeAmmo.IsExplosionActive;

            bool any_bullet_hit = false;
            bool any_explosion_hit = false;

            for (int i = 0; i < MaxNumberZombies; i++)
            {
                MonsterZombie zombie = zombies[i];

                if (zombie.IsActive == false || zombie.AI_IsDead() == true)
                    continue;

                if (is_bullet_active == true)
                {
                    if (zombie.CheckAmmoCollision(activeAmmo) == true)
                    {
                        activeAmmo.SetFlag_ActiveBulletHasHitAMonster();
                        any_bullet_hit = true;
                    }
                }

                if (is_flame_thrower_active == true)
                {
                    zombie.CheckFlameCollision(activeAmmo);
                }

                if (is_explosion_active == true)
                {
                    if (zombie.CheckExplosionCollision(activeAmmo) == true)
                    {
                        any_explosion_hit = true;
                    }
                }
            }

            Dela owner = World.GetWorldPlayer(activeAmmo.playerOwner);

            if (is_bullet_active == true)
            {
                owner.healthWeaponsAndItems.Stats_FiredShotAccurate(any_bullet_hit);
            }

            if (is_explosion_active == true)
            {
                owner.healthWeaponsAndItems.Stats_FiredShotAccurate(any_explosion_hit);
            }
        }

        /// <summary>
        /// Grenades in flight go off when they hit a zombie near their thrower
        /// </summary>
        public static void CheckGrenadeHits_TwoPlayerVersion(ActiveAmmo activeAmmo, ActiveAmmo activeAmmo_P2)
        {
            bool any_grenades = activeAmmo.grenadesAndExplosions.AreAnyGrenadesActive();
            bool any_grenades_P2 = activeAmmo_P2.grenadesAndExplosions.AreAnyGrenadesActive();

            if (any_grenades == false && any_grenades_P2 == false)
                return;

            for (int i = 0; i < MaxNumberZombies; i++)
            {
                MonsterZombie zombie = zombies[i];

                if (zombie.IsActive == false || zombie.AI_IsDead() == true)
                    continue;

                BoundingBox boundingBox_body = zombie.CD_GetBodyBoundingBoxForGrenadeCheckOnly();

                if (any_grenades == true && zombie.DistanceToDelaLessThanAmountForGrenade() == true)
                {
                    activeAmmo.grenadesAndExplosions.CheckForCollisionWithBoxAndExplodeGrenades(boundingBox_body);
                }

                if (any_grenades_P2 == true && zombie.DistanceToPlayerTwo_LessThanAmountForGrenade() == true)
                {
                    activeAmmo_P2.grenadesAndExplosions.CheckForCollisionWithBoxAndExplodeGrenades(boundingBox_body);
                }
            }
        }

        #endregion
    }
}

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using LanmeLin;

namespace ZombieDeathQuota
{
    /// <summary>
    /// This structure stores everything to do with active ammo during gameplay
    /// </summary>
    public class ActiveAmmo
    {
        public SplitscreenPlayer playerOwner = SplitscreenPlayer.One_LHS_Della;

        // These are set when a shot is initialised, but if we are not firing anything painful (e.g. flame thrower is on)
        // this can be 0 for most or all of the time.
        private bool isAnyBulletInUse = false;
        public ActiveAmmoName ammoType = ActiveAmmoName.NotSet;
        public Microsoft.Xna.Framework.Ray bulletFlightPath;
        public float bulletRange = 0.0f;

        /// <summary>
        /// The max range of this bullet before it starts to lose damage - this can't change part way through the bullet's lifetime
        /// </summary>
        public float bulletsMaximumRange = 0.0f;


        /// <summary>
        /// Set to true when the active bullet has hit a monster this frame - the world impact effects are then skipped
        /// </summary>
        private bool activeBulletHasHitAMonsterThisFrame = false;


        /// <summary>
        /// Details of our interaction with the world collisions (we cast a ray to work out what will hit in the world and we use this to get the mud et al
        /// details)
        /// </summary>
        private CDSnappingCollision cdsnapCollisionWithWorld;


        /// <summary>
        /// Counts down the frames the flame music keeps playing after a zombie was last flamed; the music volume fades out with it
        /// </summary>
        private int flamingZombieMusicCounter = 0;


        /// <summary>
        /// Number of frames the flame music has been playing for, used to award the flame badges
        /// </summary>
        private int numFramesBeenPlayingFlameMusic = 0;

        public bool IsAnyAmmoOrExplosivesInUse
        {
            get
            {
                return ( isAnyBulletInUse || grenadesAndExplosions.IsExplosionActive() || flameThrowerFlames.IsAnyFlameActive() );
            }
        }


        public bool IsAnyBulletActive
        {
            get { return ( isAnyBulletInUse ); }
        }


        public bool IsExplosionActive
        {
            get { return ( grenadesAndExplosions.IsExplosionActive() ); }
        }


        public bool IsFlameThrowerActive
        {
            get { return ( flameThrowerFlames.IsAnyFlameActive() ); }
        }


        public bool IsDelaPunchingOrPushing
        {
            get { return ( combatMoves.IsAnyHitFrameActive() ); }
        }


        public ActiveAmmoFlames flameThrowerFlames;
        public ActiveAmmoGrenades grenadesAndExplosions;
        public ActiveAmmoCombatMoves combatMoves;


        /// <summary>
        /// Constructor to set the owner of all the ammunition...
        /// </summary>
        /// <param name="owner"></param>
        public ActiveAmmo(SplitscreenPlayer owner)
        {
            playerOwner = owner;

            flameThrowerFlames = new ActiveAmmoFlames();
            grenadesAndExplosions = new ActiveAmmoGrenades();
            combatMoves = new ActiveAmmoCombatMoves();

            ClearAll();
        }


        /// <summary>
        /// Resets all the active ammo, mostly called when the level gets restarted or re-initialised
        /// </summary>
        public void ClearAll()
        {
            isAnyBulletInUse = false;
            ammoType = ActiveAmmoName.NotSet;
            bulletFlightPath = new Microsoft.Xna.Framework.Ray();
            bulletRange = 0;
            bulletsMaximumRange = 0;
            activeBulletHasHitAMonsterThisFrame = false;
            cdsnapCollisionWithWorld = new CDSnappingCollision();
            flamingZombieMusicCounter = 0;
            numFramesBeenPlayingFlameMusic = 0;

            flameThrowerFlames.ResetAll();
            grenadesAndExplosions.ResetAll();
            combatMoves.ResetAll();
        }


        /// <summary>
        /// Resets 'active ammo' when a 'cool down' has been reached, i.e. bullets and non looping flames or explosions removed, but looped flames are left active
        /// </summary>
        public void ResetActiveAmmoForThisFrame()
        {
            isAnyBulletInUse = false;
            ammoType = ActiveAmmoName.NotSet;
            bulletFlightPath = new Microsoft.Xna.Framework.Ray();
            bulletRange = 0;
            bulletsMaximumRange = 0;
            activeBulletHasHitAMonsterThisFrame = false;
            cdsnapCollisionWithWorld = new CDSnappingCollision();

            grenadesAndExplosions.ResetExplosionStateForThisFrame();
            combatMoves.ResetCombatMovesForThisFrame();
        }


        /// <summary>
        /// Throws a grenade along the ray, with the direction nudged slightly upwards
        /// </summary>
        /// <param name="ray"></param>
        public bool ThrowGrenade( Ray ray )
        {
            Vector3 newDir = ray.Direction;
            newDir.Y += 0.08f;
            GeneralMathsHelpers.SafeNormalize( ref newDir );
            ray.Direction = newDir;

            return grenadesAndExplosions.ThrowGrenade( ray.Position, ray.Direction );
        }


        /// <summary>
        /// Fires the flame thrower: plays its sound, adds a new flame along the ray and adds the flame thrower particles to the player
        /// </summary>
        /// <param name="player_name"></param>
        /// <param name="ray"></param>
        public void FireFlameThrower( Dela player_name, Ray ray )
        {
            AudioManager.PlaySound( SoundNames.FlameThrower );

            flameThrowerFlames.AddFlame( ray.Position, ray.Direction );
            player_name.AddParticle_FlameThrower();
        }


        /// <summary>
        /// Used to manage shooting a ray in the world in a direction...
        /// </summary>
        /// <param name="player_name"></param>
        /// <param name="ammo_type"></param>
        /// <param name="pos"></param>
        /// <param name="dir"></param>
        public void FireShot( Dela player_name, ActiveAmmoName ammo_type, Vector3 pos, Vector3 dir )
        {
            GeneralMathsHelpers.SafeNormalize( ref dir );
            FireShot( player_name, ammo_type, new Microsoft.Xna.Framework.Ray( pos, dir ) );
        }


        /// <summary>
        /// Used to manage shooting a ray in the world in a direction...
        /// </summary>
        /// <param name="player_name"></param>
        /// <param name="ammo_type"></param>
        /// <param name="ray"></param>
        public void FireShot( Dela player_name, ActiveAmmoName ammo_type, Ray ray )
        {
            isAnyBulletInUse = true;
            ammoType = ammo_type;
            bulletFlightPath = ray;

            switch ( ammo_type )
            {
                case ActiveAmmoName.Bullet9MM:
                    bulletRange = 50.0f;                                  // max range of bullet is adjusted with the world collision
                    bulletsMaximumRange = 50.0f;                          // max range of bullet is used with clamping bullets to their max range
                    AudioManager.PlaySound( SoundNames.PistolShot );
                    RumbleManager.AddRumbleForce_Weapon( RumblerType.PistolShot );
                    player_name.AddParticle_MuzzleFlashPistol( default( Vector3 ), GenerateRandom.Float( 0.4f, 0.7f ) * 0.3788f * 0.7f );

                    break;
                case ActiveAmmoName.MachineGunBullet:
                    bulletRange = 50.0f;                                  // max range of bullet is adjusted with the world collision
                    bulletsMaximumRange = 50.0f;                          // max range of bullet is used with clamping bullets to their max range
                    AudioManager.PlaySound( SoundNames.MachineGunShot );
                    RumbleManager.AddRumbleForce_Weapon( RumblerType.MachineGunShot );
                    player_name.AddParticle_MuzzleFlashPistol( default( Vector3 ), GenerateRandom.Float( 0.4f, 0.7f ) * 0.3788f );

                    break;
                case ActiveAmmoName.RifleRound:
                    bulletRange = 150.0f;                                  // max range of bullet is adjusted with the world collision
                    bulletsMaximumRange = 150.0f;                          // max range of bullet is used with clamping bullets to their max range
                    AudioManager.PlaySound( SoundNames.RifleShot );
                    RumbleManager.AddRumbleForce_Weapon( RumblerType.RifleShot );
                    if ( player_name.healthWeaponsAndItems.SniperModeShouldWeShowGun() ) {
                        player_name.AddParticle_MuzzleFlashPistol( default( Vector3 ), GenerateRandom.Float( 0.4f, 0.7f ) * 0.3788f * 2.0f );
                    }

                    break;
                case ActiveAmmoName.ShotgunRound:
                    bulletRange = 40.0f;                                  // max range of bullet is adjusted with the world collision
                    bulletsMaximumRange = 40.0f;                          // max range of bullet is used with clamping bullets to their max range
                    AudioManager.PlaySound( SoundNames.ShotgunShot );
                    RumbleManager.AddRumbleForce_Weapon( RumblerType.ShotgunShot );
                    player_name.AddParticle_MuzzleFlashPistol( default( Vector3 ), GenerateRandom.Float( 0.4f, 0.7f ) * 0.3788f * 3.3f );

                    break;
                case ActiveAmmoName.BulletMagnumBullet:
                    break;
                default:
                    break;
            }

            FindCollisionWithWorldAmmendRange();
        }


        /// <summary>
        /// A bullet must have a range (a distance at which to hit things such as incredible hulking zombies, so this is it)
        /// 
        /// If we hit the world though, we don't want the bullet to be sent by the cube-slider to the edge of another wall,
        /// this is used to adjust the bullet so it terminates a the point of hitting the wall in the range which it shoots the bullet
        /// </summary>
        private void FindCollisionWithWorldAmmendRange()
        {
            // Find out if there is a collision between the ray and the world at its set range, if there is make the range of the bullet terminate at the point
            // of intersection between the ray and the world
            cdsnapCollisionWithWorld = World.Cubes.CD_CastRay( ref bulletFlightPath, 0.1f, bulletRange );

            if ( cdsnapCollisionWithWorld.haveValidSelectedCube )
            {
                bulletRange = ( cdsnapCollisionWithWorld.collisionPoint - bulletFlightPath.Position ).Length();
            }
        }


        /// <summary>
        /// Called to handle the bullet hitting the world (a cube, or else the floor) when it has not hit a monster this frame
        /// 
        /// If a collision has happened we then handle what we do in accordance with what bullet type it was from the ray
        /// </summary>
        public void ProcessCollisionWithWorld()
        {
            CDSnappingCollision cc = cdsnapCollisionWithWorld;

            if ( cc.haveValidSelectedCube )
            {
                // Only add dust particles for bullets not for flames

                if ( !activeBulletHasHitAMonsterThisFrame )
                {
                    //Get the bounding box of the cube
                    Microsoft.Xna.Framework.BoundingBox cubeBox = cc.selectedCube.GetBoundingBox();

                    //Check if the ray intersects with bounding box using nullable float
                    float? collisionDistance = bulletFlightPath.Intersects( cubeBox );

                    //If collision distance value returned is not null and the distance is less than the max bullet range
                    if ( collisionDistance.HasValue && collisionDistance.Value < bulletsMaximumRange && ammoType != ActiveAmmoName.FlameThrower )
                    {
                        //Find exact collision position
                        Vector3 collisionPosition = bulletFlightPath.Position + ( bulletFlightPath.Direction * collisionDistance.Value );

                        //Find the type of cube - so we know the colour of the 'spark/impact' hit onto it
                        ZombieLevelBlockTypeLookup cubeType = World.Cubes.GetCubeType( cc.selectedCube );
                        Color particleColour = MiscHelpers.GetCubeColour( cubeType );

                        //Play the ricochet sound at the impact point
                        AudioManager.PlaySound3D( SoundNames.Ricochet, collisionPosition );
                        World.delaPlayer1.AddParticle_RicochetMud( collisionPosition, particleColour );
                    }

                    if ( cc.haveValidSelectedNeighbourToAdd == CD_CubeFace.PositiveY )
                    {
                        return;
                    }
                }
            }
            else
            {
                // No wall, test bullet against top of scene floor
                if ( !activeBulletHasHitAMonsterThisFrame )
                {
                    const float cFloorHeight = -0.25f;
                    Microsoft.Xna.Framework.Plane floorPlane = new Microsoft.Xna.Framework.Plane( 0, 1, 0, cFloorHeight );

                    //Check if the ray intersects with the floor plane using nullable float
                    float? collisionDistance = bulletFlightPath.Intersects( floorPlane );

                    //If collision distance value returned is not null and the distance is less than the max bullet range
                    if ( collisionDistance.HasValue && collisionDistance.Value < bulletsMaximumRange && ammoType != ActiveAmmoName.FlameThrower )
                    {
                        //Find exact collision position
                        Vector3 collisionPosition = bulletFlightPath.Position + ( bulletFlightPath.Direction * collisionDistance.Value );
                        Color particleColour = Color.LightSteelBlue;
                        particleColour = new Color( Vector3.Lerp( particleColour.ToVector3(), Color.SkyBlue.ToVector3(), GenerateRandom.Float() ) );
                        World.delaPlayer1.AddParticle_RicochetMud( collisionPosition, particleColour );
                    }
                }
            }
        }


        /// <summary>
        /// Returns the amount of damage caused to any monsters / zombies from hitting a colliding sphere for a ray of a bullet's type
        /// </summary>
        /// <param name="ammo_type"></param>
        /// <returns></returns>
        public static int AmmoDamageLookup( ActiveAmmoName ammo_type, bool is_headshot )
        {
            switch ( ammo_type )
            {
                case ActiveAmmoName.Bullet9MM:
                    if ( is_headshot == false )
                    {
                        return 34;
                    }
                    else
                    {
                        return 51;
                    }
                case ActiveAmmoName.RifleRound:
                    if ( is_headshot == false )
                    {
                        return 70;
                    }
                    else
                    {
                        return 101;
                    }
                case ActiveAmmoName.ShotgunRound:
                    if ( is_headshot == false )
                    {
                        return 101;
                    }
                    else
                    {
                        return 201;
                    }
                case ActiveAmmoName.MachineGunBullet:
                    if ( is_headshot == false )
                    {
                        return 26;
                    }
                    else
                    {
                        return 34;
                    }
                case ActiveAmmoName.FlameThrower:
                    return 10;
                default:
                    if ( is_headshot == false )
                    {
                        return 34;
                    }
                    else
                    {
                        return 101;
                    }
            }
        }


        /// <summary>
        /// Returns the amount of damage caused to any monsters / zombies by a combat move
        /// </summary>
        /// <param name="combat_move"></param>
        /// <returns></returns>
        public static int CombatMovesDamageLookup( CombatMoveNames combat_move )
        {
            switch ( combat_move )
            {
                case CombatMoveNames.Push:
                    return ( 6 );
                case CombatMoveNames.Punch:
                    return ( 34 );
                case CombatMoveNames.GrenadePunch:
                    return ( 0 );
                default:
                    return ( 26 );
            }
        }


        /// <summary>
        /// Manages updating of the flames, grenades and combat moves, and fades out the flame music, awarding the flame badges
        /// when it has been playing long enough
        /// </summary>
        public void UpdateFlamesGrenadesAndExplosions()
        {
            flameThrowerFlames.UpdateFlames( playerOwner );
            grenadesAndExplosions.UpdateGrenades();
            combatMoves.Update();

            if ( flamingZombieMusicCounter > 0 )
            {
                numFramesBeenPlayingFlameMusic++;

                flamingZombieMusicCounter--;

                int num = Math.Min( flamingZombieMusicCounter, 120 );
                float vol = num / 120.0f;
                vol *= 50.0f;

                AudioManager.SetFlameMusicVolume( vol );

                if ( flamingZombieMusicCounter == 0 )
                {
                    AudioManager.StopMusic( MusicNames.FlameThrower );
                    numFramesBeenPlayingFlameMusic = 0;
                }

                if ( numFramesBeenPlayingFlameMusic == 60 * 12 + 30 )
                    PlayerBadgesLevelsScoringAndSettings.AwardBadge_BadgeName( BadgeName.FlameZombie_10Secs );

                if ( numFramesBeenPlayingFlameMusic == 60 * 22 + 30 )
                    PlayerBadgesLevelsScoringAndSettings.AwardBadge_BadgeName( BadgeName.FlameZombie_20Secs );
            }

        }


        public void SetFlameMusicCounter_ZombieStillFlaming()
        {
        }


        public void SetFlameMusicCounter_ZombieBeingFlamed()
        {
            flamingZombieMusicCounter = 180;
        }


        public void SetFlameMusic_StartFlameMusic()
        {
            if ( flamingZombieMusicCounter <= 0 )
            {
                AudioManager.PlayMusic( MusicNames.FlameThrower );
            }
        }


        internal void SetOverridePointLightSettings( ref float point_light_on, ref Vector3 point_light_pos, ref Vector3 colour_explosion )
        {
            // Explosion light is the highest priority
            if ( grenadesAndExplosions.IsExplosionFlashActive() )
            {
                point_light_on = 2;
                point_light_pos = grenadesAndExplosions.explosionFlashPosition;
                colour_explosion = Color.LightYellow.ToVector3();
            }

            World.droneManager.SetOverridePointLightSettings( ref point_light_on, ref point_light_pos, ref colour_explosion );
        }


        internal void SetFlag_ActiveBulletHasHitAMonster()
        {
            activeBulletHasHitAMonsterThisFrame = true;
        }
    }
}

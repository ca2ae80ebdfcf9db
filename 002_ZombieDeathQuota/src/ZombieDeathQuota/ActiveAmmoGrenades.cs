using Microsoft.Xna.Framework;
using LanmeLin;

namespace ZombieDeathQuota
{
    /// <summary>
    /// This structure stores one player's thrown grenades and their explosions, and nothing else
    /// </summary>
    public class ActiveAmmoGrenades
    {
        /// <summary>
        /// The maximum number of grenades in flight at any one time; no more can be thrown until one has exploded
        /// </summary>
        const int MaxNumGrenades = 10;


        /// <summary>
        /// The number of frames the flash of an explosion lights the scene for
        /// </summary>
        const int ExplosionFlashNumFrames = 5;


        /// <summary>
        /// The size of the explosion particles
        /// </summary>
        const float ExplosionParticleScale = 1.5f;


        /// <summary>
        /// Contains the grenades designated for this player, each either in flight or free to throw
        /// </summary>
        private AmmoGrenade[] activeGrenades;


        /// <summary>
        /// Set for the grenades that went off in this frame's update; these are the explosions that hit things this frame
        /// </summary>
        private bool[] grenadeExplodedThisFrame;


        /// <summary>
        /// Is any grenade exploding this frame
        /// </summary>
        private bool isExplosionActive;


        /// <summary>
        /// Counts down the frames the flash of the last explosion is still lighting the scene for
        /// </summary>
        private int explosionFlashCounter;


        /// <summary>
        /// Where the flash of the last explosion is (the point light is put here)
        /// </summary>
        public Vector3 explosionFlashPosition;


        /// <summary>
        /// Constructor creates all the grenades and resets them
        /// </summary>
        public ActiveAmmoGrenades()
        {
            activeGrenades = new AmmoGrenade[MaxNumGrenades];
            grenadeExplodedThisFrame = new bool[MaxNumGrenades];

            for ( int a = 0; a < MaxNumGrenades; ++a )
            {
                activeGrenades[a] = new AmmoGrenade();
            }

            ResetAll();
        }


        /// <summary>
        /// Removes every grenade and explosion, for a new level or a restart
        /// </summary>
        public void ResetAll()
        {
            for ( int a = 0; a < MaxNumGrenades; ++a )
            {
                activeGrenades[a].Clear();
            }

            ResetExplosionStateForThisFrame();

            explosionFlashCounter = 0;
            explosionFlashPosition = new Vector3();
        }


        /// <summary>
        /// Called at the start of every frame: last frame's explosions have done their damage
        /// </summary>
        public void ResetExplosionStateForThisFrame()
        {
            isExplosionActive = false;

            for ( int a = 0; a < MaxNumGrenades; ++a )
            {
                grenadeExplodedThisFrame[a] = false;
            }
        }


        /// <summary>
        /// Throws a grenade from pos; direction is its velocity per frame. Returns false if all the grenades are already in flight.
        /// The thrower plays its own sound (the grenade launcher fires with the shotgun's).
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public bool ThrowGrenade( Vector3 pos, Vector3 direction )
        {
            for ( int a = 0; a < MaxNumGrenades; ++a )
            {
                if ( activeGrenades[a].grenadeActive == false )
                {
                    activeGrenades[a].InitialiseAcitveGrenade( pos, direction );

                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Moves the grenades along with the AmmoGrenade Update routine; the ones that go off this frame explode
        /// </summary>
        public void UpdateGrenades()
        {
            if ( explosionFlashCounter > 0 )
            {
                explosionFlashCounter--;
            }

            for ( int a = 0; a < MaxNumGrenades; ++a )
            {
                AmmoGrenade grenade = activeGrenades[a];

                if ( grenade.grenadeActive == false )
                {
                    continue;
                }

                grenade.grenadePositionLastFrame = grenade.grenadePosition;

                grenade.Update();

                if ( grenade.grenadeActive && grenade.IsExploding() )
                {
                    ExplodeGrenade( a );
                }
            }
        }


        /// <summary>
        /// Sets off the grenade: it hits things this frame, and gets its sound, particles and flash
        /// </summary>
        /// <param name="index"></param>
        private void ExplodeGrenade( int index )
        {
            Vector3 pos = activeGrenades[index].grenadePosition;

            grenadeExplodedThisFrame[index] = true;
            isExplosionActive = true;

            explosionFlashCounter = ExplosionFlashNumFrames;
            explosionFlashPosition = pos;

            AudioManager.PlaySound3D( SoundNames.GrenadeExplosion, pos );
            World.delaPlayer1.AddParticle_ExplosionGrenade( pos, ExplosionParticleScale );
        }


        /// <summary>
        /// Draws the grenades in flight (each view sees all of them)
        /// </summary>
        /// <param name="player_view"></param>
        public void DrawGrenades( SplitscreenPlayer player_view )
        {
            for ( int a = 0; a < MaxNumGrenades; ++a )
            {
                if ( activeGrenades[a].grenadeActive && activeGrenades[a].IsExploding() == false )
                {
                    activeGrenades[a].Draw();
                }
            }
        }


        /// <summary>
        /// Is any grenade in flight (or exploding)
        /// </summary>
        /// <returns></returns>
        public bool AreAnyGrenadesActive()
        {
            for ( int a = 0; a < MaxNumGrenades; ++a )
            {
                if ( activeGrenades[a].grenadeActive )
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Is any grenade exploding this frame
        /// </summary>
        /// <returns></returns>
        public bool IsExplosionActive()
        {
            return isExplosionActive;
        }


        /// <summary>
        /// Is the flash of an explosion still lighting the scene
        /// </summary>
        /// <returns></returns>
        public bool IsExplosionFlashActive()
        {
            return ( explosionFlashCounter > 0 );
        }


        /// <summary>
        /// Sets off any grenade in flight that has passed through the box since last frame (e.g. hit a zombie); it explodes
        /// on the next update
        /// </summary>
        /// <param name="box"></param>
        public void CheckForCollisionWithBoxAndExplodeGrenades( BoundingBox box )
        {
            for ( int a = 0; a < MaxNumGrenades; ++a )
            {
                AmmoGrenade grenade = activeGrenades[a];

                if ( grenade.grenadeActive == false || grenade.IsExploding() )
                {
                    continue;
                }

                if ( box.Contains( grenade.grenadePosition ) != ContainmentType.Disjoint )
                {
                    grenade.ExplodeGrenadeHack();
                    continue;
                }

                // the grenade moves up to a unit a frame, so it can pass through a zombie between two frames
                Vector3 travelled = grenade.grenadePosition - grenade.grenadePositionLastFrame;
                float travelled_length = travelled.Length();

                if ( travelled_length > 0.001f )
                {
                    Ray flight_path = new Ray( grenade.grenadePositionLastFrame, travelled / travelled_length );
                    float? hit_distance = flight_path.Intersects( box );

                    if ( hit_distance.HasValue && hit_distance.Value <= travelled_length )
                    {
                        grenade.ExplodeGrenadeHack();
                    }
                }
            }
        }


        /// <summary>
        /// Checks if a point is within the blast radius of a grenade exploding this frame. If so the blast's push
        /// (away from the explosion and upwards, so things tip over) is returned in blast_dir.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="blast_dir"></param>
        /// <returns></returns>
        internal bool IsExplosionAffecting( Vector3 point, ref Vector3 blast_dir )
        {
            if ( isExplosionActive == false )
            {
                return false;
            }

            for ( int a = 0; a < MaxNumGrenades; ++a )
            {
                if ( grenadeExplodedThisFrame[a] == false )
                {
                    continue;
                }

                AmmoGrenade grenade = activeGrenades[a];
                float blast_radius = grenade.GetGrenadeBlastRadius();

                Vector3 away_from_blast = point - grenade.grenadePosition;

                if ( away_from_blast.LengthSquared() < blast_radius * blast_radius )
                {
                    GeneralMathsHelpers.SafeNormalize( ref away_from_blast, Vector3.Up );
                    away_from_blast.Y = 0.45f;

                    blast_dir = away_from_blast;

                    return true;
                }
            }

            return false;
        }
    }
}

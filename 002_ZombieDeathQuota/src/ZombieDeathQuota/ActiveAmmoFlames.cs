using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using LanmeLin;

namespace ZombieDeathQuota
{
    /// <summary>
    /// This structure stores everything to do with the ammo used whilst flame thrower mode is activated and nothing else
    /// </summary>
    public class ActiveAmmoFlames
    {
        /// <summary>
        /// The maximum number of flames alive at any one time; the flames are reused in turn
        /// </summary>
        const int MaxNumFlames = 5;


        /// <summary>
        /// Contains flames designated for TYPE of flame throwing flames so there shouldn't be conflict with use of containers
        /// by anything other than flames
        /// </summary>
        private AmmoFlame[] activeFlames;


        /// <summary>
        /// In order to easily collide with flames, a bounding box is created for all active flames and stored by this structure
        /// </summary>
        private BoundingBox boundingBox;


        /// <summary>
        /// This is the index to the next free flame to initialise and set active for flame throwing mode
        /// </summary>
        int iNextFree;


        /// <summary>
        /// Number of active flames in play at any one time, up to MaxNumFlames.
        /// </summary>
        int numActiveFlames;


        /// <summary>
        /// Constructor creates all the flames and resets them
        /// </summary>
        public ActiveAmmoFlames()
        {
            activeFlames = new AmmoFlame[MaxNumFlames];

            for ( int a = 0; a < MaxNumFlames; ++a )
            {
                activeFlames[a] = new AmmoFlame();
            }

            ResetAll();
        }


        /// <summary>
        ///  Resets all flame ammo used for flame throwing in complete new play configurations where no ammo is allowed past
        ///  level screen pushes or pops etc
        /// </summary>
        public void ResetAll()
        {
            boundingBox = new BoundingBox();
            iNextFree = 0;
            numActiveFlames = 0;

            for ( int a = 0; a < MaxNumFlames; ++a )
            {
                activeFlames[a].Clear();
            }
        }


        /// <summary>
        /// Is any flame online and active
        /// </summary>
        /// <returns></returns>
        public bool IsAnyFlameActive()
        {
            return ( numActiveFlames > 0 );
        }


        /// <summary>
        /// Initialises the next free flame at the given position and direction
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="direction"></param>
        public void AddFlame( Vector3 pos, Vector3 direction )
        {
            activeFlames[iNextFree].InitialiseAcitveFlame( pos, direction );

            iNextFree++;

            if ( iNextFree >= MaxNumFlames )
            {
                iNextFree = 0;
            }
        }


        /// <summary>
        /// Moves flames along using the AmmoFlame Update routine and builds a bounding box around all active flames
        /// for easier collision detection
        /// </summary>
        /// <param name="player_character"></param>
        public void UpdateFlames( SplitscreenPlayer player_character )
        {
            numActiveFlames = 0;
            boundingBox = new BoundingBox();

            for ( int a = 0; a < MaxNumFlames; ++a )
            {
                if ( activeFlames[a].flameActive )
                {
                    activeFlames[a].Update( player_character );

                    ExpandBoundingBox( activeFlames[a].flamePosition, activeFlames[a].flameRadius );

                    numActiveFlames++;
                }
            }
        }


        /// <summary>
        /// Expand the bounding box in all directions if a new flame increases the range space
        /// </summary>
        /// <param name="flame_pos"></param>
        /// <param name="flame_rad"></param>
        private void ExpandBoundingBox( Vector3 flame_pos, float flame_rad )
        {
            boundingBox.Max.X = Math.Max( boundingBox.Max.X, flame_pos.X + flame_rad );
            boundingBox.Max.Y = Math.Max( boundingBox.Max.Y, flame_pos.Y + flame_rad );
            boundingBox.Max.Z = Math.Max( boundingBox.Max.Z, flame_pos.Z + flame_rad );

            boundingBox.Min.X = Math.Min( boundingBox.Min.X, flame_pos.X - flame_rad );
            boundingBox.Min.Y = Math.Min( boundingBox.Min.Y, flame_pos.Y - flame_rad );
            boundingBox.Min.Z = Math.Min( boundingBox.Min.Z, flame_pos.Z - flame_rad );
        }


        /// <summary>
        /// Checks if a point is within the bounding box of the flames and then within the radius (plus an allowance) of any active flame.
        /// If so the flame's direction is returned and the flame is flagged as having hit a zombie.
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        internal bool IsFlameAffecting( Vector3 point, ref Vector3 flame_dir )
        {
            float adder_for_radius_squared = 0.8f * 0.8f;

            if ( boundingBox.Contains( point ) != ContainmentType.Disjoint )
            {
                for ( int a = 0; a < MaxNumFlames; ++a )
                {
                    if ( activeFlames[a].flameActive )
                    {
                        float flrd = activeFlames[a].flameRadius * activeFlames[a].flameRadius + adder_for_radius_squared;

                        if ( Vector3.DistanceSquared( activeFlames[a].flamePosition, point ) < flrd )
                        {
                            flame_dir = activeFlames[a].flameDirection;
                            activeFlames[a].HaveHitZombie();

                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}

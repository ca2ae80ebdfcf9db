using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using LanmeLin;

namespace ZombieDeathQuota
{
    /// <summary>
    /// This structure is active during flame usage and managed how long a flame is allowed to 'live'
    /// </summary>
    public class AmmoFlame
    {
        /// <summary>
        /// Maximum age of the flame in frames before it dies
        /// </summary>
        const int MaxAge = 19;


        /// <summary>
        /// Flags we are an active flame if we have been initialised by InitialiseAcitveFlame
        /// </summary>
        public bool flameActive;


        /// <summary>
        /// How long in frames has this flame been alive for?
        /// </summary>
        public int flameAge;


        /// <summary>
        /// Flame flight data: flame position
        /// </summary>
        public Vector3 flamePosition;


        /// <summary>
        /// Flame flight data: flame direction
        /// </summary>
        public Vector3 flameDirection;


        /// <summary>
        /// size of flame at any time in its age
        /// </summary>
        public float flameRadius;

        /// <summary>
        /// If this flame has managed to hit a zombie this is set to true, this is used to measure the accuracy when the flame dies
        /// </summary>
        public bool hasHitZombieDuringLife;



        /// <summary>
        /// Constructor clears the flame - which is a way of making the flame inactive.
        /// </summary>
        public AmmoFlame()
        {
            Clear();
        }


        /// <summary>
        /// Removes a flame so it is 'inactive'
        /// </summary>
        public void Clear()
        {
            flameActive = false;
            flameAge = 0;
            flamePosition = new Vector3();
            flameDirection = new Vector3();
            flameRadius = 0.0f;
            hasHitZombieDuringLife = false;
        }


        /// <summary>
        /// Used to initialise an active flame...
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="direction"></param>
        public void InitialiseAcitveFlame( Vector3 pos, Vector3 direction )
        {
            flameActive = true;
            flameAge = 0;
            flamePosition = pos;
            flameDirection = direction;
            flameRadius = 0.0f;
            hasHitZombieDuringLife = false;
        }


        /// <summary>
        /// Deals with moving the flame along itself, setting the radius of the flame and the age of the flame, the 'timer' on the life of a flame
        /// </summary>
        /// <param name="player_character">SplitscreenPlayer player character who cast the flame</param>
        internal void Update( SplitscreenPlayer player_character )
        {
            float speedofFlameMovement = 0.64f;

            flamePosition += ( flameDirection * speedofFlameMovement );

            float ageOfFullRadius = 13.3f;

            flameRadius = GeneralMathsHelpers.MapTo( 0f, ageOfFullRadius, 0.6f, 3f, (float)flameAge ) / 2.0f;
            flameAge++;

            if ( flameAge > MaxAge )
            {
                flameActive = false;
                MeasureAccuracy( player_character );
            }
        }


        /// <summary>
        /// When the flame dies we record whether it hit a zombie in the player's accuracy stats
        /// </summary>
        private void MeasureAccuracy( SplitscreenPlayer player_character )
        {
            World.GetWorldPlayer( player_character ).healthWeaponsAndItems.Stats_FiredShotAccurate( hasHitZombieDuringLife );
        }


        /// <summary>
        /// Flags that this flame has hit a zombie
        /// </summary>
        internal void HaveHitZombie()
        {
            hasHitZombieDuringLife = true;
        }
    }
}

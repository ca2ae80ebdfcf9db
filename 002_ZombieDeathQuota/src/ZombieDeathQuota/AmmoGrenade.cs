/*
 * Simulates one thrown grenade as a per-frame projectile. InitialiseAcitveGrenade arms it with a
 * start position and a per-frame velocity. Update is then called once per frame: it ray-casts the
 * coming step against the cube world, moves the grenade, applies gravity and drag, and advances an
 * age counter. Hitting a cube or dropping below the water height fast-forwards the age, so the
 * explosion frame comes next. IsExploding reports that frame once, and the grenade deactivates one
 * frame later. Draw renders the grenade at its current position.
 */
using Microsoft.Xna.Framework;
using LanmeLin;

namespace ZombieDeathQuota
{
    public class AmmoGrenade
    {
        /// <summary>
        /// Frame count at which the grenade explodes; IsExploding tests for it exactly, and Update
        /// deactivates the grenade once the age passes it.
        /// </summary>
        const int MaxAge = 90;

        public bool grenadeActive;
        public int grenadeAge;
        public Vector3 grenadePosition;
        public Vector3 grenadePositionLastFrame;
        /// <summary>
        /// Velocity in world units per frame, not a unit vector; its length is both the step taken
        /// each frame and the length of the ray checked before that step.
        /// </summary>
        public Vector3 grenadeDirection;

        public AmmoGrenade()
        {
            Clear();
        }

        public void Clear()
        {
            grenadeActive = false;
            grenadeAge = 0;
            grenadePosition = new Vector3();
            grenadePositionLastFrame = new Vector3();
            grenadeDirection = new Vector3();
        }

        public void InitialiseAcitveGrenade(Vector3 pos, Vector3 direction)
        {
            grenadeActive = true;
            grenadeAge = 0;
            grenadePosition = pos;
            grenadePositionLastFrame = pos;
            float f = 0.83f;
            f = 1.0f;
            grenadeDirection = direction * f;
        }

        public float GetGrenadeBlastRadius()
        {
            return 6.0f;
        }

        /// <summary>
        /// Steps the grenade the same way as Update but with stronger gravity (0.015 per frame) and
        /// stronger drag (0.98 per frame).
        /// </summary>
        internal void Update_old()
        {
            Vector3 directionNormalised = grenadeDirection;
            float magDirecVec = grenadeDirection.Length();
            if (magDirecVec > 0.001f)
                directionNormalised /= magDirecVec;

            Ray rr = new Ray(grenadePosition, directionNormalised);
            CDSnappingCollision i = World.Cubes.CD_CastRay(ref rr, 0.0f, magDirecVec);

            grenadePosition += grenadeDirection;
            bool splash = grenadePosition.Y < 0.25f && grenadeAge > 1;
            if (splash == true)
            {
                World.delaPlayer1.AddParticle_WaterSplash(grenadePosition, 5.0f, 5);
            }

            if (i.haveValidSelectedCube == true || splash == true)
            {
                if (grenadeAge < MaxAge)
                {
                    grenadeAge = MaxAge - 1;
                }
            }



            //-----------------
            grenadeDirection.Y -= 0.015f;

            grenadeDirection *= 0.98f;

            grenadeAge++;
            if (grenadeAge > MaxAge)
            {
                grenadeActive = false;
            }
      

        }

        internal void Update()
        {
            // The ray starts at the position before the move and runs one step's length along the
            // velocity, so a cube the grenade would pass through this frame is found before it
            // moves.
            Vector3 directionNormalised = grenadeDirection;
            float magDirecVec = grenadeDirection.Length();
            // Normalising only above 0.001 avoids dividing by a near-zero length; a stalled
            // grenade casts a zero-length ray along its raw direction.
            if (magDirecVec > 0.001f)
                directionNormalised /= magDirecVec;

            Ray rr = new Ray(grenadePosition, directionNormalised);
            CDSnappingCollision i = World.Cubes.CD_CastRay(ref rr, 0.0f, magDirecVec);

            grenadePosition += grenadeDirection;
            // Water is treated as the plane Y = 0.25; the age > 1 guard stops a grenade launched
            // low from splashing on its first two frames.
            bool splash = grenadePosition.Y < 0.25f && grenadeAge > 1;
            if (splash == true)
            {
                World.delaPlayer1.AddParticle_WaterSplash(grenadePosition, 5.0f, 5);
            }

            // Impact sets the age to MaxAge - 1 so the increment below lands exactly on MaxAge
            // this frame; the < MaxAge check keeps an already exploded grenade from being rewound.
            // Example: a hit at age 20 sets 89, the increment gives 90 and IsExploding is true;
            // the next frame reaches 91 and the grenade turns inactive.
            if (i.haveValidSelectedCube == true || splash == true)
            {
                if (grenadeAge < MaxAge)
                {
                    grenadeAge = MaxAge - 1;
                }
            }



            //-----------------
            grenadeDirection.Y -= 0.009f;
            grenadeDirection *= 0.999f;
            //-----------------
            grenadeAge++;
            if (grenadeAge > MaxAge)
            {
                grenadeActive = false;
            }
        }

        /// <summary>
        /// True only on the single frame where the age equals MaxAge, so a caller polling after
        /// each Update sees the explosion once.
        /// </summary>
        public bool IsExploding()
        {
            return grenadeAge == MaxAge;
        }

        /// <summary>
        /// Uses the same fast-forward as an impact, so the grenade explodes on the next Update.
        /// </summary>
        public void ExplodeGrenadeHack()
        {
            if (grenadeAge < MaxAge)
            {
                grenadeAge = MaxAge - 1;
            }
        }

        public void Draw()
        {
            // The model is drawn slightly raised; lighting is sampled half a unit above the
            // grenade and used for both the ambient and the sun colour.
            Matrix m = Matrix.CreateTranslation(grenadePosition.X, grenadePosition.Y + 0.05f, grenadePosition.Z);

            float c = World.Cubes.GetAmbientLightTransferAmountFiltered(grenadePosition.X, grenadePosition.Y + 0.5f, grenadePosition.Z);

            Vector3 ambient = new Vector3(c);

            Vector3 sun = new Vector3(c);
            Renderer.DrawWeapon(WeaponNames.Grenade, ref m, ambient, sun);
        }
    }
}

/*
 * Spawns and steps a list of cube particles for one burst effect, such as fire, blood, water, mud,
 * muzzle flash, flamethrower or grenade. Each Update_ method belongs to one effect. It adds a
 * batch of particles only during the first few values of emitterLife, then updates every particle
 * and increments emitterLife. Each new particle records the tick of its birth and is set up by one
 * of its Init_ methods. BuildParticleVertices then passes the CubeEmitter to each particle so the
 * particle can write its own geometry.
 */
using Microsoft.Xna.Framework;
using LanmeLin;
using System;
using System.Collections.Generic;

namespace ZombieDeathQuota
{
    public class CubeEmitterSimulation
    {
        /// <summary>
        /// Ticks since the emitter started; each Update_ method reads it to decide whether to spawn
        /// and how many, then increments it.
        /// </summary>
        public int emitterLife;
        /// <summary>
        /// Every particle spawned so far; nothing in this class removes entries.
        /// </summary>
        public List<CubeEmitterSimulationParticle> particles;

        public CubeEmitterSimulation()
        {
            emitterLife = 0;
            particles = new List<CubeEmitterSimulationParticle>();
        }

        /// <summary>
        /// For the first 30 ticks the count follows a cosine over one full turn, 12 plus cos times
        /// 5 truncated. Tick 0 adds 17, tick 15 adds 7, and tick 7 (cos about 0.10) adds 12.
        /// </summary>
        public void Update_Fire()
        {
            if (emitterLife < 30)
            {
                float angRad = (float)(emitterLife % 30) / 30f * MathHelper.Pi * 2f;
                float angValue = (float)Math.Cos(angRad);
                // The cast truncates toward zero, so the extra count runs from -5 to 5 and the
                // loop adds between 7 and 17 particles.
                int numAdd = (int)(angValue * 5f);
                for (int i = 0; i < numAdd + 12; i++)
                {
                    this.AddRandomFireParticle(emitterLife);
                }
            }

            // Spawning comes before this update, so the newest particles are advanced once in the
            // same call that creates them.
            this.UpdateParticles();
            this.emitterLife++;
        }

        public void Update_Blood()
        {
            // Blood is a burst of 48 fast sparks over ticks 0 to 3, plus one slower particle on
            // each of ticks 0 to 6, for 55 in total.
            if (this.emitterLife < 4)
            {
                this.AddRandomBloodParticle_2(emitterLife);
                this.AddRandomBloodParticle_2(emitterLife);
                this.AddRandomBloodParticle_2(emitterLife);
                this.AddRandomBloodParticle_2(emitterLife);
                this.AddRandomBloodParticle_2(emitterLife);
                this.AddRandomBloodParticle_2(emitterLife);
                this.AddRandomBloodParticle_2(emitterLife);
                this.AddRandomBloodParticle_2(emitterLife);
                this.AddRandomBloodParticle_2(emitterLife);
                this.AddRandomBloodParticle_2(emitterLife);
                this.AddRandomBloodParticle_2(emitterLife);
                this.AddRandomBloodParticle_2(emitterLife);
            }
            if (this.emitterLife < 7)
            {
                this.AddRandomBloodParticle(emitterLife);
            }

            this.UpdateParticles();
            this.emitterLife++;
        }

        public void Update_WaterSplash()
        {
            if (emitterLife < 20)
            {
                float angRad = (float)(emitterLife % 30) / 30f * MathHelper.Pi * 2f;
                float angValue = (float)Math.Cos(angRad);
                // numAdd is this factor times 22, truncated toward zero, and spawning happens only
                // on ticks 0 to 19.
                float split = GeneralMathsHelpers.Clamp0To1(1f - GeneralMathsHelpers.MapTo(0, 30, 0.2f, 1f, emitterLife));
                int numAdd = (int)(split * 22f);
                for (int i = 0; i < numAdd; i++)
                {
                    this.AddRandomWaterParticle(emitterLife);
                }
            }

            this.UpdateParticles();
            this.emitterLife++;
        }

        public void Update_RicochetMud()
        {
            // Mud is a fixed 15 particles on each of ticks 0 to 3, 60 in total.
            if (emitterLife < 4)
            {
                int numAdd = 15;
                for (int i = 0; i < numAdd; i++)
                {
                    this.AddRandom_RicochetMudParticle(emitterLife);
                }
            }

            this.UpdateParticles();
            this.emitterLife++;
        }

        public void Update_MuzzleFlashPistol()
        {
            if (emitterLife < 3)
            {
                float angRad = (float)(emitterLife % 30) / 30f * MathHelper.Pi * 2f;
                float angValue = (float)Math.Cos(angRad);
                float split = GeneralMathsHelpers.Clamp0To1(1f - GeneralMathsHelpers.MapTo(0, 30, 0.2f, 1f, emitterLife));
                int numAdd = (int)(split * 22f);
                // The fixed 350 replaces the count computed above, giving 1050 particles over
                // ticks 0 to 2.
                numAdd = 350;
                for (int i = 0; i < numAdd; i++)
                {
                    this.AddRandom_MuzzleFlashPistolParticle(emitterLife);
                }
            }

            this.UpdateParticles();
            this.emitterLife++;
        }

        public void Update_FlameThrower()
        {
            // The count ramps in and out. Multipliers of 0.25, 0.5, 1, then 0.5 and 0.25 give 15,
            // 30, five ticks of 60, 30 and 15, so 390 particles over ticks 0 to 8.
            if (this.emitterLife < 9)
            {
                float numMulti = 1f;
                if (emitterLife == 0)
                {
                    numMulti = 0.25f;
                }
                else if (emitterLife == 1)
                {
                    numMulti = 0.5f;
                }
                else if (emitterLife == 7)
                {
                    numMulti = 0.5f;
                }
                else if (emitterLife == 8)
                {
                    numMulti = 0.25f;
                }
                float numToAdd = 60f;
                int numAdd = (int)(numToAdd * numMulti);
                for (int i = 0; i < numAdd; i++)
                {
                    this.AddRandom_FlameThrowerParticle(emitterLife);
                }
            }

            this.UpdateParticles();
            this.emitterLife++;
        }

        public void Update_ExplosionGrenade()
        {
            // Flash particles come 4 on each of ticks 0 and 1, and flame particles 10 on each of
            // ticks 0 to 8, so 8 flashes and 90 flames in total.
            if (emitterLife < 2)
            {
                for (int i = 0; i < 4; i++)
                {
                    this.AddRandom_ExplosionGrenadeParticle_Flash(emitterLife);
                }
            }

            if (emitterLife < 9)
            {
                float numToAdd = 10f;
                for (int i = 0; i < numToAdd; i++)
                {
                    this.AddRandom_ExplosionGrenadeParticle(emitterLife);
                }
            }
            this.UpdateParticles();
            this.emitterLife++;
        }

        #region PRIVATE METHODS

        /// <summary>
        /// A foreach over a List throws if the list changes during the loop, so particle.Update
        /// must not add to or remove from particles.
        /// </summary>
        private void UpdateParticles()
        {
            foreach (CubeEmitterSimulationParticle particle in this.particles)
            {
                particle.Update();
            }
        }

        /// <summary>
        /// Every Add helper works the same way: build a particle tagged with its birth tick, let
        /// one Init_ method set it up for its effect, then append it.
        /// </summary>
        private void AddRandomBloodParticle(int birth_frame)
        {
            CubeEmitterSimulationParticle part = new CubeEmitterSimulationParticle(birth_frame);
            part.Init_BloodType1();
            particles.Add(part);
        }

        private void AddRandomBloodParticle_2(int birth_frame)
        {
            CubeEmitterSimulationParticle part = new CubeEmitterSimulationParticle(birth_frame);
            part.Init_BloodType2_FastSpark();
            particles.Add(part);
        }

        private void AddRandomFireParticle(int birth_frame)
        {
            CubeEmitterSimulationParticle part = new CubeEmitterSimulationParticle(birth_frame);
            part.Init_FireType1();
            particles.Add(part);
        }

        private void AddRandomWaterParticle(int birth_frame)
        {
            CubeEmitterSimulationParticle part = new CubeEmitterSimulationParticle(birth_frame);
            part.Init_WaterType1();
            particles.Add(part);
        }

        private void AddRandom_RicochetMudParticle(int birth_frame)
        {
            CubeEmitterSimulationParticle part = new CubeEmitterSimulationParticle(birth_frame);
            part.Init_RicochetMud();
            particles.Add(part);
        }

        private void AddRandom_MuzzleFlashPistolParticle(int birth_frame)
        {
            CubeEmitterSimulationParticle part = new CubeEmitterSimulationParticle(birth_frame);
            part.Init_MuzzleFlashPistol();
            particles.Add(part);
        }

        private void AddRandom_FlameThrowerParticle(int birth_frame)
        {
            CubeEmitterSimulationParticle part = new CubeEmitterSimulationParticle(birth_frame);
            part.Init_FlameThrower();
            particles.Add(part);
        }

        private void AddRandom_ExplosionGrenadeParticle(int birth_frame)
        {
            CubeEmitterSimulationParticle part = new CubeEmitterSimulationParticle(birth_frame);
            part.Init_ExplosionGrenade_Flame();
            particles.Add(part);
        }

        private void AddRandom_ExplosionGrenadeParticle_Flash(int birth_frame)
        {
            CubeEmitterSimulationParticle part = new CubeEmitterSimulationParticle(birth_frame);
            part.Init_ExplosionGrenade_Flash();
            particles.Add(part);
        }

        #endregion

        #region GET DATA FOR SHADER

        /// <summary>
        /// Each particle writes its own data through the emitter in list order, so older particles
        /// come first.
        /// </summary>
        internal void BuildParticleVertices(CubeEmitter cubeEmitter)
        {
            foreach (CubeEmitterSimulationParticle particle in this.particles)
            {
                particle.BuildParticleVertices(cubeEmitter);
            }
        }

        #endregion
    }

}

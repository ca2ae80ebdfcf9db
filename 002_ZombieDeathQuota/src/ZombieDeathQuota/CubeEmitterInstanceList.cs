/*
 * Keeps up to 25 particle emitters in a fixed array, drawn from and handed back to
 * ParticleManager's dispenser, so no new emitters are allocated here. Each AddEffect_ helper takes
 * an emitter from the dispenser, starts it with an effect type, position and optional colour or
 * matrix, and appends it at iNextFree. Each Update call advances every emitter in the packed
 * range, returns finished ones to the dispenser and nulls their slots. It then compacts the
 * remaining emitters to the front, so Draw and HaveActiveParticles only need to look at slots 0 to
 * iNextFree-1. All instances share one static scratch array for the compaction.
 */
using Microsoft.Xna.Framework;


namespace ZombieDeathQuota
{
    public class CubeEmitterInstanceList
    {
        // The usual 'no malloc' constraint on particle emitters
        const int MaxNumEmitterInstances = 25;

        // Hold particle lists
        public CubeEmitterInstance[] emitters;
        /// <summary>
        /// Number of packed slots at the front of emitters, and the slot the next added emitter
        /// goes into; it stays between 0 and 25 because AddEmitter refuses to go past the array
        /// length.
        /// </summary>
        public int iNextFree;


        /// <summary>
        /// One scratch array for every list, created once by the static constructor with the same
        /// capacity as each emitters array; it only holds copies during compaction.
        /// </summary>
        private static CubeEmitterInstance[] tempBufferForCondensingLists;
        static CubeEmitterInstanceList()
        {
            tempBufferForCondensingLists = new CubeEmitterInstance[MaxNumEmitterInstances];
        }

        #region constructor
        public CubeEmitterInstanceList()
        {
            emitters = new CubeEmitterInstance[MaxNumEmitterInstances];

            // Clear also nulls the shared static scratch array, which is harmless because
            // compaction refills it before reading.
            Clear();
        }

        #endregion

        public void Clear()
        {
            for (int i = 0; i < emitters.Length; i++)
            {
                emitters[i] = null;
                tempBufferForCondensingLists[i] = null;
            }
            iNextFree = 0;
        }


        /// <summary>
        /// Unlike Update, this scans the whole array rather than just the packed range, returning
        /// each non-null emitter to the dispenser before nulling its slot and resetting the count
        /// to zero.
        /// </summary>
        public void ReturnAllEmitters()
        {
            for (int i = 0; i < emitters.Length; i++)
            {
                if (emitters[i] != null)
                {
                    ParticleManager.ReturnItemToDispenser(emitters[i]);

                    emitters[i] = null;
                }
            }
            iNextFree = 0;
        }

        public void AddEmitter(CubeEmitterInstance emitter)
        {
            if (emitter == null)
            {
                return;
            }

            // With all 25 slots used (iNextFree == 25), the emitter is not stored and is not
            // handed back to the dispenser here.
            if (iNextFree >= emitters.Length)
            {
                return;
            }
            else
            {
                emitters[iNextFree] = emitter;
                iNextFree++;
            }
        }

        public bool HaveActiveParticles()
        {
            // This is true whenever any slot is counted, even if that emitter has no visible
            // particles left; it relies on Update's compaction to bring iNextFree down as emitters
            // finish.
            return (iNextFree > 0);
        }

        public void Update(ref Matrix position)
        {
            for (int i = 0; i < iNextFree; i++)
            {
                if (emitters[i] != null)
                {
                    // The false flag passed here is the only difference from
                    // Update_HACK_FOR_MUZZLE_FLASH, which passes the caller's flag instead.
                    emitters[i].Update(ref position, false);
                    if (emitters[i].IsReadyToDelete())
                    {
                        ParticleManager.ReturnItemToDispenser(emitters[i]);
                        emitters[i] = null;
                    }
                }
            }

            // Compaction has to run after removal: without it, the nulled slots would stay inside
            // the counted range and iNextFree would never fall.
            CrunchDownEmptySpacesInArray();
        }


        public void Update_HACK_FOR_MUZZLE_FLASH(ref Matrix position, bool tranform_all_matrices)
        {
            for (int i = 0; i < iNextFree; i++)
            {
                if (emitters[i] != null)
                {
                    // Same removal and compaction as Update; the caller's tranform_all_matrices
                    // flag goes straight to each emitter's Update.
                    emitters[i].Update(ref position, tranform_all_matrices);
                    if (emitters[i].IsReadyToDelete())
                    {
                        ParticleManager.ReturnItemToDispenser(emitters[i]);
                        emitters[i] = null;
                    }
                }
            }

            CrunchDownEmptySpacesInArray();
        }



        /// <summary>
        /// Copies the packed range into the scratch array and writes the non-null entries back to
        /// the front in their original order. It then nulls every slot from the new count up to
        /// capacity. Example: [A, null, B] with iNextFree 3 becomes [A, B, null] with iNextFree 2.
        /// </summary>
        private void CrunchDownEmptySpacesInArray_good()
        {
            if (iNextFree <= 0)
            {
                return;
            }
            else
            {
                int new_i = 0;
                for (int i = 0; i < iNextFree; i++)
                {
                    tempBufferForCondensingLists[i] = emitters[i];
                }
                for (int i = 0; i < iNextFree; i++)
                {
                    if (tempBufferForCondensingLists[i] != null)
                    {
                        // Set our actual emitters array
                        emitters[new_i] = tempBufferForCondensingLists[i];
                        new_i++;
                    }
                }
                // Flatten any remaining junk
                for (int i = new_i; i < MaxNumEmitterInstances; i++)
                {
                    emitters[i] = null;
                }
                iNextFree = new_i;
            }
        }

        /// <summary>
        /// Copies the packed range into the scratch array, then writes the non-null entries back to
        /// the front, keeping their order. Slots beyond the old iNextFree are not touched. Example:
        /// [A, null, B, null] with iNextFree 3 becomes [A, B, null, null] with iNextFree 2.
        /// </summary>
        private void CrunchDownEmptySpacesInArray()
        {
            if (iNextFree <= 0)
            {
                return;
            }
            else
            {
                int new_i = 0;
                for (int i = 0; i < iNextFree; i++)
                {
                    tempBufferForCondensingLists[i] = emitters[i];
                    // Nulling each slot while copying means any slot in the old range that is not
                    // rewritten by the second loop ends up null, so no emitter stays in the array
                    // twice.
                    emitters[i] = null;
                }
                for (int i = 0; i < iNextFree; i++)
                {
                    if (tempBufferForCondensingLists[i] != null)
                    {
                        // Set our actual emitters array
                        emitters[new_i] = tempBufferForCondensingLists[i];
                        new_i++;
                    }
                }
                // NETGAMES17 - don't flatten old junk, might be breaking stuff...
                iNextFree = new_i;
            }
        }


        public void Draw()
        {
            for (int i = 0; i < iNextFree; i++)
            {
                if (emitters[i] != null)
                {
                    emitters[i].Draw();
                }
            }
        }

        public void Draw_OnlyFlameThrower()
        {
            for (int i = 0; i < iNextFree; i++)
            {
                if (emitters[i] != null)
                {
                    // Only emitters started with the FlameThrower type are drawn; all other
                    // emitters in the list are skipped in this pass.
                    if (emitters[i].emitterType == CubeEmitterInstanceName.FlameThrower)
                    {
                        emitters[i].Draw();
                    }
                }
            }
        }




        #region fns to add effects to the list
        internal void AddEffect_BloodSplatter(Vector3 offset)
        {
            // Each AddEffect_ helper follows the same order: take an emitter from the dispenser,
            // initialise it, then add it. The emitter is fully set up before it reaches the array,
            // but it is dropped if the list is already full.
            CubeEmitterInstance emitter_to_use = ParticleManager.GetItemFromDispenser();
            emitter_to_use.InitialiseAndPlay(CubeEmitterInstanceName.BloodGunshot, offset);
            this.AddEmitter(emitter_to_use);
        }


        // various defaults for calling
        internal void AddEffect_FireEmitter()
        {
            // The parameterless overloads place the effect at Vector3.Zero.
            AddEffect_FireEmitter(Vector3.Zero);
        }   
        internal void AddEffect_FireEmitter(Vector3 pos)
        {
            CubeEmitterInstance emitter_to_use = ParticleManager.GetItemFromDispenser();
            emitter_to_use.InitialiseAndPlay(CubeEmitterInstanceName.Fire, pos);
            this.AddEmitter(emitter_to_use);
        }



        internal void AddEffect_GhostDogEmitter()
        {
            AddEffect_GhostDogEmitter(Vector3.Zero);
        }
        internal void AddEffect_GhostDogEmitter(Vector3 pos)
        {
            CubeEmitterInstance emitter_to_use = ParticleManager.GetItemFromDispenser();
            // The ghost dog effect uses the Fire emitter type, told apart only by the Ghostdog
            // extra-info argument.
            emitter_to_use.InitialiseAndPlay(CubeEmitterInstanceName.Fire, pos, CubeEmitterInstanceExtraInfo.Ghostdog);
            this.AddEmitter(emitter_to_use);
        }




        internal void AddEffect_WaterSplash(Vector3 pos)
        {
            CubeEmitterInstance emitter_to_use = ParticleManager.GetItemFromDispenser();
            emitter_to_use.InitialiseAndPlay(CubeEmitterInstanceName.WaterSplash, pos);
            this.AddEmitter(emitter_to_use);
        }


        internal void AddEffect_MuzzleFlashPistol(Vector3 pos)
        {
            CubeEmitterInstance emitter_to_use = ParticleManager.GetItemFromDispenser();
            emitter_to_use.InitialiseAndPlay(CubeEmitterInstanceName.MuzzleFlashPistol, pos);
            this.AddEmitter(emitter_to_use);
        }

        /// <summary>
        /// The scale becomes a uniform scale matrix, and Vector4.One is passed as the colour
        /// multiplier.
        /// </summary>
        internal void AddEffect_MuzzleFlashPistol(Vector3 pos, float scale)
        {
            CubeEmitterInstance emitter_to_use = ParticleManager.GetItemFromDispenser();
            // Note there is no mat adjustment, as bullets locked in place...
            emitter_to_use.InitialiseAndPlay(CubeEmitterInstanceName.MuzzleFlashPistol, pos, Vector4.One, Matrix.CreateScale(scale));
            this.AddEmitter(emitter_to_use);
        }



        internal void AddEffect_RicochetMud(Vector3 pos)
        {
            CubeEmitterInstance emitter_to_use = ParticleManager.GetItemFromDispenser();
            emitter_to_use.InitialiseAndPlay(CubeEmitterInstanceName.RicochetMud, pos);
            this.AddEmitter(emitter_to_use);
        }

        internal void AddEffect_RicochetMud(Vector3 pos, Vector4 colour_multiply_whole_emitter)
        {
            CubeEmitterInstance emitter_to_use = ParticleManager.GetItemFromDispenser();
            emitter_to_use.InitialiseAndPlay(CubeEmitterInstanceName.RicochetMud, pos, colour_multiply_whole_emitter);
            this.AddEmitter(emitter_to_use);
        }

        internal void AddEffect_Ricochet(Vector3 pos, Vector4 colour_multiply_whole_emitter, Matrix mat)
        {
            CubeEmitterInstance emitter_to_use = ParticleManager.GetItemFromDispenser();
            // AddEffect_Ricochet uses the same RicochetMud type as AddEffect_RicochetMud, but also
            // passes the caller's matrix.
            emitter_to_use.InitialiseAndPlay(CubeEmitterInstanceName.RicochetMud, pos, colour_multiply_whole_emitter, mat);
            this.AddEmitter(emitter_to_use);
        }



        internal void AddEffect_ExplosionGrenade(Vector3 pos, Vector4 colour_multiply_whole_emitter, Matrix mat)
        {
            CubeEmitterInstance emitter_to_use = ParticleManager.GetItemFromDispenser();
            emitter_to_use.InitialiseAndPlay(CubeEmitterInstanceName.ExplosionGrenade, pos, colour_multiply_whole_emitter, mat);
            this.AddEmitter(emitter_to_use);
        }


        internal void AddEffect_FlameThrower()
        {
            CubeEmitterInstance emitter_to_use = ParticleManager.GetItemFromDispenser();
            // The flamethrower starts at the origin with a white colour multiplier and the
            // identity matrix.
            emitter_to_use.InitialiseAndPlay(CubeEmitterInstanceName.FlameThrower, Vector3.Zero, Vector4.One, Matrix.Identity);
            this.AddEmitter(emitter_to_use);
        }


        #endregion
    }
}

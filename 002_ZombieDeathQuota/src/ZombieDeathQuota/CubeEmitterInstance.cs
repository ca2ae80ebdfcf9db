/*
 * Plays one instance of a shared cube-particle emitter animation attached to a zombie or world
 * position. InitialiseAndPlay resets the instance, marks it Playing and takes its frame count from
 * the matching Renderer emitter. Each Update records this frame's placement matrix in
 * BirthFramePositions and advances currentFrame. Draw then renders frame currentFrame - 1 through
 * the shared emitter, so Update must run before Draw. Once Update passes numberFrames the state
 * becomes NotPlaying and IsReadyToDelete reports true.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace ZombieDeathQuota
{
    /// <summary>
    /// A generic base class for displaying an emitter.
    /// Values set upon Initialisation.
    /// </summary>
    public class CubeEmitterInstance
    {
        /// <summary>
        /// Size of BirthFramePositions; SetBirthPosition drops frame indices outside 0..29.
        /// </summary>
        private const int MaxNumberOfBirthFramePositions = 30;

        public CubeEmitterInstanceName emitterType;
        /// <summary>
        /// The particles spawned every frame. Can have a delta with a time-based animation.
        /// Can also be a transformation applied to (say) a fireball when it collides with a wall
        /// to create faces spawning from the collision.
        /// </summary>
        public Matrix[] BirthFramePositions;
        /// <summary>
        /// The current frame in the emitter playback.
        /// </summary>
        public int currentFrame;
        /// <summary>
        /// The total number of frames of animation.
        /// </summary>
        public int numberFrames;
        /// <summary>
        /// Set to Playing by InitialiseAndPlay, and back to NotPlaying by Clear or by Update once
        /// playback runs past the last frame.
        /// </summary>
        private CubeEmitterInstanceState emitterState;
        /// <summary>
        /// Update adds this to the zombie matrix's translation, but RicochetMud uses it as the
        /// absolute world position instead.
        /// </summary>
        public Vector3 offsetFromZombiePosition;
        public Vector4 emitterColourMult; // e.g. for Chest animations, so can use one Emitter for differently coloured Chest animations.
        /// <summary>
        /// A final transform which operates after the emitterPosition outside of the shader.
        /// Use for changing orientation to match surface normal, for example
        /// </summary>
        public Matrix individualiseTransform;
        /// <summary>
        /// Read only for Fire, where Ghostdog selects a different Draw overload.
        /// </summary>
        public CubeEmitterInstanceExtraInfo extraInfo;

        public CubeEmitterInstance() 
        {
            BirthFramePositions = new Matrix[MaxNumberOfBirthFramePositions];

            Clear();
        }

        /// <summary>
        /// Resets every birth matrix to identity and every setting to its default. The
        /// InitialiseAndPlay overloads call it first, so any field they do not set, such as
        /// extraInfo, goes back to its default.
        /// </summary>
        public void Clear()
        {
            emitterType = CubeEmitterInstanceName.NotSet;
            for (int i=0; i< BirthFramePositions.Length; i++)
            {
                BirthFramePositions[i] = Matrix.Identity;
            }
            currentFrame = 0;
            numberFrames = 0;
            emitterState = CubeEmitterInstanceState.NotPlaying;
            offsetFromZombiePosition = Vector3.Zero;
            emitterColourMult = Vector4.One;
            individualiseTransform = Matrix.Identity;
            extraInfo = CubeEmitterInstanceExtraInfo.NotSet;
        }

        #region Initialisation functions

        /// <summary>
        /// When this function is called, the emitter will 'play' to the end frame before not rendering anything again
        /// until activated.
        /// </summary>
        /// <param name="etype"></param>
        public void InitialiseAndPlay(CubeEmitterInstanceName etype, Vector3 offset_from_zombie_position)
        {
            Clear();
            offsetFromZombiePosition = offset_from_zombie_position;
            emitterColourMult = Vector4.One;
            individualiseTransform = Matrix.Identity;
            InitialiseAndPlay_PartInitialiseEffectSpecific(etype);
        }

        public void InitialiseAndPlay(CubeEmitterInstanceName etype, Vector3 offset_from_zombie_position, 
            CubeEmitterInstanceExtraInfo extra)
        {
            Clear();
            offsetFromZombiePosition = offset_from_zombie_position;
            emitterColourMult = Vector4.One;
            individualiseTransform = Matrix.Identity;
            this.extraInfo = extra;
            InitialiseAndPlay_PartInitialiseEffectSpecific(etype);
        }

        public void InitialiseAndPlay(CubeEmitterInstanceName etype, Vector3 offset_from_zombie_position, 
            Vector4 colour_multiply_whole_emitter)
        {
            Clear();
            offsetFromZombiePosition = offset_from_zombie_position;
            emitterColourMult = colour_multiply_whole_emitter;
            individualiseTransform = Matrix.Identity;
            InitialiseAndPlay_PartInitialiseEffectSpecific(etype);
        }

        public void InitialiseAndPlay(CubeEmitterInstanceName etype, Vector3 offset_from_zombie_position, 
            Vector4 colour_multiply_whole_emitter, Matrix individualise_transform)
        {
            Clear();
            offsetFromZombiePosition = offset_from_zombie_position;
            emitterColourMult = colour_multiply_whole_emitter;
            individualiseTransform = individualise_transform;
            InitialiseAndPlay_PartInitialiseEffectSpecific(etype);
        }



        /// <summary>
        /// Any type not listed, NotSet included, gets the BloodGunshot frame count while
        /// emitterType keeps the value passed in.
        /// </summary>
        private void InitialiseAndPlay_PartInitialiseEffectSpecific(CubeEmitterInstanceName etype)
        {
            emitterState = CubeEmitterInstanceState.Playing;
            emitterType = etype;

            switch (etype)
            {
                case CubeEmitterInstanceName.BloodGunshot:
                    InitialiseSettingsFor_BloodGunshot();
                    break;
                case CubeEmitterInstanceName.Fire:
                    InitialiseSettingsFor_Fire();
                    break;
                case CubeEmitterInstanceName.WaterSplash:
                    InitialiseSettingsFor_WaterSplash();
                    break;
                case CubeEmitterInstanceName.FlameThrower:
                    InitialiseSettingsFor_FlameThrower();
                    break;
                case CubeEmitterInstanceName.MuzzleFlashPistol:
                    InitialiseSettingsFor_MuzzleFlash1();
                    break;
                case CubeEmitterInstanceName.RicochetMud:
                    InitialiseSettingsFor_RicochetMud();
                    break;
                case CubeEmitterInstanceName.ExplosionGrenade:
                    InitialiseSettingsFor_emitter_ExplosionGrenade();
                    break;

                default:
                    InitialiseSettingsFor_BloodGunshot();
                    break;
            }           
        }

        private void InitialiseSettingsFor_BloodGunshot()
        {       
            // Two frames beyond the last frame with geometry; for example,
            // lastFrameWithAnyVertices 10 gives numberFrames 12. The other emitter types below use
            // the same rule.
            numberFrames = Renderer.emitterBloodSplatter1.lastFrameWithAnyVertices + 2;    
        }

        private void InitialiseSettingsFor_Fire()
        {
            numberFrames = Renderer.emitterFire.lastFrameWithAnyVertices + 2;
        }

        private void InitialiseSettingsFor_WaterSplash()
        {
            numberFrames = Renderer.emitter_WaterSplash.lastFrameWithAnyVertices + 2;
        }
        private void InitialiseSettingsFor_FlameThrower()
        {
            numberFrames = Renderer.emitter_FlameThrower.lastFrameWithAnyVertices + 2;
        }
        private void InitialiseSettingsFor_MuzzleFlash1()
        {
            numberFrames = Renderer.emitter_MuzzleFlash1.lastFrameWithAnyVertices + 2;
        }

        private void InitialiseSettingsFor_RicochetMud()
        {
            numberFrames = Renderer.emitter_RicochetMud.lastFrameWithAnyVertices + 2;
        }

        private void InitialiseSettingsFor_emitter_ExplosionGrenade()
        {
            numberFrames = Renderer.emitter_ExplosionGrenade.lastFrameWithAnyVertices + 2;
        }

        
        #endregion


        /// <summary>
        /// Out-of-range indices are ignored, so Update can write neighbouring slots (currentFrame -
        /// 1 or + 1) without its own bounds checks.
        /// </summary>
        public void SetBirthPosition(int iframe, ref Matrix position)
        {
            if ((iframe >= 0) && (iframe < MaxNumberOfBirthFramePositions))
            {
                BirthFramePositions[iframe] = position;
            }
        }


        /// <summary>
        /// Writes the matrix into all 30 slots; iframe is not used.
        /// </summary>
        public void SetBirthPosition_HackAllFrames(int iframe, ref Matrix position)
        {
            for (int i = 0; i < BirthFramePositions.Length; i++)
            {
                BirthFramePositions[i] = position;
            }
        }

        /// <summary>
        /// Set-up birth position and increment count
        /// </summary>        
        public void Update(ref Matrix zombie_position, bool hack_tranform_all_matrices)
        {
            // check it hasn't timed out first...
            if (emitterState == CubeEmitterInstanceState.NotPlaying)
            {
                return;
            }

            // Playback writes frames 0 through numberFrames, and the next call stops it. Example:
            // with numberFrames 12, calls write frames 0 to 12 and the 14th call switches to
            // NotPlaying.
            if (currentFrame > numberFrames)
            {
                emitterState = CubeEmitterInstanceState.NotPlaying;
                // exit and do not render
                return;
            }

            // Default placement is the zombie's full matrix, rotation included, moved by the
            // offset.
            Matrix wip_pos = zombie_position;

            wip_pos.Translation += offsetFromZombiePosition;

            if (emitterType == CubeEmitterInstanceName.WaterSplash)
            {
                // Water splashes drop the zombie's rotation and the offset, keeping only its X and
                // Z at a fixed height.
                wip_pos = Matrix.CreateTranslation(zombie_position.Translation.X, 
                                                    -0.1f, // Slightly above ground height. must be because there's a distance cull in the splash shader.
                                                    zombie_position.Translation.Z);
            }
            else if (emitterType == CubeEmitterInstanceName.RicochetMud)
            {
                // Ricochet marks ignore the zombie and sit unrotated at the offset.
                wip_pos = Matrix.CreateTranslation(offsetFromZombiePosition.X,
                                                    offsetFromZombiePosition.Y,
                                                    offsetFromZombiePosition.Z);                                                    
            }

            // Each frame's slot gets the placement at the moment that frame plays. With the hack
            // flag the previous slot is overwritten too; on frame 0 that index is -1 and is
            // skipped.
            if (!hack_tranform_all_matrices)
            {
                SetBirthPosition(currentFrame, ref wip_pos);
            }
            else
            {
                SetBirthPosition(currentFrame - 1, ref wip_pos);
                SetBirthPosition(currentFrame, ref wip_pos);
            }
            // Blood gunshots also fill the next frame's slot ahead of time, so it already holds
            // this position before its own Update.
            if (emitterType == CubeEmitterInstanceName.BloodGunshot)
            {
                SetBirthPosition(currentFrame + 1, ref wip_pos);
                SetBirthPosition(currentFrame, ref wip_pos);
            }

            currentFrame++;

        }

        /// <summary>
        /// Restarts the emitter.
        /// </summary>
        public void PlayEffect()
        {
            // Only rewinds the frame and leaves emitterState alone, so an emitter that is already
            // NotPlaying stays stopped until InitialiseAndPlay is called.
            currentFrame = 0;
        }

        public bool IsReadyToDelete()
        {
            if (emitterState == CubeEmitterInstanceState.NotPlaying)
                return true;
            else
                return false;
        }
        private bool ShouldDraw(int i)
        {
            // i must be a written frame below numberFrames, so the final written frame (index
            // numberFrames) is never drawn.
            return ((IsReadyToDelete() == false) && (i < numberFrames) && (i >= 0));
        }

        #region Render function and helpers

        internal void Draw()
        {
            // Draws the frame Update just wrote; before the first Update, i is -1 and nothing is
            // drawn.
            int i = currentFrame - 1;
            if (!ShouldDraw(i))
            {
                return;
            }

            if (emitterType == CubeEmitterInstanceName.Fire)
            {
                Renderer.emitterFire.SetTransforms(individualiseTransform, BirthFramePositions, World.ViewProjectionMatrix,
                    emitterColourMult);
                // Only Fire passes extraInfo on to Draw, and only when it is Ghostdog.
                if (this.extraInfo == CubeEmitterInstanceExtraInfo.Ghostdog)
                {
                    
                    Renderer.emitterFire.Draw(i, this.extraInfo);

                }
                else
                {
                    Renderer.emitterFire.Draw(i);
                }
            }
            else if (emitterType == CubeEmitterInstanceName.BloodGunshot)
            {
                Renderer.emitterBloodSplatter1.SetTransforms(individualiseTransform, BirthFramePositions, World.ViewProjectionMatrix,
                    emitterColourMult);
                Renderer.emitterBloodSplatter1.Draw(i);
            }
            else if (emitterType == CubeEmitterInstanceName.WaterSplash)
            {
                Renderer.emitter_WaterSplash.SetTransforms(individualiseTransform, BirthFramePositions, World.ViewProjectionMatrix,
                    emitterColourMult);                
                Renderer.emitter_WaterSplash.Draw(i);
            }
            else if (emitterType == CubeEmitterInstanceName.MuzzleFlashPistol)
            {
                // Muzzle flash uses World.ViewProjectionMatrix_ForArms, as the flame thrower does,
                // while the other types use World.ViewProjectionMatrix.
                Renderer.emitter_MuzzleFlash1.SetTransforms(individualiseTransform, BirthFramePositions, World.ViewProjectionMatrix_ForArms,
                    emitterColourMult);
                Renderer.emitter_MuzzleFlash1.Draw(i);
            }
            else if (emitterType == CubeEmitterInstanceName.RicochetMud)
            {
                Renderer.emitter_RicochetMud.SetTransforms(individualiseTransform, BirthFramePositions, World.ViewProjectionMatrix,
                    emitterColourMult);
                Renderer.emitter_RicochetMud.Draw(i);
            }
            else if (emitterType == CubeEmitterInstanceName.FlameThrower)
            {                
                Renderer.emitter_FlameThrower.SetTransforms(individualiseTransform, BirthFramePositions, World.ViewProjectionMatrix_ForArms,
                    emitterColourMult);
                Renderer.emitter_FlameThrower.Draw(i);
            }
            else if (emitterType == CubeEmitterInstanceName.ExplosionGrenade)
            {
                Renderer.emitter_ExplosionGrenade.SetTransforms(individualiseTransform, BirthFramePositions, World.ViewProjectionMatrix,
                    emitterColourMult);
                Renderer.emitter_ExplosionGrenade.Draw(i);
            }
        }        
        #endregion
    }
}

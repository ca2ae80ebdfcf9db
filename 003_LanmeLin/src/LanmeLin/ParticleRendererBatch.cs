/*
 * Describes one GPU draw of particles: primitive type, transform space, effect, four textures,
 * blend, sampler and depth states, and the startIndex and numPrimitives range within the vertex
 * buffers. Instances are built to be reused. ResetToNewInstance restores the defaults and clears
 * the textures that the constructor allocated once. CreateNewInstance has the parameterless shape
 * of ItemDispenser's CreateInstanceOfItem delegate.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace LanmeLin
{
    /// <summary>
    /// This represents a batch of particle data that will all be rendered in one batch
    /// on the GPU, by passing index position to two of our vertex buffers.
    /// stores a start index and number of primatives that need to be rendered.
    /// </summary>
    public class ParticleRendererBatch
    {
        public ParticleRenderer_ParticleType particlePrimitiveType;
        public ParticleRenderer_Space transformSpace;
        public ParticleRenderer_EffectName effectTypeUsed;

        public ParticleRendererTexture colourTexture1;
        public ParticleRendererTexture colourTexture2;
        public ParticleRendererTexture maskShapeTexture;
        public ParticleRendererTexture gradientRemapTexture;

        public ParticleRendererBlendState blendState;
        public ParticleRendererSamplerState colourTexture1_SamplerState;
        public ParticleRendererSamplerState colourTexture2_SamplerState;
        public ParticleRendererDepthState depthState;

        public bool cullBackFacingTriangles;

        /// <summary>
        /// Together with numPrimitives, this marks the slice of buffer data the batch covers. Both
        /// are zero after a reset, so a reset batch covers no primitives until they are set.
        /// </summary>
        public int startIndex;
        public int numPrimitives;

        public ParticleRendererBatch(ParticleRenderer_ParticleType particleType)
        {
            colourTexture1 = new ParticleRendererTexture();
            colourTexture2 = new ParticleRendererTexture();
            maskShapeTexture = new ParticleRendererTexture();
            gradientRemapTexture = new ParticleRendererTexture();

            // The textures must exist before this call, because the reset calls Clear on each one
            // rather than allocating new ones.
            ResetToNewInstance(particleType);
        }

        /// <summary>
        /// Each batch made here starts as a Billboard, with the defaults set by ResetToNewInstance.
        /// </summary>
        public static ParticleRendererBatch CreateNewInstance()
        {
            ParticleRendererBatch p = new ParticleRendererBatch(ParticleRenderer_ParticleType.Billboard);
            return p;
        }

        public void ResetToNewInstance()
        {
            ResetToNewInstance(ParticleRenderer_ParticleType.Billboard);
        }

        public void ResetToNewInstance(ParticleRenderer_ParticleType primType)
        {
            particlePrimitiveType = primType;

            transformSpace = ParticleRenderer_Space.WorldSpace;
            effectTypeUsed = ParticleRenderer_EffectName.Default_Simple;

            colourTexture1.Clear();
            colourTexture2.Clear();
            maskShapeTexture.Clear();
            gradientRemapTexture.Clear();

            // The defaults are additive blending, linear wrap sampling, no z-buffer use and no
            // back-face culling.
            blendState = ParticleRendererBlendState.AdditiveBlend;
            colourTexture1_SamplerState = ParticleRendererSamplerState.LinearWrap;
            colourTexture2_SamplerState = ParticleRendererSamplerState.LinearWrap;
            depthState = ParticleRendererDepthState.ZBufferNone;
            cullBackFacingTriangles = false;
            startIndex = 0;
            numPrimitives = 0;
        }

        /// <summary>
        /// Switches to transparent blending with normal depth buffering. Textures, effect, space
        /// and the draw range are left as they were.
        /// </summary>
        public void SetStateTransparentBlend()
        {
            blendState = ParticleRendererBlendState.TransparentBlend;
            colourTexture1_SamplerState = ParticleRendererSamplerState.LinearWrap;
            colourTexture2_SamplerState = ParticleRendererSamplerState.LinearWrap;
            depthState = ParticleRendererDepthState.ZbufferNormal;
            cullBackFacingTriangles = false;
        }
    }
}

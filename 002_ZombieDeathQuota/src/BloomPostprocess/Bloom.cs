using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanmeLin;



namespace BloomPostprocess
{
    /// <summary>
    /// Custom GameComponent for drawing Bloom effect as a post process
    /// Implements idea from http://blogs.msdn.com/shawnhar/archive/2007/06/26/windows-vista-hd-gaming-graphics-with-xna-game-studio-2-0.aspx
    /// See also section 23.3.5 of Introduction to 3d Game-Programming with DirectX 10 by Frank D Luna
    /// A fit for ZDQ's slowmo mode, as it helps to give a 'blindingly bright' effect when in slowmo mode
    /// </summary>
    /// <seealso cref="Microsoft.Xna.Framework.DrawableGameComponent" />
    public class BloomComponent : DrawableGameComponent
    {
        #region Constructor, intermediate buffer
        public BloomComponent(Game game)
            : base(game)
        {
            if (game == null)
                throw new System.ArgumentNullException("game");
        }
        #endregion

        #region Card 6359 Members and Methods

        public static float SlowMoEffectStrength = 0.0f;
        public static float SlowMoEffectTimePosition = 0.0f;

        public static void ResetBloom()
        {
            SlowMoEffectStrength = 0.0f;
            SlowMoEffectTimePosition = 0.0f;
        }

        public static void ResetForNewLevel()
        {
            SlowMoEffectStrength = 0.0f;
            SlowMoEffectTimePosition = 0.0f;
        }

        #endregion

        #region Fields
        SpriteBatch spriteBatch;
        Effect bloomExtractEffect;
        Effect bloomCombineEffect;
        Effect gaussianBlurEffect;
        RenderTarget2D sceneRenderTarget;
        RenderTarget2D renderTarget1;
        RenderTarget2D renderTarget2;

        public enum IntermediateBuffer
        {
            PreBloom,
            BlurredHorizontally,
            BlurredBothWays,
            FinalResult,
        }

        IntermediateBuffer showBuffer = IntermediateBuffer.FinalResult;
        public IntermediateBuffer ShowBuffer
        {
            get { return showBuffer; }
            set { showBuffer = value; }
        }
        #endregion

        #region Override methods

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            bloomExtractEffect = Game.Content.Load<Effect>("BloomExtract");
            bloomCombineEffect = Game.Content.Load<Effect>("BloomCombine");
            gaussianBlurEffect = Game.Content.Load<Effect>("GaussianBlur");

            // Look up the resolution and format of our main backbuffer.
            PresentationParameters pp = GraphicsDevice.PresentationParameters;

            int width = pp.BackBufferWidth;
            int height = pp.BackBufferHeight;

            SurfaceFormat format = pp.BackBufferFormat;

            sceneRenderTarget = new RenderTarget2D(GraphicsDevice, width, height, false, format, pp.DepthStencilFormat, pp.MultiSampleCount, RenderTargetUsage.DiscardContents);

            // Create a couple of ping-pong render targets to hold the blur intermediate results.
            width /= 2;
            height /= 2;

            renderTarget1 = new RenderTarget2D(GraphicsDevice, width, height, false, format, DepthFormat.None);
            renderTarget2 = new RenderTarget2D(GraphicsDevice, width, height, false, format, DepthFormat.None);
        }

        protected override void UnloadContent()
        {
            // Although not strictly essential, we ought to be tidy by disposing of these resources
            // upon termination of the game

            sceneRenderTarget.Dispose();
            renderTarget1.Dispose();
            renderTarget2.Dispose();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Prepares the component to be drawn - MUST be called before all other draw instructions
        /// each cycle of the XNA framework
        /// </summary>
        /// <remarks>Originally an override for the Draw method, but now needs call to be made from
        /// the Draw method for MAIN in the game (So BeginDraw called prior to all drawing and
        /// EndDraw called after all drawing has been performed) - used by the slowmo code</remarks>
        public void BeginDraw()
        {
            if (Visible)
            {
                GraphicsDevice.SetRenderTarget(sceneRenderTarget);
                GraphicsDevice.Clear(Color.Black);
            }
        }
        #endregion

        #region Method Overrides

        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.SamplerStates[1] = SamplerState.LinearClamp;

            bloomExtractEffect.Parameters["BloomThreshold"].SetValue(GetBloomThreshold());
            DrawFullscreenQuad(sceneRenderTarget, renderTarget1, bloomExtractEffect, IntermediateBuffer.PreBloom);
            
            SetBlurEffectParameters(1.0f / (float)renderTarget1.Width, 0);
            DrawFullscreenQuad(renderTarget1, renderTarget2, gaussianBlurEffect, IntermediateBuffer.BlurredHorizontally);
            
            SetBlurEffectParameters(0, 1.0f / (float)renderTarget1.Height);
            DrawFullscreenQuad(renderTarget2, renderTarget1, gaussianBlurEffect, IntermediateBuffer.BlurredBothWays);

            GraphicsDevice.SetRenderTarget(null);
            
            EffectParameterCollection parameters = bloomCombineEffect.Parameters;

            parameters["BloomIntensity"].SetValue(GetBloomIntensity());
            parameters["BaseIntensity"].SetValue(GetBaseIntensity());
            parameters["BloomSaturation"].SetValue(GetBloomSaturation());
            parameters["BaseSaturation"].SetValue(GetBaseSaturation());
            parameters["BloomColour"].SetValue(GetBloomColour());

            GraphicsDevice.Textures[1] = sceneRenderTarget;

            Viewport viewport = GraphicsDevice.Viewport;

            DrawFullscreenQuad(renderTarget1, viewport.Width, viewport.Height, bloomCombineEffect, IntermediateBuffer.FinalResult);
        }


        #endregion
        #region Helper methods

        /// <summary>
        /// Method to produce a peak output in the middle of the management of the lighting
        /// adjustments. Used as an overall 'flash' - unfortunately primitive at present! 'Card 6359'
        /// </summary>
        float AddInitialSurge(float max)
        {
            float timeSinceStart = LanmeLin.GeneralMathsHelpers.MapToBetween0And1(0.0f, 0.3f, SlowMoEffectTimePosition);
            float bellOutput = LanmeLin.GeneralMathsHelpers.Curve_Bell(timeSinceStart);

            return bellOutput * max;
        }


        /// <summary>
        /// Assists the preparation of things with this bloom thing - ZDQ Specific Code - Card 6359
        /// </summary>
        float GetBloomThreshold()
        {
            return MathHelper.Lerp(BloomSettings.ZDQNormalBloom.BloomThreshold, BloomSettings.ZDQSlowMoBloom.BloomThreshold, SlowMoEffectStrength);
        }
        float GetBlurAmount()
        {
            float tmp = MathHelper.Lerp(BloomSettings.ZDQNormalBloom.BlurAmount, BloomSettings.ZDQSlowMoBloom.BlurAmount, SlowMoEffectStrength);
            
            return tmp + AddInitialSurge(0.5f);
        }
        float GetBloomIntensity()
        {
            float tmp = MathHelper.Lerp(BloomSettings.ZDQNormalBloom.BloomIntensity, BloomSettings.ZDQSlowMoBloom.BloomIntensity, SlowMoEffectStrength);

            return tmp + AddInitialSurge(1.2f);
        }
        float GetBaseIntensity()
        {
            return MathHelper.Lerp(BloomSettings.ZDQNormalBloom.BaseIntensity, BloomSettings.ZDQSlowMoBloom.BaseIntensity, SlowMoEffectStrength);
        }
        float GetBloomSaturation()
        {
            return MathHelper.Lerp(BloomSettings.ZDQNormalBloom.BloomSaturation, BloomSettings.ZDQSlowMoBloom.BloomSaturation, SlowMoEffectStrength);
        }
        float GetBaseSaturation()
        {
            return MathHelper.Lerp(BloomSettings.ZDQNormalBloom.BaseSaturation, BloomSettings.ZDQSlowMoBloom.BaseSaturation, SlowMoEffectStrength);
        }
        Vector4 GetBloomColour()
        {
            return Vector4.Lerp(BloomSettings.ZDQNormalBloom.BloomColour, BloomSettings.ZDQSlowMoBloom.BloomColour, SlowMoEffectStrength);
        }


        /// <summary>
        /// Helper for drawing a texture into a render target, using a custom shader.
        /// </summary>
        void DrawFullscreenQuad(Texture2D texture, RenderTarget2D renderTarget, Effect effect, IntermediateBuffer currentBuffer)
        {
            GraphicsDevice.SetRenderTarget(renderTarget);

            DrawFullscreenQuad(texture, renderTarget.Width, renderTarget.Height, effect, currentBuffer);
        }
        /// <summary>
        /// Helper for drawing a texture into the current rendertarget, using a custom shader.
        /// </summary>
        void DrawFullscreenQuad(Texture2D texture, int width, int height, Effect effect, IntermediateBuffer currentBuffer)
        {
            // If the user has selected one of the show intermediate buffer options, we still draw the quad to make sure the image will
            // end up on the screen, but might need to skip applying the custom pixel shader.
            if (showBuffer < currentBuffer)
            {
                effect = null;
            }

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, null, null, null, effect);

            spriteBatch.Draw(texture, new Rectangle(0, 0, width, height), Color.White);

            spriteBatch.End();
        }


        /// <summary>
        /// Computes sample weightings and texture coordinate offsets for one pass of a separable
        /// gaussian blur filter.
        /// </summary>
        void SetBlurEffectParameters(float dx, float dy)
        {
            // Look up the sample weight and offset effect parameters.
            EffectParameter weightsParameter, offsetsParameter;

            weightsParameter = gaussianBlurEffect.Parameters["SampleWeights"];
            offsetsParameter = gaussianBlurEffect.Parameters["SampleOffsets"];

            // Look up how many samples our gaussian blur effect supports.
            int sampleCount = weightsParameter.Elements.Count;

            float[] sampleWeights = new float[sampleCount];

            // The first sample always has a zero offset.
            sampleWeights[0] = ComputeGaussian(0);
            Vector2[] sampleOffsets = new Vector2[sampleCount];
            sampleOffsets[0] = new Vector2(0);

            // Maintain a sum of all the weighting values.
            float totalWeights = sampleWeights[0];

            // Add pairs of additional sample taps, positioned along a line in both directions from
            // the center.
            for (int i = 0; i < sampleCount / 2; i++)
            {
                // Store weights for the positive and negative taps.
                float weight = ComputeGaussian(i + 1);

                sampleWeights[i * 2 + 1] = weight;
                sampleWeights[i * 2 + 2] = weight;

                totalWeights += weight * 2;

                // To get the maximum amount of blurring from a limited number of pixel shader
                // samples, we take advantage of the bilinear filtering hardware inside the texture
                // fetch unit. If we position our texture coordinates exactly halfway between two
                // texels, the filtering unit will average them for us, giving two samples for the
                // price of one. This allows us to step in units of two texels per sample, rather
                // than just one at a time. The 1.5 offset kicks things off by positioning us nicely
                // in between two texels.
                float sampleOffset = i * 2 + 1.5f;

                Vector2 delta = new Vector2(dx, dy) * sampleOffset;

                // Store texture coordinate offsets for the positive and negative taps.
                sampleOffsets[i * 2 + 1] = delta;
                sampleOffsets[i * 2 + 2] = -delta;
            }

            // Normalize the list of sample weightings, so they will always sum to one.
            for (int i = 0; i < sampleWeights.Length; i++)
            {
                sampleWeights[i] /= totalWeights;
            }

            // Tell the effect about our new weighting and offset values.
            weightsParameter.SetValue(sampleWeights);
            offsetsParameter.SetValue(sampleOffsets);
        }


        /// <summary>
        /// Evaluates a single point on the gaussian falloff curve. Used for setting up the blur
        /// filter weightings.
        /// </summary>
        float ComputeGaussian(float n)
        {
            float theta = GetBlurAmount();

            return (float)(1.0 / System.Math.Sqrt(2 * System.Math.PI * theta) *
                           System.Math.Exp(-(n * n) / (2 * theta * theta)));
        }
        #endregion
    }
}

/*
 * Animates one pulsing rectangle in a 2048-unit square space. During each cycle the rectangle
 * grows from a start size to a larger end size around a fixed centre, while its brightness rises
 * and falls along a half sine. The Init variants choose the cycle length, centre and size, and
 * CreateRectangle turns those fractions into a rectangle with 1280:720 proportions. Update is
 * called once per tick: it advances the counter, publishes BlendedRect and layerAlpha, and
 * re-randomises through Init_L when a cycle completes. The colour getters turn layerAlpha into
 * tints.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace ZombieDeathQuota
{
    public class BacteriaLayer
    {
        /// <summary>
        /// Ticks elapsed in the current cycle; Update resets it to 0 through Init_L once it reaches
        /// cycleLength.
        /// </summary>
        public int cycle_anim_counter;
        public int cycleLength;
        public float layerAlpha;
        public float layerDimmer;
        private Rectangle startRect;
        private Rectangle endRect;
        public Rectangle BlendedRect;
        public Rectangle transitionToBlackRect;
        private const float TextureWidthHeight = 2048;

        public BacteriaLayer()
        {
            Clear();
            // Starts a quarter of the way into a 100-tick cycle, so the first Update gives t =
            // 26/100 and alpha = sin(0.26π) ≈ 0.73 rather than fading up from black.
            Init_ReturnFromGameScreen();
        }
        /// <summary>
        /// Leaves transitionToBlackRect alone. It also resets layerDimmer to 1, so every re-init,
        /// including the automatic one in Update, cancels a value set through SetLayerDimmer.
        /// </summary>
        private void Clear()
        {
            cycle_anim_counter = 0;
            cycleLength = 90;
            layerAlpha = 0;
            layerDimmer = 1.0f;
            startRect = new Rectangle(0, 0, 1, 1);
            endRect = new Rectangle(0, 0, 1, 1);
            BlendedRect = new Rectangle(0, 0, 1, 1);
        }
        /// <summary>
        /// Fixed centre of the space, growing from 0.1 to 0.2 of its width over 90 ticks.
        /// </summary>
        public void Init_O()
        {
            Clear();
            cycleLength = 90;       
            startRect = CreateRectangle(0.5f, 0.5f, 0.1f);
            endRect = CreateRectangle(0.5f, 0.5f, 0.2f);
        }
        public void Init()
        {
            Clear();
            cycleLength = LanmeLin.GenerateRandom.Integer(30, 90);
            float pos_x = LanmeLin.GenerateRandom.Float();
            float pos_y = LanmeLin.GenerateRandom.Float();
            float base_size = LanmeLin.GenerateRandom.Float(0.1f, 0.2f);
            startRect = CreateRectangle(pos_x, pos_y, base_size);
            endRect = CreateRectangle(pos_x, pos_y, base_size+0.1f);
        }
        /// <summary>
        /// Update calls this variant for every cycle after the first, whichever Init was used
        /// initially.
        /// </summary>
        public void Init_L()
        {
            Clear();
            cycleLength = LanmeLin.GenerateRandom.Integer(30, 90);
            float pos_x = LanmeLin.GenerateRandom.Float();
            float pos_y = LanmeLin.GenerateRandom.Float();
            float base_size = LanmeLin.GenerateRandom.Float(0.1f, 0.3f);      
            startRect = CreateRectangle(pos_x, pos_y, base_size);
            endRect = CreateRectangle(pos_x, pos_y, base_size + 0.1f);
        }
        private void SetTransitionToBlackRect()
        {
            float pos_x = LanmeLin.GenerateRandom.Float();
            float pos_y = LanmeLin.GenerateRandom.Float();
            float size = LanmeLin.GenerateRandom.Float(0.1f, 0.3f);
            transitionToBlackRect = CreateRectangle(pos_x, pos_y, size);
        }
        public void Init_ReturnFromGameScreen()
        {
            Clear();
            cycleLength = 100;
            cycle_anim_counter = 25;
            float pos_x = LanmeLin.GenerateRandom.Float();
            float pos_y = LanmeLin.GenerateRandom.Float();
            float base_size = LanmeLin.GenerateRandom.Float(0.1f, 0.2f);
            startRect = CreateRectangle(pos_x, pos_y, base_size);
            endRect = CreateRectangle(pos_x, pos_y, base_size + 0.1f);
            SetTransitionToBlackRect();
        }
        public void Init2()
        {
            Clear();
            cycleLength = LanmeLin.GenerateRandom.Integer(30, 90);
            float pos_x = LanmeLin.GenerateRandom.Float();
            float pos_y = LanmeLin.GenerateRandom.Float();
            // Gives much smaller rectangles, growing only from 1–2% to 2–3% of the width.
            float base_size = LanmeLin.GenerateRandom.Float(0.01f, 0.02f);
            startRect = CreateRectangle(pos_x, pos_y, base_size);
            endRect = CreateRectangle(pos_x, pos_y, base_size + 0.01f);
        }
        /// <summary>
        /// Example: centre (0.5, 0.5) with size 0.1 gives centre 1024, half-width 102.4 and
        /// half-height 57.6, which yields Rectangle(921, 966, 204, 115). Nothing is clamped, so
        /// centres near 0 or 1 produce rectangles that extend past the edges.
        /// </summary>
        private static Rectangle CreateRectangle(float centrepos_x, float centrepos_y, float rect_size)
        {
            float cnxt_centre_x = TextureWidthHeight * centrepos_x;
            float cnxt_centre_y = TextureWidthHeight * centrepos_y;
            float cnxt_width = TextureWidthHeight * rect_size * 0.5f;
            float cnxt_height = cnxt_width / (1280.0f / 720.0f); // maintain 720/1280 rect given size is W.
            Rectangle r = new Rectangle((int)(cnxt_centre_x - cnxt_width),
                                        (int)(cnxt_centre_y - cnxt_height),
                                        (int)(cnxt_width * 2),
                                        (int)(cnxt_height * 2));
            return r;
        }

        private float GetT()
        {
            float t = (float)cycle_anim_counter / (float)cycleLength;
            return t;
        }
        public void Update()
        {
            cycle_anim_counter++;
            // Init_L clears the counter to 0, so t starts again at 0 (alpha 0, BlendedRect at the
            // start size).
            if (cycle_anim_counter >= cycleLength)
                Init_L();
            // Integer halving. With cycleLength 45, a new transitionToBlackRect is picked at tick
            // 22, which is also when alpha is near its peak.
            if (cycle_anim_counter == cycleLength / 2)
                SetTransitionToBlackRect();
            float t = GetT();
            float angle = t * (float)Math.PI;
            // t stays in [0, 1), so alpha rises from 0 to 1 at mid-cycle and falls back toward 0.
            // For cycleLength 90, tick 45 gives alpha 1.
            layerAlpha = (float)Math.Sin(angle);
            BlendedRect = LanmeLin.GeneralMathsHelpers.RectangleLerp(ref startRect, ref endRect, t);
        }
        public Microsoft.Xna.Framework.Color GetColour()
        {
            // The three-float Color constructor leaves alpha fully opaque; only brightness follows
            // layerAlpha.
            return new Microsoft.Xna.Framework.Color(layerAlpha, layerAlpha, layerAlpha);
        }
        public Microsoft.Xna.Framework.Color GetColourDarken(float mod_colour)
        {
            return new Microsoft.Xna.Framework.Color(layerAlpha * mod_colour, layerAlpha * mod_colour, layerAlpha * mod_colour);
        }
        public Microsoft.Xna.Framework.Color GetColour(float alphaMult)
        {
            // All four channels carry the same value, for premultiplied blending. For example,
            // alphaMult 0.5, layerAlpha 0.8 and dimmer 1 give 0.4 in each channel.
            float v = alphaMult * layerAlpha * layerDimmer;
            return new Microsoft.Xna.Framework.Color(v, v, v, v);
        }
        /// <summary>
        /// The value only affects GetColour(float) and lasts until the next Clear.
        /// </summary>
        public void SetLayerDimmer(float zero_is_dim)
        {
            layerDimmer = zero_is_dim;
        }
    }
}

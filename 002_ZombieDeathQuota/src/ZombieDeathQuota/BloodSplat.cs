/*
 * Holds one screen blood splat that fades out over a countdown. InitialiseActiveBloodSplat sets
 * its position, size, colour and pattern, and Update counts life down once per call and reports
 * whether the splat is still active. GetRectangle and GetColor give the screen area and the
 * premultiplied colour used to draw it.
 */
using Microsoft.Xna.Framework;
using LanmeLin;
using Microsoft.Xna.Framework.Graphics;

namespace ZombieDeathQuota
{
    public class BloodSplat
    {
        private const float MapToScreen_Width = 1280f;
        private const float MapToScreen_Height = 720f;
        /// <summary>
        /// Both size factors are 1280, so a splat is square on screen even though positions map to
        /// 1280 by 720.
        /// </summary>
        private const float MapToScreen_SizeX = 1280f;
        private const float MapToScreen_SizeY = 1280f;
        public int life;
        public int lifeDuration;

        public Vector2 splatPos;
        public float splatSize;
        public float splatThickness;

        public Vector3 splatColour;

        public int splatPattern;

        public BloodSplat()
        {
            Clear();
        }

        public void Clear()
        {
            life = 0;
            lifeDuration = 0;
            splatPos = Vector2.Zero;
            splatSize = 0.0f;
            splatThickness = 0.0f;
            splatColour = Vector3.Zero;
            splatPattern = 0;
        }

        internal bool IsActive()
        {
            if (life > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        internal bool Update() // returns true if still active
        {
            life--;
            if (life < 0)
            {
                life = 0;
            }

            return this.IsActive();
        }

        /// <summary>
        /// life and lifeDuration both start at splat_life, so the time-of-life fraction begins at
        /// 0.
        /// </summary>
        internal void InitialiseActiveBloodSplat(int splat_life, Vector2 splat_pos, float splat_size, float splat_thickness, Vector3 splat_colour, int splat_pattern)
        {
            this.life = splat_life;
            this.lifeDuration = splat_life;
            this.splatPos = splat_pos;
            this.splatSize = splat_size;
            this.splatThickness = splat_thickness;
            this.splatColour = splat_colour;

            this.splatPattern = splat_pattern;
            // Pattern index is clamped to 0..7; for example, -2 becomes 0 and 9 becomes 7.
            if (this.splatPattern < 0)
            {
                this.splatPattern = 0;
            }
            else if (this.splatPattern > 7)
            {
                this.splatPattern = 7;
            }
        }

        internal Rectangle GetRectangle()
        {
            Rectangle rect = new Rectangle();

            // splatPos is a 0..1 screen fraction, and the rectangle is centred on it. Example:
            // position (0.5, 0.5) with size 0.1 gives a 128 by 128 rectangle at (576, 296).
            int width = (int)(splatSize * MapToScreen_SizeX);
            int height = (int)(splatSize * MapToScreen_SizeY);

            rect.X = ((int)((splatPos.X) * MapToScreen_Width))-(width/2); // allows updated splats to be placed anywhere
            rect.Y = (int)((splatPos.Y) * MapToScreen_Height)-(height/2);
            rect.Width = width;
            rect.Height = height;
            return rect;
        }
        internal Color GetColor()
        {
            // Thickness is scaled by a fade curve evaluated at the time-of-life fraction, and RGB
            // are multiplied by that alpha for premultiplied blending.
            float alpha = this.splatThickness;
            alpha *= GeneralMathsHelpers.MapTo_FadeIn_Hold_FadeOut(0.0f, 0.1f, 0.6f, 1.0f, this.GetTimeOfLife());
            return new Color(splatColour.X*alpha, splatColour.Y*alpha, splatColour.Z*alpha, alpha);
        }

        private float GetTimeOfLife() // between 0 and 1
        {
            // Runs from 0 at initialisation to 1 when life reaches 0; for example, a duration of
            // 60 with 15 left gives 0.75.
            float life_float = (float)lifeDuration - (float)life;
            return (float)life_float / (float)lifeDuration;
        }
    }
}

/*
 * Maps each ColorSchemeNames value to an RGB colour and wraps it in the XNA vector and Color
 * forms, with or without alpha. GetColour_Vec3 is the single lookup that the Vec4 and Color
 * overloads build on, and any name not listed in its switch comes back white. Byte triples pass
 * through ColourToVec3, which divides each channel by 255. Alpha follows two conventions:
 * GetColour_Color(name, alpha) keeps RGB and only sets alpha, while the _PM methods and
 * WhiteBlendPM multiply every channel by alpha for premultiplied blending.
 */
namespace ZombieDeathQuota
{
    public static class ColourScheme
    {
        /// <summary>
        /// These colours are computed once and shared by several switch cases, including the
        /// toolbar and button states.
        /// </summary>
        private static Microsoft.Xna.Framework.Vector3 TestColour_LogoOrange = ColourToVec3(255, 104, 0);
        private static Microsoft.Xna.Framework.Vector3 TestColour_LightPurple = ColourToVec3(210, 149, 249);
        private static Microsoft.Xna.Framework.Vector3 TestColour_LightBlue = ColourToVec3(149, 189, 249);
        
        /// <summary>
        /// Already premultiplied: each RGB factor is scaled by alpha. With alpha 0.5 the result is
        /// (0.5, 0.206, 0.08, 0.5).
        /// </summary>
        public static Microsoft.Xna.Framework.Color GetColour_EnemyHighlight(float alpha)
        {
            return new Microsoft.Xna.Framework.Color(1.0f * alpha, 0.412f * alpha, 0.16f * alpha, alpha);
        }

        public static Microsoft.Xna.Framework.Vector3 GetColour_Vec3(ColorSchemeNames colourName)
        {
            // Default for names without a case below.
            Microsoft.Xna.Framework.Vector3 ret = new Microsoft.Xna.Framework.Vector3(1, 1, 1);

            switch (colourName)
            {
                case ColorSchemeNames.EditorGridMajor: ret = new Microsoft.Xna.Framework.Vector3(0.22f, 0.22f, 0.22f); break;
                case ColorSchemeNames.UITextLight: ret = new Microsoft.Xna.Framework.Vector3(0.9f, 0.9f, 0.9f); break;
                case ColorSchemeNames.UITextDark: ret = new Microsoft.Xna.Framework.Vector3(0, 0, 0); break;

                case ColorSchemeNames.UIToolbarEdge: ret = ColourToVec3(20, 20, 20); break;
                // These stacked case labels share one colour, so toolbar and button selection look
                // identical, and pressing uses the logo orange.
                case ColorSchemeNames.UIToolbarSelected:
                case ColorSchemeNames.UIButtonSelected: ret = TestColour_LightBlue; break;
                case ColorSchemeNames.UIToolbarPressed:
                case ColorSchemeNames.UIButtonPressed: ret = TestColour_LogoOrange; break;

                case ColorSchemeNames.LogoOrange: ret = TestColour_LogoOrange; break;
                case ColorSchemeNames.LightPurple: ret = TestColour_LightPurple; break;
                case ColorSchemeNames.LightBlue: ret = TestColour_LightBlue; break;
                case ColorSchemeNames.LightGrey: ret = ColourToVec3(111, 111, 111); break;
                case ColorSchemeNames.LightOrange: ret = ColourToVec3(255, 154, 50); break;

                case ColorSchemeNames.ZDQ_TextRed: ret = ColourToVec3(230, 0, 0); break;
                
                case ColorSchemeNames.ZDQX_SpookyLightGreen: ret = ColourToVec3(40, 180, 225); break;
                case ColorSchemeNames.ZDQX_ScoreboardGrey: ret = new Microsoft.Xna.Framework.Vector3(0.65f, 0.65f, 0.65f); break;
            }

            return ret;
        }

        public static Microsoft.Xna.Framework.Vector4 GetColour_Vec4(ColorSchemeNames colourName, float alpha)
        {
            Microsoft.Xna.Framework.Vector4 ret = new Microsoft.Xna.Framework.Vector4(GetColour_Vec3(colourName), alpha);
            return ret;
        }

        public static Microsoft.Xna.Framework.Vector4 GetColour_Vec4(ColorSchemeNames colourName)
        {
            Microsoft.Xna.Framework.Vector4 ret = new Microsoft.Xna.Framework.Vector4(GetColour_Vec3(colourName), 1.0f);
            return ret;
        }

        public static Microsoft.Xna.Framework.Color GetColour_Color(ColorSchemeNames colourName)
        {
            // The Vector3 constructor of Color gives a fully opaque colour.
            Microsoft.Xna.Framework.Color ret = new Microsoft.Xna.Framework.Color(GetColour_Vec3(colourName));
            return ret;
        }

        public static Microsoft.Xna.Framework.Color GetColour_Color(ColorSchemeNames colourName, float alpha)
        {
            // Not premultiplied: RGB stays at full strength and only the alpha channel changes.
            Microsoft.Xna.Framework.Color ret = new Microsoft.Xna.Framework.Color(GetColour_Vec4(colourName, alpha));
            return ret;
        }

        /// <summary>
        /// Example: (255, 104, 0) becomes (1.0, 0.408, 0.0).
        /// </summary>
        private static Microsoft.Xna.Framework.Vector3 ColourToVec3(int r, int g, int b)
        {
            return new Microsoft.Xna.Framework.Vector3((float)r / 255.0f, (float)g / 255.0f, (float)b / 255.0f);
        }

        private static Microsoft.Xna.Framework.Vector3 GreyToVec3(int g)
        {
            return new Microsoft.Xna.Framework.Vector3((float)g / 255.0f, (float)g / 255.0f, (float)g / 255.0f);
        }

        public static Microsoft.Xna.Framework.Color GetColour_Color_PM(ColorSchemeNames colourName, float alpha)
        {
            // Scales RGB and alpha together. LogoOrange at alpha 0.5 gives (0.5, 0.204, 0, 0.5).
            Microsoft.Xna.Framework.Vector4 v4 = GetColour_Vec4(colourName, 1.0f) * alpha;
            Microsoft.Xna.Framework.Color ret = new Microsoft.Xna.Framework.Color(v4);
            return ret;
        }

        public static Microsoft.Xna.Framework.Color WhiteBlendPM(float alpha)
        {
            // Premultiplied white, which tints a sprite by fading it without changing its hue.
            Microsoft.Xna.Framework.Color ret = new Microsoft.Xna.Framework.Color(alpha, alpha, alpha, alpha);
            return ret;
        }


        /// <summary>
        /// The integer constructor takes byte channels and sets alpha to 255.
        /// </summary>
        public static Microsoft.Xna.Framework.Color UIColour_Shield = new Microsoft.Xna.Framework.Color(110, 156, 204);
        public static Microsoft.Xna.Framework.Color UIColour_XRayOrange = new Microsoft.Xna.Framework.Color(255, 105, 41);
    }
}

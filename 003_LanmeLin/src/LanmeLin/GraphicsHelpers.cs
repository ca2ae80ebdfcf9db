/*
 * Static graphics helpers: one builds a texture whose texels hold random direction vectors, and
 * one computes a screen rectangle centred inside a border. Neither keeps state between calls; the
 * texture helper needs a GraphicsDevice and writes all texel data in one SetData call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LanmeLin
{
    /// <summary>
    /// A class full of useful functions related to the graphics system of the game
    /// </summary>
    public static class GraphicsHelpers
    {
        delegate float TextureFunction();

        // ------------------------------------------------------------------------------------------------------

        static GraphicsHelpers()
        {
            
        }
                
        // ------------------------------------------------------------------------------------------------------

        static void FillTexture(Texture2D texture, TextureFunction texFunc)
        {
            
        }

        // ------------------------------------------------------------------------------------------------------
        
        static void FillTextureWithNoise(Texture2D texture)
        {
        }


        // ------------------------------------------------------------------------------------------------------

        static Texture2D CreateTextureFilledWithNoise(GraphicsDevice graphicsDevice, int width, int height, bool mipmap, SurfaceFormat surfaceFormat)
        {
            Texture2D texture = new Texture2D(graphicsDevice, width, height, mipmap, surfaceFormat);

            if (texture == null)
                return null;            

            return texture;
        }

        // ------------------------------------------------------------------------------------------------------

        public static Texture2D CreateTextureFilledRandomDirections(GraphicsDevice graphicsDevice, int width, int height, bool mipmap)
        {
            // The mipmap argument is overwritten, so the texture has a single level and one
            // SetData call fills it.
            mipmap = false;
            Texture2D texture = new Texture2D(graphicsDevice, width, height, mipmap, SurfaceFormat.NormalizedByte4);

            if (texture == null)
                return null;

            // One entry per texel, row-major: texel (x, y) sits at x + y * width, the layout
            // SetData takes for the top level.
            NormalizedByte4[] textureData = new NormalizedByte4[width * height];
            Vector4 dir; 

            {
                for (int y = 0; y < height; ++y)
                    for (int x = 0; x < width; ++x)
                    {
                        // w is 0; NormalizedByte4 packs each component into a signed byte covering
                        // the -1..1 range.
                        dir = new Vector4(GenerateRandom.DirectionVector(), 0);
                        textureData[x + y * width] = new NormalizedByte4(dir);
                    }
            }

            texture.SetData<NormalizedByte4>(textureData);

            return texture;
        }

        // ------------------------------------------------------------------------------------------------------


        // return a safe area on the screen , without border, measured as percentage 0-100 for the amount of the border not to be filled
        public static Rectangle CreateSafeAreaRectangle(int width, int height, int percentage_0_100)
        {
            // percentage is the share of width and height kept, and each border is half of what
            // remains. Example: 1280 x 720 at 90 gives borders 64 and 36 and a 1152 x 648
            // rectangle at (64, 36). 100 gives the full screen, 0 a zero-size rectangle at the
            // centre.
            float size100 = percentage_0_100 * 0.01f;

            float screenx = (float)width;
            float screenheight = (float)height;


            // Casting to int truncates the border, and the size is then taken as the full
            // dimension minus two borders, so 1281 wide at 90 gives border 64 and width 1153.
            int xborder = (int)((screenx - screenx * size100) * 0.5f);
            int yborder = (int)((screenheight - screenheight * size100) * 0.5f);

            Rectangle safearea;

            safearea = new Rectangle(xborder, yborder, width - xborder * 2, height - yborder * 2);

            return safearea;
        }
    }
}

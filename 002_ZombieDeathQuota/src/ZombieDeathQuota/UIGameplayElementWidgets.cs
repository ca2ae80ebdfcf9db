using Microsoft.Xna.Framework;
using LanmeLin;

namespace ZombieDeathQuota
{
    /// <summary>
    /// Small static class to handle Sprite Batch drawing rectangles - for game elements - so we
    /// can get away with just setting up position information, and the sprite atch drawing rectangle
    /// returned from here will add in the right bits to allow the drawing to work
    /// </summary>
    public static class UIGameplayElementWidgets
    {
        // Function that handles a rectangle that is to have double the width but the same height
        public static Rectangle DoubleWidth(Rectangle rect)
        {
            return new Rectangle(rect.X, rect.Y, rect.Width * 2, rect.Height);
        }


        // This function returns the appropriate rectangle for the requested widget name
        public static Rectangle Get(UIGameplayElementNames name)
        {
            switch (name)
            {
                case UIGameplayElementNames.Pistol:
                    return new Rectangle(324, 6, 47, 31);
                case UIGameplayElementNames.Shotgun:
                    return new Rectangle(0, 64, 128, 29);
                case UIGameplayElementNames.MachineGun:
                    return new Rectangle(384, 0, 64, 64);
                case UIGameplayElementNames.Rifle:
                    return new Rectangle(0, 128, 128, 37);
                case UIGameplayElementNames.FlameThrower:
                    return new Rectangle(130, 68, 89, 36);
                case UIGameplayElementNames.Grenade:
                    return new Rectangle(259, 1, 28, 39);
                case UIGameplayElementNames.FirstAid1:
                    return new Rectangle(64, 0, 30, 30);
                case UIGameplayElementNames.FirstAid2:
                    return new Rectangle(128, 0, 30, 30);
                case UIGameplayElementNames.BioHazard:
                    return new Rectangle(192, 0, 44, 40);
                case UIGameplayElementNames.WhiteSquare:
                    {
                        return Get_WhiteSquare();
                    }
                default:
                    {
                        // We wouldn't be in here normally
                        // Return something that can't be seen - and also that can be handled by sprite batch
                        // without the latter 'bawling out' in a major way
                        return Get_WhiteSquare();
                    }
            }
        }

        // This is an overload, allowing the widget callr to tell us where they want it drawn on the screen
        public static Rectangle Get(UIGameplayElementNames name, int posX, int posY)
        {
            Rectangle rect = Get(name);

            rect.X = posX;
            rect.Y = posY;

            return rect;
        }

        // Above overload, extended so if the centre point passed in should be off set by the width or height
        // of the rectangle, it will be subtracted from one value or the other
        public static Rectangle Get(UIGameplayElementNames name, int posX, int posY, bool offsetByWidth, bool offsetByHeight)
        {
            Rectangle rect = Get(name);

            rect.X = posX;
            rect.Y = posY;

            if (offsetByWidth) rect.X -= rect.Width;
            if (offsetByHeight) rect.Y -= rect.Height;

            return rect;
        }

        // Help writing plain filled shapes
        public static Rectangle Get_WhiteSquare()
        {
            return new Rectangle(131, 3, 1, 1);
        }
    }
}

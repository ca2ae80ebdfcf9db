using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using LanmeLin;

namespace ZombieDeathQuota
{
    /// <summary>
    /// Small static class to handle Sprite Batch drawing rectangles - to send out the rectangle
    /// of the badge graphics sheet when a badge is asked for
    /// </summary>
    public static class BadgesHelper
    {
        /// <summary>
        /// Provide comparison data for drawing these rectangles
        /// </summary>
        /// <param name="name">Badge name</param>
        /// <returns></returns>
        public static Rectangle GetRectangle(BadgeGraphicsNames name)
        {
            switch (name)
            {
                case BadgeGraphicsNames.ShinyStar:
                    return new Rectangle(0, 0, 320, 320);
                case BadgeGraphicsNames.BloodyStar:
                    return new Rectangle(320, 0, 320, 320);
                case BadgeGraphicsNames.SuperBloodyStar:
                    return new Rectangle(640, 0, 320, 320);
                case BadgeGraphicsNames.MultiPartStar:
                    return new Rectangle(960, 0, 320, 320);
                default:
                    return new Rectangle(0, 0, 1, 1);
            }
        }
    }
}

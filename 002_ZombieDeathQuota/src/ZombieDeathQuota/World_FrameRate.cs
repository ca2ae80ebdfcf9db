using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
 
using LanmeLin;
using GameStateManagement; // stopwatch


namespace ZombieDeathQuota
{
    /// <summary>
    /// Used as a central debug and scoring class, has references to many of the game objects
    /// </summary>
    public static partial class World
    {
        #region Public Methods - Setting

        #region Graphics Adjustment

        /// <summary>
        /// Sets 30FPS or 60 FPS
        /// </summary>
        public static void SetFrameRate(bool sixty_fps)
        {
            frameRateHasChanged = true;

            double trumper = 30.0d;
            double target_elapsed_time = 10000000.0d / (trumper / 1.001);

            double true_60fps_time = 166833.3333333333d;

            if (sixty_fps)
            {
                targetFrameRate = new TimeSpan((long)true_60fps_time);
            }
            else
            {
                targetFrameRate = new TimeSpan((long)target_elapsed_time);
            }
        }

        #endregion Graphics Adjustment

       
        #endregion Public Methods - Setting
    }
}

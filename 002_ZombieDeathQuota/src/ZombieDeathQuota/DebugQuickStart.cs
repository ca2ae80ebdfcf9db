/*
 * Debug hooks: ShouldQuickStart always returns false, CheckOver does nothing, and
 * SimulateTrialMode turns on the XNA Guide's trial-mode simulation so trial-only paths run;
 * TestValue1 is a shared float starting at zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using LanmeLin;

namespace ZombieDeathQuota
{
    public static class DebugQuickStart
    {
        public static float TestValue1 = 0f;


        internal static bool ShouldQuickStart()
        {
            return false;
        }

        public static void CheckOver()
        {
        }

        public static void SimulateTrialMode()
        {
            Guide.SimulateTrialMode = true;
        }
    }
}

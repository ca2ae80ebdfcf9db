/*
 * Three empty Release_2 marker methods; calling any of them, with or without a details string,
 * does nothing.
 */
using LanmeLin;

namespace ZombieDeathQuota
{
    public static class ReleaseChanges
    {

        public static void Release_2()
        {
        }

        public static void Release_2(string details)
        {
        }

        public static void Release_2_WorkCurrent()
        {
        }
    }
}

/*
 * Info accepts a string and returns at once, without using it.
 */
using Microsoft.Xna.Framework.Input;

using Microsoft.Xna.Framework;



namespace ZombieDeathQuota
{
    public static class ZDQII
    {
        public static void Info(string info)
        {
        }
    }
}

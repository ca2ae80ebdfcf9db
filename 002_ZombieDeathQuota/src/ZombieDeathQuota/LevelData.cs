/*
 * Holds one shared start position, set once by the static constructor to (33, 5, 28).
 */
using Microsoft.Xna.Framework;

namespace ZombieDeathQuota
{
    public static class LevelData
    {
        public static Vector3 StartPosition;
        static LevelData()
        {
            StartPosition = new Vector3(33.0f, 5f, 28.0f);
        }
    }
}

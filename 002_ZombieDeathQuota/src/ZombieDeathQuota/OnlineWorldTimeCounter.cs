/*
 * Declares a class whose only member is a parameterless constructor.
 */
using Microsoft.Xna.Framework;

namespace ZombieDeathQuota
{
    public class OnlineWorldTimeCounter
    {
        public OnlineWorldTimeCounter()
        {
        }
    }
}

/*
 * Holds an OnlinePauseMenu class that has only an empty parameterless constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameStateManagement;

namespace ZombieDeathQuota
{
    public class OnlinePauseMenu
    {

        public OnlinePauseMenu()
        {
        }
    }
}

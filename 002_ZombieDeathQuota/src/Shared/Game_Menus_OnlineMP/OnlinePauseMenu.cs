using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameStateManagement;
using RendavanXNAPatternsV4;

namespace ZombieDeathQuota
{
    public class OnlinePauseMenu
    {

        public OnlinePauseMenu()
        {
        }
    }
}

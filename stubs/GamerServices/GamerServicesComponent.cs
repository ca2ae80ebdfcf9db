// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices (Xbox LIVE), which MonoGame does not have.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
	public class GamerServicesComponent : GameComponent
	{
		public GamerServicesComponent(Game game)
			: base(game)
		{
		}
	}
}

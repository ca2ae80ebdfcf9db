// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices (Xbox LIVE), which MonoGame does not have: its Update
// raises the guide's events in the game's frame (an accepted invitation, NetworkSession.InviteAccepted).
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;

namespace Microsoft.Xna.Framework.GamerServices
{
	public class GamerServicesComponent : GameComponent
	{
		public GamerServicesComponent(Game game)
			: base(game)
		{
		}

		public override void Update(GameTime gameTime)
		{
			NetworkSession.RaiseInviteAccepted();
		}
	}
}

// Stand-in for XNA 4.0's InviteAcceptedEventArgs (a LIVE game invitation accepted): what
// NetworkSession.InviteAccepted hands on when a test accepts an invitation (Guide.AcceptInviteForTests).
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
	public class InviteAcceptedEventArgs : EventArgs
	{
		internal InviteAcceptedEventArgs(SignedInGamer gamer, bool is_current_session)
		{
			Gamer = gamer;
			IsCurrentSession = is_current_session;
		}

		public SignedInGamer Gamer { get; }

		public bool IsCurrentSession { get; }
	}
}

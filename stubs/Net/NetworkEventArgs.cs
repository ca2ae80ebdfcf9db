// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net event arguments of NetworkSession's events: GamerJoined,
// GamerLeft, HostChanged, SessionEnded, GameStarted and GameEnded.
using System;

namespace Microsoft.Xna.Framework.Net
{
	public class GamerJoinedEventArgs : EventArgs
	{
		internal GamerJoinedEventArgs(NetworkGamer gamer)
		{
			Gamer = gamer;
		}

		public NetworkGamer Gamer { get; }
	}

	public class GamerLeftEventArgs : EventArgs
	{
		internal GamerLeftEventArgs(NetworkGamer gamer)
		{
			Gamer = gamer;
		}

		public NetworkGamer Gamer { get; }
	}

	public class HostChangedEventArgs : EventArgs
	{
		internal HostChangedEventArgs(NetworkGamer old_host, NetworkGamer new_host)
		{
			OldHost = old_host;
			NewHost = new_host;
		}

		public NetworkGamer OldHost { get; }

		public NetworkGamer NewHost { get; }
	}

	public class NetworkSessionEndedEventArgs : EventArgs
	{
		internal NetworkSessionEndedEventArgs(NetworkSessionEndReason end_reason)
		{
			EndReason = end_reason;
		}

		public NetworkSessionEndReason EndReason { get; }
	}

	public class GameStartedEventArgs : EventArgs
	{
	}

	public class GameEndedEventArgs : EventArgs
	{
	}
}

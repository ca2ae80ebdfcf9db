// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net AvailableNetworkSession and AvailableNetworkSessionCollection:
// what NetworkSession.Find returns, a snapshot of open sessions of this process that NetworkSession.Join can enter.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
	public sealed class AvailableNetworkSession
	{
		internal AvailableNetworkSession(SharedSession session, List<SignedInGamer> local_gamers)
		{
			Session = session;
			LocalGamers = local_gamers;
			OpenPublicGamerSlots = session.OpenPublicGamerSlots;
			CurrentGamerCount = session.Gamers.Count;
		}

		internal SharedSession Session { get; }

		/// <summary>The gamers given to Find: Join makes them the members of the new view.</summary>
		internal List<SignedInGamer> LocalGamers { get; }

		public int OpenPublicGamerSlots { get; }

		public int CurrentGamerCount { get; }
	}

	public sealed class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
	{
		internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> sessions)
			: base(sessions)
		{
		}

		public void Dispose()
		{
		}
	}
}

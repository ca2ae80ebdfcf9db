// Part of the stand-in for XNA 4.0's Microsoft.Xna.Framework.Net (no network, no LIVE matchmaking): the sessions
// of this process. A SharedSession is one session as all its views (NetworkSession objects, one per "machine") share it.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
	/// <summary>One member of a session, whichever view looks at it.</summary>
	internal sealed class SharedGamer
	{
		public byte Id;
		public SignedInGamer SignedInGamer;
		public NetworkSession View;	// the view (machine) the gamer joined through
	}

	internal sealed class SharedSession
	{
		/// <summary>The registry: every session of this process that has not ended.</summary>
		public static readonly List<SharedSession> Registry = new List<SharedSession>();

		public NetworkSessionType Type;
		public int MaxGamers;
		public int PrivateGamerSlots;
		public NetworkSessionProperties Properties;
		public NetworkSessionState State = NetworkSessionState.Lobby;
		public bool AllowJoinInProgress;
		public bool AllowHostMigration;
		public SharedGamer Host;
		public readonly List<SharedGamer> Gamers = new List<SharedGamer>();
		public readonly List<NetworkSession> Views = new List<NetworkSession>();
		byte nextId;

		public int OpenPublicGamerSlots
		{
			get { return Math.Max(0, MaxGamers - PrivateGamerSlots - Gamers.Count); }
		}

		/// <summary>Whether that many more gamers may join it through a new view.</summary>
		public bool CanJoin(int gamer_count, bool use_private_slots)
		{
			bool state_allows = State == NetworkSessionState.Lobby || (State == NetworkSessionState.Playing && AllowJoinInProgress);
			int free_slots = use_private_slots ? MaxGamers - Gamers.Count : OpenPublicGamerSlots;
			return state_allows && gamer_count <= free_slots;
		}

		/// <summary>A new member joining through that view; every view sees it join on its next Update.</summary>
		public void AddGamer(SignedInGamer signed_in_gamer, NetworkSession view)
		{
			if (Gamers.Count >= MaxGamers)
			{
				throw new InvalidOperationException("The network session is full.");
			}
			foreach (SharedGamer member in Gamers)
			{
				if (member.SignedInGamer == signed_in_gamer)
				{
					throw new InvalidOperationException("The gamer is already in the network session.");
				}
			}
			SharedGamer gamer = new SharedGamer { Id = nextId++, SignedInGamer = signed_in_gamer, View = view };
			Gamers.Add(gamer);
			if (Host == null)
			{
				Host = gamer;
			}
			foreach (NetworkSession each_view in Views)
			{
				each_view.SeeJoin(gamer);
			}
		}

		/// <summary>A view's gamers leave; the others see them go. The host leaving hands the host on to the gamer who
		/// joined first among those left, with host migration, or else ends the session.</summary>
		public void RemoveView(NetworkSession view)
		{
			Views.Remove(view);
			bool host_leaves = Host != null && Host.View == view;
			SharedGamer new_host = host_leaves && AllowHostMigration ? Gamers.Find(gamer => gamer.View != view) : null;
			for (int i = Gamers.Count - 1; i >= 0; i--)
			{
				SharedGamer gamer = Gamers[i];
				if (gamer.View == view)
				{
					Gamers.RemoveAt(i);
					foreach (NetworkSession each_view in Views)
					{
						each_view.SeeLeave(gamer, gamer == Host ? new_host : null);
					}
				}
			}
			if (new_host != null)
			{
				Host = new_host;
			}
			else if (host_leaves)
			{
				End(NetworkSessionEndReason.HostEndedSession);
			}
			if (Views.Count == 0)
			{
				Registry.Remove(this);
			}
		}

		public void End(NetworkSessionEndReason reason)
		{
			if (State == NetworkSessionState.Ended)
			{
				return;
			}
			State = NetworkSessionState.Ended;
			Registry.Remove(this);
			foreach (NetworkSession view in Views)
			{
				view.SeeEnd(reason);
			}
		}
	}
}

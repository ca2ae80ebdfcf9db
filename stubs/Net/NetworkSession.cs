// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net.NetworkSession (an Xbox LIVE / System Link session). There is
// no network here: sessions live in this process (SharedSession.Registry) and each NetworkSession object is one
// machine's view of one, so a second view (Join) acts as another machine. Events and data arrive on Update.
// An invitation is accepted only by a test's own call (Guide.AcceptInviteForTests); InviteAccepted is raised on
// GamerServicesComponent.Update. With AllowHostMigration, the host's view leaving hands the host on to the gamer who
// joined first among those left, and the other views raise HostChanged.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
	public sealed class NetworkSession : IDisposable
	{
		readonly SharedSession shared;
		readonly List<NetworkGamer> allGamers = new List<NetworkGamer>();
		readonly List<LocalNetworkGamer> localGamers = new List<LocalNetworkGamer>();
		readonly List<NetworkGamer> remoteGamers = new List<NetworkGamer>();
		List<Action> pending = new List<Action>();	// events and packets for the next Update, in order
		bool hasLeft;	// this view's gamers are out of the session (disposed or kicked)
		static SharedSession invitedSession;	// the session of the invitation last accepted
		static SignedInGamer invitedGamer;	// who accepted it, until InviteAccepted is raised

		NetworkSession(SharedSession shared)
		{
			this.shared = shared;
			Machine = new NetworkMachine(this);
			AllGamers = new GamerCollection<NetworkGamer>(allGamers);
			LocalGamers = new GamerCollection<LocalNetworkGamer>(localGamers);
			RemoteGamers = new GamerCollection<NetworkGamer>(remoteGamers);
		}

		public static event EventHandler<InviteAcceptedEventArgs> InviteAccepted;

		public event EventHandler<GamerJoinedEventArgs> GamerJoined;
		public event EventHandler<GamerLeftEventArgs> GamerLeft;
		public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;
		public event EventHandler<GameStartedEventArgs> GameStarted;
		public event EventHandler<GameEndedEventArgs> GameEnded;
		public event EventHandler<HostChangedEventArgs> HostChanged;

		internal NetworkMachine Machine { get; }

		public GamerCollection<NetworkGamer> AllGamers { get; }

		public GamerCollection<LocalNetworkGamer> LocalGamers { get; }

		public GamerCollection<NetworkGamer> RemoteGamers { get; }

		public NetworkSessionProperties SessionProperties
		{
			get { return shared.Properties; }
		}

		public NetworkSessionState SessionState
		{
			get { return hasLeft ? NetworkSessionState.Ended : shared.State; }
		}

		public bool IsHost
		{
			get { return !hasLeft && shared.Host != null && shared.Host.View == this; }
		}

		public bool IsDisposed { get; private set; }

		internal bool IsHostGamer(SharedGamer gamer)
		{
			return shared.Host == gamer;
		}

		/// <summary>Whether the host's view leaving hands the host on to another gamer instead of ending the session.</summary>
		public bool AllowHostMigration
		{
			get { return shared.AllowHostMigration; }
			set { shared.AllowHostMigration = value; }
		}

		public bool AllowJoinInProgress
		{
			get { return shared.AllowJoinInProgress; }
			set { shared.AllowJoinInProgress = value; }
		}

		/// <summary>A new session in the registry with the given gamers as this view's members, the first one host.</summary>
		public static NetworkSession Create(NetworkSessionType session_type, IEnumerable<SignedInGamer> local_gamers,
			int max_gamers, int private_gamer_slots, NetworkSessionProperties session_properties)
		{
			List<SignedInGamer> gamers = ListOfGamers(local_gamers);
			if (gamers.Count > max_gamers)
			{
				throw new ArgumentException("More local gamers than the session may hold.", nameof(local_gamers));
			}
			SharedSession session = new SharedSession
			{
				Type = session_type,
				MaxGamers = max_gamers,
				PrivateGamerSlots = private_gamer_slots,
				Properties = session_properties == null ? new NetworkSessionProperties() : session_properties.Copy(),
			};
			SharedSession.Registry.Add(session);
			return NewView(session, gamers);
		}

		/// <summary>The sessions of the registry of that type, open for these gamers, whose properties match.</summary>
		public static AvailableNetworkSessionCollection Find(NetworkSessionType session_type, IEnumerable<SignedInGamer> local_gamers,
			NetworkSessionProperties search_properties)
		{
			List<SignedInGamer> gamers = ListOfGamers(local_gamers);
			List<AvailableNetworkSession> found = new List<AvailableNetworkSession>();
			foreach (SharedSession session in SharedSession.Registry)
			{
				if (session.Type == session_type && session.CanJoin(gamers.Count, false) && session.Properties.Matches(search_properties))
				{
					found.Add(new AvailableNetworkSession(session, gamers));
				}
			}
			return new AvailableNetworkSessionCollection(found);
		}

		/// <summary>A new view (another machine) of a found session, with the gamers given to Find as its members.</summary>
		public static NetworkSession Join(AvailableNetworkSession available_session)
		{
			if (!available_session.Session.CanJoin(available_session.LocalGamers.Count, false))
			{
				throw new InvalidOperationException("The network session can no longer be joined.");
			}
			return NewView(available_session.Session, available_session.LocalGamers);
		}

		/// <summary>Joins, as a new view, the session of the invitation last accepted, private slots included.</summary>
		public static NetworkSession JoinInvited(IEnumerable<SignedInGamer> local_gamers)
		{
			List<SignedInGamer> gamers = ListOfGamers(local_gamers);
			if (invitedSession == null || !invitedSession.CanJoin(gamers.Count, true))
			{
				throw new InvalidOperationException("The network session of the invitation can no longer be joined.");
			}
			return NewView(invitedSession, gamers);
		}

		/// <summary>A gamer of this machine accepts an invitation to the session of that view (another machine's).</summary>
		internal static void AcceptInvite(SignedInGamer gamer, NetworkSession inviting_view)
		{
			invitedSession = inviting_view.shared;
			invitedGamer = gamer;
		}

		/// <summary>Raises InviteAccepted for an invitation accepted since the last call; the current session if a
		/// gamer signed in on this machine is already in it.</summary>
		internal static void RaiseInviteAccepted()
		{
			SignedInGamer gamer = invitedGamer;
			if (gamer == null)
			{
				return;
			}
			invitedGamer = null;
			SignedInGamerCollection this_machines_gamers = Gamer.SignedInGamers;
			bool is_current_session = invitedSession.Gamers.Exists(member => this_machines_gamers.Contains(member.SignedInGamer));
			InviteAccepted?.Invoke(null, new InviteAcceptedEventArgs(gamer, is_current_session));
		}

		static List<SignedInGamer> ListOfGamers(IEnumerable<SignedInGamer> local_gamers)
		{
			if (local_gamers == null)
			{
				throw new ArgumentNullException(nameof(local_gamers));
			}
			List<SignedInGamer> gamers = new List<SignedInGamer>(local_gamers);
			if (gamers.Count == 0 || gamers.Contains(null))
			{
				throw new ArgumentException("At least one local gamer, and no null ones, are needed.", nameof(local_gamers));
			}
			return gamers;
		}

		/// <summary>A new view sees the members already there join, then its own gamers join.</summary>
		static NetworkSession NewView(SharedSession session, List<SignedInGamer> gamers)
		{
			NetworkSession view = new NetworkSession(session);
			foreach (SharedGamer member in session.Gamers)
			{
				view.SeeJoin(member);
			}
			session.Views.Add(view);
			try
			{
				foreach (SignedInGamer gamer in gamers)
				{
					session.AddGamer(gamer, view);
				}
			}
			catch
			{
				view.Dispose();
				throw;
			}
			return view;
		}

		public void AddLocalGamer(SignedInGamer gamer)
		{
			ThrowIfGone();
			if (gamer == null)
			{
				throw new ArgumentNullException(nameof(gamer));
			}
			shared.AddGamer(gamer, this);
		}

		/// <summary>Lobby to Playing; every view raises GameStarted.</summary>
		public void StartGame()
		{
			ThrowIfGone();
			if (shared.State != NetworkSessionState.Lobby)
			{
				throw new InvalidOperationException("The game can only start from the lobby.");
			}
			shared.State = NetworkSessionState.Playing;
			foreach (NetworkSession view in shared.Views)
			{
				NetworkSession each_view = view;
				view.pending.Add(() => each_view.GameStarted?.Invoke(each_view, new GameStartedEventArgs()));
			}
		}

		/// <summary>Playing to Lobby; every view raises GameEnded.</summary>
		public void EndGame()
		{
			ThrowIfGone();
			if (shared.State != NetworkSessionState.Playing)
			{
				throw new InvalidOperationException("Only a game being played can end.");
			}
			shared.State = NetworkSessionState.Lobby;
			foreach (NetworkSession view in shared.Views)
			{
				NetworkSession each_view = view;
				view.pending.Add(() => each_view.GameEnded?.Invoke(each_view, new GameEndedEventArgs()));
			}
		}

		/// <summary>Raises the events and hands out the packets that came since the last Update, in order.</summary>
		public void Update()
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException(nameof(NetworkSession));
			}
			List<Action> due = pending;
			pending = new List<Action>();
			foreach (Action action in due)
			{
				action();
			}
		}

		/// <summary>Leaves the session: the other views see this view's gamers leave; the host leaving hands the host
		/// on or ends it.</summary>
		public void Dispose()
		{
			if (IsDisposed)
			{
				return;
			}
			Detach();
			IsDisposed = true;
			foreach (LocalNetworkGamer gamer in localGamers)
			{
				gamer.IsDisposed = true;
			}
			pending.Clear();
		}

		/// <summary>This machine is kicked (NetworkMachine.RemoveFromSession): it leaves, and its session ends for it.</summary>
		internal void Leave(NetworkSessionEndReason reason)
		{
			if (hasLeft)
			{
				return;
			}
			Detach();
			SeeEnd(reason);
		}

		void Detach()
		{
			if (hasLeft)
			{
				return;
			}
			hasLeft = true;
			shared.RemoveView(this);
			foreach (LocalNetworkGamer gamer in localGamers)
			{
				gamer.HasLeftSession = true;
			}
		}

		void ThrowIfGone()
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException(nameof(NetworkSession));
			}
			if (hasLeft)
			{
				throw new InvalidOperationException("This machine is no longer in the network session.");
			}
		}

		/// <summary>Queues the data for every local gamer of every view, with its sender as each view sees it.</summary>
		internal void Send(SharedGamer sender, byte[] data)
		{
			ThrowIfGone();
			foreach (NetworkSession view in shared.Views)
			{
				NetworkGamer from = view.Find(sender);
				foreach (LocalNetworkGamer to in view.localGamers)
				{
					LocalNetworkGamer receiver = to;
					view.pending.Add(() => receiver.Receive(data, from));
				}
			}
		}

		NetworkGamer Find(SharedGamer shared_gamer)
		{
			foreach (NetworkGamer gamer in allGamers)
			{
				if (gamer.Shared == shared_gamer)
				{
					return gamer;
				}
			}
			return null;
		}

		internal void SeeJoin(SharedGamer shared_gamer)
		{
			NetworkGamer gamer;
			if (shared_gamer.View == this)
			{
				LocalNetworkGamer local_gamer = new LocalNetworkGamer(shared_gamer);
				localGamers.Add(local_gamer);
				gamer = local_gamer;
			}
			else
			{
				gamer = new NetworkGamer(shared_gamer);
				remoteGamers.Add(gamer);
			}
			allGamers.Add(gamer);
			pending.Add(() => GamerJoined?.Invoke(this, new GamerJoinedEventArgs(gamer)));
		}

		/// <summary>A gamer leaves; the host who leaves hands on to new_host, if there is one.</summary>
		internal void SeeLeave(SharedGamer shared_gamer, SharedGamer new_host)
		{
			NetworkGamer gamer = Find(shared_gamer);
			if (gamer == null)
			{
				return;
			}
			allGamers.Remove(gamer);
			remoteGamers.Remove(gamer);
			gamer.HasLeftSession = true;
			pending.Add(() => GamerLeft?.Invoke(this, new GamerLeftEventArgs(gamer)));
			if (new_host != null)
			{
				NetworkGamer next_host = Find(new_host);
				pending.Add(() => HostChanged?.Invoke(this, new HostChangedEventArgs(gamer, next_host)));
			}
		}

		internal void SeeEnd(NetworkSessionEndReason reason)
		{
			pending.Add(() => SessionEnded?.Invoke(this, new NetworkSessionEndedEventArgs(reason)));
		}
	}
}

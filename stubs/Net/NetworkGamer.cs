// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net NetworkGamer, LocalNetworkGamer and NetworkMachine: a member
// of a session as one view (machine) sees it. Gamers that joined through that view are LocalNetworkGamers.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
	public class NetworkGamer : Gamer
	{
		internal NetworkGamer(SharedGamer shared)
			: base(shared.SignedInGamer.Gamertag)
		{
			Shared = shared;
		}

		internal SharedGamer Shared { get; }

		public byte Id
		{
			get { return Shared.Id; }
		}

		public bool IsLocal
		{
			get { return this is LocalNetworkGamer; }
		}

		public bool HasLeftSession { get; internal set; }

		public bool IsHost
		{
			get { return Shared.View.IsHostGamer(Shared); }
		}

		/// <summary>There is no voice chat here: nobody has a headset, talks or is muted.</summary>
		public bool HasVoice
		{
			get { return false; }
		}

		public bool IsTalking
		{
			get { return false; }
		}

		public bool IsMutedByLocalUser
		{
			get { return false; }
		}

		/// <summary>The machine (view) this gamer joined through.</summary>
		public NetworkMachine Machine
		{
			get { return Shared.View.Machine; }
		}
	}

	public sealed class LocalNetworkGamer : NetworkGamer
	{
		readonly Queue<(byte[] Data, NetworkGamer Sender)> received = new Queue<(byte[], NetworkGamer)>();

		internal LocalNetworkGamer(SharedGamer shared)
			: base(shared)
		{
		}

		public SignedInGamer SignedInGamer
		{
			get { return Shared.SignedInGamer; }
		}

		public bool IsDataAvailable
		{
			get { return received.Count > 0; }
		}

		internal void Receive(byte[] data, NetworkGamer sender)
		{
			received.Enqueue((data, sender));
		}

		/// <summary>Puts the oldest packet in the reader and returns its length and its sender.</summary>
		public int ReceiveData(PacketReader reader, out NetworkGamer sender)
		{
			if (received.Count == 0)
			{
				throw new InvalidOperationException("No network data is available.");
			}
			(byte[] data, NetworkGamer from) = received.Dequeue();
			reader.Load(data);
			sender = from;
			return data.Length;
		}

		/// <summary>Sends the writer's bytes to every gamer of the session (this one too) and empties the writer.</summary>
		public void SendData(PacketWriter writer, SendDataOptions options)
		{
			Shared.View.Send(Shared, writer.TakeData());
		}

		/// <summary>Sends the whole array to every gamer of the session (this one too).</summary>
		public void SendData(byte[] data, SendDataOptions options)
		{
			Shared.View.Send(Shared, (byte[])data.Clone());
		}

		/// <summary>There is no voice chat here.</summary>
		public void EnableSendVoice(NetworkGamer remote_gamer, bool enable)
		{
		}
	}

	public sealed class NetworkMachine
	{
		readonly NetworkSession view;

		internal NetworkMachine(NetworkSession view)
		{
			this.view = view;
		}

		/// <summary>Kicks this machine: its gamers leave, and its view's session ends (RemovedByHost).</summary>
		public void RemoveFromSession()
		{
			view.Leave(NetworkSessionEndReason.RemovedByHost);
		}
	}
}

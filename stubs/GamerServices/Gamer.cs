// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices Gamer, SignedInGamer and GamerPrivileges (Xbox LIVE
// profiles): each connected gamepad has a signed-in, LIVE-enabled, non-guest profile named "Player1".."Player4".
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
	public abstract class Gamer
	{
		static readonly SignedInGamer[] padGamers = new SignedInGamer[4];

		internal Gamer(string gamertag)
		{
			Gamertag = gamertag;
		}

		public string Gamertag { get; }

		public string DisplayName
		{
			get { return Gamertag; }
		}

		public bool IsDisposed { get; internal set; }

		/// <summary>Whatever the game keeps with the gamer (its SessionMember).</summary>
		public object Tag { get; set; }

		/// <summary>The profiles of the pads connected now (GamePad.GetState(pad).IsConnected); the same object each time for a pad.</summary>
		public static SignedInGamerCollection SignedInGamers
		{
			get
			{
				List<SignedInGamer> gamers = new List<SignedInGamer>();
				for (PlayerIndex pad = PlayerIndex.One; pad <= PlayerIndex.Four; pad++)
				{
					if (GamePad.GetState(pad).IsConnected)
					{
						int i = (int)pad;
						if (padGamers[i] == null)
						{
							padGamers[i] = new SignedInGamer(pad, "Player" + (i + 1));
						}
						gamers.Add(padGamers[i]);
					}
				}
				return new SignedInGamerCollection(gamers);
			}
		}
	}

	public sealed class SignedInGamer : Gamer
	{
		static readonly GamerPrivileges allPrivileges = new GamerPrivileges();

		/// <summary>Internal so that tests can also make the profiles of another "machine".</summary>
		internal SignedInGamer(PlayerIndex player_index, string gamertag)
			: base(gamertag)
		{
			PlayerIndex = player_index;
		}

		public PlayerIndex PlayerIndex { get; }

		public bool IsGuest
		{
			get { return false; }
		}

		public bool IsSignedInToLive
		{
			get { return true; }
		}

		public GamerPrivileges Privileges
		{
			get { return allPrivileges; }
		}
	}

	public sealed class GamerPrivileges
	{
		internal GamerPrivileges()
		{
		}

		public bool AllowOnlineSessions
		{
			get { return true; }
		}

		public bool AllowPurchaseContent
		{
			get { return true; }
		}
	}
}

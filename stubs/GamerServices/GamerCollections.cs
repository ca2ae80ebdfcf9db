// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices GamerCollection<T> and SignedInGamerCollection:
// read-only lists of gamers (the network session's lists are live views of its own lists).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
	public class GamerCollection<T> : ReadOnlyCollection<T> where T : Gamer
	{
		internal GamerCollection(IList<T> gamers)
			: base(gamers)
		{
		}
	}

	public sealed class SignedInGamerCollection : GamerCollection<SignedInGamer>
	{
		internal SignedInGamerCollection(IList<SignedInGamer> gamers)
			: base(gamers)
		{
		}

		/// <summary>The profile signed in on that pad, or null if nobody is.</summary>
		public SignedInGamer this[PlayerIndex player_index]
		{
			get
			{
				foreach (SignedInGamer gamer in this)
				{
					if (gamer.PlayerIndex == player_index)
					{
						return gamer;
					}
				}
				return null;
			}
		}
	}
}

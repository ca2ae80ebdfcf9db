// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net.NetworkSessionProperties: eight optional integers that
// describe a session and, given to Find, filter the sessions found.
namespace Microsoft.Xna.Framework.Net
{
	public class NetworkSessionProperties
	{
		readonly int?[] values = new int?[8];

		public int? this[int key]
		{
			get { return values[key]; }
			set { values[key] = value; }
		}

		internal NetworkSessionProperties Copy()
		{
			NetworkSessionProperties copy = new NetworkSessionProperties();
			values.CopyTo(copy.values, 0);
			return copy;
		}

		/// <summary>True when every property the filter sets has the same value here.</summary>
		internal bool Matches(NetworkSessionProperties filter)
		{
			if (filter == null)
			{
				return true;
			}
			for (int key = 0; key < values.Length; key++)
			{
				if (filter.values[key].HasValue && filter.values[key] != values[key])
				{
					return false;
				}
			}
			return true;
		}
	}
}

/*
 * Keeps a set of distinct ints as the keys of a Dictionary whose stored values are always 0, so
 * Count reports distinct values.
 */
using System.Collections.Generic;

namespace LanmeLin.Collections
{
	public class SetIntCollection
	{
		private Dictionary<int, int> dictionary;
	
		public int Count
		{
			get { return dictionary.Count; }
		}

		public bool IsEmpty
		{
			get { return dictionary.Count == 0; }
		}

		public SetIntCollection()
		{
			dictionary = new Dictionary<int, int>();
		}
		
		public void Add(int i)
		{
			// The indexer assignment overwrites instead of throwing, so adding a value already
			// present changes nothing.
			dictionary[i] = 0;
		}

		public bool Contains(int i)
		{
			return dictionary.ContainsKey(i);
		}

		public void Clear()
		{
			dictionary.Clear();
		}
	}
}

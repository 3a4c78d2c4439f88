/*
 * Keeps a set of distinct event names and creates its backing list only on the first non-empty
 * Add; each member that reads the list treats a missing list as empty.
 */
using System;

namespace Wisej.Base
{

	/// <summary>
	/// Collection of wired event names.
	/// </summary>
	public class WiredEvents : System.Collections.ICollection
	{

		private System.Collections.Generic.List<string> list;

		private void EnsureList()
		{
			if (list == null)
				list = new System.Collections.Generic.List<string>();
		}

		public int Count
		{
			get
			{
				if (list == null) return 0;
				return list.Count;
			}
		}

		public void Add(params string[] collection)
		{
			if (collection != null &&
				collection.Length > 0)
			{
				EnsureList();

				for (int i = 0; i < collection.Length; i++)
				{
					var name = collection[i];
					// Duplicates, whether within the call or already held, are skipped: adding
					// "a", "b", "a" to an empty set leaves two names.
					if (!list.Contains(name))
						list.Add(name);
				}

				// Shrinks the capacity to the count after each batch, so the list holds no spare
				// slots.
				list.TrimExcess();
			}
		}

		public void Remove(string name)
		{
			if (list == null) return;
			list.Remove(name);
		}

#region ICollection

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			if (list == null) return new string[0].GetEnumerator();
			return list.GetEnumerator();
		}

		object System.Collections.ICollection.SyncRoot
		{
			get { return this; }
		}

		bool System.Collections.ICollection.IsSynchronized
		{
			get { return false; }
		}

		void System.Collections.ICollection.CopyTo(Array array, int index)
		{
			if (list == null) return;
			((System.Collections.ICollection)list).CopyTo(array, index);
		}

#endregion

	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	public partial class ListView
	{
		/// <summary>
		/// Represents the collection of checked indices in the ListView.
		/// </summary>
		public class CheckedIndexCollection
			: IList<int>
		{
			private ListView owner;

			/// <summary>
			/// Initializes a new instance of the <see cref="CheckedIndexCollection"/> class.
			/// </summary>
			/// <param name="owner">The owner.</param>
			public CheckedIndexCollection(ListView owner)
			{
				this.owner = owner;
			}

			/// <summary>
			/// The items.
			/// </summary>
			public int this[int index]
			{
				get
				{
					// Finds the index-th checked item by scanning items in order; for example,
					// with items 1, 4 and 6 checked, index 1 returns 4. Throws when fewer items
					// are checked.
					if (index < 0)
						throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));

					int indexFound = 0;

					ListViewItemCollection items = owner.Items;
					int totalItemCount = items.Count;
					for (int i = 0; i < totalItemCount; i++)
					{
						if (items[i].Checked)
						{
							if (indexFound == index)
								return i;

							indexFound++;
						}
					}
					throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));
				}
			}

			/// <summary>
			/// Gets the number of checked items and therefore the number of elements contained in this CheckedIndexCollection.
			/// </summary>
			public int Count
			{
				get
				{
					// Without checkboxes the count is 0 even if items carry Checked set; the
					// indexer and enumerator do not make this check.
					if (!owner.CheckBoxes)
						return 0;

					int count = 0;
					foreach(var item in owner.Items)
					{
						if (item != null && item.Checked)
							count++;
					}

					return count;
				}
			}

			/// <summary>
			/// Returns true if this collection is read-only
			/// </summary>
			public bool IsReadOnly
			{
				get { return true; }
			}

			/// <summary>
			/// Determines if the specified index is the index of a checked item in the ListView.
			/// </summary>
			public bool Contains(int checkedIndex)
			{
				return owner.Items[checkedIndex].Checked;
			}

			/// <summary>
			/// Returns the zero-based index of the specified index of the checked item within the collection.
			/// </summary>
			public int IndexOf(int checkedIndex)
			{
				int indexFound = 0;

				ListViewItemCollection items = owner.Items;
				int totalItemCount = items.Count;
				// The scan stops at checkedIndex, so an unchecked or out-of-range index returns
				// -1. For example, with items 1, 4, 6 checked, IndexOf(4) returns 1.
				for (int i = 0; i <= checkedIndex && i < totalItemCount; i++)
				{
					if (items[i].Checked)
					{
						if (i == checkedIndex)
							return indexFound;

						indexFound++;
					}
				}

				// Not found
				return -1;
			}

			/// <summary>
			/// Returns an enumerator that can be used to iterate through the CheckedIndexCollection   object.
			/// </summary>
			public IEnumerator<int> GetEnumerator()
			{
				// Enumerates a snapshot list, so checking or unchecking items during iteration
				// does not affect it.
				var arrCheckedIndices = new List<int>();
				ListViewItemCollection items = owner.Items;
				int totalItemCount = items.Count;
				for (int i = 0; i < totalItemCount; i++)
				{
					if (items[i].Checked)
						arrCheckedIndices.Add(i);
				}
				return arrCheckedIndices.GetEnumerator();
			}

			void ICollection<int>.Add(int item)
			{
				throw new NotSupportedException();
			}

			void ICollection<int>.Clear()
			{
				throw new NotSupportedException();
			}

			void ICollection<int>.CopyTo(int[] array, int index)
			{
				ListViewItemCollection items = owner.Items;
				int totalItemCount = items.Count;
				for (int i = 0; i < totalItemCount; i++)
				{
					if (items[i].Checked)
						array[index++] = i;
				}
			}

			bool ICollection<int>.Remove(int item)
			{
				throw new NotSupportedException();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			#region List<int> functions
			int IList<int>.this[int index]
			{
				get
				{
					return this[index];
				}
				set
				{
					throw new NotSupportedException();
				}
			}

			void IList<int>.Insert(int index, int item)
			{
				throw new NotSupportedException();
			}

			void IList<int>.RemoveAt(int index)
			{
				throw new NotSupportedException();
			}
			#endregion

		}
	}
}

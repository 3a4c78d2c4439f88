using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using Wisej.Base;

namespace Wisej.Web
{
	public partial class ListView
	{
		#region Class SelectedIndexCollection

		/// <summary>
		/// Represents the collection of the indexes of the selected items in a <see cref="ListView"/>.
		/// </summary>
		/// <remarks>
		/// The collection holds no list of its own: it reads and changes the selection state of the owner's items.
		/// </remarks>
		[ListBindable(false)]
		[ApiCategory("Lists & Grids/ListView")]
		public class SelectedIndexCollection : IList<int>
		{
			private ListView owner;

			internal SelectedIndexCollection(ListView owner)
			{
				this.owner = owner;
			}

			/// <summary>
			/// Gets the number of selected items.
			/// </summary>
			public int Count
			{
				get { return this.owner.GetItemStateCount(ItemStateSelected); }
			}

			/// <summary>
			/// Gets the index of the item at the specified position in the selection.
			/// </summary>
			/// <param name="index">The position in the selection.</param>
			public int this[int index]
			{
				get
				{
					if (index < 0 || index >= this.Count)
						throw new ArgumentOutOfRangeException(nameof(index), SR.GetString("InvalidArgument", nameof(index), index));

					return this.owner.GetItemStateIndex(index, ItemStateSelected);
				}
				set
				{
					throw new NotSupportedException();
				}
			}

			/// <summary>
			/// Gets a value indicating whether the collection is read-only.
			/// </summary>
			public bool IsReadOnly
			{
				get { return false; }
			}

			/// <summary>
			/// Selects the item at the specified index.
			/// </summary>
			/// <param name="itemIndex">The index of the item.</param>
			/// <returns>The number of selected items.</returns>
			public int Add(int itemIndex)
			{
				this.owner.SetItemState(itemIndex, ItemStateSelected, true, true);
				return this.Count;
			}

			/// <summary>
			/// Deselects the item at the specified index.
			/// </summary>
			/// <param name="itemIndex">The index of the item.</param>
			public void Remove(int itemIndex)
			{
				this.owner.SetItemState(itemIndex, ItemStateSelected, false, true);
			}

			/// <summary>
			/// Deselects all the items.
			/// </summary>
			public void Clear()
			{
				this.owner.ClearSelection();
			}

			/// <summary>
			/// Determines whether the item at the specified index is selected.
			/// </summary>
			/// <param name="selectedIndex">The index of the item.</param>
			public bool Contains(int selectedIndex)
			{
				return this.owner.GetItemState(selectedIndex)[ItemStateSelected];
			}

			/// <summary>
			/// Returns the position in the selection of the item at the specified index, or -1.
			/// </summary>
			/// <param name="selectedIndex">The index of the item.</param>
			public int IndexOf(int selectedIndex)
			{
				return this.owner.GetItemStatePosition(selectedIndex, ItemStateSelected);
			}

			/// <summary>
			/// Copies the selected indexes to an array.
			/// </summary>
			/// <param name="array">The destination array.</param>
			/// <param name="index">The index in the destination array where the copy starts.</param>
			public void CopyTo(int[] array, int index)
			{
				this.owner.GetItemStateIndexes(ItemStateSelected).CopyTo(array, index);
			}

			/// <summary>
			/// Returns an enumerator over a snapshot of the selected indexes.
			/// </summary>
			public IEnumerator<int> GetEnumerator()
			{
				return ((IEnumerable<int>)this.owner.GetItemStateIndexes(ItemStateSelected)).GetEnumerator();
			}

			void ICollection<int>.Add(int itemIndex)
			{
				Add(itemIndex);
			}

			bool ICollection<int>.Remove(int itemIndex)
			{
				if (!Contains(itemIndex))
					return false;

				Remove(itemIndex);
				return true;
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			void IList<int>.Insert(int index, int item)
			{
				throw new NotSupportedException();
			}

			void IList<int>.RemoveAt(int index)
			{
				throw new NotSupportedException();
			}
		}

		#endregion
	}
}

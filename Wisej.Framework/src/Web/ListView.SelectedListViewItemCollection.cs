using System;
using System.Collections;
using System.Collections.Generic;

using Wisej.Base;

namespace Wisej.Web
{
	public partial class ListView
	{
		/// <summary>
		/// Represents a collection of selected <see cref='ListViewItem'/>s in the <see cref='ListView'/>.
		/// </summary>
		/// <remarks>
		/// The collection reads the selection of the owner's items; adding or removing an item selects or deselects it.
		/// </remarks>
		public partial class SelectedListViewItemCollection
		{
			private ListView owner;

			internal SelectedListViewItemCollection(ListView owner)
			{
				this.owner = owner;
			}

			/// <summary>
			/// Gets the selected item at the specified position in the selection.
			/// </summary>
			/// <param name="index">The position in the selection.</param>
			public ListViewItem this[int index]
			{
				get
				{
					CheckNotVirtual();
					return this.owner.Items[this.owner.SelectedIndices[index]];
				}
			}

			/// <summary>
			/// Gets the number of selected items.
			/// </summary>
			public int Count
			{
				get { return this.owner.SelectedIndices.Count; }
			}

			/// <summary>
			/// Gets a value indicating whether the collection is read-only.
			/// </summary>
			public bool IsReadOnly
			{
				get { return false; }
			}

			/// <summary>
			/// Selects the item.
			/// </summary>
			/// <param name="item">An item of the owner <see cref="ListView"/>.</param>
			/// <returns>The position of the item in the selection.</returns>
			public int Add(ListViewItem item)
			{
				CheckNotVirtual();

				if (item == null || item.ListView != this.owner)
					throw new ArgumentException(SR.GetString("InvalidArgument", nameof(item), item), nameof(item));

				item.Selected = true;
				return IndexOf(item);
			}

			/// <summary>
			/// Deselects the item.
			/// </summary>
			/// <param name="item">The item to deselect.</param>
			/// <returns>true if the item was selected.</returns>
			public bool Remove(ListViewItem item)
			{
				if (!Contains(item))
					return false;

				item.Selected = false;
				return true;
			}

			/// <summary>
			/// Deselects all the items.
			/// </summary>
			public void Clear()
			{
				this.owner.ClearSelection();
			}

			/// <summary>
			/// Determines whether the item is selected.
			/// </summary>
			/// <param name="item">The item to locate.</param>
			public bool Contains(ListViewItem item)
			{
				CheckNotVirtual();
				return item != null && item.ListView == this.owner && item.Selected;
			}

			/// <summary>
			/// Returns the position of the item in the selection, or -1 when it is not selected.
			/// </summary>
			/// <param name="item">The item to locate.</param>
			public int IndexOf(ListViewItem item)
			{
				if (!Contains(item))
					return -1;

				return this.owner.SelectedIndices.IndexOf(item.Index);
			}

			/// <summary>
			/// Copies the selected items to an array.
			/// </summary>
			/// <param name="array">The destination array.</param>
			/// <param name="index">The index in the destination array where the copy starts.</param>
			public void CopyTo(ListViewItem[] array, int index)
			{
				foreach (var item in this)
					array[index++] = item;
			}

			/// <summary>
			/// Returns an enumerator over a snapshot of the selected items.
			/// </summary>
			public IEnumerator<ListViewItem> GetEnumerator()
			{
				CheckNotVirtual();

				var list = new List<ListViewItem>();
				var items = this.owner.Items;
				foreach (var index in this.owner.SelectedIndices)
					list.Add(items[index]);

				return list.GetEnumerator();
			}

			private void CheckNotVirtual()
			{
				if (this.owner.VirtualMode)
					throw new InvalidOperationException(SR.GetString("ListViewCantAccessSelectedItemsCollectionWhenInVirtualMode"));
			}

			ListViewItem IList<ListViewItem>.this[int index]
			{
				get { return this[index]; }
				set { throw new NotSupportedException(); }
			}

			void ICollection<ListViewItem>.Add(ListViewItem item)
			{
				Add(item);
			}

			bool IList.IsFixedSize
			{
				get { return false; }
			}

			bool ICollection.IsSynchronized
			{
				get { return false; }
			}

			object ICollection.SyncRoot
			{
				get { return this; }
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}
	}
}

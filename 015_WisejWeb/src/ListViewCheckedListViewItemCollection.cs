using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	public partial class ListView
	{
		/// <summary>
		/// <para>Represents the collection of checked <see cref='Wisej.Web.ListViewItem'/> objects 
		///    in the <see cref='Wisej.Web.ListView'/>
		///    .</para>
		/// </summary>
		[ListBindable(false)]
		public class CheckedListViewItemCollection : IList<ListViewItem>
		{
			private ListView owner;

			/// <summary>
			/// Initializes a new instance of the <see cref="CheckedListViewItemCollection"/> class.
			/// </summary>
			/// <param name="owner">The owner.</param>
			public CheckedListViewItemCollection(ListView owner)
			{
				this.owner = owner;
			}

			/// <summary>
			/// Gets the item at the specified zero-based index in the collection.
			/// </summary>
			public ListViewItem this[int index]
			{
				get
				{
					if (owner.VirtualMode)
						throw new InvalidOperationException(SR.GetString("ListViewCantAccessCheckedItemsCollectionWhenInVirtualMode"));

					// Maps the position among checked items to the item index through
					// CheckedIndices; out-of-range positions throw from there.
					return owner.Items[owner.CheckedIndices[index]];
				}
			}

			/// <summary>
			/// Gets the checked item with the specified key.
			/// </summary>
			public ListViewItem this[string key]
			{
				get
				{
					if (owner.VirtualMode)
						throw new InvalidOperationException(SR.GetString("ListViewCantAccessCheckedItemsCollectionWhenInVirtualMode"));

					if (string.IsNullOrEmpty(key))
					{
						return null;
					}

					int itemIndex = IndexOfKey(key);
					if (itemIndex > -1)
					{
						return this[itemIndex];
					}

					return null;
				}
			}

			/// <summary>
			/// Returns the number of checked items this object contains
			/// </summary>
			public int Count
			{
				get
				{
					return owner.CheckedIndices.Count;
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
			/// Returns true if the specified item is checked.
			/// </summary>
			public bool Contains(ListViewItem item)
			{
				if (owner.VirtualMode)
					throw new InvalidOperationException(SR.GetString("ListViewCantAccessCheckedItemsCollectionWhenInVirtualMode"));

				// Items belonging to another ListView are never reported as contained, even if
				// checked.
				return (item != null && item.ListView == owner && item.Checked);
			}

			/// <summary>
			/// Returns true if there is a checked item with the same key value as the 
			///    specified value.
			/// </summary>
			public virtual bool ContainsKey(string key)
			{
				if (owner.VirtualMode)
					throw new InvalidOperationException(SR.GetString("ListViewCantAccessCheckedItemsCollectionWhenInVirtualMode"));

				return (IndexOfKey(key) > -1);
			}

			/// <summary>
			/// Returns the zero-based index of a specified check item.
			/// </summary>
			public int IndexOf(ListViewItem item)
			{
				if (owner.VirtualMode)
					throw new InvalidOperationException(SR.GetString("ListViewCantAccessCheckedItemsCollectionWhenInVirtualMode"));

				if (item == null || !item.Checked)
				{
					return -1;
				}

				// The result is the position among checked items, not the item's index in Items.
				return owner.CheckedIndices.IndexOf(item.Index);
			}

			/// <summary>
			/// The zero-based index of the first occurrence of the item with the specified
			///    key.
			/// </summary>
			public virtual int IndexOfKey(string key)
			{
				if (owner.VirtualMode)
					throw new InvalidOperationException(SR.GetString("ListViewCantAccessCheckedItemsCollectionWhenInVirtualMode"));

				if (string.IsNullOrEmpty(key))
				{
					return -1;
				}

				int index = -1;
				ListViewItemCollection items = owner.Items;
				int totalItemCount = items.Count;
				for (int i = 0; i < totalItemCount; i++)
				{
					ListViewItem item = items[i];

					if (item != null && item.Checked)
					{
						index++;

						// Keys match item names ignoring case; the first checked match wins and
						// its position among checked items is returned.
						if (string.Equals(item.Name, key, StringComparison.OrdinalIgnoreCase))
						{
							return index;
						}
					}
				}

				return -1;
			}

			/// <summary>
			/// Returns an enumerator that can be used to iterate through the CheckedListViewItemCollection object.
			/// </summary>
			public IEnumerator<ListViewItem> GetEnumerator()
			{
				// Builds a snapshot, so changing check states while enumerating does not break
				// iteration.
				var checkedItems = new List<ListViewItem>();
				ListViewItemCollection items = owner.Items;
				int totalItemCount = items.Count;
				for (int i = 0; i < totalItemCount; i++)
				{
					if (items[i].Checked)
						checkedItems.Add(items[i]);
				}
				return checkedItems.GetEnumerator();
			}

			void ICollection<ListViewItem>.Add(ListViewItem item)
			{
				throw new NotSupportedException();
			}

			void ICollection<ListViewItem>.Clear()
			{
				throw new NotSupportedException();
			}

			void ICollection<ListViewItem>.CopyTo(ListViewItem[] array, int index)
			{
				ListViewItemCollection coll = owner.Items;
				int count = coll.Count;
				for (int i=0; i < count; i++)
				{
					if (coll[i].Checked)
						array[index++] = coll[i];
				}
			}

			bool ICollection<ListViewItem>.Remove(ListViewItem item)
			{
				throw new NotSupportedException();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			#region List<ListViewItem> functions
			ListViewItem IList<ListViewItem>.this[int index]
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

			void IList<ListViewItem>.Insert(int index, ListViewItem item)
			{
				throw new NotSupportedException();
			}

			void IList<ListViewItem>.RemoveAt(int index)
			{
				throw new NotSupportedException();
			}
			#endregion
		}
	}
}

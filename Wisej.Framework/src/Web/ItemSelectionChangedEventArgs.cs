/*
 * Describes one item's selection change: the item, its index and its new selected state.
 */
using System;

namespace Wisej.Web
{
	[ApiCategory("Lists & Grids/ListView")]
	public class ItemSelectionChangedEventArgs : EventArgs
	{
		public ItemSelectionChangedEventArgs(ListViewItem item, int itemIndex, bool isSelected) {
			this.Item = item;
			this.ItemIndex = itemIndex;
			this.IsSelected = isSelected;
		}

		public bool IsSelected { get; private set; }
		public ListViewItem Item { get; private set; }
		public int ItemIndex { get; private set; }
		/// <summary>
		/// Only the item is appended; the index and selection state are left out of the text.
		/// </summary>
		public override string ToString() {
			return base.ToString() + ", Item: " + this.Item;
		}
	}
}

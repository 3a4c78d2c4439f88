/*
 * Passes the item whose checked state changed to handlers.
 */
using System;

namespace Wisej.Web
{
	[ApiCategory("Lists & Grids/ListView")]
	public class ItemCheckedEventArgs : EventArgs
	{
		public ItemCheckedEventArgs(ListViewItem item) {
			this.Item = item;
		}
		public ListViewItem Item { get; private set; }

		/// <summary>
		/// A null item leaves nothing after the Item label.
		/// </summary>
		public override string ToString() {
			return base.ToString() + ", Item: " + this.Item;
		}
	}
}

/*
 * Passes the list item under a hovering pointer to handlers; ToString appends that item to the
 * base text.
 */
using System;

namespace Wisej.Web
{
	[ApiCategory("Lists & Grids/ListView")]
	public class ItemMouseHoverEventArgs : EventArgs
	{
		public ItemMouseHoverEventArgs(ListViewItem item) {
			this.Item = item;
		}
		public ListViewItem Item { get; private set; }

		public override string ToString() {
			return base.ToString() + ", Item: " + this.Item;
		}
	}
}

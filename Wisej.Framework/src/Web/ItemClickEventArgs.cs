/*
 * Mouse data for a clicked list item; the internal constructor keeps pointer position and role,
 * while the public one zeroes position and passes no role.
 */
namespace Wisej.Web
{
	[ApiCategory("Lists & Grids/ListView")]
	public class ItemClickEventArgs : MouseEventArgs
	{
		internal ItemClickEventArgs(ListViewItem item, MouseButtons button, int clicks, int x, int y, string role = null) : base(button, clicks, x, y, 0, role) {
			this.Item = item;
		}

		public ItemClickEventArgs(ListViewItem item, MouseButtons button, int clicks) : base(button, clicks, 0, 0, 0, null) {
			this.Item = item;
		}
		public ListViewItem Item { get; private set; }

		public override string ToString() {
			return base.ToString() + ", Item: " + this.Item + ", Clicks: " + this.Clicks.ToString();
		}
	}
}

using System;
namespace Wisej.Web {
    /// <summary>
    /// Provides data for item click events of a <see cref="ListView"/>.
    /// </summary>
    public class ItemClickEventArgs : EventArgs {
        #region Constructors

        /// <summary>
        /// Internal overload that also records the role of the element raising the click; role
        /// defaults to null when the caller has none.
        /// </summary>
        internal ItemClickEventArgs(ListViewItem item, MouseButtons button, int clicks, string role = null) {
            Item = item;
            Button = button;
			Clicks = clicks;
			Role = role;
        }

		/// <summary>
		/// Public overload leaves Role unset, so Role is always null for instances built here.
		/// </summary>
		public ItemClickEventArgs(ListViewItem item, MouseButtons button, int clicks) {
			Item = item;
			Button = button;
			Clicks = clicks;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the item that was clicked.
		/// </summary>
		public ListViewItem Item { get; private set; }

		/// <summary>
		/// The clicked mouse button.
		/// </summary>
		public MouseButtons Button { get; private set; }

		/// <summary>
		/// Gets the number of times the item was clicked.
		/// </summary>
		public int Clicks { get; private set; }

		/// <summary>
		/// Gets the Aria role of the event emitter.
		/// </summary>
		public string Role { get; private set; }

		#endregion

		#region Methods

		public override string ToString() {
			// Button and Role are not included in the text.
			return base.ToString() + ", Item: " + Item + ", Clicks: " + Clicks;
		}

		#endregion
	}
}

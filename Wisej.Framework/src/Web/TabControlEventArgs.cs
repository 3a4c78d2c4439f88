using System;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the <see cref="TabControl"/> events not related to canceling, such as the 
	/// <see cref="TabControl.Selected"/> and <see cref="TabControl.ControlAdded"/> events.
	/// </summary>
	[ApiCategory("Containers/TabControl")]
	public class TabControlEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TabControlEventArgs"/> class.
		/// </summary>
		/// <param name="tabPage"></param>
		/// <param name="tabPageIndex"></param>
		/// <param name="action"></param>
		public TabControlEventArgs(TabPage tabPage, int tabPageIndex, TabControlAction action)
			: base()
		{
			// Nothing is validated: tabPage may be null and tabPageIndex may be any integer, so
			// handlers must check both before using them as a page or an index.
			this.TabPage = tabPage;
			this.TabPageIndex = tabPageIndex;
			this.Action = action;
		}

		/// <summary>
		/// Returns the action that occurred.
		/// </summary>
		public TabControlAction Action { get; private set; }

		/// <summary>
		/// Returns the <see cref="TabPage"/> associated withe the action.
		/// </summary>
		public TabPage TabPage { get; private set; }

		/// <summary>
		/// Returns the index of the <see cref="TabPage"/> associated with the action.
		/// </summary>
		public int TabPageIndex { get; private set; }

	}
}

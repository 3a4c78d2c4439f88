using System.ComponentModel;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the <see cref="TabControl.Deselecting"/> and <see cref="TabControl.Selecting"/> events.
	/// </summary>
	[ApiCategory("Containers/TabControl")]
	public class TabControlCancelEventArgs : CancelEventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TabControlCancelEventArgs"/> class.
		/// </summary>
		/// <param name="tabPage"></param>
		/// <param name="tabPageIndex"></param>
		/// <param name="cancel"></param>
		/// <param name="action"></param>
		public TabControlCancelEventArgs(TabPage tabPage, int tabPageIndex, bool cancel, TabControlAction action)
            : base(cancel)
        {
			// The base CancelEventArgs keeps the initial cancel value, and handlers may flip it to
			// stop the selection change.
			this.Action = action;
			this.TabPage = tabPage;
			// This overload has no target index, so NewTabPageIndex is set to -1 to mean "not
			// specified", matching the property's documented sentinel.
			this.NewTabPageIndex = -1;
			this.TabPageIndex = tabPageIndex;
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="TabControlCancelEventArgs"/> class.
		/// </summary>
		/// <param name="tabPage"></param>
		/// <param name="tabPageIndex"></param>
		/// <param name="newTabPageIndex"></param>
		/// <param name="cancel"></param>
		/// <param name="action"></param>
		public TabControlCancelEventArgs(TabPage tabPage, int tabPageIndex, int newTabPageIndex, bool cancel, TabControlAction action)
			: base(cancel)
		{
			// Every argument is stored as given, with no range check. Callers must pass -1
			// themselves when no new index applies, otherwise handlers cannot tell it is missing.
			this.Action = action;
			this.TabPage = tabPage;
			this.TabPageIndex = tabPageIndex;
			this.NewTabPageIndex = newTabPageIndex;
		}

		/// <summary>
		/// Returns the action that occurred.
		/// </summary>
		public TabControlAction Action { get; private set; }

		/// <summary>
		/// Returns the <see cref="TabPage"/> associated withe the action.
		/// </summary>
		public TabPage TabPage{ get; private set; }

		/// <summary>
		/// Returns the index of the <see cref="TabPage"/> associated with the action.
		/// </summary>
		public int TabPageIndex { get; private set; }

		/// <summary>
		/// Returns the new index of the <see cref="TabPage"/>, or -1 when not specified.
		/// </summary>
		public int NewTabPageIndex { get; private set; }
	}
}

using System;

namespace Wisej.Web
{
	/// <summary>
	/// Specifies the event type for events that occur when a button on a ToolBar control is clicked.
	/// </summary>
	public class ToolBarButtonClickEventArgs : EventArgs
	{
		/// <summary>
		/// The button is stored as given and is never checked for null, so handlers should not
		/// assume a value.
		/// </summary>
		public ToolBarButtonClickEventArgs(ToolBarButton button)
		{
			Button = button;
		}

		/// <summary>
		/// Gets the <see cref="ToolBarButton"/> clicked.
		/// </summary>
		public ToolBarButton Button { get; private set; }
	}
}

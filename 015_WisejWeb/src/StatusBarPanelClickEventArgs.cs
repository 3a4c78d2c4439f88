using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the StatusBarPanelClick event.
	/// </summary>
	public class StatusBarPanelClickEventArgs : MouseEventArgs
	{
		/// <summary>
		/// Create a new instance of the StatusBarPanelClickEventArgs class.
		/// </summary>
		/// <param name="statusBarPanel">The <see cref="StatusBarPanel"/> being clicked.</param>
		/// <param name="button">One of the MouseButtons values indicating which mouse button was pressed.</param>
		/// <param name="clicks">The number of times the mouse button was pressed.</param>
		/// <param name="x">The x-coordinate of a mouse click, in pixels.</param>
		/// <param name="y">The y-coordinate of a mouse click, in pixels.</param>
		public StatusBarPanelClickEventArgs(StatusBarPanel statusBarPanel, MouseButtons button, int clicks, int x, int y)
			: base(button, clicks, x, y, 0)
		{
			// The panel is stored as given and is not checked for null. The mouse data is kept by
			// the base class.
			this.StatusBarPanel = statusBarPanel;
		}

		/// <summary>
		/// Create a new instance of the StatusBarPanelClickEventArgs class.
		/// </summary>
		/// <param name="statusBarPanel">The <see cref="StatusBarPanel"/> being clicked.</param>
		/// <param name="button">One of the MouseButtons values indicating which mouse button was pressed.</param>
		/// <param name="clicks">The number of times the mouse button was pressed.</param>
		/// <param name="x">The x-coordinate of a mouse click, in pixels.</param>
		/// <param name="y">The y-coordinate of a mouse click, in pixels.</param>
		/// <param name="role">The role of the element that raised the event.</param>
		public StatusBarPanelClickEventArgs(StatusBarPanel statusBarPanel, MouseButtons button, int clicks, int x, int y, string role)
			: base(button, clicks, x, y, 0, role)
		{
			// Same as the overload above, but also passes the role of the clicked element to the
			// base class.
			this.StatusBarPanel = statusBarPanel;
		}

		/// <summary>
		/// Create a new instance of StatusBarPanelClickEventArgs using the data sent by the client.
		/// </summary>
		/// <param name="args">The event arguments sent by the client.</param>
		public StatusBarPanelClickEventArgs(WisejEventArgs args)
			: base(args)
		{
			// Parameters is dynamic, so Panel is bound at run time. If the client data has no
			// matching member or an incompatible type, this throws when the event is built rather
			// than at compile time.
			this.StatusBarPanel = args.Parameters.Panel;
		}

		/// <summary>
		/// Gets a reference to the <see cref="StatusBarPanel"/> the user has clicked.
		/// </summary>
		public StatusBarPanel StatusBarPanel { get; private set; }
	}
}

using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the <see cref="StatusBar.PanelClick"/> event.
	/// </summary>
	[ApiCategory("Containers/StatusBar")]
	public class StatusBarPanelClickEventArgs : MouseEventArgs
	{
		//*********************************************************************/
		/// <summary>
		/// Initializes a new instance of the <see cref="StatusBarPanelClickEventArgs"/> class.
		/// </summary>
		public StatusBarPanelClickEventArgs(StatusBarPanel statusBarPanel, MouseButtons button, int clicks, int x, int y)
			: base(button, clicks, x, y, 0)
		{
			// The wheel delta is always passed as zero, because a panel click never carries wheel
			// movement.
			this.StatusBarPanel = statusBarPanel;
		}

		//*********************************************************************/
		/// <summary>
		/// Initializes a new instance of the <see cref="StatusBarPanelClickEventArgs"/> class.
		/// </summary>
		public StatusBarPanelClickEventArgs(StatusBarPanel statusBarPanel, MouseButtons button, int clicks, int x, int y, string role)
			: base(button, clicks, x, y, 0, role)
		{
			this.StatusBarPanel = statusBarPanel;
		}

		//*********************************************************************/
		/// <summary>
		/// Initializes a new instance of the <see cref="StatusBarPanelClickEventArgs"/> class.
		/// </summary>
		public StatusBarPanelClickEventArgs(WisejEventArgs args)
			: base(args)
		{
			// The panel comes from the event parameters; the base constructor sets one click and
			// keeps the browser's coordinates without converting them.
			this.StatusBarPanel = args.Parameters.Panel;
		}

		//*********************************************************************/
		/// <summary>
		/// The <see cref="StatusBarPanel"/> that was clicked.
		/// </summary>
		public StatusBarPanel StatusBarPanel { get; private set; }
	}
}

using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the click events of a <see cref="DesktopTaskBarItem" />.
	/// </summary>
	public class DesktopTaskBarItemClickEventArgs : MouseEventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DesktopTaskBarItemClickEventArgs"/> class.
		/// </summary>
		/// <param name="item"></param>
		/// <param name="button"></param>
		/// <param name="clicks"></param>
		public DesktopTaskBarItemClickEventArgs(DesktopTaskBarItem item, MouseButtons button = MouseButtons.Left, int clicks = 1)
			: base(button, clicks, 0, 0, 0)
		{
			this.Item = item;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DesktopTaskBarItemClickEventArgs"/> class.
		/// </summary>
		/// <param name="item"></param>
		/// <param name="args"></param>
		/// <param name="clicks"></param>
		internal DesktopTaskBarItemClickEventArgs(DesktopTaskBarItem item, WisejEventArgs args, int clicks)
			: base(args, clicks)
		{
			this.Item = item;
		}

		/// <summary>
		/// Gets the <see cref="DesktopTaskBarItem"/> associated with this event.
		/// </summary>
		public DesktopTaskBarItem Item { get; private set; }
	}
}

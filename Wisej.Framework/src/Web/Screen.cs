using System.Drawing;

namespace Wisej.Web {
	/// <summary>
	/// Represents the display area of the client browser.
	/// </summary>
	public static class Screen {

		/// <summary>
		/// Gets the working area of the display: the size of the client browser.
		/// </summary>
		public static Rectangle WorkingArea {
			get { return new Rectangle(Point.Empty, Application.Browser?.Size ?? Size.Empty); }
		}
	}
}

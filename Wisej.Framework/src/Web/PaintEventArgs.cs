using System;
using System.Drawing;

namespace Wisej.Web
{
	/// <summary>
	/// Contains information about a control paint event.
	/// </summary>
	[ApiCategory("General/Control")]
	public class PaintEventArgs : System.EventArgs
	{

		//*********************************************************************/
		/// <summary>
		/// Initializes a new instance of the <see cref='PaintEventArgs'/> class. 
		/// </summary>
		public PaintEventArgs(Graphics graphics, Rectangle clipRect)
		{
			// Graphics is required, but the clip rectangle may be empty.
			if (graphics == null)
				throw new ArgumentNullException("graphics");

			this.Graphics = graphics;
			this.ClipRectangle = clipRect;
		}

		//*********************************************************************/
		/// <summary>
		/// Gets the rectangle in which to paint.
		/// </summary>
		public Rectangle ClipRectangle { get; private set; }

		//*********************************************************************/
		/// <summary>
		/// Gets the graphics used to paint.
		/// </summary>
		public Graphics Graphics { get; private set; }
	}
}

namespace Wisej.Web
{
	using System;
	using System.Drawing;

	/// <summary>
	/// Provides data for the Paint event.
	/// </summary>
	public class PaintEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of <see cref="PaintEventArgs"/>.
		/// </summary>
		/// <param name="graphics">Graphics object used to paint.</param>
		/// <param name="clipRect">Rectangle in which to paint.</param>
		public PaintEventArgs(Graphics graphics, Rectangle clipRect)
		{
			// Only the graphics argument is checked; any rectangle, including an empty one, is
			// accepted.
			if (graphics == null)
			{
				throw new ArgumentNullException(nameof(graphics));
			}

			Graphics = graphics;
			ClipRectangle = clipRect;
		}

		/// <summary>
		/// Rectangle structure that represents the rectangle in which to paint.
		/// </summary>
		public Rectangle ClipRectangle { get; private set; }

		/// <summary>
		/// Graphics object used to paint.
		/// </summary>
		public Graphics Graphics { get; private set; }
	}
}

/*
 * Clickable regions over the editor. The base class holds a rectangle and the hand cursor, and its
 * Draw does nothing. FoldedAreaMarker outlines its rectangle and keeps a line value.
 * StyleVisualMarker keeps a Style and inherits the empty Draw.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Wisej.TextEditor
{
	class VisualMarker
	{
		public readonly Rectangle rectangle;

		public VisualMarker(Rectangle rectangle)
		{
			this.rectangle = rectangle;
		}

		public virtual void Draw(Graphics gr, Pen pen)
		{
		}

		public virtual Cursor Cursor
		{
			get { return Cursors.Hand; }
		}
	}


	class FoldedAreaMarker : VisualMarker
	{
		/// <summary>
		/// Stored unchanged from the constructor; it is not used for drawing.
		/// </summary>
		public readonly int iLine;

		public FoldedAreaMarker(int iLine, Rectangle rectangle)
			: base(rectangle)
		{ this.iLine = iLine; }

		public override void Draw(Graphics gr, Pen pen)
		{
			gr.DrawRectangle(pen, rectangle);
		}
	}


	class StyleVisualMarker : VisualMarker
	{
		public Style Style { get; private set; }

		public StyleVisualMarker(Rectangle rectangle, Style style)
			: base(rectangle)
		{
			this.Style = style;
		}
	}
}

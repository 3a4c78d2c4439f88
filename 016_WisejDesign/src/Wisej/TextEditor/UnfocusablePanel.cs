/*
 * Owner-drawn panel, hidden from the toolbox, that cannot take focus. It paints a vertical
 * gradient, a one-pixel border in BorderColor and an optional caption in ForeColor.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Wisej.TextEditor
{
	[ToolboxItem(false)]
	class UnfocusablePanel : UserControl
	{
		public Color BackColor2 { get; set; }
		public Color BorderColor { get; set; }
		public string Text { get; set; }
		public StringAlignment TextAlignment { get; set; }

		public UnfocusablePanel()
		{
			// Clearing Selectable keeps the panel out of focus selection.
			SetStyle(ControlStyles.Selectable, false);
			// All drawing happens in OnPaint with no separate background erase, and it is buffered
			// off-screen to avoid flicker.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			// At a 90° angle the gradient runs top to bottom, from BackColor2 to BackColor; the
			// fill and border both use Width-1 by Height-1, so they cover the same box.
			using (var brush = new LinearGradientBrush(ClientRectangle, BackColor2, BackColor, 90f))
				e.Graphics.FillRectangle(brush, 0, 0, this.ClientSize.Width - 1, this.ClientSize.Height - 1);
			using (var pen = new Pen(BorderColor))
				e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
			if (!string.IsNullOrEmpty(Text))
			{
				// The caption is always centred vertically; the horizontal placement comes from
				// TextAlignment. The 1-pixel inset keeps it inside the border.
				var sf = new StringFormat();
				sf.Alignment = TextAlignment;
				sf.LineAlignment = StringAlignment.Center;
				using (var brush = new SolidBrush(this.ForeColor))
					e.Graphics.DrawString(Text, Font, brush, new RectangleF(1, 1, ClientSize.Width - 2, ClientSize.Height - 2), sf);
			}
		}
	}
}

using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;
using System.Drawing.Drawing2D;
using Wisej.Core;
using Wisej.Design;

namespace Wisej.Design.Controls
{
	/// <summary>
	/// This Custom Control created to show a Rounded Button.
	/// <para>
	/// Defines the <see cref="RoundedButton" />.
	/// </para>
	/// </summary>
	public class RoundedButton : Button
	{
		protected override void OnPaint(PaintEventArgs e)
		{
			// edge is the arc diameter, so each corner has radius 15.
			var edge = 30;
			// Set Anti Aliasing for smooth edges
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

			Rectangle r = new Rectangle(0, 0, this.Width, this.Height);
			GraphicsPath path = new GraphicsPath();

			path.AddArc(r.X, r.Y, edge, edge, 180, 90);
			path.AddArc(r.X + r.Width - edge, r.Y, edge, edge, 270, 90);
			path.AddArc(r.X + r.Width - edge, r.Y + r.Height - edge, edge, edge, 0, 90);
			path.AddArc(r.X, r.Y + r.Height - edge, edge, edge, 90, 90);

			// A control's Region clips both its painting and its mouse hit-testing, so clicks
			// outside the rounded corners miss the button. The Region is rebuilt on every paint so
			// it follows resizing.
			this.Region = new Region(path);

			base.OnPaint(e);
		}
	}
}

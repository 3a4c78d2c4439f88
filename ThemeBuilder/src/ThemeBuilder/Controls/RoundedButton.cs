/*
 * Clips a button to a rounded rectangle. On every paint it rebuilds a path from the current Width
 * and Height, assigns it as the control's Region, and then lets the base button draw inside that
 * shape.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Wisej.ThemeBuilder.Controls
{
    public class RoundedButton : Button
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            int radius = 30;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle rect = new Rectangle(0, 0, this.Width, this.Height);
            GraphicsPath path = new GraphicsPath();
            // Four 90-degree arcs, each 30 pixels across, start at the top-left and run clockwise;
            // the path joins them with straight edges.
            path.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
            path.AddArc(rect.X + rect.Width - radius, rect.Y, radius, radius, 270, 90);
            path.AddArc(rect.X + rect.Width - radius, rect.Y + rect.Height - radius, radius, radius, 0, 90);
            path.AddArc(rect.X, rect.Y + rect.Height - radius, radius, radius, 90, 90);
            this.Region = new Region(path);
            base.OnPaint(e);
        }
    }
}

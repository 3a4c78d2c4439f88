using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Wisej.Web.Design;

namespace Wisej.Design.ColorPicker
{
	/// <summary>
	/// Common
	/// </summary>
	internal class Util
	{
		/// <summary>
		/// Casting truncates toward zero. For example, X 2.7 becomes 2 and width 10.9 becomes 10.
		/// </summary>
		public static Rectangle Rect(RectangleF rf)
		{
			return new Rectangle()
			{
				X = (int)rf.X,
				Y = (int)rf.Y,
				Width = (int)rf.Width,
				Height = (int)rf.Height
			};
		}


		public static RectangleF Rect(Rectangle r)
		{
			return new RectangleF()
			{
				X = r.X,
				Y = r.Y,
				Width = r.Width,
				Height = r.Height
			};
		}


		public static Point Point(PointF pf)
		{
			return new Point((int)pf.X, (int)pf.Y);
		}


		/// <summary>
		/// For example, a rectangle at (10, 20) of size 30x40 has its centre at (25, 40).
		/// </summary>
		public static PointF Center(RectangleF r)
		{
			PointF pt = r.Location;
			pt.X += r.Width / 2;
			pt.Y += r.Height / 2;
			return pt;
		}


		/// <summary>
		/// A radius of zero or less draws square corners on the truncated integer rectangle.
		/// Otherwise the radius is used as the arc's width and height.
		/// </summary>
		public static void DrawFrame(Graphics dc, RectangleF r, float cornerRadius, Color color)
		{
			Pen pen = new Pen(color);

			if (cornerRadius <= 0)
			{
				dc.DrawRectangle(pen, Rect(r));
				return;
			}

			// limit cornerRadius to the size of the rect.
			cornerRadius = (float)Math.Min(cornerRadius, Math.Floor(r.Width) - 2);
			// For example, a radius of 12 on a 10.6x6.3 rectangle becomes min(12, 8) = 8, then
			// min(8, 4) = 4.
			cornerRadius = (float)Math.Min(cornerRadius, Math.Floor(r.Height) - 2);

			var p = new GraphicsPath();

			// The arcs go clockwise from the top-left corner. CloseAllFigures adds the straight
			// edges between them.
			p.AddArc(r.X, r.Y, cornerRadius, cornerRadius, 180, 90);
			p.AddArc(r.Right - cornerRadius, r.Y, cornerRadius, cornerRadius, 270, 90);
			p.AddArc(r.Right - cornerRadius, r.Bottom - cornerRadius, cornerRadius, cornerRadius, 0, 90);
			p.AddArc(r.X, r.Bottom - cornerRadius, cornerRadius, cornerRadius, 90, 90);
			p.CloseAllFigures();

			dc.DrawPath(pen, p);
		}


		/// <summary>
		/// At 270 degrees c1 is at the bottom and c2 at the top. Horizontally, c1 is at the left.
		/// Any other orientation keeps angle 0.
		/// </summary>
		public static void Draw2ColorBar(Graphics dc, RectangleF r, Orientation orientation, Color c1, Color c2)
		{
			RectangleF rc = r;
			float angle = 0;

			// height: direction from top to bottom
			// width: direction from left to right

			if (orientation == Orientation.Vertical)
				angle = 270;
			else if (orientation == Orientation.Horizontal)
				angle = 0;

			// avoid ArgumentExceptions
			if (rc.Height <= 0 || rc.Width <= 0)
				return;

			var b = new LinearGradientBrush(rc, c1, c2, angle);

			dc.FillRectangle(b, rc);
			b.Dispose();
		}


		/// <summary>
		/// The result runs c1, c2, c3 from bottom to top, or from left to right. The halves meet in
		/// c2.
		/// </summary>
		public static void Draw3ColorBar(Graphics dc, RectangleF r, Orientation orientation, Color c1, Color c2, Color c3)
		{
			RectangleF r1 = r;
			RectangleF r2 = r;
			float angle = 0;

			// height: direction from top to bottom
			// width: direction from left to right

			if (orientation == Orientation.Vertical)
			{
				// the angle for a vertical gradient is 270. We can swap the
				// start end colors to change the direction of the gradient
				// and make it upside down.
				angle = 270;

				// divide the height in two halves
				r1.Height = r1.Height / 2;
				// r2 takes whatever r1 leaves, so together the two halves always cover the full
				// height.
				r2.Height = r.Height - r1.Height;

				// start r2 where r1 has ended.
				r2.Y += r1.Height;
			}
			else if (orientation == Orientation.Horizontal)
			{
				// note that angle for an horizontal gradient is zero.
				// If we swap the colors we can make it flow in the other direction.
				angle = 0;

				// divide the width in two halves.
				r1.Width = r1.Width / 2;
				// For example, with X 0 and width 20, r2 spans 0 to 10 and r1 spans 10 to 20.
				r2.Width = r.Width - r1.Width;

				// start r1 where r2 ends
				r1.X = r2.Right;
			}

			// avoid ArgumentExceptions
			if (r1.Height > 0 && r1.Width > 0)
			{
				// we can't reverse the width so we need to call this method
				// passing the colors in the right order.
				var b2 = new LinearGradientBrush(r2, c1, c2, angle);
				var b1 = new LinearGradientBrush(r1, c2, c3, angle);

				dc.FillRectangle(b1, r1);
				dc.FillRectangle(b2, r2);
				b1.Dispose();
				b2.Dispose();
			}


			// make it look nicer: horizontal lines at the top & beginning.
			if (orientation == Orientation.Vertical)
			{
				// These edge lines are drawn even when the bar is too small to fill.
				Pen pen2 = new Pen(c2, 1);
				Pen pen3 = new Pen(c3, 1);

				// compensate for not painting the far right 1-pixels of the top bar
				dc.DrawLine(pen3, r1.Left, r1.Top, r1.Right - 1, r1.Top);
				dc.DrawLine(pen2, r2.Left, r2.Top, r2.Right - 1, r2.Top);

				pen2.Dispose();
				pen3.Dispose();
			}
			
			if (orientation == Orientation.Horizontal)
			{
				Pen pen1 = new Pen(c1, 1);
				Pen pen2 = new Pen(c2, 1);
				Pen pen3 = new Pen(c3, 1);


				// compensate for not painting the bottom 1-pixels of the left bar
				dc.DrawLine(pen1, r2.Left, r2.Top, r2.Left, r2.Bottom - 1);
				dc.DrawLine(pen2, r2.Right, r2.Top, r2.Right, r2.Bottom - 1);
				dc.DrawLine(pen3, r1.Right, r1.Top, r1.Right, r1.Bottom - 1);

				pen1.Dispose();
				pen2.Dispose();
				pen3.Dispose();
			}
		}
	}
}

using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Wisej.Web;

namespace Wisej.Design
{
	/// <summary>
	/// Arranges child controls inside an area, for the auto layout tool window.
	/// </summary>
	internal static class ControlLayoutExtensions
	{
		/// <summary>
		/// Places the children one after the other along the orientation, in their current order,
		/// with <paramref name="spacing"/> pixels before, between and after them; the row (or column)
		/// is aligned in the area, and each child is aligned across it.
		/// </summary>
		public static void LayoutChildren(this Control parent, ICollection<Control> children, Orientation orientation, Rectangle viewArea,
			int spacing, bool useMargins, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
		{
			bool horizontal = orientation == Orientation.Horizontal;
			var list = children.OrderBy(c => horizontal ? c.Left : c.Top).ToList();

			// length of the whole row along the orientation.
			int length = spacing;
			foreach (var c in list)
				length += (horizontal ? c.Width : c.Height) + spacing + (useMargins ? (horizontal ? c.Margin.Horizontal : c.Margin.Vertical) : 0);

			int pos;
			if (horizontal)
				pos = horizontalAlignment == HorizontalAlignment.Right ? viewArea.Right - length
					: horizontalAlignment == HorizontalAlignment.Center ? viewArea.Left + (viewArea.Width - length) / 2
					: viewArea.Left;
			else
				pos = verticalAlignment == VerticalAlignment.Bottom ? viewArea.Bottom - length
					: verticalAlignment == VerticalAlignment.Middle ? viewArea.Top + (viewArea.Height - length) / 2
					: viewArea.Top;
			pos += spacing;

			foreach (var c in list)
			{
				var margin = useMargins ? c.Margin : Padding.Empty;
				var bounds = c.Bounds;
				if (horizontal)
				{
					bounds.X = pos + margin.Left;
					bounds.Y = verticalAlignment == VerticalAlignment.Bottom ? viewArea.Bottom - margin.Bottom - bounds.Height
						: verticalAlignment == VerticalAlignment.Middle ? viewArea.Top + (viewArea.Height - bounds.Height) / 2
						: viewArea.Top + margin.Top;
					pos = bounds.Right + margin.Right + spacing;
				}
				else
				{
					bounds.Y = pos + margin.Top;
					bounds.X = horizontalAlignment == HorizontalAlignment.Right ? viewArea.Right - margin.Right - bounds.Width
						: horizontalAlignment == HorizontalAlignment.Center ? viewArea.Left + (viewArea.Width - bounds.Width) / 2
						: viewArea.Left + margin.Left;
					pos = bounds.Bottom + margin.Bottom + spacing;
				}
				c.Bounds = bounds;
			}
		}

		/// <summary>
		/// Docks the children one after the other to the side of the area (or each to the whole area
		/// for Fill), leaving <paramref name="spacing"/> pixels around them; the alignments do not apply.
		/// </summary>
		public static void LayoutChildren(this Control parent, ICollection<Control> children, DockStyle dock, Rectangle viewArea,
			int spacing, bool useMargins, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
		{
			var area = Rectangle.Inflate(viewArea, -spacing, -spacing);
			IEnumerable<Control> list =
				dock == DockStyle.Right ? children.OrderByDescending(c => c.Right)
				: dock == DockStyle.Bottom ? children.OrderByDescending(c => c.Bottom)
				: dock == DockStyle.Top ? children.OrderBy(c => c.Top)
				: children.OrderBy(c => c.Left);

			foreach (var c in list.ToList())
			{
				var margin = useMargins ? c.Margin : Padding.Empty;
				var inner = new Rectangle(area.X + margin.Left, area.Y + margin.Top, area.Width - margin.Horizontal, area.Height - margin.Vertical);
				var bounds = c.Bounds;
				switch (dock)
				{
					case DockStyle.Left:
						bounds = new Rectangle(inner.X, inner.Y, bounds.Width, inner.Height);
						area.X = bounds.Right + margin.Right + spacing;
						area.Width = viewArea.Right - spacing - area.X;
						break;
					case DockStyle.Right:
						bounds = new Rectangle(inner.Right - bounds.Width, inner.Y, bounds.Width, inner.Height);
						area.Width = bounds.Left - margin.Left - spacing - area.X;
						break;
					case DockStyle.Top:
						bounds = new Rectangle(inner.X, inner.Y, inner.Width, bounds.Height);
						area.Y = bounds.Bottom + margin.Bottom + spacing;
						area.Height = viewArea.Bottom - spacing - area.Y;
						break;
					case DockStyle.Bottom:
						bounds = new Rectangle(inner.X, inner.Bottom - bounds.Height, inner.Width, bounds.Height);
						area.Height = bounds.Top - margin.Top - spacing - area.Y;
						break;
					case DockStyle.Fill:
						bounds = inner;
						break;
				}
				c.Bounds = bounds;
			}
		}
	}
}

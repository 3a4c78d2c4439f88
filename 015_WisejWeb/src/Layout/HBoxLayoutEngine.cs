/*
 * Lays out the visible children of a FlexLayoutPanel in one horizontal row through a single shared
 * engine instance. GetPreferredSize reports the row's width and the tallest child's height,
 * margins and spacing included. Layout runs the default auto-size pass, then sets heights and
 * removes margins, spacing and unweighted widths from the display width. It passes the remainder
 * with the per-child fill weights to ComuputeFlexSizes and places the children left to right. It
 * then shifts them for horizontal and per-child vertical alignment and writes all bounds back at
 * the end.
 */
#region Using directives

using System;
using System.Linq;
using Wisej.Web;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

#endregion

namespace Wisej.Web.Layout
{
	/// <summary>
	/// Lays out rows of controls from left to right.
	/// </summary>
	internal class HBoxLayoutEngine : LayoutEngine
	{

		/// <summary>
		/// Single shared engine, created once by the static constructor; the private constructor
		/// means no other instance is made.
		/// </summary>
		private static HBoxLayoutEngine _instance;

		static HBoxLayoutEngine()
		{
			_instance = new HBoxLayoutEngine();
		}

		private HBoxLayoutEngine()
		{
		}

		#region HBoxLayoutEngine interface

		internal static HBoxLayoutEngine Instance
		{
			get
			{
				return _instance;
			}
		}

		#endregion

		#region LayoutEngine

		public override Size GetPreferredSize(IComponent component, Size proposedSize)
		{
			FlexLayoutPanel panel = (FlexLayoutPanel)component;
			if (panel.HasChildren)
			{
				int maxHeight = 0, totalWidth = 0;
				// Hidden children take no space and add no spacing.
				Control[] visibleChildren = panel.Controls.Where(c => c.VisibleInternal).ToArray();
				if (visibleChildren.Length > 0)
				{
					for (int i = 0; i < visibleChildren.Length;  i++)
					{
						Control child = visibleChildren[i];
						// Uses each child's current size, so a child 50x20 and one 30x40, each
						// with margins of 2 and spacing 5, give a width of 54+5+34=93 and a height
						// of 44.
						Size childPreferredSize = child.Size;
						Padding childMargin = child.Margin;
						totalWidth += childPreferredSize.Width + childMargin.Left + childMargin.Right;
						if (i < visibleChildren.Length - 1)
							totalWidth += panel.Spacing;
						maxHeight = Math.Max(maxHeight, childPreferredSize.Height + childMargin.Top + childMargin.Bottom);
					}
					proposedSize.Height = maxHeight;
					proposedSize.Width = totalWidth;
					return proposedSize;
				}
			}
			// Reached when there are no children or none is visible.
			return base.GetPreferredSize(component, proposedSize);
		}

		public override bool Layout(object container, System.Windows.Forms.LayoutEventArgs layoutEventArgs)
		{
			FlexLayoutPanel panel = (FlexLayoutPanel)container;
			bool autoSize = panel.AutoSize;
			// Every path returns the panel's AutoSize flag as the LayoutEngine result.
			if (!panel.HasChildren)
				return autoSize;

			// Runs before child.Bounds is copied below, so auto-sized children are measured first.
			DefaultLayoutEngine.LayoutAutoSizedControls(container);

			Control[] visibleChildren = panel.Controls.Where(c => c.VisibleInternal).ToArray();
			if (visibleChildren.Length == 0)
				return autoSize;

			Rectangle displayRect = panel.DisplayRectangle;

			Point nextLocation = new Point(0, 0);
			nextLocation.Y = displayRect.Y;
			nextLocation.X = displayRect.X;

			int parentWidth = displayRect.Width;
			int parentHeight = displayRect.Height;

			float totalFillWeight;
			var fillWeights = this.GetFillWeights(visibleChildren, out totalFillWeight);

			int spacing = panel.Spacing;

			// expanded child bounds.
			Rectangle[] childBounds = new Rectangle[visibleChildren.Length];

			#region Initial Autosize and Subtraction

			for (int i = 0; i < visibleChildren.Length; i++)
			{
				Control child = visibleChildren[i];

				Padding margin = child.Margin;

				// always use the preferred height, calculated during autosize.
				childBounds[i] = child.Bounds;
				if (!autoSize)
				{
					int minHeight = child.MinimumSize.Height;
					int maxHeight = child.MaximumSize.Height;

					// Without AutoSize each child fills the display height less its margins,
					// clamped to its maximum and then its minimum height; zero means no limit.
					childBounds[i].Height = parentHeight - margin.Top - margin.Bottom;
					if (maxHeight > 0)
						childBounds[i].Height = Math.Min(maxHeight, childBounds[i].Height);
					if (minHeight > 0)
						childBounds[i].Height = Math.Max(minHeight, childBounds[i].Height);
				}

				// get the fill weight of the child.
				int fillWeight = fillWeights[i];

				// adjust the parent width subtracting the preferred width.
				// leaving space for the ancors alignment.
				parentWidth -= spacing;
				parentWidth -= margin.Left;
				parentWidth -= margin.Right;

				// Weighted children keep no width here; they share what remains. For example, a
				// width of 200 with three children, spacing 5, no margins and one unweighted child
				// 40 wide leaves 200-15-40+5=150.
				if (fillWeight == 0)
					parentWidth -= childBounds[i].Width;
			}

			// put back the additional spacing...
			parentWidth += spacing;

			#endregion

			int[] sizes = ComuputeFlexSizes(visibleChildren, fillWeights, parentWidth, false);

			// The computed widths replace the copied widths of every child.
			for (int i = 0; i < visibleChildren.Length; i++) {
				childBounds[i].Width = sizes[i];
			}

			for (int i = 0; i < visibleChildren.Length; i++)
			{
				Padding margin = visibleChildren[i].Margin;

				nextLocation.Y += margin.Top;
				nextLocation.X += margin.Left;

				// link the location of the child with the
				// shared rectangle allocated by the flex layout.
				childBounds[i].Location = nextLocation;

				// Y is reset after each child, so every child starts at the display top plus its
				// own top margin.
				nextLocation.Y -= margin.Top;
				nextLocation.X += childBounds[i].Width;
				nextLocation.X += margin.Right;
				nextLocation.X += panel.Spacing;
			}

			#region Horizontal Alignment

			if (panel.HorizontalAlign != HorizontalAlignment.Left)
			{
				// Free space is measured from the last child's right margin to the display's right
				// edge; Center halves it, and any other non-Left value shifts by all of it.
				int right = childBounds[visibleChildren.Length - 1].Right + visibleChildren[visibleChildren.Length - 1].Margin.Right;
				int dx = displayRect.Right - right;
				if (panel.HorizontalAlign == HorizontalAlignment.Center)
					dx = dx / 2;

				for (int i = 0; i < visibleChildren.Length; i++)
				{
					childBounds[i].X += dx;
				}
			}

			#endregion

			#region Vertical Alignment

			for (int i = 0; i < visibleChildren.Length; i++)
			{
				// allow individual child alignment.
				Control child = visibleChildren[i];
				// Children without a Panel.AlignY entry stay at the top; Middle moves a child by
				// half of the free height and other values move it by all of it.
				VerticalAlignment aligny = (VerticalAlignment)(child.UserData["Panel.AlignY"] ?? VerticalAlignment.Top);
				if (aligny == VerticalAlignment.Top)
					continue;

				Padding margin = child.Margin;

				int dy = displayRect.Height - childBounds[i].Height - margin.Top - margin.Bottom;
				if (aligny == VerticalAlignment.Middle)
					dy = dy / 2;

				childBounds[i].Y += dy;
			}

			#endregion

			// apply changes back onto controls.
			for (int i = 0; i < visibleChildren.Length; i++)
			{
				visibleChildren[i].Bounds = childBounds[i];
			}

			return autoSize;
		}

		private int[] GetFillWeights(Control[] children, out float totalFillWeight)
		{
			// Layou Panel can have zero controls
			totalFillWeight = 0.0F;
			int[] fillWeights = new int[children.Length];

			// zero = use preferred size
			int fillWeightsIndex = 0;
			foreach (var child in children)
			{
				// A missing Panel.FillWeight entry counts as zero, which keeps the child's own
				// width.
				int weight = (int)(child.UserData["Panel.FillWeight"] ?? 0);
				fillWeights[fillWeightsIndex++] = weight;
				totalFillWeight += weight;
			}

			return fillWeights;
		}
		#endregion
	}
}

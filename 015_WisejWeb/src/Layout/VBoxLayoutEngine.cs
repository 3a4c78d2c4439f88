/*
 * Stacks the visible children of a FlexLayoutPanel from top to bottom. Layout first lets the
 * default engine size the auto-sized children. Unless the panel auto-sizes, it stretches each
 * child to the display width. It then gives the height left over to children whose
 * "Panel.FillWeight" is above zero, stacks them, and shifts them for the panel's vertical
 * alignment and each child's horizontal alignment. GetPreferredSize measures the same stack for
 * auto-sized panels.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.ComponentModel;

namespace Wisej.Web.Layout {
	internal class VBoxLayoutEngine : LayoutEngine {

		//================================================================

		private static VBoxLayoutEngine _instance;

		static VBoxLayoutEngine() {
			_instance = new VBoxLayoutEngine();
		}
		private VBoxLayoutEngine() { }

		internal static VBoxLayoutEngine Instance {
			get {
				return _instance;
			}
		}

		//================================================================

		public override Size GetPreferredSize(IComponent component, Size proposedSize) {
			var container = (FlexLayoutPanel)component;

			// Only an auto-sized panel with visible children is measured here. The height is each
			// child's height plus its vertical margins, plus Spacing between neighbours. The width
			// is the widest child plus its horizontal margins. Two children 20 and 30 high, with
			// 3-pixel top and bottom margins and Spacing 5, give 20+6+5+30+6 = 67.
			if (container.HasChildren && container.AutoSize) {

				var maxWidth = 0;
				var totalHeight = 0;

				var children = container.Controls.Where(c => c.VisibleInternal).ToArray();
				if (children.Length > 0) {
					for (int i = 0; i < children.Length; i++) {
						var child = children[i];
						var childSize = child.Size;
						var childMargin = child.Margin;

						totalHeight += childSize.Height + childMargin.Top + childMargin.Bottom;
						if (i < children.Length - 1)
							totalHeight += container.Spacing;

						maxWidth = Math.Max(maxWidth, childSize.Width + childMargin.Left + childMargin.Right);
					}

					proposedSize.Width = maxWidth;
					proposedSize.Height = totalHeight;

					return proposedSize;
				}
			}

			return base.GetPreferredSize(component, proposedSize);
		}

		public override bool Layout(object container, LayoutEventArgs layoutEventArgs) {

			var panel = (FlexLayoutPanel)container;
			var autoSize = panel.AutoSize;

			if (!panel.HasChildren)
				return autoSize;

			// layout the non-filling controls.
			DefaultLayoutEngine.LayoutAutoSizedControls(container);

			var children = panel.Controls.Where(c => c.VisibleInternal).ToArray();
			if (children.Length == 0)
				return autoSize;

			var padding = panel.Padding;
			var display = panel.DisplayRectangle;
			var pos = new Point(0, 0);

			// start at the top inside the padding.
			pos.Y = display.Top;
			pos.X = display.Left;
			var width = display.Width;
			var height = display.Height;
			float totalFillWeight = 0;
			var spacing = panel.Spacing;
			var fillWeights = GetFillWeights(children, out totalFillWeight);
			Rectangle[] bounds = new Rectangle[children.Length];

			for (int i = 0; i < children.Length; i++) {
				var child = children[i];
				var margin = child.Margin;
				bounds[i] = child.Bounds;

				// A panel that is not auto-sized stretches each child to the display width less
				// its horizontal margins, then clamps that to MinimumSize and MaximumSize where
				// they are non-zero. Display width 300 with margins 5 and 5 gives 290, and a
				// maximum of 200 clamps it to 200.
				if (!autoSize) {
					var min = child.MinimumSize.Width;
					var max = child.MaximumSize.Width;
					bounds[i].Width = width - margin.Left - margin.Right;

					if (min > 0)
						bounds[i].Width = Math.Max(min, bounds[i].Width);
					if (max > 0)
						bounds[i].Width = Math.Min(max, bounds[i].Width);
				}

				// subtract the remaining height from all the other heights.
				// the remaining height will be distributed according to the weights.
				var weight = fillWeights[i];
				// Spacing is subtracted once per child and added back once after the loop, which
				// leaves n-1 gaps. Display height 200, three children, Spacing 10, no margins and
				// one fixed 40-pixel child leave 200-30-40+10 = 140 for the two filling children.
				height -= spacing;
				height -= margin.Top;
				height -= margin.Bottom;
				if (weight == 0)
					height -= bounds[i].Height;
			}

			// reset spacing
			height += spacing;

			// distribute the remaining height to the filling controls.
			var sizes = LayoutEngine.ComuputeFlexSizes(children, fillWeights, height, true);

			for (int i = 0; i < children.Length; i++)
				bounds[i].Height = sizes[i];

			// position the controls vertically one after another.
			for (int i = 0; i < children.Length; i++) {
				var margin = children[i].Margin;
				pos.Y += margin.Top;
				pos.X += margin.Left;

				bounds[i].Location = pos;

				pos.X -= margin.Left;
				pos.Y += bounds[i].Height;
				pos.Y += margin.Bottom;
				pos.Y += panel.Spacing;
			}

			// vertical positioning.
			if (panel.VerticalAlign != VerticalAlignment.Top) {

				// The offset runs from the last child's bottom margin to the display bottom.
				// Bottom moves every child by all of it and Middle by half.
				var lastBottom = bounds[children.Length - 1].Bottom + children[children.Length - 1].Margin.Bottom;
				var remaining = display.Bottom - lastBottom;

				if (panel.VerticalAlign == VerticalAlignment.Middle)
					remaining /= 2;

				for (int i = 0; i < children.Length; i++)
					bounds[i].Y += remaining;
			}

			// horizontal child positioning.
			for (int i = 0; i < children.Length; i++) {
				var child = children[i];

				// A child's "Panel.AlignX" user data overrides the panel's HorizontalAlign.
				HorizontalAlignment alignX = child.UserData["Panel.AlignX"] ?? panel.HorizontalAlign;
				if (alignX != HorizontalAlignment.Left) {
					var margin = child.Margin;
					var remaining = display.Width - bounds[i].Width - margin.Left - margin.Right;

					if (alignX == HorizontalAlignment.Center)
						remaining /= 2;

					bounds[i].X += remaining;
				}
			}

			// assign the bounds.
			for (int i = 0; i < children.Length; i++)
				children[i].Bounds = bounds[i];

			// Returning AutoSize asks the parent to lay out again when the panel sizes itself to
			// its content.
			return autoSize;
		}

		private int[] GetFillWeights(Control[] children, out float totalFillWeight) {

			totalFillWeight = 0;

			int[] weights = new int[children.Length];
			int i = 0;
			var hasFillWeight = false;

			foreach (var child in children) {
				int weight = child.UserData["Panel.FillWeight"] ?? 0;
				weights[i++] = weight;
				totalFillWeight += weight;
				hasFillWeight |= weight > 0;
			}

			return weights;
		}
	}
}

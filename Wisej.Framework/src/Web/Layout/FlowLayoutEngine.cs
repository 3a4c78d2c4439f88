using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace Wisej.Web.Layout
{
	/// <summary>
	/// Provides an implementation of <see cref="T:System.Windows.Forms.Layout.LayoutEngine" /> for <see cref="T:System.Windows.Forms.FlowLayoutPanel" />.
	/// </summary>
	internal class FlowLayoutEngine : LayoutEngine
	{
		/// <summary>
		/// Provides methods for working with a <see cref="T:System.Windows.Forms.FlowLayoutPanel" />.
		/// </summary>
		private static FlowLayoutEngine _instance;

		/// <summary>
		/// Returns the default <see cref="T:System.Windows.Forms.Layout.FlowLayout" /> instance used on a <see cref="T:System.Windows.Forms.FlowLayoutPanel" /> control.
		/// </summary>
		internal static System.Windows.Forms.Layout.LayoutEngine GetDefaultFlowLayoutEngine()
		{
			return System.Windows.Forms.Layout.FlowLayout.Instance;
		}
		/// <summary>
		/// Holds the layout information of a control.
		/// </summary>
		private class LayoutItem
		{
			/// <summary>
			/// Creates a new instance of a LayoutItem.
			/// </summary>
			public LayoutItem(Control c, FlowLayoutPanel panel)
			{
				Control = c;
				FlowBreak = panel.GetFlowBreak(c);
				FillWeight = panel.GetFillWeight(c);
			}

			/// <summary>
			/// The control being laid out.
			/// </summary>
			public Control Control;

			/// <summary>
			/// The preferred dimensions.
			/// </summary>
			public Size PreferredSize;

			/// <summary>
			/// When true, the control is the last of the row or column.
			/// </summary>
			public bool FlowBreak;

			/// <summary>
			/// Determines the ability to stretch and fill the available space.
			/// </summary>
			public int FillWeight;
		}

		/// <summary>
		/// Initializes the singleton instance of the FlowLayoutEngine class.
		/// </summary>
		static FlowLayoutEngine()
		{
			_instance = new FlowLayoutEngine();
		}

		/// <summary>
		/// Prevents a default instance of the <see cref="FlowLayoutEngine"/> class from being created.
		/// </summary>
		private FlowLayoutEngine() : base(Default)
		{
		}

		/// <summary>
		/// Returns the singleton instance of this class.
		/// </summary>
		internal static FlowLayoutEngine Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// Returns the default FlowLayoutEngine instance.
		/// </summary>
		internal static System.Windows.Forms.Layout.LayoutEngine Default
		{
			get { return GetDefaultFlowLayoutEngine(); }
		}

		/// <summary>
		/// Returns the calculated preferred size of the control.
		/// </summary>
		public override Size GetPreferredSize(IComponent component, Size proposedSize)
		{
			var preferredSize = Size.Empty;

			var panel = (FlowLayoutPanel)component;
			if (panel.HasChildren)
			{
				var items = this.GetFillWeightItems(panel);
				if (items != null && items.Length > 0)
				{
					if (panel.FlowDirection == FlowDirection.LeftToRight ||
						panel.FlowDirection == FlowDirection.RightToLeft)
						CollectControlsInRows(
							panel,
							panel.ClientSize, items,
							out preferredSize);
					else
						CollectControlsInColumns(
							panel,
							panel.ClientSize, items,
							out preferredSize);

					// When any child has a fill weight, the preferred size comes from this
					// engine's own row or column pass against ClientSize, and proposedSize is not
					// used.
					return preferredSize;
				}
			}

			// fix prefered size when WrapContents is enabled but items don't need
			// a secondary row.
			preferredSize = this.FixGap(panel, base.GetPreferredSize(component, proposedSize));
			return preferredSize;
		}

		/// <summary>
		/// Performs the layout of the specified container control.
		/// </summary>
		public override bool Layout(object container, System.Windows.Forms.LayoutEventArgs layoutEventArgs)
		{
			var panel = (FlowLayoutPanel)container;

			// The base flow layout places and sizes the controls first. The fill-weight pass below
			// then overrides widths, heights and locations.
			base.Layout(container, layoutEventArgs);

			var items = this.GetFillWeightItems(panel);
			if (items != null && items.Length > 0)
			{
				var displaySize = panel.DisplayRectangle.Size;
				List<LayoutItem>[] lines;
				if (panel.FlowDirection == FlowDirection.LeftToRight ||
					panel.FlowDirection == FlowDirection.RightToLeft)
				{
					lines = this.CollectControlsInRows(panel, displaySize, items, out _);
					// Fill weights must be applied before arranging, because the arrange step
					// reads the final Width and Height of each control.
					this.ApplyFillWeightToRows(panel, lines);
					this.ArrangeControlRows(panel, lines);
				}
				else
				{
					lines = this.CollectControlsInColumns(panel, displaySize, items, out _);
					this.ApplyFillWeightToColumns(panel, lines);
					this.ArrangeControlColumns(panel, lines);
				}
			}
			else
			{
				// fix prefered size when WrapContents is enabled but items don't need
				// a secondary row.
				this.FixGap(panel, Size.Empty);
			}

			// let the base class decide whether to broadcast the layout event.
			return panel.AutoSize;
		}

		/// <summary>
		/// Fixes the gap that appears when WrapContents is true and items are shifted
		/// when they are not visible.
		/// </summary>
		private Size FixGap(FlowLayoutPanel panel, Size size)
		{
			// A single child, or none, cannot leave a gap between lines, so the given size is
			// returned unchanged.
			if (!panel.WrapContents || !panel.HasChildren || panel.Controls.Count < 2)
				return size;

			// get the list of visible items and compute the width and height without gaps.
			var hasFlowBreak = false;
			var items = new List<LayoutItem>();
			foreach (Control control in panel.Controls.ToArray())
			{
				if (control.VisibleInternal)
				{
					var item = new LayoutItem(control, panel);
					items.Add(item);
					hasFlowBreak = hasFlowBreak || item.FlowBreak;
				}
			}

			// we need gap control only when there are controls with flowbreak.
			if (!hasFlowBreak)
			{
				return size; 
			}

			int maxRight = 0;
			int maxBottom = 0;
			// -1 means the shift for the current line has not been computed yet. It is set by the
			// first control after a flow break.
			int offset = -1;
			int row = 0;
			int line = 0;
			bool gap = false;

			if (panel.FlowDirection == FlowDirection.LeftToRight ||
				panel.FlowDirection == FlowDirection.RightToLeft
			)
			{
				// we need to shift the controls many times to get the location right
				// before a gap appears between controls.
				for (int i = 0; i < items.Count; i++)
				{
					var item = items[i];
					var control = item.Control;

					if (gap)
					{
						if (offset == -1)
							offset = row + control.Margin.Top - control.Top;
						control.Top += offset;
					}

					if (item.FlowBreak)
					{
						row = 0;
						// Reset so that the next line computes its own shift against the new row
						// bottom.
						offset = -1;
						gap = true;

						// we need to consider the whole line.
						for (int j = 0; j <= i; j++)
						{
							// This scans every item up to i, not only the current line, because
							// earlier lines may already have been shifted. Row is the lowest
							// bottom, including the bottom margin.
							row = Math.Max(row, items[j].Control.Bottom + items[j].Control.Margin.Bottom);
						}
					}

					maxRight = Math.Max(maxRight, control.Right + control.Margin.Right);
					maxBottom = Math.Max(maxBottom, control.Bottom + control.Margin.Bottom);
				}
			}
			else
			{
				for (int i = 0; i < items.Count; i++)
				{
					var item = items[i];
					var control = item.Control;

					if (gap)
					{
						if (offset == -1)
							offset = line + control.Margin.Right - control.Left;
						control.Left += offset;
					}

					if (item.FlowBreak)
					{
						line = 0;
						offset = -1;
						gap = true;

						// we need to consider the whole line.
						for (int j = 0; j <= i; j++)
						{
							line = Math.Max(line, items[j].Control.Right + items[j].Control.Margin.Right);
						}
					}

					maxRight = Math.Max(maxRight, control.Right + control.Margin.Right);
					maxBottom = Math.Max(maxBottom, control.Bottom + control.Margin.Bottom);
				}

			}

			// The incoming size is replaced by the extent of the visible controls after shifting,
			// margins included.
			size.Width = maxRight;
			size.Height = maxBottom;
			return size;
		}


		/// <summary>
		/// Applies the fill weight to the rows.
		/// </summary>
		private void ApplyFillWeightToRows(FlowLayoutPanel panel, List<LayoutItem>[] rows)
		{
			foreach (var row in rows)
			{
				var width = panel.DisplayRectangle.Width;
				var items = row.Select(r => r.Control).ToArray();
				var flex = row.Select(r => r.FillWeight).ToArray();

				// remove the fixed width controls and the margins from the total.
				for (int i = 0; i < items.Length; i++)
				{
					// Fixed controls give up their full width, and weighted controls only their
					// margins. What is left is the space shared among the weighted controls.
					if (flex[i] == 0)
						width -= items[i].Width;

					width -= items[i].Margin.Horizontal;
				}

				// compute the width, height distributions.
				var sizes = ComuputeFlexSizes(items, flex, width, false);
				for (int i = 0; i < items.Length; i++)
				{
					var control = items[i];
					control.Width = sizes[i];

					// update the height when AutoSize=true and the height is freezed.
					if (control.AutoSize)
					{
						// An autosized control may wrap differently at its new width, so its
						// height is measured again.
						var size = control.GetPreferredSize(control.Size);
						control.Height = size.Height;
					}
				}
			}
		}

		/// <summary>
		/// Applies the fill weight to the columns.
		/// </summary>
		private void ApplyFillWeightToColumns(FlowLayoutPanel panel, List<LayoutItem>[] cols)
		{
			foreach (var col in cols)
			{
				var height = panel.DisplayRectangle.Height;
				var items = col.Select(r => r.Control).ToArray();
				var flex = col.Select(r => r.FillWeight).ToArray();

				// remove the fixed height controls and the margins from the total.
				for (int i = 0; i < items.Length; i++)
				{
					if (flex[i] == 0)
						height -= items[i].Height;

					height -= items[i].Margin.Vertical;
				}

				// compute the width, height distributions.
				var sizes = ComuputeFlexSizes(items, flex, height, true);
				for (int i = 0; i < items.Length; i++)
				{
					var control = items[i];
					control.Height = sizes[i];

					// update the preferred width when AutoSize=true and the width is freezed.
					if (control.AutoSize)
					{
						var size = control.GetPreferredSize(control.Size);
						control.Width = size.Width;
					}
				}
			}
		}

		/// <summary>
		/// Arranges the rows.
		/// </summary>
		private void ArrangeControlRows(FlowLayoutPanel panel, List<LayoutItem>[] rows)
		{
			var p = new Point(0, 0);

			p.Y = panel.Padding.Top;
			p.X = panel.Padding.Left;

			// arrange the rows
			foreach (var row in rows)
			{
				int height = 0;

				foreach (var item in row)
				{
					var margin = item.Control.Margin;
					item.Control.Location = new Point(p.X + margin.Left, p.Y + margin.Top);
					// The cursor advances by the width plus both margins. The row height is the
					// tallest control plus its vertical margins.
					p.X += item.Control.Width + margin.Horizontal;
					height = Math.Max(height, item.Control.Height + margin.Vertical);
				}

				// Every row starts again at the left padding, below the tallest item of the
				// previous row.
				p.X = panel.Padding.Left;
				p.Y += height;
			}
		}

		/// <summary>
		/// Arranges the columns.
		/// </summary>
		private void ArrangeControlColumns(FlowLayoutPanel panel, List<LayoutItem>[] cols)
		{
			var p = new Point(0, 0);

			p.Y = panel.Padding.Top;
			p.X = panel.Padding.Left;

			// arrange the columns
			foreach (var col in cols)
			{
				int width = 0;

				foreach (var item in col)
				{
					var margin = item.Control.Margin;
					item.Control.Location = new Point(p.X + margin.Left, p.Y + margin.Top);
					p.Y += item.Control.Height + margin.Vertical;
					width = Math.Max(width, item.Control.Width + margin.Horizontal);
				}

				p.Y = panel.Padding.Top;
				// Columns advance to the right by the widest item, and each column starts again at
				// the top padding.
				p.X += width;
			}
		}

		/// <summary>
		/// Returns the list of LayoutItem's only when there is at least one control with Flex > 0,
		/// otherwise returns null.
		/// </summary>
		private LayoutItem[] GetFillWeightItems(FlowLayoutPanel container)
		{
			if (!container.HasChildren)
				return null;

			// check the whether there's a control with Flex > 0
			var hasFlex = false;
			var controls = container.Controls.ToArray();
			var items = new List<LayoutItem>();
			for (int i = 0; i < controls.Length; i++)
			{
				var control = controls[i];
				if (control.VisibleInternal)
				{
					var item = new LayoutItem(control, container);
					items.Add(item);
					hasFlex = hasFlex || item.FillWeight > 0;
				}
			}

			// Null tells the callers to keep the base flow layout and only close flow-break gaps.
			if (!hasFlex)
				return null;

			return items.ToArray();
		}

		/// <summary>
		/// Collects the items in rows based on the parent panel display area size.
		/// </summary>
		private List<LayoutItem>[] CollectControlsInRows(FlowLayoutPanel panel, Size displaySize, LayoutItem[] items, out Size preferredSize)
		{
			var wrapContents = panel.WrapContents;
			var width = displaySize.Width;
			var wrapBreak = false;
			List<LayoutItem> line = null;
			var lines = new List<List<LayoutItem>>();

			// collect the controls in rows.
			for (int i = 0; i < items.Length; i++)
			{
				var item = items[i];

				// compute the preferred size
				if (item.Control.AutoSize)
				{
					var proposedSize = new Size(
						width,
						displaySize.Height) - item.Control.Margin.Size;
					// Margins larger than the remaining space would give a negative proposal, so
					// it is clamped to 0.
					if (proposedSize.Width < 0)
						proposedSize.Width = 0;
					if (proposedSize.Height < 0)
						proposedSize.Height = 0;
					item.PreferredSize = item.Control.GetPreferredSize(proposedSize);
				}
				else
				{
					item.PreferredSize = item.Control.Size;
				}

				// get the flex width plus the margin.
				var flexWidth = (item.FillWeight == 0 ?
					item.PreferredSize.Width :
					item.Control.MinimumSize.Width);
				flexWidth += item.Control.Margin.Horizontal;
				item.PreferredSize.Width = flexWidth;

				// subtract the width from the available space.
				width -= flexWidth;

				// multiple rows.
				if (line == null || (wrapContents && width < 0) || wrapBreak)
				{
					width = displaySize.Width; // set to full width for the next line.

					// update the preferred size of the previous
					// line overflow item that was added to a new line.
					if (line != null)
					{
						// The overflowing item was measured against the leftover width, so it is
						// measured again against the full line width.
						item.PreferredSize = item.Control.AutoSize ?
							item.Control.GetPreferredSize(new Size(width, displaySize.Height) - item.Control.Margin.Size) :
							item.Control.Size;

						flexWidth = (item.FillWeight == 0 ?
							item.PreferredSize.Width :
							item.Control.MinimumSize.Width);
						flexWidth += item.Control.Margin.Horizontal;
						item.PreferredSize.Width = flexWidth;
					}

					// add new row/line.
					wrapBreak = false;
					lines.Add(line = new());

					// subtract the width from the available space.
					width -= flexWidth;
				}

				line.Add(item);
				// FlowBreak takes effect on the next item, so the breaking control stays last in
				// its line.
				wrapBreak = item.FlowBreak;
			}

			// compute the preferred size.
			preferredSize = Size.Empty;
			var padding = Padding.Empty;
			
			// The preferred width is never less than the display width.
			preferredSize.Width = displaySize.Width;
			for (int i = 0; i < lines.Count; i++)
			{
				line = lines[i];
				var lineWidth = 0;
				var lineHeight = 0;
				foreach (var item in line)
				{
					padding = item.Control.Margin;
					lineWidth += item.PreferredSize.Width;
					lineHeight = Math.Max(lineHeight, item.PreferredSize.Height + padding.Vertical);
				}

				preferredSize.Height += lineHeight;
				preferredSize.Width = Math.Max(preferredSize.Width, lineWidth);
			}

			return lines.ToArray();
		}

		/// <summary>
		/// Collects the items in columns based on the parent panel display area size.
		/// </summary>
		private List<LayoutItem>[] CollectControlsInColumns(FlowLayoutPanel panel, Size displaySize, LayoutItem[] items, out Size preferredSize)
		{
			var wrapContents = panel.WrapContents;
			var height = displaySize.Height;
			var wrapBreak = false;
			List<LayoutItem> col = null;
			var cols = new List<List<LayoutItem>>();

			// collect the controls in columns.
			for (int i = 0; i < items.Length; i++)
			{
				var item = items[i];

				// compute the preferred size
				if (item.Control.AutoSize)
				{
					var proposedSize = new Size(
						displaySize.Width,
						height) - item.Control.Margin.Size;
					if (proposedSize.Width < 0)
						proposedSize.Width = 0;
					if (proposedSize.Height < 0)
						proposedSize.Height = 0;
					item.PreferredSize = item.Control.GetPreferredSize(proposedSize);
				}
				else
				{
					item.PreferredSize = item.Control.Size;
				}

				// get the flex height plus the margin.
				var flexHeight = (item.FillWeight == 0 ?
					item.PreferredSize.Height :
					item.Control.MinimumSize.Height);
				flexHeight += item.Control.Margin.Vertical;
				item.PreferredSize.Height = flexHeight;

				// subtract the height from the available space.
				height -= flexHeight;

				// multiple columns.
				if (col == null || (wrapContents && height < 0) || wrapBreak)
				{
					height = displaySize.Height; // set to the full height for the next column.

					// update the preferred size of the previous
					// column overflow item that was added to a new column.
					if (col != null)
					{
						item.PreferredSize = item.Control.AutoSize ?
							item.Control.GetPreferredSize(new Size(displaySize.Width, height) - item.Control.Margin.Size) :
							item.Control.Size;
						flexHeight = (item.FillWeight == 0 ?
							item.PreferredSize.Height :
							item.Control.MinimumSize.Height);
						flexHeight += item.Control.Margin.Vertical;
						item.PreferredSize.Height = flexHeight;
					}

					wrapBreak = false;
					cols.Add(col = new());

					// subtract the height from the available space.
					height -= flexHeight;
				}

				col.Add(item);
				wrapBreak = item.FlowBreak;
			}

			// compute the preferred size.
			preferredSize = Size.Empty;
			var padding = Padding.Empty;

			// The preferred height is never less than the display height.
			preferredSize.Height = displaySize.Height;
			for (int i = 0; i < cols.Count; i++)
			{
				col = cols[i];
				var colWidth = 0;
				var colHeight = 0;
				foreach (var item in col)
				{
					padding = item.Control.Margin;
					colWidth = Math.Max(colWidth, item.PreferredSize.Width + padding.Horizontal);
					colHeight += item.PreferredSize.Height;
				}

				preferredSize.Width += colWidth;
				preferredSize.Height = Math.Max(preferredSize.Height, colHeight);
			}

			return cols.ToArray();
		}
	}
}

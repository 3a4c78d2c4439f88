using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.Drawing;
using System.ComponentModel;
using Wisej.Core;

namespace Wisej.Web.Layout {
	/// <summary>
	/// Extends the toolkit's internal FlowLayout so that children with a fill weight share each
	/// row's leftover width. Without such a visible child, the default flow layout runs alone.
	/// </summary>
	internal class FlowLayoutEngine : LayoutEngine {

		//================================================================

		private class LayoutItem {
			public Control Control;
			public int FillWeight;
			public bool FlowBreak;

			/// <summary>
			/// Flow break and fill weight are read once here, so later changes need a new item.
			/// </summary>
			public LayoutItem(Control c, FlowLayoutPanel panel) {
				Control = c;
				this.FlowBreak = panel.GetFlowBreak(c);
				this.FillWeight = panel.GetFillWeight(c);
			}
		}

		private static LayoutEngine _default;
		private static FlowLayoutEngine _instance;

		static FlowLayoutEngine() {
			_instance = new FlowLayoutEngine();
			_default = GetDefaultFlowLayoutEngine();
		}

		private FlowLayoutEngine() { }

		internal static LayoutEngine Default {
			get {
				return _default;
			}
		}

		internal static FlowLayoutEngine Instance {
			get {
				return _instance;
			}
		}

		//================================================================

		public override Size GetPreferredSize(IComponent component, Size proposedSize) {

			var panel = (FlowLayoutPanel)component;

			if (panel.HasChildren) {

				var items = GetFillWeightItems(panel);

				if (items != null && items.Length > 0) {

					// calculate the total height based on the filling rows.
					int totalHeight;
					// Only the height is replaced; the width stays as proposed. Fill children
					// count at their minimum width when rows are formed.
					CollectControlsInRows(panel, items, out totalHeight);

					proposedSize.Height = totalHeight;

					return proposedSize;
				}
			}

			return GetPreferredSize(_default, component, proposedSize);
		}

		public override void InitLayout(object child, BoundsSpecified specified) {
			_default.InitLayout(child, specified);
		}

		public override bool Layout(object container, LayoutEventArgs layoutEventArgs) {

			var panel = (FlowLayoutPanel)container;

			// layout all the non-filling controls.
			_default.Layout(container, layoutEventArgs);

			var items = GetFillWeightItems(panel);
			if (items != null && items.Length > 0) {

				_default.Layout(container, layoutEventArgs);

				int totalHeight;
				var rows = CollectControlsInRows(panel, items, out totalHeight);
				// Widths must be set first, because arranging advances along each row by the
				// current widths and overwrites the default positions.
				ApplyFillWeight(panel, rows);
				ArrangeControlRows(panel, rows);
			}

			return panel.AutoSize;
		}

		//================================================================

		private void ApplyFillWeight(FlowLayoutPanel panel, List<LayoutItem>[] rows) {

			// apply the fill weights we only work with width here because we can rely
			// on the preferred/height for the height.
			foreach (var row in rows) {

				// Each row gets the display width less the non-filling widths and all margins. At
				// 400 wide, with a fixed child of 100 and 10 of margins on each of two children,
				// 280 is left for the fill child.
				var width = panel.DisplayRectangle.Width;

				var controls = row.Select(r => r.Control).ToArray();
				var weights = row.Select(r => r.FillWeight).ToArray();

				// subtract the non-filling items preferred sizes from the total width.
				for (int x = 0; x < controls.Length; x++) {
					if (weights[x] == 0)
						width -= controls[x].Width;

					// subtract margins.
					width -= controls[x].Margin.Horizontal;
				}

				// apply fill weights
				var sizes = LayoutEngine.ComuputeFlexSizes(controls, weights, width, false);

				// set the widths.
				for (var x = 0; x < controls.Length; x++)
					controls[x].Width = sizes[x];
			}
		}

		/// <summary>
		/// Arranges the collected controls in rows after calculating the row sizes according to the fill weights.
		/// </summary>
		private void ArrangeControlRows(FlowLayoutPanel panel, List<LayoutItem>[] rows) {

			// start at the top inside the panel padding.
			var pos = new Point(0, 0);
			// Rows start at the padding corner. Each row is as tall as its tallest child plus that
			// child's vertical margins.
			pos.Y = panel.Padding.Top;
			pos.X = panel.Padding.Left;

			foreach (var row in rows) {
				int largestHeight = 0;

				foreach (var item in row) {
					var margin = item.Control.Margin;

					item.Control.Location = new Point(pos.X + margin.Left, pos.Y + margin.Top);

					pos.X += item.Control.Width + margin.Horizontal;
					largestHeight = Math.Max(largestHeight, item.Control.Height + margin.Vertical);
				}

				pos.X = panel.Padding.Left;
				pos.Y += largestHeight;
			}
		}

		private LayoutItem[] GetFillWeightItems(FlowLayoutPanel container) {

			if (!container.HasChildren)
				return null;

			// find an element with a weight > 0.
			bool hasFillWeight = false;

			var controls = container.Controls.ToArray();

			var items = new List<LayoutItem>();

			for (int i = 0; i < controls.Length; i++) {
				var child = controls[i];
				if (child.VisibleInternal) {
					var item = new LayoutItem(child, container);
					items.Add(item);

					hasFillWeight |= item.FillWeight > 0;
				}
			}

			// Null means no visible child has a fill weight above zero, and callers then keep the
			// default flow.
			if (!hasFillWeight)
				return null;

			return items.ToArray();
		}

		/// <summary>
		/// Groups controls in rows observing the row size and wrap-contents.
		/// The total height is computed anyway.
		/// </summary>
		private List<LayoutItem>[] CollectControlsInRows(FlowLayoutPanel panel, LayoutItem[] items, out int totalHeight) {

			var wrapContents = panel.WrapContents;
			var forceFlowBreak = false;

			int availableWidth = 0;
			List<LayoutItem> row = null;
			var pos = new Point(0, 0);

			var rows = new List<List<LayoutItem>>();

			for (int i = 0; i < items.Length; i++) {
				var item = items[i];

				var width = item.FillWeight > 0 ? item.Control.MinimumSize.Width : item.Control.Width;
				width += item.Control.Margin.Horizontal;

				pos.X += width;

				// A new row starts for the first item, after a flow break, or when wrapping and
				// the running width reaches the width inside the padding. With 300 available,
				// items of 120, 120 and 80 wrap before the 80, and an exact 300 also wraps.
				if (row == null || (wrapContents && pos.X >= availableWidth) || forceFlowBreak) {

					forceFlowBreak = false;

					// start a new row.
					pos.X = width;
					rows.Add(row = new List<LayoutItem>());

					// how much width is available for wrapping?
					availableWidth = panel.Width - panel.Padding.Horizontal;
				}

				row.Add(item);

				// force a flow break only if another item follows.
				forceFlowBreak = item.FlowBreak;
			}

			// calculate the total height.
			totalHeight = 0;

			for (int r = 0; r < rows.Count; r++) {
				row = rows[r];

				var largestHeight = 0;
				foreach (var item in row) {
					largestHeight = Math.Max(largestHeight, item.Control.Height + item.Control.Margin.Vertical);
				}

				// Padding is added once after all rows.
				totalHeight += largestHeight;
			}

			totalHeight += panel.Padding.Vertical;

			return rows.ToArray();
		}

		internal static LayoutEngine GetDefaultFlowLayoutEngine() {
			if (_flowLayoutEngineInstance == null) {
				// use reflection to use the LayoutEngine by .NET's FlowLayout.
				var type = typeof(LayoutEngine).Assembly.GetType("System.Windows.Forms.Layout.FlowLayout");
				_flowLayoutEngineInstance = LambdaUtils.GetFieldReader(type, "Instance");
			}
			return (LayoutEngine)_flowLayoutEngineInstance.DynamicInvoke();
		}
		static Delegate _flowLayoutEngineInstance;
	}
}

/*
 * Handles the ListView's client events for ending a label edit, changing the selection, resizing a
 * column and moving a column. Each handler reads a dynamic payload from the event parameters and
 * checks indexes against the current items or columns. It then updates the item or column and
 * raises the matching event. For a selection change, items missing from the new selection are
 * cleared first, then the collected indexes are marked, and virtual mode adds range events before
 * and after.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	public partial class ListView : Control, IWisejControl
	{
		private void ProcessEndEditWebEvent(WisejEventArgs e)
		{
			dynamic data = e.Parameters.Data;
			// A missing index becomes -1, so absent or out-of-range indexes leave every item
			// untouched.
			int index = data.index ?? -1;
			if (index > -1 && index < this.ItemCount)
			{
				var item = this.Items[index];
				item.IsEditing = false;
				string text = data.text;

				var args = new LabelEditEventArgs(item, text);
				this.OnAfterLabelEdit(args);

				// The text is applied only if no AfterLabelEdit handler cancelled, and a null text
				// keeps the current label.
				if (!args.CancelEdit && text != null)
				{
					item.Text = text;
				}
			}
		}

		private void ProcessSelectionChangedWebEvent(WisejEventArgs e)
		{
			dynamic data = e.Parameters.Data;
			object[] ranges = (data == null ? null : data.ranges) as object[];

			// gather affected items.
			var indexes = CollectItemSelectionIndexes(ranges);

			// reset old selection
			foreach (ListViewItem selected in this.SelectedItems)
			{
				// Items that stay selected keep their state and raise no event, while a null index
				// list deselects every item.
				if (indexes == null || !indexes.Contains(selected.Index))
				{
					selected.SetItemState(ListView.ListViewItemStates.Selected, false);
					this.OnItemSelectionChanged(new ItemSelectionChangedEventArgs(selected, selected.Index, false));
				}
			}

			// in virtual mode fire a virtual selection changed event for the entire 
			// collection and then single events for each selection.
			if (this.VirtualMode)
			{
				// A single unselect range covering 0 to VirtualListSize is raised before the new
				// ranges are reported.
				this.OnVirtualItemsSelectionRangeChanged(new ListViewVirtualItemsSelectionRangeChangedEventArgs(0, this.VirtualListSize, false));
			}

			// set new selection
			if (indexes != null && indexes.Count > 0)
			{
				// save the last index for focus.
				if (indexes[indexes.Count - 1] > -1)
					this.FocusIndex = indexes[indexes.Count - 1];

				for (int i = 0; i < indexes.Count; i++)
				{
					// A -1 entry can come from a range whose minIndex is missing or -1, and it is
					// skipped rather than used to index Items.
					if (indexes[i] != -1)
					{
						var item = this.Items[indexes[i]];
						item.SetItemState(ListView.ListViewItemStates.Selected, true);
						this.OnItemSelectionChanged(new ItemSelectionChangedEventArgs(item, item.Index, true));
					}
				}

				this.OnSelectedIndexChanged(EventArgs.Empty);
			}
			else
			{
				this.FocusIndex = -1;
				this.OnSelectedIndexChanged(EventArgs.Empty);
			}

			// fire virtual selection events.
			if (this.VirtualMode && ranges != null && ranges.Length > 0)
			{
				var selectionArgs = new ListViewVirtualItemsSelectionRangeChangedEventArgs(0, 0, true);

				foreach (dynamic range in ranges)
				{
					selectionArgs.StartIndex = range.minIndex ?? -1;
					selectionArgs.EndIndex = range.maxIndex ?? -1;

					if (selectionArgs.StartIndex > -1 && selectionArgs.EndIndex > -1)
					{
						this.OnVirtualItemsSelectionRangeChanged(selectionArgs);
					}
				}
			}
		}

		private IList<int> CollectItemSelectionIndexes(object[] ranges)
		{
			// Returning null makes the caller deselect all items and reset FocusIndex to -1.
			if (ranges == null || ranges.Length == 0 || this.ItemCount == 0)
				return null;

			// we only care about the first one if only 1 can be selected.
			var single = !this.MultiSelect;
			var indexes = new List<int>(single ? 1 : 10);

			// Collect indexes in order to most efficiently update a potentially large number of items.
			if (ranges != null && ranges.Length > 0 && this.SelectionMode != SelectionMode.None)
			{
				foreach (dynamic range in ranges)
				{
					int start = range.minIndex ?? -1;
					int end = range.maxIndex ?? -1;

					// keep the range within the existing items.
					start = Math.Max(start, -1);
					// For example, minIndex 3 and maxIndex 50 with 10 items yields indexes 3
					// through 9.
					end = Math.Min(end, this.ItemCount - 1);

					for (int i = start; i <= end; i++)
					{
						indexes.Add(i);
						// With MultiSelect off, only the first index of the first non-empty range
						// is kept.
						if (single) return indexes;
					}
				}
			}

			return indexes;
		}

		private void ProcessColWidthChangedWebEvent(WisejEventArgs e)
		{
			dynamic data = e.Parameters.Data;
			int col = data.col ?? -1;
			int width = data.width ?? -1;

			if (col > -1 && col < this.Columns.Count)
			{
				var column = this.Columns[col];
				column.WidthInternal = width;
				this.OnColumnHeaderWidthChanged(column);
			}
		}

		private void ProcessColPositionChangedWebEvent(WisejEventArgs e)
		{
			dynamic data = e.Parameters.Data;
			int col = data.col ?? 0;
			int position = data.position ?? -1;

			if (col > -1 && col < this.Columns.Count)
			{
				var column = this.Columns[col];
				var oldPosition = column.DisplayIndexInternal;

				// For example, with 4 columns a position of 7 becomes 3, and a missing position
				// (-1) becomes 0.
				position = Math.Max(0, Math.Min(this.Columns.Count - 1, position));
				column.DisplayIndexInternal = position;

				this.OnColumnHeaderDisplayIndexChanged(column, position, oldPosition);
			}
		}
	}
}

/*
 * Handles client events for the list view: finishing a label edit, changing the selection,
 * resizing or moving a column, and a key press on an item. The selection handler turns the
 * client's index ranges into item indexes with CollectItemSelectionIndexes, deselects items
 * missing from that set, selects the new ones and raises the selection events. If the server
 * selection still differs, it sends the selection back to the client. The ignoreSelectionEvent
 * state flag is set for the whole update and cleared in a finally block.
 */
using System;
using System.Collections.Generic;
using Wisej.Core;
using Wisej.Web;

namespace Wisej.Web;

public partial class ListView : Control,
    IWisejControl
{
    private void ProcessEndEditWebEvent(WisejEventArgs e)
    {
        dynamic data = e.Parameters.Data;
        // A missing client index is passed as -1, and only a non-negative real index is processed.
        int index = this.ToRealIndex(data.index ?? -1);
        if (index > -1)
        {
            var item = this.Items[index];

            // Editing ends before AfterLabelEdit is raised, so it stays ended even when a handler
            // cancels.
            item.IsEditing = false;

            string text = data.text;
            var eventArgs = new LabelEditEventArgs(item, text);

            this.OnAfterLabelEdit(eventArgs);

            // A null text leaves the item text unchanged.
            if (!eventArgs.CancelEdit && text != null)
            {
                item.Text = text;
            }
        }
    }

    private void ProcessSelectionChangedWebEvent(WisejEventArgs e)
    {
        this.listViewState[ListViewStates.ignoreSelectionEvent] = true;

        try
        {
            var ranges = e.Parameters.Data as object[];

            var userSelection = this.CollectItemSelectionIndexes(ranges);

            // clear the grid selection first.
            foreach (var index in this.SelectedIndices)
            {
                // Only indexes absent from the new set are deselected, so items that stay selected
                // are not toggled; a null set deselects every item.
                if ((userSelection == null || !userSelection.Contains(index)) && index > -1)
                    this.SetItemState(index, (uint)ListViewItemStates.Selected, false, true, null);
            }

            // Virtual lists first report the whole range 0 to VirtualListSize as deselected.
            if(this.VirtualMode)
                this.OnVirtualItemsSelectionRangeChanged(new ListViewVirtualItemsSelectionRangeChangedEventArgs(0, this.VirtualListSize, false));

            // restore the grid selection.
            if (userSelection != null && userSelection.Count > 0)
            {
                // Focus goes to the last collected index: ranges 2..4 and 8..8 give 2, 3, 4, 8, so
                // focus is 8.
                if (userSelection[userSelection.Count - 1] > -1)
                    this.FocusIndex = userSelection[userSelection.Count - 1];

                for (int i = 0; i < userSelection.Count; i++)
                {
                    if (userSelection[i] != -1)
                        this.SetItemState(userSelection[i], (uint)ListViewItemStates.Selected, true, true, null);
                }

                // Raised once, after every item state is set.
                this.OnSelectedIndexChanged(EventArgs.Empty);
            }
            else if (this.FocusIndex != -1)
            {
                // With no selection, the event is raised only if an item had focus.
                this.FocusIndex = -1;
                this.OnSelectedIndexChanged(EventArgs.Empty);
            }

            if (this.VirtualMode && ranges != null && ranges.Length > 0)
            {
                var virtualSelectedItemsRangeChanged = new ListViewVirtualItemsSelectionRangeChangedEventArgs(0, 0, true);

                foreach (dynamic range in ranges)
                {
                    // One args object is reused for every range, and ranges missing either bound
                    // are skipped.
                    virtualSelectedItemsRangeChanged.StartIndex = range.minIndex ?? -1;
                    virtualSelectedItemsRangeChanged.EndIndex = range.maxIndex ?? -1;

                    if (virtualSelectedItemsRangeChanged.StartIndex > -1 && virtualSelectedItemsRangeChanged.EndIndex > -1)
                        this.OnVirtualItemsSelectionRangeChanged(virtualSelectedItemsRangeChanged);
                }
            }


            // If the selection differs from the one sent by the client
            // then refresh.
            foreach (var index in this.SelectedIndices)
            {
                // A selected index the client did not send, for example one added by a handler,
                // triggers a single client refresh.
                if (userSelection != null && !userSelection.Contains(index))
                {
                    this.ClientUpdateItemSelection();
                    break;
                }
            }
        }
        finally
        {
            this.listViewState[ListViewStates.ignoreSelectionEvent] = false;
        }
    }

    private IList<int> CollectItemSelectionIndexes(object[] ranges)
    {
        // Null rather than an empty list, which the caller treats as clearing the whole selection.
        if (ranges == null || ranges.Length == 0 || this.ItemCount == 0)
            return null;

        // In single-select mode the first collected index is returned at once.
        var single = !this.MultiSelect;

        var userSelection = new List<int>(single ? 1 : 10);
        // With SelectionMode.None the list stays empty, so existing selections are cleared and
        // none are added.
        if (ranges != null && ranges.Length > 0 && this.SelectionMode != SelectionMode.None)
        {
            foreach (dynamic range in ranges)
            {
                // calculate the selected indexes.
                int top = range.minIndex ?? -1;
                int bottom = range.maxIndex ?? -1;

                // Single-index ranges are converted only once.
                if (top != bottom)
                {
                    top = this.ToRealIndex(top);
                    bottom = this.ToRealIndex(bottom);
                }
                else
                {
                    top = bottom = this.ToRealIndex(top);
                }

                // Clamps the range to the item count: with 5 items, range 3..9 yields 3 and 4. A
                // -1 can still be added, and the caller skips it.
                top = Math.Max(top, -1);
                bottom = Math.Min(bottom, this.ItemCount - 1);

                for (int i = top; i <= bottom; i++)
                {
                    userSelection.Add(i);
                    if (single)
                        return userSelection;
                }
            }
        }
        return userSelection;
    }

    private void ProcessColWidthChangedWebEvent(WisejEventArgs e)
    {
        // adjust the column width without redrawing the UI.
        dynamic data = e.Parameters.Data;
        // A missing width becomes -1 and is assigned as received.
        int index = data.col ?? -1;
        int width = data.width ?? -1;

        if (index > -1 && index < this.Columns.Count)
        {
            var column = this.Columns[index];
            column.WidthInternal = width;
            this.OnColumnHeaderWidthChanged(column);
        }
    }

    private void ProcessColPositionChangedWebEvent(WisejEventArgs e)
    {
        // adjust the column position without redrawing the UI.
        dynamic data = e.Parameters.Data;
        // A missing column index defaults to the first column.
        int index = data.col ?? 0;
        int newPosition = data.position ?? -1;

        if (index > -1 && index < this.Columns.Count)
        {
            var column = this.Columns[index];
            int oldPosition = column.DisplayIndex;
            // Clamped to the column range: with 4 columns, position 7 becomes 3, and a missing
            // position becomes 0.
            int position = Math.Max(0, Math.Min(this.Columns.Count - 1, newPosition));

            var eventArgs = new ColumnReorderedEventArgs(oldPosition, position, column);
            this.OnColumnReordered(eventArgs);
            // On cancel, the client positions are reset and DisplayIndex is left unchanged.
            if (eventArgs.Cancel)
            {
                // reset the columns positions.
                this.ClientUpdateColumnsPosition();
                return;
            }
            column.DisplayIndex = position;
        }
    }

    private void ProcessItemKeyDownWebEvent(WisejEventArgs e)
    {
        // The key data comes from the client keyboard information and goes straight to OnKeyDown.
        KeyEventArgs eventArgs = new KeyEventArgs(e.Keyboard.KeyData);
        this.OnKeyDown(eventArgs);
    }
}

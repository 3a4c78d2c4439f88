#pragma warning disable 1591

using System;
using System.Collections;
using System.Drawing;
using System.Web;
using System.Linq;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Represents a Windows list view control, which displays a collection of items that can be displayed using one of four different views.
	/// </summary>
	public partial class ListView : Control, IWisejControl, IWisejDataStore, IHasResponsiveProfiles
	{
		[Flags]
		enum ListViewState : uint
		{
			changingColumnWidth = 1 << 20,
			changingColumnHeaders = 1 << 21,
			changingItem = 1 << 22,
			processingInputKey = 1 << 23,
			processingItemChecked = 1 << 24,
			isArrowKeyPressed = 1 << 25,
			hScrollBarVisible = 1 << 26,
			vScrollBarVisible = 1 << 27
		}

		#region Private & Internal Methods

		private void ProcessGridCellWebEvent(WisejEventArgs e)
		{
			var data = e.Parameters.Data;
			var rowIndex = (int?)data.row;
			var columnIndex = (int?)data.col;

			if (rowIndex == null || columnIndex == null)
				return;

			var role = (string)data.role;
			MouseButtons buttons = e.Pointer.Button;
			var location = PointToClient(e.Pointer.Location);
			int colIndex = columnIndex ?? -1;

			// The client row index is mapped to an item index. -1 means the header row.
			var clickIndex = ToRealIndex(rowIndex ?? -1);

			// ignore clicks on non selectable grid elements.
			if (clickIndex == -1 && role == "resize")
				return;

			// Indexes out of range are dropped, since the client may report rows or columns that
			// no longer exist.
			if (clickIndex < -1 || clickIndex >= ItemCount || colIndex < -1 || colIndex >= ColumnCount)
				return;

			switch (e.Type)
			{
				case "gridCellClick":
					{
						if (clickIndex == -1)
						{
							OnColumnClick(new ColumnClickEventArgs(colIndex, buttons, 1));
							break;
						}

						if (CheckBoxes)
						{
							if (role == "checkbox" || role == "state")
							{
								// The check state is toggled before ItemClick is raised, so
								// handlers see the new state.
								ProcessGridCellCheckWebEvent(clickIndex);
							}
						}

						OnItemClick(new ItemClickEventArgs(Items[clickIndex], buttons, 1, location.X, location.Y, role));
					}
					break;

				case "gridCellDblClick":
					{
						if (clickIndex == -1)
						{
							OnColumnDoubleClick(new ColumnClickEventArgs(colIndex, buttons, 2));
							break;
						}

						OnItemDoubleClick(new ItemClickEventArgs(Items[clickIndex], buttons, 2, location.X, location.Y, role));
					}
					break;
			}
		}

		private void ProcessGridCellCheckWebEvent(int rowIndex)
		{
			var item = Items[rowIndex];
			// The next state cycles through the state images: for example, with 3 images, states
			// 0→1→2→0. Without a StateImageList it is assumed to have 2 states, so the check box
			// alternates between 0 and 1. A negative index counts as 0.
			var stateIndex = Math.Max(item.StateImageIndex, 0) + 1;

			if (stateIndex >= (StateImageList?.Images.Count ?? 2))
				stateIndex = 0;

			// toggle the checkbox in all the selected rows if the row is in the selection.
			// if the target row is not in the selection, update only that row.
			var stateIndexes = GetItemStateIndexes(Selection.SelectionState);
			// Clicking a check box inside the selection applies the same new state to every
			// selected row, so the rows end up in the same state instead of each one flipping.
			if (stateIndexes.Length > 0 && stateIndexes.Contains(rowIndex))
			{
				for (var i = 0; i < stateIndexes.Length; i++)
				{
					Items[stateIndexes[i]].StateImageIndex = stateIndex;
					// Checked follows the state image: any state other than 0 counts as checked.
					Items[stateIndexes[i]].Checked = stateIndex > 0;
				}
			}
			else
			{
				item.StateImageIndex = stateIndex;
				item.Checked = stateIndex > 0;
			}
		}

		private void ProcessToolClickWebEvent(WisejEventArgs e)
		{
			var tool = (ComponentTool)e.Parameters.Tool;
			if (tool != null) {
				OnToolClick(new ToolClickEventArgs(tool));
			}
		}

		private void ProcessDragDropWebEvents(WisejEventArgs args)
		{
			var drag = Application.DragDrop;
			if (drag == null)
				return;

			var e = new DragEventArgs(drag.AllowedEffects, drag.DropEffect, drag.Data, args.Pointer.Location);
			e.DropTarget = this;
			e.DragSource = drag.DropSource;

			// eventData holds the item under the pointer, or nothing when the pointer is over
			// empty space. In that case the list itself stays the drop target.
			var itemIndex = (int)(args.Parameters.eventData ?? -1);
			if (itemIndex > -1 && itemIndex < Items.Count)
				e.DropTarget = Items[itemIndex];

			switch (args.Type)
			{
				case "dragover":
					OnDragOver(e);

					// The effect chosen by DragOver handlers is stored back into the shared drag
					// state so the client can show it.
					drag.DropTarget = this;
					drag.DropEffect = e.Effect;
					break;

				case "drop":
					drag.DropTarget = this;
					OnDragDrop(e);
					break;
			}

		}

		private void ProcessSearchWebEvent(WisejEventArgs e)
		{
			var text = (string)e.Parameters.Text;
			if (string.IsNullOrEmpty(text) || this.ItemCount == 0)
				return;

			lock (Items)
			{
				bool wrapped = false; 
				bool found = false;
				var items = Items;
				var last = ItemCount - 1;
				// Search starts just past the focused item; with no focus (FocusIndex -1) it
				// starts at 0.
				var first = Math.Max(0, FocusIndex + 1);
				do
				{
					for (int i = first; i <= last; i++)
					{
						// Case-insensitive prefix match of the typed text against the item text.
						if (string.Compare(text, 0, items[i].Text, 0, text.Length, true) == 0)
						{
							FocusedItem = items[i];
							found = true;
							break;
						}
					}

					if (!found)
					{
						// After a miss, the loop runs once more over 0..first-1 to wrap around. If
						// the first pass already began at 0, wrapped stays false and the search
						// ends, so every item is tried at most once.
						wrapped = first > 0;
						last = first - 1;
						first = 0;
					}

				} while (!found && wrapped);
			}
		}

		private void ProcessDataUpdatedWebEvent(WisejEventArgs e)
		{
			var args = e.Parameters.Data;
			var first = (int)(args.firstIndex ?? 0);
			// The last index is clamped to the item count, so it becomes -1 when the list is
			// empty.
			var last = Math.Min((int)(args.lastIndex ?? 0), ItemCount - 1);
			OnDataUpdated(new ListViewDataUpdatedEventArgs(first, last));
		}

		private void ProcessScrollWebEvent(WisejEventArgs args)
		{
			OnScroll(new ScrollEventArgs(args));
		}

		#endregion	// Private Methods

		#region IWisejControl Interface

		/// <summary>
		/// Gets the value to use as the key for the appearance.
		/// </summary>
		/// <remarks>
		/// This property is used by the framework to support
		/// themes based on .Net Core that need to use a specific key for the appearance
		/// rather than the name of the type.
		/// </remarks>
		string IWisejControl.AppearanceKey => AppearanceKey ?? "listview";

		#endregion

		#region Control Overrides


		/// <summary>
		/// Populates the collection of references to the objects to send to the client.
		/// </summary>
		/// <param name="items">Collection where to add references to the objects to send to the client.</param>
		/// <remarks>
		/// The main purpose is to optimize the data transfer by letting the framework know which
		/// are the used objects so it can avoid sending unused objects.
		/// You should only add Control, Font, ImageList, Cursor objects.
		/// </remarks>
		protected override void OnAddReferences(IList items)
		{
			base.OnAddReferences(items);

			items.Add(Columns);
		}

		/// <summary>
		/// Gets called by the framework when a client requests an update for the current control.
		/// </summary>
		/// <param name="state">IDictionary containing all the client requested properties.</param>
		protected override void OnWebUpdate(dynamic state)
		{
			// The client reports scroll bar visibility only when it changes. Missing values keep
			// the HScroll/VScroll settings.
			UpdateScrollBars(state.hScroll ?? HScroll, state.vScroll ?? VScroll);

			base.OnWebUpdate((object)state);
		}

		private void UpdateScrollBars(bool hScrollVisible, bool vScrollVisible)
		{
			// Bits 20 and up of listViewState hold these flags, which avoids clashing with any
			// lower bits.
			listViewState[(uint)ListViewState.hScrollBarVisible] = hScrollVisible;
			listViewState[(uint)ListViewState.vScrollBarVisible] = vScrollVisible;
		}


		/// <summary>
		/// Gets called by the framework when the client sends an update to the server.
		/// </summary>
		/// <param name="e">WisejEventArgs that contains event data sent by the client.</param>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			// Grid-cell events and item events arrive under different names depending on the view,
			// so both families are routed here. Unknown types fall through to the base control.
			switch (e.Type) {
				case "itemClick":
					ProcessItemClickWebEvent(e);
					break;

				case "itemDblClick":
					ProcessItemDoubleClickWebEvent(e);
					break;

				case "itemOver":
					ProcessItemOverWebEvent(e);
					break;

				case "itemLeave":
					ProcessItemLeaveWebEvent(e);
					break;

				case "itemsCheck":
					ProcessItemsCheckWebEvent(e);
					break;

				case "itemDrag":
					ProcessItemDragWebEvent(e);
					break;

				case "beginEdit":
					ProcessBeginEditWebEvent(e);
					break;

				case "endEdit":
					ProcessEndEditWebEvent(e);
					break;

				case "selectionChanged":
					ProcessSelectionChangedWebEvent(e);
					break;

				case "columnWidthChanged":
					ProcessColWidthChangedWebEvent(e);
					break;

				case "columnPositionChanged":
					ProcessColPositionChangedWebEvent(e);
					break;

				case "itemKeyDown":
					ProcessItemKeyDownWebEvent(e);
					break;

				case "gridCellDblClick":
				case "gridCellClick":
					ProcessGridCellWebEvent(e);
					break;

				case "toolClick":
					ProcessToolClickWebEvent(e);
					break;

				case "dragover":
				case "drop":
					ProcessDragDropWebEvents(e);
					break;

				case "search":
					ProcessSearchWebEvent(e);
					break;

				case "dataUpdated":
					ProcessDataUpdatedWebEvent(e);
					break;

				case "scroll":
					ProcessScrollWebEvent(e);
					break;

				default:
					base.OnWebEvent(e);
					break;
			}

		}

		#endregion

	}
}

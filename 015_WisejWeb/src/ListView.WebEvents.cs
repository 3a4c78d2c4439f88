using System;
using System.Web;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using Wisej.Core;
using Wisej.Base;
using System.Drawing.Design;

namespace Wisej.Web {
	public partial class ListView : Control, IWisejControl, IWisejDataStore {

		/// <summary>
		/// Falls back to "listview" when no appearance key is set.
		/// </summary>
		string IWisejControl.AppearanceKey
		{
			get { return AppearanceKey ?? "listview"; }
		}

		/// <summary>
		/// Override OnAddReferences to add reference
		/// </summary>
		/// <param name="items"></param>
		protected override void OnAddReferences(IList items) {

			// Base references first, then the columns collection so it is tracked with the
			// control.
			base.OnAddReferences(items);

			// Add Columns as references
			items.Add(Columns);
		}

		protected override void OnWebUpdate(object state) {
			base.OnWebUpdate(state);
		}

		/// <summary>
		/// Processes the WebEvent.
		/// </summary>
		protected override void OnWebEvent(WisejEventArgs e) {

			// Unrecognized event types go to the base handler.
			switch (e.Type) {

				case "itemClick":
					this.ProcessItemClickWebEvent(e);
					break;

				case "itemDblClick":
					this.ProcessItemDoubleClickWebEvent(e);
					break;

				case "itemOver":
					this.ProcessItemOverWebEvent(e);
					break;

				case "itemCheck":
					this.ProcessItemCheckWebEvent(e);
					break;

				case "beginEdit":
					this.ProcessBeginEditWebEvent(e);
					break;

				case "endEdit":
					this.ProcessEndEditWebEvent(e);
					break;

				case "selectionChanged":
					this.ProcessSelectionChangedWebEvent(e);
					break;

				case "columnWidthChanged":
					this.ProcessColWidthChangedWebEvent(e);
					break;

				case "columnPositionChanged":
					this.ProcessColPositionChangedWebEvent(e);
					break;

				case "gridCellClick":
				case "gridCellDblClick":
				case "gridCellRightClick":
					this.ProcessGridCellWebEvent(e);
					break;

				case "toolClick":
					this.ProcessToolClickWebEvent(e);
					break;


				case "drop":
				case "dragover":
					this.ProcessDragDropWebEvents(e);
					break;

				default:
					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		/// Processes the grid cell webevent.
		/// </summary>
		/// <param name="e">The client event.</param>
		private void ProcessGridCellWebEvent(WisejEventArgs e) {
			var parameters = e.Parameters;
			dynamic eventData = parameters.Data;
			// Both indices are nullable; an event missing either one is ignored.
			int? row = eventData.row;
			int? col = eventData.col;
			if (row == null || col == null)
				return;
			// Missing coordinates default to -1.
			int x = eventData.x ?? -1;
			int y = eventData.y ?? -1;
			string role = eventData.role;

			// ignore resize.
			if (row == -1 && role == "resize")
				return;

			// Row and column -1 address the header and row headers; anything outside the columns
			// or items is dropped before indexing Items.
			if (col < -1 || col >= this.Columns.Count || row < -1 || row >= this.ItemCount)
				return;

			switch (e.Type) {
				case "gridCellClick":
					// if row is -1 it's a click on the header.
					if (row == -1)
						this.OnColumnClick(new ColumnClickEventArgs((int)col, MouseButtons.Left, 1));
					else {
						// The checkbox is toggled before ItemClick is raised, so handlers already
						// see the new Checked value.
						if (role == "checkbox" && this.CheckBoxes && row > -1) {
							var item = this.Items[(int)row];
							item.Checked = !item.Checked;
						}

						this.OnItemClick(new ItemClickEventArgs(this.Items[(int)row], MouseButtons.Left, 1, role));
					}
					break;

				case "gridCellDblClick":
					if (row == -1)
						this.OnColumnDoubleClick(new ColumnClickEventArgs((int)col, MouseButtons.Left, 2));
					else
						this.OnItemDoubleClick(new ItemClickEventArgs(this.Items[(int)row], MouseButtons.Left, 2, role));
					break;

				// A right click reuses the click events with MouseButtons.Right instead of a
				// separate event; header clicks still raise ColumnClick.
				case "gridCellRightClick":
					if (row == -1)
						this.OnColumnClick(new ColumnClickEventArgs((int)col, MouseButtons.Right, 1));
					else
						this.OnItemClick(new ItemClickEventArgs(this.Items[(int)row], MouseButtons.Right, 1, role));
					break;
			}
		}

		/// <summary>
		/// Handles the toolClick event received from the client.
		/// </summary>
		/// <param name="e">The client event.</param>
		private void ProcessToolClickWebEvent(WisejEventArgs e) {
			ComponentTool clientTool = e.Parameters.Tool;
			if (clientTool != null)
				this.OnToolClick(new ToolClickEventArgs(clientTool));
		}

		/// <summary>
		/// Handles the drop/dragover event received from the client.
		/// </summary>
		/// <param name="args">The client event.</param>
		private void ProcessDragDropWebEvents(WisejEventArgs args) {

			// get the global Drag/Drop status and object.
			var dragDrop = Application.DragDrop;

			// make sure a drag/drop was initiated.
			if (dragDrop != null) {
				// create the event arguments.
				var e = new DragEventArgs(dragDrop.AllowedEffects, dragDrop.DropEffect, dragDrop.Data, args.Pointer.Location);
				e.DropTarget = this;

				// The client may send no index; the -1 fallback keeps the range check below false
				// so the drop target stays the list itself.
				dynamic eventData = args.Parameters.eventData ?? -1;

				// find the drop target item.
				if (eventData > -1 && eventData < Items.Count) {
					e.DropTarget = this.Items[eventData];
				}

				// and route the drag/drop event to the global drag drop.
				switch (args.Type) {
					case "drop":
						// The global drop target is the list even when an item is under the
						// pointer; only the event args carry the item.
						dragDrop.DropTarget = this;
						this.OnDragDrop(e);
						break;

					// OnDragOver runs first so handlers can set Effect, which is then stored as
					// the global drop effect reported back.
					case "dragover":
						this.OnDragOver(e);
						dragDrop.DropTarget = this;
						dragDrop.DropEffect = e.Effect;
						break;
				}
			}
		}
	}
}

/*
 * Turns events sent by the browser-side grid into the control's server-side events. Pointer events
 * are first raised as plain control mouse events. When the payload names a cell, its 1-based
 * column and client row are converted to real indexes and raised again as cell events. The other
 * handlers pass on last-cell tabbing, tool clicks, copy keystrokes, row deletion, scrolling and
 * drag-and-drop, each reading its values from the event's Parameters, Pointer or Keyboard data.
 * Row deletion adds the reported row to the selection and then walks every selected row, so it
 * depends on the selection state stored on the rows.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Reflection;
using System.Collections.Concurrent;
using Wisej.Base;
using Wisej.Core;
using System.Linq.Expressions;
using Control = Wisej.Web.Control;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using System.Security.Permissions;

namespace Wisej.Web
{
	/// <summary>
	/// Represents the grid control.
	/// </summary>
	public partial class DataGridView : Control, ISupportInitialize
	{

		#region IWisejControl Implementation

		string IWisejControl.AppearanceKey => AppearanceKey ?? "table";
		int IWisejControl.DesignerTimeout => 8000;

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the number of columns that the <see cref="DataGridView"/> is displaying.
		/// </summary>
		public int ColumnCount { get => this.Columns.Count; set => SetColumnCount(value); }

		/// <summary>
		/// Gets or sets the number of rows displayed by the <see cref="DataGridView"/> control.
		/// </summary>
		public int RowCount { get => this.Rows.Count; set => SetRowCount(value); }

		/// <summary>
		/// Rows accessor.
		/// </summary>
		public DataGridViewRowCollection Rows { get; }

		/// <summary>
		/// Selected rows accessor.
		/// </summary>
		public DataGridViewSelectedRowCollection SelectedRows => new DataGridViewSelectedRowCollection(this);


		#endregion

		#region Web Properties

		/// <summary>
		/// Client-side deletion needs both AllowUserToDeleteRows and a grid that is not ReadOnly,
		/// and ProcessDeleteRowWebEvent checks this before touching any row.
		/// </summary>
		internal bool AllowRemove => this.AllowUserToDeleteRows && !this.ReadOnly;

		#endregion

		#region Web Handlers		
		
		/// <summary>
		/// Process cell and pointer events coming from the client side.
		/// </summary>
		/// <param name="e"></param>
		private void ProcessCellPointerWebEvents(WisejEventArgs e)
		{
			// The payload is read dynamically, so row and col are null when the client leaves them
			// out; those nulls stop only the cell events, after the control events below have
			// already fired.
			dynamic e1 = e.Parameters.Data;
			int? row = e1.row;
			int? col = e1.col;
			string role = e1.role;
			var button = e.Pointer.Button;
			var point = PointToClient(e.Pointer.Location);
			switch (e.Type)
			{
				case "gridCellTap":
					OnClick(EventArgs.Empty);
					break;
				case "gridCellDblTap":
					OnDoubleClick(EventArgs.Empty);
					break;
				case "gridCellClick":
					OnMouseClick(new MouseEventArgs(button, 1, point.X, point.Y, 0, role));
					break;
				case "gridCellDblClick":
					OnMouseDoubleClick(new MouseEventArgs(button, 1, point.X, point.Y, 0, role));
					break;
				case "gridCellMouseDown":
					OnMouseDown(new MouseEventArgs(button, 1, point.X, point.Y, 0, role));
					break;
				case "gridCellMouseUp":
					OnMouseUp(new MouseEventArgs(button, 1, point.X, point.Y, 0, role));
					// Releasing any button other than the left one also raises a click, so right
					// or middle clicks still reach OnMouseClick; the cell events below repeat the
					// same pairing.
					if (button != Web.MouseButtons.Left)
						OnMouseClick(new MouseEventArgs(button, 1, point.X, point.Y, 0, role));
					break;
				case "gridCellMouseMove":
					OnMouseMove(new MouseEventArgs(button, 1, point.X, point.Y, 0, role));
					break;
			}

			// Events with no cell, or with the resize role, end here and raise only the
			// control-level events above.
			if (row == null || col == null || role == "resize")
				return;

			#region Cell events

			int locationX = e1.x ?? -1;
			int locationY = e1.y ?? -1;
			int wheelDelta = e.Pointer.WheelDelta;

			// Client columns are 1-based, so col 1 becomes column 0 and col 0 becomes -1; the
			// range check below lets -1 through for both column and row.
			int columnIndex = col.Value - 1;
			int rowIndex = Rows.ToRealIndex((int)row);
			if (columnIndex < -1 || columnIndex >= this.ColumnCount ||
				rowIndex < -1 || rowIndex >= this.RowCount)
				return;

			var type = e.Type;
			switch (type)
			{
				case "gridCellTap":
					OnCellClick(new DataGridViewCellEventArgs(columnIndex, rowIndex, locationX, locationY, role));
					break;
				case "gridCellDblTap":
					OnCellDoubleClick(new DataGridViewCellEventArgs(columnIndex, rowIndex, locationX, locationY, role));
					break;
				case "gridCellClick":
					OnCellMouseClick(new DataGridViewCellMouseEventArgs(columnIndex, rowIndex, locationX, locationY, role, button, 1, wheelDelta));
					break;
				case "gridCellDblClick":
					// Unlike the other mouse cases, the double click passes a click count of 2.
					OnCellMouseDoubleClick(new DataGridViewCellMouseEventArgs(columnIndex, rowIndex, locationX, locationY, role, button, 2, wheelDelta));
					break;
				case "gridCellMouseEnter":
					OnCellMouseEnter(new DataGridViewCellEventArgs(columnIndex, rowIndex, locationX, locationY, role));
					break;
				case "gridCellMouseLeave":
					OnCellMouseLeave(new DataGridViewCellEventArgs(columnIndex, rowIndex, locationX, locationY, role));
					break;
				case "gridCellMouseDown":
					OnCellMouseDown(new DataGridViewCellMouseEventArgs(columnIndex, rowIndex, locationX, locationY, role, button, 1, wheelDelta));
					break;
				case "gridCellMouseUp":
					OnCellMouseUp(new DataGridViewCellMouseEventArgs(columnIndex, rowIndex, locationX, locationY, role, button, 1, wheelDelta));
					if (button != Web.MouseButtons.Left)
						OnCellMouseClick(new DataGridViewCellMouseEventArgs(columnIndex, rowIndex, locationX, locationY, role, button, 1, wheelDelta));
					break;
				case "gridCellMouseMove":
					OnCellMouseMove(new DataGridViewCellMouseEventArgs(columnIndex, rowIndex, locationX, locationY, role, button, 1, wheelDelta));
					break;
			}

			#endregion
		}

		/// <summary>
		/// Process the last cell tab key event.
		/// </summary>
		/// <param name="e"></param>
		private void ProcessLastCellTabWebEvent(WisejEventArgs e)
		{
			// The row is always the last one and only the column comes from the client; a missing
			// Col gives 0, which the shift turns into -1 and leaves for IsValidCell to judge.
			int rowIndex = this.RowCount - 1;
			int columnIndex = e.Parameters.Col ?? 0;
			columnIndex--; // client uses a 1 based index.

			if (!IsValidCell(columnIndex, rowIndex))
				return;

			OnLastCellTab(new DataGridViewCellEventArgs(columnIndex, rowIndex));
		}

		/// <summary>
		/// Handles a grid tool button click.
		/// </summary>
		/// <param name="e"></param>
		private void ProcessToolClickWebEvent(WisejEventArgs e)
		{
			ComponentTool tool = e.Parameters.Tool;
			if (tool != null)
				OnToolClick(new ToolClickEventArgs(tool));
		}

		private void ProcessCopyWebEvent(WisejEventArgs e)
		{
			var keyData = e.Keyboard.KeyData;
			// The copy keystroke is passed to ProcessDialogKey, so it goes through the same key
			// handling as a key pressed in the grid.
			ProcessDialogKey(keyData);
		}
		
		private void ProcessDeleteRowWebEvent(WisejEventArgs e)
		{
			// A missing Row is mapped as -1, and only a non-negative result goes on to deletion.
			int rowIndex = Rows.ToRealIndex(e.Parameters.Row ?? -1);

			if (rowIndex > -1 && AllowRemove)
			{
				// The reported row joins the current selection, so every selected row is deleted,
				// not just the one the client reported.
				this.Rows[rowIndex].State |= DataGridViewElementStates.Selected;

				foreach (DataGridViewRow row in this.SelectedRows)
				{
					// The flag is cleared before the skip checks, so new rows and rows whose
					// deletion was cancelled also end up unselected.
					row.State &= ~DataGridViewElementStates.Selected;

					if (row.IsNewRow)
						continue;

					var e1 = new DataGridViewRowCancelEventArgs(row);
					OnUserDeletingRow(e1);
					if (e1.Cancel)
						continue;

					// if there are no connected data tables, remove the row.
					if (this.DataConnection == null)
						this.Rows.RemoveAtInternal(row.Index, false);
					else
					{
						try
						{
							// Data errors other than critical ones go to the DataError event with
							// column -1, and they are rethrown only if the handler leaves
							// ThrowException set.
							DataConnection.DeleteRow(row.Index);
						}
						catch (Exception ex)
						{
							if (Application.IsCriticalException(ex))
								throw;

							var dataErr = new DataGridViewDataErrorEventArgs(ex, -1, row.Index);
							this.RaiseDataError(dataErr);
							if (dataErr.ThrowException)
								throw dataErr.Exception;
						}
					}

					// notify the user of the row deleted.
					OnUserDeletedRow(new DataGridViewRowEventArgs(row));
				}
			}
		}

		private void ProcessScrollWebEvent(WisejEventArgs args)
		{
			OnScroll(new ScrollEventArgs(args));
		}

		private void ProcessDragDropWebEvents(WisejEventArgs args)
		{
			// The drag state is application-wide, and when there is none, no drag event is raised.
			var dragDrop = Application.DragDrop;
			if (dragDrop != null)
			{
				var e = new DragEventArgs(dragDrop.AllowedEffects, dragDrop.DropEffect, dragDrop.Data, args.Pointer.Location);
				e.DropTarget = this;

				var eventData = args.Parameters.eventData;
				if (eventData != null)
				{
					int? row = eventData.row;
					int? col = eventData.col;

					if (row != null && col != null)
					{
						// When the payload carries a row and a col, the drop target becomes the
						// cell at the converted indexes instead of the grid.
						e.DropTarget = GetTargetCell(col.Value - 1, Rows.ToRealIndex(row.Value), true);
					}
				}

				switch (args.Type)
				{
					case "drop":
						dragDrop.DropTarget = this;
						OnDragDrop(e);
						break;
					case "dragover":
						OnDragOver(e);
						// After handlers run, the grid is stored as the target and the effect they
						// chose is copied back into the shared drag state.
						dragDrop.DropTarget = this;
						dragDrop.DropEffect = e.Effect;
						break;
				}
			}
		}
		#endregion
	}
}

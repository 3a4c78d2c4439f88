using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// DataGridView component.
	/// </summary>
	public partial class DataGridView :
		Control,
		ISupportInitialize,
		IWisejControl,
		IWisejDataStore {

		#region Methods

		void IWisejControl.SetDesignMetrics(dynamic metrics) {
			if (metrics != null) {
				ScrollX = (int)(metrics.scrollX ?? 0);
			}
		}

		/// <summary>
		/// Called when the <see cref="Control.WebUpdate"/> object is updated for exported controls
		/// to update additional values that are not propertyes in the WebUpdate object.
		/// </summary>
		/// <param name="state">Updated state object.</param>
		protected override void OnWebUpdate(dynamic state) {
			base.OnWebUpdate((object)state);

			// A count of -1 means the client did not send one, so VisibleRowCount keeps its value.
			var visibleRowCount = (int)(state.visibleRowCount ?? -1);
			if (visibleRowCount > -1)
				VisibleRowCount = visibleRowCount;

			// Both updates run after the base update so the state from the client is applied
			// first; -1 stands for a value the client did not send.
			UpdateFirstDisplayedColumn(state.scrollX ?? -1);
			UpdateFirstDisplayedRow(state.firstVisibleRow ?? -1);
		}

		void UpdateFirstDisplayedRow(int row) {
			// The client sends a view index, so it is mapped to the real row index; a missing
			// value arrives as -1 and anything outside the rows is ignored.
			var realIndex = Rows.ToRealIndex(row);

			if (realIndex > -1 && realIndex < RowCount)
				FirstDisplayedRowIndex = realIndex;
		}

		void UpdateFirstDisplayedColumn(int scrollX) {
			// -1 means the client sent no scroll value; an unchanged value skips the column scan.
			if (scrollX > -1 &&  ScrollX != scrollX) {
				ScrollX = scrollX;

				// Columns is locked so the width sum and the displayed-state update see the same
				// column set.
				lock (Columns) {
					// Loop through the columns to find out which foes into the first
					// displayed column.
					var x = 0;
					var first = -1;
					var columns = Columns;
					DataGridViewColumn column = null;
					for (int i = 0, c = columns.Count; i < c; i++) {
						column = columns[i];
						if (column.Visible && !column.Frozen) {
							x += column.Width;
							// The first visible scrollable column is the one whose right edge
							// passes scrollX, so scrollX = 0 with widths 100,80 gives the first
							// column and scrollX = 150 gives the second; frozen and hidden columns
							// don't scroll and are skipped.
							if (x > scrollX) {
								first = column.Index;
								break;
							}
						}
					}

					// If the scroll offset is past the last scrollable column, the previous first
					// displayed column is kept.
					if (first > -1) {
						_firstDisplayedColumnIndex = first;
						Columns.UpdateColumnsDisplayedState();
					}
				}
			}
		}

		/// <summary>
		/// Called when the client component sends a web event back to the server.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnWebEvent(WisejEventArgs e) {
			switch (e.Type) {
				// editing events.
				case "beginEdit":
					ProcessBeginEditWebEvent(e);
					break;

				case "endEdit":
					ProcessEndEditWebEvent(e);
					break;

				case "cancelEdit":
					ProcessCancelEditWebEvent(e);
					break;

				// focus cell changes.
				case "focusCellChanged":
					ProcessFocusCellChangedWebEvent(e);
					break;

				case "selectionChanged":
					ProcessSelectionChangedWebEvent(e);
					break;

				case "deleteRow":
					ProcessDeleteRowWebEvent(e);
					break;

				// row geometry events.
				case "rowHeightChanged":
					ProcessRowHeightChangedWebEvent(e);
					break;

				// column geometry events.
				case "columnWidthChanged":
					ProcessColWidthChangedWebEvent(e);
					break;

				case "columnPositionChanged":
					ProcessColPositionChangedWebEvent(e);
					break;

				case "columnVisibilityChanged":
					ProcessColVisibilityChangedWebEvent(e);
					break;

				case "gridCellTap":
				case "gridCellDblTap":
				case "gridCellClick":
				case "gridCellDblClick":
				case "gridCellMouseDown":
				case "gridCellMouseUp":
				case "gridCellMouseEnter":
				case "gridCellMouseLeave":
				case "gridCellMouseMove":
					ProcessCellPointerWebEvents(e);
					break;

				case "lastCellTab":
					ProcessLastCellTabWebEvent(e);
					break;

				case "toolClick":
					ProcessToolClickWebEvent(e);
					break;

				case "copy":
					ProcessCopyWebEvent(e);
					break;

				case "scroll":
					ProcessScrollWebEvent(e);
					break;

				case "drop":
				case "dragover":
					ProcessDragDropWebEvents(e);
					break;

				case "mousedown":
				case "mouseup":
				case "tap":
				case "dbltap":
				case "click":
				// Control-level pointer events are consumed here and not passed to the base class;
				// cell events above carry the detail.
				case "dblclick":
					// We don't need them at control level.
					break;

				default:
					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		/// Populates the list of child object that need to be added 
		/// to the WebProperties collection for export to the client.
		/// </summary>
		/// <remarks>
		/// Override this method if you have child properties that inherit
		/// from Wisej.Base.Control that need to be exported as references
		/// in the properties of the object on the web client.
		/// </remarks>
		/// <param name="items"></param>
		protected override void OnAddReferences(IList items) {
			base.OnAddReferences(items);

			// The row header column is exported as its own reference, separate from the Columns
			// collection.
			items.Add(Columns);
			items.Add(Columns.RowHeaderColumn);
		}

		#endregion
	}
}

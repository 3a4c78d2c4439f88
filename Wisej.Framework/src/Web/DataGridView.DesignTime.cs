using System;
using System.Drawing;
using System.Linq;

namespace Wisej.Web {
	/// <summary>
	/// Displays data in a customizable grid: the events and the hit test the designer uses.
	/// </summary>
	public partial class DataGridView {

		/// <summary>
		/// Occurs when the value of <see cref="DataSource"/> changes.
		/// </summary>
		public event EventHandler DataSourceChanged {
			add { AddHandler(nameof(DataSourceChanged), value); }
			remove { RemoveHandler(nameof(DataSourceChanged), value); }
		}

		/// <summary>
		/// Occurs when the value of <see cref="DataMember"/> changes.
		/// </summary>
		public event EventHandler DataMemberChanged {
			add { AddHandler(nameof(DataMemberChanged), value); }
			remove { RemoveHandler(nameof(DataMemberChanged), value); }
		}

		/// <summary>
		/// Raises the <see cref="DataSourceChanged"/> event.
		/// </summary>
		protected virtual void OnDataSourceChanged(EventArgs e) {
			((EventHandler)Events[nameof(DataSourceChanged)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="DataMemberChanged"/> event.
		/// </summary>
		protected virtual void OnDataMemberChanged(EventArgs e) {
			((EventHandler)Events[nameof(DataMemberChanged)])?.Invoke(this, e);
		}

		/// <summary>
		/// Location of a point of the grid: the header, the column and the row it falls on.
		/// </summary>
		public sealed class HitTestInfo {

			/// <summary>
			/// A point that falls on no part of the grid.
			/// </summary>
			public static readonly HitTestInfo Nowhere = new HitTestInfo(HitTestType.None, null, -1);

			internal HitTestInfo(HitTestType type, DataGridViewColumn column, int rowIndex) {
				this.Type = type;
				this.Column = column;
				this.RowIndex = rowIndex;
			}

			/// <summary>
			/// Gets the part of the grid at the point.
			/// </summary>
			public HitTestType Type { get; }

			/// <summary>
			/// Gets the column at the point; null on the row headers or past the last column.
			/// </summary>
			public DataGridViewColumn Column { get; }

			/// <summary>
			/// Gets the index of the row at the point; -1 on the column headers or past the last row.
			/// </summary>
			public int RowIndex { get; }

			/// <summary>
			/// Gets the index of the column at the point, or -1.
			/// </summary>
			public int ColumnIndex => this.Column?.Index ?? -1;
		}

		/// <summary>
		/// Returns the part of the grid at the point, in client coordinates, laid out from the
		/// visible columns in display order and the visible rows (unscrolled).
		/// </summary>
		public HitTestInfo HitTest(Point location) {
			var x = location.X;
			var y = location.Y;
			if (x < 0 || y < 0 || x >= this.Width || y >= this.Height)
				return HitTestInfo.Nowhere;

			var inRowHeader = this.RowHeadersVisible && x < this.RowHeadersWidth;
			var inColumnHeader = this.ColumnHeadersVisible && y < this.ColumnHeadersHeight;

			DataGridViewColumn column = null;
			if (!inRowHeader) {
				var left = this.RowHeadersVisible ? this.RowHeadersWidth : 0;
				foreach (var c in this.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex)) {
					if (x < left + c.Width) {
						column = c;
						break;
					}
					left += c.Width;
				}
			}

			var rowIndex = -1;
			if (!inColumnHeader) {
				var top = this.ColumnHeadersVisible ? this.ColumnHeadersHeight : 0;
				for (var i = 0; i < this.Rows.Count; i++) {
					var row = this.Rows[i];
					if (!row.Visible)
						continue;
					if (y < top + row.Height) {
						rowIndex = i;
						break;
					}
					top += row.Height;
				}
			}

			if (inColumnHeader)
				return new HitTestInfo(inRowHeader ? HitTestType.TopLeftHeader : HitTestType.ColumnHeader, column, -1);
			if (rowIndex == -1)
				return HitTestInfo.Nowhere;
			if (inRowHeader)
				return new HitTestInfo(HitTestType.RowHeader, null, rowIndex);
			return column == null ? HitTestInfo.Nowhere : new HitTestInfo(HitTestType.Cell, column, rowIndex);
		}
	}
}

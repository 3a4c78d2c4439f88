using System;
using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Contains functionality common to row header cells and column header cells.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewHeaderCell : DataGridViewCell {
		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewHeaderCell"/> class.
		/// </summary>
		public DataGridViewHeaderCell() {
		}

		/// <summary>
		/// Gets the type of the value of the header cell.
		/// </summary>
		public override Type ValueType {
			get { return base.ValueType ?? typeof(object); }
			set { base.ValueType = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the header cell is read-only; header cells cannot be edited.
		/// </summary>
		[Browsable(false)]
		public override bool ReadOnly {
			get { return true; }
			set { throw new InvalidOperationException(Wisej.Base.SR.GetString("DataGridView_HeaderCellReadOnlyProperty", "ReadOnly")); }
		}

		/// <summary>
		/// Returns the value stored by the header cell; header cells are never bound.
		/// </summary>
		protected override object GetValue() {
			return this.ValueInternal;
		}

		/// <summary>
		/// Returns a string that represents the header cell.
		/// </summary>
		public override string ToString() {
			return "DataGridViewHeaderCell { ColumnIndex=" + this.ColumnIndex + ", RowIndex=" + this.RowIndex + " }";
		}
	}
}

using System;
using System.ComponentModel;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a date and time control that is used to edit cells in a 
	/// <see cref="DataGridViewDateTimePickerCell"/>.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false), ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewDateTimePickerEditingControl : DateTimePicker, IDataGridViewEditingControl
	{
		/// <summary>
		/// Reference to the DataGridView containing this editing control.
		/// </summary>
		public virtual DataGridView DataGridView { get; set; }

		/// <summary>
		/// Applies the cell's display style to the editing control.
		/// </summary>
		/// <param name="style"></param>
		public virtual void ApplyCellStyleToEditingControl(DataGridViewCellStyle style)
		{
			this.ForeColor = style.ForeColor;
			this.BackColor = style.BackColor;
		}

		/// <summary>
		/// Gets the text to display when the cell is not in edit mode.
		/// </summary>
		/// <returns>String with the formatted value.</returns>
		public virtual string GetEditingControlFormattedValue()
		{
			return this.Text;
		}

		/// <summary>
		/// Prepares the editing conrol to be in edit mode.
		/// </summary>
		/// <param name="selectAll"></param>
		public virtual void PrepareEditingControlForEdit(bool selectAll)
		{
			// Clears any invalid state left over from a previous edit.
			this.Invalid = false;
			// The picker has no SelectAll call, so the request is saved and applied when the
			// picker gets focus.
			this.SelectOnEnter = selectAll;
		}

		protected override void OnValueChanged(EventArgs e)
		{
			base.OnValueChanged(e);
			// Each value change marks the current cell as changed so the grid commits it; the call
			// is skipped while no grid is attached.
			this.DataGridView?.NotifyCurrentCellDirty(true);
		}
	}

}

using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Defines common functionality for controls that are hosted within cells of a <see cref="DataGridView"/>
	/// while the cell is being edited.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public interface IDataGridViewEditingControl {
		/// <summary>
		/// Gets or sets the <see cref="DataGridView"/> that contains the cell.
		/// </summary>
		DataGridView DataGridView { get; set; }

		/// <summary>
		/// Changes the control's user interface (UI) to be consistent with the specified cell style.
		/// </summary>
		/// <param name="style">The <see cref="DataGridViewCellStyle"/> to use as the model for the UI.</param>
		void ApplyCellStyleToEditingControl(DataGridViewCellStyle style);

		/// <summary>
		/// Retrieves the formatted value of the cell.
		/// </summary>
		string GetEditingControlFormattedValue();

		/// <summary>
		/// Prepares the currently selected cell for editing.
		/// </summary>
		/// <param name="selectAll">true to select all of the cell's content; otherwise, false.</param>
		void PrepareEditingControlForEdit(bool selectAll);
	}
}

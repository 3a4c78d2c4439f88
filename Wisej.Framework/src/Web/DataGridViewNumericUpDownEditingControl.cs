using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Wisej.Web
{
	/// <summary>
	/// Represents the editing control that is used when editing a <see cref="DataGridViewNumericUpDownCell" />.
	/// </summary>
	[ToolboxItem(false)]
	class DataGridViewNumericUpDownEditingControl : NumericUpDown, IDataGridViewEditingControl
	{
		/// <summary>
		/// Gets or sets the <see cref="DataGridView" /> that contains the DataGridViewNumericUpDownEditingControl.
		/// </summary>
		/// <returns>The <see cref="DataGridView" /> that contains the <see cref="DataGridViewNumericUpDownEditingControl" />.</returns>
		public virtual DataGridView DataGridView { get; set; }

		/// <summary>
		/// Applies the cell style for the editing cell to the editing control.
		/// </summary>
		/// <param name="style">The <see cref="DataGridViewCellStyle" /> to apply to the control</param>
		public virtual void ApplyCellStyleToEditingControl(DataGridViewCellStyle style)
		{
		}

		/// <summary>
		/// Gets the current value of the editing control.
		/// </summary>
		/// <returns>An object that represents the current value of the editing control.</returns>
		public virtual string GetEditingControlFormattedValue()
		{
			return this.Text;
		}

		/// <summary>
		/// Prepares the currently selected cell for editing.
		/// </summary>
		/// <param name="selectAll"> true to select all of the cell's content; otherwise, false.</param>
		public virtual void PrepareEditingControlForEdit(bool selectAll)
		{
			// Clears the invalid state left over from a previous cell, because the same editor
			// instance can be reused.
			this.Invalid = false;
		}

		#region Event Handlers
		/// <summary>
		/// Called when the <see cref="Value" /> property has changed.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
		protected override void OnValueChanged(EventArgs e)
		{
			// Marking the cell dirty before raising the event means ValueChanged handlers already
			// see the grid's edit state as changed.
			this.DataGridView?.NotifyCurrentCellDirty(true);
			base.OnValueChanged(e);
		}
		#endregion
	}
}

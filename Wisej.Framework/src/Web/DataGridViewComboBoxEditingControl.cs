using System;
using System.ComponentModel;

namespace Wisej.Web
{
	/// <summary>
	/// Represents the combo box editing control that is used to edit cells in a 
	/// <see cref="DataGridViewComboBoxCell"/>. 
	/// </summary>
	[ToolboxItem(false), ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewComboBoxEditingControl : ComboBox, IDataGridViewEditingControl
	{
		/// <summary>
		/// Initializes a <see cref="DataGridViewComboBoxEditingControl"/>. This <see cref="Control"/> 
		/// is used to edit and display values in a cell of a <see cref="DataGridViewComboBoxCell"/> type.
		/// </summary>
		public DataGridViewComboBoxEditingControl()
		{

		}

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
			// Clears any leftover invalid state from an earlier edit before editing starts.
			this.Invalid = false;
			if (selectAll)
				this.SelectAll();

			// a list-only editor can't be typed in, so it opens its list to start the edit.
			if (this.DropDownStyle == ComboBoxStyle.DropDownList)
			{
				// A DropDownList editor is opened right away and stays list-only, so a single
				// activation lets the user pick an item without another click.
				this.DroppedDown = true;
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			// Every typed change marks the current cell as changed, so the grid will commit the
			// value; the null check covers an editor not yet attached to a grid.
			this.DataGridView?.NotifyCurrentCellDirty(true);
		}

		protected override void OnSelectedItemChanged(EventArgs e)
		{
			base.OnSelectedItemChanged(e);
			// Choosing an item may not change the text, for example when two items share the same
			// display text, so selection changes mark the cell as changed as well.
			this.DataGridView?.NotifyCurrentCellDirty(true);
		}
	}

	/// <summary>
	/// Internal class used for loading virtual ComboBox editors.
	/// </summary>
	internal class DataGridViewVirtualComboBoxEditingControl : DataGridViewComboBoxEditingControl
	{
		public DataGridViewVirtualComboBoxEditingControl()
		{
			// Same as the base editor, but it starts with virtual scroll on; used for columns that
			// enable VirtualScroll.
			this.VirtualScroll = true;
		}
	}

}

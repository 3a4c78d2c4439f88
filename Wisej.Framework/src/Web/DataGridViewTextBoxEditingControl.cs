namespace Wisej.Web;

using System;
using System.ComponentModel;

/// <summary>
/// A single-line editor used on text box cells.
/// </summary>
[ToolboxItem( false )]
[ApiCategory( "Lists & Grids/DataGridView" )]
public class DataGridViewTextBoxEditingControl : TextBox, IDataGridViewEditingControl {

	/// <summary>
	/// Gets the <see cref="DataGridView" /> in which the cell is located.
	/// </summary>
	public virtual DataGridView? DataGridView { get; set; }

	/// <summary>
	/// Applies the specified cell style as the default style for the editing control.
	/// </summary>
	/// <param name="style"></param>
	public virtual void ApplyCellStyleToEditingControl( DataGridViewCellStyle style ) {
		// Only colors, alignment and wrapping come from the cell style.
		this.ForeColor = style.ForeColor;
		this.BackColor = style.BackColor;
		this.TextAlign = this.TranslateAlignment( style.Alignment );
		// Only WrapMode True enables wrapping; NotSet and False both turn it off.
		this.WordWrap = (style.WrapMode == DataGridViewTriState.True);
	}

	/// <summary>
	/// Gets the formatted value of the cell.
	/// </summary>
	/// <returns></returns>
	public virtual string? GetEditingControlFormattedValue() {
		return this.Text;
	}

	/// <summary>
	/// Prepares the currently selected cell for editing.
	/// </summary>
	/// <param name="selectAll"></param>
	public virtual void PrepareEditingControlForEdit( bool selectAll ) {
		// Clears the validation flag left by the previous edit, because the editor is reused
		// across cells.
		this.Invalid = false;

		if( selectAll ) {
			// select all the text
			this.SelectAll();
		}
	}

	// the editor aligns its text horizontally only: TopRight, MiddleRight and BottomRight all give Right.
	private HorizontalAlignment TranslateAlignment( DataGridViewContentAlignment alignment ) {
		if( (alignment & (DataGridViewContentAlignment.TopRight | DataGridViewContentAlignment.MiddleRight | DataGridViewContentAlignment.BottomRight)) != 0 )
			return HorizontalAlignment.Right;

		if( (alignment & (DataGridViewContentAlignment.TopCenter | DataGridViewContentAlignment.MiddleCenter | DataGridViewContentAlignment.BottomCenter)) != 0 )
			return HorizontalAlignment.Center;

		return HorizontalAlignment.Left;
	}

	protected override void OnTextChanged( EventArgs e ) {
		base.OnTextChanged( e );

		// Every text change marks the current cell dirty so the grid knows the value must be
		// committed.
		this.DataGridView?.NotifyCurrentCellDirty( true );
	}
}

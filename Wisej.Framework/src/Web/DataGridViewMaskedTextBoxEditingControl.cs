namespace Wisej.Web {
	#region Using directives

	using System;

	#endregion
	
	/// <summary>
	/// Knows how to edit cells that contain DataGridViewMaskedTextBoxCell
	/// </summary>
	internal class DataGridViewMaskedTextBoxEditingControl : MaskedTextBox, IDataGridViewEditingControl {
		
		#region Public methods

		/// <summary>
		/// Applies the cell style to the editing control
		/// </summary>
		/// <param name="style"></param>
		public virtual void ApplyCellStyleToEditingControl(DataGridViewCellStyle style) {
			// Only the horizontal part of the cell alignment carries over; the editor has no
			// vertical alignment.
			TextAlign = TranslateAligment(style.Alignment);
			}

		public virtual string GetEditingControlFormattedValue() {
			return Text;
			}

		public virtual void PrepareEditingControlForEdit(bool selectAll) {
			// Each edit starts with the invalid flag cleared, so a failed mask check from an
			// earlier edit does not carry into this one.
			Invalid = false;
			if (selectAll) {
				SelectAll();
				}
			else {
				// Without select-all the caret goes after the last character so typing appends to
				// the existing text.
				SelectionStart = Text.Length;
				}
			}
		#endregion

		#region Public properties
		
		/// <summary>
		/// Specifies the parent DataGridView
		/// </summary>
		public virtual DataGridView DataGridView {
			get;
			set;
			}

		#endregion

		#region Private methods

		/// <summary>
		/// Converts one enum into a different enum
		/// </summary>
		/// <param name="alignment"></param>
		/// <returns></returns>
		private static HorizontalAlignment TranslateAligment(DataGridViewContentAlignment alignment) {
			// Top, middle and bottom variants of a column collapse to the same horizontal value,
			// e.g. TopRight, MiddleRight and BottomRight all give Right.
			switch (alignment) {
				case DataGridViewContentAlignment.NotSet:
				case DataGridViewContentAlignment.TopLeft:
				case DataGridViewContentAlignment.MiddleLeft:
				case DataGridViewContentAlignment.BottomLeft: {
						return HorizontalAlignment.Left;
					}
				case DataGridViewContentAlignment.TopCenter:
				case DataGridViewContentAlignment.MiddleCenter:
				case DataGridViewContentAlignment.BottomCenter: {
						return HorizontalAlignment.Center;
					}
				case DataGridViewContentAlignment.TopRight:
				case DataGridViewContentAlignment.MiddleRight:
				case DataGridViewContentAlignment.BottomRight: {
						return HorizontalAlignment.Right;
					}
				}
			// Values matching no case fall back to Left, the same as NotSet.
			return HorizontalAlignment.Left;
			}
		#endregion

		#region Event handlers

		/// <summary>
		/// Raises the <see cref="Control.TextChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnTextChanged(EventArgs e) {
			// Notify the DataGridView that the contents of the cell
			// have changed.
			DataGridView?.NotifyCurrentCellDirty(true);
			// The grid is marked dirty before TextChanged handlers run, so they already see the
			// cell as changed.
			base.OnTextChanged(e);
			}
		#endregion
		}
}

using System;
using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Represents a cell edited with a <see cref="MaskedTextBox"/> in a <see cref="DataGridView"/> control.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewMaskedTextBoxCell : DataGridViewCell {

		private static readonly int _maskKey = PropertyStore.NewKey;

		/// <summary>
		/// Gets the type of the cell's underlying value.
		/// </summary>
		public override Type ValueType {
			get { return base.ValueType ?? typeof(object); }
			set { base.ValueType = value; }
		}

		/// <summary>
		/// Gets the type of the control that edits the cell.
		/// </summary>
		public override Type EditType {
			get { return typeof(DataGridViewMaskedTextBoxEditingControl); }
		}

		/// <summary>
		/// Gets or sets the input mask of the editor; the owning column's mask when not set.
		/// </summary>
		[DefaultValue("")]
		public string Mask {
			get {
				return this.GetProperty(_maskKey, () => {
					return (this.OwningColumn as DataGridViewMaskedTextBoxColumn)?.Mask ?? string.Empty;
				});
			}
			set {
				this.SetProperty(_maskKey, value ?? string.Empty, string.Empty);
			}
		}

		/// <summary>
		/// Loads the editor with the value and the mask of the cell.
		/// </summary>
		/// <param name="editor">The editing control.</param>
		/// <param name="style">The style of the cell.</param>
		public override void InitializeEditingControl(Control editor, DataGridViewCellStyle style) {
			// the mask is applied before the text, so the text is read through the new mask.
			if (editor is MaskedTextBox maskedTextBox)
				maskedTextBox.Mask = this.Mask;

			base.InitializeEditingControl(editor, style);
		}
	}
}

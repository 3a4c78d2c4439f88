using System;
using System.ComponentModel;
using Wisej.Base;

namespace Wisej.Web {
	/// <summary>
	/// Represents a column of cells edited with a <see cref="MaskedTextBox"/> in a <see cref="DataGridView"/> control.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewMaskedTextBoxColumn : DataGridViewColumn {

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewMaskedTextBoxColumn"/> class.
		/// </summary>
		public DataGridViewMaskedTextBoxColumn()
			: base(new DataGridViewMaskedTextBoxCell()) {
		}

		/// <summary>
		/// Gets or sets the template used to create the cells of the column.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override DataGridViewCell CellTemplate {
			get { return base.CellTemplate; }
			set {
				if (value != null && !(value is DataGridViewMaskedTextBoxCell))
					throw new InvalidCastException(SR.GetString("DataGridViewTypeColumn_WrongCellTemplateType", "Wisej.Web.DataGridViewMaskedTextBoxCell"));

				base.CellTemplate = value;
			}
		}

		/// <summary>
		/// Gets or sets the input mask used to edit the cells of the column.
		/// </summary>
		[DefaultValue("")]
		public string Mask {
			get { return this.GetProperty(_maskKey, string.Empty); }
			set {
				if (this.SetProperty(_maskKey, value ?? string.Empty, string.Empty))
					Update();
			}
		}

		private static readonly int _maskKey = PropertyStore.NewKey;
	}
}

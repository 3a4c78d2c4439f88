using System.Drawing;
using System.Windows.Forms;
using System;
using Wisej.Base;
using System.Drawing.Design;
using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Represents a <see cref="DataGridViewColumn"/> that is hosting data in check boxes.
	/// </summary>
	[ToolboxBitmap(typeof(CheckBox))]
	public class DataGridViewCheckBoxColumn : DataGridViewColumn {

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewCheckBoxColumn"/> class.
		/// </summary>
		public DataGridViewCheckBoxColumn() : base(new DataGridViewCheckBoxCell()) {
			// A null cell value shows as unchecked. The ThreeState setter swaps this to
			// Indeterminate and back.
			this.DefaultCellStyle.NullValue = false;
		}

		/// <summary>
		/// Gets or sets the <see cref="Type"/> of the underlying value column.
		/// </summary>
		public override Type ValueType {
			get {
				// With no explicit type, the value type follows ThreeState: bool for two states,
				// CheckState for three.
				Type valueType = base.ValueType;
				if (valueType == null) {
					if (!this.ThreeState) {
						return typeof(bool);
					}
					else {
						return typeof(CheckState);
					}
				}
				return valueType;
			}
			set {
				base.ValueType = value;
			}
		}

		/// <summary>
		/// Gets or sets the default cell style for the column.
		/// </summary>
		[
		Browsable(true),
		SRCategory(nameof(SR.CatAppearance)),
		SRDescription(nameof(SR.DataGridView_ColumnDefaultCellStyleDescr))
		]
		public override DataGridViewCellStyle DefaultCellStyle {
			get {
				return base.DefaultCellStyle;
			}
			set {
				base.DefaultCellStyle = value;
			}
		}

		private bool ShouldSerializeDefaultCellStyle() {
			if (!this.HasDefaultCellStyle || this.DefaultCellStyle.IsEmpty) {
				return false;
			}
			// A style whose Count() is 1 is not serialized when its NullValue matches the mode's
			// default: Indeterminate when three-state, false otherwise.
			if (this.DefaultCellStyle.Count() == 1) {
				object checkBoxDefaultValue = this.ThreeState ? (object)CheckState.Indeterminate : (object)false;
				return !object.Equals(this.DefaultCellStyle.NullValue, checkBoxDefaultValue);
			}
			return true;
		}

		private void ResetDefaultCellStyle() {
			this.DefaultCellStyle = null;
			// Restores the NullValue that the constructor sets.
			this.DefaultCellStyle.NullValue = false;
		}

		/// <summary>
		/// Gets or sets the template used to create new cells.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)
		]
		public override DataGridViewCell CellTemplate {
			get {
				return base.CellTemplate;
			}
			set {
				if (value == null) {
					throw new InvalidOperationException(SR.GetString(SR.DataGridViewColumn_CellTemplateRequired));
				}

				// Only a check box cell is accepted, because CheckBoxCellTemplate casts the
				// template without a type check.
				if (!(value is DataGridViewCheckBoxCell)) {
					throw new InvalidCastException(SR.GetString(SR.DataGridViewTypeColumn_WrongCellTemplateType, "Wisej.Web.DataGridViewCheckBoxCell"));
				}

				base.CellTemplate = value;
			}
		}

		private DataGridViewCheckBoxCell CheckBoxCellTemplate {
			get {
				if (this.CellTemplate == null) {
					throw new InvalidOperationException(SR.GetString(SR.DataGridViewColumn_CellTemplateRequired));
				}

				return (DataGridViewCheckBoxCell)this.CellTemplate;
			}
		}

		/// <summary>
		/// Gets or sets whether the underlying cells display three-state check boxes.
		/// </summary>
		[
		DefaultValue(false),
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.DataGridView_CheckBoxColumnThreeStateDescr))
		]
		public bool ThreeState {
			get {
				// ThreeState and the custom values are kept on the cell template; the column
				// stores none of its own.
				return this.CheckBoxCellTemplate.ThreeState;
			}
			set {
				this.CheckBoxCellTemplate.ThreeState = value;
				var columnStyle = this.DefaultCellStyle;
				// NullValue is swapped only while it holds the other mode's type. For example,
				// false becomes Indeterminate on switching to three-state, but a NullValue of any
				// other type is kept.
				if (value && columnStyle.NullValue is bool) {
					columnStyle.NullValue = CheckState.Indeterminate;
				}
				else if (!value && columnStyle.NullValue is CheckState) {
					columnStyle.NullValue = false;
				}
			}
		}

		/// <summary>
		/// Gets or sets the value representing the false checkbox value. When not null, values are converted to <see cref="CheckState.Unchecked"/> checkbox values.
		/// </summary>
		[
		DefaultValue((string)null),
		SRCategory(nameof(SR.CatData)),
		SRDescription(nameof(SR.DataGridView_CheckBoxColumnFalseValueDescr)),
		TypeConverter(typeof(StringConverter))
		]
		public object FalseValue {
			get {
				return this.CheckBoxCellTemplate.FalseValue;
			}
			set {
				this.CheckBoxCellTemplate.FalseValue = value;
			}
		}

		/// <summary>
		/// Gets or sets the value representing the true checkbox value. When not null, values are converted to <see cref="CheckState.Checked"/> checkbox values.
		/// </summary>
		[
		DefaultValue((string)null),
		SRCategory(nameof(SR.CatData)),
		SRDescription(nameof(SR.DataGridView_CheckBoxColumnTrueValueDescr)),
		TypeConverter(typeof(StringConverter))
		]
		public object TrueValue {
			get {
				return this.CheckBoxCellTemplate.TrueValue;
			}
			set {
				this.CheckBoxCellTemplate.TrueValue = value;
			}
		}

		/// <summary>
		/// Gets or sets the value representing the indeterminate checkbox value. When not null, values are converted to <see cref="CheckState.Indeterminate"/> checkbox values.
		/// </summary>
		[
		DefaultValue((string)null),
		SRCategory(nameof(SR.CatData)),
		SRDescription(nameof(SR.DataGridView_CheckBoxColumnIndeterminateValueDescr)),
		TypeConverter(typeof(StringConverter))
		]
		public object IndeterminateValue {
			get {
				return this.CheckBoxCellTemplate.IndeterminateValue;
			}
			set {
				this.CheckBoxCellTemplate.IndeterminateValue = value;
			}
		}
	}
}

using System;
using System.ComponentModel;
using System.Windows.Forms;
using Wisej.Base;
using System.Reflection;

namespace Wisej.Web {
	/// <summary>
	/// Cell shown as a check box by the client "CheckBoxCell" renderer. Settings not set on the
	/// cell come from its owning check box column.
	/// </summary>
	public class DataGridViewCheckBoxCell : DataGridViewCell {
		public override Type ValueType {
			get {
				// Return the user specified type if there is one.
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
		/// Gets the <see cref="Type"/> of the <see cref="DataGridViewCell"/>'s formatted value.
		/// </summary>
		[
		Browsable(false),
		]
		public override System.Type FormattedValueType {
			get {
				if (!this.ThreeState) {
					return typeof(bool);
				}
				else {
					return typeof(CheckState);
				}
			}
		}

		private DataGridViewCheckBoxColumn Column {
			get {
				return this.OwningColumn as DataGridViewCheckBoxColumn;
			}
		}

		/// <summary>
		/// Gets or sets whether the <see cref="DataGridViewCell"/> displays a three-state check box.
		/// </summary>
		[
		DefaultValue(false)
		]
		public bool ThreeState {
			get {
				// An unset value falls back to the owning column. A cell outside a check box
				// column gets false, or null for the custom values.
				return this.GetProperty<bool>(_threeStateKey, () => Column?.ThreeState ?? false);
			}
			set {
				this.SetProperty(_threeStateKey, value, false);
			}
		}

		/// <summary>
		/// Gets or sets the value representing the false checkbox value. When not null, values are converted to <see cref="CheckState.Unchecked"/> checkbox values.
		/// </summary>
		[
		DefaultValue(null)
		]
		public object FalseValue {
			get {
				return this.GetProperty<object>(_falseValueKey, () => Column?.FalseValue);
			}
			set {
				this.SetProperty<object>(_falseValueKey, value, null);
			}
		}

		/// <summary>
		/// Gets or sets the value representing the true checkbox value. When not null, values are converted to <see cref="CheckState.Checked"/> checkbox values.
		/// </summary>
		[
		DefaultValue(null)
		]
		public object TrueValue {
			get {
				return this.GetProperty<object>(_trueValueKey, () => Column?.TrueValue);
			}
			set {
				this.SetProperty<object>(_trueValueKey, value, null);
			}
		}

		/// <summary>
		/// Gets or sets the value representing the indeterminate checkbox value. When not null, values are converted to <see cref="CheckState.Indeterminate"/> checkbox values.
		/// </summary>
		[
		DefaultValue(null)
		]
		public object IndeterminateValue {
			get {
				return this.GetProperty<object>(_indeterminateValueKey, () => Column?.IndeterminateValue);
			}
			set {
				this.SetProperty<object>(_indeterminateValueKey, value, null);
			}
		}

		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Advanced)
		]
		public override string CellRenderer {
			get {
				return "CheckBoxCell";
			}
		}

		/// <summary>
		/// The keys are shared by all cells; each cell's property store holds its own values.
		/// </summary>
		private static int _threeStateKey = PropertyStore.NewKey;
		private static int _falseValueKey = PropertyStore.NewKey;
		private static int _trueValueKey = PropertyStore.NewKey;
		private static int _indeterminateValueKey = PropertyStore.NewKey;

		/// <summary>
		/// Converts the specified value to the cell's formatted value.
		/// </summary>
		protected override object GetFormattedValue(object value,
													 ref DataGridViewCellStyle cellStyle,
													 TypeConverter valueTypeConverter,
													 TypeConverter formattedTypeConverter) {
			// Null passes to the base unchanged. A value that matches nothing also passes
			// unchanged.
			if (value != null) {

				var trueValue = this.TrueValue;
				var falseValue = this.FalseValue;

				if (this.ThreeState) {
					var indeterminateValue = this.IndeterminateValue;

					// TrueValue is tested before FalseValue, so if both are equal the result is
					// Checked. In three-state mode only the ints 1, 0 and 2 are mapped; 5 passes
					// unchanged.
					if (value.Equals(trueValue) || (value is int && (int)value == 1)) {
						value = CheckState.Checked;
					}
					else if (value.Equals(falseValue) || (value is int && (int)value == 0)) {
						value = CheckState.Unchecked;
					}
					else if (value.Equals(indeterminateValue) || (value is int && (int)value == 2)) {
						value = CheckState.Indeterminate;
					}
				}
				else {
					// In two-state mode any nonzero int is true, e.g. -1 or 5.
					if (value.Equals(trueValue) || (value is int && (int)value != 0)) {
						value = true;
					}
					else if (value.Equals(falseValue) || (value is int && (int)value == 0)) {
						value = false;
					}
				}
			}
			return base.GetFormattedValue(value, ref cellStyle, valueTypeConverter, formattedTypeConverter);
		}

		/// <summary>
		/// Converts the specified cell's formatted value to the cell's value.
		/// </summary>
		public override object ParseFormattedValue(object value,
													DataGridViewCellStyle cellStyle,
													TypeConverter formattedTypeConverter,
													TypeConverter valueTypeConverter) {

			// Maps the check box's bool or CheckState back to the stored value: the custom value
			// if set, otherwise a bool or CheckState matching ValueType. An object ValueType
			// accepts bool, so it receives true/false rather than CheckState.
			if (value != null) {
				var valueType = this.ValueType;
				var trueValue = this.TrueValue;
				var falseValue = this.FalseValue;

				if (value is bool) {

					// Convert to the proper value type.
					if ((bool)value) {
						if (trueValue != null) {
							return trueValue;
						}
						else if (valueType != null) {
							if (valueType.IsAssignableFrom(typeof(bool))) {
								return true;
							}
							else if (valueType.IsAssignableFrom(typeof(CheckState))) {
								return CheckState.Checked;
							}
						}
					}
					else {
						if (falseValue != null) {
							return falseValue;
						}
						else if (valueType != null) {
							if (valueType.IsAssignableFrom(typeof(bool))) {
								return false;
							}
							else if (valueType.IsAssignableFrom(typeof(CheckState))) {
								return CheckState.Unchecked;
							}
						}
					}
				}
				else if (value is CheckState) {
					var checkState = (CheckState)value;
					switch (checkState) {
						case CheckState.Unchecked:
							if (falseValue != null) {
								return falseValue;
							}
							else if (valueType != null) {
								if (valueType.IsAssignableFrom(typeof(bool))) {
									return false;
								}
								else if (valueType.IsAssignableFrom(typeof(CheckState))) {
									return CheckState.Unchecked;
								}
							}
							break;
						case CheckState.Checked:
							if (trueValue != null) {
								return trueValue;
							}
							else if (valueType != null) {
								if (valueType.IsAssignableFrom(typeof(bool))) {
									return true;
								}
								else if (valueType.IsAssignableFrom(typeof(CheckState))) {
									return CheckState.Checked;
								}
							}
							break;
						// Indeterminate never maps to a bool. With a bool value type and no
						// IndeterminateValue, it falls through to the base conversion.
						case CheckState.Indeterminate:
							var indeterminateValue = this.IndeterminateValue;
							if (indeterminateValue != null) {
								return indeterminateValue;
							}
							else if (valueType != null && valueType.IsAssignableFrom(typeof(CheckState))) {
								return CheckState.Indeterminate;
							}
							break;
					}
				}
			}
			return base.ParseFormattedValue(value, cellStyle, formattedTypeConverter, valueTypeConverter);
		}

		/// <summary>
		/// Handles a keypress on the cell.
		/// </summary>
		protected internal override void OnKeyPress(KeyPressEventArgs e) {
			char ch = e.KeyChar;
			// Space only toggles when the cell is or can be put in edit mode. Marking the key
			// handled stops further handling.
			if (ch == ' ' && this.CanEditCell()) {
				e.Handled = true;
				var dgv = this.DataGridView;

				var newCheckState = ToggleCheckBox();
				if (dgv.CommitEditInternal(newCheckState) == 0) {
					// Committing the new CheckState did not change the underlying value.
					// So we expicitly request a cell refresh.
					dgv.UpdateCellValue(this);
				}

				// Only the keyboard path raises a cell click, whatever the commit returned.
				this.RaiseCellClick(new DataGridViewCellEventArgs(this));
				return;
			}
		}

		protected internal override void OnClick(DataGridViewCellEventArgs e) {

			// Only clicks on the check box itself toggle the value; clicks elsewhere in the cell
			// are ignored.
			if (!this.Editable) {
				return;
			}

			if (e.Role == "checkbox" && this.CanEditCell()) {
				var dgv = this.DataGridView;

				var newCheckState = ToggleCheckBox();
				if (dgv.CommitEditInternal(newCheckState) == 0) {
					// Committing the new CheckState did not change the underlying value.
					// So we expicitly request a cell refresh.
					dgv.UpdateCellValue(this);
				}
			}
		}

		private object ToggleCheckBox() {

			var dgv = this.DataGridView;
			if (dgv != null) {
				// The cell is flagged dirty before the new state is computed and committed.
				dgv.NotifyCurrentCellDirty(true);
			}

			// The raw Value is read, so custom True/False/Indeterminate values are recognized
			// through GetCheckState.
			var currentCheckState = this.GetCheckState(this.Value);
			if (this.ThreeState) {
				// Three-state cycle: Indeterminate to Unchecked, Unchecked to Checked, Checked to
				// Indeterminate. Two-state: Checked becomes false and every other state becomes
				// true.
				return currentCheckState == CheckState.Indeterminate ? CheckState.Unchecked :
						currentCheckState == CheckState.Unchecked ? CheckState.Checked :
						(object)CheckState.Indeterminate;
			}
			else {
				return currentCheckState == CheckState.Checked ? false : (object)true;
			}
		}

		private CheckState GetCheckState(object value) {
			if (value is CheckState) {
				return (CheckState)value;
			}

			if (value is bool) {
				return ((bool)value == false ? CheckState.Unchecked : CheckState.Checked);
			}

			// Otherwise just use defaults.
			CheckState state = this.ThreeState ? CheckState.Indeterminate : CheckState.Unchecked;
			if (value != null) {
				if (this.ThreeState) {
					// Unset custom values fall back to the CheckState or bool constants, so Equals
					// always has something to compare with.
					var trueValue = this.TrueValue ?? CheckState.Checked;
					var falseValue = this.FalseValue ?? CheckState.Unchecked;
					var indeterminateValue = this.IndeterminateValue ?? CheckState.Indeterminate;

					if (value.Equals(trueValue) || (value is int && (int)value == 1)) {
						state = CheckState.Checked;
					}
					else if (value.Equals(falseValue) || (value is int && (int)value == 0)) {
						state = CheckState.Unchecked;
					}
					else if (value.Equals(indeterminateValue) || (value is int && (int)value == 2)) {
						state = CheckState.Indeterminate;
					}
				}
				else {
					var trueValue = this.TrueValue ?? true;
					var falseValue = this.FalseValue ?? false;

					if (value.Equals(trueValue) || (value is int && (int)value != 0)) {
						state = CheckState.Checked;
					}
					else if (value.Equals(falseValue) || (value is int && (int)value == 0)) {
						state = CheckState.Unchecked;
					}
				}
			}
			return state;
		}

		private bool CanEditCell() {
			var dgv = this.DataGridView;
			// A cell already in edit mode is not asked to begin editing again.
			if (this.IsInEditMode) {
				return true;
			}

			// if the DGV is programmatically editable then don't
			// begin editing here.
			if (dgv.EditMode == DataGridViewEditMode.EditProgrammatically) {
				return false;
			}

			// Both checks are needed: beginning the edit must succeed, and the cell must actually
			// be in edit mode afterwards.
			return dgv.BeginEditInternal(false /*selectAll*/ , false/*setCurrentCellAddress*/) && this.IsInEditMode;
		}

		protected internal override object GetCellDataValue(ref DataGridViewCellStyle cellStyle, bool includeVisualProperties) {

			var value = this.GetValue();
			// The inherited style is computed only when the caller passed none.
			cellStyle = cellStyle ?? this.GetInheritedStyle(includeVisualProperties);

			// Formatting first turns custom values into bool or CheckState. For example, with
			// TrueValue "Y" in two-state mode, "Y" becomes true, so the result is true.
			// Indeterminate is sent as null.
			value = GetFormattedValue(value, ref cellStyle, null, null);
			switch (GetCheckState(value)) {
				case CheckState.Checked:
					return true;
				case CheckState.Unchecked:
					return false;
				case CheckState.Indeterminate:
					return null;
				default:
					return false;
			}
		}
	}
}

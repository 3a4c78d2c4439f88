namespace Wisej.Web
{
	using Wisej.Base;

	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;

	/// <summary>
	/// Represents a cell containing a check box that can be edited in a 
	/// <see cref='Wisej.Web.DataGridView'/>.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewCheckBoxCell : DataGridViewCell
	{
		private static int _threeStateKey = PropertyStore.NewKey;
		private static int _falseValueKey = PropertyStore.NewKey;
		private static int _trueValueKey = PropertyStore.NewKey;
		private static int _indeterminateValueKey = PropertyStore.NewKey;

		/// <summary>
		/// Gets the type of the cell's <see cref="Value"/>.
		/// </summary>
		public override Type ValueType
		{
			get
			{
				Type valueType = base.ValueType;
				if (valueType == null)
				{
					// Without a bound type the cell falls back to CheckState in three-state mode
					// and bool otherwise, so ValueType follows ThreeState.
					valueType = this.ThreeState ? typeof(CheckState) : typeof(bool);
				}

				return valueType;
			}
		}

		/// <summary>
		/// Gets the type of the formatted cell value.
		/// </summary>
		[Browsable(false)]
		public override Type FormattedValueType => this.ThreeState ? typeof(CheckState) : typeof(bool);

		/// <summary>
		/// Gets or sets whether the check box cells will support 3 states.
		/// </summary>
		[DefaultValue(false)]
		public bool ThreeState
		{
			get
			{
				// An unset cell value defers to the owning check box column, so column-wide
				// settings reach every cell; with no such column it is false.
				return this.GetProperty<bool>(_threeStateKey, () => (this.Column != null) ? this.Column.ThreeState : false);
			}
			set
			{
				this.SetProperty<bool>(_threeStateKey, value, false);
			}
		}

		/// <summary>
		/// Gets or sets the value the <see cref='Wisej.Web.DataGridViewCheckBoxCell.Value'/> property when the check box cell is unchecked.
		/// </summary>
		[DefaultValue(null)]
		public object FalseValue
		{
			get
			{
				// Same fallback as ThreeState: an unset cell reads the column's FalseValue, or
				// null without a check box column.
				return this.GetProperty<object>(_falseValueKey, () => (this.Column != null) ? this.Column.FalseValue : null);
			}
			set
			{
				this.SetProperty<object>(_falseValueKey, value, null);
			}
		}

		/// <summary>
		/// Gets or sets the value the <see cref='Wisej.Web.DataGridViewCheckBoxCell.Value'/> property when the check box cell is checked.
		/// </summary>
		[DefaultValue(null)]
		public object TrueValue
		{
			get
			{
				return this.GetProperty<object>(_trueValueKey, () => (this.Column != null) ? this.Column.TrueValue : null);
			}
			set
			{
				this.SetProperty<object>(_trueValueKey, value, null);
			}
		}

		/// <summary>
		/// Gets or sets the value the <see cref='Wisej.Web.DataGridViewCheckBoxCell.Value'/> property when the check box cell is indeterminate.
		/// </summary>
		[DefaultValue(null)]
		public object IndeterminateValue
		{
			get
			{
				return this.GetProperty<object>(_indeterminateValueKey, () => (this.Column != null) ? this.Column.IndeterminateValue : null);
			}
			set
			{
				this.SetProperty<object>(_indeterminateValueKey, value, null);
			}
		}

		/// <summary>
		/// Null when the owning column is missing or is not a check box column, which makes the
		/// property getters use their plain defaults.
		/// </summary>
		private DataGridViewCheckBoxColumn Column => this.OwningColumn as DataGridViewCheckBoxColumn;


		/// <summary>
		/// Gets the theming parts of the cell. Used internally to preaper the cell to be rendered by the CellRenderer.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public override string CellRenderer => "CheckBoxCell";

		/// <summary>
		/// Returns the formatting applied to the cell's value, as formatted by the specified cell style.
		/// </summary>
		/// <param name="value">
		/// The cell value to format or null if the cell value is null, or if the cell is a 
		/// <see cref='Wisej.Web.DataGridViewCheckBoxCell'/> and the Value property is not equal to the TrueValue or 
		/// FalseValue property.
		/// </param>
		/// <param name="cellStyle">The <see cref='Wisej.Web.DataGridViewCellStyle'/> in effect for the cell.</param>
		/// <param name="valueTypeConverter">
		/// A <see cref='System.ComponentModel.TypeConverter'/> for the value type, if one exists, or 
		/// null otherwise.</param>
		/// <param name="formattedTypeConverter">
		/// A <see cref='System.ComponentModel.TypeConverter'/> for the formatted value type, if one exists,
		/// or null otherwise.</param>
		/// <returns>
		/// The formatted value of the cell or null if the cell does not belong to a 
		/// <see cref='Wisej.Web.DataGridView'/>.
		/// </returns>
		protected override object GetFormattedValue(object value, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedTypeConverter)
		{
			if (value != null)
			{
				object trueValue = this.TrueValue;
				object falseValue = this.FalseValue;
				// Stored values are tested against the custom mappings first, then against integer
				// codes: 1 checked, 0 unchecked, 2 indeterminate. A value matching none passes
				// through unchanged.
				if (this.ThreeState)
				{
					object indeterminateValue = this.IndeterminateValue;
					// When TrueValue and FalseValue are equal, the checked branch wins because it
					// is tested first.
					if (value.Equals(trueValue) || (value is int intValue && intValue == 1))
					{
						value = CheckState.Checked;
					}
					else if (value.Equals(falseValue) || (value is int intValue2 && intValue2 == 0))
					{
						value = CheckState.Unchecked;
					}
					else if (value.Equals(indeterminateValue) || (value is int intValue3 && intValue3 == 2))
					{
						value = CheckState.Indeterminate;
					}
				}
				else if (value.Equals(trueValue) || (value is int intValue4 && intValue4 != 0))
				{
					value = true;
				}
				else if (value.Equals(falseValue) || (value is int intValue5 && intValue5 == 0))
				{
					value = false;
				}
			}
			return base.GetFormattedValue(value, ref cellStyle, valueTypeConverter, formattedTypeConverter);
		}

		/// <summary>
		/// Returns the value of the cell after parsing the formatting applied to it by the specified cell style.
		/// </summary>
		/// <param name="value">
		/// The cell value to format or null if the cell value is null, or if the cell is a 
		/// <see cref='Wisej.Web.DataGridViewCheckBoxCell'/> and the Value property is not equal to the TrueValue or 
		/// FalseValue property.
		/// </param>
		/// <param name="formattedTypeConverter">
		/// A <see cref='System.ComponentModel.TypeConverter'/> for the formatted value type, if one exists, or null otherwise.
		/// </param>
		/// <param name="valueTypeConverter">
		/// A <see cref='System.ComponentModel.TypeConverter'/> for the value type, if one exists, or null otherwise.
		/// </param>
		/// <param name="cellStyle">The <see cref='Wisej.Web.DataGridViewCellStyle'/> in effect for the cell.</param>
		/// <returns>
		/// The parsed value of the cell or null if the cell does not belong to a 
		/// <see cref='Wisej.Web.DataGridView'/>.
		/// </returns>
		public override object ParseFormattedValue(object value, DataGridViewCellStyle cellStyle, TypeConverter formattedTypeConverter, TypeConverter valueTypeConverter)
		{
			if (value != null)
			{
				Type valueType = this.ValueType;
				object trueValue = this.TrueValue;
				object falseValue = this.FalseValue;
				// A displayed bool or CheckState goes back to the custom stored value if one is
				// set, else to the plain type the ValueType accepts; anything else is left to the
				// base parser.
				if (value is bool isChecked)
				{
					if (isChecked)
					{
						if (trueValue != null)
						{
							return trueValue;
						}
						else if (valueType != null)
						{
							// IsAssignableFrom also accepts object, so an untyped cell gets bool
							// here rather than CheckState.
							if (valueType.IsAssignableFrom(typeof(bool)))
							{
								return true;
							}
							else if (valueType.IsAssignableFrom(typeof(CheckState)))
							{
								return CheckState.Checked;
							}
						}
					}
					else
					{
						if (falseValue != null)
						{
							return falseValue;
						}
						else if (valueType != null)
						{
							if (valueType.IsAssignableFrom(typeof(bool)))
							{
								return false;
							}
							else if (valueType.IsAssignableFrom(typeof(CheckState)))
							{
								return CheckState.Unchecked;
							}
						}
					}
				}
				else if (value is CheckState checkState)
				{
					switch (checkState)
					{
						case CheckState.Unchecked:
							if (falseValue != null)
							{
								return falseValue;
							}
							else if (valueType != null)
							{
								if (valueType.IsAssignableFrom(typeof(bool)))
								{
									return false;
								}
								else if (valueType.IsAssignableFrom(typeof(CheckState)))
								{
									return CheckState.Unchecked;
								}
							}
							break;
						case CheckState.Checked:
							if (trueValue != null)
							{
								return trueValue;
							}
							else if (valueType != null)
							{
								if (valueType.IsAssignableFrom(typeof(bool)))
								{
									return true;
								}
								else if (valueType.IsAssignableFrom(typeof(CheckState)))
								{
									return CheckState.Checked;
								}
							}
							break;
						case CheckState.Indeterminate:
							object indeterminateValue = this.IndeterminateValue;
							if (indeterminateValue != null)
							{
								return indeterminateValue;
							}
							else if (valueType != null)
							{
								// Indeterminate has no bool form, so a bool-typed cell without
								// IndeterminateValue falls through to the base parser.
								if (valueType.IsAssignableFrom(typeof(CheckState)))
								{
									return CheckState.Indeterminate;
								}
							}
							break;
					}
				}
			}
			return base.ParseFormattedValue(value, cellStyle, formattedTypeConverter, valueTypeConverter);
		}

		/// <summary>
		/// Initiates, continues, or terminates a <see cref='Wisej.Web.DataGridView'/> cell edit operation in response to a 
		/// key event.
		/// </summary>
		/// <param name="e">A <see cref='KeyEventArgs'/> that contains the event data.</param>
		protected internal override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Space)
			{
				// Handled is set only when editing is allowed, so Return and Space still reach
				// other handlers on a read-only cell.
				if (this.CanEdit(true))
				{
					e.Handled = true;
					// CellClick is raised only after a successful commit, so handlers see the
					// toggled value; a rejected commit raises nothing.
					if (this.DataGridView.CommitEditInternal(this.ToggleCheckBox()) == CommitResult.Ok)
					{
						RaiseCellClick(new DataGridViewCellEventArgs(this));
					}
				}
			}
		}

		/// <summary>
		/// Raises the CellBehavior event.
		/// </summary>
		/// <param name="e">A DataGridViewCellEventArgs that contains the event data.</param>
		protected internal override void OnClick(DataGridViewCellEventArgs e)
		{
			// Only a click on the check box part toggles; clicks elsewhere in the cell still run
			// the base click handling.
			if (this.Editable && e.Role == "checkbox" && this.CanEdit(false))
			{
				this.DataGridView.CommitEditInternal(this.ToggleCheckBox());
			}

			base.OnClick(e);
		}

        /// <summary>
        /// Inverts the value of the check box.
        /// </summary>
        /// <returns>The new value of the cell.</returns>
        private object ToggleCheckBox()
		{
			// The cell is marked dirty before the new value is computed, so the commit that
			// follows treats it as a user edit.
			this.DataGridView?.NotifyCurrentCellDirty(true);

			CheckState checkState = this.GetCheckState(this.Value);
			if (this.ThreeState)
			{
				// Three-state cycle: Unchecked to Checked, Checked to Indeterminate, Indeterminate
				// to Unchecked.
				return checkState == CheckState.Indeterminate
					? CheckState.Unchecked
					: (checkState == CheckState.Unchecked
						? CheckState.Checked
						: CheckState.Indeterminate);
			}
			else
			{
				// Indeterminate counts as not checked, so in two-state mode it toggles to true.
				return !(checkState == CheckState.Checked);
			}
		}

		private CheckState GetCheckState(object value)
		{
			if (value is CheckState)
			{
				return (CheckState)value;
			}
			else if (value is bool boolValue)
			{
				return boolValue == false ? CheckState.Unchecked : CheckState.Checked;
			}
			else
			{
				// Values matching no mapping read as Indeterminate in three-state mode and
				// Unchecked otherwise; null gives the same result.
				CheckState state = this.ThreeState ? CheckState.Indeterminate : CheckState.Unchecked;

				if (value != null)
				{
					if (this.ThreeState)
					{
						// Unset mappings default to the CheckState members so that a raw
						// CheckState still matches after boxing.
						object trueValue = this.TrueValue ?? CheckState.Checked;
						object falseValue = this.FalseValue ?? CheckState.Unchecked;
						object indeterminateValue = this.IndeterminateValue ?? CheckState.Indeterminate;

						if (value.Equals(trueValue) || (value is int intValue && intValue == 1))
						{
							state = CheckState.Checked;
						}
						else if (value.Equals(falseValue) || (value is int intValue2 && intValue2 == 0))
						{
							state = CheckState.Unchecked;
						}
						else if (value.Equals(indeterminateValue) || (value is int intValue3 && intValue3 == 2))
						{
							state = CheckState.Indeterminate;
						}
					}
					else
					{
						// Unset mappings default to plain bools, so a stored bool matches even
						// without TrueValue or FalseValue.
						object trueValue = this.TrueValue ?? true;
						object falseValue = this.FalseValue ?? false;

						if (value.Equals(trueValue) || (value is int intValue && intValue != 0))
						{
							state = CheckState.Checked;
						}
						else if (value.Equals(falseValue) || (value is int intValue2 && intValue2 == 0))
						{
							state = CheckState.Unchecked;
						}
					}
				}

				return state;
			}
		}

        /// <summary>
        /// Determines whether the cell can change its value.
        /// </summary>
        /// <param name="byKeyboard">True when the call is trigerred by a keyboard press, otherwise it is trigerred by the mouse.</param>
        /// <returns>True if the cell can be edited, otherwise False</returns>
        private bool CanEdit(bool byKeyboard)
		{
			var grid = this.DataGridView;

			// make sure that this is the current cell.
			if (!this.IsCurrentCell)
				return false;

			// if it's already in edit mode it can edit.
			if (this.IsInEditMode)
				return true;

			// EditProgrammatically blocks both mouse and keyboard toggling unless code has already
			// put the cell in edit mode.
			if (grid.EditMode == DataGridViewEditMode.EditProgrammatically)
				return false;

			// if the cell edit mode
			if (byKeyboard && grid.EditMode == DataGridViewEditMode.EditOnEnter && this.IsCurrentCell)
				return this.IsInEditMode;

			// let the grid commit the current cell.
			return (grid.EndEdit() && grid.BeginEditInternal(false, false) && this.IsInEditMode);
		}

		/// <summary>
		/// Gets the data value associated with this cell.
		/// </summary>
		/// <param name="cellStyle">The cell style of the cell.</param>
		/// <param name="includeVisualProperties">if the cell's visual properties should be included.</param>
		/// <returns>The cell data value.</returns>
		protected internal override object GetCellDataValue(ref DataGridViewCellStyle cellStyle, bool includeVisualProperties)
		{
			var cellValue = this.GetValue();

			// A caller-supplied style is reused; otherwise the inherited style is resolved once
			// here.
			cellStyle = cellStyle ?? this.GetInheritedStyle(includeVisualProperties);
			cellValue = this.GetFormattedValue(cellValue, ref cellStyle, null, null);

			// The result sent to the renderer is tri-valued: true, false, or null for
			// indeterminate.
			var state = this.GetCheckState(cellValue);
			switch (state)
			{
				case CheckState.Checked:
					return true;
				case CheckState.Unchecked:
					return false;
				case CheckState.Indeterminate:
					return null;
				default:  // shouldnt really happen
					return false;
			}
		}
	}
}

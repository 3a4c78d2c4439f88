using System;
using System.ComponentModel;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a cell in a <see cref="DataGridView" /> control, 
	///  which is hosts a <see cref="NumericUpDown" /> object as its editing control.
	/// </summary>
	public class DataGridViewNumericUpDownCell : DataGridViewCell
	{
		/// <summary>
		/// Gets the type of the cell's editing control.
		/// </summary>
		/// <returns>The type of the cell's editing control, which must be <see cref="DataGridViewNumericUpDownEditingControl" />.</returns>
		public override Type EditType
		{
			// Returning a type that does not derive from NumericUpDown makes
			// InitializeEditingControl skip setup, because it only configures NumericUpDown
			// editors.
			get { return typeof(DataGridViewNumericUpDownEditingControl); }
		}

		/// <summary>
		/// Gets or sets the data type of the values in the cell.
		/// </summary>
		/// <returns>The data type of the values in the <see cref="NumericUpDown" /> cell.</returns>
		public override Type ValueType
		{
			// With no explicit value type set, the cell reports decimal, which matches the cast
			// applied in InitializeEditingControl.
			get { return base.ValueType ?? typeof(decimal); }
			set
			{
				base.ValueType = value;
			}
		}

		/// <summary>
		/// This is null when the owning column is missing or is a different column type; every
		/// getter then falls back to its own default.
		/// </summary>
		DataGridViewNumericUpDownColumn Column
		{
			get { return OwningColumn as DataGridViewNumericUpDownColumn; }
		}

		// MinimumKey
		//
		private static int _minimumKey = PropertyStore.NewKey;

		/// <summary>
		/// Gets or sets the minimum value of the cell numeric editor.
		/// </summary>
		/// <returns>
		/// The minimum value allowed in the cell editor.
		/// </returns>
		/// <remarks>By default, this is 0.</remarks>
		public virtual decimal Minimum
		{
			// A value stored on this cell takes precedence; otherwise the owning column's Minimum
			// is used, or 0 when there is none.
			get { return this.GetProperty(_minimumKey, () => { return this.Column != null ? this.Column.Minimum : Decimal.Zero; }); }
			set { this.SetProperty(_minimumKey, value, Decimal.Zero); }
		}

		// MaximumKey
		//
		private static int _maximumKey = PropertyStore.NewKey;

		/// <summary>
		/// Gets or sets the maximum value of the cell numeric editor.
		/// </summary>
		/// <returns>The maximum value allowed in the cell editor.</returns>
		public virtual decimal Maximum
		{
			// Falls back to the column's Maximum, or 100 without one. The NumericUpDown default
			// pair of 0 and 100 applies only when neither level sets a value.
			get { return this.GetProperty(_maximumKey, () => { return this.Column != null ? this.Column.Maximum : 100; }); }
			set { this.SetProperty(_maximumKey, value, 100); }
		}

		// IncrementKey
		//
		private static int _incrementKey = PropertyStore.NewKey;

		/// <summary>
		/// Gets or sets the amount by which the cell value changes when the up or down arrows are clicked, or the up or down keys are pressed.
		/// </summary>
		/// <returns>Value to increment or decrement when the arrows in the cell editor are clicked.</returns>
		public virtual decimal Increment
		{
			get { return this.GetProperty(_incrementKey, () => { return this.Column != null ? this.Column.Increment : Decimal.One; }); }
			set { this.SetProperty(_incrementKey, value, Decimal.One); }
		}

		// DecimalPlacesKey
		//
		private static int _decimalPlacesKey = PropertyStore.NewKey;

		/// <summary>
		/// Gets or sets the number of decimal places to be displayed by the cell editor.
		/// </summary>
		/// <returns>The number of decimal places to display in the cell editor.</returns>
		public int DecimalPlaces
		{
			get { return this.GetProperty(_decimalPlacesKey, () => { return this.Column != null ? this.Column.DecimalPlaces : 0; }); }
			set { this.SetProperty(_decimalPlacesKey, value, 0); }
		}

		// ThousandsSeparator
		//
		private static int _thousandsSeparatorKey = PropertyStore.NewKey;

		/// <summary>
		/// Gets or sets a value indicating whether a thousands separator is displayed in the numeric cell editor 
		///  when the value exceeds 999.
		/// </summary>
		/// <returns>
		/// True if a thousands separator is displayed when the value exceeds 999; otherwise, false.
		/// </returns>
		/// <remarks>By default, this property is set to false and a thousands separator is not displayed.</remarks>
		public virtual bool ThousandsSeparator
		{
			get { return this.GetProperty(_thousandsSeparatorKey, () => { return this.Column != null ? this.Column.ThousandsSeparator : false; }); }
			set { this.SetProperty(_thousandsSeparatorKey, value, false); }
		}

		/// <summary>
		/// Gets the name of the cell client renderer.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Browsable(false)]
		public override string CellRenderer
		{
			get { return "NumericUpDownCell"; }
		}

		/// <summary>
		/// Initializes the editing control with the cell data. 
		/// This method is called when the editing control is needed for editing a cell. 
		/// </summary>
		/// <param name="editor"></param>
		/// <param name="style"></param>
		/// <remarks>A valid editing control, set up with the required edit data for a particular cell.</remarks>
		/// <exception cref="InvalidOperationException"><see cref="DataGridView" /> property is null.</exception>
		/// <exception cref="ArgumentException">The type specified in the <see cref="EditType" /> property could not be assigned to the <see cref="DataGridViewNumericUpDownEditingControl" /> type.</exception>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public override void InitializeEditingControl(Control editor, DataGridViewCellStyle style)
		{
			if (editor is NumericUpDown upDwn)
			{
				// A null value becomes 0. Non-decimal primitives such as int or double are
				// converted, and any other type, or a failed conversion, also becomes 0.
				object val = this.Value ?? decimal.Zero;
				if (!(val is Decimal))
				{
					try
					{
						if(val.GetType().IsPrimitive)
							val = Convert.ToDecimal(val);
						else
							val = decimal.Zero;
					}
					catch
					{
						val = decimal.Zero;
					}
				}
				
				// Minimum and Maximum are assigned before Value so the new range is in place when
				// Value is set.
				upDwn.Minimum = this.Minimum;
				upDwn.Maximum = this.Maximum;
				upDwn.Increment = this.Increment;
				upDwn.DecimalPlaces = this.DecimalPlaces;
				upDwn.ThousandsSeparator = this.ThousandsSeparator;
				// Value is assigned last. A converted value outside Minimum..Maximum reaches the
				// control unchanged, and the control's own range handling then applies.
				upDwn.Value = (decimal)val;
			}
		}
	}
}

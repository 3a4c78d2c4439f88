using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Core;

namespace Wisej.Web
{ 
	/// <summary>
	/// Represents a Windows spinner (also known as an up-down) control that displays numeric values.
	/// </summary>
	[DefaultEvent("ValueChanged")]
	[DefaultProperty("Value")]
	[DefaultBindingProperty("Value")]
	[System.Drawing.ToolboxBitmap(typeof(System.Windows.Forms.NumericUpDown))]
	[Wisej.Base.SRDescription("DescriptionNumericUpDown")]
    [ToolboxItem(true)]
	[Designer("Wisej.Web.Design.NumericUpDownDesigner, Wisej.Web.Design")]
	public class NumericUpDown : UpDownBase, System.ComponentModel.ISupportInitialize, System.ComponentModel.INotifyPropertyChanged
	{
		private int _decimalPlaces;
		private bool _hexadecimal;
		private decimal _increment = 1;
		private decimal _maximum = 100;
		private decimal _minimum;
		private bool _thousandsSeparator;
		private decimal _value;
		private bool _isNull;
		private int _initializing;

		/// <summary>
		/// Initializes a new instance of the NumericUpDown class.
		/// </summary>
		public NumericUpDown() : base()
		{
			this.Text = "0";
		}

		/// <summary>
		/// Occurs when the PropertyValue is changed.
		/// </summary>
		[Wisej.Base.SRCategory("CatAction"), Wisej.Base.SRDescription("NumericUpDownOnValueChangedDescr")]
		public new event System.EventHandler ValueChanged
		{
			add
			{
				this.AddHandler(nameof(ValueChanged), value);
			}
			remove
			{
				this.RemoveHandler(nameof(ValueChanged), value);
			}
		}

		/// <summary>
		/// Raises the UpDown.ValueChanged event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnValueChanged(System.EventArgs e)
		{
			var eh = (System.EventHandler)this.Events[nameof(ValueChanged)];
			if (eh != null)
				eh(this, e);
		}

		event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
		{
			add
			{
				this.AddHandler("PropertyChanged", value);
			}
			remove
			{
				this.RemoveHandler("PropertyChanged", value);
			}
		}

		private void OnPropertyChanged(string name)
		{
			var eh = (PropertyChangedEventHandler)this.Events["PropertyChanged"];
			if (eh != null)
				eh(this, new PropertyChangedEventArgs(name));
		}

		/// <summary>
		/// Parses and validates the control's text when it loses focus.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override void OnLeave(System.EventArgs e)
		{
			ValidateEditText();

			base.OnLeave(e);
		}

		/// <summary>
		/// Parses and validates the control's text when it validates.
		/// </summary>
		protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
		{
			ValidateEditText();

			base.OnValidating(e);
		}

		/// <summary>
		/// Gets or sets the number of decimal places to display in the spinner (also known as an up-down) control.
		/// </summary>
		[Wisej.Base.SRCategory("CatData"), Wisej.Base.SRDescription("NumericUpDownDecimalPlacesDescr"), DefaultValue(0)]
		public int DecimalPlaces
		{
			get
			{
				return this._decimalPlaces;
			}
			set
			{
				if (this._decimalPlaces != value)
				{
					// The range is limited to 0 through 99. Setting the current value again skips
					// the check.
					if (value < 0 || value > 99)
					{
						throw new System.ArgumentOutOfRangeException("DecimalPlaces", Wisej.Base.SR.GetString("InvalidBoundArgument", new object[]
						{
							"DecimalPlaces",
							value,
							0,
							99
						}));
					}
					this._decimalPlaces = value;
					this.UpdateEditText();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the spinner (also known as an up-down) control displays the value it contains in hexadecimal format.
		/// </summary>
		[Wisej.Base.SRCategory("CatAppearance"), Wisej.Base.SRDescription("NumericUpDownHexadecimalDescr"), DefaultValue(false)]
		public bool Hexadecimal
		{
			get
			{
				return this._hexadecimal;
			}
			set
			{
				if (this._hexadecimal != value)
				{
					this._hexadecimal = value;
					this.UpdateEditText();
				}
			}
		}

		/// <summary>
		/// Gets or sets the value to increment or decrement the spinner (also known as an up-down) control when the up or down buttons are clicked.
		/// </summary>
		[Wisej.Base.SRCategory("CatData"), Wisej.Base.SRDescription("NumericUpDownIncrementDescr"), DefaultValue(typeof(decimal), "1")]
		public decimal Increment
		{
			get
			{
				return this._increment;
			}
			set
			{
				// Zero is accepted, which makes the step buttons leave the value unchanged.
				if (value < decimal.Zero)
				{
					throw new System.ArgumentOutOfRangeException("Increment", Wisej.Base.SR.GetString("InvalidArgument", new object[]
					{
						value
					}));
				}
				this._increment = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum value for the spinner (also known as an up-down) control.
		/// </summary>
		[Wisej.Base.SRCategory("CatData"), Wisej.Base.SRDescription("NumericUpDownMaximumDescr"), RefreshProperties(RefreshProperties.All), DefaultValue(typeof(decimal), "100")]
		public decimal Maximum
		{
			get
			{
				return this._maximum;
			}
			set
			{
				if (this._maximum != value)
				{
					this._maximum = value;
					if (this._minimum > this._maximum)
					{
						// Raising or lowering one bound past the other drags it along, so Minimum
						// is never greater than Maximum. Value is then clamped into the new range.
						this._minimum = this._maximum;
					}
					// Assigning through Value raises ValueChanged and PropertyChanged only when
					// clamping actually moved the value.
					this.Value = this.Constrain(this._value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the minimum allowed value for the spinner (also known as an up-down) control.
		/// </summary>
		[Wisej.Base.SRCategory("CatData"), Wisej.Base.SRDescription("NumericUpDownMinimumDescr"), RefreshProperties(RefreshProperties.All), DefaultValue(typeof(decimal), "0")]
		public decimal Minimum
		{
			get
			{
				return this._minimum;
			}
			set
			{
				if (this._minimum != value)
				{
					this._minimum = value;
					if (this._minimum > this._maximum)
					{
						// Same rule as in Maximum: the opposite bound follows so the range stays
						// non-empty.
						this._maximum = value;
					}
					this.Value = this.Constrain(this._value);
				}
			}
		}

		/// Gets or sets the text pad.
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public new Padding Padding { get => Padding.Empty; set { } }

		/// <summary>Occurs when the <see cref="P:System.Windows.Forms.Control.Padding" /> property value changes.</summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public new event System.EventHandler PaddingChanged
		{
			add
			{
				base.PaddingChanged += value;
			}
			remove
			{
				base.PaddingChanged -= value;
			}
		}

		/// <summary>
		/// Gets or sets the current value of the spinner (also known as an up-down) control.
		/// </summary>
		/// <exception cref="T:System.ArgumentOutOfRangeException">The value assigned is less than the <see cref="P:System.Windows.Forms.NumericUpDown.Minimum" /> value of the spinner (also known as an up-down) control.
		///  -or-
		///  The value assigned is greater than the <see cref="P:System.Windows.Forms.NumericUpDown.Maximum" /> value of the spinner (also known as an up-down) control.</exception>
		[Wisej.Base.SRCategory("CatAppearance"), Wisej.Base.SRDescription("NumericUpDownValueDescr"), Bindable(true), DefaultValue(typeof(decimal), "0")]
		public decimal Value
		{
			get
			{
				return this._value;
			}
			set
			{
				this.SetValue(value);
			}
		}
		
		/// <summary>
		/// Sets the Value property.
		/// </summary>
		/// <param name="value"></param>
		void SetValue(decimal value)
		{
			if (this._value != value || this._isNull)
			{
				if (this._initializing == 0 && (value < this._minimum || value > this._maximum))
				{
					throw new System.ArgumentOutOfRangeException("Value", Wisej.Base.SR.GetString("InvalidBoundArgument", new object[]
					{
						"Value",
						value,
						this._minimum,
						this._maximum
					}));
				}
				// The bounds check above runs only outside BeginInit/EndInit, so while
				// initializing an out-of-range value is clamped here instead of rejected. EndInit
				// clamps again once Minimum and Maximum are final.
				value = System.Math.Min(this._maximum, System.Math.Max(this._minimum, value));

				// Assigning any number clears the empty state, even when it comes through Value
				// rather than NullableValue.
				this._isNull = false;
				this._value = value;

				Update("value");
				UpdateEditText();

				this.OnValueChanged(EventArgs.Empty);
				// Only NullableValue is announced, because the same notification serves bindings
				// to Value.
				this.OnPropertyChanged(nameof(NullableValue));
			}
			else
			{
				// The value is unchanged, but the text is still rewritten so edited or reformatted
				// input snaps back to the canonical display of the current value.
				UpdateEditText();
			}
		}

		/// <summary>
		/// Gets or sets a value that determines whether to apply the thousands separator when appropriate.
		/// </summary>
		[System.ComponentModel.Localizable(true), Wisej.Base.SRCategory("CatData"), Wisej.Base.SRDescription("NumericUpDownThousandsSeparatorDescr"), DefaultValue(false)]
		public bool ThousandsSeparator
		{
			get
			{
				return this._thousandsSeparator;
			}
			set
			{
				if (this._thousandsSeparator != value)
				{
					this._thousandsSeparator = value;
					this.UpdateEditText();
				}
			}
		}

		/// <summary>
		/// Gets or sets the Value, or <c>null</c> if the Value is null.
		/// </summary>
		[Bindable(true), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Wisej.Base.SRCategory("CatAppearance"), Wisej.Base.SRDescription("NumericUpDownNullableValueDescr")]
		public decimal? NullableValue
		{
			get
			{
				if (_isNull)
					return null;

				return Value;
			}
			set
			{
				bool isnull = value.HasValue == false;
				decimal val = value ?? 0;

				// An empty control stores zero, so switching between null and 0 changes only
				// _isNull. Both have to be compared, or setting 0 on an empty control would be
				// ignored.
				if (_isNull != isnull || val != _value)
				{
					if (_initializing == 0 && !isnull && (value < _minimum || value > _maximum))
					{
						throw new System.ArgumentOutOfRangeException("Value", Wisej.Base.SR.GetString("InvalidBoundArgument", new object[]
						{
							"Value",
							value,
							_minimum,
							_maximum
						}));
					}

					// The null state keeps zero as its stored value without clamping, so _value
					// may lie outside Minimum..Maximum while the control is empty.
					if (!isnull)
						val = System.Math.Min(_maximum, System.Math.Max(_minimum, val));

					_isNull = isnull;
					_value = val;

					Update();
					UpdateEditText();

					OnValueChanged(EventArgs.Empty);
					OnPropertyChanged(nameof(NullableValue));
				}
			}
		}

		/// <summary>
		/// Gets or sets the text value of the control.
		/// </summary>
		[Bindable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				value = value ?? string.Empty;
				// ValidateEditText runs only when the text differs, so it parses the new text into
				// Value or NullableValue.
				if (base.Text != value)
				{
					base.Text = value;
					this.ValidateEditText();
				}
			}
		}

		/// <summary>Occurs when the <see cref="Text" /> property value changes.</summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event System.EventHandler TextChanged
		{
			add
			{
				base.TextChanged += value;
			}
			remove
			{
				base.TextChanged -= value;
			}
		}

		void System.ComponentModel.ISupportInitialize.BeginInit()
		{
			this._initializing++;
		}

		void System.ComponentModel.ISupportInitialize.EndInit()
		{
			if (this._initializing > 0)
			{
				this._initializing--;
			}
			if (this._initializing == 0)
			{
				// Initialization may have set Value before Minimum or Maximum, so the stored value
				// is re-clamped now that all three are known. Going through Value also refreshes
				// the text that UpdateEditText skipped.
				this.Value = this.Constrain(this._value);
			}
		}

		private decimal Constrain(decimal value)
		{
			if (value < this._minimum)
			{
				value = this._minimum;
			}
			if (value > this._maximum)
			{
				value = this._maximum;
			}
			return value;
		}

		private string GetDisplayText(decimal value)
		{
			string result = string.Empty;
			if (!this._isNull)
			{
				if (!this.Hexadecimal)
				{
					// "N" adds group separators and "F" does not. With DecimalPlaces 2, 1234.5
					// becomes "1,234.50" or "1234.50" in the current culture.
					string format = this.ThousandsSeparator ? "N" : "F";
					result = value.ToString(format + this.DecimalPlaces);
				}
				else
				{
					// Hexadecimal display drops the fractional part through the cast to long. A
					// value of 255.9 shows as "FF".
					result = ((long)value).ToString("X", System.Globalization.CultureInfo.InvariantCulture);
				}
			}
			return result;
		}

		private bool ParseEditText(string text, out decimal value)
		{
			value = default(decimal);
			if (!string.IsNullOrEmpty(text))
			{
				// A lone minus sign is treated as an edit in progress. It parses as success with
				// value 0, so typing "-" does not empty the control.
				if (text.Length != 1 || text != "-")
				{
					if (this.Hexadecimal)
					{
						long result = 0L;
						// Text is tried as hexadecimal first, then as a decimal integer. Only when
						// both fail does the caller set the control to null.
						if (!long.TryParse(text, System.Globalization.NumberStyles.HexNumber, null, out result) && !long.TryParse(text, out result))
						{
							return false;
						}
						value = result;
					}
					else if (!decimal.TryParse(text, out value))
					{
						return false;
					}
					value = this.Constrain(value);
				}
			}
			// Empty or null text also returns true with value 0, so clearing the text sets Value
			// to 0 instead of null.
			return true;
		}

		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			return base.ToString() + ", Minimum = " + this.Minimum.ToString() + ", Maximum = " + this.Maximum.ToString();
		}

		/// <summary>
		/// Displays the value of the <see cref="P:System.Windows.Forms.NumericUpDown.Value" /> property in the up-down control.
		/// </summary>
		protected override void UpdateEditText()
		{
			// While initializing, the text is not rewritten, so a half-configured DecimalPlaces,
			// Hexadecimal or range never reaches the display. EndInit refreshes it through Value.
			if (this._initializing > 0)
			{
				return;
			}
			base.Text = this.GetDisplayText(this._value);
		}

		/// <summary>
		/// Converts the text displayed in the up-down control to a numeric value and evaluates it.
		/// </summary>
		protected override void ValidateEditText()
		{
			decimal value = 0;
			if (this.ParseEditText(this.Text, out value))
			{
				this.Value = value;
				return;
			}
			// Text that cannot be parsed empties the control instead of throwing.
			this.NullableValue = null;
		}

		private void ProcessChangeValueWebEvent(WisejEventArgs e)
		{
			this.ProcessChangeValue(e.Parameters.Value);
		}

		private void ProcessChangeValue(object value)
		{
			if (!CanUpdate)
				return;

			if (value != null)
			{
				try
				{
					// Values from the browser are converted with the invariant culture, regardless
					// of the server culture. Anything that fails to convert, or falls outside the
					// range, empties the control.
					this.Value = Convert.ToDecimal(value, System.Globalization.CultureInfo.InvariantCulture);
				}
				catch {
					this.NullableValue = null;
				}
			}
		}

		protected override void OnWebUpdate(dynamic state)
		{
			if (state.text != null)
			{
				// Returning here also skips any "value" in the same update and the base
				// processing.
				if (CanUpdate == false)
					return;

				// Browser-typed text is stored through base.Text, so it is not parsed yet. It is
				// parsed later on Leave or Validating. Removing "text" keeps the base class from
				// applying it again.
				base.Text = state.text ?? string.Empty;
				state.Delete("text");
			}

			if (state.value != null)
			{
				this.ProcessChangeValue(state.value);
			}

			base.OnWebUpdate(state);
		}

		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "changeValue":
					this.ProcessChangeValueWebEvent(e);
					break;

				default:
					base.OnWebEvent(e);
					break;
			}
		}

		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender(config);

			config.className = "wisej.web.NumericUpDown";
			config.minimum = this.Minimum;
			config.maximum = this.Maximum;
			config.hexadecimal = this.Hexadecimal;
			config.decimalPlaces = this.DecimalPlaces;
			config.thousandsSeparator = this.ThousandsSeparator;
			config.singleStep = this.Increment;
			// The page step sent to the browser is always ten times Increment. With Increment 0.5
			// it is 5.
			config.pageStep = this.Increment * 10;
			// NullableValue is sent so that an empty control renders empty in the browser instead
			// of showing 0.
			config.value = this.NullableValue;

			// This wires the browser's changeValue event to ProcessChangeValueWebEvent, which
			// reads the Value parameter.
			config.wiredEvents.Add("changeValue(Value)");
		}
	}

}

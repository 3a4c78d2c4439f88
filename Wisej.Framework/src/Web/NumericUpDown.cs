using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web;

/// <summary>
/// Represents a Windows spin box (also known as an up-down control) that displays numeric values.
/// </summary>
[ToolboxItem(true)]
[DefaultEvent("ValueChanged")]
[Designer("Wisej.Design.NumericUpDownDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
[ApiCategory("Editors")]
[SRDescription(nameof(SR.DescriptionNumericUpDown))]
[DefaultProperty("Value")]
[DefaultBindingProperty("Value")]
[ToolboxBitmap(typeof(System.Windows.Forms.Control), "NumericUpDown.bmp")]
public class NumericUpDown : UpDownBase, ISupportInitialize, INotifyPropertyChanged
{
	private int _decimalPlaces;
	private bool _hexadecimal;
	private decimal _increment = decimal.One;
	private decimal _maximum = 100;
	private decimal _minimum = decimal.Zero;
	private bool _thousandsSeparator;
	private string _prefix;
	private string _postfix;
	private decimal? _value;
	private int _initializing;

	/// <summary>
	/// Initializes a new instance of the <see cref="NumericUpDown"/> class.
	/// </summary>
	public NumericUpDown()
	{
		// Starts as "0", which ValidateEditText parses into an initial value of 0.
		this.Text = "0";
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="NumericUpDown"/> class with the specified event handler for <see cref="NumericUpDown.ValueChanged"/>.
	/// </summary>
	/// <param name="onValueChanged">The action that is called when the <see cref="NumericUpDown.ValueChanged"/> is raised.</param>
	public NumericUpDown(Action<object, EventArgs> onValueChanged)
		: this()
	{
		if (onValueChanged != null)
		{
			ValueChanged += (s, e) => onValueChanged(s, e);
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="NumericUpDown"/> class with the specified <paramref name="label"/>
	/// and event handler for <see cref="NumericUpDown.ValueChanged"/>.
	/// </summary>
	/// <param name="label">The prompt label</param>
	/// <param name="onValueChanged">The action that should be called when OnValueChanged is raised</param>
	public NumericUpDown(string label, Action<object, EventArgs> onValueChanged = null)
		: this(onValueChanged)
	{
		this.LabelText = label;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="NumericUpDown"/> class with the specified <paramref name="location"/>
	/// and <paramref name="size"/>. Optionally accepts an <paramref name="onValueChanged"/> handler for <see cref="NumericUpDown.ValueChanged"/>.
	/// </summary>
	/// <param name="location">The location of the control in the parent container.</param>
	/// <param name="size">The size of the control.</param>
	/// <param name="onValueChanged">The action that should be called when OnValueChanged is raised</param>
	public NumericUpDown(Point location, Size size, Action<object, EventArgs> onValueChanged = null)
		: this(onValueChanged)
	{
		this.Location = location;
		this.Size = size;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="NumericUpDown"/> class with the specified <paramref name="label"/>
	/// and an <paramref name="onValueChanged"/> handler for <see cref="NumericUpDown.ValueChanged"/>.
	/// </summary>
	/// <param name="label">The prompt label</param>
	/// <param name="location">The location of the control in the parent container.</param>
	/// <param name="size">The size of the control.</param>
	/// <param name="onValueChanged">The action that should be called when OnValueChanged is raised</param>
	public NumericUpDown(string label, Point location, Size size, Action<object, EventArgs> onValueChanged = null)
		: this(location, size, onValueChanged)
	{
		this.LabelText = label;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public new event EventHandler PaddingChanged
	{
		add { base.PaddingChanged += value; }
		remove { base.PaddingChanged -= value; }
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public new event EventHandler TextChanged
	{
		add { base.TextChanged += value; }
		remove { base.TextChanged -= value; }
	}

	/// <summary>
	/// Occurs when the <see cref="NumericUpDown.Value"/> property changes.
	/// </summary>
	[SRCategory(nameof(SR.CatAction))]
	[SRDescription(nameof(SR.NumericUpDownOnValueChangedDescr))]
	public event EventHandler ValueChanged
	{
		add { AddHandler(nameof(ValueChanged), value); }
		remove { RemoveHandler(nameof(ValueChanged), value); }
	}

	event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
	{
		add { this.AddHandler("PropertyChanged", value); }
		remove { this.RemoveHandler("PropertyChanged", value); }
	}

	protected virtual void OnValueChanged(EventArgs e)
		=> ((EventHandler)this.Events[nameof(ValueChanged)])?.Invoke(this, e);

	private void OnPropertyChanged(string name)
		=> ((PropertyChangedEventHandler)this.Events["PropertyChanged"])?.Invoke(this, new PropertyChangedEventArgs(name));

	protected override void OnLeave(EventArgs e)
	{
		this.UpdateEditText();
		base.OnLeave(e);
	}

	protected override void OnValidating(CancelEventArgs e)
	{
		this.ValidateEditText();
		base.OnValidating(e);
	}

	/// <summary>
	/// Gets or sets the number of decimal places to display in the spin box (also known as an up-down control).
	/// </summary>
	[SRCategory(nameof(SR.CatData))]
	[DefaultValue(0)]
	[SRDescription(nameof(SR.NumericUpDownDecimalPlacesDescr))]
	public int DecimalPlaces
	{
		get { return _decimalPlaces; }
		set
		{
			if (_decimalPlaces != value)
			{
				// Bounded to 0..99 because the value is placed directly into the "F"/"N" format
				// string.
				if (value < 0 || value > 99)
				{
					throw new ArgumentOutOfRangeException(nameof(DecimalPlaces), SR.GetString(nameof(SR.InvalidBoundArgument),
						nameof(DecimalPlaces), value, 0, 99));
				}

				_decimalPlaces = value;
				this.UpdateEditText();
			}
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether the spin box (also known as an up-down control) should display
	/// the value it contains in hexadecimal format.
	/// </summary>
	[SRCategory(nameof(SR.CatAppearance))]
	[DefaultValue(false)]
	[SRDescription(nameof(SR.NumericUpDownHexadecimalDescr))]
	public bool Hexadecimal
	{
		get { return _hexadecimal; }
		set
		{
			if (_hexadecimal != value)
			{
				_hexadecimal = value;
				this.UpdateEditText();
			}
		}
	}

	/// <summary>
	/// Gets or sets the amount to increment or decrement with each button click or up/down key press.
	/// </summary>
	[SRCategory(nameof(SR.CatData))]
	[DefaultValue(typeof(decimal), "1")]
	[SRDescription(nameof(SR.NumericUpDownIncrementDescr))]
	public decimal Increment
	{
		get { return _increment; }
		set
		{
			// Zero is allowed, and leaves the step buttons with no effect; only negative steps are
			// rejected.
			if (value < 0)
			{
				throw new ArgumentOutOfRangeException(nameof(Increment), SR.GetString(nameof(SR.InvalidArgument), value));
			}
			_increment = value;
		}
	}

	/// <summary>
	/// Gets or sets the maximum value for the spin box (also known as an up-down control).
	/// </summary>
	[SRCategory(nameof(SR.CatData))]
	[RefreshProperties(RefreshProperties.All)]
	[DefaultValue(typeof(decimal), "100")]
	[SRDescription(nameof(SR.NumericUpDownMaximumDescr))]
	public decimal Maximum
	{
		get { return _maximum; }
		set
		{
			if (_maximum != value)
			{
				_maximum = value;
				// Keeps Minimum <= Maximum by pulling Minimum down, and then clamps a non-null
				// value into the new range.
				if (_minimum > _maximum)
				{
					_minimum = _maximum;
				}

				if (this.NullableValue != null)
				{
					this.Value = Constrain(this.Value);
				}
			}
		}
	}

	/// <summary>
	/// Gets or sets the minimum allowed value for the spin box (also known as an up-down control).
	/// </summary>
	[SRCategory(nameof(SR.CatData))]
	[RefreshProperties(RefreshProperties.All)]
	[DefaultValue(typeof(decimal), "0")]
	[SRDescription(nameof(SR.NumericUpDownMinimumDescr))]
	public decimal Minimum
	{
		get { return _minimum; }
		set
		{
			if (_minimum != value)
			{
				_minimum = value;
				// Keeps Minimum <= Maximum by pushing Maximum up, and then clamps a non-null value
				// into the new range.
				if (_minimum > _maximum)
				{
					_maximum = value;
				}

				if (this.NullableValue != null)
				{
					this.Value = Constrain(this.Value);
				}
			}
		}
	}

	/// <inheritdoc/>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public new Padding Padding
	{
		get { return Padding.Empty; }
		set { }
	}

	/// <summary>
	/// Gets or sets the formatted text or the parsed text when done editing.
	/// </summary>
	[Bindable(false)]
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override string Text
	{
		get => base.Text;
		set
		{
			// Null text becomes empty text, which clears the value through ValidateEditText.
			value = value ?? string.Empty;

			if (base.Text != value)
			{
				base.Text = value;
				this.ValidateEditText();
			}
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether a thousands separator is displayed in the spin box (also known as an up-down control)
	/// when the value is greater than one thousand.
	/// </summary>
	[Localizable(true)]
	[SRCategory(nameof(SR.CatData))]
	[DefaultValue(false)]
	[SRDescription(nameof(SR.NumericUpDownThousandsSeparatorDescr))]
	public bool ThousandsSeparator
	{
		get { return _thousandsSeparator; }
		set
		{
			if (_thousandsSeparator != value)
			{
				_thousandsSeparator = value;
				this.UpdateEditText();
			}
		}
	}

	/// <summary>
	/// Gets or sets the text displayed before the numeric value of the spin box (also known as an up-down control).
	/// </summary>
	[SRCategory(nameof(SR.CatAppearance))]
	[Localizable(true)]
	[DefaultValue("")]
	[SRDescription(nameof(SR.NumericUpDownPrefixDescr))]
	public string Prefix
	{
		get { return (_prefix ?? string.Empty); }
		set
		{
			value = (value ?? string.Empty);
			if (_prefix != value)
			{
				_prefix = value;
				this.Update();
			}
		}
	}

	/// <summary>
	/// Gets or sets the text displayed after the numeric value of the spin box (also known as an up-down control).
	/// </summary>
	[SRCategory(nameof(SR.CatAppearance))]
	[Localizable(true)]
	[DefaultValue("")]
	[SRDescription(nameof(SR.NumericUpDownPostfixDescr))]
	public string Postfix
	{
		get { return (_postfix ?? string.Empty); }
		set
		{
			value = (value ?? string.Empty);
			if (_postfix != value)
			{
				_postfix = value;
				this.Update();
			}
		}
	}

	/// <summary>
	/// Gets or sets the value assigned to the control.
	/// </summary>
	[Bindable(true)]
	[DefaultValue(typeof(decimal), "0")]
	[SRCategory(nameof(SR.CatData))]
	[SRDescription(nameof(SR.NumericUpDownValueDescr))]
	public decimal Value
	{
		// An empty control reads as 0 here; use NullableValue to tell the empty case apart.
		get { return _value ?? 0; }
		set
		{
			if (_value != value)
			{
				// decimal.MinValue stands for an empty (null) value.
				if (value == decimal.MinValue)
				{
					decimal? nullableValue = null;
					this.SetValue(nullableValue, true);
					return;
				}

				// While inside BeginInit/EndInit the range check is skipped, because Minimum and
				// Maximum may not be set yet; EndInit clamps the value afterwards.
				if (_initializing <= 0)
				{
					if ((value < this.Minimum) || (value > this.Maximum))
					{
						throw new ArgumentOutOfRangeException(
							nameof(Value), SR.GetString(nameof(SR.InvalidBoundArgument),
							nameof(Value), value, this.Minimum, this.Maximum));
					}
				}

				this.SetValue(value, true);
			}
		}
	}

	/// <summary>
	/// Central setter for the stored value. Outside initialization a non-null value is clamped to
	/// the limits, and events fire only when the stored value actually changes. When it does not
	/// change, the text can still be reformatted if updateText is set.
	/// </summary>
	private void SetValue(decimal? value, bool updateText)
	{
		if (_value != value)
		{
			// decimal range contraints			
			if (value.HasValue && _initializing <= 0)
			{
				value = this.Constrain(value.Value);
			}

			_value = value;

			if (updateText)
			{
				this.UpdateEditText();
			}

			// A null value is not pushed to the client through "value"; the cleared text goes
			// through UpdateEditText instead.
			if (value.HasValue)
				this.Update("value");

			this.OnValueChanged(EventArgs.Empty);
			// Binding listeners are always told "NullableValue", even when the change came through
			// Value, since both read the same field.
			this.OnPropertyChanged("NullableValue");
		}
		else if (updateText)
		{
			this.UpdateEditText();
		}
	}

	/// <summary>
	/// [Experimental] Gets or sets the value assigned to the control or null if the control is empty.
	/// </summary>
	[Bindable(true)]
	[RefreshProperties(RefreshProperties.All)]
	[Browsable(false)]
	[SRCategory(nameof(SR.CatData))]
	[SRDescription(nameof(SR.NumericUpDownNullableValueDescr))]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public decimal? NullableValue
	{
		get { return _value; }
		set
		{
			if (_value != value)
			{
				// decimal range contraints
				if (value.HasValue)
				{
					if (_initializing <= 0)
					{
						decimal decimalValue = value.Value;
						if ((decimalValue < this.Minimum) || (decimalValue > this.Maximum))
						{
							throw new ArgumentOutOfRangeException(
								nameof(Value), SR.GetString(nameof(SR.InvalidBoundArgument),
								nameof(Value), value, this.Minimum, this.Maximum));
						}
					}
				}

				this.SetValue(value, true);
			}
		}
	}

	void ISupportInitialize.BeginInit() => _initializing++;

	/// <summary>
	/// Nested BeginInit calls are counted, so only the outermost EndInit clamps the value and
	/// refreshes the text. An extra EndInit never drives the counter below zero.
	/// </summary>
	void ISupportInitialize.EndInit()
	{
		if (_initializing > 0)
		{
			_initializing--;
		}

		if (_initializing == 0)
		{
			if (this.NullableValue != null)
			{
				this.SetValue(this.Constrain(this.Value), true);
			}
		}
	}

	private decimal Constrain(decimal value)
	{
		if (value < _minimum)
			value = _minimum;

		if (value > _maximum)
			value = _maximum;

		return value;
	}

	private string GetDisplayText(decimal? value)
	{
		if (value == null)
			return string.Empty;

		string text;

		// build the base string based on the configuration
		if (!this.Hexadecimal)
		{
			// "N" adds group separators and "F" does not; both use DecimalPlaces digits and the
			// current culture, e.g. 1234.5 with 2 places shows "1,234.50" or "1234.50".
			string format = this.ThousandsSeparator ? "N" : "F";
			text = ((decimal)value).ToString(format + this.DecimalPlaces.ToString());
		}
		else
		{
			// Hex display truncates to a whole number and cannot show fractions; the cast to long
			// throws OverflowException when the value lies outside the long range.
			text = ((long)value).ToString("X", CultureInfo.InvariantCulture);
		}

		// attach the prefix and postfix text if necessary
		if (!string.IsNullOrEmpty(this.Prefix))
		{
			text = this.Prefix + text;
		}

		if (!string.IsNullOrEmpty(this.Postfix))
		{
			text += this.Postfix;
		}

		return text;
	}

	/// <summary>
	/// Returns true with value 0 for empty text or a lone "-", so a number being typed is not
	/// rejected. Prefix and postfix are removed only where they match exactly, and a parsed result
	/// is clamped to the limits rather than rejected.
	/// </summary>
	private bool ParseEditText(string text, out decimal value)
	{
		value = 0;

		if (string.IsNullOrEmpty(text))
			return true;

		// ignore a minus sign
		if ((text.Length == 1 && text == "-"))
			return true;

		if (!string.IsNullOrEmpty(this.Prefix))
		{
			if (text.StartsWith(this.Prefix))
			{
				text = text.Substring(this.Prefix.Length);
			}
		}

		if (!string.IsNullOrEmpty(this.Postfix))
		{
			if (text.EndsWith(this.Postfix))
			{
				text = text.Substring(0, text.Length - this.Postfix.Length);
			}
		}

		if (this.Hexadecimal)
		{
			// attempt a hex parse if specified
			long result;
			// With Hexadecimal on, a hex parse is tried first and a decimal parse only if it
			// fails, so "10" always reads as 16.
			if (!long.TryParse(text, NumberStyles.HexNumber, null, out result))
			{
				// try a regular number parse
				if (!long.TryParse(text, out result))
				{
					return false;
				}
			}

			value = result;
		}
		else
		{
			// attempt a regular number parse
			if (!decimal.TryParse(text, out value))
			{
				return false;
			}
		}

		value = this.Constrain(value);

		return true;
	}

	public override string ToString()
	{
		return $"{base.ToString()}, Minimum = {Minimum}, Maximum = {Maximum}";
	}

	protected override void UpdateEditText()
	{
		// During initialization the text is left alone, since the settings it depends on may still
		// be changing; EndInit refreshes it.
		if (_initializing > 0)
			return;

		base.Text = this.GetDisplayText(this.NullableValue);
	}

	/// <summary>
	/// Applies the typed text to the value. Empty text clears the value and also clears Invalid;
	/// text that cannot be parsed clears the value and returns false.
	/// </summary>
	protected override bool ValidateEditText()
	{
		decimal value = 0;
		string text = this.Text.Trim();

		// do not update text if control has focus
		bool updateText = !this.Focused;

		// set value from text
		if (string.IsNullOrEmpty(text))
		{
			this.SetValue(null, updateText);
			this.Invalid = false;
			return true;
		}

		if (ParseEditText(text, out value))
		{
			this.SetValue(value, updateText);
			return true;
		}

		this.SetValue(null, updateText);
		return false;
	}

	private void ProcessChangeValueWebEvent(WisejEventArgs e)
	{
		this.ProcessChangeValue(e.Parameters.Value);
	}

	private void ProcessChangeValue(object value)
	{
		// Client changes are ignored when the control cannot be updated. The value assignment
		// range-checks and can throw if the client sends a number outside the limits.
		if (!this.CanUpdate)
			return;

		if (value == null)
			this.NullableValue = null;
		else
			this.Value = Convert.ToDecimal(value, CultureInfo.InvariantCulture);

		// The value is echoed back to the client state after server-side handling, so the browser
		// copy matches any clamping or clearing.
		this.UpdateState("value", this.NullableValue);
	}

	protected override void OnWebUpdate(dynamic state)
	{
		// text:  retain the current value and focus
		if (state.text != null)
		{
			if (!this.CanUpdate)
				return;
			string text = TextUtils.ConvertToText(this, state.text, 0);
			// When the client sends both text and value, only the raw text is stored here, so the
			// value is applied once, below.
			if (state.value != null)
			{
				// the value is processed below, only store the text.
				base.Text = text;
			}
			else
			{
				// set the text to update the value.
				this.Text = text;

				// update the value;
				this.UpdateState("value", this.NullableValue);
			}

			// delete the state of text to avoid losing the caret position.
			state.Delete("text");
		}

		if (state.value != null)
		{
			this.ProcessChangeValue(state.value);
		}

		base.OnWebUpdate((object)state);
	}

	protected override void OnWebEvent(WisejEventArgs e)
	{
		if (e.Type == "changeValue")
		{
			ProcessChangeValueWebEvent(e);
		}
		else
			base.OnWebEvent(e);
	}

	protected override void OnWebRender(dynamic config)
	{
		base.OnWebRender((object)config);

		config.className = "wisej.web.NumericUpDown";

		// minimum
		config.minimum = this.Minimum;

		// maximum
		config.maximum = this.Maximum;

		// hexadecimal
		config.hexadecimal = this.Hexadecimal;

		// decimalPlaces
		config.decimalPlaces = this.DecimalPlaces;

		// thousandsSeparator
		config.thousandsSeparator = this.ThousandsSeparator;

		// value
		config.value = this.NullableValue;

		// singleStep
		config.singleStep = this.Increment;

		// pageStep
		config.pageStep = this.Increment * 10;

		// selectOnEnter
		config.selectOnEnter = this.SelectOnEnter;

		// prefix
		if (_prefix != null)
			config.prefix = this.Prefix;

		// postfix
		if (_postfix != null)
			config.postfix = this.Postfix;

		config.wiredEvents.Add("changeValue(Value)");
	}
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Security.Permissions;
using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	///   A TextBox that allows you to bind any type of object and to format the text according to the object's type.
	/// </summary>
	[ApiCategory("Editors")]
	[SRDescription(nameof(SR.DescriptionTypedTextBox))]
	public class TypedTextBox : TextBox
	{
		#region Fields

		private object _value;
		private Type _valueType = typeof(string);
		private CultureInfo _cultureInfo;
		private string _customFormat;

		#endregion

		#region Constructors

		/// <summary>
		/// Initialize a new instance of the <see cref="TypedTextBox"/> control.
		/// </summary>
		public TypedTextBox()
		{
			// keep the custom formatting when the control receives the focus.
			this.textBoxState[TextBoxStates.DontFormatOnEnter] = true;
		}

		/// <summary>
		/// Initialize a new instance of the <see cref="TypedTextBox"/> control.
		/// </summary>
		/// <param name="onTextChanged">Event handler to use as the TextChanged event handler.</param>
		public TypedTextBox(Action<object, EventArgs> onTextChanged)
			: this()
		{
			// A null handler is allowed and simply not subscribed, so the optional-parameter
			// constructors can pass it through.
			if (onTextChanged != null)
				this.TextChanged += new EventHandler(onTextChanged);
		}

		/// <summary>
		/// Initialize a new instance of the <see cref="TypedTextBox"/> control.
		/// </summary>
		/// <param name="label">Text to display in the prompt label.</param>
		/// <param name="onTextChanged">Event handler to use as the TextChanged event handler.</param>
		public TypedTextBox(string label, Action<object, EventArgs> onTextChanged = null) : this(onTextChanged)
		{
			this.LabelText = label;
		}
		
		/// <summary>
		/// Initialize a new instance of the <see cref="TypedTextBox"/> control.
		/// </summary>
		/// <param name="location">Text location point.</param>
		/// <param name="size">Text size.</param>
		/// <param name="onTextChanged">Event handler to use as the TextChanged event handler.</param>
		public TypedTextBox(Point location, Size size, Action<object, EventArgs> onTextChanged = null) : this(onTextChanged)
		{
			this.Location = location;
			this.Size = size;
		}

		/// <summary>
		/// Initialize a new instance of the <see cref="TypedTextBox"/> control.
		/// </summary>
		/// <param name="label">Text to display in the prompt label.</param>
		/// <param name="location">Text location point.</param>
		/// <param name="size">Text size.</param>
		/// <param name="onTextChanged">Event handler to use as the TextChanged event handler.</param>
		public TypedTextBox(string label, Point location, Size size, Action<object, EventArgs> onTextChanged = null) : this(location, size, onTextChanged)
		{
			this.LabelText = label;
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the value in the Value property has changed.
		/// </summary>
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.TypedTextBoxValueChangedDescr))]
		public event EventHandler ValueChanged
		{
			add { this.Events.AddHandler("ValueChanged", value); }
			remove { this.Events.RemoveHandler("ValueChanged", value); }
		}
		
		/// <summary>
		/// Occurs when the ValueType property has changed.
		/// </summary>
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.TypedTextBoxValueTypeChangedDescr))]
		public event EventHandler ValueTypeChanged
		{
			add { this.Events.AddHandler("ValueTypeChanged", value); }
			remove { this.Events.RemoveHandler("ValueTypeChanged", value); }
		}

		/// <summary>
		/// Occurs when the value is being parsed.
		/// </summary>
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.TypedTextBoxParseDescr))]
		public event ConvertEventHandler Parse
		{
			add { this.Events.AddHandler("Parse", value); }
			remove { this.Events.RemoveHandler("Parse", value); }
		}

		/// <summary>
		/// Occurs when the value is being formatted for display.
		/// </summary>
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.TypedTextBoxFormatDescr))]
		public event ConvertEventHandler Format
		{
			add { this.Events.AddHandler("Format", value); }
			remove { this.Events.RemoveHandler("Format", value); }
		}

		/// <summary>
		/// Occurs when the CustomFormat property has changed.
		/// </summary>
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.TypedTextBoxCustomFormatChangedDescr))]
		public event EventHandler CustomFormatChanged
		{
			add { this.Events.AddHandler("CustomFormatChanged", value); }
			remove { this.Events.RemoveHandler("CustomFormatChanged", value); }
		}

		/// <summary>
		/// Occurs when the culture changes.
		/// </summary>
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.TypedTextBoxCultureChangedDescr))]
		public event EventHandler CultureChanged
		{
			add { this.Events.AddHandler("CultureChanged", value); }
			remove { this.Events.RemoveHandler("CultureChanged", value); }
		}
		
		/// <summary>
		/// Raises the <see cref="ValueChanged"/> event.
		/// </summary>
		protected virtual void OnValueChanged(EventArgs e)
		{
			((EventHandler)this.Events["ValueChanged"])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ValueTypeChanged"/> event.
		/// </summary>
		protected virtual void OnValueTypeChanged(EventArgs e)
		{
			((EventHandler)this.Events["ValueTypeChanged"])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Format"/> event.
		/// </summary>
		protected virtual void OnFormat(ConvertEventArgs e)
		{
			((ConvertEventHandler)this.Events["Format"])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Parse"/> event.
		/// </summary>
		protected virtual void OnParse(ConvertEventArgs e)
		{
			((ConvertEventHandler)this.Events["Parse"])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CustomFormatChanged"/> event.
		/// </summary>
		protected virtual void OnCustomFormatChanged(EventArgs e)
		{
			((EventHandler)this.Events["CustomFormatChanged"])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CultureChanged" /> event.
		/// </summary>
		protected virtual void OnCultureChanged(EventArgs e)
		{
			((EventHandler)this.Events["CultureChanged"])?.Invoke(this, e);
		}

		#endregion

		#region Handled events

		/// <summary>
		/// Updates the control text.
		/// </summary>
		/// <param name="e">Ignored.</param>
		protected override void OnEnter(EventArgs e)
		{
			// Refreshing on enter switches between the formatted and editing views, depending on
			// KeepFormatOnEnter.
			this.UpdateDisplayText();
			base.OnEnter(e);
		}

		/// <summary>
		/// Validates the field setting the <see cref="TextBox.Invalid"/> property.
		/// </summary>
		protected override void OnValidating(CancelEventArgs e)
		{
			if (this.UpdateValue())
				this.Invalid = false;
			else
			{
				e.Cancel = true;
				this.Invalid = true;
			}

			base.OnValidating(e);
		}

		/// <summary>
		/// Updates the underlying value that is accessed via the Value property.
		/// </summary>
		/// <param name="e">Ignored.</param>
		protected override void OnTextChanged(EventArgs e)
		{
			// Every text change reparses; a parse failure here is silently ignored and the
			// previous Value is kept until validation.
			this.UpdateValue();
			base.OnTextChanged(e);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the text displayed in the control.
		/// </summary>
		public override string Text
		{
			get { return base.Text; }
			// The equality guard avoids a TextChanged cycle and a reparse when the same text is
			// assigned.
			set { if (base.Text != value) base.Text = value; }
		}
		
		/// <summary>
		/// Gets or sets the bound value.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]		
		public object Value
		{
			get
			{
				return this._value;
			}
			set
			{
				// Even when the value is equal the text is refreshed, so setting the same value
				// again restores formatting the user may have altered.
				if (object.Equals(this._value, value) == false)
				{
					this._value = value;
					this.UpdateDisplayText();
					this.OnValueChanged(EventArgs.Empty);
				}
				else
					this.UpdateDisplayText();
			}
		}

		/// <summary>
		/// Gets or sets the type of the value bound.
		/// </summary>
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.TypedTextBoxValueTypeDescr))]
		[TypeConverter("Wisej.Design.ValueTypeConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
		public Type ValueType
		{
			get
			{
				return this._valueType;
			}
			set
			{
				if (this._valueType != value)
				{
					this._valueType = value;
					// A new ValueType re-parses the current text into the new type rather than
					// converting the old value.
					this.UpdateValue();
					this.OnValueTypeChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		///   Gets or sets the culture to use when parsing and formatting the value being edited.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TypedTextBoxCultureDescr))]
		public CultureInfo Culture
		{
			get
			{
				if (this._cultureInfo == null)
					return CultureInfo.CurrentCulture;

				return this._cultureInfo;
			}
			set
			{
				// Comparison goes through the getter, so setting null while the field is already
				// null compares CurrentCulture with null and still raises CultureChanged.
				if (this.Culture != value)
				{
					this._cultureInfo = value;
					this.UpdateDisplayText();
					this.OnCultureChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The culture is serialized only when it differs from the current thread culture, so an
		/// explicit culture equal to it is not persisted.
		/// </summary>
		private bool ShouldSerializeCulture() => CultureInfo.CurrentCulture.Equals(this.Culture) == false;

		/// <summary>
		/// Resets property to its default value.
		/// </summary>
		private void ResetCulture() => this.Culture = null;



		/// <summary>
		/// Gets or sets an optional custom format used when displaying the formatted value.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TypedTextBoxCustomFormatDescr))]
		public string CustomFormat
		{
			get
			{
				return this._customFormat;
			}
			set
			{
				if (this._customFormat != value)
				{
					this._customFormat = value;
					this.UpdateDisplayText();
					this.OnCustomFormatChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		///   Gets or sets whether to keep the custom formatting applied when the control receives the focus.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TypedTextBoxKeepFormatOnEnterDescr))]
		public bool KeepFormatOnEnter
		{
			get { return this.textBoxState[TextBoxStates.DontFormatOnEnter]; }
			set
			{
				if (this.KeepFormatOnEnter != value)
				{
					this.textBoxState[TextBoxStates.DontFormatOnEnter] = value;
					// Only a focused control needs refreshing, since unfocused text is always
					// formatted regardless of this flag.
					if (this.Focused)
						this.UpdateDisplayText();
				}
			}
		}

		#endregion

		#region Update

		/// <summary>
		///   Parses the text and updates the Value property.
		/// </summary>
		private bool UpdateValue()
		{
			string inputText = this.Text;

			// convert the text to the ValueType.
			Type valueType = this.ValueType;
			ConvertEventArgs ccevent = new ConvertEventArgs(inputText, valueType);
			this.OnParse(ccevent);
			// Parse handlers take priority, but their result counts only when it is non-null and
			// exactly of ValueType; a subclass or a null result falls through to the converter
			// path.
			if (ccevent.Value is null || ccevent.Value.GetType() != valueType)
			{
				// could not convert using the parse event.				
				var valueConverter = TypeDescriptor.GetConverter(valueType);
				var stringConverter = TypeDescriptor.GetConverter(typeof(string));

				try
				{
					// time and date override everything.
					switch (this.InputType.Type)
					{
						case TextBoxType.Date:
						case TextBoxType.DatetimeLocal:
						case TextBoxType.Month:
						case TextBoxType.Time:
						case TextBoxType.Week:

							if (this.InputType.Type == TextBoxType.Week)
								inputText = ConvertWeekToDateTime(inputText);

							// Unparseable date text throws here, so the catch below keeps Value
							// and reports the failure; cleared text clears Value.
							object dateTime = inputText.Length == 0 ? null : (object)DateTime.Parse(inputText);

							// Assigning Value calls UpdateDisplayText, which rewrites the text
							// from the parsed value unless a client event is in progress.
							this.Value = dateTime;

							break;

						default:

							// try direct conversion.
							this.Value = Formatter.ParseObject(inputText,
								valueType,
								typeof(string),
								valueConverter,
								stringConverter,
								this.CustomFormat,
								this.Culture,
								string.Empty,
								DBNull.Value);
							break;
					}
				}
				catch
				{
					// Any conversion exception leaves Value unchanged and reports failure;
					// OnValidating turns that into Invalid and cancels the focus change.
					return false;
				}
			}
			else
			{
				// converted using the parse event.
				this.Value = ccevent.Value;
			}

			return true;
		}

		/// <summary>
		///   Sets the formatted text in the control.
		/// </summary>
		private void UpdateDisplayText()
		{
			string text = "";

			object value = this.Value;
			Type valueType = this.ValueType;
			// check whether we should override the default formatting.
			bool formatting = this.Focused == false || this.KeepFormatOnEnter == true;

			if (formatting)
			{
				// allow one cycle to let the user format the string.
				ConvertEventArgs ccevent = new ConvertEventArgs(value, valueType);
				this.OnFormat(ccevent);
				value = ccevent.Value;
			}

			// A string coming back from the Format event is used as is; any other result,
			// including null, goes through the type converters.
			if (value == null || value is string == false)
			{
				// convert the type manually using the designated
				// type converter and custom format.
				var valueConverter = TypeDescriptor.GetConverter(valueType);
				var stringConverter = TypeDescriptor.GetConverter(typeof(string));

				try
				{
					switch (this.InputType.Type)
					{
						case TextBoxType.Date:
						case TextBoxType.DatetimeLocal:
						case TextBoxType.Month:
						case TextBoxType.Time:
						case TextBoxType.Week:

							// The null check above lets a null value reach this line, where
							// ToString throws; the catch below then leaves the text empty.
							text = base.PreProcessValue(value.ToString());

							break;

						default:

							text = (string)Formatter.FormatObject(value,
								typeof(string),
								valueConverter,
								stringConverter,
								formatting ? this.CustomFormat : "",
								this.Culture,
								string.Empty,
								DBNull.Value);

							break;
					}
				}
				catch
				{
					// ignore formatting errors.
				}
			}
			else
			{
				// let the format event do the formatting ignoring type converters.
				text = value as string;
			}

			// Skipping the write during a client event keeps the text the user is typing from
			// being overwritten by its own reformatted value.
			if (this.TextInternal != text && this.InClientEvent == false)
			{
				this.TextInternal = text;
				this.Update();
			}
		}

        #endregion
    }
}

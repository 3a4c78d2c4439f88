using System;
using System.ComponentModel;
using System.Globalization;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a control that allows the user to select and edit a date and time and to display
	/// it in a specified format.
	/// </summary>
	/// <remarks>
	/// The value may be empty (<see cref="NullableValue"/> null). <see cref="Text"/> is the value
	/// formatted with <see cref="Format"/> (or <see cref="CustomFormat"/>), and assigning a text
	/// parses it back into the value.
	/// </remarks>
	[ToolboxItem(true)]
	[DefaultProperty("Value")]
	[DefaultEvent("ValueChanged")]
	[DefaultBindingProperty("Value")]
	[Designer("Wisej.Design.DateTimePickerDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	[ApiCategory("Editors")]
	public class DateTimePicker : Control, IWisejControl
	{
		/// <summary>
		/// The earliest date the control accepts.
		/// </summary>
		public static readonly DateTime MinimumDateTime = new DateTime(1753, 1, 1);

		/// <summary>
		/// The latest date the control accepts.
		/// </summary>
		public static readonly DateTime MaximumDateTime = new DateTime(9998, 12, 31);

		#region Fields

		private DateTime? _value;
		private DateTime _minDate = MinimumDateTime;
		private DateTime _maxDate = MaximumDateTime;
		private DateTimePickerFormat _format = DateTimePickerFormat.Long;
		private string _customFormat;
		private bool _showUpDown;
		private bool _invalid;
		private bool _selectOnEnter;
		private ComponentToolCollection _tools;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DateTimePicker"/> class, set to the current date and time.
		/// </summary>
		public DateTimePicker()
		{
			this._value = DateTime.Now;
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the value of the control changes.
		/// </summary>
		[SRCategory(nameof(SR.CatAction))]
		public event EventHandler ValueChanged
		{
			add { AddHandler(nameof(ValueChanged), value); }
			remove { RemoveHandler(nameof(ValueChanged), value); }
		}

		/// <summary>
		/// Occurs when a <see cref="ComponentTool"/> in <see cref="Tools"/> is clicked.
		/// </summary>
		[SRCategory(nameof(SR.CatAction))]
		public event ToolClickEventHandler ToolClick
		{
			add { AddHandler(nameof(ToolClick), value); }
			remove { RemoveHandler(nameof(ToolClick), value); }
		}

		/// <summary>
		/// Raises the <see cref="ValueChanged"/> event.
		/// </summary>
		protected virtual void OnValueChanged(EventArgs e)
		{
			(Events[nameof(ValueChanged)] as EventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ToolClick"/> event.
		/// </summary>
		protected virtual void OnToolClick(ToolClickEventArgs e)
		{
			(Events[nameof(ToolClick)] as ToolClickEventHandler)?.Invoke(this, e);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the date and time; reading it while the control is empty returns <see cref="DateTime.MinValue"/>.
		/// </summary>
		[Bindable(true)]
		[RefreshProperties(RefreshProperties.All)]
		[SRCategory(nameof(SR.CatBehavior))]
		public DateTime Value
		{
			get { return this._value ?? DateTime.MinValue; }
			set { this.NullableValue = value; }
		}

		/// <summary>
		/// Gets or sets the date and time, or null when the control is empty.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">The value is outside <see cref="MinDate"/> .. <see cref="MaxDate"/>.</exception>
		[Bindable(true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DateTime? NullableValue
		{
			get { return this._value; }
			set
			{
				if (value != null && (value.Value < this.MinDate || value.Value > this.MaxDate))
					throw new ArgumentOutOfRangeException(nameof(Value), SR.GetString("InvalidBoundArgument", "Value", value, this.MinDate, this.MaxDate));

				SetValue(value);
			}
		}

		/// <summary>
		/// Gets or sets the earliest date that can be selected.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		public DateTime MinDate
		{
			get { return GetMinDate(this._minDate); }
			set
			{
				if (value != this._minDate)
				{
					if (value > GetMaxDate(this._maxDate))
						throw new ArgumentOutOfRangeException(nameof(MinDate), SR.GetString("InvalidHighBoundArgumentEx", "MinDate", value, "MaxDate"));
					if (value < MinimumDateTime)
						throw new ArgumentOutOfRangeException(nameof(MinDate), SR.GetString("InvalidLowBoundArgumentEx", "MinDate", value, MinimumDateTime));

					this._minDate = value;

					// a value now below the range moves up to it.
					if (this._value != null && this._value.Value < value)
						SetValue(value);

					this.Update();
				}
			}
		}

		private bool ShouldSerializeMinDate()
		{
			return this._minDate != MinimumDateTime;
		}

		private void ResetMinDate()
		{
			this.MinDate = MinimumDateTime;
		}

		/// <summary>
		/// Gets or sets the latest date that can be selected.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		public DateTime MaxDate
		{
			get { return GetMaxDate(this._maxDate); }
			set
			{
				if (value != this._maxDate)
				{
					if (value < GetMinDate(this._minDate))
						throw new ArgumentOutOfRangeException(nameof(MaxDate), SR.GetString("InvalidLowBoundArgumentEx", "MaxDate", value, "MinDate"));
					if (value > MaximumDateTime)
						throw new ArgumentOutOfRangeException(nameof(MaxDate), SR.GetString("InvalidHighBoundArgument", "MaxDate", value, MaximumDateTime));

					this._maxDate = value;

					// a value now above the range moves down to it.
					if (this._value != null && this._value.Value > value)
						SetValue(value);

					this.Update();
				}
			}
		}

		private bool ShouldSerializeMaxDate()
		{
			return this._maxDate != MaximumDateTime;
		}

		private void ResetMaxDate()
		{
			this.MaxDate = MaximumDateTime;
		}

		/// <summary>
		/// Gets or sets the format of the date and time displayed in the control.
		/// </summary>
		[DefaultValue(DateTimePickerFormat.Long)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory(nameof(SR.CatAppearance))]
		public DateTimePickerFormat Format
		{
			get { return this._format; }
			set
			{
				if (this._format != value)
				{
					this._format = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the format string used when <see cref="Format"/> is <see cref="DateTimePickerFormat.Custom"/>.
		/// </summary>
		[DefaultValue(null)]
		[Localizable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory(nameof(SR.CatBehavior))]
		public string CustomFormat
		{
			get { return this._customFormat; }
			set
			{
				if (this._customFormat != value)
				{
					this._customFormat = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the control shows up/down buttons instead of the drop-down calendar.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatAppearance))]
		public bool ShowUpDown
		{
			get { return this._showUpDown; }
			set
			{
				if (this._showUpDown != value)
				{
					this._showUpDown = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the value displayed in the control, formatted with <see cref="Format"/>.
		/// </summary>
		/// <remarks>
		/// An empty text empties the control. A text that cannot be read as a date leaves the value
		/// unchanged and sets <see cref="Invalid"/>.
		/// </remarks>
		public override string Text
		{
			get
			{
				return this._value == null ? string.Empty : this._value.Value.ToString(GetServerFormat(), CultureInfo.CurrentCulture);
			}
			set
			{
				if (string.IsNullOrWhiteSpace(value))
				{
					SetValue(null);
					return;
				}

				DateTime date;
				if (DateTime.TryParseExact(value, GetServerFormat(), CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out date)
					|| DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out date))
				{
					SetValue(Constrain(date));
				}
				else
				{
					this.Invalid = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the control shows its content as invalid.
		/// </summary>
		[DefaultValue(false)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Invalid
		{
			get { return this._invalid; }
			set
			{
				if (this._invalid != value)
				{
					this._invalid = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the text is selected when the control gets the focus.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		public bool SelectOnEnter
		{
			get { return this._selectOnEnter; }
			set
			{
				if (this._selectOnEnter != value)
				{
					this._selectOnEnter = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets the collection of tools shown in the editor.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ToolsDescr))]
		[MergableProperty(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ComponentToolCollection Tools
		{
			get { return this._tools ?? (this._tools = new ComponentToolCollection(this)); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns the date, raised to <see cref="MinimumDateTime"/> when earlier.
		/// </summary>
		internal static DateTime GetMinDate(DateTime date)
		{
			return date < MinimumDateTime ? MinimumDateTime : date;
		}

		/// <summary>
		/// Returns the date, lowered to <see cref="MaximumDateTime"/> when later.
		/// </summary>
		internal static DateTime GetMaxDate(DateTime date)
		{
			return date > MaximumDateTime ? MaximumDateTime : date;
		}

		/// <summary>
		/// Stores the value, clears <see cref="Invalid"/> and raises <see cref="ValueChanged"/>
		/// when it changed.
		/// </summary>
		private void SetValue(DateTime? value)
		{
			this.Invalid = false;

			if (this._value != value)
			{
				this._value = value;
				this.Update("value");
				this.OnValueChanged(EventArgs.Empty);
				this.OnTextChanged(EventArgs.Empty);
			}
		}

		private DateTime Constrain(DateTime value)
		{
			if (value < this.MinDate)
				return this.MinDate;
			if (value > this.MaxDate)
				return this.MaxDate;
			return value;
		}

		/// <summary>
		/// Returns the .NET format string of the current <see cref="Format"/>.
		/// </summary>
		private string GetServerFormat()
		{
			switch (this.Format)
			{
				case DateTimePickerFormat.Long:
					return "D";
				case DateTimePickerFormat.Short:
					return "d";
				case DateTimePickerFormat.Time:
					return "T";
				case DateTimePickerFormat.Custom:
					return string.IsNullOrEmpty(this.CustomFormat) ? "G" : this.CustomFormat;
				default:
					return "G";
			}
		}

		protected override void Dispose(bool disposing)
		{
			ComponentManager.Unregister(this._tools);

			if (disposing)
			{
				this._tools?.Clear(true);
				this._tools = null;
			}

			base.Dispose(disposing);
		}

		public override string ToString()
		{
			return base.ToString() + ", Value: " + this.Text;
		}

		#endregion

		#region Web

		string IWisejControl.AppearanceKey => this.AppearanceKey ?? "datefield";

		/// <summary>
		/// Applies the value sent by the client: either a date in "value" (null empties the
		/// control) or a typed "text" parsed with the current format.
		/// </summary>
		protected override void OnWebUpdate(dynamic state)
		{
			if (this.CanUpdate)
			{
				if (state.text != null)
				{
					this.Text = TextUtils.ConvertToText(this, state.text, 0);
					state.Delete("text");
				}
				else if (state.Contains("value"))
				{
					// the client's value is recorded first: a clamped value differs from it and
					// is sent back.
					var value = state.value;
					this.UpdateState("value", (object)value);
					if (value == null)
						SetValue(null);
					else if (value is DateTime)
						SetValue(Constrain((DateTime)value));
				}
			}
			else
			{
				state.Delete("text");
			}

			base.OnWebUpdate((object)state);
		}

		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "toolClick":
					var tool = (ComponentTool)e.Parameters.Tool;
					if (tool != null)
						OnToolClick(new ToolClickEventArgs(tool));
					break;

				default:
					base.OnWebEvent(e);
					break;
			}
		}

		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			config.className = "wisej.web.DateTimePicker";
			config.value = this._value;
			config.text = this.Text;
			config.format = GetServerFormat();
			config.minValue = this.MinDate;
			config.maxValue = this.MaxDate;
			config.showUpDown = this.ShowUpDown;
			config.valid = !this.Invalid;
			config.selectOnEnter = this.SelectOnEnter;

			if (this._tools != null)
				config.tools = this._tools.Render();

			config.wiredEvents.Add("toolClick(Tool)");
		}

		#endregion
	}
}

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Wisej.Base;
using Wisej.Core;
using System.Globalization;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a Windows text box control.
	/// </summary>
	[SRDescription(nameof(SR.DescriptionTextBox))]
	[ApiCategory("Editors")]
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.Control), "TextBox.bmp")]
	[Designer("Wisej.Design.TextBoxDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	public class TextBox : TextBoxBase
	{
		#region Fields

		/// <summary>
		/// Bit flags in the shared textBoxState set. Each value must stay unique among the flags
		/// used in that set.
		/// </summary>
		private const uint TextBoxAcceptsReturnState = 4;
		private const uint TextBoxSpellCheckState = 64;
		private const uint TextBoxCheckedState = 524288;

		private string _filter;
		private CharacterCasing _characterCasing;
		private HorizontalAlignment _textAlign;
		private InputType _textBoxType = null;
		private ScrollBars _scrollBars = ScrollBars.Both;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public TextBox() { }

		/// <summary>
		/// Constructor.
		/// </summary>
		public TextBox(Action<object, EventArgs> onTextChanged)
			: this()
		{
			// A null handler is allowed and simply not attached.
			if (onTextChanged != null)
				this.TextChanged += new EventHandler(onTextChanged);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public TextBox(string label, Action<object, EventArgs> onTextChanged = null)
			: this(onTextChanged)
		{
			this.LabelText = label;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public TextBox(Point location, Size size, Action<object, EventArgs> onTextChanged = null)
			: this(onTextChanged)
		{
			this.Location = location;
			this.Size = size;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public TextBox(string label, Point location, Size size, Action<object, EventArgs> onTextChanged = null)
			: this(location, size, onTextChanged)
		{
			this.LabelText = label;
		}

		#endregion

		#region TextAlign

		/// <summary>
		/// Occurs when the value of the <see cref="TextAlign"/> property changes.
		/// </summary>
		[SRCategory(nameof(SR.CatPropertyChanged)), SRDescription(nameof(SR.RadioButtonOnTextAlignChangedDescr))] 
		public event EventHandler TextAlignChanged
		{
			add { AddHandler("TextAlignChanged", value); }
			remove { RemoveHandler("TextAlignChanged", value); }
		}

		/// <summary>
		///  Raises the <see cref="TextAlignChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		/// <remarks>
		///  <para>
		///   Raising an event invokes the event handler through a 
		///   delegate. The <see cref="OnTextAlignChanged(EventArgs)"/> 
		///   method also allows derived classes to handle the event without 
		///   attaching a delegate. This is the preferred technique for handling 
		///   the event in a derived class. 
		///  </para>
		///  <para>When overriding <see cref="OnTextAlignChanged(EventArgs)"/> in a 
		///   derived class, be    sure to call the base class's 
		///   <see cref="OnTextAlignChanged(EventArgs)"/> method 
		///   so that registered delegates receive the event.</para>
		/// </remarks>
		protected virtual void OnTextAlignChanged(EventArgs e)
		{
			((EventHandler)this.Events["TextAlignChanged"])?.Invoke(this, e);
		}

		#endregion

		#region WebContent

		/// <summary>
		/// Occurs when the value of the <see cref="Checked"/> property changes.
		/// </summary>
		[SRDescription(nameof(SR.TextBoxOnCheckedChangedDescr))]
		public event EventHandler CheckedChanged
		{
			add { AddHandler("CheckedChanged", value); }
			remove { RemoveHandler("CheckedChanged", value); }
		}


		/// <summary>
		///  Raises the <see cref="CheckedChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		/// <remarks>
		///  <para>
		///   Raising an event invokes the event handler through a 
		///   delegate. The <see cref="OnCheckedChanged(EventArgs)"/> 
		///   method also allows derived classes to handle the event without 
		///   attaching a delegate. This is the preferred technique for handling 
		///   the event in a derived class. 
		///  </para>
		///  <para>When overriding <see cref="OnCheckedChanged(EventArgs)"/> in a 
		///   derived class, be    sure to call the base class's 
		///   <see cref="OnCheckedChanged(EventArgs)"/> method 
		///   so that registered delegates receive the event.</para>
		/// </remarks>
		protected virtual void OnCheckedChanged(EventArgs e)
		{
			((EventHandler)this.Events["CheckedChanged"])?.Invoke(this, e);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool Checked
		{
			get
			{
				return this.textBoxState[TextBoxCheckedState];
			}

			set
			{
				// The event is raised before Update, so handlers see the new state before the
				// client is refreshed. Setting the same value raises nothing.
				if (this.Checked != value)
				{
					this.textBoxState[TextBoxCheckedState] = value;
					this.OnCheckedChanged(EventArgs.Empty);
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the browser shows an indication of any spelling mistakes in the text. Default is false.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[DefaultValue(false)]
		[SRDescription(nameof(SR.TextBoxSpellCheckDescr))]
		public bool SpellCheck
		{
			get { return this.textBoxState[TextBoxSpellCheckState]; }
			set
			{
				if (this.SpellCheck != value)
				{
					this.textBoxState[TextBoxSpellCheckState] = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a regular expression to use to filter the characters entered in the control.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[DefaultValue(null)]
		[SRDescription(nameof(SR.TextBoxFilterDescr))]
		public string Filter
		{
			get { return this._filter; }
			set
			{
				// An empty string is stored as null, so "" and null count as the same filter.
				if (value == "")
					value = null;

				if (this._filter != value)
				{
					if (!String.IsNullOrEmpty(value))
					{
						try
						{
							// The pattern is compiled only to check it. Syntax errors are rethrown
							// as ArgumentException with the same message, and the previous filter
							// is kept.
							new Regex(value);
						}
						catch (Exception ex)
						{
							throw new ArgumentException(ex.Message);
						}
					}
					this._filter = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether pressing ENTER creates a new line of text in the text area.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[DefaultValue(false)]
		[SRDescription(nameof(SR.TextBoxAcceptsReturnDescr))]
		public bool AcceptsReturn
		{
			get { return this.textBoxState[TextBoxAcceptsReturnState]; }
			set
			{
				if (this.AcceptsReturn != value)
				{
					this.textBoxState[TextBoxAcceptsReturnState] = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the <see cref="TextBox"/> control will automatically change the casing of the characters as they are typed.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[DefaultValue(CharacterCasing.Normal)]
		[SRDescription(nameof(SR.TextBoxCharacterCasingDescr))]
		public CharacterCasing CharacterCasing
		{
			get { return this._characterCasing; }
			set
			{
				if (this._characterCasing != value)
				{
					this._characterCasing = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// When the InputType is Password, gets or sets a value indicating whether the control should display a password character.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[DefaultValue('\0')]
		[Localizable(true)]
		[RefreshProperties(RefreshProperties.All)]
		[SRDescription(nameof(SR.TextBoxPasswordCharDescr))]
		public Char PasswordChar
		{
			// Any non-password input type, or no type at all, reports '\0'. A password type always
			// reports '*', whatever character was assigned.
			get
			{
				if (this._textBoxType == null
					|| this._textBoxType?.Type != TextBoxType.Password)
					return '\0';
				return '*';
			}
			set
			{
				if (this.PasswordChar != value)
				{
					// Assigning '\0' clears password mode. In the designer the type is dropped
					// entirely, so nothing is serialized. At run time the type falls back to Text.
					// Any other character switches to Password, and the character itself is not
					// stored.
					if (value == '\0')
					{
						if (this.DesignMode)
							this._textBoxType = null;
						else
							this.InputType.Type = TextBoxType.Text;
						this.Update();
						return;
					}
					this.InputType.Type = TextBoxType.Password;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether multiline controls display scroll bars when text extends beyond the visible area of the control.
		/// </summary>
		[SRCategory(nameof(SR.CatAppearance))]
		[DefaultValue(ScrollBars.Both)]
		[SRDescription(nameof(SR.TextBoxScrollBarsDescr))]
		public ScrollBars ScrollBars
		{
			get { return this._scrollBars; }
			set
			{
				if (this._scrollBars != value)
				{
					this._scrollBars = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the alignment of text in the text box control.
		/// </summary>
		[SRCategory(nameof(SR.CatAppearance))]
		[DefaultValue(HorizontalAlignment.Left)]
		[Localizable(true)]
		[SRDescription(nameof(SR.TextBoxTextAlignDescr))]
		public HorizontalAlignment TextAlign
		{
			get { return this._textAlign; }

			set
			{
				if (this._textAlign != value)
				{
					// Here Update runs before the event, which is the opposite order from Checked.
					this._textAlign = value;
					this.Update();
					OnTextAlignChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the current text in the text box.
		/// </summary>
		[Localizable(true)]
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public override string Text
		{
			get
			{
				// For checkbox and radio types, the text is the value only while checked and empty
				// otherwise, much like a form post.
				if (this._textBoxType != null)
				{
					if (this._textBoxType.Type == TextBoxType.Checkbox ||
						this._textBoxType.Type == TextBoxType.Radio)
					{
						return this.Checked ? base.Text : string.Empty;
					}
				}
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		/// <summary>
		/// Gets or sets the type of text entry mode and validation used by the browser when this <see cref="TextBox"/> loses the input focus.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TextBoxInputTypeDescr))]
		[RefreshProperties(RefreshProperties.All)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public InputType InputType
		{
			// Reading this property creates an InputType on first access, so HasInputType becomes
			// true from then on. Internal code that must not create one checks _textBoxType or
			// HasInputType instead.
			get
			{
				return this._textBoxType ?? (this._textBoxType = new InputType(this));
			}
			set
			{
				if (!object.Equals(this._textBoxType, value))
				{
					this._textBoxType = value;
					// A newly assigned type is attached to this control as its owner. Assigning
					// null removes the type.
					if (this._textBoxType != null)
						this._textBoxType.Owner = this;
					Update();
				}
			}
		}

		internal bool HasInputType
		{
			get { return this._textBoxType != null; }
		}

		/// <summary>
		/// The type is serialized only when it differs from the plain text type and mode.
		/// </summary>
		internal bool ShouldSerializeInputType()
		{
			return this._textBoxType != null &&
				(this._textBoxType.Type != TextBoxType.Text ||
				this._textBoxType.Mode != TextBoxMode.Text);
		}

		public void ResetInputType()
		{
			this._textBoxType = null;
			this.Update();
		}

		/// <summary>
		/// Applies the character casing to the value, truncates it at the first null
		/// character and converts it to the format expected by the input type.
		/// </summary>
		protected override string PreProcessValue(string value)
		{
			if (String.IsNullOrEmpty(value))
				return value;

			// always apply character casing.
			value = TextUtils.ApplyCharacterCasing(value, this.CharacterCasing);

			// remove null from the value.
			var nullIndex = value.IndexOf('\0');
			if (nullIndex != -1)
				value = value.Substring(0, nullIndex);

			// convert the value to the format expected by the client input[type].
			if (this.HasInputType)
			{
				switch (this.InputType.Type)
				{
					// Email values pass through with no conversion. Types not listed here fall
					// through unchanged as well.
					case TextBoxType.Email:
						break;
					case TextBoxType.Date:
						value = this.ConvertValueToDate(value);
						break;
					case TextBoxType.DatetimeLocal:
						value = this.ConvertValueToDateTimeLocal(value);
						break;
					case TextBoxType.Time:
						value = this.ConvertValueToTime(value);
						break;
					case TextBoxType.Week:
						value = this.ConvertValueToWeekOfYear(value);
						break;
					case TextBoxType.Month:
						value = this.ConvertValueToMonth(value);
						break;
				}
			}

			return value;
		}

		private string ConvertValueToDate(string value)
		{
			if (!DateTime.TryParse(value, out var dt))
				return value;

			return dt.ToString("yyyy-MM-dd");
		}

		/// <summary>
		/// The parsed value is shifted to the client's time and then formatted with the invariant
		/// culture as "yyyy-MM-ddTHH:mm". If the text does not parse, it is returned as typed.
		/// </summary>
		private string ConvertValueToDateTimeLocal(string value)
		{
			if (!DateTime.TryParse(value, out var dt))
				return value;

			return dt.ToClientTime().ToString("yyyy-MM-dd\\THH:mm", System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A full date/time is tried first and shifted to client time. Only if that fails is the
		/// text read as a time span.
		/// </summary>
		private string ConvertValueToTime(string value)
		{
			if (!DateTime.TryParse(value, out var dt))
			{
				if (!TimeSpan.TryParse(value, out var ts))
					return value;

				return ts.ToString(@"hh\:mm", System.Globalization.CultureInfo.InvariantCulture);
			}

			// convert the time to the client's time before formatting it.
			return dt.ToClientTime().ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
		}

		private string ConvertValueToMonth(string value)
		{
			if (!DateTime.TryParse(value, out var dt))
				return value;

			return dt.ToString("yyyy-MM");
		}

		/// <summary>
		/// Formats a parsed date as "year-Wweek" for the browser's week input. Weeks are counted
		/// as ISO weeks that start on Monday. Text that doesn't parse is returned as is.
		/// </summary>
		private string ConvertValueToWeekOfYear(string value)
		{
			if (DateTime.TryParse(value, out var dt))
			{
				var dow = dt.DayOfWeek;
				if (dow >= DayOfWeek.Monday && dow <= DayOfWeek.Wednesday)
					dt = dt.AddDays(3);

				int week = System.Globalization.CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(
					dt, System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);


				// adjust the year for weeks at the end of December in the next year.
				var year = week >= 52 && dt.Month == 1 ? dt.Year - 1 : dt.Year;

				// format according with HTML week input: yyyy-Www
				return $"{year}-W{week:D2}";
			}

			return value;
		}

		/// <summary>
		/// Parses the week notation used by the browser's week input, "yyyy-Www", and returns a
		/// DateTime string in the server's culture. "2014-W53" becomes "2014.53", which splits into
		/// year 2014 and week 53. Any parse or date failure is caught, and the input comes back
		/// unchanged.
		/// </summary>
		internal string ConvertWeekToDateTime(string value)
		{
			try
			{
				// parse weird week formatting: 2014-W53
				var p = value.Replace("-W", ".").Split('.');
				int year = int.Parse(p[0]);
				int week = int.Parse(p[1]);

				// find the first week...
				DateTime d1 = new DateTime(year, 1, 1);

				// ...compute the offset to the monday of that week
				var offset = 1 - (int)d1.DayOfWeek;

				// ...and move to that monday.
				var d2 = d1.AddDays(offset);

				// ...add some days if the first week is > 1.
				int d2Week = System.Globalization.CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(
					d2, System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
				int add = week;

				// pretend the first week is 0 to get back the requested day.
				if (d2Week == 1)
					add--;

				// and now go forward the number of weeks that correspond to the number of
				// weeks entered in the mask.
				var d3 = d2.AddDays(add * 7);

				// move back two days.
				var d4 = d3.AddDays(-2);

				return d4.ToString();
			}
			catch
			{
				return value;
			}
		}

		/// <summary>
		/// Handles the web events coming from the client.
		/// </summary>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "changeChecked":
					this.ProcessCheckedWebEvent(e);
					break;

				default:
					base.OnWebEvent(e);
					break;
			}
		}

		private void ProcessCheckedWebEvent(WisejEventArgs e)
		{
			// set the value
			this.Checked = e.Parameters.Checked ?? false;
		}

		/// <summary>
		/// Gets called when the control must send its state to the client
		/// in order to create or update the corresponding widget in the browser.
		/// </summary>
		/// <param name="config">Dynamic configuration object.</param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			// A multiline control renders as a text area, so the filter, input type and checked
			// state are never sent for it. Scroll bars, word wrap, tabs and returns are sent only
			// in this case.
			if (this.Multiline)
			{
				config.className = "wisej.web.TextArea";
				config.wrap = this.WordWrap;
				config.acceptsTab = this.AcceptsTab;
				config.acceptsReturn = this.AcceptsReturn;
				config.scrollBars = (int)this.ScrollBars;
			}
			else
			{
				config.className = "wisej.web.TextBox";
				config.filter = this.Filter;
				// Value changes from the client are wired only when an input type exists. Checkbox
				// and radio types also wire checked changes and send the current checked state.
				if (this._textBoxType != null)
				{
					config.inputType = this._textBoxType;
					switch (this._textBoxType.Type)
					{
						case TextBoxType.Checkbox:
						case TextBoxType.Radio:
							config.@checked = this.Checked;
							config.wiredEvents.Add("changeChecked(Checked)");
							break;
					}
					config.wiredEvents.Add("changeValue(Value)");
				}
			}
			// Alignment, spell check and casing are sent for both single-line and multiline
			// rendering.
			config.textAlign = this.TextAlign;
			config.spellCheck = this.SpellCheck;
			config.characterCasing = this.CharacterCasing;
		}

		#endregion

	}
}

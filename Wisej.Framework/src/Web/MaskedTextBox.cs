using Wisej.Base;
using System;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;


namespace Wisej.Web
{
	/// <summary>
	/// Text edit box control that prevents the user from entering invalid input.
	/// </summary>
	[DefaultEvent("MaskInputRejected"),
	DefaultProperty("Mask"),
	DefaultBindingProperty("Text"),
	Wisej.Base.SRDescription("DescriptionMaskedTextBox"),
#if !DESIGN
		Designer("Wisej.Design.MaskedTextBoxDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171"),
#endif
	ApiCategory("Editors")]
	[ToolboxItem(true)]
	[ToolboxBitmapAttribute(typeof(System.Windows.Forms.Control), "MaskedTextBox.bmp")]
	public class MaskedTextBox : TextBoxBase
	{
		#region Constructors

		public MaskedTextBox() : base()
		{
			this.MaskedTextProvider = new MaskedTextProvider("<>");
		}

		public MaskedTextBox(Action<object, EventArgs> onTextChanged) : this()
		{
			if (onTextChanged != null)
				this.TextChanged += onTextChanged.Invoke;
		}

		public MaskedTextBox(string mask, Action<object, EventArgs> onTextChanged = null) : this(onTextChanged)
		{
			this.Mask = mask;
		}

		public MaskedTextBox(string label, string mask, Action<object, EventArgs> onTextChanged = null) : this(mask, onTextChanged)
		{
			this.LabelText = label;
		}

		public MaskedTextBox(Point location, Size size, Action<object, EventArgs> onTextChanged = null) : this(onTextChanged)
		{
			this.Location = location;
			this.Size = size;
		}

		public MaskedTextBox(string label, string mask, Point location, Size size, Action<object, EventArgs> onTextChanged = null) : this(location, size, onTextChanged)
		{
			this.Mask = mask;
			this.LabelText = label;
		}

		#endregion

		#region Events

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new event EventHandler AcceptsTabChanged
		{
			add { }
			remove { }
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new event EventHandler MultilineChanged
		{
			add { }
			remove { }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="P:MaskedTextBox.TextAlign"/> property changes.
		/// </summary>
		[SRCategory("CatPropertyChanged"), SRDescription("MaskedTextBoxTextAlignChangedDescr")]
		public event EventHandler TextAlignChanged
		{
			add { this.AddHandler(nameof(TextAlignChanged), value); }
			remove { this.RemoveHandler(nameof(TextAlignChanged), value); }
		}

		/// <summary>
		/// Occurs when the value of the <see cref='M:MaskedTextBox.Mask'/> property changes.
		/// </summary>
		[SRCategory("CatPropertyChanged"), SRDescription("MaskedTextBoxMaskChangedDescr")]
		public event EventHandler MaskChanged
		{
			add { this.AddHandler(nameof(MaskChanged), value); }
			remove { this.RemoveHandler(nameof(MaskChanged), value); }
		}

		/// <summary>
		/// Occurs when the value of the <see cref='M:MaskedTextBox.Culture'/> property changes.
		/// </summary>
		[SRCategory("CatPropertyChanged"), SRDescription("MaskedTextBoxCultureChangedDescr")]
		public event EventHandler CultureChanged
		{
			add { this.Events.AddHandler(nameof(CultureChanged), value); }
			remove { this.Events.RemoveHandler(nameof(CultureChanged), value); }
		}

		/// <exclude/>
		protected virtual void OnTextAlignChanged(EventArgs e)
		{
			(this.Events[nameof(TextAlignChanged)] as EventHandler)?.Invoke(this, e);
		}
		/// <exclude/>
		protected virtual void OnMaskChanged(EventArgs e)
		{
			(this.Events[nameof(MaskChanged)] as EventHandler)?.Invoke(this, e);

		}
		/// <exclude/>
		protected virtual void OnCultureChanged(EventArgs e)
		{
			(this.Events[nameof(CultureChanged)] as EventHandler)?.Invoke(this, e);
		}
		/// <summary>
		/// Occurs after the <see cref='M:ValidateText'/> method is called and the mask has either been completed
		/// or mutually accepted to be incomplete.
		/// </summary>
		[SRCategory("CatFocus"), SRDescription("MaskedTextBoxTypeValidationCompletedDescr")]
		public event TypeValidationEventHandler TypeValidationCompleted
		{
			add { this.AddHandler(nameof(TypeValidationCompleted), value); }
			remove { this.RemoveHandler(nameof(TypeValidationCompleted), value); }
		}

		/// <exclude/>
		protected virtual void OnTypeValidationCompleted(TypeValidationEventArgs e)
		{
			((TypeValidationEventHandler)Events[nameof(TypeValidationCompleted)])?.Invoke(this, e);
		}

		/// <exclude/>
		protected override void OnValidating(CancelEventArgs e)
		{
			this.PerformTypeValidation(e);
			base.OnValidating(e);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets if multi-line is supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool WordWrap
		{
			get { return false; }
			set { }
		}

		/// <summary>
		/// Gets if multi-line is supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Multiline
		{
			get { return false; }
			set { }
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new string[] Lines
		{
			get { return base.Lines; }
			set { }
		}
		
		/// <inheritDoc/>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new bool AcceptsTab
		{
			get { return false; }
			set { }
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AutoComplete AutoComplete
		{
			get { return AutoComplete.Off; }
			set { }
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string[] AutoCompleteList
		{
			get { return null; }
			set { }
		}

		HorizontalAlignment _textAlign = HorizontalAlignment.Left;
		CultureInfo _cultureInfo;
		Type _validatingType;
		CharacterCasing _characterCasing;
		InputType _textBoxType;
		string _filter;

		/// <summary>
		/// Gets or sets the text alignment.
		/// </summary>
		[Localizable(true)]
		[DefaultValue(HorizontalAlignment.Left)]
		[SRCategory("CatAppearance")]
		[SRDescription("TextBoxTextAlignDescr")]
		public HorizontalAlignment TextAlign
		{
			get { return _textAlign; }
			set
			{
				if (_textAlign != value)
				{
					_textAlign = value;
					this.Update();
					this.OnTextAlignChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the text currently rendered in the control.
		/// </summary>
		[
		Localizable(true),
		EditorAttribute("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")
		]
		public override string Text
		{
			get { return base.Text; }
			set { base.Text = value; }
		}

        /// <summary>
        /// Gets the length of the text that has been entered in the <see cref="T:MaskedTextBox"/> control.
        /// </summary>	
        /// <remarks>
        /// This function returns a count of all characters, whether or not they are displayed. 
        /// The <see cref="P:MaskedTextBox.TextLength"/> property represents the actual length of 
        /// the string in the <see cref="P:MaskedTextBox.Text"/> property.
        /// </remarks>
        /// <returns>The length, in characters, of the text that has been 
        /// entered in the control.</returns>
        [Browsable(false)]
		public override int TextLength
		{
			get
			{
				if (!String.IsNullOrEmpty(this.Mask))
				{
					// determine if should display prompt chars for unfilled positions
					bool includePromptChar = (!this.HidePromptOnLeave || this.Focused);

					// set the provider with the current value
					this.MaskedTextProvider.Set(base.Text);

					// Include only the text which falls within the user's possible input area.
					return this.MaskedTextProvider.ToString(includePromptChar, true).Length;
				}
				else
				{
					return base.TextLength;
				}
			}
		}

		/// <summary>
		/// Gets or sets the culture used for the formatting and parsing of the control's prompt characters and text.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("MaskedTextBoxCultureDescr")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public CultureInfo Culture
		{
			get { return _cultureInfo ?? CultureInfo.CurrentCulture; }
			set
			{
				if (this.Culture != value)
				{
					_cultureInfo = value;
					if (!this.MaskedTextProvider.Culture.Equals(this.Culture))
					{
						this.CreateMaskedTextProvider();
					}
					this.Update();
					this.OnCultureChanged(EventArgs.Empty);
				}
			}
		}
		private bool ShouldSerializeCulture()
		{
			return !CultureInfo.CurrentCulture.Equals(this.Culture);
		}
		private void ResetCulture()
		{
			this.Culture = null;
		}

		/// <summary>
		/// Gets or sets a format type associated with the value of the masked text box
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("MaskedTextBoxTextMaskFormat")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(MaskFormat.IncludeLiterals)]
		public MaskFormat TextMaskFormat
		{
			get
			{
				if (this.MaskedTextProvider.IncludePrompt)
				{
					if (!this.MaskedTextProvider.IncludeLiterals)
					{
						return MaskFormat.IncludePrompt;
					}
					return MaskFormat.IncludePromptAndLiterals;
				}
				else
				{
					if (!this.MaskedTextProvider.IncludeLiterals)
					{
						return MaskFormat.ExcludePromptAndLiterals;
					}
					return MaskFormat.IncludeLiterals;
				}
			}
			set
			{
				if (this.TextMaskFormat != value)
				{
					string text = this.Text;
					switch (value)
					{
						case MaskFormat.IncludePrompt:
							this.MaskedTextProvider.IncludePrompt = true;
							this.MaskedTextProvider.IncludeLiterals = false;
							break;
						case MaskFormat.IncludeLiterals:
							this.MaskedTextProvider.IncludePrompt = false;
							this.MaskedTextProvider.IncludeLiterals = true;
							break;
						case MaskFormat.IncludePromptAndLiterals:
							this.MaskedTextProvider.IncludePrompt = true;
							this.MaskedTextProvider.IncludeLiterals = true;
							break;
						default:
							this.MaskedTextProvider.IncludePrompt = false;
							this.MaskedTextProvider.IncludeLiterals = false;
							break;
					}

					// mask with the new format
					base.Text = this.MaskText(text);
				}
			}
		}

		/// <summary>
		/// Gets or sets the Type this instance parses the text into.
		/// </summary>
		[DefaultValue(null)]
		[Browsable(false)]
		public Type ValidatingType
		{
			get { return _validatingType; }
			set { _validatingType = value; }
		}


		/// <summary>
		/// Gets or sets the mask to use when parsing and displaying text.
		/// </summary>
		/// <remarks>
		/// The default is <see cref="F:String.Empty"/>. Masks are only applied for data
		/// entry when the <see cref='P:MaskedTextBox.Mask'/> has a value.
		/// </remarks>
		[
		Localizable(true),
		MergableProperty(false),
		DefaultValue(""),
		SRCategory("CatBehavior"),
		SRDescription("MaskedTextBoxMaskDescr"),
		RefreshProperties(RefreshProperties.Repaint),
		EditorAttribute("Wisej.Design.MaskPropertyEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171",
			"System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public string Mask
		{
			get { return _mask; }

			set
			{
				if (value == null) value = string.Empty;

				if (_mask != value)
				{
					// unmask the current text.
					string text = this.UnmaskText(base.Text);

					// assign new mask.
					_mask = value;

					// create a new MaskedTextProvider for the new mask.
					this.CreateMaskedTextProvider();

					// mask the text using the new mask.
					base.Text = this.MaskText(text);

					// update the text box.
					this.Update();

					// notify the designer.
					this.OnMaskChanged(EventArgs.Empty);
				}
			}
		}

		private void CreateMaskedTextProvider()
		{
			var mask = this.Mask;
			var culture = this.Culture;
			var promptChar = this.PromptChar;
			var includePrompt = this.MaskedTextProvider.IncludePrompt;
			var includeLiterals = this.MaskedTextProvider.IncludeLiterals;

			this.MaskedTextProvider = String.IsNullOrEmpty(mask) ? new MaskedTextProvider("<>") : new MaskedTextProvider(mask, culture);
			this.MaskedTextProvider.PromptChar = promptChar;
			this.MaskedTextProvider.IncludePrompt = includePrompt;
			this.MaskedTextProvider.IncludeLiterals = includeLiterals;
		}

		/// <summary>
		/// Gets or sets the character which is displayed at the test edit's locations that haven't been filled in.
		/// </summary>
		[
		DefaultValue('_'),
		Localizable(true),
		SRCategory("CatAppearance"),
		SRDescription("MaskedTextBoxPromptCharDescr"),
		RefreshProperties(RefreshProperties.Repaint)
		]
		public char PromptChar
		{
			get { return _promptChar; }

			set
			{
				if (value == this.PasswordChar)
				{
					throw new InvalidOperationException(SR.GetString("MaskedTextProviderPasswordAndPromptCharError"));
				}

				// Is the character allowed by the MaskedTextProvider -- note: this also ensures value != (char)0
				if (!MaskedTextProvider.IsValidInputChar(value))
				{
					throw new ArgumentException(SR.GetString("MaskedTextProviderInvalidCharError"));
				}

				if (_promptChar != value)
				{
					_promptChar = value;
					this.MaskedTextProvider.PromptChar = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the character to be displayed in place of the actual characters that
		/// are entered in a single-line <see cref="T:TextBox"/> control.
		/// </summary>
		/// <remarks>
		/// <para>Use the <see cref="P:TextBox.PasswordChar"/> property to create a password box.</para>
		/// </remarks>
		[SRCategory("CatBehavior"), DefaultValue((char)0), Localizable(true)]
		[SRDescription("TextBoxPasswordCharDescr")]
		[RefreshProperties(RefreshProperties.All)]
		public char PasswordChar
		{
			get
			{
				if (_textBoxType == null || _textBoxType.Type != TextBoxType.Password)
					return (char)0;

				return '*';
			}

			set
			{
				if (this.PasswordChar != value)
				{
					if (value == 0)
					{
						if (this.DesignMode)
						{
							_textBoxType = null;
						}
						else
						{
							this.InputType.Type = TextBoxType.Text;
						}
						this.Update();
					}
					else
					{
						this.InputType.Type = TextBoxType.Password;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating that the control should do spell checking.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("TextBoxSpellCheckDescr")]
		[DefaultValue(false)]
		public bool SpellCheck
		{
			get { return this.textBoxState[64u]; }
			set
			{
				if (this.SpellCheck != value)
				{
					textBoxState[64u] = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a flag indicating if the prompt character display should be hidden when the control loses focus.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("MaskedTextBoxHidePromptOnLeaveDescr")]
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool HidePromptOnLeave
		{
			get { return this.textBoxState[256u]; }
			set
			{
				if (this.HidePromptOnLeave != value)
				{
					textBoxState[256u] = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a flag indicating if the control rejects invalid input on first failure.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("MaskedTextBoxRejectInputOnFirstFailureDescr")]
		[DefaultValue(false)]
		public bool RejectInputOnFirstFailure
		{
			get { return this.textBoxState[131072u]; }
			set
			{
				textBoxState[131072u] = value;
			}
		}

		/// <summary>
		/// Indicates whether the contents of the edit control will be displayed as all uppercase, all lowercase, or as typed.
		/// </summary>
		/// <value>One of the <see cref="T:CharacterCasing"/> enumeration values. The default is <see cref="F:Wisej.Web.CharacterCasing.Normal"/>.</value>
		[DefaultValue(CharacterCasing.Normal)]
		[SRCategory("CatBehavior")]
		[SRDescription("TextBoxCharacterCasingDescr")]
		public CharacterCasing CharacterCasing
		{
			get { return _characterCasing; }
			set
			{
				if (_characterCasing != value)
				{
					_characterCasing = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the type of text contained in the TextBox.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory("CatBehavior")]
		[SRDescription("TextBoxInputTypeDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public InputType InputType
		{
			get { return _textBoxType ?? (_textBoxType = new InputType(this)); }

			set
			{
				if (!object.Equals(_textBoxType, value))
				{
					_textBoxType = value;
					if (_textBoxType != null)
					{
						_textBoxType.Owner = this;
					}
					this.Update();
				}
			}
		}
		private bool ShouldSerializeInputType()
		{
			return _textBoxType != null && _textBoxType.Type != TextBoxType.Text;
		}
		private void ResetInputType()
		{
			_textBoxType = null;
			this.Update();
		}

		/// <summary>
		/// Gets or sets the regular expression to filter the user input.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory("CatBehavior")]
		[SRDescription("TextBoxFilterDescr")]
		public string Filter
		{
			get { return _filter; }
			set
			{
				if (value == "")
					value = null;

				if (_filter != value)
				{
					if (!String.IsNullOrEmpty(value))
					{
						try
						{
							// throws an exception if the
							// regex is not valid.
							new Regex(value);
						}
						catch (Exception ex)
						{
							throw new ArgumentException(ex.Message);
						}
					}

					_filter = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets the instance of the MaskedTextProvider which underlies this control.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MaskedTextProvider MaskedTextProvider { get; private set; }

		#endregion

		#region Methods

		/// <summary>
		/// Processes and adjusts the input text.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override string PreProcessValue(string value)
		{
			// iMask
			value = MaskText(value);

			// iCase
			value = TextUtils.ApplyCharacterCasing(value, this.CharacterCasing);

			return value;
		}

		#endregion

		#region TypeValidation

		/// <summary>
		/// Validates the text in the editbox and returns the parsed value.
		/// </summary>
		public object ValidateText()
		{
			// perform the validation.
			var result = this.PerformTypeValidation(null);

			return result;
		}

		/// <summary>
		/// Applies all the masking and filtering logics to the text.
		/// Subclasses can override this to add additional logic.
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		protected virtual string MaskText(string text)
		{
			// just return the value if no mask is specified.
			if (String.IsNullOrEmpty(_mask))
				return text;

			// create a new mask and apply 
			var provider = this.MaskedTextProvider;

			if (this.RejectInputOnFirstFailure)
			{
				provider.Set(text);
			}
			else
			{
				var pos = 0;

				provider.Clear();
				for (var t = 0; t < text.Length; t++)
				{
					var c = text[t];

					if (provider.InsertAt(c, pos, out pos, out MaskedTextResultHint hint))
						pos++;
				}
			}

			return provider.ToString();
		}

		/// <summary>
		/// Removes the mask from the text.
		/// Subclasses can override this to add additional logic.
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		protected virtual string UnmaskText(string text)
		{
			// just return the value if no mask is specified.
			if (String.IsNullOrEmpty(_mask))
				return text;

			// create a new mask and apply 
			var provider = this.MaskedTextProvider;
			provider.Set(text);
			return provider.ToString(false, false);
		}

		/// <summary>
		/// Performs TypeValidation for the current text using the ValidatingType and Format provider properties
		/// </summary>
		private object PerformTypeValidation(CancelEventArgs e)
		{
			object typedValue = null;
			var context = this.ValidatingType;

			// perform the type validation.
			if (context != null)
			{
				var noMask = String.IsNullOrEmpty(_mask);
				string message = null;

				// typed value is only calculated if the value has no mask,
				// or if the mask has been completed by the user.
				if (noMask || this.MaskedTextProvider.MaskCompleted)
				{
					var text = noMask ? base.Text : this.MaskedTextProvider.ToString(false, this.MaskedTextProvider.IncludeLiterals);

					try
					{
						// convert the text to its typed equivalent.
						typedValue = Formatter.ParseObject(text, context, typeof(string), null, null, this.Culture, null, Formatter.GetDefaultDataSourceNullValue(context));
					}
					catch (Exception ex)
					{
						if (Application.IsCriticalException(ex))
							throw;

						ex = ex.GetBaseException();

						// return the exception text
						message = ex.GetType().ToString() + ": " + ex.Message;
					}
				}
				else // incomplete mask
				{
					message = SR.GetString("MaskedTextBoxIncompleteMsg");
				}

				// if will use a default message if none was specified.
				var success = false;
				if (message == null)
				{
					success = true;
					message = SR.GetString("MaskedTextBoxTypeValidationSucceeded");
				}

				var tvea = new TypeValidationEventArgs(context, success, typedValue, message);

				// raise the event
				OnTypeValidationCompleted(tvea);

				// stop the validation chain if requested.
				if (e != null)
					e.Cancel = tvea.Cancel;
			}

			return typedValue;
		}

		#endregion


		private string _mask = string.Empty;
		private char _promptChar = '_';

		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			config.className = "wisej.web.MaskedTextBox";

			config.Delete("value"); // text is the masked text.
			config.mask = this.Mask;
			config.value = this.Text;
			config.filter = this.Filter;
			config.prompt = this.PromptChar;
			config.textAlign = this.TextAlign;
			config.spellCheck = this.SpellCheck;
			config.hidePrompt = this.HidePromptOnLeave;
			config.characterCasing = this.CharacterCasing;

			// send the date/time localization data.
			if (this.Culture != CultureInfo.CurrentCulture)
			{
				var dateTimeInfo = this.Culture.DateTimeFormat;
				var numberInfo = this.Culture.NumberFormat;

				config.localization = new
				{
					dateSep = dateTimeInfo.DateSeparator,
					timeSep = dateTimeInfo.TimeSeparator,
					currencySymbol = numberInfo.CurrencySymbol,
					groupSep = numberInfo.NumberGroupSeparator,
					decimalSep = numberInfo.NumberDecimalSeparator
				};
			}
			else
			{
				// if it's set to the current culture then use the Localization.js defaults.
				config.localization = null;
			}

			if (_textBoxType != null)
			{
				config.inputType = this._textBoxType;
			}

		}
	}
}

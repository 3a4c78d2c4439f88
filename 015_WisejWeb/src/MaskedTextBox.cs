using System.ComponentModel;
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using Wisej.Base;
using SR = Wisej.Base.SR;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a Windows masked text box control.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.MaskedTextBox))]
	[DefaultBindingProperty("Text")]
	[DefaultEvent("MaskInputRejected")]
	[DefaultProperty("Mask")]
	[SRDescription(nameof(SR.DescriptionMaskedTextBox))]
	[Designer("Wisej.Web.Design.MaskedTextBoxDesigner, Wisej.Web.Design")]
	public class MaskedTextBox : TextBoxBase
	{
		/// <summary>
		/// Property storage.
		/// </summary>
		private MaskFormat _maskFormat = MaskFormat.IncludeLiterals;
		private string _mask = string.Empty;
		private char _promptChar = '_';
		private HorizontalAlignment _textAlign;
		private string _maskedText;
		private CultureInfo _cultureInfo = null;
		private System.Type _validatingType;
		private CharacterCasing _characterCasing = CharacterCasing.Normal;
		private InputType _textBoxType = null;

		/// <summary>
		/// Not supported for a TextBox.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new event EventHandler AcceptsTabChanged { add { } /* no-op */ remove { } /* no-op */ }


		/// <summary>
		/// Not supported for a TextBox.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public event EventHandler MultilineChanged { add { } /* no-op */ remove { } /* no-op */ }

		/// <summary>
		/// Occurs when the value of the <see cref="TextAlign"/> property changes.
		/// </summary>
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.RadioButtonOnTextAlignChangedDescr))]
		public event EventHandler TextAlignChanged
		{
			add { base.AddHandler("TextAlignChanged", value); }
			remove { base.RemoveHandler("TextAlignChanged", value); }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="Mask"/> property changes.
		/// </summary>
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.MaskedTextBoxMaskChangedDescr))]
		public event EventHandler MaskChanged
		{
			add { base.AddHandler("MaskChanged", value); }
			remove { base.RemoveHandler("MaskChanged", value); }
		}

		/// <summary>
		/// Called when the value of the <see cref="TextAlign"/> property changes.
		/// </summary>
		/// <param name="e">Additional event data.</param>
		protected virtual void OnTextAlignChanged(EventArgs e)
		{
			var eh = Events["TextAlignChanged"] as EventHandler;
			eh?.Invoke(this, e);
		}

		/// <summary>
		/// Called when the value of the <see cref="Mask"/> property changes.
		/// </summary>
		/// <param name="e">Additional event data.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnMaskChanged(EventArgs e)
		{
			var eh = Events["MaskChanged"] as EventHandler;
			eh?.Invoke(this, e);
		}

		/// <summary>
		/// Not supported in this control. 
		/// </summary>
		/// <remarks>
		/// The new event codepath for setting WordWrap happens to be invoked by the 
		/// designerserializer. We've thus hidden it from the designer so as to avoid 
		/// every newly created MaskedTextBox serializing this property.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new bool WordWrap
		{
			get
			{
				return false;
			}
			set { /* no-op */  }
		}

		/// <summary>
		/// Not supported in this control. 
		/// </summary>
		/// <remarks>
		/// The new event codepath for setting Multiline is invoked by the 
		/// designerserializer. We've thus hidden it from the designer so as to avoid 
		/// every newly created MaskedTextBox serializing this property.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Multiline { get { return false; } set { /* no-op */ } }

		/// <summary>
		/// Gets or sets an array of type String that contains the text in the text box.
		/// </summary>
		/// <remarks>
		/// Hiding Lines since AcceptsReturn is not present on this class.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new string[] Lines { get { return base.Lines; } set { /* no-op */ } }

		/// <summary>
		/// Not supported in this control. 
		/// </summary>
		/// <remarks>
		/// The new event codepath for setting AcceptTab is invoked by the 
		/// designerserializer. We've thus hidden it from the designer so as to avoid 
		/// every newly created MaskedTextBox serializing this property.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new bool AcceptsTab { get { return false; } set { /* no-op */  } }

		/// <summary>
		/// Gets or sets the alignment of text in the text box control.
		/// </summary>
		[DefaultValue(HorizontalAlignment.Left)]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.TextBoxTextAlignDescr))]
		public HorizontalAlignment TextAlign
		{
			get { return _textAlign; }
			set
			{
				if (_textAlign != value)
				{
					_textAlign = value;
					Update();
					OnTextAlignChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the currently saved text in the control. If there is a mask 
		/// assigned for this control, then the text will appear in the masked format, 
		/// if TextMaskFormat does not specify otherwise. If there is no mask assigned, 
		/// this property behaves exactly like the base TextBox.Text property.
		/// </summary>
		[Localizable(true)]
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
		public override string Text
		{
			get
			{
				// With a mask and any format other than ExcludePromptAndLiterals, the getter
				// returns a cached re-masked copy of base.Text, which holds the unmasked value.
				// Every setter that changes the mask, the format or the text clears _maskedText so
				// the cache is rebuilt on the next read.
				if (!string.IsNullOrEmpty(_mask) && _maskFormat != MaskFormat.ExcludePromptAndLiterals)
				{
					// reformat the text using our own prompt and literal settings
					if ((_maskedText == null))
						_maskedText = MaskText(base.Text);
					return _maskedText;
				}
				else
				{
					return base.Text;
				}
			}
			set
			{
				// The cache is cleared before storing, so a read made after the set never returns
				// the masked form of the previous value.
				_maskedText = null;
				// base.Text always receives unmasked, cased text from PreProcessValue, which keeps
				// the stored value independent of the prompt and literal settings.
				base.Text = PreProcessValue(value);
			}
		}

		/// <summary>
		/// Gets the length of the text in the control.
		/// </summary>
		[Browsable(false)]
		public override int TextLength
		{
			get
			{
				if (!string.IsNullOrEmpty(Mask))
				{
					// A fresh provider is built on each call, so this property allocates every
					// time it is read and does not use the Culture property.
					MaskedTextProvider mp = new MaskedTextProvider(Mask);
					// Prompts are counted whenever they stay visible, that is while focused or
					// when HidePromptOnLeave is off. Literals are always counted.
					bool raw = (!this.HidePromptOnLeave || this.Focused);
					mp.Set(base.Text);
					return mp.ToString(raw, true).Length;
				}
				else
				{
					return base.TextLength;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the culture to be used by the masked text box.
		/// </summary>
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.MaskedTextBoxCultureDescr))]
		public CultureInfo Culture
		{
			get { return _cultureInfo ?? CultureInfo.CurrentCulture; }
			set
			{
				if (value == null)
					throw new ArgumentNullException();
				// Comparing through the getter means assigning the current culture while none is
				// stored is a no-op and keeps _cultureInfo null.
				if (Culture == value)
					return;
				_cultureInfo = value;
				_maskedText = null;
				Update();
			}
		}

		private bool ShouldSerializeCulture()
		{
			// The culture is serialized only when it differs from the current culture, which
			// matches what ResetCulture restores.
			return !CultureInfo.CurrentCulture.Equals(Culture);
		}

		private void ResetCulture()
		{
			// default culture in MaskedTextProvider is Culture.CurrentCulture - 
			// no need to replicate this logic in code
			Culture = CultureInfo.CurrentCulture;
		}

		/// <summary>
		/// Gets or sets which characters are to be included in the Text value.
		/// </summary>
		[DefaultValue(MaskFormat.IncludeLiterals)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.MaskedTextBoxTextMaskFormat))]
		public MaskFormat TextMaskFormat
		{
			get { return _maskFormat; }
			set
			{
				if (_maskFormat == value)
					return;
				_maskFormat = value;
				_maskedText = null;
				// don't raise this event unless it changes the formatting of an already
				// masked string.  otherwise each property setter just triggers the designer
				// and slows things down immensely.
				if (string.IsNullOrEmpty(_mask))
					return;
				OnTextChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the type to use for validating the input.
		/// </summary>
		[Browsable(false)]
		[DefaultValue((string)null)]
		public System.Type ValidatingType
		{
			get { return _validatingType; }
			set { _validatingType = value; }
		}

		/// <summary>
		/// Gets or sets the input mask pattern used for controlling the input to the text box control.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[MergableProperty(false)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.MaskedTextBoxMaskDescr))]
		[Editor("Wisej.Web.Design.MaskPropertyEditor, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public string Mask
		{
			get { return _mask; }
			set
			{
				if (value == null)
					value = string.Empty;
				// Null was already turned into an empty string, so clearing an empty mask raises
				// no MaskChanged event.
				if (_mask == value)
					return;
				_mask = value;
				_maskedText = null;
				Update();
				OnMaskChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the character used to represent the absence of user input through 
		/// a masked text box.
		/// </summary>
		[Localizable(true)]
		[DefaultValue('_')]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.MaskedTextBoxPromptCharDescr))]
		public char PromptChar
		{
			get { return _promptChar; }
			set
			{
				// The prompt is validated before the equality check, so an invalid character
				// throws even when it equals nothing stored.
				if (!MaskedTextProvider.IsValidInputChar(value))
					throw new ArgumentException(SR.GetString(nameof(SR.MaskedTextBoxInvalidCharError)));
				if (_promptChar == value)
					return;
				_promptChar = value;
				_maskedText = null;
				Update();
			}
		}

		/// <summary>
		/// Determines whether the characters typed by the user are shown in clear 
		/// text or if a standard placeholder character will be displayed instead.
		/// </summary>
		[DefaultValue('\0')]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TextBoxPasswordCharDescr))]
		[RefreshProperties(RefreshProperties.All)]
		public char PasswordChar
		{
			get
			{
				if (_textBoxType != null)
				{
					// Only the password input type reports a password character, and it is always
					// '*'. The character assigned to the setter is never stored.
					if (_textBoxType?.Type == TextBoxType.Password)
						return '*';
				}
				return '\0';
			}
			set
			{
				if (value != PasswordChar)
				{
					// Clearing the password char in design mode drops the input type entirely so
					// it is not serialized. At run time the type is reset to Text instead.
					if (value == '\0')
					{
						// default the value of the password character to sane value.
						if (DesignMode)
							this._textBoxType = null;
						else
							this.InputType.Type = TextBoxType.Text;
						Update();
						return;
					}
					// Assigning any non-zero character switches the input to password mode. Update
					// is not called here and is left to the InputType object.
					this.InputType.Type = TextBoxType.Password;
				}
			}
		}

		/// <summary>
		/// Indicates whether or not to use the default spell checking provider by the browser.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TextBoxSpellCheckDescr))]
		public bool SpellCheck
		{
			get
			{
				// 64 is the state bit that holds the spell check flag.
				return GetTextBoxState(64u);
			}
			set
			{
				if (value != SpellCheck)
				{
					SetTextBoxState(64u, value);
					Update();
				}
			}
		}

		/// <summary>
		/// Indicates whether the <see cref="PromptChar"/> should be shown as text when the control loses focus. 
		/// </summary>
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.MaskedTextBoxHidePromptOnLeaveDescr))]
		public bool HidePromptOnLeave
		{
			get
			{
				return GetTextBoxState((uint)TEXTBOXSTATE_HIDEPROMPTONLEAVE);
			}
			set
			{
				if (value != HidePromptOnLeave)
				{
					SetTextBoxState((uint)TEXTBOXSTATE_HIDEPROMPTONLEAVE, value);
					Update();
				}
			}
		}

		/// <summary>
		/// Indicates whether the text input is accepted if it fails to pass validation.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.MaskedTextBoxRejectInputOnFirstFailureDescr))]
		public bool RejectInputOnFirstFailure
		{
			get
			{
				return GetTextBoxState((uint)TEXTBOXSTATE_REJECTFIRSTFAILURE);
			}
			set
			{
				// This setter does not call Update because the flag is used only on the server
				// when unmasking.
				SetTextBoxState((uint)TEXTBOXSTATE_REJECTFIRSTFAILURE, value);
			}
		}

		/// <summary>
		/// Gets or sets the casing for a text box.
		/// </summary>
		[DefaultValue(CharacterCasing.Normal)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TextBoxCharacterCasingDescr))]
		public CharacterCasing CharacterCasing
		{
			get
			{
				return _characterCasing;
			}
			set
			{
				if (_characterCasing != value)
				{
					_characterCasing = value;
					Update();
				}
			}
		}

		[DefaultValue(null)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.TextBoxInputTypeDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public InputType InputType
		{
			// The InputType object is created lazily and cached on first read, so reading the
			// property alone makes it non-null.
			get { return _textBoxType = (_textBoxType ?? new InputType(this)); }
		}

		private bool ShouldSerializeInputType()
		{
			// An input type is serialized only when it exists and is not plain Text.
			return (_textBoxType != null && (_textBoxType.Type != TextBoxType.Text));
		}

		private void ResetInputType()
		{
			_textBoxType = null;
			Update();
		}

		/// <summary>
		/// PreProcess the value.
		/// </summary>
		/// <param name="value">The text to process.</param>
		/// <returns>The processed value.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override string PreProcessValue(string value)
		{
			this._maskedText = null;

			// Null and empty values are returned as they are, with no unmasking or casing.
			if (string.IsNullOrEmpty(value))
				return value;

			// unmask.
			value = this.UnmaskText(value);

			// character casing.
			value = TextUtils.ApplyCharacterCasing(value, (int)this.CharacterCasing);

			return value;
		}

		/// <summary>
		/// Applies the mask the the specified text.
		/// </summary>
		/// <param name="text">The string to mask.</param>
		///  <returns>The masked text.</returns>
		protected virtual string MaskText(string text)
		{
			if (string.IsNullOrEmpty(this.Mask))
				return text;

			MaskedTextProvider provider = new MaskedTextProvider(this.Mask, this.Culture);
			provider.PromptChar = this.PromptChar;
			// MaskFormat is a flags enum whose ExcludePromptAndLiterals value is zero, so
			// comparing the masked bits against it tells whether each flag is set.
			bool includePrompt = (this.TextMaskFormat & MaskFormat.IncludePrompt) > MaskFormat.ExcludePromptAndLiterals;
			bool includeLiterals = (this.TextMaskFormat & MaskFormat.IncludeLiterals) > MaskFormat.ExcludePromptAndLiterals;


			provider.Set(text);
			return provider.ToString(includePrompt, includeLiterals);
		}

		/// <summary>
		/// Removes the mask the the specified text.
		/// </summary>
		/// <param name="text">The string to mask.</param>
		///  <returns>The masked text.</returns>
		protected virtual string UnmaskText(string text)
		{
			if (string.IsNullOrEmpty(this.Mask))
				return text;

			MaskedTextProvider provider = new MaskedTextProvider(this.Mask, this.Culture);
			provider.PromptChar = this.PromptChar;

			// When this flag is set, Set is all or nothing, so one bad character leaves the
			// provider empty and the unmasked result is an empty string.
			if (this.RejectInputOnFirstFailure)
			{
				// The whole input is rejected on the first validation failure.
				provider.Set(text);
			}
			else
			{
				// Insert the characters one by one, skipping the ones that fail.
				int pos = 0;
				// The provider is new and already empty; Clear only makes the starting state
				// explicit before the insert loop.
				provider.Clear();
				MaskedTextResultHint hint;
				for (int i = 0; i < text.Length; i++)
				{
					char c = text[i];
					// InsertAt reports through pos where the character was placed, which skips
					// past literals; the increment moves to the next slot. A rejected character
					// leaves pos unchanged, so the next character is tried at the same position.
					// For mask "00-00" and input "1a234", 'a' is skipped and the result is "1234".
					if (provider.InsertAt(c, pos, out pos, out hint))
					{
						pos++;
					}
				}
			}

			// Unmask the text.
			return provider.ToString(false, false);
		}

		/// <summary>
		/// Updated the control with the new value.
		/// </summary>
		/// <param name="state">The new control state.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnWebUpdate(dynamic state)
		{
			var value = state.value as string;
			// The server rewrites the value only for input from a focused control that can be
			// updated. Empty values are passed on to the base as they arrive.
			if (!string.IsNullOrEmpty(value) && this.CanUpdate && this.Focused)
			{
				// The echoed value is sent back only when casing or a mask could have changed what
				// the user typed, so the client shows the normalized text.
				if (this.CharacterCasing != CharacterCasing.Normal || !string.IsNullOrEmpty(_mask))
				{
					// If a mask is present, it will apply character casing to the masked text.
					if (!string.IsNullOrEmpty(_mask) && _maskFormat != MaskFormat.ExcludePromptAndLiterals)
						((Wisej.Core.IWisejComponent)this).Configuration.value = MaskText(PreProcessValue(value));
					else
						((Wisej.Core.IWisejComponent)this).Configuration.value = PreProcessValue(value);
				}
			}

			base.OnWebUpdate(state);
		}

		/// <summary>
		/// Renders the control's properties that have changed since the control was first added or updated on the page.
		/// </summary>
		/// <param name="config">The JSON configuration property where to render the control's state.</param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender(config);

			config.className = "wisej.web.MaskedTextBox";

			config.mask = this.Mask;
			config.prompt = this.PromptChar;

			config.textAlign = TextAlign;

			config.spellCheck = SpellCheck;
			config.hidePrompt = HidePromptOnLeave;

			config.characterCasing = this.CharacterCasing;
			// The input type is sent only after it has been created, so the client keeps its
			// default otherwise.
			if (_textBoxType != null)
				config.inputType = _textBoxType;

		}
	}
}

using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Allows the user to enter text either in a single line or multiple lines.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.TextBox))]
	[SRDescription("DescriptionTextBox")]
	[Designer("Wisej.Web.Design.TextBoxDesigner, Wisej.Web.Design")]
	public class TextBox : TextBoxBase {
		#region Class Members

		#region Private

		private const uint STATE_ACCEPTSRETURN = 0x04;
		private const uint STATE_SPELLCHECK = 0x40;

		CharacterCasing _characterCasing;
		HorizontalAlignment _textAlign;
		ScrollBars _scrollBars = ScrollBars.Both;
		InputType _textBoxType;

		#endregion

		#endregion

		/// <summary>
		/// Occurs when the text alignment is changed.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("RadioButtonOnTextAlignChangedDescr")]
		public event EventHandler TextAlignChanged {
			add { base.AddHandler("TextAlignChanged", value); }
			remove { base.RemoveHandler("TextAlignChanged", value); }
		}

		/// <summary>Called when the text alignment is changed.</summary>
		protected virtual void OnTextAlignChanged(EventArgs e) {
			((EventHandler)Events["TextAlignChanged"])?.Invoke(this, e);
		}

		#region Public Properties

		/// <summary>
		/// Gets or sets a flag to enable spell checking on the text.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("TextBoxSpellCheckDescr")]
		public bool SpellCheck {
			get { return GetTextBoxState(STATE_SPELLCHECK); }
			set {
				if (SpellCheck != value) {
					SetTextBoxState(STATE_SPELLCHECK, value);
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a flag indicating whether the text entered into the control can contain linefeed characters.
		/// </summary>
		/// <remarks>Set this property to true, to indicate that the control should generate an event when the ENTER key is pressed.</remarks>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("TextBoxAcceptsReturnDescr")]
		public bool AcceptsReturn {
			get { return GetTextBoxState(STATE_ACCEPTSRETURN); }
			set {
				if (AcceptsReturn != value) {
					SetTextBoxState(STATE_ACCEPTSRETURN, value);
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the character casing of the text.
		/// </summary>
		[DefaultValue(CharacterCasing.Normal)]
		[SRCategory("CatBehavior")]
		[SRDescription("TextBoxCharacterCasingDescr")]
		public CharacterCasing CharacterCasing {
			get {
				return _characterCasing;
			}
			set {
				if (_characterCasing != value) {
					_characterCasing = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the character displayed in the password input type.
		/// </summary>
		[DefaultValue('\0')]
		[Localizable(true)]
		[SRCategory("CatBehavior")]
		[SRDescription("TextBoxPasswordCharDescr")]
		[RefreshProperties(RefreshProperties.All)]
		public char PasswordChar {
			// Only the Password input type reports a mask, and it is always '*'. Any other
			// non-zero character assigned to PasswordChar still reads back as '*', so the setter's
			// inequality check treats '*' and, for example, '#' as the same value.
			get {
				return _textBoxType?.Type == TextBoxType.Password ? '*' : '\0';
			}
			set {
				if (PasswordChar != value) {
					// Clearing the mask in design mode drops the InputType object entirely, so
					// nothing is serialized for it. At run time the type is switched back to Text
					// instead, keeping the same InputType instance.
					if (value == '\0') {
						if (base.DesignMode) {
							_textBoxType = null;
						} else {
							InputType.Type = TextBoxType.Text;
						}
						Update();
					} else {
						InputType.Type = TextBoxType.Password;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the scroll bars that are displayed on the text area
		/// when the text in the control exceeds the size of the display area.
		/// </summary>
		[DefaultValue(ScrollBars.Both)]
		[SRCategory("CatAppearance")]
		[SRDescription("TextBoxScrollBarsDescr")]
		public ScrollBars ScrollBars {
			get {
				return this._scrollBars;
			}
			set {
				if (this._scrollBars != value) {
					this._scrollBars = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating how text is aligned in a control.
		/// </summary>
		[DefaultValue(HorizontalAlignment.Left)]
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("TextBoxTextAlignDescr")]
		public HorizontalAlignment TextAlign {
			get {
				return _textAlign;
			}
			set {
				if (_textAlign != value) {
					_textAlign = value;
					Update();
					// The client is updated before TextAlignChanged is raised, so handlers run
					// after the new alignment has been applied.
					OnTextAlignChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the text associated with this control.
		/// </summary>
		[Localizable(true)]
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		public override string Text {
			get {
				return base.Text;
			}
			set {
				// Assigned text gets the current casing before it is stored. For example, with
				// Upper casing, "abc" is stored as "ABC". Changing CharacterCasing afterwards does
				// not recase text that was already stored.
				base.Text = PreProcessValue(value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the type of the control.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory("CatBehavior")]
		[SRDescription("TextBoxInputTypeDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[RefreshProperties(RefreshProperties.All)]
		public InputType InputType {
			// The InputType is created on first read, so reading this property is enough to make
			// _textBoxType non-null and cause inputType to be rendered.
			get { return this._textBoxType ?? (this._textBoxType = new InputType(this)); }
		}
		/// <summary>
		/// An InputType that exists but is still plain Text is not written by the designer, the
		/// same as when it was never created.
		/// </summary>
		private bool ShouldSerializeInputType() {
			return this._textBoxType != null && this._textBoxType.Type != TextBoxType.Text;
		}
		private void ResetInputType() {
			this._textBoxType = null;
			this.Update();
		}

		/// <summary>
		/// Returns the text to set on the control after aplying any type of 
		/// pre-process to the text being set.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override string PreProcessValue(string value) {
			if (String.IsNullOrEmpty(value))
				return value;

			value = TextUtils.ApplyCharacterCasing(value, (int)this.CharacterCasing);

			return value;
		}

		/// <summary>
		/// Updates the control display values.
		/// </summary>
		protected override void OnWebUpdate(dynamic state) {
			// The browser's value is checked before the base class applies it, so the recased text
			// can be pushed back to the client while the user is still typing. Without focus, or
			// with Normal casing, the text is left as received.
			var text = state.value as string;

			// enforce the character casing immediately if the 
			// text is being changed by the user and the element is in focus.
			if (!String.IsNullOrEmpty(text) && CanUpdate && this.Focused && CharacterCasing != CharacterCasing.Normal) {
				((IWisejComponent)this).Configuration.value = PreProcessValue(text);
			}

			base.OnWebUpdate(state);
		}

		/// <summary>
		/// Renders the current state of the control to the output page.
		/// </summary>
		protected override void OnWebRender(dynamic config) {
			base.OnWebRender(config);

			// Multiline display
			if (this.Multiline) {
				config.className = "wisej.web.TextArea";
				config.wrap = WordWrap;
				config.acceptsTab = AcceptsTab;
				config.acceptsReturn = AcceptsReturn;
				config.scrollBars = (int)ScrollBars;
			} else {
				config.className = "wisej.web.TextBox";
				// The input type is sent only for single-line boxes and only once it has been
				// created. A multiline box ignores it, including Password.
				if (this._textBoxType != null) {
					config.inputType = this._textBoxType;
				}
			}

			// render non-default client properties.
			config.textAlign = this.TextAlign;
			config.spellCheck = this.SpellCheck;
			config.characterCasing = this.CharacterCasing;
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TextBox"/> class.
		/// </summary>
		public TextBox() {
		}

		#endregion
	}
}

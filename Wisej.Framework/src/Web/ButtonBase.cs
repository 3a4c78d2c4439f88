using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Implements the basic functionality common to button controls.
	/// </summary>
	[Designer("Wisej.Design.ButtonBaseDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	public abstract class ButtonBase : Control {

		/// <summary>
		/// Initializes a new instance of <see cref="ButtonBase"/>.
		/// </summary>
		public ButtonBase() {
			// Mnemonics start on, matching the DefaultValue(true) of UseMnemonic.
			this.SetState(State.Mnemonic | State.Interactive, true);
		}

		#region Instance members

		internal BitState32 buttonState;

		internal const uint BUTTONSTATE_CHECKED = 0x00000001;
		internal const uint BUTTONSTATE_INDETERMINATE = 0x00000002;
		internal const uint BUTTONSTATE_AUTOCHECK = 0x00000010;
		internal const uint BUTTONSTATE_THREESTATE = 0x00000020;
		internal const uint BUTTONSTATE_ISDEFAULT = 0x00000040;
		internal const uint BUTTONSTATE_ISREPEAT = 0x00010000;
		internal const uint BUTTONSTATE_FIRSTFOCUS = 0x00020000;
		internal const uint BUTTONSTATE_AUTOSHOWLOADER = 0x00040000;

		/// <summary>
		/// Names of the <see cref="buttonState"/> flags used by the check box.
		/// </summary>
		internal static class CheckButtonStates
		{
			internal const uint CheckedChecked = BUTTONSTATE_CHECKED;
			internal const uint CheckedIndeterminate = BUTTONSTATE_INDETERMINATE;
			internal const uint AutoCheckStateSet = BUTTONSTATE_AUTOCHECK;
			internal const uint ThreeState = BUTTONSTATE_THREESTATE;
		}
		internal ImagePropertySettings _imageSettings;
		private System.Drawing.ContentAlignment _imageAlign = System.Drawing.ContentAlignment.MiddleCenter;
		private System.Drawing.ContentAlignment _textAlign = System.Drawing.ContentAlignment.MiddleCenter;
		private TextImageRelation _textImageRelation = TextImageRelation.ImageBeforeText;

		/// <summary>
		/// Overridden. Updates the layout when the text changes and the control is auto sized.
		/// </summary>
		protected override void OnTextChanged(EventArgs e) {
			base.OnTextChanged(e);
			// Without AutoSize the size stays fixed when the text changes, so no layout is needed.
			if (this.AutoSize)
				this.PerformLayout();
		}

		/// <summary>
		/// Gets or sets a value indicating if the control is the default button
		/// on the form.
		/// </summary>
		protected internal bool IsDefault {
			get { return this.GetButtonState(ButtonBase.BUTTONSTATE_ISDEFAULT); }
			set { this.SetButtonState(ButtonBase.BUTTONSTATE_ISDEFAULT, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to automatically show the wait cursor
		/// and the <see cref="ApplicationBase.Loader"/> while this button is executing.
		/// </summary>
		[Browsable(true), DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ButtonAutoShowLoaderDescr))]
		public bool AutoShowLoader {
			get { return this.GetButtonState(ButtonBase.BUTTONSTATE_AUTOSHOWLOADER); }
			set {
				// The check avoids an Update when nothing has changed, as in the other setters
				// here.
				if (this.AutoShowLoader != value) {
					this.SetButtonState(ButtonBase.BUTTONSTATE_AUTOSHOWLOADER, value);
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the value indicating if the control's text should display 
		/// ellipses when the text is wider than the control.
		/// </summary>
		[Browsable(true), DefaultValue(false), EditorBrowsable(EditorBrowsableState.Always)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ButtonAutoEllipsisDescr))]
		public bool AutoEllipsis {
			get { return this.GetState(State.TextEllipsis); }
			set {
				if (this.AutoEllipsis != value) {
					this.SetState(State.TextEllipsis, value);
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the control should resize to fit its content.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override bool AutoSize {
			get { return base.AutoSize; }
			set {
				base.AutoSize = value;
				/// Enabling the AutoSize property switches off 
				/// the AutoEllipsis property automatically. 
				if (value) {
					this.AutoEllipsis = false;
				}
			}
		}

		/// <summary>
		/// Overrides <see cref="Control.DefaultSize"/>.
		/// </summary>
		protected override Size DefaultSize {
			get {
				// Only the height comes from the preferred size; the width is always 100. For
				// example, a preferred size of 40x23 gives a default size of 100x23.
				var size = this.GetPreferredSizeCore(Size.Empty);
				return new Size(100, size.Height);
			}
		}

		/// <summary>
		/// Created lazily on first write. When AutoSize is on, any image change then triggers a
		/// layout, since the preferred size depends on the image.
		/// </summary>
		internal virtual ImagePropertySettings ImageSettings {
			get {
				if (_imageSettings == null) {
					_imageSettings = new ImagePropertySettings(this);
					_imageSettings.PropertyChanged += (s, e) => {
						if (this.AutoSize)
							PerformLayout(this, PropertyNames.Image);
					};
				}
				return _imageSettings;
			}
		}


		/// <summary>
		/// Gets or sets the image that is displayed on the button.
		/// </summary>
		/// <value>
		/// The image that is displayed on the button control.
		/// </value>
		[Localizable(true), PostbackProperty]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ButtonImageDescr))]
		public Image Image {
			// Reads never create the settings object, so reading an unset image returns null
			// without allocating anything.
			get {
				if (_imageSettings != null)
					return _imageSettings.Image;
				return null;
			}
			set {
				this.ImageSettings.Image = value;
			}
		}

		/// <summary>
		/// Gets or sets a URI to the image or static resource.
		/// </summary>
		/// <value>
		/// URI of the image to display in the <see cref="ButtonBase"/>.
		/// </value>
		[Localizable(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ButtonImageSourceDescr))]
		[TypeConverter("Wisej.Design.ImageSourceConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
		[Editor("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(System.Drawing.Design.UITypeEditor))]
		public string ImageSource {
			get {
				if (_imageSettings != null)
					return _imageSettings.ImageSource;
				return null;
			}
			set {
				this.ImageSettings.ImageSource = value;
			}
		}

		private bool ShouldSerializeImage() {
			return (_imageSettings != null && _imageSettings.ShouldSerializeImage());
		}

		private void ResetImage() {
			if (_imageSettings != null)
				_imageSettings.ResetImage();
		}

		private bool ShouldSerializeImageSource() {
			return (_imageSettings != null && _imageSettings.ShouldSerializeImageSource());
		}

		private void ResetImageSource() {
			if (_imageSettings != null)
				_imageSettings.ResetImageSource();
		}

		/// <summary>
		/// Gets or sets the alignment of the image on the button control.
		/// </summary>
		[Localizable(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ButtonImageAlignDescr))]
		[DefaultValue(ContentAlignment.MiddleCenter)]
		public ContentAlignment ImageAlign {
			get {
				return _imageAlign;
			}
			set {
				if (_imageAlign != value) {
					_imageAlign = value;
					Update();
				}
			}
		}

		/// <summary>
		///     the 0-based index of the image in the imageList used to display the image on the
		///     button control.
		/// </summary>
		[DefaultValue(-1), Localizable(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ButtonImageIndexDescr))]
		[TypeConverter(typeof(ImageIndexConverter))]
		[Editor("Wisej.Design.ImageIndexEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(UITypeEditor))]
		public int ImageIndex {
			get { return this.GetImageIndex(); }
			set { this.SetImageIndex(value); }
		}
		private int GetImageIndex() {
			if (_imageSettings != null)
				return _imageSettings.ImageIndex;
			return -1;
		}
		private void SetImageIndex(int value) {
			// A value of -1 or lower does not create the settings object when none exists yet,
			// which keeps a button without an image from allocating one. Once the settings exist,
			// every value is passed on, including -1.
			if (_imageSettings != null || value > -1)
				this.ImageSettings.ImageIndex = value;
		}

		/// <summary>
		///     the key of the image of the button.
		/// </summary>
		[Localizable(true), DefaultValue("")]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ButtonImageKeyDescr))]
		[TypeConverter(typeof(ImageKeyConverter))]
		[Editor("Wisej.Design.ImageIndexEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(UITypeEditor))]
		public string ImageKey {
			get { return this.GetImageKey(); }
			set { this.SetImageKey(value); }
		}
		private string GetImageKey() {
			if (_imageSettings != null)
				return _imageSettings.ImageKey;
			return string.Empty;
		}
		private void SetImageKey(string value) {
			// Same rule as SetImageIndex: a null or empty key only creates the settings object
			// when one already exists.
			if (_imageSettings != null || !String.IsNullOrEmpty(value))
				this.ImageSettings.ImageKey = value;
		}

		/// <summary>
		/// Gets or sets the <see cref="ImageList"/> that contains the <see cref="Image"/> displayed on the control.
		/// </summary>
		[DefaultValue(null), RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ButtonImageListDescr))]
		public ImageList ImageList {
			get {
				if (_imageSettings != null)
					return _imageSettings.ImageList;
				return null;
			}
			set {
				this.ImageSettings.ImageList = value;
			}
		}

		/// <summary>
		/// Gets or sets the alignment of the text on the control.
		/// </summary>
		[Localizable(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ButtonTextAlignDescr))]
		[DefaultValue(ContentAlignment.MiddleCenter)]
		public virtual System.Drawing.ContentAlignment TextAlign {
			get {
				return _textAlign;
			}
			set {
				if (_textAlign != value) {
					_textAlign = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the position of the button's image in relationship to the text.
		/// </summary>
		[Localizable(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ButtonTextImageRelationDescr))]
		[DefaultValue(TextImageRelation.ImageBeforeText)]
		public virtual TextImageRelation TextImageRelation {
			get {
				return _textImageRelation;
			}
			set {
				if (_textImageRelation != value) {
					_textImageRelation = value;
					Update();
					// The relation between image and text changes the preferred size, so layout
					// runs with the property name.
					PerformLayout(this, "TextImageRelation");
				}
			}
		}

		/// <summary>
		/// Overridden. Overrides <see cref="Control.Text"/>. Indicates
		/// that this property is set to "Bindable" as the default value.
		/// </summary>
		[SettingsBindable(true), Editor("Wisej.Design.MultilineStringEditorWithAllowHtml, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(UITypeEditor))]
		public override string Text {
			get { return base.Text; }
			set { base.Text = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the character following an ampersand in the
		/// <see cref="Text"/> property is used as the mnemonic key of the control.
		/// </summary>
		/// <value><b>True</b> if the character following the ampersand is used as the mnemonic key;
		/// otherwise, <b>False</b>. The default is <b>True</b>.
		/// </value>
		[DefaultValue(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ButtonUseMnemonicDescr))]
		public bool UseMnemonic {
			get { return this.GetState(State.Mnemonic); }
			set {
				if (this.UseMnemonic != value) {
					this.SetState(State.Mnemonic, value);
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the button label renders any html tags
		/// and universal css style formatting. If <b>false</b>, all html tags are escaped as well
		/// as the HTML characters to avoid script issues. The default is <b>false</b>.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.AllowHtmlDescr))]
		public bool AllowHtml {
			get { return this.GetState(State.AllowHtml); }
			set {
				if (this.AllowHtml != value) {
					this.SetState(State.AllowHtml, value);
					// HTML text can measure differently from escaped text, so an auto-sized button
					// has to lay out again.
					if (this.AutoSize)
						this.PerformLayout();
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets the preferred size of the control.
		/// </summary>
		internal override Size GetPreferredSizeCore(Size proposedSize) {
			// Padding is added on top of the base preferred size. For example, 60x20 with 4 pixels
			// of padding on every side gives 68x28.
			return base.GetPreferredSizeCore(proposedSize) + this.Padding.Size;
		}

		/// <summary>
		/// Gets the preferred size of a check box or radio button: the text and padding plus the check glyph,
		/// 20 pixels beside the text, or above/below it when the check is centered.
		/// </summary>
		internal Size GetCheckRadioPreferredSize(Size proposedSize, ContentAlignment checkAlign, ContentAlignment textAlign) {
			var size = base.GetPreferredSizeCore(proposedSize) + this.Padding.Size;
			if ((checkAlign & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
				size.Height += 20;
			else {
				size.Width += 20;
				size.Height += 5;
			}
			return size;
		}

		internal bool GetButtonState(uint flag) {
			// Returns true when any bit of the mask is set, not only when all of them are.
			return buttonState[flag];
		}

		internal void SetButtonState(uint flag, bool value) {
			// Sets or clears only the given bits and leaves the others unchanged; a mask with
			// several bits changes them all at once.
			buttonState[flag] = value;
		}

		/// <summary>
		/// Performs a click on the button. The base implementation does nothing;
		/// derived controls provide the behavior.
		/// </summary>
		public virtual void PerformClick() {
		}

		private void ProcessExecuteWebEvent(WisejEventArgs e) {
			// When CanExecute returns false the event is ignored completely: no click runs and the
			// loader is never shown.
			if (Control.CanExecute(this)) {
				// start the loader cursor if autoshowloader is on.
				var autoShowLoader = this.AutoShowLoader;
				// Only ShowLoaderInternal is set here, while the finally block clears ShowLoader,
				// so turning on and turning off go through different members.
				if (autoShowLoader)
					ApplicationBase.ShowLoaderInternal = true;

				// The finally block runs even when the click handler throws, so the loader is
				// never left on after a failed click.
				try {
					// A derived class that implements IButtonControl has its own PerformClick run
					// through the interface, which can differ from the virtual PerformClick here;
					// otherwise the base version runs, and it does nothing.
					if (this is IButtonControl) {
						((IButtonControl)this).PerformClick();
					} else {
						this.PerformClick();
					}
				} finally {
					// turn off the loader cursor.
					if (autoShowLoader)
						ApplicationBase.ShowLoader = false;
				}
			}
		}

		#endregion

		#region Public/Internal methods

		/// <summary>
		/// Override. Process the "execute" web event.
		/// </summary>
		protected override void OnWebEvent(WisejEventArgs e) {
			switch (e.Type) {
				// A "tap" is consumed here on purpose so it never reaches the base handler; the
				// click itself arrives only as "execute".
				case "tap":
					break;
				case "execute":
					this.ProcessExecuteWebEvent(e);
					break;
				default:
					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		/// Override. Renders the javascript for this control.
		/// </summary>
		protected override void OnWebRender(dynamic config) {
			base.OnWebRender((object)config);

			config.padding = this.Padding;
			config.autoEllipsis = this.AutoEllipsis;
			config.autoShowLoader = this.AutoShowLoader;
			// With AllowHtml off the text is escaped before it reaches the browser, so tags in
			// Text are displayed as literal characters.
			config.text = TextUtils.EscapeTextInternal(this.Text, this.AllowHtml, this.UseMnemonic, true);
			// A mnemonic is sent only for plain text; with AllowHtml on, the text is markup and no
			// mnemonic key is extracted from it.
			config.mnemonic = this.UseMnemonic && !this.AllowHtml ? TextUtils.GetMnemonicInternal(this.Text) : null;

			// render the image properties.
			this.RenderImage(config);

			// wire the execute event.
			config.wiredEvents.Add("execute");
		}

		/// <summary>
		/// Renders the image.
		/// </summary>
		/// <param name="config">Dynamic configuration object.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void RenderImage(dynamic config) {
			// render the icon properties.
			if (_imageSettings != null) {
				config.iconAlign = this.ImageAlign;
				config.textIconRelation = this.TextImageRelation;
				config.icon = _imageSettings.GetSource("Image");
				config.iconSize = _imageSettings.GetImageSize();
			}
		}

		#endregion
	}
}

namespace Wisej.Web {

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.CompilerServices;
	using System.Windows.Forms;
	using Wisej.Base;
	using Wisej.Core;

	/// <summary>
	///  Represents 
	///  a Windows toolbar button.
	///
	/// </summary>
	[ToolboxItem(false)]
	[DefaultProperty("Text")]
	[DesignTimeVisible(false)]
	public class ToolBarButton : Component {
		internal const uint STATE_ENABLED = 1;
		internal const uint STATE_VISIBLE = 2;
		internal const uint STATE_PUSHED = 4;
		internal const uint STATE_CLICKED = 8;
		internal const uint STATE_ALLOWHTML = 0x2000000;

		private string _name = string.Empty;
		private string _text = string.Empty;
		private string _toolTipText = string.Empty;
		private ContextMenu _dropDownMenu;
		private ToolBarButtonSizeMode _sizeMode;
		private string _appearanceKey;
		private Padding _padding = Padding.Empty;
		private Padding _margin = Padding.Empty;

		internal ImagePropertySettings _imageSettings;

		private ToolBarButtonStyle _style;
		private object _tag;

		/// <summary>
		///  Initializes a new instance of the <see cref='ToolBarButton'/> class.
		/// </summary>
		public ToolBarButton() {
			SetState(STATE_ENABLED | STATE_VISIBLE, true);
		}

		/// <summary>
		///  Initializes a new instance of the <see cref='ToolBarButton'/> class
		///  and assigns it 
		///  the specified text string.
		/// </summary>
		public ToolBarButton(string text) : this() {
			_text = text;
		}

		/// <summary>
		///  Occurs when the button is clicked.
		/// </summary>
		[SRCategory("CatAction")]
		[SRDescription("ControlOnClickDescr")]
		public event EventHandler Click {
			add { AddHandler("Click", value); }
			remove { RemoveHandler("Click", value); }
		}

		/// <summary>
		///  Raises the <see cref='ToolBarButton.Click'/> event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal virtual void OnClick(EventArgs e) {
			(Events["Click"] as EventHandler)?.Invoke(this, e);
		}

		/// <summary>
		///  Gets or sets the name of the 
		///  <see cref='ToolBarButton'/>.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("ToolBarButtonNameDescr")]
		public string Name {
			// When sited, the site owns the name, so the designer and this property stay in sync;
			// _name is still kept for when the site goes away.
			get { return Site == null ? _name : Site.Name; }
			set {
				_name = value ?? string.Empty;
				if (Site != null) {
					Site.Name = _name;
				}
			}
		}

		/// <summary>
		///  Menu object associated with this button. When this button is clicked, this menu will be displayed.
		/// </summary>
		[DefaultValue(null)]
		[SRDescription("ToolBarButtonMenuDescr")]
		public ContextMenu DropDownMenu {
			get { return _dropDownMenu; }
			set {
				if (_dropDownMenu != value) {
					
					// Unhook the previous menu so its disposal no longer clears this button's
					// property after it has been replaced.
					if (_dropDownMenu != null) {
						_dropDownMenu.Disposed -= dropDownMenu_Disposed;
					}

					if (value != null) {
						// When the menu is disposed the button drops its reference to it, so
						// rendering never sends the id of a disposed menu.
						value.Disposed += dropDownMenu_Disposed;
					}

					_dropDownMenu = value;
					Update();
				}
			}
		}

		private void dropDownMenu_Disposed(object sender, EventArgs e) {
			DropDownMenu = null;
		}
	
		bool HasMenuItems {
			get {
				// A drop-down menu without child items counts as having no menu; rendering then
				// sends a null buttonMenu.
				return _dropDownMenu != null && _dropDownMenu.IsParent;
			}
		}

		/// <summary>
		///  Gets or sets a value indicating whether the <see cref='ToolBarButton'/> is 
		///  available to
		///  be clicked.
		/// </summary>
		[DefaultValue(true)]
		[Localizable(true)]
		[SRCategory("CatBehavior")]
		[SRDescription("ToolBarButtonEnabledDescr")]
		public bool Enabled {
			// A button is enabled only when its own flag is set and the owning toolbar is enabled;
			// with no parent only the own flag counts. The setter compares against the own flag,
			// so the flag is stored even while the parent is disabled.
			get { return GetState(STATE_ENABLED) ? Parent?.Enabled ?? true : false; }
			set {
				if (GetState(STATE_ENABLED) != value) {
					SetState(STATE_ENABLED, value);
					Update();
				}
			}
		}

		/// <summary>
		///  Gets or sets 
		///  the size mode of the toolbar button.
		/// </summary>
		[DefaultValue(ToolBarButtonSizeMode.Auto)]
		[SRCategory("CatAppearance")]
		[SRDescription("ToolBarButtonSizeModeDescr")]
		public ToolBarButtonSizeMode SizeMode {
			get { return _sizeMode; }
			set {
				if (_sizeMode != value) {
					_sizeMode = value;
					Update();
				}
			}
		}

		/// <summary>
		///  Gets or sets a value indicating whether the text is interpreted
		///  as plain-text or HTML.
		/// </summary>
		/// <remarks>
		///  When set to true, the text is considered safe and will not be sanitized before rendering.
		///  You are responsible for encoding the text if it comes from an unsecure input!
		/// </remarks>
		[DefaultValue(false)]
		[SRCategory("CatAppearance")]
		[SRDescription("AllowHtmlDescr")]
		public bool AllowHtml {
			get { return GetState(STATE_ALLOWHTML); }
			set {
				if (AllowHtml != value) {
					SetState(STATE_ALLOWHTML, value);
					Update();
				}
			}
		}

		/// <summary>
		///  Gets or sets the appearance key of the ToolBarButton.
		/// </summary>
		/// <remarks>
		///  Setting the AppearanceKey of a 
		///  ToolBarButton to empty string or null way will reset it to inherit the 
		///  Appearance.Key.
		/// </remarks>
		[Browsable(true)]
		[DefaultValue(null)]
		[SRCategory("CatAppearance")]
		[SRDescription("ControlAppearanceKeyDescr")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual string AppearanceKey {
			get { return _appearanceKey; }
			set {
				// An empty string is stored as null so both reset the key to the inherited
				// appearance, and "" to null does not trigger an update.
				if (value == "") value = null;

				if (_appearanceKey != value) {
					_appearanceKey = value;
					Update();
				}
			}
		}

		/// <summary>
		///  Gets or sets the image that is displayed on the button.
		/// </summary>
		[Localizable(true)]
		[PostbackProperty]
		[SRDescription("ToolBarButtonImageDescr")]
		public Image Image {
			get { return _imageSettings?.Image; }
			set { ImageSettings.Image = value; }
		}

		/// <summary>
		///  Gets or sets the location of the image that is displayed
		///  on the <see cref='ToolBarButton'/>.
		/// </summary>
		[Localizable(true)]
		[SRDescription("ToolBarButtonImageSourceDescr")]
		[TypeConverter("Wisej.Web.Design.ImageSourceConverter, Wisej.Web.Design")]
		[Editor("Wisej.Web.Design.ImageSourceEditor, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public string ImageSource {
			get { return _imageSettings?.ImageSource; }
			set { ImageSettings.ImageSource = value; }
		}

		private bool ShouldSerializeImage() {
			return _imageSettings != null && _imageSettings.ShouldSerializeImage();
		}

		private void ResetImage() {
			if (_imageSettings != null) {
				_imageSettings.ResetImage();
			}
		}

		private bool ShouldSerializeImageSource() {
			return _imageSettings != null && _imageSettings.ShouldSerializeImageSource();
		}

		private void ResetImageSource() {
			if (_imageSettings != null) {
				_imageSettings.ResetImageSource();
			}
		}

		/// <summary>
		///  Gets or sets the index value of the image
		///  displayed on the <see cref='ToolBarButton'/>.
		/// </summary>
		[DefaultValue(-1)]
		[Localizable(true)]
		[SRDescription("ToolBarButtonImageIndexDescr")]
		[TypeConverter(typeof(ImageIndexConverter))]
		[Editor("Wisej.Web.Design.ImageIndexEditor, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public int ImageIndex {
			get { return _imageSettings?.ImageIndex ?? -1; }
			set { ImageSettings.ImageIndex = value; }
		}

		/// <summary>
		///  Gets or sets the key for the image that is displayed 
		///  on the <see cref='ToolBarButton'/>.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[SRDescription("ToolBarButtonImageIndexDescr")]
		[TypeConverter(typeof(ImageKeyConverter))]
		[Editor("Wisej.Web.Design.ImageIndexEditor, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public string ImageKey {
			get { return _imageSettings?.ImageKey ?? string.Empty; }
			set { ImageSettings.ImageKey = value; }
		}

		internal ImagePropertySettings ImageSettings {
			get {
				// Image settings are created on first write only; getters read _imageSettings
				// directly so reading defaults does not allocate it.
				if (_imageSettings == null)
					_imageSettings = new ToolButtonImageProperties(this);
				return _imageSettings;
			}
		}

		/// <summary>
		///  Gets the owning ToolBar.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ToolBar Parent { get; internal set; }

		/// <summary>
		///  Gets or sets a value indicating whether the button
		///  has been 
		///  pushed.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatAppearance")]
		[SRDescription("ToolBarButtonPushedDescr")]
		public bool Pushed {
			get { return GetState(STATE_PUSHED); }
			set {
				if (Pushed != value) {
					SetState(STATE_PUSHED, value);
					Update();
				}
			}
		}

		/// <summary>
		///  Gets or sets the style of the <see cref='ToolBarButton'/>.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("ToolBarButtonStyleDescr")]
		[DefaultValue(ToolBarButtonStyle.PushButton)]
		public ToolBarButtonStyle Style {
			get { return _style; }
			set {
				if (_style != value) {
					_style = value;
					Update();
				}
			}
		}

		/// <summary>
		///  Gets or sets user data.
		/// </summary>
		[DefaultValue(null)]
		[Localizable(false)]
		[SRCategory("CatData")]
		[SRDescription("ControlTagDescr")]
		[TypeConverter(typeof(StringConverter))]
		public object Tag {
			get { return _tag; }
			set { _tag = value; }
		}

		/// <summary>
		///  Gets or sets the text of the <see cref='ToolBarButton'/>.
		/// </summary>
		[Localizable(true)]
		[DefaultValue("")]
		[SRCategory("CatAppearance")]
		[SRDescription("ToolBarButtonTextDescr")]
		public string Text {
			get { return _text; }
			set {
				// Null is normalized to empty so Text never returns null and null versus "" is not
				// seen as a change.
				value = value ?? string.Empty;
				if (_text != value) {
					_text = value;
					Update();
				}
			}
		}

		/// <summary>
		///  Gets or sets the ToolTip text to display 
		///  when the mouse pointer pauses over the <see cref='ToolBarButton'/>.
		/// </summary>
		[Localizable(true)]
		[DefaultValue("")]
		[SRCategory("CatAppearance")]
		[SRDescription("ToolBarButtonToolTipTextDescr")]
		public string ToolTipText {
			get { return _toolTipText; }
			set {
				value = value ?? string.Empty;
				if (_toolTipText != value) {
					_toolTipText = value;
					Update();
				}
			}
		}

		/// <summary>
		///  Gets or sets a value indicating whether the <see cref='ToolBarButton'/>.
		///  is visible.
		/// </summary>
		[Localizable(true)]
		[DefaultValue(true)]
		[SRCategory("CatBehavior")]
		[SRDescription("ToolBarButtonVisibleDescr")]
		public bool Visible {
			get {
				return GetState(STATE_VISIBLE);
			}
			set {
				if (Visible != value) {
					SetState(STATE_VISIBLE, value);
					Update();
				}
			}
		}

		/// <summary>
		///  Gets or sets the distance between the inside
		///  edge of the button and the text and content of the <see cref="ToolBarButton"/>.
		/// </summary>
		[SRCategory("CatLayout")]
		[SRDescription("ControlPaddingDescr")]
		public Padding Padding {
			get { return _padding; }
			set {
				if (_padding != value) {
					_padding = value;
					Update();
				}
			}
		}

		private bool ShouldSerializePadding() {
			return this.Padding != Padding.Empty;
		}

		private void ResetPadding() {
			this.Padding = Wisej.Web.Padding.Empty;
		}

		/// <summary>
		///  Gets or sets the space around the outside of the <see cref="ToolBarButton"/> content.
		/// </summary>
		[SRCategory("CatLayout")]
		[SRDescription("ControlMarginDescr")]
		public Padding Margin {
			get { return _margin; }
			set {
				if (_margin != value) {
					_margin = value;
					Update();
				}
			}
		}

		private bool ShouldSerializeMargin() {
			return Margin != Wisej.Web.Padding.Empty;
		}

		private void ResetMargin() {
			Margin = Wisej.Web.Padding.Empty;
		}

		/// <summary>
		///  Validates the active control.
		/// </summary>
		protected bool ValidateActiveControl() {
			return Parent?.ValidateActiveControl() ?? false;
		}

		/// <summary>
		///  Simulates a ToolBarButton Click.
		/// </summary>
		public virtual void PerformClick() {
			// avoid redundancy and recusion.
			if (GetState(STATE_CLICKED)) {
				return;
			}

			SetState(STATE_CLICKED, true);

			try {
				// Toggle the pressed state
				if (Style == ToolBarButtonStyle.ToggleButton) {
					// Toggling happens before the events so Click handlers and the toolbar's
					// ButtonClick already see the new Pushed value.
					Pushed = !Pushed;
				}

				OnClick(EventArgs.Empty);

				// Let the parent toolbar fire its click event
				Parent?.OnButtonClick(new ToolBarButtonClickEventArgs(this));

			} finally {
				// Cleared in finally so an exception thrown by a Click handler cannot leave the
				// button permanently refusing clicks.
				SetState(STATE_CLICKED, false);
			}
		}

		/// <summary>
		///  Disposes of the button.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// Removing itself from the owning collection keeps the toolbar from rendering a
			// disposed button.
			if (disposing && Parent != null) {
				Parent.Buttons.Remove(this);
			}

			base.Dispose(disposing);
		}

		/// <summary>
		///  Instructs the control to update itself.
		/// </summary>
		public override void Update() {
			base.Update();

			// In the designer the toolbar is refreshed too, since it supplies the ImageList used
			// to resolve ImageIndex and ImageKey.
			if (((IWisejComponent)this).DesignMode) {
				// Always force the toolbar to refresh the images.
				Parent?.Update();
			}
		}

		/// <summary>
		///  Returns a <see cref='string'/> that represents the current <see cref='Object'/>.
		/// </summary>
		public override string ToString() {
			return base.ToString() + Text + ", Style: " + Style.ToString();
		}

		/// <summary>
		///  Called when references are being collected.
		/// </summary>
		protected override void OnAddReferences(System.Collections.IList items) {
			base.OnAddReferences(items);

			// The drop-down menu is registered as a reference so the client knows it when
			// buttonMenu points to its id.
			if (_dropDownMenu != null) {
				items.Add(_dropDownMenu);
			}
		}

		/// <summary>
		///  Called when the control is being rendered.
		/// </summary>
		protected override void OnWebRender(dynamic config) {
			base.OnWebRender((object)config);

			// Separators send only visibility and size mode; text, images, state and menu are
			// ignored for them.
			if (this.Style == ToolBarButtonStyle.Separator) {
				config.className = "wisej.web.toolbar.Separator";
				config.visible = Visible;
				config.sizeMode = SizeMode;
			} else {
				config.className = "wisej.web.toolbar.Button";
				// Text is escaped unless AllowHtml is set, in which case it is sent as HTML
				// unchanged.
				config.label = TextUtils.EscapeTextInternal(Text, AllowHtml, false, false);
				config.@checked = Pushed;
				config.visible = Visible;
				config.enabled = Enabled;
				config.sizeMode = SizeMode;
				config.name = Name;

				if (Parent != null) {
					// Tooltip and icon position depend on the toolbar, so they are not sent when
					// the button has no parent.
					config.toolTipText = Parent.ShowToolTips ? ToolTipText : null;
					config.iconPosition = Parent.TextAlign == ToolBarTextAlign.Underneath ? "top" : "left";
				}

				config.margin = Margin;
				config.padding = Padding;

				if (Style == ToolBarButtonStyle.DropDownButton) {
					// A drop-down button overrides the class name set above and renders as a split
					// button.
					config.className = "wisej.web.toolbar.SplitButton";
					if (HasMenuItems) {
						config.buttonMenu = ((IWisejComponent)_dropDownMenu).Id;
					} else {
						config.buttonMenu = null;
					}
				}
				if (_imageSettings != null) {
					config.icon = _imageSettings.GetSource(nameof(Image));
					config.iconSize = _imageSettings.GetImageSize();
				}
			}

			// appearance.
			config.appearance = AppearanceKey;
		}

		/// <summary>
		///  ToolButton implementation of ImagePropertySettings.
		/// </summary>
		private class ToolButtonImageProperties : ImagePropertySettings {
			private ToolBarButton button;

			public ToolButtonImageProperties(ToolBarButton owner) : base(owner) {
				this.button = owner;
			}

			public override ImageList ImageList {
				get {
					// The image list always comes from the owning toolbar; a button without a
					// parent resolves no ImageIndex or ImageKey, and assignments are ignored.
					return button != null && button.Parent != null ? button.Parent.ImageList : null;
				}
				set {
					// Do nothing
				}
			}

			/// <summary>
			/// Any change to the image settings re-renders the owning button.
			/// </summary>
			protected override void Update() {
				button?.Update();
			}
		}
	}
}

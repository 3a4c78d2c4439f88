using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;
using Wisej.Core.Design;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a label that displays text, optionally with an image, and accepts embedded formatting. 
	/// Labels are an inexpensive way to display formatted text on a form. 
	/// </summary>
	[ApiCategory(ApiCategory.Content)]
	[ToolboxItem(true), ToolboxBitmap(typeof(System.Windows.Forms.Control), "Label.bmp")]
	[DefaultProperty("Text"), DefaultBindingProperty("Text")]
	[SRDescription(nameof(SR.DescriptionLabel))]
	[Designer("Wisej.Design.LabelDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	public class Label : Control, IWisejControl, IButtonControl, IImage, IErrorProvider, ICommandSource
	{
		#region Fields

		/// <summary>
		/// Bits of the control state used by the label.
		/// </summary>
		internal static new class States
		{
			internal const long SelfAutoSize = 1L << 46;
			internal const long InitAutoSize = 1L << 47;
			internal const long OnInitializedChanged = 1L << 48;
			internal const long RaiseClick = STATE_CLICKED;
			internal const long AutoEllipsis = STATE_AUTOELLIPSIS;
			internal const long AutoToolTip = STATE_AUTOTOOLTIP;
			internal const long UseMnemonic = STATE_USEMNEMONIC;
			internal const long AllowHtml = STATE_ALLOWHTML;
		}

		static bool _selfSizeDefault;
		BorderStyle _borderStyle;
		internal ImagePropertySettings _imageSettings;
		ContentAlignment _textAlign = ContentAlignment.TopLeft;
		ContentAlignment _imageAlign = ContentAlignment.MiddleLeft;
		CharacterCasing _characterCasing;
		ICommand _command;

		#endregion

		#region Constructors

		/// <summary>                                                             
		/// Initializes the static defaults of the <see cref="Label"/> class.
		/// </summary>
		static Label()
		{
			// The field is set before reading the app switch, so it holds true if the switch
			// lookup does not assign it. The switch is also read with true as its default.
			_selfSizeDefault = true;
			// Read once per process. Changing SelfSizeDefault afterwards affects only labels
			// created later.
			SelfSizeDefault = Application.GetAppSwitch("LabelSelfSize", true);
		}

		/// <summary>
		/// Creates a new instance of the <see cref="Label"/> class.
		/// </summary>
		public Label()
			: base()
		{
			// Part of the constructor's state setup. SelfAutoSize starts from the static default,
			// which holds only for instances created after that default is set.
			state[States.OnInitializedChanged] = true;

			// initialize the properties with defaults.
			state[States.SelfAutoSize] = SelfSizeDefault;
			state[States.UseMnemonic] = true;

			// Labels can't get the focus.
			this.TabStop = false;
			// Clearing TabStop alone is not enough. The Selectable style is also turned off so the
			// label cannot take focus any other way.
			SetStyle(ControlStyles.Selectable, false);

			// adjust the size of the label as its contents change and when the anchors change.
			SetAutoSizeMode(AutoSizeMode.GrowAndShrink);

			// InitAutoSize mirrors SelfAutoSize at construction. Later, Anchor and Dock can clear
			// it without touching SelfSize.
			if (state[States.SelfAutoSize])
			{
				// since AutoSize is a runtime property, we register this control to be auto sized
				// only in the default layout engine.
				state[States.InitAutoSize] = true;
				// Registered for the default layout engine only, as ShouldSelfSize requires that
				// engine.
				PlatformLayer.SetSelfAutoSizeInDefaultLayout(this, true);
			}
		}

		/// <summary>
		/// Creates a new instance of the <see cref="Label"/> class.
		/// </summary>
		public Label(string text)
			: this()
		{
			Text = text;
		}

		/// <summary>
		/// Creates a new instance of the <see cref="Label"/> class.
		/// </summary>
		public Label(string text, System.Drawing.Point location, System.Drawing.Size size)
			: this(text)
		{
			// Location and Size are assigned after Text. When self sizing is active, SetBoundsCore
			// replaces this size with the preferred size on non-dynamic axes.
			Location = location;
			Size = size;
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the <see cref="Control.TabStop"/> property value changes.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler TabStopChanged
		{
			add { base.TabStopChanged += value; }
			remove { base.TabStopChanged -= value; }
		}

		/// <summary>
		/// Textchanged happens during the draw when something changes the text property.  We use this
		/// notification to adjust the autosizing.
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);

			// Size is recalculated only when AutoSize is on, and a layout pass follows so siblings
			// react to the new size.
			if (AutoSize)
			{
				AdjustSize();
				PerformLayout();
			}
		}

		/// <summary>
		/// OnFontChanged happens during the draw when something changes the font property.
		/// We use this notification to adjust the autosizing.   
		/// </summary>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);

			// AdjustSize() will check the autosize flag to decide what to do.
			AdjustSize();
		}

		/// <summary>
		/// PaddingChanged happens during the draw when something changes the padding property.
		/// We use this notification to adjust the autosizing.   
		/// </summary>
		protected override void OnPaddingChanged(EventArgs e)
		{
			base.OnPaddingChanged(e);

			// AdjustSize() will check the autosize flag to decide what to do.
			AdjustSize();
		}

		/// <summary>
		/// OnParentChanged happens during the draw when something changes the parent property.
		/// We use this notification to adjust the autosizing.   
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);

			// AdjustSize() will check the autosize flag to decide what to do.
			AdjustSize();
		}

		/// <summary>
		/// Occurs when the <see cref="ICommand"/> property value changes.
		/// </summary>
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.CommandChangedDescr))]
		public event EventHandler CommandChanged
		{
			add { AddHandler("CommandChanged", value); }
			remove { RemoveHandler("CommandChanged", value); }
		}

		/// <summary>
		/// Raises the <see cref="CommandChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnCommandChanged(EventArgs e)
		{
			((EventHandler)Events["CommandChanged"])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Control.Click"/> event and execute the command.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			var handler = (EventHandler)Events["Click"];
			handler?.Invoke(this, e);

			if (Command != null)
			{
				// The assignment is deliberate: Enabled is refreshed from the command's current
				// state on every click, and the command runs only when that same result is true,
				// so a command that has turned unavailable also disables the label.
				if (Enabled = CommandManager.CanExecuteCommand(this))
					CommandManager.ExecuteCommand(this);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets a value whether new instances of the <see cref="Label"/> 
		/// will be self sized to fit their contents by default.   
		/// This behavior can be overridden by setting the  <see cref="SelfSize"/> 
		/// to true or false with arbitrary manner.
		/// </summary>
		public static bool SelfSizeDefault
		{
			get { return _selfSizeDefault; }
			set { _selfSizeDefault = value; }
		}

		/// <summary>
		/// Gets or sets whether the <see cref="Label"/> uses self sizing 
		/// to automatically adjust its size to its contents.
		/// This is a Wisej-only property and will use regular layout engines
		/// on the client-side.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.LabelSelfSizeDescr))]
		public bool SelfSize
		{
			get { return state[States.SelfAutoSize]; }
			set
			{
				if (SelfSize != value)
				{
					state[States.SelfAutoSize] = value;
					// Turning SelfSize on also re-arms InitAutoSize, even if the current anchors
					// would make UpdateSelfSize clear it. That recheck happens only on the next
					// Anchor or Dock assignment.
					state[States.InitAutoSize] = value;

					// register/unregister the control to be self sized
					// in the regular layout engine as well.
					PlatformLayer.SetSelfAutoSizeInDefaultLayout(this, value);
					// Without a parent using the default layout engine, this does nothing.
					AdjustSize();
				}
			}
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override System.Drawing.Image BackgroundImage
		{
			get { return base.BackgroundImage; }
			set { base.BackgroundImage = value; }
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string BackgroundImageSource
		{
			get { return base.BackgroundImageSource; }
			set { base.BackgroundImageSource = value; }
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override ImageLayout BackgroundImageLayout
		{
			get { return base.BackgroundImageLayout; }
			set { base.BackgroundImageLayout = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control can receive focus.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool TabStop
		{
			get { return base.TabStop; }
			set { base.TabStop = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the control can receive focus.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Focusable
		{
			get { return base.Focusable; }
			set { base.Focusable = value; }
		}

		/// <summary>
		/// Gets or sets whether the text in the <b>Label</b> is sensitive to client size, and will automatically condense its text to minimize risk of truncation.
		/// </summary>
		[Browsable(true), DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.LabelAutoEllipsisDescr))]
		public bool AutoEllipsis
		{
			get { return state[States.AutoEllipsis]; }
			set
			{
				if (AutoEllipsis != value)
				{
					state[States.AutoEllipsis] = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to show tool tips for controls with truncated text because of insufficient space on the control.
		/// </summary>
		[Browsable(true), DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ControlAutoToolTipDescr))]
		public bool AutoToolTip
		{
			get { return state[States.AutoToolTip]; }
			set
			{
				if (AutoToolTip != value)
				{
					state[States.AutoToolTip] = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Indicates if the control sizes itself to the size of its contents.
		/// </summary>
		[Browsable(true), DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Localizable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override bool AutoSize
		{
			get { return base.AutoSize; }
			set
			{
				// The size is adjusted only on an actual change.
				if (base.AutoSize != value)
				{
					base.AutoSize = value;
					AdjustSize();
				}
			}
		}

		/// <summary>
		/// Gets or sets the edges of the container to which a control is bound and determines how a control is resized with its parent.
		/// </summary>
		[Localizable(true), ResponsiveProperty, SRCategory(nameof(SR.CatLayout)), SRDescription(nameof(SR.ControlAnchorDescr))]
		[DefaultValue(AnchorStyles.Top | AnchorStyles.Left), RefreshProperties(RefreshProperties.Repaint)]
		public override AnchorStyles Anchor
		{
			get { return base.Anchor; }
			set
			{
				base.Anchor = value;
				// After any anchor change, the label rechecks whether it still qualifies for self
				// sizing.
				UpdateSelfSize();
			}
		}

		/// <summary>
		/// Gets or sets which control borders are docked to its parent control and determines how a control is resized with its parent.
		/// </summary>
		[Localizable(true), ResponsiveProperty, DefaultValue(DockStyle.None), RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory(nameof(SR.CatLayout)), SRDescription(nameof(SR.ControlDockDescr))]
		public override DockStyle Dock
		{
			get { return base.Dock; }
			set
			{
				base.Dock = value;
				// Docking disables self sizing, and undocking can restore it.
				UpdateSelfSize();
			}
		}

		/// <summary>
		/// Gets or sets a value that determines whether the browser's native context menu will be shown when
		/// the user right clicks on this control.   The default value for all Wisej controls is currently false, 
		/// which prevents the native context menu to be shown when users right click on Wisej controls. You can turn
		/// it on for use cases like multi-line text controls so that users can cut and copy text, or text inputs where 
		/// you might want to use native features like spell checker, auto-fill, etc.
		/// </summary>
		[DefaultValue(false), Browsable(true)]
		[SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.ControlEnableNativeContextMenuDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override bool EnableNativeContextMenu
		{
			get { return base.EnableNativeContextMenu; }
			set { base.EnableNativeContextMenu = value; }
		}

		/// <summary>
		/// Decides if the hotkey will be rendered.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.LabelUseMnemonicDescr))]
		public bool UseMnemonic
		{
			get
			{
				return state[States.UseMnemonic];
			}
			set
			{
				if (UseMnemonic != value)
				{
					state[States.UseMnemonic] = value;

					// Mnemonic markers can change the rendered text width, so an auto-sized label
					// is resized and the parent re-laid out.
					if (AutoSize)
					{
						AdjustSize();
						Parent?.PerformLayout(this, PropertyNames.Text);
					}

					Update();
				}
			}
		}


		/// <summary>
		/// Gets or sets the label and related controls border style.
		/// </summary>
		[DefaultValue(Web.BorderStyle.None)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.PanelBorderStyleDescr))]
		public virtual BorderStyle BorderStyle
		{
			get { return _borderStyle; }
			set
			{
				if (_borderStyle != value)
				{
					_borderStyle = value;

					// The border takes up space, so an auto-sized label is resized before the
					// parent re-lays out.
					if (AutoSize)
					{
						AdjustSize();
						Parent?.PerformLayout(this, PropertyNames.BorderStyle);
					}
					Update();
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the Text string should be interpreted as HTML.
		/// Care must be taken when setting this property because it allows 
		/// rendering of server HTML content as plain HTML on the client side.
		/// </summary>
		[DefaultValue(false), RefreshProperties(RefreshProperties.All)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.AllowHtmlDescr))]
		public bool AllowHtml
		{
			get { return state[States.AllowHtml]; }
			set
			{
				if (AllowHtml != value)
				{
					state[States.AllowHtml] = value;

					// Here only the parent layout runs, without AdjustSize, so the label's own
					// size is not recalculated at this point.
					if (AutoSize)
					{
						Parent?.PerformLayout(this, "AllowHtml");
					}

					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the text associated with this control.
		/// </summary>
		[EditorAttribute("Wisej.Design.MultilineStringEditorWithAllowHtml, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[SettingsBindable(true)]
		public override string Text
		{
			get { return base.Text; }
			set { base.Text = value; }
		}

		/// <summary>
		/// Gets or sets the horizontal and vertical alignment of the text within the Label.
		/// </summary>
		[ResponsiveProperty, Localizable(true)]
		[DefaultValue(System.Drawing.ContentAlignment.TopLeft)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.LabelTextAlignDescr))]
		public virtual ContentAlignment TextAlign
		{
			get { return _textAlign; }
			set
			{
				if (_textAlign != value)
				{
					_textAlign = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the label image.
		/// </summary>
		[PostbackProperty]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.LabelImageDescr))]
		public System.Drawing.Image Image
		{
			get { return _imageSettings?.Image; }
			set { ImageSettings.Image = value; }
		}

		internal ImagePropertySettings ImageSettings
		{
			get
			{
				// Created lazily on first write. The getters read _imageSettings directly and
				// return null, -1 or an empty string, so reading a property never allocates.
				_imageSettings ??= new ImagePropertySettings(this);
				return _imageSettings;
			}
		}

		/// <summary>
		/// Gets or sets the url to an image to display on the label.
		/// </summary>
		[TypeConverter("Wisej.Design.ImageSourceConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
		[Editor("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.LabelImageSourceDescr))]
		public string ImageSource
		{
			get { return _imageSettings?.ImageSource; }
			set { ImageSettings.ImageSource = value; }
		}

		private bool ShouldSerializeImage()
		{
			// Null settings mean nothing was ever set, so there is nothing to serialize.
			return _imageSettings != null && _imageSettings.ShouldSerializeImage();
		}

		private void ResetImage()
		{
			_imageSettings?.ResetImage();
		}

		private bool ShouldSerializeImageSource()
		{
			return _imageSettings != null && _imageSettings.ShouldSerializeImageSource();
		}

		private void ResetImageSource()
		{
			_imageSettings?.ResetImageSource();
		}

		/// <summary>
		/// Gets or sets the alignment of the image on the label.
		/// </summary>
		[ResponsiveProperty, DefaultValue(ContentAlignment.MiddleLeft), Localizable(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.LabelImageAlignDescr))]
		public ContentAlignment ImageAlign
		{
			get { return _imageAlign; }
			set
			{
				if (_imageAlign != value)
				{
					_imageAlign = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the displayed image index of the label by looking into the image list.
		/// </summary>
		[Localizable(true)]
		[DefaultValue(-1)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ButtonImageIndexDescr))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[TypeConverter(typeof(ImageIndexConverter))]
		[Editor("Wisej.Design.ImageIndexEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public int ImageIndex
		{
			get { return GetImageIndex(); }
			set { SetImageIndex(value); }
		}

		int GetImageIndex()
		{
			if (_imageSettings != null)
				return _imageSettings.ImageIndex;
			else
				return -1;
		}
		void SetImageIndex(int value)
		{
			// No image settings object is created just to store the default -1, so an untouched
			// label keeps _imageSettings null. Once it exists, any value, including -1, is
			// forwarded.
			if (_imageSettings != null || value > -1)
				ImageSettings.ImageIndex = value;
		}

		/// <summary>
		/// Gets or sets the key name to the image being displayed in the label.
		/// </summary>
		[Localizable(true)]
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ButtonImageIndexDescr))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[TypeConverter(typeof(ImageKeyConverter))]
		[Editor("Wisej.Design.ImageIndexEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public string ImageKey
		{
			get { return GetImageKey(); }
			set { SetImageKey(value); }
		}
		string GetImageKey()
		{
			if (_imageSettings != null)
				return _imageSettings.ImageKey;
			else
				return string.Empty;
		}
		void SetImageKey(string value)
		{
			// As with the image index, a null or empty key never allocates image settings. It is
			// still passed on once settings exist, so a key can be cleared.
			if (_imageSettings != null || !string.IsNullOrEmpty(value))
				ImageSettings.ImageKey = value;
		}

		/// <summary>
		/// Gets or sets the <see cref="ImageList"/> component from which the 
		/// label should select its image.
		/// </summary>
		[DefaultValue(null)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.LabelImageListDescr))]
		public ImageList ImageList
		{
			get { return _imageSettings?.ImageList; }
			set { ImageSettings.ImageList = value; }
		}

		/// <summary>
		/// Gets the default size of the control.
		/// </summary>
		protected override System.Drawing.Size DefaultSize
		{
			// The default height comes from GetDefaultHeight, while the width is fixed at 100.
			get { return new System.Drawing.Size(100, this.GetDefaultHeight()); }
		}

		/// <summary>
		/// Gets or sets a value indicating the case of the text in the control.
		/// </summary>
		[DefaultValue(CharacterCasing.Normal)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.CharacterCasingDescr))]
		public CharacterCasing CharacterCasing
		{
			get { return _characterCasing; }
			set
			{
				if (_characterCasing != value)
				{
					_characterCasing = value;
					Update();
				}
			}
		}


		/// <summary>
		/// Gets or sets a value indicating the command associated to the control.
		/// </summary>
		[Bindable(true)]
		[DefaultValue(null)]
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.CommandDescr))]
		public ICommand Command
		{
			get => _command;
			set
			{
				if (_command != value)
				{
					// Unhooking the old command first keeps a replaced command from still toggling
					// this label's Enabled state.
					if (_command != null)
					{
						_command.CanExecuteChanged -= new EventHandler(Command_CanExecuteChanged);
					}

					_command = value;

					if (_command != null)
					{
						_command.CanExecuteChanged += new EventHandler(Command_CanExecuteChanged);
					}

					// Raise the changed event.
					OnCommandChanged(EventArgs.Empty);
					// Registration happens after every change, including a change to null.
					Application.CommandManager.RegisterCommandSource(this);
				}

				// Enabled is re-evaluated even when the same command is assigned again.
				// Reassigning therefore refreshes the enabled state, and the change event and
				// registration do not repeat.
				if (_command != null)
					Enabled = CommandManager.CanExecuteCommand(this);
			}
		}

		/// <summary>
		/// Keeps Enabled in step with the command whenever the command reports a change in whether
		/// it can execute.
		/// </summary>
		void Command_CanExecuteChanged(object sender, EventArgs e)
		{
			if (_command != null)
				Enabled = CommandManager.CanExecuteCommand(this);
		}

		/// <summary>
		/// The text sent to the client carries the CharacterCasing transformation, while Text
		/// itself keeps what was assigned.
		/// </summary>
		internal override string RenderText => TextUtils.ApplyCharacterCasing(this.Text, CharacterCasing);

		#endregion

		#region Internal code


		/// <summary>
		/// Gets the best size for this label given the proposed size.
		/// </summary>
		internal override Size GetPreferredSizeCore(Size proposedSize)
		{
			var theme = this.GetTheme();
			// Preferred size is built in steps: the base content size, then 4 extra pixels, then
			// the icon width. For example, 60x20 text with a 16x16 icon and matching alignments
			// gives 60+4+16 = 80 wide and still 20 high.
			var size = base.GetPreferredSizeCore(proposedSize);

			// minimum width should give us some extra room.
			size.Width += 4;

			// add the size of the icon to the size of the control.
			if (_imageSettings?.GetSource("Image") != null)
			{
				// An explicit image size wins. Otherwise the theme's default icon size is used, so
				// an image with no set size still reserves room.
				var isize = (Size)(_imageSettings.GetImageSize() ?? theme.GetSize(this, "iconSize", "default"));

				// add the icon width only when the image and the text share the same alignment.
				if (!isize.IsEmpty && ImageAlign == TextAlign)
					size.Width += isize.Width;
			}

			return size;
		}

		/// <summary>
		/// Performs the work of setting the bounds of the control, adjusting
		/// the size to its contents when self sizing.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// Any requested size is replaced by the preferred size on each axis the layout engine
			// does not drive dynamically. A dynamic axis keeps the caller's value, so width and
			// height can be decided independently.
			if (this.ShouldSelfSize())
			{
				var size = base.PreferredSize;

				// override the specified size with the preferred size.
				if (!Web.Layout.LayoutEngine.IsWidthDynamic(this))
					width = size.Width;
				if (!Web.Layout.LayoutEngine.IsHeightDynamic(this))
					height = size.Height;
			}

			base.SetBoundsCore(x, y, width, height, specified);
		}

		/// <summary>
		/// Adjusts the size of the control to its contents.
		/// </summary>
		private void AdjustSize()
		{
			// Assigning Size goes through SetBoundsCore, which applies the same preferred-size
			// rule.
			if (ShouldSelfSize())
				Size = this.PreferredSize;
		}

		private bool ShouldSelfSize()
		{
			// All three conditions must hold. AutoSize alone is not enough, because InitAutoSize
			// is cleared when docking or left+right anchoring lets the parent drive the width, and
			// only the default layout engine honors self sizing. With no parent this is false, so
			// a label sizes itself only once it is added to a container.
			return AutoSize && state[States.InitAutoSize] && Parent?.LayoutEngine is Web.Layout.DefaultLayoutEngine;
		}

		/// <summary>
		/// Check the control bounds and decide if it qualifies as self-auto-size and
		/// registers the control accordingly.
		/// </summary>
		private void UpdateSelfSize()
		{
			// When SelfSize is off, anchors and docking never re-enable self sizing.
			if (!state[States.SelfAutoSize])
				return;

			// Self sizing applies only when the label is not docked and is not anchored to both
			// left and right. For example, Top|Left qualifies, but Top|Left|Right stretches with
			// the parent and turns self sizing off.
			var apply = Dock == DockStyle.None && (!Anchor.HasFlag(AnchorStyles.Left) || !Anchor.HasFlag(AnchorStyles.Right));

			// The state is re-registered only on a real transition, so repeated Anchor or Dock
			// assignments with the same outcome do not call the platform layer again.
			if (state[States.InitAutoSize] != apply)
			{
				state[States.InitAutoSize] = apply;
				PlatformLayer.SetSelfAutoSizeInDefaultLayout(this, apply);
				AdjustSize();
			}
		}

		/// <summary>
		/// Returns a string representation for this control.
		/// </summary>
		public override string ToString()
		{
			// The text is appended as is, including null, which concatenates as empty.
			return base.ToString() + ", Text: " + Text;
		}

		#endregion

		#region IError Provider Implementation

		/// <summary>
		/// The current error is the label text, regardless of which control is passed in.
		/// </summary>
		string IErrorProvider.GetError(Control control)
		{
			return this.Text;
		}

		/// <summary>
		/// Used as an error display: the text becomes the error message, and the label is visible
		/// only while that message is non-empty. Null or empty hides it.
		/// </summary>
		void IErrorProvider.SetError(Control control, string value)
		{
			this.Text = value;
			var error = !String.IsNullOrEmpty(value);

			// temporarily set the value while at design time
			// so we preserve the original value.
			if (this.DesignMode)
				TypeDescriptor.GetProperties(this)["Visible"].SetValue(this, error);
			else
				this.Visible = error;
		}

		#endregion

		#region IButtonControl Members

		/// <summary>
		/// Gets or sets the dialog result that is returned to the parent Form when the Label is clicked, 
		/// assuming that the Label control is used as a button on a dialog box.
		/// </summary>
		[DefaultValue(Web.DialogResult.None)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ButtonDialogResultDescr))]
		public virtual DialogResult DialogResult
		{
			get
			{
				return _dialogResult;
			}
			set
			{
				_dialogResult = value;
			}
		}
		DialogResult _dialogResult;

		/// <summary>
		/// Raises the Click event to simulate a button click.
		/// </summary>
		public virtual void PerformClick()
		{
			// prevent an infinite loop.
			if (state[States.RaiseClick])
				return;

			state[States.RaiseClick] = true;
			try
			{
				this.OnClick(EventArgs.Empty);
			}
			finally
			{
				state[States.RaiseClick] = false;
			}
		}

		#endregion

		#region Wisej rendering code

		/// <summary>
		/// Gets a value indicating the type or kind of this control. You can style the UI by targeting this name in your theme.
		/// </summary>
		string IWisejControl.AppearanceKey => this.AppearanceKey ?? "textlabel";

		/// <summary>
		/// Processes the events fired by the client.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "tap":
					this.OnTap(EventArgs.Empty);
					break;

				case "execute":
					this.PerformClick();
					break;

				default:
					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		/// Render the <see cref="Label"/> on the client.
		/// </summary>
		/// <param name="config">The exposed properties.</param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			config.className = "wisej.web.Label";
			config.padding = this.Padding;
			config.textAlign = this.TextAlign;
			config.borderStyle = this.BorderStyle;
			config.autoToolTip = this.AutoToolTip;
			config.autoEllipsis = this.AutoEllipsis;
			// Casing is applied before escaping, so the HTML and mnemonic rules see the cased
			// text.
			config.text = TextUtils.EscapeTextInternal(this.RenderText, this.AllowHtml, this.UseMnemonic, true);
			// A mnemonic is sent only for plain text. With AllowHtml on, the text is HTML and no
			// access key is extracted. The mnemonic is taken from Text rather than RenderText, so
			// character casing does not affect it.
			config.mnemonic = this.UseMnemonic && !this.AllowHtml ? TextUtils.GetMnemonicInternal(this.Text) : null;

			RenderImage(config);

			// Registers the "execute" event so the client can trigger PerformClick, which
			// OnWebEvent handles.
			config.wiredEvents.Add("execute");
		}

		/// <summary>
		/// Renders the image on the target.
		/// </summary>
		/// <param name="config">Destination to configure.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void RenderImage(dynamic config)
		{
			// Without image settings no icon keys are sent to the client at all, rather than null
			// values.
			if (this._imageSettings == null)
				return;

			config.iconAlign = this.ImageAlign;
			config.icon = this._imageSettings.GetSource("Image");
			config.iconSize = this._imageSettings.GetImageSize();
		}

		#endregion


	}
}

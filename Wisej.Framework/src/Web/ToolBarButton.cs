using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Input;
using Wisej.Base;
using Wisej.Core;
using Wisej.Design;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a selectable button on a <see cref="ToolBar"/> control.
	/// </summary>
	[ApiCategory("Containers/ToolBar")]
	[ToolboxItem(false)]
	[DefaultProperty("Text")]
	[DesignTimeVisible(false)]
	public class ToolBarButton : BindableComponent, ICommandSource
	{
		internal const uint STATE_ENABLED = 0x0001;
		internal const uint STATE_VISIBLE = 0x0002;
		internal const uint STATE_PUSHED = 0x0004;
		internal const uint STATE_CLICKED = 0x0008;
		internal const uint STATE_AUTOSHOWLOADER = 0x0010;
		internal const uint STATE_ALLOWHTML = 0x0020;

		#region Fields

		string _name;
		string _text = String.Empty;
		string _toolTipText = String.Empty;
		ContextMenu _dropDownMenu;
		ToolBarButtonSizeMode _sizeMode;
		string _appearanceKey;
		internal ImagePropertySettings _imageSettings;
		ToolBarButtonStyle _style;
		object _tag;
		Padding _padding = Padding.Empty;
		Padding _margin = Padding.Empty;
		Color _foreColor;
		ICommand _command;

		#endregion

		#region Initialization

		/// <summary>
		/// Initializes a new instance of the <see cref="ToolBarButton"/> class.
		/// </summary>
		public ToolBarButton()
		{
			// New buttons start enabled and visible. Every other state flag starts cleared.
			this.state[STATE_ENABLED | STATE_VISIBLE] = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ToolBarButton"/> class.
		/// </summary>
		public ToolBarButton(string text) : this()
		{
			this._text = text;
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the button is clicked.
		/// </summary>
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.ControlOnClickDescr))]
		public event EventHandler Click
		{
			// Handlers are stored in the component's event list under a string key, and OnClick
			// reads them back with that same key.
			add { this.AddHandler("Click", value); }
			remove { this.RemoveHandler("Click", value); }
		}

		/// <summary>
		/// Raises the <see cref="Click"/> event.
		/// </summary>
		/// <param name="e">
		/// An <see cref="EventArgs"/> that contains the event data.
		/// </param>
		protected internal virtual void OnClick(EventArgs e)
		{
			(Events["Click"] as EventHandler)?.Invoke(this, e);

			if (_command != null)
			{
				// The assignment is deliberate: the button's enabled state is refreshed from
				// CanExecute on every click, and the command runs only when that result is true.
				// Click handlers run first, before the command, whether or not the command can
				// execute.
				if (this.Enabled = CommandManager.CanExecuteCommand(this))
				{
					CommandManager.ExecuteCommand(this);
				}
			}
		}

		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.CommandChangedDescr))]
		public event EventHandler CommandChanged
		{
			add { this.AddHandler("CommandChanged", value); }
			remove { this.RemoveHandler("CommandChanged", value); }
		}

		protected virtual void OnCommandChanged(EventArgs e)
		{
			(Events["CommandChanged"] as EventHandler)?.Invoke(this, e);
		}

		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ToolBarButtonOnPushedChangedDescr))]
		public event EventHandler PushedChanged
		{
			add { this.AddHandler("PushedChanged", value); }
			remove { this.RemoveHandler("PushedChanged", value); }
		}

		protected virtual void OnPushedChanged(EventArgs e)
		{
			(Events["PushedChanged"] as EventHandler)?.Invoke(this, e);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the name of this control.
		/// </summary>
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ToolBarButtonNameDescr))]
		public string Name
		{
			get { return Component.GetComponentName(this, ref _name); }
			set
			{
				// An update is sent only when SetComponentName reports that the name actually
				// changed.
				if (Component.SetComponentName(this, value, ref _name))
				{
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the <see cref="ContextMenu"/> that will be shown when clicking
		/// on the drop down button if the <see cref="ToolBarButton.Style"/> property is set to <see cref="ToolBarButtonStyle.DropDownButton"/>.
		/// </summary>
		/// <value>
		/// The <see cref="T:Wisej.Web.ContextMenu"/> that is displayed when the user clicks a drop-down button on a control bar.
		/// </value>
		[DefaultValue(null)]
		[SRDescription(nameof(SR.ToolBarButtonMenuDescr))]
		public virtual ContextMenu DropDownMenu
		{
			get { return _dropDownMenu; }
			set
			{
				if (_dropDownMenu != value)
				{
					if (_dropDownMenu != null)
					{
						// Release the previous menu's back reference and unsubscribe, otherwise
						// disposing that menu later would still reset this button's DropDownMenu.
						_dropDownMenu.SourceComponent = null;
						_dropDownMenu.Disposed -= dropDownMenu_Disposed;
					}

					if (value != null)
					{
						// A menu can serve only one button at a time. Detaching it from its
						// previous button first clears that button's reference and unsubscribes
						// its Disposed handler, so the old owner doesn't keep pointing at a shared
						// menu.
						if (value.SourceComponent is ToolBarButton)
							((ToolBarButton)value.SourceComponent).DropDownMenu = null;
						value.SourceComponent = this;
						value.Disposed += dropDownMenu_Disposed;
					}

					_dropDownMenu = value;
					this.Update();
				}
			}
		}

		void dropDownMenu_Disposed(object sender, EventArgs e)
		{
			// Clearing through the property setter also removes the SourceComponent link and the
			// Disposed subscription, and it pushes an update to the client.
			this.DropDownMenu = null;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the button is enabled or disabled.
		/// </summary>
		[DefaultValue(true)]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ToolBarButtonEnabledDescr))]
		public virtual bool Enabled
		{
			get
			{
				if (!this.state[STATE_ENABLED])
					return false;

				// Enabled reflects both the local flag and the parent toolbar: a disabled toolbar
				// reports all its buttons as disabled, even though STATE_ENABLED stays true and
				// comes back once the toolbar is enabled again. A button without a parent depends
				// only on its own flag.
				return this.Parent?.Enabled ?? true;
			}
			set
			{
				// The comparison uses the raw flag and not the Enabled getter, so setting true
				// under a disabled parent still records the local value.
				if (this.state[STATE_ENABLED] != value)
				{
					this.state[STATE_ENABLED] = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the size mode of the button accordingly to the content.
		/// </summary>
		/// <value>
		/// One of the <see cref="ToolBarButtonSizeMode"/> values.
		/// </value>
		[DefaultValue(ToolBarButtonSizeMode.Auto)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ToolBarButtonSizeModeDescr))]
		public virtual ToolBarButtonSizeMode SizeMode
		{
			get { return _sizeMode; }
			set
			{
				if (_sizeMode != value)
				{
					_sizeMode = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the <see cref="Text"/> property can contain HTML code.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.AllowHtmlDescr))]
		public virtual bool AllowHtml
		{
			get
			{
				return this.state[STATE_ALLOWHTML];
			}
			set
			{
				if (this.AllowHtml != value)
				{
					this.state[STATE_ALLOWHTML] = value;
					this.Update();
				}
			}
		}


		[Browsable(true)]
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ButtonAutoShowLoaderDescr))]
		public bool AutoShowLoader
		{
			get { return this.state[STATE_AUTOSHOWLOADER]; }
			set
			{
				if (this.AutoShowLoader != value)
				{
					this.state[STATE_AUTOSHOWLOADER] = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a string that contains one or more css style names
		/// that will be combined with the ones normally applied by the control
		/// to define its appearance or behavior.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(null)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ControlAppearanceKeyDescr))]
		public virtual string AppearanceKey
		{
			get { return this._appearanceKey; }
			set
			{
				// An empty string is stored as null, so "" and null count as the same value and
				// don't cause a redundant update.
				if (value == "")
					value = null;

				if (_appearanceKey != value)
				{
					_appearanceKey = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the image to be displayed on the button.
		/// </summary>
		[Localizable(true)]
		[PostbackProperty]
		[SRDescription(nameof(SR.ToolBarButtonImageDescr))]
		public virtual Image Image
		{
			get
			{
				if (_imageSettings != null)
					return _imageSettings.Image;
				return null;
			}
			set { this.ImageSettings.Image = value; }
		}

		/// <summary>
		/// Gets or sets the source url to the image or icon to display in the <see cref="ToolBarButton"/>.
		/// </summary>
		/// <value>
		/// A string specifying the URL of the image to display, data encoded or font icon.
		/// </value>
		/// <remarks>
		/// <para>
		/// <see cref="ImageSource"/> supports url to download .ico, .gif, .png, .jpg and .svg files.
		/// </para>
		/// <para>
		/// Relative Urls are relative to the folder of the main application.
		/// </para>
		/// <para>
		/// For example "favorites.png" will download the image from the <i>@/favorites.png</i> or
		/// <i>@/assets/favorites.png</i> file in the main application folder: "/MyApp/favorites.png"
		/// </para>
		/// <para>
		/// <see cref="ImageSource"/> can also accept font icons and data encoded images with the following syntax:
		/// </para>
		/// <para>
		/// Font Icon: f-[fontfamily]-[unicode] where "f-" is the prefix identifying a font based icon, [fontfamily] must be
		/// one of the registered icon font families loaded in the application, for example "fa solid", "fa regular" or "fa brands"
		/// and finally [unicode] the icon unicode character as a a string of 4 digits in hexadecimal format.
		/// </para>
		/// <para>You can also specify the color and the size of the icon as as optional part of the string prefixing it with /:
		/// for example: f-fa-solid-f2bd/24/red </para>
		/// <para>
		/// Shortcuts to the same icons mentioned above:
		/// </para>
		/// <para>
		/// fa-[name](-regular | -light): a font-awesome icon using the "solid"(default) "regular" or "light" style, optionally you can define
		/// the icon color and size similarly to the font icon.
		/// For example: fa-address-book-regular/24/red
		/// </para>
		/// <para>
		///  octicon-[name]: a github micons icon, optionally you can define the icon color and size similarly to the font icon.
		/// For example: octicon-bookmark /24/red (https://octicons.github.com/icons/)
		/// </para>
		/// </remarks>
		[Localizable(true)]
		[SRDescription(nameof(SR.ToolBarButtonImageSourceDescr))]
		[TypeConverter("Wisej.Design.ImageSourceConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
		[Editor("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual string ImageSource
		{

			get
			{
				if (_imageSettings != null)
					return _imageSettings.ImageSource;
				return null;
			}
			set { this.ImageSettings.ImageSource = value; }
		}

		private bool ShouldSerializeImage()
		{
			return _imageSettings != null && _imageSettings.ShouldSerializeImage();
		}

		private void ResetImage()
		{
			if (_imageSettings != null)
				_imageSettings.ResetImage();
		}

		private bool ShouldSerializeImageSource()
		{
			return _imageSettings != null && _imageSettings.ShouldSerializeImageSource();
		}

		private void ResetImageSource()
		{
			if (_imageSettings != null)
				_imageSettings.ResetImageSource();
		}

		/// <summary>
		/// Gets or sets the index value of the image to display on the <see cref="ToolBarButton"/>.
		/// </summary>
		/// <value>
		/// A zero-based index value that represents the image position in the <see cref="ImageList"/>,
		/// or -1 if no image is displayed.
		/// </value>
		[DefaultValue(-1)]
		[Localizable(true)]
		[SRDescription(nameof(SR.ToolBarButtonImageIndexDescr))]
		[TypeConverter(typeof(ImageIndexConverter))]
		[Editor("Wisej.Design.ImageIndexEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual int ImageIndex
		{
			get
			{
				if (_imageSettings != null)
					return _imageSettings.ImageIndex;
				return -1;
			}
			set { this.ImageSettings.ImageIndex = value; }
		}

		/// <summary>
		/// Gets or sets the key field for an image(Icon, gif, png, or jpg) in the associated <see cref="ImageList"/>.
		/// </summary>
		/// <value>
		/// A string representing the key field for an image in an <see cref="ImageList"/>.
		/// </value>
		[DefaultValue("")]
		[Localizable(true)]
		[SRDescription(nameof(SR.ToolBarButtonImageIndexDescr))]
		[TypeConverter(typeof(ImageKeyConverter))]
		[Editor("Wisej.Design.ImageIndexEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual string ImageKey
		{
			get
			{
				if (_imageSettings != null)
					return _imageSettings.ImageKey;
				return string.Empty;
			}
			set { this.ImageSettings.ImageKey = value; }
		}

		internal ImagePropertySettings ImageSettings
		{
			get
			{
				// The image settings are created lazily. Reading an image property never allocates
				// them, but setting any image property does. Until then, the getters return null,
				// -1 or an empty string.
				if (_imageSettings == null)
					_imageSettings = new ToolButtonImageProperties(this);
				return _imageSettings;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ToolBar Parent
		{
			get
			{
				// The parent is the owner of the bindable component; this cast assumes the owner
				// is always a ToolBar or null.
				return (ToolBar)((IBindableComponent)this).Owner;
			}
			internal set
			{
				((IBindableComponent)this).Owner = value;
			}
		}

		/// <summary>
		/// Gets or sets a value or indicating whether the button is activated.
		/// </summary>
		/// <value>
		/// True if the button is activated, false if it is in its default state.
		/// </value>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ToolBarButtonPushedDescr))]
		public bool Pushed
		{
			get
			{
				return this.state[STATE_PUSHED];
			}
			set
			{
				if (this.Pushed != value)
				{
					this.state[STATE_PUSHED] = value;
					// The client update is queued before PushedChanged is raised, so handlers that
					// change other properties add to the same update.
					this.Update();
					OnPushedChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the button style.
		/// </summary>
		/// <value>
		/// One of the <see cref="ToolBarButtonStyle"/> values.
		/// </value>
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ToolBarButtonStyleDescr))]
		[DefaultValue(ToolBarButtonStyle.PushButton)]
		public virtual ToolBarButtonStyle Style
		{
			get { return _style; }
			set
			{
				if (_style != value)
				{
					_style = value;
                    // New or design-time buttons only need a property update. Once a live button
                    // has been rendered, the client widget class depends on Style (Separator,
                    // SplitButton or Button), so the widget has to be recreated and the toolbar's
                    // button list marked dirty.
                    if (DesignMode || ((IWisejComponent)this).IsNew)
                    {
                        this.Update();
                    }
                    else
					if (this.Parent is ToolBar toolbar)
					{
						// the style cannot be changed unless the button is recreated.
						this.Recreate();
						toolbar.Invalidate();
						toolbar.Buttons.IsDirty = true;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets an object that contains data about the control.
		/// </summary>
		/// <value>
		/// An <see cref="Object"/> that contains data about the control. The default is a null reference (Nothing in Visual Basic).
		/// </value>
		[DefaultValue(null)]
		[Localizable(false)]
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.ControlTagDescr))]
		[TypeConverter(typeof(System.ComponentModel.StringConverter))]
		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		/// <summary>
		/// Gets or sets the button caption.
		/// </summary>
		/// <value>The text shown in the button.</value>
		[Localizable(true)]
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ToolBarButtonTextDescr))]
		public virtual string Text
		{
			get { return _text; }
			set
			{
				// Null is normalized to an empty string, so Text never returns null. The same rule
				// applies to ToolTipText.
				value = value ?? String.Empty;
				if (_text != value)
				{
					_text = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// A text that will be displayed as a tool tip.
		/// </summary>
		/// <value>The text shown in the tool tip.</value>
		[Localizable(true)]
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ToolBarButtonToolTipTextDescr))]
		public virtual string ToolTipText
		{
			get { return this._toolTipText; }
			set
			{
				value = value ?? String.Empty;
				if (_toolTipText != value)
				{
					_toolTipText = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the button is visible or hidden.
		/// </summary>
		[Localizable(true)]
		[DefaultValue(true)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ToolBarButtonVisibleDescr))]
		public virtual bool Visible
		{
			get
			{
				return this.state[STATE_VISIBLE];
			}
			set
			{
				if (this.Visible != value)
				{
					this.state[STATE_VISIBLE] = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the amount of space between the outer edge of the control and the content.
		/// </summary>
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.ControlPaddingDescr))]
		public virtual Padding Padding
		{
			get
			{
				return _padding;
			}
			set
			{
				if (_padding != value)
				{
					_padding = value;
					this.Update();
				}
			}
		}
		private bool ShouldSerializePadding()
		{
			return this.Padding != Padding.Empty;
		}
		private void ResetPadding()
		{
			this.Padding = Padding.Empty;
		}

		/// <summary>
		/// Gets or sets the space around the button.
		/// </summary>
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.ControlMarginDescr))]
		public virtual Padding Margin
		{
			get
			{
				return _margin;
			}
			set
			{
				if (_margin != value)
				{
					_margin = value;
					this.Update();
				}
			}
		}
		private bool ShouldSerializeMargin()
		{
			return this.Margin != Padding.Empty;
		}
		private void ResetMargin()
		{
			this.Margin = Padding.Empty;
		}

		/// <summary>
		/// Gets or sets the foreground color of the control.
		/// </summary>
		/// <value>
		/// A <see cref="Color"/> that represents the foreground color of the control.
		/// The default is <see cref="Control.DefaultForeColor"/>.
		/// </value>
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ControlForeColorDescr))]
		public virtual Color ForeColor
		{
			get
			{
				return _foreColor;
			}
			set
			{
				if (_foreColor != value)
				{
					_foreColor = value;
					this.Update();
				}
			}
		}

		private bool ShouldSerializeForeColor()
		{
			return !_foreColor.IsEmpty;
		}

		private void ResetForeColor()
		{
			this.ForeColor = Color.Empty;
		}

		[Bindable(true)]
		[DefaultValue(null)]
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.CommandDescr))]
		public ICommand Command
		{
			get
			{
				return _command;
			}
			set
			{
				if (_command != value)
				{
					if (_command != null)
					{
						_command.CanExecuteChanged -= this.Command_CanExecuteChanged;
					}

					_command = value;

					if (_command != null)
					{
						_command.CanExecuteChanged += this.Command_CanExecuteChanged;
					}

					OnCommandChanged(EventArgs.Empty);
					// Registration happens on every change, including when the command is set to
					// null.
					Wisej.Web.Application.CommandManager.RegisterCommandSource(this);
				}

				// This runs even when the same command is assigned again, so reassigning it also
				// resyncs Enabled with CanExecute.
				if (_command != null)
				{
					this.Enabled = CommandManager.CanExecuteCommand(this);
				}
			}
		}

		/// <summary>
		/// The command raises CanExecuteChanged; the button reflects the new result in Enabled,
		/// which sends an update to the client through the setter.
		/// </summary>
		private void Command_CanExecuteChanged(object sender, EventArgs e)
		{
			if (_command != null)
			{
				this.Enabled = CommandManager.CanExecuteCommand(this);
			}
		}

		#endregion

		#region Methods

		protected bool ValidateActiveControl()
		{
			return this.Parent?.ValidateActiveControl() ?? false;
		}

		/// <summary>
		/// Simulates a mouse-click on the button.
		/// </summary>
		public virtual void PerformClick()
		{
			// prevent stack-overflow if OnClick is called again inside OnClick(EventArgs) or
			// inside OnButtonClick(ToolBarButtonClickEventArgs).
			if (this.state[STATE_CLICKED])
			{
				return;
			}

			this.state[STATE_CLICKED] = true;
			try
			{
				// For toggle buttons, Pushed is flipped before the handlers run, so Click and
				// ButtonClick observe the new state, and PushedChanged fires ahead of both.
				if (this.Style == ToolBarButtonStyle.ToggleButton)
				{
					this.Pushed = !this.Pushed;
				}

				this.OnClick(EventArgs.Empty);

				var toolBar = this.Parent;
				// A detached button still raises its own Click, but no toolbar ButtonClick is
				// raised.
				if (toolBar == null)
				{
					return;
				}

				toolBar.OnButtonClick(new ToolBarButtonClickEventArgs(this));
			}
			finally
			{
				this.state[STATE_CLICKED] = false;
			}
		}

		#endregion

		/// <summary>
		/// Releases the unmanaged resources used and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// true to release both managed and unmanaged resources; false to release only unmanaged resources.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Detach from the owning toolbar's collection so the toolbar doesn't keep a
				// disposed button.
				if (this.Parent != null)
					this.Parent.Buttons.Remove(this);

				if (this.Command != null)
				{
					Wisej.Web.Application.CommandManager.UnegisterCommandSource(this);
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Updates the control in the user interface.
		/// </summary>
		public override void Update()
		{
			base.Update();

			// At design time, the whole toolbar is refreshed so the designer surface reflects
			// layout changes to this button.
			if (((IWisejComponent)this).DesignMode)
			{
				this.Parent?.Refresh();
			}
		}

		public override string ToString()
		{
			return GetType().FullName + ", Text: " + Text + ", Style: " + Style.ToString("G");
		}

		protected override void OnAddReferences(IList items)
		{
			base.OnAddReferences(items);

			// The drop-down menu is reported as a referenced component, so it stays registered
			// with the client together with the button, which refers to it by Id.
			if (_dropDownMenu != null)
				items.Add(_dropDownMenu);
		}

		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			// A separator sends only its visibility, size mode and appearance. Text, image, menu
			// and state are not rendered for separators.
			if (this.Style == ToolBarButtonStyle.Separator)
			{
				config.className = "wisej.web.toolbar.Separator";
				config.visible = this.Visible;

				config.sizeMode = this.SizeMode;
			}
			else
			{
				// The button can be a button or at splitbutton.
				config.className = this.Style == ToolBarButtonStyle.DropDownButton ?
					"wisej.web.toolbar.SplitButton" : "wisej.web.toolbar.Button";

				config.name = this.Name;
				config.label = TextUtils.EscapeTextInternal(Text, AllowHtml, false, false);
				config.@checked = this.Pushed;
				config.visible = this.Visible;
				config.enabled = this.Enabled;
				config.sizeMode = this.SizeMode;
				config.textColor = this.ForeColor;
				config.autoShowLoader = this.AutoShowLoader;

				if (this.Parent != null)
				{
					// Tooltips are sent only when the parent toolbar shows them. Tooltip text is
					// always escaped, without HTML, regardless of AllowHtml, which applies only to
					// the label.
					config.toolTipText = (Parent.ShowToolTips) ? TextUtils.EscapeTextInternal(ToolTipText, false, false, true) : null;
					config.iconPosition = Parent.TextAlign == ToolBarTextAlign.Underneath ? "top" : "left";
				}

				config.margin = this.Margin;
				config.padding = this.Padding;

				switch (this.Style)
				{
					case ToolBarButtonStyle.PushButton:
						// A push button with a menu shows an arrow. A drop-down button uses the
						// split-button widget, which has its own arrow. A toggle button never
						// sends the menu.
						config.showArrow = (_dropDownMenu != null);
						config.buttonMenu = ((IWisejComponent)_dropDownMenu)?.Id;
						break;

					case ToolBarButtonStyle.DropDownButton:
						config.buttonMenu = ((IWisejComponent)_dropDownMenu)?.Id;
						break;
				}

				if (_imageSettings != null)
				{
					config.icon = _imageSettings.GetSource("Image");
					config.iconSize = _imageSettings.GetImageSize();
				}
			}

			config.appearance = this.AppearanceKey;
		}

		#region ToolButtonImageProperties

		/// <summary>
		/// Manages the image properties.
		/// </summary>
		private class ToolButtonImageProperties : ImagePropertySettings
		{
			private ToolBarButton button;

			public ToolButtonImageProperties(ToolBarButton owner) : base(owner)
			{
				button = owner;
			}

			public override ImageList ImageList
			{
				get
				{
					// Images are always resolved through the parent toolbar's ImageList. The
					// setter ignores assignments, and a detached button has no ImageList.
					if (button != null && button.Parent != null)
						return button.Parent.ImageList;
					return null;
				}
				set { }
			}

			protected override void Update()
			{
				base.Update();

				// Any change in the image settings triggers an update of the owning button, so the
				// client gets the new icon.
				button?.Update();
			}
		}

		#endregion
	}
}

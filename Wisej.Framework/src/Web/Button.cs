using System;
using System.Text.Json;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using Wisej.Core;
using Wisej.Base;
namespace Wisej.Web {
	/// <summary>
	/// Serves as the base class for controls that are rendered as buttons.
	/// </summary>
	[ToolboxItem(true)]
	[DefaultEvent("Click")]
	[ToolboxBitmap(typeof(System.Windows.Forms.Control), "Button.bmp")]
	[SRDescription(nameof(SR.DescriptionButton))]
	[Designer("Wisej.Design.ButtonDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	[ApiCategory("Buttons")]
	public class Button : ButtonBase, IButtonControl, IWisejControl {
		const ulong StateClickingInternal = 1UL << 2;
		const ulong StateAutoToolTipExplicitlySet = 1UL << 24;
		const ulong StateValidateOnButtonClick = 1UL << 43;
		const ulong StateAutoToolTip = 1UL << 49;
		const uint ButtonStateRepeat = 1u << 16;

		Shortcut _shortcut;
		DialogResult _dialogResult;
		ContextMenu _menu;
		int? _imageSpacing;
		BorderStyle _borderStyle = BorderStyle.Solid;
		Display _display;

		/// <summary>
		/// Initializes a new instance of the <see cref="Button"/> class.
		/// </summary>
		public Button() {
			// Keeps the initial mode in line with the GrowOnly value declared as the default of
			// AutoSizeMode.
			SetAutoSizeMode(AutoSizeMode.GrowOnly);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Button"/> class.
		/// </summary>
		/// <param name="text">The Button text.</param>
		/// <param name="onClick">The Button Click event handler.</param>
		public Button(string text, Action<object, EventArgs> onClick = null) : this() {
			this.Text = text;
			// The handler is wrapped so that the Action can be attached to the Click event.
			if (onClick != null)
				this.Click += (sender, e) => onClick(sender, e);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Button"/> class.
		/// </summary>
		/// <param name="text">The Button text.</param>
		/// <param name="location">The Button's location.</param>
		/// <param name="size">The Button's size.</param>
		/// <param name="onClick">The Button Click event handler.</param>
		public Button(string text, Point location, Size size, Action<object, EventArgs> onClick = null) : this(text, onClick) {
			this.Location = location;
			this.Size = size;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Button"/> class.
		/// </summary>
		/// <param name="text">The Button text.</param>
		/// <param name="ImageSource">The source of the Button image.</param>
		/// <param name="location">The Button's location.</param>
		/// <param name="size">The Button's size.</param>
		/// <param name="onClick">The Button Click event handler.</param>
		public Button(string text, string ImageSource, Point location, Size size, Action<object, EventArgs> onClick = null) : this(text, onClick) {
			this.ImageSource = ImageSource;
			this.Location = location;
			this.Size = size;
		}

		/// <summary>
		/// Occurs when the user clicks an item on the button.
		/// </summary>
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.ButtonOnItemClickedDescr))]
		public event MenuButtonItemClickedEventHandler ItemClicked {
			add => this.AddHandler(nameof(ItemClicked), value);
			remove => this.RemoveHandler(nameof(ItemClicked), value);
		}

		/// <summary>
		/// Raises the <see cref="ItemClicked"/> event.
		/// </summary>
		/// <param name="e">A <see cref="MenuButtonItemClickedEventArgs"/> that contains the event data.</param>
		protected virtual void OnItemClick(MenuButtonItemClickedEventArgs e) {
			var handler = (MenuButtonItemClickedEventHandler)this.Events[nameof(ItemClicked)];
			handler?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when the menu collapses.
		/// </summary>
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.ButtonOnMenuCollapseDescr))]
		public event EventHandler MenuCollapse {
			add => this.AddHandler(nameof(MenuCollapse), value);
			remove => this.RemoveHandler(nameof(MenuCollapse), value);
		}

		/// <summary>
		/// Raises the <see cref="MenuCollapse"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnMenuCollapse(EventArgs e) {
			var handler = (EventHandler)this.Events[nameof(MenuCollapse)];
			handler?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs just before the menu displays.
		/// </summary>
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.ButtonOnMenuPopupDescr))]
		public event EventHandler MenuPopup {
			add => this.AddHandler(nameof(MenuPopup), value);
			remove => this.RemoveHandler(nameof(MenuPopup), value);
		}

		/// <summary>
		/// Raises the <see cref="MenuPopup"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnMenuPopup(EventArgs e) {
			var handler = (EventHandler)this.Events[nameof(MenuPopup)];
			handler?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Control.BindingContextChanged" /> event.
		/// </summary>
		/// <param name="e">A <see cref="EventArgs" /> that contains the event data.</param>
		protected override void OnBindingContextChanged(EventArgs e) {
			base.OnBindingContextChanged(e);
			// Forwards the change so that the menu, which is not a child control, follows the
			// button's binding context.
			if (_menu != null) {
				_menu.OnParentBindingContextChanged(e);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control's tooltip is displayed automatically, if one has been set.
		/// </summary>
		/// <value>
		///   <see langword="true"/> to display the control's tooltip automatically; otherwise <see langword="false"/>. The default is <see langword="false"/>.
		/// </value>
		[Browsable(true)]
		[DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ControlAutoToolTipDescr))]
		public bool AutoToolTip {
			get => this.state[StateAutoToolTip];
			set {
				if (this.AutoToolTip != value) {
					this.state[StateAutoToolTip] = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the auto size behavior of the control.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(AutoSizeMode.GrowOnly)]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.ControlAutoSizeModeDescr))]
		public new AutoSizeMode AutoSizeMode {
			get => GetAutoSizeMode();
			set {
				if (this.AutoSizeMode != value) {
					SetAutoSizeMode(value);
					// Asks the parent to lay the button out again so that the new mode takes
					// effect.
					this.Parent?.PerformLayout(this, PropertyNames.AutoSize);
				}
			}
		}

		/// <summary>
		/// Gets or sets the border style of the control.
		/// </summary>
		[DefaultValue(BorderStyle.Solid)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ButtonBorderDescr))]
		public BorderStyle BorderStyle {
			get => _borderStyle;
			set {
				if (_borderStyle != value) {
					_borderStyle = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value specifying the key that will act as the shortcut key for the control.
		/// </summary>
		[DefaultValue(Shortcut.None)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ButtonShortCutDescr))]
		public Shortcut Shortcut {
			get => _shortcut;
			set {
				if (_shortcut != value) {
					_shortcut = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the value returned to the parent form when the button is clicked.
		/// </summary>
		[DefaultValue(DialogResult.None)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ButtonDialogResultDescr))]
		public virtual DialogResult DialogResult {
			get => _dialogResult;
			set => _dialogResult = value;
		}

		/// <summary>
		/// Gets the collection of menu item objects for the menu.
		/// </summary>
		[MergableProperty(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.MenuMenuItemsDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		new public Menu.MenuItemCollection MenuItems {
			get {
				// The menu is created on first access and wired to this button's events. From then
				// on _menu stays non-null until the button is disposed.
				if (_menu == null) {
					_menu = new ContextMenu() { SourceControl = this };
					_menu.Popup += this.MenuItems_MenuPopup;
					_menu.Collapse += this.MenuItems_MenuCollapse;
					_menu.MenuItemClicked += this.MenuItems_MenuItemClicked;
				}

				return _menu.MenuItems;
			}
		}

		/// <summary>
		/// Handles the <see cref="ContextMenu.Popup"/> event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuItems_MenuPopup(object sender, EventArgs e) {
			this.OnMenuPopup(e);
		}

		/// <summary>
		/// Handles the <see cref="ContextMenu.Collapse"/> event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuItems_MenuCollapse(object sender, EventArgs e) {
			this.OnMenuCollapse(e);
		}

		/// <summary>
		/// Handles the <see cref="ContextMenu.MenuItemClicked"/> event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuItems_MenuItemClicked(object sender, MenuItemEventArgs e) {
			this.OnItemClick(new MenuButtonItemClickedEventArgs(e.MenuItem));
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="Menu" /> has any <see cref="Menu.MenuItems" />.
		/// </summary>
		private bool HasMenuItems {
			// True only when the menu exists and holds items; reading MenuItems alone does not
			// make this true.
			get { return _menu != null && _menu.IsParent; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the button repeats the Click event if the user holds the mouse button down.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ButtonRepeatDescr))]
		public bool Repeat {
			get => this.buttonState[ButtonStateRepeat];
			set {
				if (this.Repeat != value) {
					this.buttonState[ButtonStateRepeat] = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the space between the button's text and its image.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ButtonImageSpacingDescr))]
		public int? ImageSpacing {
			get => _imageSpacing;
			set {
				if (_imageSpacing != value) {
					_imageSpacing = value;
					this.Update();

					// As with Display, the parent lays the button out again only while AutoSize is
					// on.
					if (AutoSize) {
						this.Parent?.PerformLayout(this, "ImageSpacing");
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating what the control will display.
		/// </summary>
		/// <remarks>The default is <see cref="Display.Both"/>.</remarks>
		[ResponsiveProperty]
		[DefaultValue(Display.Both)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ButtonDisplayDescr))]
		public virtual Display Display {
			get => _display;
			set {
				if (_display != value) {
					_display = value;
					this.Update();

					// The flag is cleared only when the button shows just an icon, and set for
					// every other Display value.
					this.state[StateAutoToolTipExplicitlySet] = !(value == Display.Icon);

					// A relayout is requested only while AutoSize is on, because only then does
					// the preferred size affect the bounds.
					if (AutoSize) {
						this.Parent?.PerformLayout(this, "Display");
					}
				}
			}
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="ButtonBase"/> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing"><see langword="true" /> to release both managed and unmanaged resources; <see langword="false" /> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);

			// Called even when _menu is null and when disposing is false.
			ComponentManager.Unregister(_menu);

			// The menu is disposed and released only on an explicit Dispose.
			if (disposing && _menu != null) {
				_menu.MenuItemClicked -= this.MenuItems_MenuItemClicked;
				_menu.Dispose();
				_menu = null;
			}
		}

		/// <summary>
		/// Raises the <see cref="Control.Click"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnClick(EventArgs e) {
			// The form's DialogResult is assigned before the Click handlers run, so a handler sees
			// it and can overwrite it.
			var form = FindForm();
			if (form != null) {
				form.DialogResult = _dialogResult;
			}

			base.OnClick(e);
		}

		/// <summary>
		/// Generates a <see cref="Control.Click"/> event for the button.
		/// </summary>
		public override void PerformClick() {
			// Guards against reentry, so a PerformClick issued from inside a Click handler on this
			// same button is ignored.
			if (this.state[StateClickingInternal])
				return;

			this.state[StateClickingInternal] = true;

			try {
				// When the flag is set and the button can take focus, the result of the earlier
				// validation is used as it stands. Otherwise the active control is validated now.
				if (this.state[StateValidateOnButtonClick] && this.Focusable) {
					if (!this.ValidationCancelled) {
						OnClick(EventArgs.Empty);
					}
				}
				else {
					bool wasCancelled;
					this.ValidationCancelled = false;
					var validated = ValidateActiveControl(out wasCancelled, true);
					// Click is raised when nothing was cancelled and either validation passed or
					// wasCancelled is reported.
					if (!this.ValidationCancelled && (validated || wasCancelled)) {
						OnClick(EventArgs.Empty);
					}
				}
			}
			finally {
				// Reset in finally so that an exception in a handler does not leave the button
				// unable to be clicked again.
				this.state[StateClickingInternal] = false;
			}
		}

		/// <summary>
		/// Returns the preferred size.
		/// </summary>
		/// <param name="proposedSize">The proposed size.</param>
		/// <returns>The preferred size.</returns>
		internal override Size GetPreferredSizeCore(Size proposedSize) {
			// Start from the base preferred size plus a fixed allowance of 14 pixels in width and
			// 1 in height, then add padding, the menu arrow and the image.
			var size = new Size(14, 1);
			var proposed = base.GetPreferredSizeCore(proposedSize);
			proposed += size;

			// Any theme lookup that throws leaves the size computed so far, which is at least the
			// base size plus the fixed allowance.
			try {
				var theme = this.GetTheme();
				var padding = theme.GetPadding(this);

				proposed.Width += padding.Horizontal;
				proposed.Height += padding.Vertical;

				// add space for the menu control.
				proposed.Width += GetDownArrowWidth();

				// increase the size for the button's image, to contain both, the image and the text.
				if (_imageSettings != null && this.Display != Display.Label && (_imageSettings.GetSource("Image") != null)) {
					// The image only counts when Display is not Label and an "Image" source is
					// set; with Display.Label the text alone sizes the button.
					int width = 0, height = 0;
					var key = ((IWisejControl)this).AppearanceKey;
					var imageKey = key + "/icon";

					// get image size.
					object imageSize = _imageSettings.GetImageSize() ?? (object)theme.GetSize(this, "iconSize");

					// An explicit ImageSpacing wins over the theme's "iconSpacing"; a value of 0
					// is kept as 0, not replaced by the theme value.
					var spacing = _imageSpacing ?? theme.GetProperty<int>(key, "iconSpacing");
					// With no usable image size, the theme icon size is used with a floor of 16 in
					// each direction, e.g. a theme width of 12 becomes 16.
					if (imageSize == null || imageSize.Equals(Size.Empty)) {
						width = Math.Max(16, theme.GetWidth(imageKey));
						height = Math.Max(16, theme.GetHeight(imageKey));
					}
					else {
						width = ((Size)imageSize).Width;
						height = ((Size)imageSize).Height;
					}

					var margin = theme.GetMargin(imageKey);
					var imagePadding = theme.GetPadding(imageKey);

					switch (this.TextImageRelation) {
						// In Overlay mode the image is drawn over the text, so it adds no space.
						case TextImageRelation.Overlay:
							break;
						case TextImageRelation.ImageAboveText:
						case TextImageRelation.TextAboveImage:
							// Stacked layouts grow only in height, e.g. a 16 pixel icon with
							// margin 2, padding 0 and spacing 4 adds 22.
							proposed.Height += height + margin.Vertical + imagePadding.Vertical + spacing;
							break;
						case TextImageRelation.ImageBeforeText:
						case TextImageRelation.TextBeforeImage:
							// Side by side layouts grow only in width, by the same sum taken
							// horizontally.
							proposed.Width += width + margin.Horizontal + imagePadding.Horizontal + spacing;
							break;
					}
				}
			}
			catch {
				; // theme not loaded at the design time.
			}

			return proposed;
		}

		/// <summary>
		/// Gets the width of the down arrow image.
		/// </summary>
		/// <returns></returns>
		internal virtual int GetDownArrowWidth() {
			// No width is reserved unless the menu actually holds items; an empty menu created by
			// reading MenuItems adds nothing.
			if (!this.HasMenuItems)
				return 0;

			var theme = this.GetTheme();
			var key = ((IWisejControl)this).AppearanceKey;

			var margin = theme.GetInsets(key + "/arrow", "default", true);
			var arrowWidth = Math.Max(theme.GetWidth(key + "/arrow"), theme.GetWidth(key + "/arrow/icon"));
			// The arrow area is never narrower than 24 pixels. For example, an arrow 10 wide with
			// insets of 4 gives 10 + 4 + 2 = 16, which is raised to 24.
			return Math.Max(24, arrowWidth + margin.Horizontal + 2);
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString() {
			return base.ToString() + ", Text: " + this.Text;
		}

		/// <summary>
		/// An explicit AppearanceKey takes priority. Otherwise a button with menu items is themed
		/// as "menubutton", which also changes the keys used to size the arrow and icon.
		/// </summary>
		string IWisejControl.AppearanceKey => this.AppearanceKey ?? (this.HasMenuItems ? "menubutton" : "button");

		/// <summary>
		/// Adds additional references to the list.
		/// </summary>
		/// <param name="items">The list of related components to include with the control itself.</param>
		protected override void OnAddReferences(IList items) {
			base.OnAddReferences(items);

			// NOTE: be sure to add the child controls to the items list
			// or they won't be rendered when the app uses lazy rendering mode.
			if (_menu != null) {
				// The menu is added so that it is rendered together with the button.
				items.Add(_menu);
			}
		}

		/// <summary>
		/// Renders the client component.
		/// </summary>
		/// <param name="config">Contains the initialization parameters for the control.</param>
		protected override void OnWebRender(object config) {
			base.OnWebRender(config);

			var instance = (IWisejControl)this;
			dynamic cfg = config;

			cfg.className = "wisej.web.Button";
			cfg.display = this.Display;
			cfg.textAlign = this.TextAlign;
			cfg.borderStyle = this.BorderStyle;
			cfg.iconSpacing = this.ImageSpacing;
			cfg.autoToolTip = this.AutoToolTip;
			cfg.shortcut = TranslateShortcut(this.Shortcut);

			// In the designer only the arrow flag is sent. Repeat and the menu reference are sent
			// only at run time.
			if (instance.DesignMode) {
				cfg.showArrow = HasMenuItems;
			}
			else {
				cfg.repeat = this.Repeat;
				// Null is sent explicitly when there are no items, so the browser drops any menu
				// it was given earlier.
				if (HasMenuItems)
					cfg.buttonMenu = ((IWisejComponent)_menu).Id;
				else
					cfg.buttonMenu = null;
			}
		}

		string TranslateShortcut(Shortcut shortcut) {
			// None is sent as null, which means the button has no shortcut.
			if (shortcut == Shortcut.None)
				return null;

			// Inserts "+" after each modifier name, e.g. CtrlShiftA becomes "Ctrl+Shift+A".
			return shortcut.ToString()
				.Replace("Ctrl", "Ctrl+")
				.Replace("Shift", "Shift+")
				.Replace("Alt", "Alt+");
		}
	}
}

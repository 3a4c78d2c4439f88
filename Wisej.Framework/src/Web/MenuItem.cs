using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Text;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	[DefaultEvent("Click")]
	[DefaultProperty("Text")]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	[System.ComponentModel.Designer("Wisej.Design.MenuItemDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	[ApiCategory("Menus")]
	public class MenuItem : Menu, ICloneable, ICommandSource
	{
		private static Form[] _emptyMdiForms = new Form[0];

		private const uint STATE_VISIBLE = 0x0002;
		private const uint STATE_CHECKED = 0x0004;
		private const uint STATE_ENABLED = 0x0008;
		private const uint STATE_ALLOWHTML = 0x0010;
		private const uint STATE_RADIOCHECK = 0x0020;
		private const uint STATE_SHOWSHORTCUT = 0x0040;
		private const uint STATE_MDILIST = 0x0080;
		private const uint STATE_INONCLICK = 0x0400;
		private const uint STATE_AUTOSHOWLOADER = 0x0800;
		private const uint STATE_CREATED = 0x2000;

		private int _mergeOrder;
		private MenuMerge _mergeType;
		private Shortcut _shortcut;
		private string _text;
		private MenuItemSizeMode _sizeMode;
		internal ImagePropertySettings _iconSettings = null;
		private Color _foreColor = Color.Empty;
		private Color _backColor = Color.Empty;
		private Font _font;
		private CharacterCasing _characterCasing = CharacterCasing.Normal;
		private ICommand _command = null;

		/// <summary>
		/// Constructs a new menu item.
		/// </summary>

		public MenuItem()
			: this(MenuMerge.Add, 0, Shortcut.None, null, null, null, null, null) { }


		/// <summary>
		/// Constructs an updated menu item.
		/// </summary>
		public MenuItem(string text)
			: this(MenuMerge.Add, 0, Shortcut.None, text, null, null, null, null) { }

		/// <summary>
		/// Constructs an updated menu item.
		/// </summary>
		public MenuItem(string text, System.EventHandler onClick)
			: this(MenuMerge.Add, 0, Shortcut.None, text, onClick, null, null, null) { }

		/// <summary>
		/// Constructs an updated menu item.
		/// </summary>
		public MenuItem(string text, System.EventHandler onClick, Shortcut shortcut)
			: this(MenuMerge.Add, 0, shortcut, text, onClick, null, null, null) { }

		/// <summary>
		/// Constructs an updated menu item.
		/// </summary>
		public MenuItem(string text, MenuItem[] items)
			: this(MenuMerge.Add, 0, Shortcut.None, text, null, null, null, items) { }

		/// <summary>
		/// Constructs an updated menu item.
		/// </summary>
		public MenuItem(MenuMerge mergeType, int mergeOrder, Shortcut shortcut, string text, System.EventHandler onClick, System.EventHandler onPopup, System.EventHandler onSelect, MenuItem[] items)
			: base(items)
		{
			this.MergeType = mergeType;
			this.MergeOrder = mergeOrder;
			this.Shortcut = shortcut;
			this.Text = text;
			if (onClick != null)
				this.Click += onClick;
			if (onPopup != null)
				this.Popup += onPopup;
			if (onSelect != null)
				this.Select += onSelect;
			if (items != null && items.Length > 0)
				this.MenuItems.AddRange(items);
			// Applied after the optional handlers and child items are attached, so every
			// constructor overload starts visible, enabled and showing its shortcut regardless of
			// which arguments were passed.
			menuState[STATE_VISIBLE | STATE_ENABLED | STATE_SHOWSHORTCUT] = true;
		}

		/// <summary>
		/// Occurs when the menu item is clicked or selected using a shortcut key or access key defined for the menu item.
		/// </summary>
		[SRDescription("MenuItemOnClickDescr")]
		public event EventHandler Click
		{
			add { this.AddHandler("Click", value); }
			remove { this.RemoveHandler("Click", value); }
		}

		/// <summary>
		/// Occurs just as the drop-down menu is displayed.
		/// </summary>
		[SRDescription("MenuItemOnInitDescr")]
		public event EventHandler Popup
		{
			add { this.AddHandler("Popup", value); }
			remove { this.RemoveHandler("Popup", value); }
		}

		/// <summary>
		/// Occurs when the mouse cursor is over the menu item.
		/// </summary>
		[SRDescription("MenuItemOnSelectDescr")]
		public event EventHandler Select
		{
			add { this.AddHandler("Select", value); }
			remove { this.RemoveHandler("Select", value); }
		}

		/// <summary>
		/// Occurs when the menu item text is changed.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("MenuItemOnTextChangedDescr")]
		public event EventHandler TextChanged
		{
			add { this.AddHandler("TextChanged", value); }
			remove { this.RemoveHandler("TextChanged", value); }
		}

		/// <summary>
		/// Occurs when the menu item fore color is changed.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("MenuItemOnForeColorChangedDescr")]
		public event EventHandler ForeColorChanged
		{
			add { this.AddHandler("ForeColorChanged", value); }
			remove { this.RemoveHandler("ForeColorChanged", value); }
		}

		/// <summary>
		/// Occurs when the menu item back color is changed.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("MenuItemOnBackColorChangedDescr")]
		public event EventHandler BackColorChanged
		{
			add { this.AddHandler("BackColorChanged", value); }
			remove { this.RemoveHandler("BackColorChanged", value); }
		}

		/// <summary>
		/// Occurs when the menu item font is changed.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("MenuItemOnFontChangedDescr")]
		public event EventHandler FontChanged
		{
			add { this.AddHandler("FontChanged", value); }
			remove { this.RemoveHandler("FontChanged", value); }
		}

		/// <summary>
		/// Occurs when the <see cref="Checked"/> property has been changed (after <see cref="OnCheckedChanged(EventArgs)"/> is called).
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("MenuItemCheckedChangedDescr")]
		public event EventHandler CheckedChanged
		{
			add { this.AddHandler("CheckedChanged", value); }
			remove { this.RemoveHandler("CheckedChanged", value); }
		}

		/// <summary>
		/// Called when the <see cref="Checked"/> property has been changed.
		/// </summary>
		protected virtual void OnCheckedChanged(EventArgs e) =>
			((EventHandler)Events["CheckedChanged"])?.Invoke(this, e);


		/// <summary>
		/// Called when the item is clicked.  Fires the <see cref="Click"/> event.
		/// </summary>
		protected virtual void OnClick(EventArgs e)
		{
			// The top-level menu is notified before the item's own Click handlers and the command
			// run, so MenuItemClicked subscribers always see the click first.
			GetTopLevelMenu()?.RaiseMenuItemClicked(this);
			((EventHandler)Events["Click"])?.Invoke(this, e);

			// execute the command when it is set and can be executed.
			if (_command != null)
			{
				// force getting the Enabled value from
				// the command, it might not fire a property
				// changed event if the value doesn't change.
				if (Enabled = CommandManager.CanExecuteCommand(this))
					CommandManager.ExecuteCommand(this);
			}
		}

		/// <summary> Invokes <see cref="OnPopup(EventArgs)"/> </summary>
		protected virtual void OnInitMenuPopup(EventArgs e) => OnPopup(e);

		/// <summary>
		/// Called just before the drop-down window is made visible.  Fires the <see cref="Popup"/> event.
		/// </summary>
		protected virtual void OnPopup(EventArgs e) =>
			((EventHandler)Events["Popup"])?.Invoke(this, e);

		/// <summary>
		/// Called when the menu is selected.  Fires the <see cref="Select"/> event.
		/// </summary>
		protected virtual void OnSelect(EventArgs e) =>
			((EventHandler)Events["Select"])?.Invoke(this, e);

		/// <summary>
		/// Called when the menu item text is changed.  Fires the <see cref="TextChanged"/> event.
		/// </summary>
		protected virtual void OnTextChanged(EventArgs e) =>
			((EventHandler)Events["TextChanged"])?.Invoke(this, e);

		/// <summary>
		/// Called when the menu item fore color is changed.  Fires the <see cref="ForeColorChanged"/> event.
		/// </summary>
		protected virtual void OnForeColorChanged(EventArgs e) =>
			((EventHandler)Events["ForeColorChanged"])?.Invoke(this, e);

		/// <summary>
		/// Called when the menu item back color is changed.  Fires the <see cref="BackColorChanged"/> event.
		/// </summary>
		protected virtual void OnBackColorChanged(EventArgs e) =>
			((EventHandler)Events["BackColorChanged"])?.Invoke(this, e);

		/// <summary>
		/// Called when the menu item font is changed.  Fires the <see cref="FontChanged"/> event.
		/// </summary>
		protected virtual void OnFontChanged(EventArgs e) =>
			((EventHandler)Events["FontChanged"])?.Invoke(this, e);

		/// <summary>
		/// Occurs when a menu item in the hierarchy is clicked.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event MenuItemEventHandler MenuItemClicked
		{
			add { base.MenuItemClicked += value; }
			remove { base.MenuItemClicked -= value; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="Command"/> property has changed.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("CommandChangedDescr")]
		public event EventHandler CommandChanged
		{
			add { this.AddHandler("CommandChanged", value); }
			remove { this.RemoveHandler("CommandChanged", value); }
		}

		/// <summary>
		/// Called when the <see cref="Command"/> property has been changed.
		/// </summary>
		protected virtual void OnCommandChanged(EventArgs e) =>
			((EventHandler)Events["CommandChanged"])?.Invoke(this, e);

		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[Browsable(true)]
		[SRDescription("MenuItemAutoShowLoaderDescr")]
		public bool AutoShowLoader
		{
			get { return menuState[STATE_AUTOSHOWLOADER]; }
			set
			{
				if (AutoShowLoader != value)
				{
					menuState[STATE_AUTOSHOWLOADER] = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a flag indicating whether the <see cref="Text"/> can have embedded html.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatAppearance")]
		[SRDescription("AllowHtmlDescr")]
		public bool AllowHtml
		{
			get { return menuState[STATE_ALLOWHTML]; }
			set
			{
				if (this.AllowHtml != value)
				{
					menuState[STATE_ALLOWHTML] = value;

					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether a check mark appears next to the text of the <see cref="MenuItem"/>.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatAppearance")]
		[SRDescription("MenuItemCheckedDescr")]
		public virtual bool Checked
		{
			get { return menuState[STATE_CHECKED]; }
			set
			{
				if (value == true)
				{
					// A check mark is rejected on items that have children and on items sitting
					// directly in a MainMenu; unchecking is always allowed.
					if (this.ItemCount != 0 ||
						(this.Parent != null && this.Parent is MainMenu))
						throw new ArgumentException(SR.GetString("MenuItemInvalidCheckProperty"));
				}

				if (this.Checked != value)
				{
					menuState[STATE_CHECKED] = value;
					this.Update();
					this.OnCheckedChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the menu item is enabled.
		/// </summary>
		[Localizable(true)]
		[DefaultValue(true)]
		[SRCategory("CatBehavior")]
		[SRDescription("MenuItemEnabledDescr")]
		public bool Enabled
		{
			get { return menuState[STATE_ENABLED]; }
			set
			{
				if (this.Enabled != value)
				{
					menuState[STATE_ENABLED] = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets the position of the menu item in the parent menu item collection ( or the parent menu's collection ).
		/// </summary>
		[Browsable(false)]
		public int Index
		{
			get
			{

				Menu p = this.Parent;

				if (p != null && p.ItemCount > 0)
				{
					return p.MenuItems.IndexOf(this);
				}
				else
				{
					return -1;
				}
			}
			set
			{

				int nIndex = this.Index;
				if (nIndex >= 0)
				{

					// -1 is let through and then clamped to 0, which moves the item to the front;
					// anything smaller throws. Items without a parent ignore the setter entirely.
					if (value < -1)
						throw new ArgumentOutOfRangeException("Index", SR.GetString("InvalidArgument", "Index", value));

					if (value != nIndex)
					{
						var p = this.Parent;

						if (p != null)
						{

							nIndex = value;
							// Restrict the index within the proper range
							nIndex = Math.Min(p.ItemCount, Math.Max(0, nIndex));

							//remove this item from the immediate parent's MenuItems collection
							p.MenuItems.Remove(this);
							p.MenuItems.Add(nIndex, this);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the menu item contains child menu items.
		/// </summary>
		[Browsable(false)]
		public override bool IsParent
		{
			get
			{
				var isParent = base.IsParent;
				// An MDI list item with no static children still counts as a parent while the host
				// form has MDI children, so the client shows it as a submenu.
				if (!isParent && this.MdiList == true)
				{
					if (this.GetMdiForms().Length > 0)
					{
						isParent = true;
					}
				}

				return isParent;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the menu item's child list contains a list of Multiple-document interface (MDI) child forms.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("MenuItemMDIListDescr")]
		public bool MdiList
		{
			get { return menuState[STATE_MDILIST]; }
			set
			{
				if (this.MdiList != value)
				{
					menuState[STATE_MDILIST] = value;
					// Any generated window entries are disposed whenever the flag flips, whether
					// it is being turned on or off; they are rebuilt by PopulateMdiList.
					RemoveMdiListItems(this);
					this.Update();
				}
			}
		}

		private Form MdiChild { get; set; }

		/// <summary>
		/// Gets the <see cref="Menu"/> that contains this <see cref="MenuItem"/>.
		/// </summary>
		[Browsable(false)]
		public Menu Parent
		{
			get
			{
				return (Menu)((IBindableComponent)this).Owner;
			}
			internal set
			{
				Menu oldParent = this.Parent;
				if (oldParent == value)
					return;

				// Moving between a menu bar and a drop-down changes the client class of the item,
				// so an already created item is recreated before the owner changes.
				if (value != null && oldParent != null && value.IsMenuBar != oldParent.IsMenuBar)
				{
					if (!this.DesignMode && !((IWisejComponent)this).IsNew)
					{
						Recreate();
					}
				}
				((IBindableComponent)this).Owner = value;

				this.Update();
			}
		}

		protected int MenuID
		{
			get { return this.Handle.ToInt32(); }
		}

		/// <summary>
		/// Gets or sets a value that determines the relative position of this item when it is merged.
		/// </summary>
		[SRCategory("CatBehavior")]
		[DefaultValue(0)]
		[SRDescription("MenuItemMergeOrderDescr")]
		public int MergeOrder
		{
			get { return _mergeOrder; }
			set { _mergeOrder = value; }
		}

		/// <summary>
		/// Gets or sets a value that determines the behavior of this menu item when
		///  it is merged with another.
		/// </summary>
		[SRCategory("CatBehavior")]
		[DefaultValue(MenuMerge.Add)]
		[SRDescription("MenuItemMergeTypeDescr")]
		public MenuMerge MergeType
		{
			get { return _mergeType; }
			set { _mergeType = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the <see cref="MenuItem"/> is checked or unchecked.
		/// </summary>
		[SRCategory("CatAppearance")]
		[DefaultValue(false)]
		[SRDescription("MenuItemRadioCheckDescr")]
		public bool RadioCheck
		{
			get { return menuState[STATE_RADIOCHECK]; }
			set
			{
				if (this.RadioCheck != value)
				{
					menuState[STATE_RADIOCHECK] = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the shortcut key associated with the menu item.
		/// </summary>
		[Bindable(true)]
		[Localizable(true)]
		[DefaultValue(Shortcut.None)]
		[SRCategory("CatBehavior")]
		[SRDescription("MenuItemShortCutDescr")]
		public Shortcut Shortcut
		{
			get
			{
				return _shortcut;
			}
			set
			{
				if (_shortcut != value)
				{
					_shortcut = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the shortcut key that is associated with the menu item is displayed next to the menu item caption.
		/// </summary>
		[Localizable(true)]
		[DefaultValue(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("MenuItemShowShortCutDescr")]
		public bool ShowShortcut
		{
			get { return menuState[STATE_SHOWSHORTCUT]; }
			set
			{
				if (this.ShowShortcut != value)
				{
					menuState[STATE_SHOWSHORTCUT] = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the text of the menu item.
		/// </summary>
		[Bindable(true)]
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("MenuItemTextDescr")]
		[Editor("Wisej.Design.MultilineStringEditorWithAllowHtml, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual string Text
		{
			get
			{
				return _text;
			}

			set
			{
				if (value == null)
					value = string.Empty;

				if (_text != value)
				{
					// Switching into or out of the "-" separator text changes which client class
					// the item renders as, so an already created item is recreated; new items and
					// design-time items skip this because they have not been sent yet.
					if (value == "-" || _text == "-")
					{
						// break the parent/child relationship
						// for MenuItemCollection to add it
						// with the correct child-type.
						if (!this.DesignMode && !((IWisejComponent)this).IsNew)
						{
							this.Recreate();
						}
					}
					_text = value;
					this.OnTextChanged(EventArgs.Empty);
					this.Update();
				}
			}
		}

		internal virtual string RenderText
		{
			get
			{
				return TextUtils.ApplyCharacterCasing(this.Text, this.CharacterCasing);
			}
		}

		/// <summary>
		/// Gets or sets the size of the menu item.
		/// </summary>
		[SRCategory("CatAppearance")]
		[DefaultValue(MenuItemSizeMode.Auto)]
		[SRDescription("MenuItemSizeModeDescr")]
		public virtual MenuItemSizeMode SizeMode
		{
			get
			{
				return _sizeMode;
			}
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
		/// Gets a value representing the image.
		/// </summary>
		internal virtual ImagePropertySettings IconSettings
		{
			get
			{
				if (_iconSettings == null)
					_iconSettings = new ImagePropertySettings(this);
				return _iconSettings;
			}
		}

		/// <summary>
		/// Gets or sets the image associated with this <see cref="MenuItem"/>.
		/// </summary>
		[Localizable(true)]
		[Bindable(true)]
		[PostbackProperty]
		[SRCategory("CatAppearance")]
		[SRDescription("MenuItemIconDescr")]
		public Image Icon
		{
			get { return _iconSettings?.Image; }
			set { this.IconSettings.Image = value; }
		}

		/// <summary>
		/// Gets or sets the image associated with this <see cref="MenuItem"/>.
		/// </summary>
		[RelatedImageSettings("IconSettings")]
		[SRCategory("CatAppearance")]
		[Localizable(true)]
		[SRDescription("MenuItemIconSourceDescr")]
		[TypeConverter("Wisej.Design.ImageSourceConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
		[Editor("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public string IconSource
		{
			get { return _iconSettings?.ImageSource; }
			set { this.IconSettings.ImageSource = value; }
		}

		private bool ShouldSerializeIcon() { return _iconSettings?.ShouldSerializeImage() == true; }
		private void ResetIcon() { _iconSettings?.ResetImage(); }

		private bool ShouldSerializeIconSource() { return _iconSettings?.ShouldSerializeImageSource() == true; }
		private void ResetIconSource() { _iconSettings?.ResetImageSource(); }

		/// <summary>
		/// Gets or sets a value indicating whether the <see cref="MenuItem"/> is visible.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory("CatBehavior")]
		[Localizable(true)]
		[SRDescription("MenuItemVisibleDescr")]
		public bool Visible
		{
			get { return menuState[STATE_VISIBLE]; }
			set
			{
				if (this.Visible != value)
				{
					menuState[STATE_VISIBLE] = value;

					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the fore color of the <see cref="MenuItem"/>.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("MenuItemForeColorDescr")]
		public virtual Color ForeColor
		{
			get { return _foreColor; }
			set
			{
				if (_foreColor != value)
				{
					_foreColor = value;
					this.OnForeColorChanged(EventArgs.Empty);
					this.Update();
				}
			}
		}

		private void ResetForeColor() { this.ForeColor = Color.Empty; }
		private bool ShouldSerializeForeColor() { return !_foreColor.IsEmpty; }

		/// <summary>
		/// Gets or sets the back color of the <see cref="MenuItem"/>.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("MenuItemBackColorDescr")]
		public virtual Color BackColor
		{
			get { return _backColor; }
			set
			{
				if (_backColor != value)
				{
					_backColor = value;
					this.OnBackColorChanged(EventArgs.Empty);
					this.Update();
				}
			}
		}

		private void ResetBackColor() { this.BackColor = Color.Empty; }
		private bool ShouldSerializeBackColor() { return !_backColor.IsEmpty; }

		/// <summary>
		/// Gets or sets the font of the <see cref="MenuItem"/>.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("MenuItemFontDescr")]
		public virtual Font Font
		{
			get { return _font; }
			set
			{
				if (_font != value)
				{
					_font = value;
					OnFontChanged(EventArgs.Empty);
					this.Update();
				}
			}
		}

		private void ResetFont() { this.Font = null; }
		private bool ShouldSerializeFont() { return this._font != null; }

		[Browsable(false)]
		public Form Form
		{
			get
			{
				var form = this.GetMainMenu()?.Form;
				if (form == null)
				{
					var menuBar = this.GetMenuBar();
					if (menuBar == null)
						return null;
					else
						form = menuBar.FindForm();
				}
				return form;
			}
		}

		[Browsable(false)]
		public Control SourceControl
		{
			get { return this.GetContextMenu()?.SourceControl; }
		}

		/// <summary>
		/// Gets or sets the character casing.
		/// </summary>
		[DefaultValue(CharacterCasing.Normal)]
		[SRCategory("CatAppearance")]
		[SRDescription("CharacterCasingDescr")]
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
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the command associated with this control.
		/// </summary>
		[Bindable(true)]
		[DefaultValue(null)]
		[SRCategory("CatAction")]
		[SRDescription("CommandDescr")]
		public ICommand Command
		{
			get { return _command; }
			set
			{
				if (_command != value)
				{
					if (_command != null)
						_command.CanExecuteChanged -= Command_CanExecuteChanged;

					_command = value;

					if (_command != null)
						_command.CanExecuteChanged += Command_CanExecuteChanged;

					OnCommandChanged(EventArgs.Empty);
					// Registered on every change, including when the new command is null.
					Application.CommandManager.RegisterCommandSource(this);
				}

				// set the enabled state.
				if (_command != null)
					this.Enabled = CommandManager.CanExecuteCommand(this);
			}
		}

		private void Command_CanExecuteChanged(object sender, EventArgs e)
		{
			if (_command != null)
				// force getting the Enabled value from
				// the command, it might not fire a property
				// changed event if the value doesn't change.
				this.Enabled = CommandManager.CanExecuteCommand(this);
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="MenuItem"/> has already been created.
		/// </summary>
		internal bool Created
		{
			get { return menuState[STATE_CREATED]; }
		}

		public override void Update()
		{
			// The top-level menu is updated before this item so the change reaches the whole menu
			// tree.
			Menu topMenu = this.GetTopLevelMenu();
			if (topMenu != null)
				topMenu.Update();
			base.Update();
		}

		private static void RemoveMdiListItems(MenuItem menuItem)
		{
			// Walks backwards because disposing an entry removes it from this collection.
			for (int j = menuItem.MenuItems.Count - 1; j >= 0; j--)
			{
				MenuItem mi = menuItem.MenuItems[j];
				if (mi.MdiChild != null)
				{
					mi.Dispose();
				}
			}
		}

		public virtual MenuItem CloneMenu()
		{
			// Creates the runtime type of this item, so subclasses clone to their own type; they
			// need a public parameterless constructor.
			var newItem = (MenuItem)Activator.CreateInstance(this.GetType());
			newItem.CloneMenu(this, true);
			return newItem;
		}

		/// <summary>
		/// Infrastructure.
		/// </summary>
		object ICloneable.Clone()
		{
			var newItem = (MenuItem)Activator.CreateInstance(this.GetType());
			newItem.CloneMenu(this, true);
			return newItem;
		}

		/// <summary>
		/// Children are copied by the base class before the item's own properties when
		/// includeChildren is true.
		/// </summary>
		protected virtual void CloneMenu(MenuItem source, bool includeChildren = true)
		{
			if (includeChildren)
				base.CloneMenu(source);

			this.CopyFrom(source);
		}

		/// <summary>
		/// Copies all properties from the source to the target object.
		/// </summary>
		private void CopyFrom(MenuItem source)
		{
			this.Text = source.Text;
			// MdiList is copied but its generated window entries are not, because setting it
			// disposes them on the copy.
			this.MdiList = source.MdiList;
			this.Visible = source.Visible;
			this.Enabled = source.Enabled;
			this.Shortcut = source.Shortcut;
			this.MergeType = source.MergeType;
			this.MergeOrder = source.MergeOrder;
			// Throws if the source is checked and the copy already has children, under the same
			// rule the Checked setter applies.
			this.Checked = source.Checked;
			this.RadioCheck = source.RadioCheck;
			this.ShowShortcut = source.ShowShortcut;
			// A Tag that implements ICloneable is deep-copied; any other Tag is shared by
			// reference with the source.
			if (source.Tag is ICloneable)
				this.Tag = ((ICloneable)source.Tag).Clone();
			else
				this.Tag = source.Tag;
			if (source.HasUserData)
				((DynamicObject)this.UserData).CopyFrom(source.UserData);
			if (source.Icon != null)
			{
				this.Icon = source.Icon;
			}
			if (!string.IsNullOrEmpty(source.IconSource))
			{
				this.IconSource = source.IconSource;
			}

			// copy Click, Popup, Select events only.
			var click = source.Events["Click"];
			var popup = source.Events["Popup"];
			var select = source.Events["Select"];

			if (click != null)
				this.AddHandler("Click", click);

			if (popup != null)
				this.AddHandler("Popup", popup);

			if (select != null)
				this.AddHandler("Select", select);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (MdiChild != null)
					MdiChild.VisibleChanged -= new EventHandler(MdiChild_VisibleChanged);

				MdiChild = null;

				// detach the item from the parent menu so it won't be used
				// by others, like the MenuBar.
				if (Parent != null)
					Parent.MenuItems.Remove(this);

				// Unregister the command source if the command is set.
				if (this.Command != null)
					Application.CommandManager.UnegisterCommandSource(this);
			}
			base.Dispose(disposing);
		}

		private Form[] GetMdiForms()
		{
			var form = this.Form;
			if (form != null && form.IsMdiChild)
				form = form.MdiParent;

			if (form != null)
				return form.MdiChildren;

			return _emptyMdiForms;
		}

		/// <summary>
		/// Infrastructure.
		/// </summary>
		public virtual MenuItem MergeMenu()
		{
			var newItem = (MenuItem)Activator.CreateInstance(this.GetType());
			// Properties are copied before the children are merged from this item.
			newItem.CopyFrom(this);
			newItem.MergeMenu(this);
			return newItem;
		}

		/// <summary>
		/// Generates a <see cref="Click"/> event for a menu item.
		/// </summary>
		public virtual void PerformClick()
		{
			// Reentrancy guard: a Click handler or bound command that calls PerformClick on the
			// same item again returns at once instead of recursing.
			if (menuState[STATE_INONCLICK])
				return;
			menuState[STATE_INONCLICK] = true;
			try
			{
				this.OnClick(EventArgs.Empty);
			}
			finally
			{
				// Cleared in finally so an exception thrown by a handler or command does not leave
				// the item permanently unable to fire Click.
				menuState[STATE_INONCLICK] = false;
			}
		}

		/// <summary>
		/// Generates a <see cref="Select"/> event for
		/// a menu item.
		/// </summary>
		public virtual void PerformSelect() => OnSelect(EventArgs.Empty);

		internal void UpdateMdiList()
		{
			var activeChild = this.Form?.ActiveMdiChild;
			foreach (MenuItem item in this.MenuItems)
				if (item.MdiChild != null)
					item.Checked = ReferenceEquals(activeChild, item.MdiChild);
		}

		internal void PopulateMdiList()
		{
			RemoveMdiListItems(this);
			Form[] children = this.GetMdiForms();
			if (children != null && children.Length > 0)
			{
				Form form = this.Form;
				if (form != null)
				{
					if (form.IsMdiChild)
						form = form.MdiParent;

					var count = 0;
					// A "-" separator is added only when the item already has other children, to
					// divide them from the window list.
					if (this.MenuItems.Count > 0)
					{
						var newItem = (MenuItem)Activator.CreateInstance(this.GetType());
						newItem.Text = "-";
						newItem.MdiChild = form;
						this.MenuItems.Add(newItem);
					}

					count = 0;
					for (int ii = 0; ii < children.Length; ii++)
					{
						Form form2 = children[ii];
						MenuItem mdiListItem = (MenuItem)Activator.CreateInstance(this.GetType()); ;
						mdiListItem.Click += new EventHandler(MdiChildItem_Click);
						mdiListItem.MdiChild = form2;
						mdiListItem.MdiChild.VisibleChanged += new EventHandler(MdiChild_VisibleChanged);
						count++;
						// Entries are numbered from 1 with a mnemonic prefix, for example the
						// second child titled "Orders" becomes "&2 Orders".
						mdiListItem.Text = string.Format("&{0} {1}", new object[] { count, form2.Text });
						this.MenuItems.Add(mdiListItem);
					}
					// Places the check mark on the entry for the currently active MDI child.
					UpdateMdiList();
				}
			}
		}

		private void MdiChild_VisibleChanged(object sender, EventArgs e)
		{
			Form c = (Form)sender;
			foreach (MenuItem currentMdiItem in this.MenuItems)
			{
				if (currentMdiItem.MdiChild == c)
				{
					TabPage page = c.Parent as TabPage;
					if (page != null)
					{
						// Only children hosted on a TabPage follow its Hidden state; other forms
						// leave the entry's visibility unchanged.
						currentMdiItem.Visible = !page.Hidden;
					}
					break;
				}
			}
		}

		private void MdiChildItem_Click(object sender, EventArgs e)
		{
			Form mdiChild = ((MenuItem)sender).MdiChild;
			if (mdiChild != null)
			{
				mdiChild.Activate();
			}
		}

		internal static bool CanExecute(MenuItem item)
		{
			if (!item.Visible || !item.Enabled)
				return false;

			var menu = item.GetTopLevelMenu();
			if (menu != null)
			{
				Control control = null;

				var mainMenu = menu as MainMenu;
				var contextMenu = menu as ContextMenu;
				var menuBarMenu = menu as MenuBar.MenuBarMenu;

				if (mainMenu != null)
				{
					if (mainMenu.Visible)
						control = mainMenu.Form;
				}
				else if (contextMenu != null)
				{
					control = contextMenu.SourceControl;
				}
				else if (menuBarMenu != null)
				{
					control = menuBarMenu.MenuBar;
				}

				// With no resolvable control, only a context menu item may execute; a hidden main
				// menu or an unattached item may not.
				if (control == null)
					return contextMenu != null;
				else
					return Control.CanExecute(control);
			}

			return false;
		}

		public override string ToString()
		{
			return base.ToString() + ", Text: " + this.Text;
		}

		/// <summary>
		/// Processed the "execute" event sent by the client side.
		/// </summary>
		private void ProcessExecuteWebEvent(WisejEventArgs e)
		{
			if (CanExecute(this))
			{
				// do not raise the event if the menu bar validation is enabled
				// and the validation is pending.

				var menuBar = this.GetMenuBar();
				// Pending validation of the active control cancels the click when the owning menu
				// bar or main menu has CausesValidation set.
				if (menuBar != null && menuBar.CausesValidation && !this.ValidateActiveControl())
					return;

				var mainMenu = this.GetMainMenu();
				if (mainMenu != null && mainMenu.CausesValidation && !this.ValidateActiveControl())
					return;

				bool autoShowLoader = this.AutoShowLoader;
				// The loader is shown before the click and hidden in finally, so it is cleared
				// even when a handler throws.
				if (autoShowLoader)
					Application.ShowLoaderInternal = true;

				try
				{
					this.PerformClick();
				}
				finally
				{
					if (autoShowLoader)
						Application.ShowLoader = false;
				}
			}
		}

		/// <summary>
		/// Processes the incoming events.
		/// </summary>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "mouseover":
					this.PerformSelect();
					break;

				case "execute":
					ProcessExecuteWebEvent(e);
					break;

				case "popup":
					this.OnInitMenuPopup(EventArgs.Empty);
					break;

				default:
					base.OnWebEvent(e);
					break;
			}
		}

		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);
			var thisComponent = (IWisejComponent)this;

			// An item without a parent renders nothing more; an already created item is told it
			// has no parent.
			if (this.Parent == null)
			{
				if (!thisComponent.IsNew)
					config.parent = null;
				return;
			}

			// Set only once the item renders with a parent; this is what Created reports.
			menuState[STATE_CREATED] = true;

			var parent = this.Parent;

			// "-" always renders as a separator, in a menu bar or drop-down style depending on the
			// parent.
			if (this.Text == "-")
			{
				if (parent == null || !parent.IsMenuBar)
				{
					config.className = "wisej.web.menu.MenuSeparator";
				}
				else
				{
					config.className = "wisej.web.menu.MenuBarSeparator";

					config.sizeMode = this.SizeMode;
				}

				config.visible = this.Visible;
			}
			else if (parent != null && parent.IsMenuBar)
			{
				config.className = "wisej.web.menu.MenuBarItem";

				config.name = this.Name;
				config.enabled = this.Enabled;
				config.visible = this.Visible;
				config.font = this.Font;
				config.textColor = this.ForeColor;
				config.backgroundColor = this.BackColor;
				config.shortcut = this.TranslateShortcut(this.Shortcut);
				// HTML text has no mnemonic; otherwise it is taken from the raw Text, while the
				// label uses the cased RenderText.
				config.mnemonic = this.AllowHtml ? null : TextUtils.GetMnemonicInternal(Text);
				config.label = TextUtils.EscapeTextInternal(this.RenderText, this.AllowHtml, true, false);
				config.autoShowLoader = this.AutoShowLoader;
				config.sizeMode = this.SizeMode;
				if (_iconSettings != null)
					config.icon = _iconSettings.GetSource("Icon");
			}
			else
			{
				config.className = "wisej.web.menu.MenuItem";

				config.name = this.Name;
				config.enabled = this.Enabled;
				config.visible = this.Visible;
				config.@checked = this.Checked;
				config.radioCheck = this.RadioCheck;
				config.font = this.Font;
				config.textColor = this.ForeColor;
				config.backgroundColor = this.BackColor;
				config.autoShowLoader = this.AutoShowLoader;
				config.showCommandLabel = this.ShowShortcut;
				config.shortcut = this.TranslateShortcut(this.Shortcut);
				config.mnemonic = this.AllowHtml ? null : TextUtils.GetMnemonicInternal(Text);
				config.label = TextUtils.EscapeTextInternal(this.RenderText, this.AllowHtml, true, false);

				if (_iconSettings != null)
					config.icon = _iconSettings.GetSource("Icon");
			}

			if (!thisComponent.IsNew)
				config.parent = ((IWisejComponent)parent)?.Id;

			if (!thisComponent.DesignMode)
			{
				config.menuItems = this.MenuItems.Render();
				config.wiredEvents = new WiredEvents();

				// execute and popup are always wired; mouseover is wired only when Select has
				// handlers, so the browser doesn't send unused hover events.
				config.wiredEvents.Add("execute", "popup");

				if (this.Events["Select"] != null)
					config.wiredEvents.Add("mouseover");
			}
		}

		private string TranslateShortcut(Shortcut shortcut)
		{
			// Inserts "+" after modifier names, for example CtrlShiftS becomes "Ctrl+Shift+S";
			// None sends no shortcut.
			if (shortcut == Shortcut.None)
				return null;
			else
				return shortcut.ToString()
					.Replace("Ctrl", "Ctrl+")
					.Replace("Shift", "Shift+")
					.Replace("Alt", "Alt+");
		}
	}
}

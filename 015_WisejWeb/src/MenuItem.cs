/*
 * Models one entry of a menu tree for the web client. Its state lives partly in bit flags read and
 * written through GetMenuState/SetMenuState and partly in plain fields, and most setters call
 * Update, which also updates the top-level menu. Client events arrive in OnWebEvent: "mouseover"
 * raises Select, "popup" raises Popup and rebuilds any MDI window list, and "execute" passes
 * through CanExecute, optional validation and the loader flag before PerformClick. OnWebRender
 * writes the item's state into the config sent to the client as a separator, a menu-bar item or an
 * ordinary item. Cloning and merging create new instances of the runtime type and copy state and
 * handlers into them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using Wisej.Core;
using Wisej.Base;
using System.Drawing;

namespace Wisej.Web {
	/// <summary>
	/// Represents an individual item that is displayed within a <see cref="Wisej.Web.MainMenu"/> or <see cref="Wisej.Web.ContextMenu"/>.
	/// </summary>
	[
	ToolboxItem(false),
	DesignTimeVisible(false),
	DefaultEvent("Click"),
	DefaultProperty("Text")
	]
	public class MenuItem : Menu, ICloneable {

		#region Members

		/// <summary>
		/// Menu holding this item, assigned through the internal Parent setter. While it is null,
		/// Index returns -1 and OnWebRender renders nothing for the item.
		/// </summary>
		private Menu _parent;
		private int _mergeOrder;
		private MenuMerge _mergeType;
		private Shortcut _shortcut;
		private string _text;
		/// <summary>
		/// Created lazily by IconSettings. Null means no icon was ever set, so Icon, IconSource,
		/// the serialize/reset helpers and OnWebRender test for null instead of forcing creation.
		/// </summary>
		internal ImagePropertySettings _iconSettings;
		private Color _foreColor;
		private Color _backColor;
		private Font _font;

		#endregion

		#region Design Time

		[SRDescription("MenuItemOnClickDescr")]
		public event EventHandler Click {
			add { AddHandler("Click", value); }
			remove { RemoveHandler("Click", value); }
		}

		[SRDescription("MenuItemOnInitDescr")]
		public event EventHandler Popup {
			add { AddHandler("Popup", value); }
			remove { RemoveHandler("Popup", value); }
		}

		[SRDescription("MenuItemOnSelectDescr")]
		public event EventHandler Select {
			add { AddHandler("Select", value); }
			remove { RemoveHandler("Select", value); }
		}

		[SRCategory("CatPropertyChanged")]
		[SRDescription("MenuItemOnTextChangedDescr")]
		public event EventHandler TextChanged {
			add { AddHandler("TextChanged", value); }
			remove { RemoveHandler("TextChanged", value); }
		}

		[SRCategory("CatPropertyChanged")]
		[SRDescription("MenuItemOnForeColorChangedDescr")]
		public event EventHandler ForeColorChanged {
			add { AddHandler("ForeColorChanged", value); }
			remove { RemoveHandler("ForeColorChanged", value); }
		}

		[SRCategory("CatPropertyChanged")]
		[SRDescription("MenuItemOnBackColorChangedDescr")]
		public event EventHandler BackColorChanged {
			add { AddHandler("BackColorChanged", value); }
			remove { RemoveHandler("BackColorChanged", value); }
		}

		[SRCategory("CatPropertyChanged")]
		[SRDescription("MenuItemOnFontChangedDescr")]
		public event EventHandler FontChanged {
			add { AddHandler("FontChanged", value); }
			remove { RemoveHandler("FontChanged", value); }
		}

		/// <summary>
		/// The top-level menu is notified before the item's own Click handlers run, so menu-wide
		/// listeners see the click first. With no top-level menu, only the local handlers fire.
		/// </summary>
		protected virtual void OnClick(EventArgs e) {

			// retrieve the top level menu to propagate the event.
			var topMenu = this.GetTopLevelMenu();
			if (topMenu != null) {
				topMenu.RaiseMenuItemClicked(this);
			}

			// then handle internally
			var handler = (EventHandler)Events["Click"];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Reached from the client "popup" event. It is a separate virtual step, so an override can
		/// act before OnPopup runs.
		/// </summary>
		protected virtual void OnInitMenuPopup(EventArgs e) {
			this.OnPopup(e);
		}

		protected virtual void OnPopup(EventArgs e) {
			var handler = (EventHandler)Events["Popup"];
			if (handler != null)
				handler(this, e);

			// The MDI window list is rebuilt after user handlers run, so it reflects the forms
			// open at the moment the menu opens.
			if (this.MdiList)
				this.PopulateMdiList();
		}

		protected virtual void OnSelect(EventArgs e) {
			var handler = (EventHandler)Events["Select"];
			if (handler != null)
				handler(this, e);
		}

		protected virtual void OnTextChanged(EventArgs e) {
			var handler = (EventHandler)Events["TextChanged"];
			if (handler != null)
				handler(this, e);
		}

		protected virtual void OnForeColorChanged(EventArgs e) {
			var handler = (EventHandler)Events["ForeColorChanged"];
			if (handler != null)
				handler(this, e);
		}

		protected virtual void OnBackColorChanged(EventArgs e) {
			var handler = (EventHandler)Events["BackColorChanged"];
			if (handler != null)
				handler(this, e);
		}

		protected virtual void OnFontChanged(EventArgs e) {
			var handler = (EventHandler)Events["FontChanged"];
			if (handler != null)
				handler(this, e);
		}

		#endregion

		public MenuItem()
			: this(MenuMerge.Add, 0, Shortcut.None, null, null, null, null, null) {
		}

		public MenuItem(string text)
			: this(MenuMerge.Add, 0, Shortcut.None, text, null, null, null, null) {
		}

		public MenuItem(string text, EventHandler onClick)
			: this(MenuMerge.Add, 0, Shortcut.None, text, onClick, null, null, null) {
		}

		public MenuItem(string text, EventHandler onClick, Shortcut shortcut)
			: this(MenuMerge.Add, 0, shortcut, text, onClick, null, null, null) {
		}

		public MenuItem(string text, MenuItem[] items)
			: this(MenuMerge.Add, 0, Shortcut.None, text, null, null, null, items) {
		}

		/// <summary>
		/// All the shorter constructors funnel here with MenuMerge.Add, merge order 0 and no
		/// handlers. The last step sets flags 37 = 1 (Visible) + 4 (Enabled) + 32 (ShowShortcut),
		/// which is why those three properties start as true.
		/// </summary>
		public MenuItem(MenuMerge mergeType, int mergeOrder, Shortcut shortcut, string text, EventHandler onClick, EventHandler onPopup, EventHandler onSelect, MenuItem[] items)
			: base(items) {

			this.MergeType = mergeType;
			this.MergeOrder = mergeOrder;
			this.Shortcut = shortcut;
			// Assigning through the setter turns a null text into an empty string.
			this.Text = text;

			if (onClick != null)
				this.Click += onClick;

			if (onPopup != null)
				this.Popup += onPopup;

			if (onSelect != null)
				this.Select += onSelect;

			if (items != null && items.Length > 0)
				this.MenuItems.AddRange(items);

			// visible, enabled and show shortcut.
			this.SetMenuState(37u, true);
		}

		#region Properties

		/// <summary>
		/// AutoShowLoader automatically displays a Loader form when the menu item is clicked.
		/// </summary>
		/// <remarks>
		/// The Loading form is shown only after the menu processes the click event,
		/// and is hidden by Wisej automatically after the processing is complete and all
		/// events have been processed.
		/// </remarks>
		[Browsable(true), SRCategory("CatBehavior"), SRDescription("MenuItemAutoShowLoaderDescr")]
		[DefaultValue(false)]
		public bool AutoShowLoader {
			get { return this.GetMenuState(MENUSTATE_AUTOSHOWLOADER); }
			set {
				if (this.AutoShowLoader != value) {
					this.SetMenuState(MENUSTATE_AUTOSHOWLOADER, value);
					Update();
				}
			}
		}

		[DefaultValue(false), SRCategory("CatAppearance"), SRDescription("AllowHtmlDescr")]
		public bool AllowHtml {
			get { return this.GetMenuState(8u); }
			set {
				if (this.AllowHtml != value) {
					this.SetMenuState(8u, value);
					Update();
				}
			}
		}

		[DefaultValue(false), SRCategory("CatAppearance"), SRDescription("MenuItemCheckedDescr")]
		public bool Checked {
			get { return this.GetMenuState(2u); }
			set {
				if (value) {
					// Only a leaf item outside a MainMenu may be checked. Turning the flag on for
					// an item with children, or for a direct child of a MainMenu, throws; turning
					// it off is always allowed.
					if (this.ItemCount != 0 || ((this.Parent != null) && (this.Parent is MainMenu)))
						throw new ArgumentException(SR.GetString("MenuItemInvalidCheckProperty"));
				}
				if (this.Checked != value) {

					this.SetMenuState(2u, value);
					Update();
				}
			}
		}

		[DefaultValue(true), Localizable(true), SRCategory("CatBehavior"), SRDescription("MenuItemEnabledDescr")]
		public bool Enabled {
			get { return this.GetMenuState(4u); }
			set {
				if (this.Enabled != value) {
					this.SetMenuState(4u, value);
					Update();
				}
			}
		}

		[Browsable(false)]
		public int Index {
			// Returns -1 when the item is detached or the parent reports no items; otherwise it
			// returns the item's position in the parent's collection.
			get {
				var parent = this.Parent;
				if (parent == null || parent.ItemCount <= 0)
					return -1;

				return parent.MenuItems.IndexOf(this);
			}
			// An item is moved by removing it from the parent and reinserting it, and a detached
			// item ignores the assignment. Values below -1 throw; other values are clamped against
			// the ItemCount read before removal, so -1 becomes 0 and moves the item to the front.
			set {

				var oldIndex = this.Index;
				if (oldIndex < 0)
					return;

				if (value < -1)
					throw new ArgumentOutOfRangeException("Index", SR.GetString("InvalidArgument", "Index", value));

				if (value != oldIndex) {
					var parent = this.Parent;
					if (parent != null) {
						var newIndex = value;
						newIndex = Math.Min(parent.ItemCount, Math.Max(0, newIndex));
						parent.MenuItems.Remove(this);
						parent.MenuItems.Add(newIndex, this);
					}
				}
			}
		}

		[Browsable(false)]
		public override bool IsParent {
			get {
				var result = base.IsParent;

				// An MDI list item with no children of its own still counts as a parent while the
				// owning form has MDI children, because PopulateMdiList fills it when it opens.
				if (!result && this.MdiList && this.GetMdiForms().Length > 0)
					result = true;

				return result;
			}
		}

		[DefaultValue(false), SRCategory("CatBehavior"), SRDescription("MenuItemMDIListDescr")]
		public bool MdiList {
			get { return this.GetMenuState(64u); }
			set {
				if (this.MdiList != value) {
					this.SetMenuState(64u, value);
					// Toggling the flag removes any generated window entries at once. New entries
					// are only created when the menu pops up.
					MenuItem.RemoveMdiListItems(this);
					Update();
				}
			}
		}

		/// <summary>
		/// -1 marks a normal item. Generated MDI entries store their form's position in the
		/// MdiChildren array, which RemoveMdiListItems uses to find them and MdiChildItem_Click
		/// uses to activate the form.
		/// </summary>
		private int MdiChildIndex { get; set; } = -1;

		[Browsable(false)]
		public Menu Parent {
			get { return _parent; }
			internal set {
				if (_parent != value) {
					_parent = value;
					Update();
				}
			}
		}

		protected int MenuID {
			get { return Handle.ToInt32(); }
		}

		/// <summary>
		/// Merge settings are stored without calling Update because OnWebRender does not send them
		/// to the client; they only matter to merging.
		/// </summary>
		[DefaultValue(0), SRCategory("CatBehavior"), SRDescription("MenuItemMergeOrderDescr")]
		public int MergeOrder {
			get { return _mergeOrder; }
			set {
				_mergeOrder = value;
			}
		}

		[DefaultValue(MenuMerge.Add), SRCategory("CatBehavior"), SRDescription("MenuItemMergeTypeDescr")]
		public MenuMerge MergeType {
			get { return _mergeType; }
			set {
				_mergeType = value;
			}
		}

		[DefaultValue(false), SRCategory("CatAppearance"), SRDescription("MenuItemRadioCheckDescr")]
		public bool RadioCheck {
			get { return this.GetMenuState(16u); }
			set {
				if (this.RadioCheck != value) {
					this.SetMenuState(16u, value);
					Update();
				}
			}
		}

		[DefaultValue(Shortcut.None), Localizable(true), SRCategory("CatBehavior"), SRDescription("MenuItemShortCutDescr")]
		public Shortcut Shortcut {
			get { return _shortcut; }
			set {
				if (_shortcut != value) {
					_shortcut = value;
					Update();
				}
			}
		}

		[DefaultValue(true), Localizable(true), SRCategory("CatAppearance"), SRDescription("MenuItemShowShortCutDescr")]
		public bool ShowShortcut {
			get { return this.GetMenuState(32u); }
			set {
				if (this.ShowShortcut != value) {
					this.SetMenuState(32u, value);
					Update();
				}
			}
		}

		[Editor("Wisej.Web.Design.MultilineStringEditorWithAllowHtml, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))]
		[Localizable(true), SRCategory("CatAppearance"), SRDescription("MenuItemTextDescr")]
		public virtual string Text {
			get { return _text; }
			set {
				if (value == null)
					value = string.Empty;

				if (_text != value) {
					_text = value;
					this.OnTextChanged(EventArgs.Empty);
					Update();
				}
			}
		}

		#region Icon

		/// <summary>
		/// Created on first access, so a setter on Icon or IconSource allocates the settings, while
		/// the getters do not.
		/// </summary>
		internal virtual ImagePropertySettings IconSettings {
			get {
				if (_iconSettings == null) {
					_iconSettings = new ImagePropertySettings(this);
				}
				return _iconSettings;
			}
		}

		/// <summary>
		/// Specifies the icon to display next to the text in the menu.
		/// </summary>
		[Bindable(true)]
		[Localizable(true)]
		[PostbackProperty]
		[SRCategory("CatAppearance"), SRDescription("MenuItemIconDescr")]
		public Image Icon {
			// Reading returns null without creating settings, so querying an item that has no icon
			// allocates nothing.
			get {
				if (_iconSettings != null)
					return _iconSettings.Image;
				return null;
			}
			set {
				this.IconSettings.Image = value;
			}
		}

		/// <summary>
		/// Specifies the url of the icon to display next to the text in the menu.
		/// </summary>
		[Localizable(true)]
		[SRCategory("CatAppearance"), SRDescription("MenuItemIconSourceDescr")]
		[RelatedImageSettings("IconSettings")]
		[TypeConverter("Wisej.Web.Design.ImageSourceConverter, Wisej.Web.Design")]
		[Editor("Wisej.Web.Design.ImageSourceEditor, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public string IconSource {
			get {
				if (_iconSettings != null)
					return _iconSettings.ImageSource;
				return null;
			}
			set {
				this.IconSettings.ImageSource = value;
			}
		}

		private bool ShouldSerializeIcon() {
			return (_iconSettings != null && _iconSettings.ShouldSerializeImage());
		}

		private void ResetIcon() {
			if (_iconSettings != null)
				_iconSettings.ResetImage();
		}

		private bool ShouldSerializeIconSource() {
			return (_iconSettings != null && _iconSettings.ShouldSerializeImageSource());
		}

		private void ResetIconSource() {
			if (_iconSettings != null)
				_iconSettings.ResetImageSource();
		}
		#endregion

		[DefaultValue(true), Localizable(true), SRCategory("CatBehavior"), SRDescription("MenuItemVisibleDescr")]
		public bool Visible {
			get { return this.GetMenuState(1u); }
			set {
				if (this.Visible != value) {
					this.SetMenuState(1u, value);
					Update();
				}
			}
		}

		[SRCategory("CatAppearance"), SRDescription("MenuItemForeColorDescr")]
		public virtual Color ForeColor {
			get { return _foreColor; }
			set {
				if (_foreColor != value) {
					_foreColor = value;
					this.OnForeColorChanged(EventArgs.Empty);
					Update();
				}
			}
		}
		
		/// <summary>
		/// Color.Empty is the unset state. The designer pairs these helpers with ForeColor by name,
		/// and only a non-empty color is serialized.
		/// </summary>
		private void ResetForeColor() {
			this.ForeColor = Color.Empty;
		}

		private bool ShouldSerializeForeColor() {
			return !_foreColor.IsEmpty;
		}


		[SRCategory("CatAppearance"), SRDescription("MenuItemBackColorDescr")]
		public virtual Color BackColor {
			get { return _backColor; }
			set {
				if (_backColor != value) {
					_backColor = value;
					this.OnBackColorChanged(EventArgs.Empty);
					Update();
				}
			}
		}

		private void ResetBackColor() {
			this.BackColor = Color.Empty;
		}

		private bool ShouldSerializeBackColor() {
			return !_backColor.IsEmpty;
		}


		[SRCategory("CatAppearance"), SRDescription("MenuItemFontDescr")]
		public virtual Font Font {
			get { return _font; }
			set {
				if (_font != value) {
					_font = value;
					this.OnFontChanged(EventArgs.Empty);
					Update();
				}
			}
		}

		private void ResetFont() {
			this.Font = null;
		}

		private bool ShouldSerializeFont() {
			return _font != null;
		}


		[Browsable(false)]
		public Form Form {
			// Prefers the form of the owning MainMenu and otherwise searches upward from the menu
			// bar with FindForm. It returns null when neither exists.
			get {

				var form = this.GetMainMenu()?.Form;
				if (form == null) {

					var menu = this.GetMenuBar();
					if (menu == null)
						return null;

					form = menu.FindForm();
				}

				return form;
			}
		}

		[Browsable(false)]
		public Control SourceControl {
			get { return this.GetContextMenu()?.SourceControl; }
		}

		#endregion

		/// <summary>
		/// The top-level menu is updated in addition to this item. With no top-level menu, only the
		/// base update runs.
		/// </summary>
		public override void Update() {
			var topMenu = this.GetTopLevelMenu();
			if (topMenu != null)
				topMenu.Update();

			base.Update();
		}

		/// <summary>
		/// Iterates backward because Dispose removes the item from its parent's collection, which
		/// would shift the remaining indices in a forward loop.
		/// </summary>
		private static void RemoveMdiListItems(MenuItem menuItem) {
			for (var i = menuItem.MenuItems.Count - 1; i >= 0; i--) {
				var item = menuItem.MenuItems[i];
				if (item.MdiChildIndex > -1)
					item.Dispose();
			}
		}

		/// <summary>
		/// Activator requires a public parameterless constructor on the runtime type. The new
		/// instance then copies children and properties from this one through the protected
		/// overload.
		/// </summary>
		public virtual MenuItem CloneMenu() {
			// get the type from the instance in case we are inheriting 
			// from this class.
			var clone = (MenuItem)Activator.CreateInstance(this.GetType());
			clone.CloneMenu(this);

			return clone;
		}

		#region ICloneable Members

		object ICloneable.Clone() {
			// get the type from the instance in case we are inheriting 
			// from this class.
			var clone = (MenuItem)Activator.CreateInstance(this.GetType());
			clone.CloneMenu(this);
			return clone;
		}

		#endregion

		/// <summary>
		/// With includeChildren false, only this item's own properties and handlers are copied; the
		/// base overload is what copies the child items.
		/// </summary>
		protected virtual void CloneMenu(MenuItem source, bool includeChildren = true) {

			if (includeChildren)
				base.CloneMenu(source);
			
			this.CopyFrom(source);
		}

		/// <summary>
		/// Copies text, the MDI flag, visibility, enabling, the shortcut and the merge settings,
		/// plus the Click, Popup and Select delegates stored in Events. The clone therefore invokes
		/// the same handler methods, and other appearance state keeps a new item's defaults.
		/// </summary>
		private void CopyFrom(MenuItem source) {

			this.Text = source.Text;
			this.MdiList = source.MdiList;
			this.Visible = source.Visible;
			this.Enabled = source.Enabled;
			this.Shortcut = source.Shortcut;
			this.MergeType = source.MergeType;
			this.MergeOrder = source.MergeOrder;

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

		/// <summary>
		/// Detaching on dispose keeps disposed items out of the parent's collection;
		/// RemoveMdiListItems relies on this to drop generated entries.
		/// </summary>
		protected override void Dispose(bool disposing) {

			if (disposing) {
				// detach from the parent.
				if (this.Parent != null)
					this.Parent.MenuItems.Remove(this);
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// When the main menu sits on an MDI child, the list comes from that child's MDI parent, so
		/// menus on the child and the parent show the same windows. It returns an empty array, not
		/// null, when there is no main menu or form.
		/// </summary>
		private Form[] GetMdiForms() {

			var mainMenu = this.GetMainMenu();
			if (mainMenu != null) {
				var form = mainMenu.GetForm();
				if (form != null) {
					if (form.IsMdiChild)
						form = form.MdiParent;
					return form.MdiChildren;
				}
			}
			return new Form[0];
		}

		/// <summary>
		/// Only this item's own properties and handlers are copied here; clone.MergeMenu(this) then
		/// brings in the children instead of cloning them as CloneMenu does.
		/// </summary>
		public virtual MenuItem MergeMenu() {

			// create only the top items, the rest will be added
			// by the merged menu.
			var clone = (MenuItem)Activator.CreateInstance(this.GetType());
			clone.CopyFrom(this);
			clone.MergeMenu(this);
			return clone;
		}

		/// <summary>
		/// The clicked flag guards against reentry: a Click handler that calls PerformClick again
		/// on the same item returns at once. The finally clears the flag even when a handler
		/// throws, so later clicks are not blocked.
		/// </summary>
		public void PerformClick() {

			if (this.GetMenuState(MENUSTATE_CLICKED))
				return;

			this.SetMenuState(MENUSTATE_CLICKED, true);
			try {
				this.OnClick(EventArgs.Empty);
			}
			finally {
				this.SetMenuState(MENUSTATE_CLICKED, false);
			}
		}

		public virtual void PerformSelect() {
			this.OnSelect(EventArgs.Empty);
		}

		/// <summary>
		/// Rebuilds the list from scratch on every popup. Old generated entries are removed first,
		/// a "-" separator is added only if other items remain, and then one entry is added per
		/// visible MDI child. Entries are numbered among visible forms but keep the array index: if
		/// only forms 0 and 2 are visible, they read "&amp;1 …" and "&amp;2 …" with MdiChildIndex 0
		/// and 2.
		/// </summary>
		private void PopulateMdiList() {
			MenuItem.RemoveMdiListItems(this);
			var forms = this.GetMdiForms();
			if (forms != null && forms.Length > 0) {
				var mainMenu = this.GetMainMenu();
				if (mainMenu != null) {
					var form = mainMenu.GetForm();
					if (form != null) {
						if (form.IsMdiChild)
							form = form.MdiParent;

						var activeForm = form.ActiveMdiChild;
						var visibleForms = 0;
						if (this.MenuItems.Count > 0) {
							var separator = (MenuItem)Activator.CreateInstance(this.GetType());
							separator.Text = "-";
							this.MenuItems.Add(separator);
						}

						visibleForms = 0;
						for (var i = 0; i < forms.Length; i++) {
							var childForm = forms[i];
							if (childForm.VisibleInternal) {
								var item = (MenuItem)Activator.CreateInstance(this.GetType());
								item.MdiChildIndex = i;
								// The new entry has no children and no parent yet, so the Checked
								// rule does not throw here.
								if (childForm.Equals(activeForm))
									item.Checked = true;
								item.Click += new EventHandler(this.MdiChildItem_Click);

								visibleForms++;
								// The leading & marks the running number as the entry's mnemonic,
								// and the form's text follows it.
								item.Text = string.Format("&{0} {1}", visibleForms, childForm.Text);
								this.MenuItems.Add(item);
							}
						}
					}
				}
			}

		}

		/// <summary>
		/// The forms are looked up again at click time and the stored index is range-checked,
		/// because the MDI children may have changed since the list was built.
		/// </summary>
		private void MdiChildItem_Click(object sender, EventArgs e) {

			var item = (MenuItem)sender;
			var forms = item.GetMdiForms();

			if (item.MdiChildIndex > -1 && item.MdiChildIndex < forms.Length)
				forms[item.MdiChildIndex].Activate();
		}

		/// <summary>
		/// An item executes only when it is visible, enabled and attached to a top-level menu whose
		/// host control passes Control.CanExecute. A context menu with no source control is still
		/// allowed, while other menus without a host control, or a detached item, are refused.
		/// </summary>
		internal static bool CanExecute(MenuItem item) {
			
			if (!item.Visible || !item.Enabled)
				return false;

			// a top level collection is needed to find the parent form and verify that it can render.
			// in case of ContextMenu source controls the menuitems are not attached until the ContextMenu is shown.
			var topMenu = item.GetTopLevelMenu();
			if (topMenu != null) {
				
				Control control = null;
				if (topMenu is MainMenu)
					control = ((MainMenu)topMenu).Form;
				else if (topMenu is ContextMenu)
					control = ((ContextMenu)topMenu).SourceControl;
				else if (topMenu is MenuBar.MenuBarMenu)
					control = ((MenuBar.MenuBarMenu)topMenu).MenuBar;

				if (control == null)
					return topMenu is ContextMenu;

				return Control.CanExecute(control);
			}

			return false;
		}

		public override string ToString() {
			return base.ToString() + ", Text: " + this.Text;
		}

		/// <summary>
		/// When the menu bar or the main menu has CausesValidation, the active control is validated
		/// first, and a failed validation cancels the click.
		/// </summary>
		private void ProcessExecuteWebEvent(WisejEventArgs e) {

			if (CanExecute(this)) {

				// check for CausesValidation
				var menuBarMenu = GetMenuBar();
				if (menuBarMenu != null && menuBarMenu.CausesValidation) {
					if (!this.ValidateActiveControl())
						return;
				}
				// check for CausesValidation
				var mainMenu = GetMainMenu();
				if (mainMenu != null && mainMenu.CausesValidation) {
					if (!this.ValidateActiveControl())
						return;
				}

				// The loader is requested before the click, and ShowLoader is cleared in the
				// finally, so it is reset even when a Click handler throws.
				bool autoShow = this.AutoShowLoader;
				if (autoShow)
					ApplicationBase.ShowLoaderInternal = true;

				try {

					this.PerformClick();
				}
				finally {
					if (autoShow)
						ApplicationBase.ShowLoader = false;
				}
			}
		}

		/// <summary>
		/// This method handles the JSON events coming from the client.
		/// </summary>
		protected override void OnWebEvent(WisejEventArgs e) {

			// Event types not listed here fall through to the base Menu handling.
			switch (e.Type) {
				case "mouseover":
					this.PerformSelect();
					break;

				case "execute":
					this.ProcessExecuteWebEvent(e);
					break;

				case "popup":
					this.OnInitMenuPopup(EventArgs.Empty);
					break;

				default:
					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		/// Renders the properties that have changed.
		/// </summary>
		protected override void OnWebRender(dynamic config) {

			base.OnWebRender(config);
			
			var self = (IWisejComponent)this;
			
			// A detached item sends parent = null only when the client already knows it. A new
			// detached item sends no further properties.
			if (this.Parent == null) {
				// if the parent is null don't render the menu.
				if (!self.IsNew)
					config.parent = null;
				return;
			}

			var parent = this.Parent;

			if (this.Text == "-") {
				// then it's a separator.
				config.className = "wisej.web.menu.MenuSeparator";
				config.visible = this.Visible;
			}
			else {
				// look for clues in the parent menu.
				if (parent != null && parent.IsMenuBar) {
					config.className = "wisej.web.menu.MenuBarItem";
					config.name = this.Name;
					config.enabled = this.Enabled;
					config.visible = this.Visible;
					config.font = this.Font;
					config.textColor = this.ForeColor;
					config.backgroundColor = this.BackColor;
					config.shortcut = TranslateShortcut(this.Shortcut);
					config.label = TextUtils.EscapeTextInternal(this.Text, this.AllowHtml, true, false);
					config.mnemonic = !this.AllowHtml ? TextUtils.GetMnemonicInternal(this.Text) : null;
					
					// used for validation.
					config.container = ((IWisejComponent)this.Form)?.Id;

					config.autoShowLoader = this.AutoShowLoader;
				}
				else {
					config.className = "wisej.web.menu.MenuItem";
					config.name = this.Name;
					config.enabled = this.Enabled;
					config.visible = this.Visible;
					config.@checked = this.Checked;
					config.radioCheck = this.RadioCheck;
					config.font = this.Font;
					config.textColor = this.ForeColor;
					config.backgroundColor = this.BackColor;
					config.showCommandLabel = this.ShowShortcut;
					config.shortcut = TranslateShortcut(this.Shortcut);
					config.label = TextUtils.EscapeTextInternal(this.Text, this.AllowHtml, true, false);
					config.mnemonic = !this.AllowHtml ? TextUtils.GetMnemonicInternal(this.Text) : null;
					
					// used for validation.
					config.container = ((IWisejComponent)this.Form)?.Id;

					config.autoShowLoader = this.AutoShowLoader;
				}
			}

			// Children are rendered inline only on this item's first render, never in design mode.
			if (!self.DesignMode && self.IsNew && this.ItemCount > 0) {
				config.menuItems = this.MenuItems.Render();
			}

			config.index = Index;
			config.parent = ((IWisejComponent)parent)?.Id;

			if (_iconSettings != null) {
				config.icon = _iconSettings.GetSource("Icon");
			}

			// "execute" and "popup" are always wired, while "mouseover" is wired only when a
			// Select handler exists, so the client reports hovering only when something listens.
			config.wiredEvents = new WiredEvents();
			config.wiredEvents.Add("execute", "popup");

			if (Events["Select"] != null) {
				config.wiredEvents.Add("mouseover");
			}
		}

		/// <summary>
		/// Inserts "+" after each modifier name in the enum name, so CtrlShiftS becomes
		/// "Ctrl+Shift+S" and F1 stays "F1". Shortcut.None yields null, so no shortcut is sent.
		/// </summary>
		private string TranslateShortcut(Shortcut shortcut) {
			if (shortcut == Shortcut.None)
				return null;

			return shortcut.ToString().Replace("Ctrl", "Ctrl+").Replace("Shift", "Shift+").Replace("Alt", "Alt+");
		}

	}
}

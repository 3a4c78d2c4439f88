using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using Wisej.Base;
using Wisej.Core;
using System.Linq;
using System.Collections.Generic;

namespace Wisej.Web {
	/// <summary>
	///      Represents the base class for Windows userInterface (UI) menus.
	/// </summary>
	[ListBindable(false)]
	[DefaultEvent("MenuItemClicked")]
	public abstract class Menu : BindableComponent, ICloneable {

		#region Fields

		internal BitState32 menuState;

		internal const uint MENUSTATE_VISIBLE = 0x00000001;
		internal const uint MENUSTATE_CHECKED = 0x00000002;
		internal const uint MENUSTATE_ENABLED = 0x00000004;
		internal const uint MENUSTATE_ALLOWHTML = 0x00000008;
		internal const uint MENUSTATE_RADIOCHECK = 0x00000010;
		internal const uint MENUSTATE_SHOWSHORTCUT = 0x00000020;
		internal const uint MENUSTATE_MDILIST = 0x00000040;
		internal const uint MENUSTATE_AUTOOVERFLOW = 0x00000080;
		internal const uint MENUSTATE_ISMENUBAR = 0x00000100;
		internal const uint MENUSTATE_CLICKED = 0x00004000;
		internal const uint MENUSTATE_AUTOSHOWLOADER = 0x00040000;

		private MenuItemCollection _menuItems;
		private string _name;
		private object _tag;
		private string _accessibleDescription;
		private string _accessibleName;
		private AccessibleRole _accessibleRole = AccessibleRole.Default;

		#endregion

		#region Constructors

		/// <summary>
		///      Initializes a new instance of the <see cref="Menu"/> class with the specified MenuItem objects added to the menu.
		/// </summary>
		protected Menu(MenuItem[] items) {
			// A null array just leaves the menu empty; AddRange itself would throw on null.
			if (items != null)
				MenuItems.AddRange(items);
		}

		#endregion

		#region Events

		/// <summary>
		/// Raises the <see cref="MenuItemClicked"/> event.
		/// </summary>
		[
		SRCategory(nameof(SR.CatAction)),
		SRDescription(nameof(SR.MenuItemOnClickedDescr))
		]
		public event MenuItemEventHandler MenuItemClicked { add => AddHandler(nameof(MenuItemClicked), value); remove => RemoveHandler(nameof(MenuItemClicked), value); }

		/// <summary>
		/// Raises the <see cref="MenuItemAdded"/> event.
		/// </summary>
		[
		Browsable(true),
		EditorBrowsable(EditorBrowsableState.Advanced),
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.MenuItemOnMenuItemAddedDescr))
		]
		public event MenuItemEventHandler MenuItemAdded { add => AddHandler(nameof(MenuItemAdded), value); remove => RemoveHandler(nameof(MenuItemAdded), value); }

		/// <summary>
		/// Raises the <see cref="MenuItemRemoved"/> event.
		/// </summary>
		[
		Browsable(true),
		EditorBrowsable(EditorBrowsableState.Advanced),
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.MenuItemOnMenuItemRemovedDescr))
		]
		public event MenuItemEventHandler MenuItemRemoved { add => AddHandler(nameof(MenuItemRemoved), value); remove => RemoveHandler(nameof(MenuItemRemoved), value); }

		#endregion

		#region Methods

		/// <summary>
		/// Method that raises the <see cref="MenuItemClicked"/> event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnMenuItemClicked(MenuItemEventArgs e) => (Events[nameof(MenuItemClicked)] as MenuItemEventHandler)?.Invoke(this, e);

		/// <summary>
		/// Method that raises the <see cref="MenuItemAdded"/> event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnMenuItemAdded(MenuItemEventArgs e) => (Events[nameof(MenuItemAdded)] as MenuItemEventHandler)?.Invoke(this, e);

		/// <summary>
		/// Method that raises the <see cref="MenuItemRemoved"/> event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnMenuItemRemoved(MenuItemEventArgs e) => (Events[nameof(MenuItemRemoved)] as MenuItemEventHandler)?.Invoke(this, e);

		/// <summary>
		///     Gets the window handle that the menu is bound to.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		EditorBrowsable(EditorBrowsableState.Advanced),
		SRDescription(nameof(SR.ControlHandleDescr))
		]
		public new IntPtr Handle => (IntPtr)((IWisejComponent)this).Handle;

		/// <summary>
		///     Gets a value indicating whether the <see cref="Menu"/> has any associated child MenuItem objects.
		/// </summary>
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		SRDescription(nameof(SR.MenuIsParentDescr))]
		public virtual bool IsParent => ItemCount > 0;

		/// <summary>
		/// Reads the count without creating the collection, so asking a menu about its items does
		/// not allocate one.
		/// </summary>
		internal int ItemCount {
			get {
				if (_menuItems != null)
					return _menuItems.Count;
				return 0;
			}
		}

		internal virtual bool IsMenuBar => GetMenuState(MENUSTATE_ISMENUBAR);

		/// <summary>
		///     Returns an MDIListItem.
		/// </summary>
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		SRDescription(nameof(SR.MenuMDIListItemDescr))]
		public MenuItem MdiListItem {
			get {
				// Depth-first: an item's own MdiList flag is checked before its children, and the
				// first match anywhere wins.
				for (int i = 0; i < ItemCount; i++) {
					MenuItem item = MenuItems[i];
					if (item.MdiList)
						return item;
					if (item.IsParent) {
						item = item.MdiListItem;
						if (item != null)
							return item;
					}
				}
				return null;
			}
		}

		/// <summary>
		///     Gets the <see cref="MenuItem"/> objects 
		///     associated with the menu.
		/// </summary>
		[Browsable(true),
		Localizable(true),
		MergableProperty(false),
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.MenuMenuItemsDescr)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public MenuItemCollection MenuItems {
			get {
				if (_menuItems == null)
					_menuItems = new MenuItemCollection(this);

				return _menuItems;
			}
		}

		/// <summary>
		/// Gets or sets the name used to identify the menu.
		/// </summary>
		[Browsable(false)]
		public string Name {
			// A sited component reports its Site name, so the stored field is only the fallback
			// when unsited.
			get {
				if (Site == null)
					return _name;
				return Site.Name;
			}
			set {
				// An empty name is stored as null, so "" and null mean the same thing.
				if (value == "")
					value = null;

				_name = value;

				if (Site != null)
					Site.Name = _name;
			}
		}

		/// <summary>
		/// Gets or sets an object that contains data to associate with the object.
		/// </summary>
		[
		SRCategory(nameof(SR.CatData)),
		DefaultValue(null),
		SRDescription(nameof(SR.ControlTagDescr)),
		Bindable(true),
		Localizable(false),
		TypeConverter(typeof(StringConverter))
		]
		public object Tag {
			get => _tag;
			set => _tag = value;
		}

		/// <summary>
		/// Gets or sets the accessible role of the control, which specifies the type of user interface element of the control.
		/// </summary>
		[
		SRCategory(nameof(SR.CatAccessibility)),
		DefaultValue(AccessibleRole.Default),
		SRDescriptionAttribute(nameof(SR.ControlAccessibleRoleDescr))
		]
		public virtual AccessibleRole AccessibleRole {
			get => _accessibleRole;
			set {
				// Update runs only on an actual change, so assigning the current value costs
				// nothing.
				if (AccessibleRole != value) {
					_accessibleRole = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the description to report to accessibility clients that represents the control.
		/// </summary>
		[
		SRCategory(nameof(SR.CatAccessibility)),
		DefaultValue(null),
		SRDescription(nameof(SR.ControlAccessibleDescriptionDescr)),
		Localizable(true)
		]
		public virtual string AccessibleDescription {
			get => _accessibleDescription;
			set {
				if (AccessibleDescription != value) {
					_accessibleDescription = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the name that an accessibility client uses to identify the control.
		/// </summary>
		[
		SRCategory(nameof(SR.CatAccessibility)),
		DefaultValue(null),
		SRDescription(nameof(SR.ControlAccessibleNameDescr)),
		Localizable(true)
		]
		public virtual string AccessibleName {
			get => _accessibleName;
			set {
				if (AccessibleName != value) {
					_accessibleName = value;
					Update();
				}
			}
		}

		#endregion

		#region Private Methods

		protected bool ValidateActiveControl() {
			// validate on the active form.
			Control control = GetMenuBar() ?? GetMainMenu()?.Form ?? GetContextMenu()?.SourceControl;
			if (control != null) {
				bool controlValidating;
				bool successful = control.ValidateActiveControl(out controlValidating, false);

				// Succeeds only if validation was not cancelled and either it passed or a control
				// is still validating. With no host control it returns false.
				return !control.ValidationCancelled && (successful || controlValidating);
			}

			return false;
		}

		#endregion

		#region internal

		internal protected bool GetMenuState(uint flag) => menuState[flag];

		/// <summary>
		/// Each MENUSTATE_ constant is a single bit, so flags are set or cleared independently in
		/// the one menuState word.
		/// </summary>
		internal protected void SetMenuState(uint flag, bool value) => menuState[flag] = value;

		/// <summary>
		/// Activator.CreateInstance needs a public parameterless constructor on the runtime type.
		/// Without one, cloning a derived menu throws.
		/// </summary>
		object ICloneable.Clone() {
			// Create a new object of same type then invoke our helper 
			// that does the actual cloning. This is so we don't share
			// this same clone implementation with our derived classes
			// (using base.MemberwiseClone() would just shallow copy only
			//  the members of this Menu class, and naively using (Menu)this.MemberwiseClone() 
			// would cast to the wrong derived class).
			Menu newMenu = (Menu)Activator.CreateInstance(GetType());
			newMenu.CloneMenu(this);
			return newMenu;
		}

		/// <summary>
		/// Makes this menu a copy of the source menu.
		/// </summary>
		protected void CloneMenu(Menu source) {
			// The clones are built before this menu is cleared, so the source's items are copied
			// before the destination list changes.
			MenuItem[] clonedItems = null;
			if (source._menuItems != null) {
				int count = source.MenuItems.Count;
				clonedItems = new MenuItem[count];
				for (int i = 0; i < count; i++) {
					clonedItems[i] = source.MenuItems[i].CloneMenu();
				}
			}
			this.MenuItems.Clear();
			if (clonedItems != null) {
				this.MenuItems.AddRange(clonedItems);
			}
		}

		/// <summary>
		///      Releases the unmanaged resources used by the Menu and optionally releases the managed resources.
		/// </summary>
		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
			if (disposing) {
				if (Site != null && Site.Container != null)
					Site.Container.Remove(this);

				if ((_menuItems != null) &&
					(_menuItems.Count > 0)) {

					// The collection is unregistered before its items are disposed. Each item is
					// detached first, so its disposal does not act on this parent.
					Wisej.Core.ComponentManager.Unregister(_menuItems);

					foreach (MenuItem item in _menuItems) {
						item.Parent = null;
						item.Dispose();
					}
					_menuItems.Clear();
					_menuItems = null;
				}
			}
		}

		/// <summary>
		///     Retrieves the index in the MenuItems that immediately follows the 
		///     last item that is less than or equal to the specified mergeOrder.
		///     This index would be used to insert a new item into the collection
		///     and keep the menuitems ordered for later merging.
		/// </summary>
		protected int FindMergePosition(int mergeOrder) {
			int lo = 0;
			int hi = ItemCount;
			while (lo < hi) {
				int pos = (lo + hi) / 2;
				// Upper-bound binary search over items kept sorted by MergeOrder: it returns the
				// index after the last item whose MergeOrder is less than or equal to mergeOrder.
				// With orders [0, 1, 1, 3] and mergeOrder 1 the result is 3, so equal orders keep
				// their insertion order.
				if (MenuItems[pos].MergeOrder > mergeOrder)
					hi = pos;
				else
					lo = pos + 1;
			}
			return lo;
		}

		/// <summary>
		///     Retrieves the index with the MenuItems that matches the 
		///     requested mergeOrder.  If there is no matching mergeOrder,
		///     the position after the last item with a lower mergeOrder is returned.
		///     Newly inserted items need to go after the last item with
		///     a mergeOrder less than or equal to the item being inserted.
		/// </summary>
		internal int FindReplacePosition(int mergeOrder) {
			// Unlike FindMergePosition this returns the first item with an equal MergeOrder, or
			// the slot after the last lower one. With orders [0, 1, 1, 3], mergeOrder 1 gives 1
			// and mergeOrder 2 gives 3. The linear scan relies on the items being sorted.
			int lo = 0;
			for (int i = 0; i < ItemCount; i++) {

				// escape if the current item's mergeOrder exceeds the one
				// we need to merge with since the items should be sorted.
				if (MenuItems[i].MergeOrder > mergeOrder)
					break;

				if (_menuItems[i].MergeOrder < mergeOrder)
					lo = i + 1;
				else if (mergeOrder == _menuItems[i].MergeOrder)
					return i;
			}
			return lo;
		}

		/// <summary>
		///     Gets a value indicating the closest <see cref="ContextMenu"/> among
		///     this the current <see cref="Menu" />, and its ancestors, by navigating
		///     up its parent hierarchy.
		/// </summary>
		public ContextMenu GetContextMenu() => this.GetTopLevelMenu() as ContextMenu;

		/// <summary>
		///     Gets a value indicating the closest <see cref="MainMenu"/> among
		///     this the current <see cref="Menu" />, and its ancestors, by navigating
		///     up its parent hierarchy.
		/// </summary>
		public MainMenu GetMainMenu() => GetTopLevelMenu() as MainMenu;

		/// <summary>
		///     Gets a value indicating the closest <see cref="MenuBar"/> among
		///     this the current <see cref="Menu" />, and its ancestors, by navigating
		///     up its parent hierarchy.
		/// </summary>
		public MenuBar GetMenuBar() {
			Menu toplevel = GetTopLevelMenu();
			// Only a MenuBarMenu at the top links to a MenuBar; any other top-level menu returns
			// null.
			if (!(toplevel is MenuBar.MenuBarMenu))
				return null;

			return ((MenuBar.MenuBarMenu)toplevel).MenuBar;
		}

		internal Menu GetTopLevelMenu() {
			Menu m = null;

			m = this;

			// Climbs the Parent chain until the first ancestor that is not a MenuItem, which is
			// the root menu.
			while (m is MenuItem)
				m = ((MenuItem)m).Parent;

			return m;
		}

		/// <summary>
		///     Merges the given menu with another
		/// </summary>
		public virtual void MergeMenu(Menu source) {
			// Merging a menu into itself would walk a list while inserting into it.
			if (source == this)
				throw new ArgumentException(SR.GetString(SR.MenuMergeWithSelf), "source");

			//sorting is expensive so use the insertions to do it
			for (int i = 0; i < source.ItemCount; i++) {
				MenuItem itemSrc = source._menuItems[i];

				switch (itemSrc.MergeType) {
					case MenuMerge.Add:
						MenuItems.Add(FindMergePosition(itemSrc.MergeOrder), itemSrc.MergeMenu());
						break;
					case MenuMerge.Replace:
					case MenuMerge.MergeItems:
						MenuItem itemDest = null;
						int mergeOrder = itemSrc.MergeOrder;
						int j = FindReplacePosition(mergeOrder);

						// Walks the run of destination items sharing mergeOrder, starting at its
						// first member. Destination items of type Add in that run are skipped and
						// never replaced.
						while (j < ItemCount) {
							itemDest = _menuItems[j];

							//We didn't find any matches so we just add the item.
							//
							if (itemDest.MergeOrder != mergeOrder) {
								MenuItems.Add(j, itemSrc.MergeMenu());
								break;
							}

							//We don't replace or merge the item so keep searching...
							//
							if (itemDest.MergeType == MenuMerge.Add) {
								++j;
								continue;
							}

							// We found a match, lets check whether we need to 
							// replace or merge this item.
							//
							if (itemSrc.MergeType != MenuMerge.MergeItems || itemDest.MergeType != MenuMerge.MergeItems) {
								itemDest.Dispose();
								MenuItems.Add(j, itemSrc.MergeMenu());
							}
							else
								itemDest.MergeMenu(itemSrc);
							break;
						}

						// Reached when the scan ran off the end without breaking, meaning no item
						// at or after the position took the source, so the copy is appended.
						if (j == ItemCount)
							MenuItems.Add(j, itemSrc.MergeMenu());
						break;
				}
			}
		}

		/// <summary>
		/// Raises the MenuItemClicked event for the specified item.
		/// </summary>
		internal void RaiseMenuItemClicked(MenuItem item) {

			OnMenuItemClicked(new MenuItemEventArgs(item));

		}

		/// <summary>
		///      Gets a string describing the current <see cref="Menu"/>.
		/// </summary>
		public override string ToString() {
			return base.ToString() + ", Items.Count: " + ItemCount.ToString();
		}

		#endregion

		#region IWebComponent Support

		protected override void OnAddReferences(IList items) {
			base.OnAddReferences(items);

			if (_menuItems != null)
				items.Add(_menuItems);
		}

		/// <summary>
		/// Renders the control and adds the specific properties to the config objects to be initialized on the client.
		/// </summary>
		protected override void OnWebRender(object config) {

			base.OnWebRender(config);

			if (!((IWisejComponent)this).DesignMode) {
				// Accessibility data is sent only when at least one value differs from its
				// default, and never in design mode.
				if (AccessibleName != null || AccessibleDescription != null || AccessibleRole != AccessibleRole.Default) {
					dynamic accessibility = new DynamicObject(3);
					accessibility.name = AccessibleName;
					accessibility.role = AccessibleRole.ToString();
					accessibility.description = AccessibleDescription;

					((dynamic)config).accessibility = accessibility;
				}
			}
		}
		#endregion

		#region Public Classes

		/// <summary>
		///      Contains a collection of MenuItem. This class cannot be inherited.
		/// </summary>
		[ListBindable(false), Editor("Wisej.Design.MenuItemCollectionEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(System.Drawing.Design.UITypeEditor))]
		public class MenuItemCollection : IList, ICollection {

			private Menu owner;
			internal SynchronizedList<MenuItem> items;

			/// <summary>
			///      Initializes a new instance of the <see cref='MenuItemCollection'/> class and assigns it to the specified <see cref='Menu'/>.
			/// </summary>
			public MenuItemCollection(Menu owner) {
				if (null == owner) throw new ArgumentNullException("owner");
				this.owner = owner;
				items = new SynchronizedList<MenuItem>(-1, null, this);
			}

			public int Count {
				get {
					return items.Count;
				}
			}

			public bool IsReadOnly => false;

			/// <summary>
			///      Returns the menu item at the given index.
			/// </summary>
			public virtual MenuItem this[int index] {
				get {
					if (!IsValidIndex(index))
						throw new ArgumentOutOfRangeException("index", SR.GetString(SR.InvalidArgument, "index", index));

					return items[index];
				}
			}

			/// <summary>
			///      Returns the menu item with the specified key.
			/// </summary>
			public virtual MenuItem this[string key] {
				get {
					// A missing, null or empty key yields null rather than throwing.
					if (string.IsNullOrEmpty(key)) {
						return null;
					}

					int index = IndexOfKey(key);
					if (!IsValidIndex(index)) {
						return null;
					}

					return this[index];
				}
			}

			/// <summary>
			///      Creates and already-sited menu item 
			///      and adds it to an existing menu.
			/// </summary>
			public virtual MenuItem Add(string caption) {
				MenuItem item = new MenuItem(caption);
				Add(item);
				return item;
			}

			/// <summary>
			///      Creates and already-sited menu item 
			///      and adds it to an existing menu.
			/// </summary>
			public virtual MenuItem Add(string caption, EventHandler onClick) {
				MenuItem item = new MenuItem(caption, onClick);
				Add(item);
				return item;
			}

			/// <summary>
			///      Creates and already-sited menu item 
			///      and adds it to an existing menu.
			/// </summary>
			public virtual MenuItem Add(string caption, MenuItem[] items) {
				MenuItem item = new MenuItem(caption, items);
				Add(item);
				return item;
			}

			/// <summary>
			///      Adds a menu item to the end of the current list.
			/// </summary>
			public virtual int Add(MenuItem item) {
				return Add(Count, item);
			}

			/// <summary>
			///      Adds a menu item to a specified location in the current list.
			/// </summary>
			public virtual int Add(int index, MenuItem item) {
				return AddInternal(index, item);
			}

			private int AddInternal(int index, MenuItem item) {

				// if it already has a parent, use it to remove the item.
				if (item.Parent != null) {

					// check for circular reference.
					if (owner is MenuItem) {
						MenuItem parent = (MenuItem)owner;
						while (parent != null) {
							if (parent.Equals(item))
								throw new ArgumentException(SR.GetString(SR.MenuItemAlreadyExists, item.Text), "item");

							if (!(parent.Parent is MenuItem))
								break;

							parent = (MenuItem)parent.Parent;
						}
					}
					item.Parent.MenuItems.Remove(item);
				}

				// we must insert the item at a valid position
				// the items are always sorted by index.
				index = Math.Min(this.Count, Math.Max(0, index));

				// The parent is set before the insert and the Added event, so handlers already see
				// the item attached to the owner.
				item.Parent = owner;
				items.Insert(index, item);
				UpdateIndexes();

				if (owner != null)
					owner.Update();

				// raise the event.
				owner?.OnMenuItemAdded(new MenuItemEventArgs(item));

				return index;
			}

			private void UpdateIndexes() {

				// Only in design mode: every item is reported as changed so the designer
				// re-serializes the order. At run time this does nothing.
				if (owner != null && owner.DesignMode) {
					IComponentChangeService changeSvc = (IComponentChangeService)owner.Site.GetService(typeof(IComponentChangeService));
					if (changeSvc != null) {
						for (int i = 0, count = items.Count; i < count; ++i) {
							MenuItem item = items[i];
							changeSvc.OnComponentChanged(item, null, null, null);
						}
					}
				}
			}

			/// <summary>
			///      Copies the elements of an array to the end of the 
			///      collection.
			/// </summary>
			public virtual void AddRange(MenuItem[] items) {
				if (items == null)
					throw new ArgumentNullException("items");

				foreach (MenuItem item in items) {
					// Each item goes through the same path as Add, so one Added event is raised
					// per item.
					AddInternal(Count, item);
				}
			}

			/// <summary>
			///      Removes all menu items from the collection.
			/// </summary>
			public virtual void Clear() {
				Clear(false);
			}

			/// <summary>
			///      Removes all menu items from the collection.
			/// </summary>
			public virtual void Clear(bool dispose) {

				if (items.Count > 0) {
					// A snapshot is taken and the list emptied first, so Removed handlers see the
					// collection already empty. Update runs once for the whole batch instead of
					// once per item.
					var list = items.ToArray();

					items.Clear();

					foreach (MenuItem item in list) {
						item.Parent = null;

						// Items are disposed only when requested; Clear() with no argument leaves
						// them alive and detached.
						if (dispose)
							item.Dispose();

						// raise the event.
						owner?.OnMenuItemRemoved(new MenuItemEventArgs(item));
					}

					owner?.Update();
				}
			}

			/// <summary>
			///      Indicates whether the specified menu item is located in the menu.
			/// </summary>
			public bool Contains(MenuItem value) => !(IndexOf(value) == -1);

			/// <summary>
			///      Indicates whether the collection contains the specified 
			///      menu item name.
			/// </summary>
			public virtual bool ContainsKey(string key) {
				return IsValidIndex(IndexOfKey(key));
			}

			/// <summary>
			///      Copies the collection to the provided Array at the given index.
			/// </summary>
			public void CopyTo(Array dest, int index) {
				if (items.Count > 0) {
					// The cast requires dest to be a MenuItem[]; any other array type throws
					// InvalidCastException.
					items.CopyTo((MenuItem[])dest, index);
				}
			}

			/// <summary>
			///      Retrieves an array of <see cref="MenuItem" /> objects with a key that matches the 
			///     specified string.
			/// </summary>
			public MenuItem[] Find(string key, bool searchAllChildren) {
				// Unlike the key indexer, Find rejects a null or empty key with an exception.
				if (key == null || key.Length == 0) {
					throw new ArgumentNullException("key", SR.GetString(SR.FindKeyMayNotBeEmptyOrNull));
				}

				return this.FindInternal(key, searchAllChildren, this, new List<MenuItem>()).ToArray();

			}

			private List<MenuItem> FindInternal(string key, bool searchAllChildren, MenuItemCollection menuItemsToLookIn, List<MenuItem> foundMenuItems) {
				if ((menuItemsToLookIn == null) || (foundMenuItems == null)) {
					return null;
				}

				//Perform  breadth first search - as it's likely people will want controls belonging 
				//to the same parent close to each other.

				for (int i = 0; i < menuItemsToLookIn.Count; i++) {
					if (menuItemsToLookIn[i] == null) {
						continue;
					}

					// Names match case-insensitively. Matches at this level are collected before
					// any child level is searched.
					if (string.Compare(menuItemsToLookIn[i].Name, key, true) == 0) {
						foundMenuItems.Add(menuItemsToLookIn[i]);
					}
				}

				// Optional recurive search for controls in child collections.

				if (searchAllChildren) {
					for (int i = 0; i < menuItemsToLookIn.Count; i++) {
						if ((menuItemsToLookIn[i] != null) && (menuItemsToLookIn[i].MenuItems != null) && (menuItemsToLookIn[i].MenuItems.Count > 0)) {
							// The same list is threaded through the recursion, so results come out
							// level by level, in collection order.
							foundMenuItems = this.FindInternal(key, searchAllChildren, menuItemsToLookIn[i].MenuItems, foundMenuItems);
						}
					}
				}

				return foundMenuItems;
			}

			/// <summary>
			///      Returns an enumerator for the entire list of menu items.
			/// </summary>
			public IEnumerator GetEnumerator() {
				return items.GetEnumerator();
			}

			/// <summary>
			///      Retrieves the index to the specified <see cref='MenuItem'/>
			///      in the collection.
			/// </summary>
			public int IndexOf(MenuItem value) {
				return items.IndexOf(value);
			}

			/// <summary>
			///     Retrieves the index of the first occurrence of a menu item in the 
			///     collection with the specified key.
			/// </summary>
			public virtual int IndexOfKey(string key) {
				// Step 0 - Arg validation
				if (string.IsNullOrEmpty(key)) {
					return -1; // we dont support empty or null keys.
				}

				// Case-insensitive, first match wins when names are duplicated.
				return items.FindIndex(o => string.Compare(o.Name, key, true) == 0);

			}

			/// <summary>
			/// Determines if a valid index is passed in.
			/// </summary>
			private bool IsValidIndex(int index) {
				return (index >= 0) && (index < this.Count);
			}

			/// <summary>
			///      Removes the specified menu item from the list.
			/// </summary>
			public virtual void Remove(MenuItem item) {
				// Removing an item owned by another menu is a silent no-op, not an error.
				if (item.Parent == owner) {
					int index = IndexOf(item);
					if (index > -1)
						RemoveAt(index);
				}
			}

			/// <summary>
			///      Removes a menu item at a specific location within the <see cref='MenuItemCollection'/>.
			/// </summary>
			public virtual void RemoveAt(int index) {
				// The indexer throws ArgumentOutOfRangeException for a bad index before any state
				// changes.
				MenuItem menuItem = null;
				menuItem = this[index];
				menuItem.Parent = null;
				items.RemoveAt(index);

				// raise the event.
				owner?.OnMenuItemRemoved(new MenuItemEventArgs(menuItem));

				owner?.Update();
			}

			/// <summary>
			///      Removes an item with a specific key from a <see cref='MenuItemCollection'/>.
			/// </summary>
			public virtual void RemoveByKey(string key) {
				int index = IndexOfKey(key);
				if (IsValidIndex(index)) {
					RemoveAt(index);
				}
			}

			internal object Render() {
				// The lock is on the collection itself, the same object ICollection.SyncRoot
				// exposes. In design mode full item configs are rendered; at run time only item
				// ids are sent, and the client resolves them.
				lock (this) {
					object items = null;
					if (((IWisejComponent)owner).DesignMode) {
						var designItems = new List<object>();
						foreach (IWisejComponent item in this.items) {
							item.DesignMode = true;
							dynamic config = new DynamicObject();
							item.Render(config);
							designItems.Add(config);
						}

						items = designItems;
					}
					else {
						var runtimeItems = new List<string>();
						foreach (IWisejComponent item in this.items) {
							runtimeItems.Add(item.Id);
						}

						items = runtimeItems;
					}

					return items;
				}
			}

			#region IList Members

			bool ICollection.IsSynchronized => true;

			object ICollection.SyncRoot => this;

			void IList.Clear() {
				Clear();
			}

			bool IList.IsFixedSize => false;

			object IList.this[int index] {
				get => this[index];
				// Replacing an item by index is not supported; use RemoveAt and Add instead.
				set => throw new NotSupportedException();
			}

			int IList.Add(object value) {
				if (!(value is MenuItem))
					throw new ArgumentException(SR.GetString(SR.MenuBadMenuItem), "value");

				return Add((MenuItem)value);
			}

			bool IList.Contains(object value) {
				if (!(value is MenuItem))
					return false;

				return Contains((MenuItem)value);
			}

			int IList.IndexOf(object value) {
				if (!(value is MenuItem))
					return -1;

				return IndexOf((MenuItem)value);
			}

			void IList.Insert(int index, object value) {

				if (!(value is MenuItem))
					throw new ArgumentException(SR.GetString(SR.MenuBadMenuItem), "value");

				Add(index, (MenuItem)value);
			}

			void IList.Remove(object value) {
				if (value is MenuItem)
					Remove((MenuItem)value);
			}

			#endregion
		}

		#endregion
	}
}

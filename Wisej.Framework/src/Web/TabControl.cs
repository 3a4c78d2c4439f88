using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Represents a control that manages a group of controls.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(TabControl))]
	[DefaultProperty("TabPages")]
	[DefaultEvent("SelectedIndexChanged")]
	[SRDescription("DescriptionTabControl")]
	[Designer("Wisej.Design.TabControlDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	public class TabControl : Control, IWisejControl {

		#region Nested Types

		/// <summary>
		/// Represents the collection of tab pages in a Tabbed control. 
		/// </summary>
		[ListBindable(false), Editor("Wisej.Design.TabPageCollectionEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(UITypeEditor))]
		public class TabPageCollection : IList, IList<TabPage> {

			private TabControl owner;
			private Control.ControlCollection controls;

			/// <summary>
			/// Initializes a new instance of the <see cref="TabPageCollection" /> class that holds <see cref="TabPage" /> items for a specified <see cref="TabControl" /> instance.
			/// </summary>
			/// <param name="owner">The <see cref="TabControl" /> that owns this collection.</param>
			public TabPageCollection(TabControl owner) {

				if (owner == null)
					throw new ArgumentNullException("owner");

				this.owner = owner;
				this.controls = owner.Controls;
			}

			/// <summary>
			/// Gets the number of <see cref="TabPage"/> objects stored in this collection.
			/// </summary>
			/// <returns>
			/// The number of <see cref="TabPage"/> objects in the collection.
			/// </returns>
			public int Count {
				get {
					return this.controls.Count;
				}
			}

			/// <summary>
			/// Gets or set a specified <see cref= "TabPage" />.
			/// </summary>
			/// <param name="index">The index of the <see cref="TabPage" /> to retrieve. </param>
			/// <returns>
			/// A <see cref="TabPage" /> representing the tab page to retrieve.
			/// </returns>
			public TabPage this[int index] {
				get {
					return (TabPage)this.controls[index];
				}
				set {
					if (value == null)
						throw new ArgumentNullException("value");

					// Only an existing slot can be replaced; this setter never appends.
					if (index < 0 || index > this.Count - 1)
						throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", new object[] { "index", index }));

					// Adding first and removing at index afterwards keeps the new page in the
					// collection while the old one goes; if the new page already sat before index,
					// removing at index shifts it, so the final SetChildIndex puts it back at the
					// requested slot.
					controls.Add(value);
					controls.RemoveAt(index);
					controls.SetChildIndex(value, index);
				}
			}

			/// <summary>
			/// Gets a specified <see cref="TabPage" /> from the collection using a key.
			/// </summary>
			/// <param name="name">The name of the tab to retrieve.</param>
			/// <returns>
			/// A <see cref="TabPage" /> representing the tab page at the specified location.
			/// </returns>
			public TabPage this[string name] {
				get {
					int index = IndexOfKey(name);
					if (index >= 0) {
						return this[index];
					}
					return null;
				}
			}

			/// <summary>
			/// Determines the index position of a specified <see cref="TabPage" />.
			/// </summary>
			/// <param name="tabPage">The <see cref="TabPage" /> to locate. </param>
			/// <returns>
			/// The zero-based index of the object specified in the <paramref name="tabPage" /> parameter, if the object is in the collection; otherwise, -1.
			/// </returns>
			public int IndexOf(TabPage tabPage) {
				if (tabPage == null)
					throw new ArgumentNullException("tabPage");

				return controls.IndexOf(tabPage);
			}

			/// <summary>
			/// Returns the zero-based index of the specified tab page.
			/// </summary>
			/// <returns>
			/// The zero-based index of the tab page, if found; otherwise, -1.
			/// </returns>
			/// <param name="key">The name of the tab page to search for.</param>
			public int IndexOfKey(string key) {
				if (String.IsNullOrEmpty(key))
					return -1;

				return this.controls.IndexOfKey(key);
			}

			/// <summary>
			/// Adds an existing <see cref="TabPage" /> to the <see cref="TabControl" />.
			/// </summary>
			/// <param name="tabPage">The <see cref="TabPage" /> to add.</param>
			public void Add(TabPage tabPage) {
				if (tabPage == null)
					throw new ArgumentNullException("tabPage");

				this.controls.Add(tabPage);
			}

			/// <summary>
			/// Creates a new <see cref="TabPage" /> with the specified text and adds it to the <see cref="TabControl" />.
			/// </summary>
			/// <param name="text">The caption for the tab.</param>
			public void Add(string text) {
				TabPage tabPage = new TabPage { Text = text };
				this.Add(tabPage);
			}

			/// <summary>
			/// Creates a <see cref="TabPage" /> with the specified key and text and adds it to the <see cref="TabControl" />.
			/// </summary>
			/// <param name="key">The key of the <see cref="TabPage" />.</param>
			/// <param name="text">The text to display on the tab.</param>
			public void Add(string key, string text) {
				TabPage tabPage = new TabPage { Name = key, Text = text };
				this.Add(tabPage);
			}

			/// <summary>
			/// Creates a <see cref="TabPage" /> with the specified key, text, and image and adds it to the <see cref="TabControl" />.
			/// </summary>
			/// <param name="key">The key of the <see cref="TabPage" />.</param>
			/// <param name="text">The text to display on the tab.</param>
			/// <param name="imageIndex">The index of the image to display on the tab.</param>

			public void Add(string key, string text, int imageIndex) {
				TabPage tabPage = new TabPage { Name = key, Text = text, ImageIndex = imageIndex };
				this.Add(tabPage);
			}

			/// <summary>
			/// Creates a <see cref="TabPage" /> with the specified key, text, and image and adds it to the <see cref="TabControl" />.
			/// </summary>
			/// <param name="key">The key of the <see cref="TabPage" />.</param>
			/// <param name="text">The text to display on the tab.</param>
			/// <param name="imageKey">The key of the image to display on the tab.</param>

			public void Add(string key, string text, string imageKey) {
				TabPage tabPage = new TabPage { Name = key, Text = text, ImageKey = imageKey };
				this.Add(tabPage);
			}

			/// <summary>
			/// Adds an array of <see cref="TabPage" /> objects to the <see cref="TabControl" />.
			/// </summary>
			/// <param name="pages">An array of <see cref="TabPage" /> objects to add.</param>
			public void AddRange(TabPage[] pages) {
				if (pages == null)
					throw new ArgumentNullException("pages");

				foreach (TabPage tabPage in pages)
					Add(tabPage);
			}

			/// <summary>
			/// Removes all the <see cref="TabPage" /> objects from the collection.
			/// </summary>
			public void Clear() {
				Clear(false);
			}

			/// <summary>
			/// Removes all the <see cref="TabPage" /> objects from the collection.
			/// </summary>
			/// <param name="dispose">true to dispose the tab pages after removing them from the <see cref="Wisej.Web.TabControl" />; otherwise, false
			/// .</param>
			/// <filterpriority>2</filterpriority>
			public void Clear(bool dispose) {
				this.controls.Clear(dispose);
			}

			///<summary>
			///Determines whether the specified tab is in the collection.
			///</summary>
			///<returns>
			///true if the <see cref="TabPage"/> referred to by the <paramref name="tabPage"/> parameter is in the collection; otherwise, false.
			///</returns>
			///
			///<param name="tabPage">A <see cref="TabPage"/> to search for in the collection. </param>
			public bool Contains(TabPage tabPage) {
				if (tabPage == null)
					throw new ArgumentNullException("tabPage");

				return this.controls.Contains(tabPage);
			}

			/// <summary>
			/// Determines whether the specified tab page is in the collection.
			/// </summary>
			/// <param name="key">The name of the <see cref="TabPage"/> to locate in the collection.</param>
			/// <returns>
			/// true to indicate the tab page is contained in the collection; otherwise, false.
			/// </returns>
			/// <filterpriority>1</filterpriority>
			public virtual bool ContainsKey(string key) {
				return this.controls.ContainsKey(key);
			}

			/// <summary>
			/// Copies the tab pages in the collection beginning at a specified index.
			/// </summary>
			/// <param name="array">The destination Array.</param>
			/// <param name="index">The index in the collection to copy the tab pages to.</param>
			public void CopyTo(TabPage[] array, int index) {
				if (array == null)
					throw new ArgumentNullException("array");

				this.controls.CopyTo(array, index);
			}

			/// <summary>
			/// Removes a single occurrence of a specific tab from the collection.
			/// </summary>
			/// <param name="tabPage">The <see cref="TabPage" /> to remove from the collection.</param>
			/// <filterpriority>1</filterpriority>
			public void Remove(TabPage tabPage) {
				if (tabPage == null)
					throw new ArgumentNullException("tabPage");

				this.controls.Remove(tabPage);
			}

			/// <summary>
			/// Removes the tab <see cref="TabPage" /> at the specified location from the <see cref="TabControl" />.
			/// </summary>
			/// <param name="index">The index of the item to remove. </param>
			/// <filterpriority>1</filterpriority>
			public void RemoveAt(int index) {
				this.controls.RemoveAt(index);
			}

			/// <summary>
			/// Removes the tab <see cref="TabPage"/> with the specified key from the <see cref="TabControl"/>.
			/// </summary>
			/// <param name="key">The name of the tab to remove.</param>
			public void RemoveByKey(string key) {
				this.controls.RemoveByKey(key);
			}

			/// <summary>
			/// Inserts the specified <see cref="TabPage" /> at the specified index within the collection.
			/// </summary>
			/// <param name="index">The index in the collection at which to insert the tab page.</param>
			/// <param name="tabPage">A <see cref="TabPage"/> specifying the tab page to insert.</param>
			public void Insert(int index, TabPage tabPage) {
				// Insert always appends first and then moves the page, so the owner's Add runs its
				// page setup and selection update before the reorder.
				this.Add(tabPage);
				// SetChildIndex clamps an index past the end, or -1, to the last slot, so an
				// out-of-range index appends instead of throwing.
				this.controls.SetChildIndex(tabPage, index);
			}

			/// <summary>
			/// Creates a new instance of the <see cref="TabPage"/> and inserts the specified <see cref="TabPage"/> at the specified index within the collection.
			/// </summary>
			/// <param name="index">The index in the collection at which to insert the tab page.</param>
			/// <param name="text">A <see cref="String"/> specifying the text for the tab page to insert.</param>
			public void Insert(int index, string text) {
				int i = index;
				TabPage tabPage = new TabPage { Text = text };
				this.Insert(i, tabPage);
			}

			/// <summary>
			/// Creates a new instance of the <see cref="TabPage"/> with the specified key and text and inserts the specified <see cref="TabPage"/> at the specified index within the collection.
			/// </summary>
			/// <param name="index">The index in the collection at which to insert the tab page.</param>
			/// <param name="key">A <see cref="String"/> specifying the key of the tab page to insert.</param>
			/// <param name="text">A <see cref="String"/> specifying the text for the tab page to insert.</param>
			public void Insert(int index, string key, string text) {
				TabPage tabPage = new TabPage { Name = key, Text = text };
				this.Insert(index, tabPage);
			}

			/// <summary>
			/// Creates a new instance of the <see cref="TabPage"/> with the specified key, text, and image index and inserts the specified <see cref="TabPage"/> at the specified index within the collection.
			/// </summary>
			/// <param name="index">The index in the collection at which to insert the tab page.</param>
			/// <param name="key">A <see cref="String"/> specifying the key of the tab page to insert.</param>
			/// <param name="text">A <see cref="String"/> specifying the text for the tab page to insert.</param>
			/// <param name="imageIndex">The zero-based index of the image in the <see cref="TabPage.ImageList"/> to display on the tab header.</param>
			public void Insert(int index, string key, string text, int imageIndex) {
				TabPage tabPage = new TabPage { Name = key, Text = text, ImageIndex = imageIndex };
				this.Insert(index, tabPage);
			}

			/// <summary>
			/// Creates a new instance of the <see cref="TabPage"/> with the specified key, text, and image key and inserts the specified <see cref="TabPage"/> at the specified index within the collection.
			/// </summary>
			/// <param name="index">The index in the collection at which to insert the tab page.</param>
			/// <param name="key">A <see cref="String"/> specifying the key of the <see cref="TabPage"/> to insert.</param>
			/// <param name="text">A <see cref="String"/> specifying the text for the tab page to insert.</param>
			/// <param name="imageKey">The key for the image in the <see cref="TabPage.ImageList"/> to display on the tab header.</param>
			public void Insert(int index, string key, string text, string imageKey) {
				TabPage tabPage = new TabPage { Name = key, Text = text, ImageKey = imageKey };
				this.Insert(index, tabPage);
			}

			#region IList Implementation

			/// <summary>
			/// A value that is not a TabPage throws InvalidCastException here before anything is
			/// added.
			/// </summary>
			int IList.Add(object value) {
				this.Add((TabPage)value);
				// Returns the index after the add, which is the last slot unless the page was
				// already present.
				return IndexOf((TabPage)value);
			}

			void IList.Clear() {
				this.Clear();
			}

			bool IList.Contains(object value) {
				return this.Contains((TabPage)value);
			}

			int IList.IndexOf(object value) {
				return this.IndexOf((TabPage)value);
			}

			void IList.Insert(int index, object value) {
				this.Insert(index, (TabPage)value);
			}

			bool IList.IsFixedSize {
				get {
					return false;
				}
			}

			bool IList.IsReadOnly {
				get {
					return false;
				}
			}

			void IList.Remove(object value) {
				this.Remove((TabPage)value);
			}

			object IList.this[int index] {
				get {
					return this[index];
				}
				set { }
			}

			void ICollection.CopyTo(Array array, int index) {
				for (int i = 0; i < this.Count; i++) {
					array.SetValue(this[i], i + index);
				}
			}

			int ICollection.Count {
				get {
					return this.Count;
				}
			}

			bool ICollection.IsSynchronized {
				get {
					return true;
				}
			}

			object ICollection.SyncRoot {
				get {
					return this;
				}
			}

			IEnumerator IEnumerable.GetEnumerator() {
				// The non-generic enumerator walks the live control collection, so changing pages
				// while iterating through it is not covered by a snapshot.
				return ((IEnumerable)this.controls).GetEnumerator();
			}

			#endregion

			#region IList<TabPage> Implementation

			void ICollection<TabPage>.Add(TabPage value) {
				this.Add(value);
			}

			void ICollection<TabPage>.Clear() {
				this.Clear();
			}

			bool ICollection<TabPage>.Contains(TabPage value) {
				return this.Contains(value);
			}

			bool ICollection<TabPage>.IsReadOnly {
				get { return false; }
			}

			bool ICollection<TabPage>.Remove(TabPage value) {
				// IndexOf throws on null, so Remove(null) through ICollection<TabPage> throws
				// instead of returning false.
				var index = this.IndexOf(value);
				if (index < 0)
					return false;

				this.RemoveAt(index);
				return true;
			}

			int IList<TabPage>.IndexOf(TabPage value) {
				return this.IndexOf(value);
			}

			void IList<TabPage>.Insert(int index, TabPage value) {
				this.Insert(index, value);
			}

			TabPage IList<TabPage>.this[int index] {
				get {
					return this[index];
				}
				set { }
			}

			void ICollection<TabPage>.CopyTo(TabPage[] array, int index) {
				for (int i = 0; i < this.Count; i++) {
					array.SetValue(this[i], i + index);
				}
			}

			int ICollection<TabPage>.Count {
				get {
					return Count;
				}
			}

			IEnumerator<TabPage> IEnumerable<TabPage>.GetEnumerator() {
				// Enumerates a snapshot list, so the collection can be changed while iterating
				// through this interface.
				return this.ToList().GetEnumerator();
			}

			#endregion

		}

		/// <summary>
		/// Represents the collection of controls in a <see cref="Wisej.Web.TabControl" />.
		/// </summary>
		public class ControlCollection : Control.ControlCollection {

			TabControl tabControl;

			internal ControlCollection(TabControl tabControl) : base(tabControl) {
				this.tabControl = tabControl;
			}

			/// <summary>
			/// Adds the specified <see cref="Control" /> to a <see cref="Control.ControlCollection" />.
			/// </summary>
			/// <param name="control">The <see cref="Control" /> to add.
			/// -or-
			/// A null reference (<see langword="nothing" /> in Visual Basic), which causes the control not to be added.
			/// </param>
			/// <exception cref="ArgumentException">
			/// The <see cref="Control" /> is already a child control of another control.
			/// -or-
			/// The <see cref="Control" /> being added is a top-level control.
			/// - or-
			/// <paramref name="control" /> is of type <see cref="TabControl"/> and is not an instance of <see cref="TabPage"/>.
			/// </exception>
			/// <exception cref="InvalidOperationException">
			/// The addition of the <see cref="Control" /> would cause a cyclic parent chain.
			/// </exception>
			public override void Add(Control control) {

				// Only TabPage instances may be children; a null control reaches control.GetType()
				// here and throws NullReferenceException, not ArgumentException.
				if (!(control is TabPage))
					throw new ArgumentException(SR.GetString("TabControlInvalidTabPageType", control.GetType().Name));

				TabPage page = (TabPage)control;
				base.Add(page);
				// Pages start hidden; UpdateTabSelection below shows only the selected one.
				page.VisibleInternal = false;
				// Every page fills the same display rectangle; the tab headers are outside it
				// because of the page insets.
				page.Bounds = tabControl.DisplayRectangle;

				// At design time a page created in code has no site; adding it to the designer
				// container lets the designer serialize it.
				if (tabControl.DesignMode && page.Site == null) {
					System.ComponentModel.IContainer container = tabControl.Site.Container;
					if (container != null) {
						container.Add(page);
					}
				}

				page.CreateControl();

				tabControl.Update();
				// Runs after base.Add, so OnControlAdded has already set the selection to 0 when
				// this is the first page, and that page becomes visible.
				tabControl.UpdateTabSelection(false);
			}

			/// <summary>
			/// Removes the specified control from the collection.
			/// </summary>
			/// <param name="control">The <see cref="Control"/> to remove from the collection.</param>
			public override void Remove(Control control) {
				int index = -1;
				index = IndexOf(control);

				// The unsigned compare rejects both -1 (not found) and any index past Count in one
				// test.
				if ((uint)index < (uint)Count) {
					base.Remove(control);
					tabControl.Update();
					// The removed index is captured before removal so the selection can be shifted
					// or reassigned by position.
					tabControl.OnTabPageRemoved((TabPage)control, index);
				}
			}

			/// <summary>
			/// Removes all the controls from the collection.
			/// </summary>
			public override void Clear(bool dispose) {
				base.Clear(dispose);
				// Clearing goes through OnTabCollectionCleared, not OnTabPageRemoved, so
				// Deselected fires once for the whole clear with a null page.
				tabControl.OnTabCollectionCleared();
			}

			/// <summary>
			/// Sets the index of a control in the collection.
			/// </summary>
			/// <param name="child"></param>
			/// <param name="newIndex"></param>
			public override void SetChildIndex(Control child, int newIndex) {
				TabPage selectedTab = tabControl.SelectedTab;
				// -1 or any index past the end means "move to last"; e.g. with 3 pages, newIndex 7
				// becomes 2.
				if (newIndex >= this.Count || newIndex == -1) {
					newIndex = this.Count - 1;
				}

				// The selection is tracked by index, so it has to follow the selected page when
				// pages are reordered.
				if (selectedTab == child) {
					tabControl._selectedIndex = newIndex;
					tabControl.Update();
				}
				else if (selectedTab != null) {
					int oldIndex = GetChildIndex(child);
					int selIndex = GetChildIndex(selectedTab);
					if (oldIndex < selIndex && newIndex >= selIndex) {
						tabControl._selectedIndex--;
						tabControl.Update();
					}
					else if (oldIndex > selIndex && newIndex <= selIndex) {
						tabControl._selectedIndex++;
						tabControl.Update();
					}
				}

				// The selected index is adjusted before the base reorder, while GetChildIndex
				// still reports the old position of the selected page.
				base.SetChildIndex(child, newIndex);
			}

		}


		#endregion
		

		/// <summary>
		/// Nullable settings mean "not set": the getter falls back to the client theme and
		/// rendering sends null so the client applies its own default.
		/// </summary>
		private TabAlignment? _alignment;
		private BorderStyle _borderStyle = BorderStyle.Solid;
		private Display _display;
		private TabSizeMode? _sizeMode;
		private Size? _itemSize;
		private Padding _pageInsets = Padding.Empty;
		
		/// <summary>
		/// -1 means no page is selected; valid values otherwise are 0 to TabCount - 1.
		/// </summary>
		private int _selectedIndex = -1;
		private bool _showTooltips = true;
		private Orientation? _orientation;

		private TabPageCollection _tabPages;


		/// <summary>
		/// Initializes a new instance of the <see cref="TabControl"/> class.
		/// </summary>
		public TabControl() {
		}

		/// <summary>
		/// Occurs when the <see cref="BackColor"/> property value changes.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler BackColorChanged {
			add { base.BackColorChanged += value; }
			remove { base.BackColorChanged -= value; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="BackgroundImage"/> property changes.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler BackgroundImageChanged {
			add { base.BackgroundImageChanged += value; }
			remove { base.BackgroundImageChanged -= value; }
		}

		/// <summary>
		/// Occurs when the <see cref="BackgroundImageLayout"/> property value changes.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler BackgroundImageLayoutChanged {
			add { base.BackgroundImageLayoutChanged += value; }
			remove { base.BackgroundImageLayoutChanged -= value; }
		}

		/// <summary>
		/// Occurs when the <see cref="ForeColor"/> property value changes.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler ForeColorChanged {
			add { base.ForeColorChanged += value; }
			remove { base.ForeColorChanged -= value; }
		}

		/// <summary>
		/// Occurs when the control is redrawn.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event PaintEventHandler Paint {
			add { base.Paint += value; }
			remove { base.Paint -= value; }
		}

		/// <summary>
		/// Occurs when the <see cref="Text"/> property value changes.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler TextChanged {
			add { base.TextChanged += value; }
			remove { base.TextChanged -= value; }
		}

		/// <summary>
		/// Occurs before a new <see cref="TabPage"/> is selected.
		/// </summary>
		[SRCategory("CatAction"), SRDescription("TabControlSelectingEventDescr")]
		public event TabControlCancelEventHandler Selecting {
			add {
				AddHandler("Selecting", value);
			}
			remove {
				RemoveHandler("Selecting", value);
			}
		}

		/// <summary>
		/// Occurs when a <see cref="TabPage"/> is closing.
		/// </summary>
		[SRCategory("CatAction"), SRDescription("TabControlTabClosingEventDescr")]
		public event TabControlCancelEventHandler TabClosing {
			add {
				AddHandler("TabClosing", value);
			}
			remove {
				RemoveHandler("TabClosing", value);
			}
		}

		/// <summary>
		/// Occurs after a <see cref="TabPage"/> is closed.
		/// </summary>
		[SRCategory("CatAction"), SRDescription("TabControlTabClosedEventDescr")]
		public event TabControlEventHandler TabClosed {
			add {
				AddHandler("TabClosed", value);
			}
			remove {
				RemoveHandler("TabClosed", value);
			}
		}

		/// <summary>
		/// Occurs after a new <see cref="TabPage"/> is selected.
		/// </summary>
		[SRCategory("CatAction"), SRDescription("TabControlSelectedEventDescr")]
		public event TabControlEventHandler Selected {
			add {
				AddHandler("Selected", value);
			}
			remove {
				RemoveHandler("Selected", value);
			}
		}

		/// <summary>
		/// Occurs when the <see cref="SelectedIndex"/> property has changed.
		/// </summary>
		[SRCategory("CatBehavior"), SRDescription("selectedIndexChangedEventDescr")]
		public event EventHandler SelectedIndexChanged {
			add		
			{
				AddHandler("SelectedIndexChanged", value);
			}
			remove	
			{
				RemoveHandler("SelectedIndexChanged", value);
			}
		}

		/// <summary>
		/// Occurs when a new tab is deselected.
		/// </summary>
		[SRCategory("CatAction"), SRDescription("TabControlDeselectedEventDescr")]
		public event TabControlEventHandler Deselected {
			add {
				AddHandler("Deselected", value);
			}
			remove {
				RemoveHandler("Deselected", value);
			}
		}

		/// <summary>
		/// Occurs before a new tab is deselected.
		/// </summary>
		[SRCategory("CatAction"), SRDescription("TabControlDeselectingEventDescr")]
		public event TabControlCancelEventHandler Deselecting {
			add {
				AddHandler("Deselecting", value);
			}
			remove {
				RemoveHandler("Deselecting", value);
			}
		}

		/// <summary>
		/// The OnDeselected event.
		/// </summary>
		protected virtual void OnDeselected(TabControlEventArgs e) {

			TabControlEventHandler handler1 = (TabControlEventHandler)base.Events["Deselected"];
		
			if (handler1 != null)
				handler1(this, e);

			// Deselected is raised before the index changes, so SelectedTabInternal is still the
			// page being left.
			SelectedTabInternal?.FireLeave(EventArgs.Empty);
		}

		/// <summary>
		/// The OnDeselecting event.
		/// </summary>
		protected virtual void OnDeselecting(TabControlCancelEventArgs e) {

			TabControlCancelEventHandler handler1 = (TabControlCancelEventHandler)base.Events["Deselecting"];
		
			if (handler1 != null)
				handler1(this, e);
		}

		/// <summary>
		/// The OnEnter event.
		/// </summary>
		protected override void OnEnter(EventArgs e) {
			base.OnEnter(e);
			SelectedTabInternal?.FireEnter(e);
		}

		/// <summary>
		/// The OnLeave event.
		/// </summary>
		protected override void OnLeave(EventArgs e) {
			SelectedTabInternal?.FireLeave(e);
			base.OnLeave(e);
		}

		/// <summary>
		/// The OnSelected event.
		/// </summary>
		protected virtual void OnSelected(TabControlEventArgs e) {

			TabControlEventHandler handler1 = (TabControlEventHandler)base.Events["Selected"];
		
			if (handler1 != null)
				handler1(this, e);

			// Selected is raised after the index changes, so the page entering is the newly
			// selected one.
			SelectedTabInternal?.FireEnter(EventArgs.Empty);
		}

		/// <summary>
		/// The OnSelectedIndexChanged event
		/// </summary>
		protected virtual void OnSelectedIndexChanged(EventArgs e) {
			EventHandler handler = (EventHandler)Events["SelectedIndexChanged"];

			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// The OnSelecting event.
		/// </summary>
		protected virtual void OnSelecting(TabControlCancelEventArgs e) {

			TabControlCancelEventHandler handler1 = (TabControlCancelEventHandler)base.Events["Selecting"];
		
			if (handler1 != null)
				handler1(this, e);

		}

		/// <summary>
		/// The OnTabClosing event.
		/// </summary>
		protected virtual void OnTabClosing(TabControlCancelEventArgs e) {

			TabControlCancelEventHandler handler1 = (TabControlCancelEventHandler)base.Events["TabClosing"];
		
			if (handler1 != null)
				handler1(this, e);

		}

		/// <summary>
		/// The OnTabClosed event.
		/// </summary>
		protected virtual void OnTabClosed(TabControlEventArgs e) {

			TabControlEventHandler handler1 = (TabControlEventHandler)base.Events["TabClosed"];
		
			if (handler1 != null)
				handler1(this, e);
		}

		/// <summary>
		/// Occurs when a control is added to the TabControl.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnControlAdded(ControlEventArgs e) {

			// The first page added to an empty control becomes selected automatically.
			if (TabCount == 1 && _selectedIndex == -1)
				_selectedIndex = 0;

			base.OnControlAdded(e);
		}

		/// <summary>
		/// Occurs when the control is resized.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSizeChanged(EventArgs e) {
			base.OnSizeChanged(e);
			ResizePages();
		}

		/// <summary>
		/// Gets or sets which edge of the control the tabs are aligned to.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[SRCategory("CatBehavior"), SRDescription("TabBaseAlignmentDescr")]
		public TabAlignment Alignment {
			get {
				if (!_alignment.HasValue)
					return this.GetThemeAlignment();

				return _alignment.Value;
			}
			set {
				if (_alignment != value) {
					_alignment = value;
					Update();
				}
			}
		}

		private TabAlignment GetThemeAlignment() {

			// The theme value is read for the appearance key of this control; anything other than
			// the four known strings, including null, falls back to Top.
			string alignment = ClientThemeReader.GetProperty(this.GetTheme(), this, "alignment", "default") as string;

			// value ranges [top,left,right,bottom]
			switch (alignment) {
				case "top":
					return TabAlignment.Top;
				case "left":
					return TabAlignment.Left;
				case "right":
					return TabAlignment.Right;
				case "bottom":
					return TabAlignment.Bottom;
			}

			return TabAlignment.Top;
		}

		internal bool ShouldSerializeAlignment() {
			return _alignment.HasValue;
		}

		internal void ResetAlignment() {
			_alignment = null;
			Update();
		}

		/// <summary>
		/// Gets or sets how to size the tabs.
		/// </summary>
		[SRCategory("CatBehavior"), SRDescription("TabBaseSizeModeDescr")]
		public TabSizeMode SizeMode {
			get {
				if (!_sizeMode.HasValue)
					return this.GetThemeSizeMode();

				return _sizeMode.Value;
			}
			set {
				if (_sizeMode != value) {
					_sizeMode = value;
					Update();
				}
			}
		}

		private TabSizeMode GetThemeSizeMode() {

			// Unknown or missing theme values fall back to Normal.
			string sizeMode = ClientThemeReader.GetProperty(this.GetTheme(), this, "sizeMode", "default") as string;

			// value ranges [normal,fill,center,fixed].
			switch (sizeMode) {
				case "normal":
					return TabSizeMode.Normal;
				case "fill":
					return TabSizeMode.Fill;
				case "center":
					return TabSizeMode.Center;
				case "fixed":
					return TabSizeMode.Fixed;
			}

			return TabSizeMode.Normal;
		}

		internal bool ShouldSerializeSizeMode() {
			return _sizeMode.HasValue;
		}

		internal void ResetSizeMode() {
			_sizeMode = null;
			Update();
		}

		/// <summary>
		/// Gets or sets the size of the tabs.
		/// </summary>
		[Localizable(true)]
		[SRCategory("CatBehavior"), SRDescription("TabBaseItemSizeDescr")]
		public Size ItemSize {
			get {
				if (!_itemSize.HasValue)
					return GetThemeItemSize();

				return _itemSize.Value;
			}
			set {
				if (_itemSize != value) {
					_itemSize = value;
					Update();
				}
			}
		}

		private Size GetThemeItemSize() {
			// Empty size when the theme defines no itemSize; otherwise the theme object must
			// expose width and height members.
			dynamic itemSize = ClientThemeReader.GetProperty(this.GetTheme(), this, "itemSize", "default");

			if (itemSize == null)
				return Size.Empty;

			// value format is [width, height].
			return new Size(itemSize.width, itemSize.height);
		}

		internal bool ShouldSerializeItemSize() {
			return _itemSize.HasValue;
		}

		internal void ResetItemSize() {
			_itemSize = null;
			Update();
		}

		/// <summary>
		/// Gets or sets the border style for the control.
		/// </summary>
		[DefaultValue(BorderStyle.Solid)]
		[SRCategory("CatAppearance")]
		[SRDescription("PanelBorderStyleDescr")]
		public virtual BorderStyle BorderStyle {
			get {
				return _borderStyle;
			}
			set {
				if (_borderStyle != value) {
					this._borderStyle = value;

					Refresh();
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets what should be displayed on the tab.
		/// </summary>
		[DefaultValue(Display.Both)]
		[SRCategory("CatAppearance")]
		[SRDescription("ButtonDisplayDescr")]
		public virtual Display Display {
			get {
				return _display;
			}
			set {
				if (_display != value) {
					this._display = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the background color for the control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override System.Drawing.Color BackColor {
			get {
				return base.BackColor;
			}
			set {
				base.BackColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the background image displayed in the control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Image BackgroundImage {
			get {
				return base.BackgroundImage;
			}
			set {
				base.BackgroundImage = value;
			}
		}

		/// <summary>
		/// Gets or sets the URL of the image currently displayed in the control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string BackgroundImageSource {
			get {
				return base.BackgroundImageSource;
			}
			set {
				base.BackgroundImageSource = value;
			}
		}

		/// <summary>
		/// Gets or sets the background image layout as defined in the <see cref="ImageLayout"/> enumeration.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override ImageLayout BackgroundImageLayout {
			get {
				return base.BackgroundImageLayout;
			}
			set {
				base.BackgroundImageLayout = value;
			}
		}

		/// <summary>
		/// Provides defaults used by generic scaling code.
		/// </summary>
		protected override Size DefaultSize {
			get {
				return new Size(200, 100);
			}
		}

		/// <summary>
		/// Gets the display rectangle of the TabControl.
		/// </summary>
		public override Rectangle DisplayRectangle {
			get {
				Rectangle displayRectangle = base.DisplayRectangle;

				// The page area is the base display rectangle shrunk by the insets; e.g. 200x100
				// with insets Top 30 and the rest 0 gives a 200x70 area starting at Y 30.
				displayRectangle.X += _pageInsets.Left;
				displayRectangle.Y += _pageInsets.Top;
				displayRectangle.Width -= _pageInsets.Horizontal;
				displayRectangle.Height -= _pageInsets.Vertical;

				return displayRectangle;
			}
		}

		/// <summary>
		/// Gets or sets the distance of the header of the pages.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Padding PageInsets {
			get {
				return _pageInsets;
			}
			set {
				if (_pageInsets != value) {
					_pageInsets = value;
					ResizePages();
				}
			}
		}

		/// <summary>
		/// Gets or sets the foreground color for the control.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override System.Drawing.Color ForeColor {
			get {
				return base.ForeColor;
			}
			set {
				base.ForeColor = value;
			}
		}
		/// <summary>
		/// Gets whether the tabs are drawn horizontally or vertically.
		/// </summary>
		[SRCategory("CatAppearance"), SRDescription("TabControlOrientationDescr")]
		public Orientation Orientation {
			get {
				if (!_orientation.HasValue) {
					// Without an explicit orientation, Left and Right alignment lay tabs out
					// vertically; Top and Bottom lay them out horizontally.
					if (Alignment != TabAlignment.Left && Alignment != TabAlignment.Right)
						return Orientation.Horizontal;
					else
						return Orientation.Vertical;
				}
				return _orientation.Value;
			}
			set {
				if (_orientation != value) {					
					_orientation = value;
					Update();
				}
			}
		}

		internal bool ShouldSerializeOrientation() {
			return _orientation.HasValue;
		}

		internal void ResetOrientation() {
			_orientation = null;
			Update();
		}

		/// <summary>
		/// Gets or sets the ImageList that contains images that can be displayed on tabs.
		/// </summary>
		[DefaultValue(null)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory("CatAppearance"), SRDescription("TabBaseImageListDescr")]
		public ImageList ImageList {
			get {
				if (this._imageSettings != null)
					return this._imageSettings.ImageList;

				return null;
			}
			set {
				this.ImageSettings.ImageList = value;
			}
		}

		/// <summary>
		/// Gets the number of tab rows currently being displayed in a <see cref="Wisej.Web.TabControl"/>.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory("CatAppearance"), SRDescription("TabBaseRowCountDescr")]
		public int RowCount {
			get {
				return 1;
			}
		}

		/// <summary>
		/// Gets or sets the selected tab.
		/// </summary>
		[DefaultValue(-1)]
		[SRCategory("CatBehavior"), SRDescription("selectedIndexDescr")]
		public int SelectedIndex {
			get {
				return _selectedIndex;
			}
			set {
				if (value < -1)
					throw new ArgumentOutOfRangeException("SelectedIndex", SR.GetString("InvalidLowBoundArgumentEx", "SelectedIndex", value, -1));

				// In design mode Deselecting and Selecting handlers cannot cancel the change.
				bool bypassCancel = this.DesignMode;

				if (_selectedIndex != value) {
					// An index past the last page is ignored silently rather than throwing.
					if (value >= TabCount)
						return;

					TabPage oldTab = SelectedTab;
					int oldIndex = _selectedIndex;
					TabControlCancelEventArgs deselectingArgs = new TabControlCancelEventArgs(oldTab, oldIndex, value, false, TabControlAction.Deselecting);
					// Deselect the current tab.
					OnDeselecting(deselectingArgs);
					// Deselected is raised before the index is stored, so handlers still see the
					// old selection.
					if (!deselectingArgs.Cancel || bypassCancel) {

						OnDeselected(new TabControlEventArgs(oldTab, oldIndex, TabControlAction.Deselected));

						// Validation was discarded, so just return.
						if (base.ValidationCancelled) {
							return;
						}

						oldTab = null;
						int oldSel = -1;
						oldSel = _selectedIndex;
						_selectedIndex = value;
						TabPage newTab = SelectedTab;
						int newIndex = _selectedIndex;

						// Set the default tab
						// Demand the default tab if the old tab was removed
						if (newTab == null && this.TabCount > 0) {
							// The tab was removed we should get the default tab again
							_selectedIndex = 0;
							newIndex = 0;
							newTab = this.SelectedTab;
							Update("selectedIndex");
						}

						// the last tab or all tabs were removed
						if (newTab == null) {
							_selectedIndex = -1;
							return;
						}

						TabControlCancelEventArgs selectingArgs = new TabControlCancelEventArgs(newTab, newIndex, false, TabControlAction.Selecting);
						// select the new tab...
						OnSelecting(selectingArgs);

						if (!selectingArgs.Cancel || bypassCancel) {

							// Make sure the selected tab's tabtab is the current one
							UpdateTabSelection(this.ContainsFocus);

							OnSelected(new TabControlEventArgs(newTab, newIndex, TabControlAction.Selected));
							OnSelectedIndexChanged(EventArgs.Empty);

							Update();
							return;
						}
						// restore the currect tab...
						_selectedIndex = oldSel;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the selected tab.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory("CatAppearance"), SRDescription("TabControlSelectedTabDescr")]
		public TabPage SelectedTab {
			get {
				return SelectedTabInternal;
			}
			set {
				// A page not in this control gives -1, which clears the selection.
				SelectedIndex = FindTabPage(value);
			}
		}

		/// <summary>
		/// Gets the selected <see cref="TabPage"/> or null if none are selected.
		/// </summary>
		private TabPage SelectedTabInternal {
			get {
				// Guards a stored index that has fallen past the end of the pages.
				if (_selectedIndex == -1 || _tabPages == null || _selectedIndex >= _tabPages.Count)
					return null;

				return TabPages[_selectedIndex];
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the tabs have ToolTips.
		/// </summary>
		[DefaultValue(true)]
		[Localizable(true)]
		[SRCategory("CatBehavior"), SRDescription("TabBaseShowToolTipsDescr")]
		public bool ShowToolTips {
			get {
				return _showTooltips;
			}
			set {
				if (_showTooltips != value) {
					_showTooltips = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets the number of tab pages in the tab<see cref="Control.ControlCollection" />.
		/// </summary>
		[Browsable(false)]
		[SRCategory("CatAppearance"), SRDescription("TabBaseTabCountDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int TabCount {
			get {
				// Avoids creating the controls collection just to count it.
				if (!HasChildren)
					return 0;

				return Controls.Count;
			}
		}

		/// <summary>
		/// Gets the tab page collection.
		/// </summary>
		[MergableProperty(false)]
		[SRCategory("CatBehavior"), SRDescription("TabControlTabsDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TabPageCollection TabPages {
			get {
				if (_tabPages == null)
					_tabPages = new TabPageCollection(this);

				return _tabPages;
			}
		}

		/// <summary>
		/// Gets or sets the current text associated with this control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Bindable(false)]
		public override string Text {
			get {
				return base.Text;
			}
			set {
				base.Text = value;
			}
		}

		/// <summary>
		/// Creates a new instance of the <see cref="TabControl.ControlCollection"/>.
		/// </summary>
		protected override Control.ControlCollection CreateControlsInstance() {
			return new TabControl.ControlCollection(this);
		}

		/// <summary>
		/// Deselects the tab page at the specified <paramref name="index"/> by selecting another tab page.
		/// </summary>
		public void DeselectTab(int index) {
			// Throws for an index outside 0 to TabCount - 1; a non-selected page is left
			// untouched.
			TabPage selectedTabPage = this.GetTabPage(index);

			if (SelectedTab == selectedTabPage) {
				// Moving off the selected page goes to the next one, or wraps to the first when it
				// is the last.
				if (0 <= index && index < this.TabPages.Count - 1) {
					this.SelectedTab = this.GetTabPage(index + 1);
				}
				else {
					this.SelectedTab = this.GetTabPage(0);
				}
			}
		}

		/// <summary>
		/// Deselects the indicated tab page.
		/// </summary>
		public void DeselectTab(TabPage tabPage) {

			if (tabPage == null)
				throw new ArgumentNullException("tabPage");

			DeselectTab(FindTabPage(tabPage));
		}

		/// <summary>
		/// Deselects the indicated tab page.
		/// </summary>
		public void DeselectTab(string tabPageName) {

			if (tabPageName == null)
				throw new ArgumentNullException("tabPageName");

			// An unknown name returns null from the indexer, which DeselectTab(TabPage) rejects
			// with ArgumentNullException.
			DeselectTab(TabPages[tabPageName]);
		}

		/// <summary>
		/// Returns the index of the specified tab page, or -1 if not found.
		/// </summary>
		internal int FindTabPage(TabPage tabPage) {
			if (tabPage != null && this.HasChildren) {
				int count = TabPages.Count;
				for (int i = 0; i < count; i++) {
					if (TabPages[i] == tabPage)
						return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Returns the control at a specified index.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public Control GetControl(int index) {
			return GetTabPage(index);
		}

		/// <summary>
		/// Returns the tab pages.
		/// </summary>
		protected virtual object[] GetItems() {
			TabPage[] sortArray = new TabPage[TabCount];

			if (_tabPages != null)
				_tabPages.CopyTo(sortArray, 0);

			object[] items = sortArray;
			return items;
		}

		/// <summary>
		/// Returns the <paramref name="index"/><see cref="TabPage"/> in the collection.
		/// </summary>
		internal TabPage GetTabPage(int index) {
			// Validate it is within the valid 0 to count.
			if (index < 0 || index >= TabCount) {
				throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));
			}
			return TabPages[index];
		}

		/// <summary>
		/// Returns a <paramref cref="Rectangle" /> object for the specified index.
		/// </summary>
		public Rectangle GetTabRect(int index) {
			// Validate it is within the valid 0 to count.
			if (index < 0 || index >= TabCount) {
				throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));
			}

			TabPage tabPage = GetTabPage(index);
			return tabPage.GetTabRect();
		}

		/// <summary>
		/// Returns the tooltip text for the specified tab page (Item).
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		protected virtual string GetToolTipText(object item) {

			return ((TabPage)item).ToolTipText;
		}

		/// <summary>
		/// Specifies if a key is an input key.
		/// </summary>
		protected override bool IsInputKey(Keys keyData) {

			// Alt combinations stay with the form so menu and mnemonic keys keep working.
			if ((keyData & Keys.Alt) == Keys.Alt)
				return false;

			// PageUp, PageDown, Home and End are handled by the control instead of being used for
			// dialog navigation.
			switch (keyData & Keys.KeyCode) {
				case Keys.PageUp:
				case Keys.PageDown:
				case Keys.End:
				case Keys.Home:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		/// <summary>
		/// Remove all tabs and their contents.
		/// </summary>
		protected void RemoveAll() {

			Controls.Clear();

			Update();

			return;
		}

		/// <summary>
		/// Resizes all the TabPages managed by this control.
		/// </summary>
		private void ResizePages() {

			int count = TabCount;
			if (count > 0) {

				Rectangle displayRectangle = this.DisplayRectangle;

				foreach (TabPage page in TabPages) {

					page.Bounds = displayRectangle;
				}
			}
		}

		/// <summary>
		/// Selects a tab page.
		/// </summary>
		public void SelectTab(int index) {
			// GetTabPage throws on a bad index, so the null check below never decides anything; an
			// unknown page passed in as -1 throws here.
			TabPage tabPage = GetTabPage(index);

			if (tabPage != null) {
				SelectedTab = tabPage;
			}
		}

		/// <summary>
		/// Selects a tab page.
		/// </summary>
		public void SelectTab(TabPage tabPage) {
			if (tabPage == null)
				throw new ArgumentNullException("tabPage");

			// Select the tab page...
			SelectTab(FindTabPage(tabPage));
		}

		/// <summary>
		/// Selects a tab page.
		/// </summary>
		public void SelectTab(string tabPageName) {
			if (tabPageName == null)
				throw new ArgumentNullException("tabPageName");

			// Select the tab page...
			SelectTab(this.TabPages[tabPageName]);
		}

		//Causes validation to be performed on any controls that require validation
		//when focus is transfered from a control on the TabPage to another control
		//on a parent form.
		internal override bool ShouldPerformContainerValidation() {
			return true;
		}

		/// <summary>
		/// Handles the tab collection cleared event.
		/// </summary>
		private void OnTabCollectionCleared() {
			int oldSel = _selectedIndex;
			if (oldSel > -1) {

				if (oldSel > -1) {
					OnDeselected(new TabControlEventArgs(null, oldSel, TabControlAction.Deselected));
				}

				_selectedIndex = -1;
				OnSelectedIndexChanged(EventArgs.Empty);
				Update("selectedIndex");
			}
		}

		private void OnTabPageRemoved(TabPage removedPage, int removedIndex) {

			//null removed page indicates we cleared the entire tab collection.
			if (removedPage == null || removedIndex == -1) {
				return;
			}

			int oldSel = _selectedIndex;
			if (oldSel == removedIndex) {
				// change to the default tab if the removed tab was the last
				// or it was the last one before
				if (oldSel != 0 || TabCount == 0) {
					oldSel--;
					_selectedIndex = oldSel;
				}


				OnDeselected(new TabControlEventArgs(null, removedIndex, TabControlAction.Deselected));
				UpdateTabSelection(this.ContainsFocus);
				// Selected and SelectedIndexChanged are raised only when a page is still selected
				// after the removal.
				if (oldSel > -1) {
					OnSelected(new TabControlEventArgs(SelectedTab, SelectedIndex, TabControlAction.Selected));
					OnSelectedIndexChanged(EventArgs.Empty);
				}
				Update("selectedIndex");
			}
			else {
				// A page removed before the selection shifts the selected page down by one, so the
				// index follows it; e.g. selection 3, remove 1, selection becomes 2.
				if (oldSel > -1 && removedIndex < oldSel) {
					_selectedIndex--;
				}
			}
		}

		/// <summary>
		/// Selects a page shown again when no other page is selected.
		/// </summary>
		internal void ShowTabPage(TabPage page) {
			if (_selectedIndex == -1)
				this.SelectedTab = page;

			Update();
		}

		/// <summary>
		/// Gets the scroll offset of the tabs, reported by the client with the tab rectangles.
		/// </summary>
		internal int ScrollX { get; private set; }
		internal int ScrollY { get; private set; }

		/// <summary>
		/// Moves the selection off a page being hidden, looking forward for the next visible page
		/// and then backward when none is found.
		/// </summary>
		internal void HideTabPage(TabPage page) {
			int oldSel = _selectedIndex;
			int removedIndex = TabPages.IndexOf(page);
			if (_selectedIndex == removedIndex) {
				if (TabCount == 0) {
					oldSel = -1;
				}
				else if (_selectedIndex == 0) {
					while (++oldSel < TabCount && TabPages[oldSel].Hidden) ;
					// From index 0 only later pages are searched; if all are hidden the selection
					// becomes -1.
					_selectedIndex = (oldSel >= this.TabCount) ? -1 : oldSel;
				}
				else if (_selectedIndex > 0) {
					while (++oldSel < TabCount && TabPages[oldSel].Hidden) ;
					if (oldSel >= this.TabCount) {
						while (--oldSel > -1 && TabPages[oldSel].Hidden) ;
					}
					_selectedIndex = oldSel;
				}
				OnDeselected(new TabControlEventArgs(null, removedIndex, TabControlAction.Deselected));
				UpdateTabSelection(this.ContainsFocus);
				if (oldSel > -1) {
					OnSelected(new TabControlEventArgs(SelectedTab, SelectedIndex, TabControlAction.Selected));
					OnSelectedIndexChanged(EventArgs.Empty);
				}
			}
			Update();
		}

		/// <summary>
		/// Visually selects the new tabpage...
		/// </summary>
		private void UpdateTabSelection(bool updateFocus) {
			int selectedIndex = SelectedIndex;
			TabPageCollection tabPages = TabPages;

			if (selectedIndex > -1) {
				tabPages[selectedIndex].VisibleInternal = true;
				// Focus is moved only when the control already had focus, so selecting in code
				// does not take focus from elsewhere.
				if (updateFocus && !Focused && this.AutoActivateFirstChild) {
					FocusFirstChild();
				}
			}

			// Every page other than the selected one is hidden, so at most one page is visible at
			// a time.
			for (int i = 0; i < tabPages.Count; i++) {
				if (i != SelectedIndex)
					tabPages[i].VisibleInternal = false;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the first child of the selected page is activated automatically.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory("CatBehavior")]
		public bool AutoActivateFirstChild { get; set; } = true;

		/// <summary>
		/// Moves the focus to the first child of the selected page, or to the tab control when no child can take it.
		/// </summary>
		protected virtual void FocusFirstChild() {
			var tabPages = TabPages;
			var selectedIndex = SelectedIndex;
			if (!tabPages[selectedIndex].SelectNextControl(null, true, true, false, false)) { // Select the first child of TabPage
				IContainerControl container = GetContainerControl();
				if (container != null && !this.DesignMode)
					container.ActiveControl = this; // If none of the children are selctable, set the focus to the tab control
			}
			else if (!ContainsFocus) {
				IContainerControl container = GetContainerControl();
				if (container != null) {
					// Descends through nested container controls to the innermost active
					// control, which is the one that takes focus.
					while (container.ActiveControl is ContainerControl)
						container = (ContainerControl)container.ActiveControl;

					if (container.ActiveControl != null) {
						container.ActiveControl.Focus();
					}
				}
			}
		}

		/// <summary>
		/// Updates the page insets and the tab rectangles from the metrics rendered by the client.
		/// </summary>
		private void UpdateMetrics(dynamic metrics) {
			// rendered metrics
			if (metrics != null) {
				// The insets come from the client rendering and decide the page area in
				// DisplayRectangle, so every page is resized after they change.
				if (metrics.pageInsets != null) {
					_pageInsets.Top = metrics.pageInsets.top;
					_pageInsets.Left = metrics.pageInsets.left;
					_pageInsets.Right = metrics.pageInsets.right;
					_pageInsets.Bottom = metrics.pageInsets.bottom;
					ResizePages();
				}

				this.ScrollX = (int)(metrics.scrollX ?? 0);
				this.ScrollY = (int)(metrics.scrollY ?? 0);

				if (metrics.tabRects != null) {
					dynamic[] tabRects = metrics.tabRects;
					// The client may report more rectangles than there are pages; the extra ones
					// are ignored.
					for (int i = 0; i < tabRects.Length; i++) {
						if (i < TabPages.Count) {
							GetTabPage(i).UpdateTabButtonRect(tabRects[i]);
						}
					}
				}
			}
		}

		/// <inheritdoc/>
		public override string ToString() {

			string s = base.ToString();

			if (TabPages != null) {
				int count = TabPages.Count;
				s += ", TabPages.Count: " + TabPages.Count.ToString();
				if (TabPages.Count > 0)
					s += ", TabPages[0]: " + TabPages[0].ToString();
			}

			return s;

		}


		#region IWisejControl Interface

		internal virtual ImagePropertySettings ImageSettings {
			get {
				if (this._imageSettings == null)
					this._imageSettings = new ImagePropertySettings(this);

				return this._imageSettings;
			}
		}

		/// <summary>
		/// Returns the appearance key to use with the <see cref="ClientThemeReader"/>.
		/// </summary>
		string IWisejControl.AppearanceKey {
			get {
				return this.AppearanceKey ?? "tabview";
			}
		}

		/// <summary>
		/// Updates the control metrics with the values rendered by the client.
		/// </summary>
		/// <param name="metrics">Contains the metrics values rendered in the Web Interface.</param>
		void IWisejControl.SetDesignMetrics(object metrics) {

			if (metrics != null) {
				dynamic m = metrics;
				UpdateMetrics(m);
			}
		}

		internal ImagePropertySettings _imageSettings;

		#endregion


		#region Wiseej Web Client-Side Event Handling

		private void ProcessCloseWebEvent(WisejEventArgs e) {
			TabPage tabPage = e.Parameters.TabPage;
			if (tabPage != null) {
				int index = this.TabPages.IndexOf(tabPage);
				TabControlCancelEventArgs closingArgs = new TabControlCancelEventArgs(tabPage, index, false, TabControlAction.Closing);
				this.OnTabClosing(closingArgs);

				// The page is removed only when no TabClosing handler cancelled; TabClosed reports
				// the index the page had before removal.
				if (!closingArgs.Cancel) {
					this.TabPages.Remove(tabPage);
					OnTabClosed(new TabControlEventArgs(tabPage, index, TabControlAction.Closed));
				}
			}
		}

		/// <inheritdoc/>
		protected override void OnWebEvent(WisejEventArgs e) {

			switch (e.Type) {
				case "beforeChange":
					// The client asks for a change before it happens; setting SelectedTab runs the
					// cancellable Selecting and Deselecting events here.
					this.SelectedTab = e.Parameters.TabPage;
					break;
				case "close":
					this.ProcessCloseWebEvent(e);
					break;
				case "updateMetrics":
					this.UpdateMetrics(e.Parameters.Metrics);
					break;
				default:
					base.OnWebEvent(e);
					break;

			}
		}
		#endregion

		#region Wisej Web Client-Side Rendering

		/// <inheritdoc/>
		protected override void OnWebRender(dynamic config) {

			base.OnWebRender((object)config);

			IWisejComponent me = this;

			config.className =  "wisej.web.TabControl";
			config.borderStyle = this.BorderStyle;
			config.selectedIndex = this.SelectedIndex;
			config.display = this.Display;
			config.showToolTips = this.ShowToolTips;
			// The backing fields are sent, not the properties, so unset values go as null and the
			// client keeps its theme defaults.
			config.itemSize = this._itemSize;
			config.sizeMode = this._sizeMode;
			config.alignment = this._alignment;
			config.orientation = this._orientation;

			if (_imageSettings != null)
				config.iconSize = _imageSettings.GetImageSize();

			if (me.DesignMode == true) {

				this.RenderDesignTimeTabPages(config);
			}
			else {
				// These client events are wired only at run time; at design time the pages are
				// rendered inline instead.
				config.wiredEvents.Add("beforeChange(TabPage)",
									   "close(TabPage)", 
									   "updateMetrics(Metrics)");
			}
		}

		/// <summary>
		/// Render the tab pages in design time because the Web Client only renders the visible tab pages.
		/// </summary>
		private void RenderDesignTimeTabPages(dynamic config) {

			IWisejComponent parent = this;
			if (TabCount > 0 && parent.DesignMode == true) {

				List<object> children = new List<object>();
				foreach (TabPage tabPage in this.TabPages) {
					if (tabPage != null) {
						IWisejComponent component = tabPage;
						// Each page is marked for design mode so it renders itself as it would in
						// the designer.
						component.DesignMode = true;
						dynamic configTabPage = new DynamicObject();
						component.Render(configTabPage);
						children.Add(configTabPage);
					}
				}

				config.controls = children;
			}
		}

		#endregion
	}
}

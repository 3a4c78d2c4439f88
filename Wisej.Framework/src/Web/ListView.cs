using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a Windows control that displays a collection of items that can be displayed using one of four different views.
	/// </summary>
	/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView"]/*' />
	[
	ApiCategory("Lists & Grids"),
	ToolboxItem(true),
	ToolboxBitmap(typeof(System.Windows.Forms.Control), "ListView.bmp"),
	DefaultProperty("Items"),
	DefaultEvent("SelectedIndexChanged"),
	Docking(DockingBehavior.Ask),
	ComplexBindingProperties("DataSource", "DataMember"),
	SRDescription("DescriptionListView"),
	Designer("Wisej.Design.ListViewDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171"),
	]
	public partial class ListView : Control, IWisejControl, IWisejDataStore, IHasResponsiveProfiles {

		/// <summary>
		/// Packs the boolean settings and transient update flags of the control into one 32-bit
		/// mask, one bit per LISTVIEWSTATE_* constant below.
		/// </summary>
		internal BitState32 listViewState;

		/// <summary>
		/// Each constant is a distinct single bit, so several can be tested or set together by
		/// OR-ing them, as the constructor does. A new flag needs the next unused bit; the highest
		/// used is 0x10000000, leaving 0x20000000, 0x40000000 and 0x80000000.
		/// </summary>
		private const int LISTVIEWSTATE_VIRTUALMODE = 0x00000001;
		private const int LISTVIEWSTATE_DATABOUND = 0x00000002;
		private const int LISTVIEWSTATE_SHOWTOOLTIPS = 0x00000004;
		private const int LISTVIEWSTATE_SHOWCHECKBOXES = 0x00000008;
		private const int LISTVIEWSTATE_LABELEDIT = 0x00000010;
		private const int LISTVIEWSTATE_ALLOWCOLUMNRENORDER = 0x00000020;
		private const int LISTVIEWSTATE_ALLOWCOLUMNSORTING = 0x00000040;
		private const int LISTVIEWSTATE_LABELWRAP = 0x00000080;
		private const int LISTVIEWSTATE_SCROLLABLE = 0x00000100;
		private const int LISTVIEWSTATE_LIVERESIZE = 0x00000200;
		private const int LISTVIEWSTATE_GRIDLINES = 0x00000400;
		private const int LISTVIEWSTATE_INSORT = 0x00000800;
		private const int LISTVIEWSTATE_INSETDATACONNECTION = 0x00001000;
		private const int LISTVIEWSTATE_DATASOURCEINITIALIZED = 0x00002000;
		private const int LISTVIEWSTATE_DATASOURCEINITHOOKED = 0x00004000;
		private const int LISTVIEWSTATE_INDATAFILLING = 0x00008000;
		private const int LISTVIEWSTATE_RELOADDATA = 0x00010000;
		private const int LISTVIEWSTATE_SCROLLCOLUMNINTOVIEW = 0x00020000;
		private const int LISTVIEWSTATE_SCROLLITEMINTOVIEW = 0x00040000;
		private const int LISTVIEWSTATE_UPDATEITEMS = 0x00080000;
		private const int LISTVIEWSTATE_UPDATEITEMSELECTION = 0x00100000;
		private const int LISTVIEWSTATE_INDATAREAD = 0x00200000;
		private const int LISTVIEWSTATE_UPDATEFOCUSEDITEM = 0x00400000;
		private const int LISTVIEWSTATE_ENSUREVISIBLE = 0x00800000;
		private const int LISTVIEWSTATE_UPDATINGITEMS = 0x01000000;
		private const int LISTVIEWSTATE_INUPDATINGSELECTION = 0x02000000;
		private const int LISTVIEWSTATE_SCROLLXVISIBLE = 0x04000000;
		private const int LISTVIEWSTATE_SCROLLYVISIBLE = 0x08000000;
		private const int LISTVIEWSTATE_UPDATECOLUMNPOSITIONS = 0x10000000;

		/// <summary>
		/// Keyed by item index, holding per-item state bits for virtual items, which have no
		/// ListViewItem of their own to keep them in.
		/// </summary>
		private SortedList<int, BitState32> _virtualItemState;
		private ListViewItemCollection _items;
		private ColumnHeaderCollection _columns;
		private IComparer<ListViewItem> _itemSorter;
		private IComparer<ListViewItem> _defaultItemSorter;
		private SelectedIndexCollection _selectedIndices;
		private SelectedListViewItemCollection _selectedItems;
		internal ImagePropertySettings _largeImageSettings;
		internal ImagePropertySettings _smallImageSettings;
		internal ImagePropertySettings _stateImageSettings;

		private BorderStyle _borderStyle = BorderStyle.Solid;
		private ColumnHeaderStyle _headerStyle = ColumnHeaderStyle.Clickable;
		private Padding _itemPadding = Padding.Empty;
		/// <summary>
		/// -1 means no item has the focus; FocusedItem treats any value outside the item range as
		/// no focus.
		/// </summary>
		private int _focusedIndex = -1;
		private GridLineStyle _gridLineStyle = GridLineStyle.Vertical;
		private SelectionMode _selectionMode = SelectionMode.One;
		private Size _itemSize = Size.Empty;
		private SortOrder _sorting;
		private View _view;
		private int _virtualListSize;
		private int _prefetchItems;
		private int? _blockSize;
		private int? _maxCachedBlocks;
		private ComponentToolCollection _tools;
		private Wisej.Web.Position _toolsPosition;
		private CurrencyManager _dataManager;
		private object _dataSource;
		private BindingMemberInfo _dataMember;
		/// <summary>
		/// Nesting counter for update blocks: each begin increments it and each end decrements it.
		/// </summary>
		private int _updateCounter;

		/// <summary>
		/// Used as a count limit on changed items; past this many changes, reloading all the data
		/// is preferred over sending each change on its own.
		/// </summary>
		const int DATARELOAD_THRESHOLD = 16;

		// updated items cache, thread safe.
		private SynchronizedList<UpdateAction> updatedItemsCache;

		/// <summary>
		/// Initializes a new <see cref="ListView" />.
		/// </summary>
		public ListView() {

			// Scrolling, grid lines and the data-read flag start on, so GridLines reads true to
			// match its DefaultValue(true); every other state bit starts off.
			this.listViewState[LISTVIEWSTATE_SCROLLABLE | LISTVIEWSTATE_GRIDLINES | LISTVIEWSTATE_INDATAREAD] = true;
			this._itemPadding = DefaultItemPadding;
		}

		///////////////////////////////////////////////////////////////////////
		// Events
		//

		/// <summary>
		///  Occurs when the selected index value changes in either single or multiple-selection mode.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.SelectedIndexChanged"]/*' />
		[
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.ListViewSelectedIndexChangedDescr))
		]
		public event EventHandler SelectedIndexChanged {
			add {
				Events.AddHandler(nameof(SelectedIndexChanged), value);
			}
			remove {
				Events.RemoveHandler(nameof(SelectedIndexChanged), value);
			}
		}

		/// <summary>
		/// Called when <see cref="SelectedIndex" /> changes.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnSelectedIndexChanged(EventArgs e) {

			// The data manager position follows the selection before handlers run, so handlers
			// read the bound record that matches the new SelectedIndex.
			if (this.DataManager != null) {
				this.DataManager.Position = this.SelectedIndex;
			}

			var eh = (EventHandler)this.Events[nameof(SelectedIndexChanged)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		///  Occurs after the label text for an item has been edited.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.AfterLabelEdit"]/*' />
		[
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.ListViewAfterLabelEditDescr))
		]
		public event LabelEditEventHandler AfterLabelEdit {
			add {
				Events.AddHandler(nameof(AfterLabelEdit), value);
			}
			remove {
				Events.RemoveHandler(nameof(AfterLabelEdit), value);
			}
		}

		/// <summary>
		///  This is called when the user has finished editing the
		///  label for an item in the list view.  At this point
		///  an event should be fired to notify anyone who cares
		///  of this information.
		/// </summary>
		protected virtual void OnAfterLabelEdit(LabelEditEventArgs e) {
			var eh = (LabelEditEventHandler)Events[nameof(AfterLabelEdit)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs before the label text for an item is displayed in edit mode.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.BeforeLabelEdit"]/*' />
		[
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.ListViewBeforeLabelEditDescr))
		]
		public event LabelEditEventHandler BeforeLabelEdit {
			add {
				Events.AddHandler(nameof(BeforeLabelEdit), value);
			}
			remove {
				Events.RemoveHandler(nameof(BeforeLabelEdit), value);
			}
		}

		/// <summary>
		/// This is used internal to indicate when the control
		/// should be changed into LabelEditing mode.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.OnBeforeLabelEdit"]/*' />
		protected virtual void OnBeforeLabelEdit(LabelEditEventArgs e) {
			var eh = (LabelEditEventHandler)Events[nameof(BeforeLabelEdit)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when the cache of virtual <see cref="ListViewItem"></see> objects is refreshed.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.CacheVirtualItems"]/*' />
		[
		SRCategory(nameof(SR.CatAction)),
		SRDescription(nameof(SR.ListViewCacheVirtualItemsEventDescr))
		]
		public event CacheVirtualItemsEventHandler CacheVirtualItems {
			add {
				Events.AddHandler(nameof(CacheVirtualItems), value);
			}
			remove {
				Events.RemoveHandler(nameof(CacheVirtualItems), value);
			}
		}

		/// <summary>
		///  Called by the CacheVirtualItems event. Override this in a derived
		///  to respond to the handling of the CacheVirtualItems event.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.OnCacheVirtualItems"]/*' />
		protected virtual void OnCacheVirtualItems(CacheVirtualItemsEventArgs e) {
			var eh = (CacheVirtualItemsEventHandler)Events[nameof(CacheVirtualItems)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		/// Fired when the ListView had to locate an item based on its text.
		/// The event handler should return the item index corresponding to the search criteria.
		/// </summary>
		[
		SRCategory(nameof(SR.CatAction)),
		SRDescription(nameof(SR.ListViewSearchForVirtualItemDescr))
		]
		public event SearchForVirtualItemEventHandler SearchForVirtualItem {
			add {
				Events.AddHandler(nameof(SearchForVirtualItem), value);
			}
			remove {
				Events.RemoveHandler(nameof(SearchForVirtualItem), value);
			}
		}

		/// <summary>
		/// Raises the SearchForVirtualItem event.
		/// </summary>
		protected virtual void OnSearchForVirtualItem(SearchForVirtualItemEventArgs e) {
			var eh = (SearchForVirtualItemEventHandler)Events[nameof(SearchForVirtualItem)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when a virtual row is needed for display.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.RetrieveVirtualItem"]/*' />
		[
		SRCategory(nameof(SR.CatAction)),
		SRDescription(nameof(SR.ListViewRetrieveVirtualItemEventDescr))
		]
		public event RetrieveVirtualItemEventHandler RetrieveVirtualItem {
			add {
				Events.AddHandler(nameof(RetrieveVirtualItem), value);
			}
			remove {
				Events.RemoveHandler(nameof(RetrieveVirtualItem), value);
			}
		}

		/// <summary>
		///  Fires the RetrieveVirtualItem event. You can optionally provide your own implementation.
		///  This might be required for correct operation in a derived class.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.OnRetrieveVirtualItem"]/*' />
		protected virtual void OnRetrieveVirtualItem(RetrieveVirtualItemEventArgs e) {
			var eh = (RetrieveVirtualItemEventHandler)Events[nameof(RetrieveVirtualItem)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when a range of virtual rows have changed state from selected to unselected. This event is only raised when,
		/// - The control is in virtual mode.
		/// - The client makes one or more calls to set the Selected property of the ListViewItems in the virtual ListView.
		/// - If there are more than one call to change the selections, this event may be raised separately for each change.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.VirtualItemsSelectionRangeChanged"]/*' />
		[
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.ListViewVirtualItemsSelectionRangeChangedDescr))
		]
		public event ListViewVirtualItemsSelectionRangeChangedEventHandler VirtualItemsSelectionRangeChanged {
			add {
				Events.AddHandler(nameof(VirtualItemsSelectionRangeChanged), value);
			}
			remove {
				Events.RemoveHandler(nameof(VirtualItemsSelectionRangeChanged), value);
			}
		}

		/// <summary>
		/// Raises the VirtualItemsSelectionRangeChanged event.
		/// </summary>
		/// <param name="e"></param>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.OnVirtualItemsSelectionRangeChanged"]/*' />
		protected virtual void OnVirtualItemsSelectionRangeChanged(ListViewVirtualItemsSelectionRangeChangedEventArgs e) {
			var eh = (ListViewVirtualItemsSelectionRangeChangedEventHandler)Events[nameof(VirtualItemsSelectionRangeChanged)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		///  Occurs when a column header of the <see cref='ListView'></see> is clicked.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.ColumnClick"]/*' />
		[
		SRCategory(nameof(SR.CatAction)),
		SRDescription(nameof(SR.ListViewColumnClickDescr))
		]
		public event ColumnClickEventHandler ColumnClick {
			add {
				Events.AddHandler(nameof(ColumnClick), value);
			}
			remove {
				Events.RemoveHandler(nameof(ColumnClick), value);
			}
		}

		/// <summary>
		/// Raises the ColumnClick event and shows the context menu when the right mouse button is used.
		/// </summary>
		protected virtual void OnColumnClick(ColumnClickEventArgs e) {
			// A right click on a header opens that column's own context menu and falls back to the
			// inherited one. A column index outside the range of the columns, such as -1 for a
			// click outside any column, uses the inherited menu directly.
			if (e.Button == MouseButtons.Right) {
				var contextMenu = e.Column > -1 && e.Column < this.Columns.Count
					? this.Columns[e.Column].ContextMenu
					: null;

				contextMenu = contextMenu ?? GetInheritedContextMenu();
				if (contextMenu != null) {
					// MousePosition is in screen coordinates; the menu is placed relative to this
					// control, so the point is converted first.
					var pt = this.PointToClient(MousePosition);
					contextMenu.Show(this, pt);
				}
			}

			// The event is raised even after a context menu has been shown, so handlers still see
			// right clicks.
			var eh = (ColumnClickEventHandler)Events[nameof(ColumnClick)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		///  Occurs when a column header of the <see cref='ListView'></see> is double-clicked.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.ColumnDoubleClick"]/*' />
		[
		SRCategory(nameof(SR.CatAction)),
		SRDescription(nameof(SR.ListViewColumnDoubleClickDescr))
		]
		public event ColumnClickEventHandler ColumnDoubleClick {
			add {
				Events.AddHandler(nameof(ColumnDoubleClick), value);
			}
			remove {
				Events.RemoveHandler(nameof(ColumnDoubleClick), value);
			}
		}

		/// <summary>
		/// Raises the ColumnDoubleClick event.
		/// </summary>
		protected virtual void OnColumnDoubleClick(ColumnClickEventArgs e) {
			var eh = (ColumnClickEventHandler)Events[nameof(ColumnDoubleClick)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		///  Occurs when a column header of the <see cref='ListView'></see> is reordered.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.ColumnReordered"]/*' />
		[
		SRCategory(nameof(SR.CatPropertyChanged)),
		SRDescription(nameof(SR.ListViewColumnReorderedDscr))
		]
		public event ColumnReorderedEventHandler ColumnReordered {
			add {
				Events.AddHandler(nameof(ColumnReordered), value);
			}
			remove {
				Events.RemoveHandler(nameof(ColumnReordered), value);
			}
		}

		/// <summary>
		/// Raises the ColumnReordered event.
		/// </summary>
		protected virtual void OnColumnReordered(ColumnReorderedEventArgs e) {
			var eh = (ColumnReorderedEventHandler)Events[nameof(ColumnReordered)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		///  Occurs when the width of a column of the <see cref='ListView'></see> has changed.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.ColumnWidthChanged"]/*' />
		[
		SRCategory(nameof(SR.CatPropertyChanged)),
		SRDescription(nameof(SR.ListViewColumnWidthChangedDscr))
		]
		public event ColumnWidthChangedEventHandler ColumnWidthChanged {
			add {
				Events.AddHandler(nameof(ColumnWidthChanged), value);
			}
			remove {
				Events.RemoveHandler(nameof(ColumnWidthChanged), value);
			}
		}

		/// <summary>
		/// Raises the ColumnWidthChanged event.
		/// </summary>
		protected virtual void OnColumnWidthChanged(ColumnWidthChangedEventArgs e) {
			var eh = (ColumnWidthChangedEventHandler)Events[nameof(ColumnWidthChanged)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		/// Occurrs when a item is checked/unchecked
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.ItemCheck"]/*' />
		[
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.CheckedListBoxItemCheckDescr))
		]
		public event ItemCheckEventHandler ItemCheck {
			add {
				Events.AddHandler(nameof(ItemCheck), value);
			}
			remove {
				Events.RemoveHandler(nameof(ItemCheck), value);
			}
		}

		/// <summary>
		/// Provides logic required to raise the ItemCheck event.
		/// </summary>
		/// <param name="e"></param>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.OnItemCheck"]/*' />
		protected virtual void OnItemCheck(ItemCheckEventArgs e) {
			var eh = (ItemCheckEventHandler)Events[nameof(ItemCheck)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		///  Occurs when a <see cref='ListView'></see> item is checked or unchecked.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.ItemChecked"]/*' />
		[
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.ListViewItemCheckedDescr))
		]
		public event ItemCheckedEventHandler ItemChecked {
			add {
				Events.AddHandler(nameof(ItemChecked), value);
			}
			remove {
				Events.RemoveHandler(nameof(ItemChecked), value);
			}
		}

		/// <summary>
		///  Fires the ItemChecked event.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.OnItemChecked"]/*' />
		protected virtual void OnItemChecked(ItemCheckedEventArgs e) {
			var eh = (ItemCheckedEventHandler)Events[nameof(ItemChecked)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		///  Occurs when a <see cref='ListView'></see> item is dragged into or out of a List View.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.ItemDrag"]/*' />
		[
		SRCategory(nameof(SR.CatAction)),
		SRDescription(nameof(SR.ListViewItemDragDescr))
		]
		public event ListViewItemDragEventHandler ItemDrag {
			add {
				Events.AddHandler(nameof(ItemDrag), value);
			}
			remove {
				Events.RemoveHandler(nameof(ItemDrag), value);
			}
		}

		/// <summary>
		/// This is called when the user has selected a label for an item and
		/// starts dragging it within the listview. At this point
		/// an event should be fired.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.OnItemDrag"]/*' />
		protected virtual void OnItemDrag(ListViewItemDragEventArgs e) {
			var eh = (ListViewItemDragEventHandler)Events[nameof(ItemDrag)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		///  Occurs when a <see cref='ListView'></see> item is clicked.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.ItemClick"]/*' />
		[
		SRCategory(nameof(SR.CatAction)),
		SRDescription(nameof(SR.ListViewItemClickDescr))
		]
		public event ItemClickEventHandler ItemClick {
			add {
				Events.AddHandler(nameof(ItemClick), value);
			}
			remove {
				Events.RemoveHandler(nameof(ItemClick), value);
			}
		}

		/// <summary>
		/// Raises the ItemClick event and shows the context menu when the right mouse button is used.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.OnItemClick"]/*' />
		protected virtual void OnItemClick(ItemClickEventArgs e) {
			// The clicked item's context menu has priority. A null item, or an item with no menu,
			// falls back to the inherited menu.
			if (e.Button == MouseButtons.Right) {
				var contextMenu = e.Item?.ContextMenu ?? GetInheritedContextMenu();
				if (contextMenu != null) {
					var pt = this.PointToClient(MousePosition);
					contextMenu.Show(this, pt);
				}
			}
			var eh = (ItemClickEventHandler)Events[nameof(ItemClick)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		///  Occurs when a <see cref='ListView'></see> item is double-clicked.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.ItemDoubleClick"]/*' />
		[
		SRCategory(nameof(SR.CatAction)),
		SRDescription(nameof(SR.ListViewItemDoubleClickDescr))
		]
		public event ItemClickEventHandler ItemDoubleClick {
			add {
				Events.AddHandler(nameof(ItemDoubleClick), value);
			}
			remove {
				Events.RemoveHandler(nameof(ItemDoubleClick), value);
			}
		}

		/// <summary>
		/// Raises the ItemDoubleClick event.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.OnItemDoubleClick"]/*' />
		protected virtual void OnItemDoubleClick(ItemClickEventArgs e) {
			var eh = (ItemClickEventHandler)Events[nameof(ItemDoubleClick)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		///  Occurs when the mouse pointer rests on a <see cref='ListView'></see> item for a short time.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.ItemMouseHover"]/*' />
		[
		SRCategory(nameof(SR.CatAction)),
		SRDescription(nameof(SR.ListViewItemMouseHoverDescr))
		]
		public event ItemMouseHoverEventHandler ItemMouseHover {
			add {
				Events.AddHandler(nameof(ItemMouseHover), value);
			}
			remove {
				Events.RemoveHandler(nameof(ItemMouseHover), value);
			}
		}

		/// <summary>
		/// Raises the ItemMouseHover event.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.OnItemMouseHover"]/*' />
		protected virtual void OnItemMouseHover(ItemMouseHoverEventArgs e) {
			var eh = (ItemMouseHoverEventHandler)Events[nameof(ItemMouseHover)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		///  Occurs when the mouse pointer leaves a <see cref='ListView'></see> item.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.ItemMouseLeave"]/*' />
		[
		SRCategory(nameof(SR.CatAction)),
		SRDescription(nameof(SR.ListViewItemMouseHoverDescr))
		]
		public event ItemMouseHoverEventHandler ItemMouseLeave {
			add {
				Events.AddHandler(nameof(ItemMouseLeave), value);
			}
			remove {
				Events.RemoveHandler(nameof(ItemMouseLeave), value);
			}
		}

		/// <summary>
		/// Raises the ItemMouseLeave event.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.OnItemMouseLeave"]/*' />
		protected virtual void OnItemMouseLeave(ItemMouseHoverEventArgs e) {
			var eh = (ItemMouseHoverEventHandler)Events[nameof(ItemMouseLeave)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		///  Occurs when an item is added or removed from the selection.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.ItemSelectionChanged"]/*' />
		[
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.ListViewItemSelectionChangedDescr))
		]
		public event ItemSelectionChangedEventHandler ItemSelectionChanged {
			add {
				Events.AddHandler(nameof(ItemSelectionChanged), value);
			}
			remove {
				Events.RemoveHandler(nameof(ItemSelectionChanged), value);
			}
		}

		/// <summary>
		/// This event is raised when an individual item is selected or deselected.
		/// </summary>
		/// <include file='doc\ListView.uex' path='docs/doc[@for="ListView.OnItemSelectionChanged"]/*' />
		protected virtual void OnItemSelectionChanged(ItemSelectionChangedEventArgs e) {
			var eh = (ItemSelectionChangedEventHandler)Events[nameof(ItemSelectionChanged)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		///  Occurs when the padding of the <see cref='ListView'></see> changes.
		/// </summary>
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never)
		]
		public event EventHandler PaddingChanged {
			add {
				Events.AddHandler(nameof(PaddingChanged), value);
			}
			remove {
				Events.RemoveHandler(nameof(PaddingChanged), value);
			}
		}

		/// <summary>
		///  Occurs when the <see cref="Control.Text" /> property value changes.
		/// </summary>
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never)
		]
		public event EventHandler TextChanged {
			add {
				Events.AddHandler(nameof(TextChanged), value);
			}
			remove {
				Events.RemoveHandler(nameof(TextChanged), value);
			}
		}

		//
		// Toolbar
		//

		/// <summary>
		///  Fires when a user presses a tool.
		/// </summary>
		[
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.ToolClickDescr))
		]
		public event ToolClickEventHandler ToolClick {
			add {
				AddHandler(nameof(ToolClick), value);
			}
			remove {
				RemoveHandler(nameof(ToolClick), value);
			}
		}

		/// <summary>
		///  Fires when a user presses a tool.
		/// </summary>
		[
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.ToolClickDescr))
		]
		protected virtual void OnToolClick(ToolClickEventArgs e) {
			var eh = (ToolClickEventHandler)Events[nameof(ToolClick)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		/// Fires when the DataSource property changes.
		/// </summary>
		[
		SRCategory(nameof(SR.CatPropertyChanged)),
		SRDescription(nameof(SR.ListViewOnDataSourceChangedDescr))
		]
		public event EventHandler DataSourceChanged {
			add {
				AddHandler(nameof(DataSourceChanged), value);
			}
			remove {
				RemoveHandler(nameof(DataSourceChanged), value);
			}
		}

		/// <summary>
		/// Fires when BindingContext property changes.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnBindingContextChanged(EventArgs e) {

			// Rebinds the current data source and member against the new BindingContext, because a
			// currency manager belongs to a particular binding context. The third argument asks
			// for the connection to be set again even though source and member are unchanged.
			this.SetDataConnection(this._dataSource, this._dataMember, true);

			base.OnBindingContextChanged(e);
		}

		/// <summary>
		/// Fires when the DataSource property changes.
		/// </summary>
		protected virtual void OnDataSourceChanged(EventArgs e) {

			// Data changes can arrive after disposal; the guard avoids rebuilding items on a
			// disposed control.
			if (IsDisposed) return;

			// Items are rebuilt before handlers are notified, so DataSourceChanged handlers see
			// the new rows.
			this.RefreshItems();

			var eh = ((EventHandler)Events[nameof(DataSourceChanged)]);
			eh?.Invoke(this, e);
			// DataBindingComplete is raised with Reset only when a data manager exists; clearing
			// the data source to null raises DataSourceChanged alone.
			if (DataManager != null)
				OnDataBindingComplete(new ListViewBindingCompleteEventArgs(System.ComponentModel.ListChangedType.Reset));
		}

		/// <summary>
		/// Fires when the DataMember property changes.
		/// </summary>
		[
		SRCategory(nameof(SR.CatPropertyChanged)),
		SRDescription(nameof(SR.ListViewDataMemberChangedDescr))
		]
		public event EventHandler DataMemberChanged {
			add {
				AddHandler(nameof(DataMemberChanged), value);
			}
			remove {
				RemoveHandler(nameof(DataMemberChanged), value);
			}
		}

		/// <summary>
		/// Fires when the DataMember property changes.
		/// </summary>
		protected virtual void OnDataMemberChanged(EventArgs e) {

			if (IsDisposed) return;

			this.RefreshItems();

			var eh = ((EventHandler)Events[nameof(DataMemberChanged)]);
			eh?.Invoke(this, e);
			// Same rule as for DataSourceChanged: Reset completion only when bound to a data
			// manager.
			if (DataManager != null)
				OnDataBindingComplete(new ListViewBindingCompleteEventArgs(System.ComponentModel.ListChangedType.Reset));
		}

		/// <summary>
		///  Fires when a <see cref='ListView'></see> control needs to replace its data.
		/// </summary>
		[
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.ListViewDataUpdatedDescr))
		]
		public event ListViewDataUpdatedEventHandler DataUpdated {
			add {
				Events.AddHandler(nameof(DataUpdated), value);
			}
			remove {
				Events.RemoveHandler(nameof(DataUpdated), value);
			}
		}

		/// <summary>
		/// Called when the control needs to replace its data.
		/// </summary>
		protected virtual void OnDataUpdated(ListViewDataUpdatedEventArgs e) {

			if (IsDisposed) return;

			var eh = (ListViewDataUpdatedEventHandler)Events[nameof(DataUpdated)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		///  Fires after a data binding operation has completed.
		/// </summary>
		[
		SRCategory(nameof(SR.CatData)),
		SRDescription(nameof(SR.ListViewDataBindingCompleteDescr))
		]
		public event ListViewBindingCompleteEventEventHandler DataBindingComplete {
			add {
				AddHandler(nameof(DataBindingComplete), value);
			}
			remove {
				RemoveHandler(nameof(DataBindingComplete), value);
			}
		}

		/// <summary>
		/// Raises the DataBindingComplete event.
		/// </summary>
		protected virtual void OnDataBindingComplete(ListViewBindingCompleteEventArgs e) {

			if (IsDisposed) return;

			var eh = (ListViewBindingCompleteEventEventHandler)Events[nameof(DataBindingComplete)];
			eh?.Invoke(this, e);
		}

		private void RaiseDataBindingComplete(System.ComponentModel.ListChangedType listChangedType) {

			if (IsDisposed) return;

			this.OnDataBindingComplete(new ListViewBindingCompleteEventArgs(listChangedType));
		}

		protected override void OnKeyDown(KeyEventArgs e) {
			// Ctrl+A selects all items. Only the Control modifier counts; Ctrl+Shift+A does not
			// match. The base handler still runs after the selection.
			if (e.KeyCode == Keys.A && Control.ModifierKeys == Keys.Control) {
				this.SelectAll();
			}
			base.OnKeyDown(e);
		}

		//
		// Context Menu
		//

		/// <summary>
		/// Makes sure that the <see cref="ContextMenu" /> gets shown when the right mouse button gets pressed.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e) {
			if (e.Button == MouseButtons.Right) {
				// The role names the part of the control that was clicked. Only the listed roles,
				// or no role, open the control's context menu; other roles are left to their own
				// handlers, such as item and column clicks, which pick their own menus.
				switch (e.Role) {
					case null:
					case "row":
					case "pane":
					case "header":
					case "no-data":
						var contextMenu = this.GetInheritedContextMenu();
						if (contextMenu != null) {
							var pt = this.PointToClient(MousePosition);
							contextMenu.Show(this, pt, LeftRightAlignment.Right);
						}
						break;
				}
			}
			base.OnMouseUp(e);
		}

		//
		// Scrolling
		//

		/// <summary>
		/// Occurs when one of the scroll bars in a ListView is moved.
		/// </summary>
		[
		SRCategory(nameof(SR.CatAction)),
		SRDescription(nameof(SR.ListViewScrollDescr)),
		Browsable(true), EditorBrowsable(EditorBrowsableState.Always),
		]
		public event ScrollEventHandler Scroll {
			add {
				// The extra argument is passed through to the base AddHandler and RemoveHandler,
				// unlike most events here, which go through Events directly.
				this.AddHandler(nameof(Scroll), value, true);
			}
			remove {
				this.RemoveHandler(nameof(Scroll), value, true);
			}
		}

		/// <summary>
		/// Fired when the control scrolls.
		/// </summary>
		protected virtual void OnScroll(ScrollEventArgs e) {
			var eh = (ScrollEventHandler)Events[nameof(Scroll)];
			eh?.Invoke(this, e);
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user can drag the column header to a new
		/// location in the <see cref='ListView'></see>.
		/// </summary>
		[
		DefaultValue(false),
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.ListViewAllowColumnReorderDescr))
		]
		public bool AllowColumnReorder {
			get {
				return listViewState[LISTVIEWSTATE_ALLOWCOLUMNRENORDER];
			}
			set {
				// The flag is stored on the control, but each column header is told to update,
				// which suggests the setting is shown per header.
				if (AllowColumnReorder != value) {
					listViewState[LISTVIEWSTATE_ALLOWCOLUMNRENORDER] = value;
					foreach (ColumnHeader column in this.Columns) {
						column.Update();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the columns of the <see cref='ListView'></see> can be sorted.
		/// </summary>
		[
		DefaultValue(false),
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.ListViewAllowColumnSortingDescr))
		]
		public bool AllowColumnSorting {
			get {
				return listViewState[LISTVIEWSTATE_ALLOWCOLUMNSORTING];
			}
			set {
				// As with AllowColumnReorder, each column header is updated when the setting
				// changes.
				if (AllowColumnSorting != value) {
					listViewState[LISTVIEWSTATE_ALLOWCOLUMNSORTING] = value;
					foreach (ColumnHeader column in this.Columns) {
						column.Update();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the border style for the <see cref="ListView"/> control.
		/// </summary>
		[
		DefaultValue(BorderStyle.Solid),
		SRCategory(nameof(SR.CatAppearance)),
		SRDescription(nameof(SR.borderStyleDescr))
		]
		public virtual BorderStyle BorderStyle {
			get {
				return _borderStyle;
			}
			set {
				if (this._borderStyle != value) {
					this._borderStyle = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if a check box should be shown next to each item in the <see cref='ListView'></see> .
		/// </summary>
		[
		DefaultValue(false),
		SRCategory(nameof(SR.CatAppearance)),
		SRDescription(nameof(SR.ListViewCheckBoxesDescr))
		]
		public bool CheckBoxes {
			get {
				return listViewState[LISTVIEWSTATE_SHOWCHECKBOXES];
			}
			set {
				if (CheckBoxes != value) {
					listViewState[LISTVIEWSTATE_SHOWCHECKBOXES] = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets the indexes of the currently checked items in the <see cref='ListView'></see> .
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		]
		public CheckedIndexCollection CheckedIndices {
			get {
				return new CheckedIndexCollection(this);
			}
		}

		/// <summary>
		/// Gets the currently checked items in the <see cref='ListView'></see> .
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		]
		public CheckedListViewItemCollection CheckedItems {
			get {
				return new CheckedListViewItemCollection(this);
			}
		}

		/// <summary>
		/// Gets items count for the <see cref='ListView'></see>.
		/// </summary>
		[Browsable(false)]
		internal int ItemCount {
			get {
				// Reads the backing field rather than Items, so counting does not create an empty
				// collection.
				if (_items != null)
					return _items.Count;

				return 0;
			}
		}

		/// <summary>
		/// Gets the collection of <see cref='ListViewItem'></see> objects in the <see cref='ListView'></see> .
		/// </summary>
		[
		Localizable(true),
		MergableProperty(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.ListViewItemsDescr))
		]
		public ListViewItemCollection Items {
			get {
				// Created on first access, so a ListView with no items allocates no collection
				// until code asks for one.
				return this._items ?? (this._items = new ListViewItemCollection(this));
			}
		}

		/// <summary>
		/// Gets the collection of <see cref='ColumnHeader'></see> objects in the <see cref='ListView'></see> .
		/// </summary>
		[
		Localizable(true),
		MergableProperty(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.ListViewColumnsDescr))
		]
		public ColumnHeaderCollection Columns {
			get {
				return this._columns ?? (this._columns = new ColumnHeaderCollection(this));
			}
		}

		/// <summary>
		/// Gets the number of columns shown in the <see cref="ListView" />.
		/// </summary>
		[Browsable(false)]
		public int ColumnCount {
			get {
				// Reads the backing field so that asking for the count never creates the
				// collection; a ListView that never had columns reports 0.
				return this._columns?.Count ?? 0;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating how column headers are displayed in the <see cref='ListView'></see> control.
		/// </summary>
		[
		DefaultValue(ColumnHeaderStyle.Clickable),
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.ListViewHeaderStyleDescr))
		]
		public ColumnHeaderStyle HeaderStyle {
			get {
				return _headerStyle;
			}
			set {
				if (this._headerStyle != value) {
					this._headerStyle = value;
					UpdateStyles();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the <see cref='ListView'/>
		/// should update its contents as it's being resized
		/// </summary>
		[
		DefaultValue(false),
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.DataGridView_LiveResizeDesc))
		]
		public bool LiveResize {
			get {
				return listViewState[LISTVIEWSTATE_LIVERESIZE];
			}
			set {
				if (LiveResize != value) {
					listViewState[LISTVIEWSTATE_LIVERESIZE] = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the padding of the items.
		/// </summary>
		[
		SRCategory(nameof(SR.CatLayout)),
		SRDescription(nameof(SR.ListViewItemPaddingDescr))
		]
		public Padding ItemPadding {
			get {
				return _itemPadding;
			}
			set {
				if (_itemPadding != value) {
					_itemPadding = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Returns the default padding.
		/// </summary>
		protected virtual Padding DefaultItemPadding {
			get {
				return _defaultitemPadding;
			}
		}

		/// <summary>
		/// Compares the padding to the default padding.
		/// </summary>
		private bool ShouldSerializeItemPadding() {
			// Only a padding different from the default is written out by the designer;
			// ResetItemPadding restores that default.
			return this.ItemPadding != this.DefaultItemPadding;
		}

		/// <summary>
		/// Resets the padding to the default padding.
		/// </summary>
		private void ResetItemPadding() {
			this.ItemPadding = this.DefaultItemPadding;
		}

		/// <summary>
		/// Returns or sets the item that currently has the focus.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		SRCategory(nameof(SR.CatAppearance)),
		SRDescription(nameof(SR.ListViewFocusedItemDescr))
		]
		public ListViewItem FocusedItem {
			get {
				// An out-of-range index, which can be left behind after items are removed, yields
				// null rather than an exception.
				if (_focusedIndex <= -1 || _focusedIndex >= this.Items.Count)
					return null;

				return this.Items[_focusedIndex];
			}
			set {
				// Setting the item that already has the focus does nothing, so the current
				// selection stays as it is.
				if (this.FocusedItem != value) {

					// make sure that the item is ours.
					if (value != null && value.ListView != this) {
						// An item from another ListView, or one in no list, is ignored without
						// error; focus and selection are unchanged.
						return;
					}

					// make sure only one item has the focus.
					FocusIndex = value?.Index ?? -1;
					// Focusing an item resets the selection to that single item. Setting null
					// clears both the focus and the whole selection.
					ClearSelection();
					if (value != null) {
						value.Selected = true;
					}
				}
			}
		}

		private int FocusIndex {
			get {
				return _focusedIndex;
			}
			set {
				// The client is told only when the index actually changes, so repeated sets cause
				// no redundant updates.
				if (this._focusedIndex != value) {
					this._focusedIndex = value;
					ClientUpdateFocusedItem();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether gridlines appear between the rows and columns containing the items and subitems in the <see cref='ListView'></see> .
		/// </summary>
		[
		DefaultValue(true),
		SRCategory(nameof(SR.CatAppearance)),
		SRDescription(nameof(SR.ListViewGridLinesDescr))
		]
		public bool GridLines {
			get {
				return listViewState[LISTVIEWSTATE_GRIDLINES];
			}
			set {
				if (GridLines != value) {
					listViewState[LISTVIEWSTATE_GRIDLINES] = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the gridline style
		/// </summary>
		[
		DefaultValue(GridLineStyle.Vertical),
		SRCategory(nameof(SR.CatAppearance)),
		SRDescription(nameof(SR.ListViewGridLineStyleDescr))
		]
		public GridLineStyle GridLineStyle {
			get {
				return this._gridLineStyle;
			}
			set {
				if (this._gridLineStyle != value) {
					this._gridLineStyle = value;
					// The style is always stored, but the control is updated only while grid lines
					// are shown, since the style has no visible effect otherwise.
					if (this.GridLines)
						Update();
				}
			}
		}
	}
}

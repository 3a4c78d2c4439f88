using Wisej.Base;
using Wisej.Core;
using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;
using System.Collections.Generic;

namespace Wisej.Web
{
	/// <summary>
	///  Displays a list of items with optional icons with the following views:
	///  Icon -Each item is represented as a large image with a label below.

	///  List - Each item is represented as a small image with the label to the right. Items are arranged in columns with no column headings.
	///  SmallIcon - Each item is represented as a small image with the label to the right.
	///  Details - Displays a subitems in a grid with colunm headings for each subitem. Subitems can display an icon and normally display text, but can also display buttons.
	///  
	/// </summary>
	[ToolboxItem(true)]
	[SRDescription("DescriptionListView")]
	[ToolboxBitmap(typeof(System.Windows.Forms.ListView))]
	[Designer("Wisej.Web.Design.ListViewDesigner, Wisej.Web.Design")]
	[DefaultProperty("Items")]
	[DefaultEvent("SelectedIndexChanged")]
	[Docking(System.Windows.Forms.DockingBehavior.Ask)]
	public partial class ListView : Control, IWisejControl, IWisejDataStore
	{
		/// <summary>
		/// Each LISTVIEWSTATE_ constant is a distinct bit in the single state field, so two
		/// constants must never share a value or their flags would switch together.
		/// </summary>
		private const uint LISTVIEWSTATE_VIRTUALMODE = (uint)0x0004;
		private const uint LISTVIEWSTATE_SHOWTOOLTIPS = (uint)0x0010;
		private const uint LISTVIEWSTATE_SHOWCHECKBOXES = (uint)0x0020;
		private const uint LISTVIEWSTATE_LABELEDIT = (uint)0x0040;
		private const uint LISTVIEWSTATE_ALLOWCOLUMNRENORDER = (uint)0x0080;
		private const uint LISTVIEWSTATE_ALLOWCOLUMNSORTING = (uint)0x0100;
		private const uint LISTVIEWSTATE_LABELWRAP = (uint)0x0200;
		private const uint LISTVIEWSTATE_SCROLLABLE = (uint)0x0400;
		private const uint LISTVIEWSTATE_LIVERESIZE = (uint)0x0800;
		private const uint LISTVIEWSTATE_GRIDLINES = (uint)0x2000;
		private const uint LISTVIEWSTATE_INSORT = (uint)0x4000;
		private const uint LISTVIEWSTATE_RELOADDATA = (uint)0x100000;
		private const uint LISTVIEWSTATE_SCROLLINTOVIEW = (uint)0x200000;
		private const uint LISTVIEWSTATE_UPDATEITEMS = (uint)0x800000;
		private const uint LISTVIEWSTATE_UPDATEITEMSELECTION = (uint)0x1000000;
		private const uint LISTVIEWSTATE_INDATAREAD = (uint)0x2000000;
		private const uint LISTVIEWSTATE_UPDATEFOCUSEDITEM = (uint)0x4000000;
		private const uint LISTVIEWSTATE_ENSUREVISIBLE = (uint)0x8000000;
		private const uint LISTVIEWSTATE_UPDATINGITEMS = (uint)0x10000000;

		private uint state;

		private ListViewItemCollection _items;
		private ColumnHeaderCollection _columns;

		private IComparer<ListViewItem> _itemSorter;
		private IComparer<ListViewItem> _defaultItemSorter;

		internal ImagePropertySettings _largeImageSettings;
		internal ImagePropertySettings _smallImageSettings;
		internal ImagePropertySettings _stateImageSettings;
		private SortOrder _sorting;
		private View _view;
		private int _virtualListSize;
		private ComponentToolCollection _tools;
		private Position _toolsPosition;
		private BorderStyle _borderStyle = BorderStyle.Solid;
		private ColumnHeaderStyle _headerStyle = ColumnHeaderStyle.Clickable;

		/// <summary>
		/// Initializes a new instance of the <see cref="ListView"/> class.
		/// </summary>
		public ListView()
		{
			// Scrollable and GridLines start on to match their DefaultValue(true) attributes;
			// every other flag starts off, including LabelEdit, CheckBoxes and VirtualMode.
			this.state = LISTVIEWSTATE_SCROLLABLE | LISTVIEWSTATE_GRIDLINES | LISTVIEWSTATE_INDATAREAD;
			// ItemPadding starts at DefaultItemPadding so ShouldSerializeItemPadding reports no
			// change on a new control; a subclass that overrides DefaultItemPadding changes both
			// the start value and the value it is compared against.
			this._itemPadding = this.DefaultItemPadding;
		}

		/// <summary>
		///  Occurs when the selected index changes.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewSelectedIndexChangedDescr")]
		public event EventHandler SelectedIndexChanged
		{
			add => Events.AddHandler("SelectedIndexChanged", value);
			remove => Events.RemoveHandler("SelectedIndexChanged", value);
		}

		/// <summary>
		///  Raises the Wisej.Web.ListView.SelectedIndexChanged event.
		/// </summary>
		protected virtual void OnSelectedIndexChanged(System.EventArgs e)
		{
			var handler = Events["SelectedIndexChanged"] as EventHandler;
			handler?.Invoke(this, e);
		}

		/// <summary>
		///  Occurs when the label of an item changed.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewAfterLabelEditDescr")]
		public event LabelEditEventHandler AfterLabelEdit
		{
			add => this.Events.AddHandler("AfterLabelEdit", value);
			remove => this.Events.RemoveHandler("AfterLabelEdit", value);
		}

		/// <summary>
		///  Raises the Wisej.Web.ListView.AfterLabelEdit event.
		/// </summary>
		protected virtual void OnAfterLabelEdit(LabelEditEventArgs e)
		{
			LabelEditEventHandler handler = (LabelEditEventHandler)this.Events["AfterLabelEdit"];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		///  Occurs when the label of an item is about to be changed.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewBeforeLabelEditDescr")]
		public event LabelEditEventHandler BeforeLabelEdit
		{
			add => this.Events.AddHandler("BeforeLabelEdit", value);
			remove => this.Events.RemoveHandler("BeforeLabelEdit", value);
		}

		/// <summary>
		///  Raises the Wisej.Web.ListView.BeforeLabelEdit event.
		/// </summary>
		protected virtual void OnBeforeLabelEdit(LabelEditEventArgs e)
		{
			LabelEditEventHandler handler = (LabelEditEventHandler)this.Events["BeforeLabelEdit"];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		///  Occurs when the control requests items in a specified range.
		/// </summary>
		[SRCategory("CatAction")]
		[SRDescription("ListViewCacheVirtualItemsEventDescr")]
		public event CacheVirtualItemsEventHandler CacheVirtualItems
		{
			add => this.Events.AddHandler("CacheVirtualItems", value);
			remove => this.Events.RemoveHandler("CacheVirtualItems", value);
		}

		/// <summary>
		///  Raises the Wisej.Web.ListView.CacheVirtualItems event.
		/// </summary>
		protected virtual void OnCacheVirtualItems(CacheVirtualItemsEventArgs e)
		{
			CacheVirtualItemsEventHandler handler = (CacheVirtualItemsEventHandler)this.Events["CacheVirtualItems"];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		///  Occurs when the control searches for virtual list view item.
		/// </summary>
		[SRCategory("CatAction")]
		[SRDescription("ListViewSearchForVirtualItemDescr")]
		public event SearchForVirtualItemEventHandler SearchForVirtualItem
		{
			add => this.Events.AddHandler("SearchForVirtualItem", value);
			remove => this.Events.RemoveHandler("SearchForVirtualItem", value);
		}

		/// <summary>
		///  Raises the Wisej.Web.ListView.SearchForVirtualItem event.
		/// </summary>
		protected virtual void OnSearchForVirtualItem(SearchForVirtualItemEventArgs e)
		{
			SearchForVirtualItemEventHandler handler = (SearchForVirtualItemEventHandler)this.Events["SearchForVirtualItem"];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		///  Occurs when a virtual LisView Item needs real item.
		/// </summary>
		[SRCategory("CatAction")]
		[SRDescription("ListViewRetrieveVirtualItemEventDescr")]
		public event RetrieveVirtualItemEventHandler RetrieveVirtualItem
		{
			add => this.Events.AddHandler("RetrieveVirtualItem", value);
			remove => this.Events.RemoveHandler("RetrieveVirtualItem", value);
		}

		/// <summary>
		///  Raises the Wisej.Web.ListView.RetrieveVirtualItem event.
		/// </summary>
		protected virtual void OnRetrieveVirtualItem(RetrieveVirtualItemEventArgs e)
		{
			RetrieveVirtualItemEventHandler handler = (RetrieveVirtualItemEventHandler)this.Events["RetrieveVirtualItem"];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		///  Occurs when the selection range changes.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewVirtualItemsSelectionRangeChangedDescr")]
		public event ListViewVirtualItemsSelectionRangeChangedEventHandler VirtualItemsSelectionRangeChanged
		{
			add => this.Events.AddHandler("VirtualItemsSelectionRangeChanged", value);
			remove => this.Events.RemoveHandler("VirtualItemsSelectionRangeChanged", value);
		}

		/// <summary>
		///  Raises the Wisej.Web.ListView.VirtualItemsSelectionRangeChanged event.
		/// </summary>
		protected virtual void OnVirtualItemsSelectionRangeChanged(ListViewVirtualItemsSelectionRangeChangedEventArgs e)
		{
			ListViewVirtualItemsSelectionRangeChangedEventHandler handler = (ListViewVirtualItemsSelectionRangeChangedEventHandler)this.Events["VirtualItemsSelectionRangeChanged"];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		///  Occurs when a column is clicked.
		/// </summary>
		[SRCategory("CatAction")]
		[SRDescription("ListViewColumnClickDescr")]
		public event ColumnClickEventHandler ColumnClick
		{
			add => this.Events.AddHandler("ColumnClick", value);
			remove => this.Events.RemoveHandler("ColumnClick", value);
		}

		/// <summary>
		///  Raises the Wisej.Web.ListView.ColumnClick event.
		/// </summary>
		protected virtual void OnColumnClick(ColumnClickEventArgs e)
		{
			// A right click on a header whose index is within Columns opens that column's context
			// menu before handlers run; a negative or out-of-range index skips the menu but still
			// raises ColumnClick.
			if (e.Button == MouseButtons.Right && e.Column > -1 && e.Column < this.Columns.Count)
			{
				var menu = this.Columns[e.Column].ContextMenu;
				if (menu != null)
				{
					// Control.MousePosition is in screen coordinates, and Show expects a point
					// relative to this control, so it is converted first.
					var location = this.PointToClient(Control.MousePosition);
					menu.Show(this, location);
				}
			}

			var handler = (ColumnClickEventHandler)this.Events["ColumnClick"];
			handler?.Invoke(this, e);
		}

		/// <summary>
		///  Occurs when a column is double-clicked.
		/// </summary>
		[SRCategory("CatAction")]
		[SRDescription("ListViewColumnDoubleClickDescr")]
		public event ColumnClickEventHandler ColumnDoubleClick
		{
			add => this.Events.AddHandler("ColumnDoubleClick", value);
			remove => this.Events.RemoveHandler("ColumnDoubleClick", value);
		}

		/// <summary>
		///  Raises the Wisej.Web.ListView.ColumnDoubleClick event.
		/// </summary>
		protected virtual void OnColumnDoubleClick(ColumnClickEventArgs e)
		{
			var handler = (ColumnClickEventHandler)this.Events["ColumnDoubleClick"];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		///  Occurs when a column is being reordered.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ListViewColumnReorderedDscr")]
		public event ColumnReorderedEventHandler ColumnReordered
		{
			add => this.Events.AddHandler("ColumnReordered", value);
			remove => this.Events.RemoveHandler("ColumnReordered", value);
		}

		/// <summary>
		///  Raises the Wisej.Web.ListView.ColumnReordered event.
		/// </summary>
		protected virtual void OnColumnReordered(ColumnReorderedEventArgs e)
		{
			ColumnReorderedEventHandler handler = (ColumnReorderedEventHandler)this.Events["ColumnReordered"];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		///  Occurs when the width of a column has changed.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ListViewColumnWidthChangedDscr")]
		public event ColumnWidthChangedEventHandler ColumnWidthChanged
		{
			add => this.Events.AddHandler("ColumnWidthChanged", value);
			remove => this.Events.RemoveHandler("ColumnWidthChanged", value);
		}

		/// <summary>
		///  Raises the Wisej.Web.ListView.ColumnWidthChaged event.
		/// </summary>
		protected virtual void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
		{
			ColumnWidthChangedEventHandler handler = (ColumnWidthChangedEventHandler)this.Events["ColumnWidthChanged"];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		///  Occurs when an item is about to be checked/unchecked.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("CheckedListBoxItemCheckDescr")]
		public event ItemCheckEventHandler ItemCheck
		{
			add => this.Events.AddHandler("ItemCheck", value);
			remove => this.Events.RemoveHandler("ItemCheck", value);
		}

		/// <summary>
		///  Raises the Wisej.Web.ListView.ItemCheck event.
		/// </summary>
		protected virtual void OnItemCheck(ItemCheckEventArgs e)
		{
			ItemCheckEventHandler handler = (ItemCheckEventHandler)this.Events["ItemCheck"];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		///  Occurs when the item is checked/unchecked.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewItemCheckedDescr")]
		public event ItemCheckedEventHandler ItemChecked
		{
			add => this.Events.AddHandler("ItemChecked", value);
			remove => this.Events.RemoveHandler("ItemChecked", value);
		}

		/// <summary>
		///  Raises the Wisej.Web.ListView.ItemChecked event.
		/// </summary>
		protected virtual void OnItemChecked(ItemCheckedEventArgs e)
		{
			ItemCheckedEventHandler handler = (ItemCheckedEventHandler)this.Events["ItemChecked"];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		///  Occurs when an item is starting to drag.
		/// </summary>
		[SRCategory("CatAction")]
		[SRDescription("ListViewItemDragDescr")]
		public event ItemDragEventHandler ItemDrag
		{
			add => this.Events.AddHandler("ItemDrag", value);
			remove => this.Events.RemoveHandler("ItemDrag", value);
		}

		/// <summary>
		///  Raises the Wisej.Web.ListView.ItemDrag event.
		/// </summary>
		protected virtual void OnItemDrag(ItemDragEventArgs e)
		{
			ItemDragEventHandler handler = (ItemDragEventHandler)this.Events["ItemDrag"];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		///  Occurs when an item clicked.
		/// </summary>
		[SRCategory("CatAction")]
		[SRDescription("ListViewItemClickDescr")]
		public event ItemClickEventHandler ItemClick
		{
			add => this.Events.AddHandler("ItemClick", value);
			remove => this.Events.RemoveHandler("ItemClick", value);
		}

		/// <summary>
		///  Raises the Wisej.Web.ListView.ItemClick event.
		/// </summary>
		protected virtual void OnItemClick(ItemClickEventArgs e)
		{
			// A right click with no item under the pointer leaves e.Item null, so no menu opens,
			// but ItemClick is still raised.
			if (e.Button == MouseButtons.Right)
			{
				var menu = e.Item?.ContextMenu;
				if (menu != null)
				{
					var location = this.PointToClient(Control.MousePosition);
					menu.Show(this, location);
				}
			}

			var handler = (ItemClickEventHandler)this.Events["ItemClick"];
			handler?.Invoke(this, e);
		}

		/// <summary>
		///  Occurs when an item double clicked.
		/// </summary>
		[SRCategory("CatAction")]
		[SRDescription("ListViewItemDoubleClickDescr")]
		public event ItemClickEventHandler ItemDoubleClick
		{
			add => this.Events.AddHandler("ItemDoubleClick", value);
			remove => this.Events.RemoveHandler("ItemDoubleClick", value);
		}

		/// <summary>
		///  Raises the Wisej.Web.ListView.ItemDoubleClick event.
		/// </summary>
		protected virtual void OnItemDoubleClick(ItemClickEventArgs e)
		{
			var handler = (ItemClickEventHandler)this.Events["ItemDoubleClick"];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		///  Occurs when the cursor hovers over and item.
		/// </summary>
		[SRCategory("CatAction")]
		[SRDescription("ListViewItemMouseHoverDescr")]
		public event ItemMouseHoverEventHandler ItemMouseHover
		{
			add => this.Events.AddHandler("ItemMouseHover", value);
			remove => this.Events.RemoveHandler("ItemMouseHover", value);
		}

		/// <summary>
		///  Raises the Wisej.Web.ListView.ItemMouseHover event.
		/// </summary>
		protected virtual void OnItemMouseHover(ItemMouseHoverEventArgs e)
		{
			ItemMouseHoverEventHandler handler = (ItemMouseHoverEventHandler)this.Events["ItemMouseHover"];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		///  Occurs when the item selection changed.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewItemSelectionChangedDescr")]
		public event ItemSelectionChangedEventHandler ItemSelectionChanged
		{
			add => this.Events.AddHandler("ItemSelectionChanged", value);
			remove => this.Events.RemoveHandler("ItemSelectionChanged", value);
		}

		/// <summary>
		///  Raises the Wisej.Web.ListView.ItemSelectionChanged event.
		/// </summary>
		protected virtual void OnItemSelectionChanged(ItemSelectionChangedEventArgs e)
		{
			ItemSelectionChangedEventHandler handler = (ItemSelectionChangedEventHandler)this.Events["ItemSelectionChanged"];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		///  Occurs when the value of the <see cref='Wisej.Web.Control.Padding' />
		///  property changes.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler PaddingChanged
		{
			add => this.Events.AddHandler("PaddingChanged", value);
			remove => this.Events.RemoveHandler("PaddingChanged", value);
		}

		/// <summary>
		///  Occurs when the <see cref='Text' /> property value changes.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler TextChanged
		{
			add => this.Events.AddHandler("TextChanged", value);
			remove => this.Events.RemoveHandler("TextChanged", value);
		}

		/// <summary>
		///  Occurs when ListView tool is clicked.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("ToolClickDescr")]
		public event ToolClickEventHandler ToolClick
		{
			add => this.AddHandler("ToolClick", value);
			remove => this.RemoveHandler("ToolClick", value);
		}

		/// <summary>
		///  Raises the Wisej.Web.ListView.ToolClick event.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("ToolClickDescr")]
		protected virtual void OnToolClick(ToolClickEventArgs e)
		{
			var handler = (ToolClickEventHandler)this.Events["ToolClick"];
			handler?.Invoke(this, e);
		}

		/// <summary>
		///  Gets or sets whether columns can be re-arranged by dragging.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewAllowColumnReorderDescr")]
		public bool AllowColumnReorder
		{
			get => this.GetListViewState(ListView.LISTVIEWSTATE_ALLOWCOLUMNRENORDER);
			set
			{
				// The setter only acts on a real change; each header is refreshed because whether
				// it can be dragged depends on this flag.
				if (this.AllowColumnReorder != value)
				{
					SetListViewState(LISTVIEWSTATE_ALLOWCOLUMNRENORDER, value);
					foreach (ColumnHeader header in this.Columns)
					{
						header.Update();
					}
				}
			}
		}

		/// <summary>
		///  Gets or sets whether contents should be sorted by clicking on column headers.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewAllowColumnSortingDescr")]
		public bool AllowColumnSorting
		{
			get => this.GetListViewState(ListView.LISTVIEWSTATE_ALLOWCOLUMNSORTING);
			set
			{
				// Each header is refreshed because whether clicking it sorts depends on this flag.
				if (this.AllowColumnSorting != value)
				{
					SetListViewState(LISTVIEWSTATE_ALLOWCOLUMNSORTING, value);
					foreach (ColumnHeader header in this.Columns)
					{
						header.Update();
					}
				}
			}
		}

		/// <summary>
		///  Gets or sets the border style of the control.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("borderStyleDescr")]
		[DefaultValue(BorderStyle.Solid)]
		public virtual BorderStyle BorderStyle
		{
			get => this._borderStyle;
			set
			{
				if (this._borderStyle != value)
				{
					this._borderStyle = value;
					this.Update();
				}
			}
		}

		/// <summary>
		///  Gets or sets whether the items should be displayed with checkboxes or not.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("ListViewCheckBoxesDescr")]
		[DefaultValue(false)]
		public bool CheckBoxes
		{
			get => this.GetListViewState(ListView.LISTVIEWSTATE_SHOWCHECKBOXES);
			set
			{
				if (this.CheckBoxes != value)
				{
					this.SetListViewState(LISTVIEWSTATE_SHOWCHECKBOXES, value);
					this.Update();
				}
			}
		}

		/// <summary>
		///  Gets the indices of the checked items.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ListView.CheckedIndexCollection CheckedIndices
		{
			// A new wrapper over this control is built on every read, so keeping a reference costs
			// nothing and repeated reads are not the same object.
			get
			{
				return new ListView.CheckedIndexCollection(this);
			}
		}

		/// <summary>
		///  Gets the checked ListViewItems in this ListView.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ListView.CheckedListViewItemCollection CheckedItems
		{
			get
			{
				return new ListView.CheckedListViewItemCollection(this);
			}
		}

		[Browsable(false)]
		internal int ItemCount
		{
			get
			{
				// This reads the count without creating the items collection, so an untouched
				// control reports 0 and allocates nothing.
				if (this._items != null)
				{
					return this._items.Count;
				}
				return 0;
			}
		}

		/// <summary>
		///  Gets the items in this ListView.
		/// </summary>
		[Localizable(true)]
		[MergableProperty(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewItemsDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ListView.ListViewItemCollection Items
		{
			get
			{
				// Created on first access and kept for the life of the control, so callers always
				// get the same collection.
				return this._items ?? (this._items = new ListView.ListViewItemCollection(this));
			}
		}

		/// <summary>
		///  Gets the columns in the list view control.
		/// </summary>
		[Localizable(true)]
		[MergableProperty(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewColumnsDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ListView.ColumnHeaderCollection Columns
		{
			get
			{
				return this._columns ?? (this._columns = new ListView.ColumnHeaderCollection(this));
			}
		}

		/// <summary>
		///  Gets or sets whether columns are clickable or not.
		/// </summary>
		[DefaultValue(ColumnHeaderStyle.Clickable)]
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewHeaderStyleDescr")]
		public ColumnHeaderStyle HeaderStyle
		{
			get => this._headerStyle;
			set
			{
				if (this._headerStyle != value)
				{
					this._headerStyle = value;
					// The header style goes through UpdateStyles rather than Update, unlike the
					// other appearance setters.
					this.UpdateStyles();
				}
			}
		}

		/// <summary>
		///  Gets or sets whether the columns are reordered while being resized.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("DataGridView_LiveResizeDesc")]
		public bool LiveResize
		{
			get => this.GetListViewState(ListView.LISTVIEWSTATE_LIVERESIZE);
			set
			{
				if (this.LiveResize != value)
				{
					this.SetListViewState(LISTVIEWSTATE_LIVERESIZE, value);
					this.Update();
				}
			}
		}


		/// <summary>
		///  Gets or sets the spacing between items of a ListView.
		/// </summary>
		[SRCategory("CatLayout")]
		[SRDescription("ListViewItemPaddingDescr")]
		public Padding ItemPadding
		{
			get => _itemPadding;
			set
			{
				if (_itemPadding != value)
				{
					_itemPadding = value;
					this.Update();
				}
			}
		}

		protected virtual Padding DefaultItemPadding => _defaultitemPadding;
		private Padding _itemPadding = Padding.Empty;
		private int _focusedIndex = -1;
		private Wisej.Core.SynchronizedList<UpdateAction> updatedItemsCache;
		private const int DATARELOAD_THRESHOLD = 16;
		private GridLineStyle _gridLineStyle = GridLineStyle.Vertical;
		private SelectionMode _selectionMode = SelectionMode.One;
		private int _updateCounter;

		private bool ShouldSerializeItemPadding()
		{
			// The padding is written by the designer only when it differs from DefaultItemPadding.
			return ItemPadding != DefaultItemPadding;
		}

		private void ResetItemPadding()
		{
			ItemPadding = DefaultItemPadding;
		}

		/// <summary>
		///  Gets or sets the focused ListViewItem in the control.
		/// </summary>
		[Browsable(false)]
		[SRCategory("CatAppearance")]
		[SRDescription("ListViewFocusedItemDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ListViewItem FocusedItem
		{
			get
			{
				// An index of -1, or one left past the end after items were removed, yields null
				// instead of throwing.
				if (this._focusedIndex <= -1 || this._focusedIndex >= this.Items.Count)
				{
					return null;
				}
				return this.Items[this._focusedIndex];
			}
			set
			{
				if (FocusedItem != value)
				{
					// An item that belongs to a different ListView, or to none, is ignored without
					// changing focus or selection.
					if (value != null && value.ListView != this)
					{
						return;
					}

					// The selection is cleared first, so after this setter the new item is the
					// only selected one, or nothing is selected when value is null.
					ClearSelection();

					// The index is stored before Selected is set, so anything that reacts to the
					// selection already sees the new focused item.
					this._focusedIndex = value?.Index ?? -1;
					if (value != null)
					{
						value.Selected = true;
					}

					// The focus change is sent to the client only when the item actually changed.
					ClientUpdateFocusedItem();
				}
			}
		}

		private int FocusIndex
		{
			get => this._focusedIndex;
			set => this._focusedIndex = value;
		}

		private Size _itemSize = Size.Empty;

		/// Gets or sets whether lines are drawn between the items and subitems in a ListView when the details field is specified..
		[DefaultValue(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("ListViewGridLinesDescr")]
		public bool GridLines
		{
			get => this.GetListViewState(ListView.LISTVIEWSTATE_GRIDLINES);
			set
			{
				if (this.GridLines != value)
				{
					this.SetListViewState(LISTVIEWSTATE_GRIDLINES, value);
					this.Update();
				}
			}
		}

		/// <summary>
		///  Gets or sets which lines are drawn between the items and subitems, when the grid lines are shown.
		/// </summary>
		[DefaultValue(GridLineStyle.Vertical)]
		[SRCategory("CatAppearance")]
		[SRDescription("ListViewGridLineStyleDescr")]
		public GridLineStyle GridLineStyle
		{
			get => this._gridLineStyle;
			set
			{
				if (this._gridLineStyle != value)
				{
					this._gridLineStyle = value;
					if (this.GridLines)
					{
						this.Update();
					}
				}
			}
		}

		/// <summary>
		///  Gets or sets zero-based index of the selected item.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedIndex
		{
			// The selected index is the focused index, so it is -1 when nothing is focused, and in
			// multi-selection it names only the focused item.
			get => this._focusedIndex;
			set
			{
				if (this._focusedIndex != value)
				{
					// Setting -1 only clears the selection and returns; any other value goes
					// through Items[value], so it must be a valid index.
					if (value == -1)
					{
						this.ClearSelection();
						return;
					}
					this.Items[value].Focused = true;
				}
			}
		}

		/// <summary>
		///  Gets or sets whether item labels can be editted.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewLabelEditDescr")]
		public bool LabelEdit
		{
			get => this.GetListViewState(ListView.LISTVIEWSTATE_LABELEDIT);
			set
			{
				if (this.LabelEdit != value)
				{
					this.SetListViewState(LISTVIEWSTATE_LABELEDIT, value);
					this.Update();
				}
			}
		}

		/// <summary>
		///  Gets or sets whether item labels are wrapped over multiple lines in the Icon view or
		///  trancuated with an ellipsis.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewLabelWrapDescr")]
		[Localizable(true)]
		public bool LabelWrap
		{
			get => this.GetListViewState(ListView.LISTVIEWSTATE_LABELWRAP);
			set
			{
				if (this.LabelWrap != value)
				{
					this.SetListViewState(LISTVIEWSTATE_LABELWRAP, value);
					this.Update();
				}
			}
		}

		/// <summary>
		///  Gets or sets a sorter for the items in this listview.
		/// </summary>
		[Browsable(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewItemSorterDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IComparer<ListViewItem> ItemSorter
		{
			get => this._itemSorter;
			set
			{
				if (_itemSorter != value)
				{
					_itemSorter = value;
					// In virtual mode the control holds no item list to reorder, so a new sorter
					// is stored without sorting.
					if (!this.VirtualMode)
					{
						Sort(null);
					}
				}
			}
		}

		private IComparer<ListViewItem> DefaultItemSorter
		{
			get
			{
				// The default comparer is built once and reads SortedColumn and SortOrder on each
				// comparison, so changing the sort column or order takes effect without rebuilding
				// it.
				if (_defaultItemSorter == null)
				{
					_defaultItemSorter = Comparer<ListViewItem>.Create((x, y) =>
					{
						// With no sorted column the comparison uses column 0, which is the item's
						// own Text.
						int colIndex = SortedColumn?.Index ?? 0;
						// Every order other than Ascending, including None, reverses the result;
						// for example "b" against "a" gives a positive value when ascending and a
						// negative one otherwise.
						int sortOrder = SortOrder == SortOrder.Ascending ? 1 : -1;
						string comparer1 = string.Empty;
						string comparer2 = string.Empty;

						if (colIndex == 0)
						{
							comparer1 = x.Text;
							comparer2 = y.Text;
						}
						else
						{
							// An item with fewer subitems than the column index compares as an
							// empty string, so shorter rows sort first in ascending order.
							if (colIndex < x.SubItems.Count)
							{
								comparer1 = x.SubItems[colIndex].Text;
							}
							if (colIndex < y.SubItems.Count)
							{
								comparer2 = y.SubItems[colIndex].Text;
							}
						}
						// string.Compare uses the current culture, so the order of text can differ
						// between cultures.
						return string.Compare(comparer1, comparer2) * sortOrder;
					});
				}
				return _defaultItemSorter;
			}
		}

		/// <summary>
		///  Gets or sets whether multiple items can be selected or not.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewMultiSelectDescr")]
		public bool MultiSelect
		{
			// MultiSelect is true for both multi modes, so setting it to true when the mode is
			// MultiSimple leaves the mode unchanged.
			get => _selectionMode == SelectionMode.MultiSimple || _selectionMode == SelectionMode.MultiExtended;
			set
			{
				if (MultiSelect != value)
				{
					// Turning MultiSelect on always picks MultiExtended and turning it off always
					// picks One; a mode of None already reads as false, so setting false then
					// changes nothing.
					_selectionMode = value ? SelectionMode.MultiExtended : SelectionMode.One;
					this.Update();
				}
			}
		}

		/// <summary>
		///  Gets or sets whether the control allows single selection.
		/// </summary>
		[DefaultValue(SelectionMode.One)]
		[RefreshProperties(RefreshProperties.All)]
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewSelectionModeDescr")]
		public SelectionMode SelectionMode
		{
			get => this._selectionMode;
			set
			{
				if (this._selectionMode != value)
				{
					// Switching mode clears the selection, so a multi-item selection never
					// survives into a single-selection mode.
					this._selectionMode = value;
					this.ClearSelection();
					this.Update();
				}

			}
		}

		/// <summary>
		///  Gets or sets the padding within the control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Padding Padding
		{
			// Padding always reads as empty and ignores writes; spacing between items is set
			// through ItemPadding.
			get => Padding.Empty;
			set
			{
			}
		}

		/// <summary>
		///  Gets or sets whether the control will allow scrolling of items
		/// </summary>
		[DefaultValue(true)]
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewScrollableDescr")]
		public bool Scrollable
		{
			get => this.GetListViewState(ListView.LISTVIEWSTATE_SCROLLABLE);
			set
			{
				if (this.Scrollable != value)
				{
					this.SetListViewState(LISTVIEWSTATE_SCROLLABLE, value);
					this.Update();
				}
			}
		}

		/// <summary>
		///  Gets the indexes of the currently selected items
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ListView.SelectedIndexCollection SelectedIndices
		{
			get
			{
				return new ListView.SelectedIndexCollection(this);
			}
		}

		/// <summary>
		///  Gets the currently selected items in this ListView
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ListView.SelectedListViewItemCollection SelectedItems
		{
			get
			{
				return new ListView.SelectedListViewItemCollection(this);
			}
		}

	}
}

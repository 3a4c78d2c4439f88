using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Wisej.Base;
using Wisej.Core;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a container that repeats a collection of items using a <see cref="Template"/> similar to <see cref="DataGridView" />.
	/// </summary>
	[System.ComponentModel.ToolboxItem(true)]
	[System.ComponentModel.Designer("Wisej.Design.DataRepeaterDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	[global::System.ComponentModel.ApiCategory("Containers")]
	[SRDescription("DescriptionDataRepeater"), DefaultBindingProperty(""), DefaultEvent("CurrentItemIndexChanged"), ComplexBindingProperties("DataSource", "DataMember"), ToolboxBitmap(typeof(DataRepeater)), System.Windows.Forms.Docking(System.Windows.Forms.DockingBehavior.Ask)]
	public partial class DataRepeater : ContainerControl, ISupportInitialize, IWisejControl
	{
		// Private fields.
		#region Private fields
		private BitState32 repeaterState;
		/// <summary>
		/// Pool of rendered item panels. Its size is bounded by what the client asks to show, not
		/// by the data count; items are recycled by reassigning ItemIndex, and an index of -1 marks
		/// a panel whose data must be pushed again.
		/// </summary>
		private SynchronizedList<DataRepeaterItem> Items = new SynchronizedList<DataRepeaterItem>();
		private int _prefetchItems;
		private object _dataSource;
		private BorderStyle _borderStyle = BorderStyle.Solid;
		private string _dataMember = string.Empty;
		private Color _selectedBackColor;
		private Size _itemSize = new Size(200, 200);
		internal int? _itemHeaderSize;
		internal bool? _itemHeaderVisible;
		internal BorderStyle? _itemBorderStyle;
		internal DataRepeaterLayoutStyles _layoutStyle;
		/// <summary>
		/// Starts as a NullDataManager so members such as CurrentItemIndex and ItemCount work
		/// before any binding context exists: Count reads 0 and Position reads -1.
		/// </summary>
		private IDataManager _dataManager = new NullDataManager();

		/// <summary>
		/// Bit flags packed into repeaterState; each constant must be a distinct power of two so
		/// that combined masks, as in the constructor, set several flags at once.
		/// </summary>
		private const int DATAREPEATERSTATE_ALLOWUSERTOADDITEMS = 0x00000001;
		private const int DATAREPEATERSTATE_ALLOWUSERTODELETEITEMS = 0x00000002;
		private const int DATAREPEATERSTATE_VIRTUALMODE = 0x00000004;
		private const int DATAREPEATERSTATE_RESETTINGITEMTEMPLATE = 0x00000008;
		private const int DATAREPEATERSTATE_SCROLLBARVISIBLE = 0x00000010;
		private const int DATAREPEATERSTATE_ITEMSIZEINITIALIZED = 0x00000020;
		private const int DATAREPEATERSTATE_UPDATINGITEMS = 0x00000040;
		/// <summary>
		/// Set before a position change the repeater wants announced, and cleared by
		/// NotifyCurrentItemChanged, so CurrentItemIndexChanged and ItemSelected fire once per
		/// change rather than on every re-render of the current item.
		/// </summary>
		private const int DATAREPEATERSTATE_NOTIFYCURRENTITEMCHANGED = 0x00000080;
		private const int DATAREPEATERSTATE_BEGININIT = 0x00000100;
		/// <summary>
		/// Set by ClientReloadData and consumed in OnWebRender, which asks the client to request
		/// item data again.
		/// </summary>
		private const int DATAREPEATERSTATE_RELOADDATA = 0x00000200;
		/// <summary>
		/// Guards the fallback message box in OnDataError so a burst of errors opens only one box
		/// until the user closes it.
		/// </summary>
		private const int DATAREPEATERSTATE_INERRORMSG = 0x00000400;

		private const string EventAllowUserToAddItemsChanged = "AllowUserToAddItemsChanged";
		private const string EventAllowUserToDeleteItemsChanged = "AllowUserToDeleteItemsChanged";
		private const string EventVirtualModeChanged = "VirtualModeChanged";
		private const string EventLayoutStyleChanged = "LayoutStyleChanged";
		private const string EventDataSourceChanged = "DataSourceChanged";
		private const string EventDataMemberChanged = "DataMemberChanged";
		private const string EventDataError = "DataError";
		private const string EventItemCloning = "ItemCloning";
		private const string EventItemCloned = "ItemCloned";
		private const string EventItemSelected = "ItemSelected";
		private const string EventItemsAdded = "ItemsAdded";
		private const string EventItemsRemoved = "ItemsRemoved";
		private const string EventValueNeeded = "ItemValueNeeded";
		private const string EventValuePushed = "ItemValuePushed";
		private const string EventCurrentItemIndexChanged = "CurrentItemIndexChanged";
		private const string EventNewItemNeeded = "NewItemNeeded";
		private const string EventUserAddedItems = "UserAddedItems";
		private const string EventUserDeletedItems = "UserDeletedItems";
		private const string EventUserDeletingItems = "UserDeletingItems";
		private const string EventItemUpdate = "ItemUpdate";
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DataRepeater" /> class.
		/// </summary>
		public DataRepeater()
		{
			// override container defaults for wisej defaults.
			base.AutoScroll = true;
			// Only one scroll direction is used; LayoutStyle and ScrollBarVisible later switch it
			// between vertical, horizontal and hidden.
			base.ScrollBars = Wisej.Web.ScrollBars.Vertical;

			// The template is never rendered at runtime; it is only the prototype that
			// CreateRepeaterItem clones. It is added to Controls only in design mode.
			ItemTemplate = new DataRepeaterItem(this) {
				Name = "template"
			};

			// default state: users can add and delete items, the scrollbar is visible
			// and the first current item change is notified.
			repeaterState[DATAREPEATERSTATE_ALLOWUSERTOADDITEMS | DATAREPEATERSTATE_ALLOWUSERTODELETEITEMS | DATAREPEATERSTATE_SCROLLBARVISIBLE | DATAREPEATERSTATE_NOTIFYCURRENTITEMCHANGED] = true;
		}

		#endregion

		#region Events

		/// <summary>
		/// Hide the Padding property in code and in the Properties window.  Padding
		/// has no purpose in a DataRepeater because it's an outer container only.
		/// The padding of the individual item is used for the item layout.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler PaddingChanged
		{
			add { base.PaddingChanged += value; }
			remove { base.PaddingChanged -= value; }
		}

		/// <summary>
		/// Raised when the value of the <see cref="AllowUserToAddItems" /> property changes.
		/// </summary>
		[SRCategory("CatPropertyChanged"), SRDescription("DataRepeaterOnAllowUserToAddItemsChangedDescr")]
		public event EventHandler AllowUserToAddItemsChanged
		{
			add { AddHandler(EventAllowUserToAddItemsChanged, value); }
			remove { RemoveHandler(EventAllowUserToAddItemsChanged, value); }
		}

		/// <summary>
		/// Raises the <see cref="AllowUserToAddItems" /> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs" /> containing data related to this event.</param>
		protected virtual void OnAllowUserToAddItemsChanged(EventArgs e)
		{
			EventHandler handler = (EventHandler)Events[EventAllowUserToAddItemsChanged];
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Raised when the value of the <see cref="AllowUserToDeleteItems" /> property changes.
		/// </summary>
		[SRCategory("CatPropertyChanged"), SRDescription("DataRepeaterOnAllowUserToDeleteItemsDescr")]
		public event EventHandler AllowUserToDeleteItemsChanged
		{
			add { AddHandler(EventAllowUserToDeleteItemsChanged, value); }
			remove { RemoveHandler(EventAllowUserToDeleteItemsChanged, value); }
		}

		/// <summary>
		/// Raises the <see cref="AllowUserToDeleteItems" /> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs" /> containing data related to this event.</param>
		protected virtual void OnAllowUserToDeleteItemsChanged(EventArgs e)
		{
			EventHandler handler = (EventHandler)Events[EventAllowUserToDeleteItemsChanged];
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Raised when the value of the <see cref="VirtualMode" /> property changes.
		/// </summary>
		[SRCategory("CatPropertyChanged"), SRDescription("DataRepeaterOnVirtualModeChangedDescr")]
		public event EventHandler VirtualModeChanged
		{
			add { AddHandler(EventVirtualModeChanged, value); }
			remove { RemoveHandler(EventVirtualModeChanged, value); }
		}

		/// <summary>
		/// Raises the <see cref="VirtualModeChanged" /> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs" /> containing data related to this event.</param>
		protected virtual void OnVirtualModeChanged(EventArgs e)
		{
			EventHandler handler = (EventHandler)Events[EventVirtualModeChanged];
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Raised when the value of the <see cref="LayoutStyle" /> property changes.
		/// </summary>
		[SRCategory("CatPropertyChanged"), SRDescription("DataRepeaterOnLayoutStyleChangedDescr")]
		public event EventHandler LayoutStyleChanged
		{
			add { AddHandler(EventLayoutStyleChanged, value); }
			remove { RemoveHandler(EventLayoutStyleChanged, value); }
		}

		/// <summary>
		/// Raises the <see cref="LayoutStyleChanged" /> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs" /> containing data related to this event.</param>
		protected virtual void OnLayoutStyleChanged(EventArgs e)
		{
			var handler = (EventHandler)Events[EventLayoutStyleChanged];
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Raised when the <see cref="DataSource" /> property value changes.
		/// </summary>
		[SRCategory("CatPropertyChanged"), SRDescription("DataRepeaterOnDataSourceChangedDescr")]
		public event EventHandler DataSourceChanged
		{
			add { AddHandler(EventDataSourceChanged, value); }
			remove { RemoveHandler(EventDataSourceChanged, value); }
		}

		/// <summary>
		/// Raises the <see cref="DataSourceChanged" /> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs" /> containing data related to this event.</param>
		protected virtual void OnDataSourceChanged(EventArgs e)
		{
			EventHandler handler = (EventHandler)Events[EventDataSourceChanged];
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Raised when the value of the <see cref="DataMember" /> property changes.
		/// </summary>
		[SRCategory("CatPropertyChanged"), SRDescription("DataRepeaterOnDataMemberChangedDescr")]
		public event EventHandler DataMemberChanged
		{
			add { AddHandler(EventDataMemberChanged, value); }
			remove { RemoveHandler(EventDataMemberChanged, value); }
		}

		/// <summary>
		/// Raises the <see cref="DataMemberChanged" /> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs" /> containing data related to this event.</param>
		protected virtual void OnDataMemberChanged(EventArgs e)
		{
			EventHandler handler = (EventHandler)Events[EventDataMemberChanged];
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Raised when the <see cref="System.Windows.Forms.Control.BindingContext" /> property value changes.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs" /> containing data related to this event.</param>
		protected override void OnBindingContextChanged(EventArgs e)
		{
			// The data manager is rebuilt first so subscribers of BindingContextChanged already
			// see the new connection.
			SetDataConnection();
			base.OnBindingContextChanged(e);
		}

		/// <summary>
		/// Raised when an error occurs while manipulating data.
		/// </summary>
		[SRCategory("CatBehavior"), SRDescription("DataRepeaterOnDataErrorDescr")]
		public event DataRepeaterDataErrorEventHandler DataError
		{
			add { AddHandler(EventDataError, value); }
			remove { RemoveHandler(EventDataError, value); }
		}

		/// <summary>
		/// Raises the <see cref="DataError" /> event.
		/// </summary>
		/// <param name="e">An <see cref="DataRepeaterDataErrorEventArgs" /> containing data related to this event.</param>
		protected virtual void OnDataError(DataRepeaterDataErrorEventArgs e)
		{
			if (IsDisposed)
				return;

			DataRepeaterDataErrorEventHandler handler = (DataRepeaterDataErrorEventHandler)Events[EventDataError];
			if (handler != null)
			{
				handler(this, e);
			}
			else
			{
				// With no DataError handler a message box is shown instead; if one is already
				// open, further errors are dropped silently.
				if (this.repeaterState[DATAREPEATERSTATE_INERRORMSG])
					return;

				this.repeaterState[DATAREPEATERSTATE_INERRORMSG] = true;
				MessageBox.Show(
					e.Exception != null ? SR.GetString("DataRepeaterDataErrorWithException", e.Exception.Message) : SR.GetString("DataRepeaterDataErrorNoException"),
					SR.GetString("DataRepeaterErrorMessageCaption"),
					MessageBoxButtons.OK,
					MessageBoxIcon.Hand,
					MessageBoxDefaultButton.Button1,
					false,
					true,
					false,
					RightToLeft.Inherit,
					result =>
					{
						// Runs when the box is closed, allowing the next error to be shown.
						this.repeaterState[DATAREPEATERSTATE_INERRORMSG] = false;
					});
			}

			// ThrowException is honoured after both the handler and the message box, so a handler
			// can decide whether the error propagates.
			if (e.ThrowException)
			{
				throw e.Exception;
			}
		}

		/// <summary>
		/// Raised before the creation of a <see cref="DataRepeaterItem" /> to provide an opportunity to swap the <see cref="DataRepeaterItem" /> for a derived representation.
		/// </summary>
		[SRCategory("CatAction"), SRDescription("DataRepeaterOnItemCloningDescr")]
		public event DataRepeaterItemCloneEventHandler ItemCloning
		{
			add { AddHandler(EventItemCloning, value); }
			remove { RemoveHandler(EventItemCloning, value); }
		}

		/// <summary>
		/// Raises the <see cref="ItemCloning" /> event.
		/// </summary>
		/// <param name="e">An <see cref="DataRepeaterItemCloneEventArgs" /> containing data related to this event.</param>
		protected virtual void OnItemCloning(DataRepeaterItemCloneEventArgs e)
		{
			DataRepeaterItemCloneEventHandler handler = (DataRepeaterItemCloneEventHandler)Events[EventItemCloning];
			handler?.Invoke(this, e);
		}

		/// <summary>
		/// Raised immediately after the creation of a <see cref="DataRepeaterItem" />.
		/// </summary>
		[SRCategory("CatAction"), SRDescription("DataRepeaterOnItemClonedDescr")]
		public event DataRepeaterItemEventHandler ItemCloned
		{
			add { AddHandler(EventItemCloned, value); }
			remove { RemoveHandler(EventItemCloned, value); }
		}

		/// <summary>
		/// Raises the <see cref="ItemCloned" /> event.
		/// </summary>
		/// <param name="e">An <see cref="DataRepeaterItemEventArgs" /> containing data related to this event.</param>
		protected virtual void OnItemCloned(DataRepeaterItemEventArgs e)
		{
			DataRepeaterItemEventHandler handler = (DataRepeaterItemEventHandler)Events[EventItemCloned];
			handler?.Invoke(this, e);
		}

		/// <summary>
		/// Raised when a <see cref="DataRepeaterItem" /> is selected.
		/// </summary>
		[SRCategory("CatAction"), SRDescription("DataRepeaterOnItemSelectedDescr")]
		public event DataRepeaterItemEventHandler ItemSelected
		{
			add { AddHandler(EventItemSelected, value); }
			remove { RemoveHandler(EventItemSelected, value); }
		}

		/// <summary>
		/// Raises the <see cref="ItemSelected" /> event.
		/// </summary>
		/// <param name="e">An <see cref="DataRepeaterItemEventArgs" /> containing data related to this event.</param>
		protected virtual void OnItemSelected(DataRepeaterItemEventArgs e)
		{
			var handler = (DataRepeaterItemEventHandler)Events[EventItemSelected];
			handler?.Invoke(this, e);
		}

		/// <summary>
		/// Raised when the <see cref="Item" /> collection items are added.
		/// </summary>
		[SRCategory("CatAction"), SRDescription("DataRepeaterOnItemsAddedDescr")]
		public event DataRepeaterAddRemoveItemsEventHandler ItemsAdded
		{
			add { AddHandler(EventItemsAdded, value); }
			remove { RemoveHandler(EventItemsAdded, value); }
		}

		/// <summary>
		/// Raises the <see cref="ItemsAdded" /> event.
		/// </summary>
		/// <param name="e">An <see cref="DataRepeaterAddRemoveItemsEventArgs" /> containing data related to this event.</param>
		protected virtual void OnItemsAdded(DataRepeaterAddRemoveItemsEventArgs e)
		{
			var handler = (DataRepeaterAddRemoveItemsEventHandler)Events[EventItemsAdded];
			handler?.Invoke(this, e);
		}

		/// <summary>
		/// Raised when the <see cref="Item" /> collection items are removed.
		/// </summary>
		[SRCategory("CatAction"), SRDescription("DataRepeaterOnItemsRemovedDescr")]
		public event DataRepeaterAddRemoveItemsEventHandler ItemsRemoved
		{
			add { AddHandler(EventItemsRemoved, value); }
			remove { RemoveHandler(EventItemsRemoved, value); }
		}

		/// <summary>
		/// Raises the <see cref="ItemsRemoved" /> event.
		/// </summary>
		/// <param name="e">An <see cref="DataRepeaterAddRemoveItemsEventArgs" /> containing data related to this event.</param>
		protected virtual void OnItemsRemoved(DataRepeaterAddRemoveItemsEventArgs e)
		{
			var handler = (DataRepeaterAddRemoveItemsEventHandler)Events[EventItemsRemoved];
			handler?.Invoke(this, e);
		}

		/// <summary>
		/// Raised when the <see cref="DataRepeater" /> requests a value.
		/// </summary>
		[SRCategory("CatData"), SRDescription("DataRepeaterOnItemValueNeededDescr")]
		public event DataRepeaterItemValueEventHandler ItemValueNeeded
		{
			add { AddHandler(EventValueNeeded, value); }
			remove { RemoveHandler(EventValueNeeded, value); }
		}

		/// <summary>
		/// Raises the <see cref="ItemValueNeeded" /> event.
		/// </summary>
		/// <param name="e">An <see cref="DataRepeaterItemValueEventArgs" /> containing data related to this event.</param>
		protected virtual void OnItemValueNeeded(DataRepeaterItemValueEventArgs e)
		{
			var handler = (DataRepeaterItemValueEventHandler)Events[EventValueNeeded];
			handler?.Invoke(this, e);
		}

		/// <summary>
		/// Raised when the <see cref="DataRepeater" /> pushes a value.
		/// </summary>
		[SRCategory("CatData"), SRDescription("DataRepeaterOnItemValuePushedDescr")]
		public event DataRepeaterItemValueEventHandler ItemValuePushed
		{
			add { AddHandler(EventValuePushed, value); }
			remove { RemoveHandler(EventValuePushed, value); }
		}

		/// <summary>
		/// Raises the <see cref="ItemValuePushed" /> event.
		/// </summary>
		/// <param name="e">An <see cref="DataRepeaterItemValueEventArgs" /> containing data related to this event.</param>
		protected virtual void OnItemValuePushed(DataRepeaterItemValueEventArgs e)
		{
			var handler = (DataRepeaterItemValueEventHandler)Events[EventValuePushed];
			handler?.Invoke(this, e);
		}

		/// <summary>
		/// Raised when the <see cref="CurrentItemIndex" /> property value changes.
		/// </summary>
		[SRCategory("CatPropertyChanged"), SRDescription("DataRepeaterOnCurrentItemIndexChangedDescr")]
		public event EventHandler CurrentItemIndexChanged
		{
			add { AddHandler(EventCurrentItemIndexChanged, value); }
			remove { RemoveHandler(EventCurrentItemIndexChanged, value); }
		}

		/// <summary>
		/// Raises the <see cref="CurrentItemIndexChanged" /> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs" /> containing data related to this event.</param>
		protected virtual void OnCurrentItemIndexChanged(EventArgs e)
		{
			var handler = (EventHandler)Events[EventCurrentItemIndexChanged];
			handler?.Invoke(this, e);
		}

		/// <summary>
		/// Raised when the <see cref="AddNew"/> method is called to append a new item to the display collection.
		/// </summary>
		[SRCategory("CatData"), SRDescription("DataRepeaterOnNewItemNeededDescr")]
		public event EventHandler NewItemNeeded
		{
			add { AddHandler(EventNewItemNeeded, value); }
			remove { RemoveHandler(EventNewItemNeeded, value); }
		}

		/// <summary>
		/// Raises the <see cref="NewItemNeeded"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs" /> containing data related to this event.</param>
		protected virtual void OnNewItemNeeded(EventArgs e)
		{
			var handler = (EventHandler)Events[EventNewItemNeeded];
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Raised when items are added because of an end-user action.
		/// </summary>
		[SRCategory("CatAction"), SRDescription("DataRepeaterOnUserAddedItemsDescr")]
		public event DataRepeaterAddRemoveItemsEventHandler UserAddedItems
		{
			add { AddHandler(EventUserAddedItems, value); }
			remove { RemoveHandler(EventUserAddedItems, value); }
		}

		/// <summary>
		/// Raises the <see cref="UserAddedItems" /> event.
		/// </summary>
		/// <param name="e">An <see cref="DataRepeaterAddRemoveItemsEventArgs" /> containing data related to this event.</param>
		protected virtual void OnUserAddedItems(DataRepeaterAddRemoveItemsEventArgs e)
		{
			var handler = (DataRepeaterAddRemoveItemsEventHandler)Events[EventUserAddedItems];
			handler?.Invoke(this, e);
		}

		/// <summary>
		/// Raised when items are deleted because of an end-user action.
		/// </summary>
		[SRCategory("CatAction"), SRDescription("DataRepeaterOnUserDeletedItemsDescr")]
		public event DataRepeaterAddRemoveItemsEventHandler UserDeletedItems
		{
			add { AddHandler(EventUserDeletedItems, value); }
			remove { RemoveHandler(EventUserDeletedItems, value); }
		}

		/// <summary>
		/// Raises the <see cref="UserDeletedItems" /> event.
		/// </summary>
		/// <param name="e">An <see cref="DataRepeaterAddRemoveItemsEventArgs" /> containing data related to this event.</param>
		protected virtual void OnUserDeletedItems(DataRepeaterAddRemoveItemsEventArgs e)
		{
			var handler = (DataRepeaterAddRemoveItemsEventHandler)Events[EventUserDeletedItems];
			handler?.Invoke(this, e);
		}

		/// <summary>
		/// Raised when items are deleting because of an end-user action.
		/// </summary>
		[SRCategory("CatAction"), SRDescription("DataRepeaterOnUserDeletingItemsDescr")]
		public event DataRepeaterAddRemoveItemsCancelEventHandler UserDeletingItems
		{
			add { AddHandler(EventUserDeletingItems, value); }
			remove { RemoveHandler(EventUserDeletingItems, value); }
		}

		/// <summary>
		/// Raises the <see cref="UserDeletingItems" /> event.
		/// </summary>
		/// <param name="e">An <see cref="DataRepeaterAddRemoveItemsEventArgs" /> containing data related to this event.</param>
		protected virtual void OnUserDeletingItems(DataRepeaterAddRemoveItemsCancelEventArgs e)
		{
			var handler = (DataRepeaterAddRemoveItemsCancelEventHandler)Events[EventUserDeletingItems];
			handler?.Invoke(this, e);
		}

		/// <summary>
		/// Raised when the <see cref="DataRepeater" /> pushes the data fields into the <see cref="DataRepeaterItem" />.
		/// </summary>
		[SRCategory("CatAction"), SRDescription("DataRepeaterItemUpdateDescr")]
		public event DataRepeaterItemEventHandler ItemUpdate
		{
			add { AddHandler(EventItemUpdate, value); }
			remove { RemoveHandler(EventItemUpdate, value); }
		}

		/// <summary>
		/// Raises the <see cref="ItemUpdate" /> event.
		/// </summary>
		/// <param name="e">An <see cref="DataRepeaterItemEventArgs" /> containing data related to this event.</param>
		protected virtual void OnItemUpdate(DataRepeaterItemEventArgs e)
		{
			var handler = (DataRepeaterItemEventHandler)Events[EventItemUpdate];
			handler?.Invoke(this, e);
		}
		#endregion

		#region Public properties (Overrides)

		/// <summary>
		/// Gets or sets the padding of the repeater container.
		/// </summary>
		/// <value>Padding has no purpose in a DataRepeater because it's an outer container only.</value>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Padding Padding
		{
			get
			{
				// Always reports no padding and the setter discards values, so item layout depends
				// only on each item's own padding.
				return Padding.Empty;
			}
			set
			{
				// no-op
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the container enables the user to scroll to any controls placed outside of its visible boundaries.
		/// </summary>
		/// <value>DataRepeater doesn't allow this property to be changed by the end-user.</value>
		[Browsable(false), DefaultValue(true), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool AutoScroll
		{
			get
			{
				return base.AutoScroll;
			}
			set
			{
				base.AutoScroll = value;
			}
		}

		/// <summary>
		/// Gets or sets the size of the auto-scroll margin.
		/// </summary>
		/// <value>DataRepeater doesn't allow this property to be changed by the end-user.</value>
		[Browsable(false), DefaultValue(true), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Size AutoScrollMargin
		{
			get
			{
				return base.AutoScrollMargin;
			}
			set
			{
				base.AutoScrollMargin = value;
			}
		}

		/// <summary>
		/// Gets or sets the minimum size of the automatic scroll.
		/// </summary>
		/// <value>DataRepeater doesn't allow this property to be changed by the end-user.</value>
		[Browsable(false), DefaultValue(true), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Size AutoScrollMinSize
		{
			get
			{
				return base.AutoScrollMinSize;
			}
			set
			{
				base.AutoScrollMinSize = value;
			}
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the border type of the control.
		/// </summary>
		/// <value>The border type of the control</value>
		[DefaultValue(BorderStyle.Solid), SRCategory("CatAppearance"), SRDescription("DataRepeaterBorderStyleDescr")]
		public virtual BorderStyle BorderStyle
		{
			get
			{
				return this._borderStyle;
			}
			set
			{
				if (this._borderStyle != value)
				{
					this._borderStyle = value;
					// Refresh comes before OnStyleChanged because Refresh marks every item for a
					// data reload; the new border also changes ClientArea insets.
					this.Refresh();
					this.OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Represents a value used to prevent infinite recursion when handling events.
		/// </summary>
		internal bool Displaying { get; private set; }

		/// <summary>
		/// Gets the array of the displayed items.
		/// </summary>
		[Browsable(false)]
		public DataRepeaterItem[] DisplayedItems
		{
			get
			{
				// Ordered by ItemIndex, not by the order in the pool, because recycling leaves
				// pool order unrelated to display order.
				return Items.Where(i => i.Visible).OrderBy(i => i.ItemIndex).ToArray();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the user can add items.
		/// </summary>
		[DefaultValue(true), SRCategory("CatBehavior"), SRDescription("DataRepeaterAllowUserToAddItemsDescr")]
		public bool AllowUserToAddItems
		{
			get
			{
				return repeaterState[DATAREPEATERSTATE_ALLOWUSERTOADDITEMS];
			}
			set
			{
				if (AllowUserToAddItems != value)
				{
					repeaterState[DATAREPEATERSTATE_ALLOWUSERTOADDITEMS] = value;
					OnAllowUserToAddItemsChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the user can delete items.
		/// </summary>
		[DefaultValue(true), SRCategory("CatBehavior"), SRDescription("DataRepeaterAllowUserToDeleteItemsDescr")]
		public bool AllowUserToDeleteItems
		{
			get
			{
				return repeaterState[DATAREPEATERSTATE_ALLOWUSERTODELETEITEMS];
			}
			set
			{
				if (AllowUserToDeleteItems != value)
				{
					repeaterState[DATAREPEATERSTATE_ALLOWUSERTODELETEITEMS] = value;
					OnAllowUserToDeleteItemsChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the number of items to prefetch above and below the visible items.
		/// </summary>
		/// <value>
		/// The default is 0 which will create only the visible items.
		/// </value>
		[DefaultValue(0), SRCategory("CatData"), SRDescription("DataRepeaterPrefetchItemsDescr")]
		public int PrefetchItems
		{
			get
			{
				return _prefetchItems;
			}
			set
			{
				if (_prefetchItems != value)
				{
					// Accepted range is 0 to 100 inclusive; out-of-range values throw before the
					// field changes, so the old value is kept.
					if (value < 0)
					{
						throw new ArgumentOutOfRangeException("PrefetchItems", SR.GetString("InvalidLowBoundArgumentEx", "PrefetchItems", value, 0));
					}
					if (value > 100)
					{
						throw new ArgumentOutOfRangeException("PrefetchItems", SR.GetString("InvalidHighBoundArgumentEx", "PrefetchItems", value, 100));
					}
					_prefetchItems = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the DataRepeater has a horizontal or vertical scroll bar.
		/// </summary>
		[ResponsiveProperty, DefaultValue(true), SRCategory("CatBehavior"), SRDescription("DataRepeaterScrollbarVisibleDescr")]
		public bool ScrollBarVisible
		{
			get
			{
				return repeaterState[DATAREPEATERSTATE_SCROLLBARVISIBLE];
			}
			set
			{
				if (ScrollBarVisible != value)
				{
					repeaterState[DATAREPEATERSTATE_SCROLLBARVISIBLE] = value;

					// Hidden is used here, while the LayoutStyle setter uses None for the same
					// case.
					base.ScrollBars = ScrollBarVisible ? (IsHorizontal ? ScrollBars.Horizontal : ScrollBars.Vertical) : ScrollBars.Hidden;
					Update();
					UpdateView();
				}
			}
		}

		/// <summary>
		/// Gets or sets a data source for the data repeater.
		/// </summary>
		[SRCategory("CatData"), SRDescription("DataRepeaterDataSourceDescr")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[System.ComponentModel.AttributeProvider(typeof(IListSource))]
		[Editor("Wisej.Design.DataSourceListEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"), DefaultValue(null)]
		public object DataSource
		{
			get
			{
				return this._dataSource;
			}
			set
			{
				if (this._dataSource != value)
				{
					this._dataSource = value;
					SetDataConnection();
					OnDataSourceChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a string representing a collection or list within a data source to bind to.
		/// </summary>
		[Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"), SRCategory("CatData"), DefaultValue(""), SRDescription("DataRepeaterDataMemberDescr")]
		public string DataMember
		{
			get
			{
				return this._dataMember;
			}
			set
			{
				// Null is stored as an empty string so the comparison below treats null and empty
				// as the same member.
				value = value ?? string.Empty;
				if (this._dataMember != value)
				{
					this._dataMember = value;
					this.SetDataConnection();
					OnDataMemberChanged(EventArgs.Empty);
				}
			}
		}
		/// <summary>
		/// Gets the currently displayed <see cref="DataRepeaterItem" />.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), SRCategory("CatData"), SRDescription("DataRepeaterCurrentItemDescr")]
		public DataRepeaterItem CurrentItem
		{
			get
			{
				// Searches only the rendered pool, so this is null when the current record has no
				// panel, for example when it is scrolled out of view.
				if (this.Items.Count > 0)
				{
					var currentIndex = CurrentItemIndex;
					foreach (var item in Items)
					{
						if (item.ItemIndex == currentIndex)
							return item;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the current item has been modified.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), SRCategory("CatData"), SRDescription("DataRepeaterIsCurrentItemModifiedDescr")]
		public bool IsCurrentItemModified
		{
			get
			{
				var currentItem = CurrentItem;
				if (currentItem != null)
				{
					return currentItem.Modified;
				}
				return false;
			}
		}

		/// <summary>
		/// Gets or sets the index of the <see cref="DataRepeaterItem" /> object that is the current item
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), SRCategory("CatData"), SRDescription("DataRepeaterCurrentItemIndexDescr")]
		public int CurrentItemIndex
		{
			get
			{
				return this._dataManager.Position;
			}
			set
			{
				// ignore requests to change the current item while
				// the item template is built, by design.
				if (ResettingItemTemplate)
					return;

				// ItemCount is 0 with no data, so any assignment throws then, including 0.
				if (value < 0 || value >= this.ItemCount)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				if (value != this._dataManager.Position)
				{
					try
					{
						// Commits the pending edit before moving, and the notify flag is raised so
						// the PositionChanged round trip announces the new current item.
						EndCurrentItemEdit();
						this.repeaterState[DATAREPEATERSTATE_NOTIFYCURRENTITEMCHANGED] = true;
						this._dataManager.Position = value;
					}
					catch (System.Exception ex)
					{
						// Errors from committing or moving go to DataError instead of propagating
						// to the caller.
						OnDataError(new DataRepeaterDataErrorEventArgs(null, null, null, ex));
					}
				}
			}
		}

		/// <summary>
		/// Gets the index of the item at the upper-left corner of the display area.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), SRCategory("CatAppearance"), SRDescription("DataRepeaterFirstDisplayedItemIndexDescr")]
		public int FirstDisplayedItemIndex { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the data repeater layout is horizontal.
		/// </summary>
		internal bool IsHorizontal
		{
			get
			{
				return LayoutStyle == DataRepeaterLayoutStyles.Horizontal;
			}
		}

		/// <summary>
		/// Returns a value indicating whether the control is being initialized.
		/// </summary>
		internal bool InInitialization
		{
			get
			{
				return repeaterState[DATAREPEATERSTATE_BEGININIT];
			}
		}

		/// <summary>
		/// Gets or sets the left or top item width or height.
		/// </summary>
		/// <value>The original size is determined by the width of the DataRepeater window and <see cref="LayoutStyle"/>. <see cref="ItemSize" /> must be equal or less than the minimum visible width of the component.</value>
		[ResponsiveProperty, SRCategory("CatLayout"), SRDescription("DataRepeaterItemSizeDescr")]
		public Size ItemSize
		{
			get
			{
				return this._itemSize;
			}
			set
			{
				// Marked initialized even when the value is unchanged, so SetBoundsCore stops
				// applying its design-time default size after any explicit assignment.
				this.repeaterState[DATAREPEATERSTATE_ITEMSIZEINITIALIZED] = true;

				if (_itemSize != value)
				{
					var minSize = this.ItemTemplate.MinimumSize;
					var maxSize = this.ItemTemplate.MaximumSize;

					// Only the scrolling dimension is clamped to the template's limits; the other
					// dimension is later stretched to the display area by ItemDisplaySize.
					if (IsHorizontal)
					{
						if (maxSize != Size.Empty)
						{
							// A zero maximum means no limit. Example: MaximumSize 0x150 with a
							// requested height of 200 gives 150 vertically, but horizontally the
							// width is unbounded.
							value.Width = Math.Min(maxSize.Width == 0 ? int.MaxValue : maxSize.Width, value.Width);
						}
						if (minSize != Size.Empty)
						{
							value.Width = Math.Max(minSize.Width, value.Width);
						}
					}
					else
					{
						if (maxSize != Size.Empty)
						{
							value.Height = Math.Min(maxSize.Height == 0 ? int.MaxValue : maxSize.Height, value.Height);
						}
						if (minSize != Size.Empty)
						{
							value.Height = Math.Max(minSize.Height, value.Height);
						}
					}
					this._itemSize = value;

					UpdateItemTemplate();
					UpdateView();
					Update();
				}
			}
		}

		/// <summary>
		/// Returns the actual item size considering the fact the width or height was expanded to take all the available space.  
		/// </summary>
		internal Size ItemDisplaySize
		{
			get
			{
				var size = this.ItemSize;
				if (IsHorizontal)
				{
					// The cross-axis dimension always fills the display rectangle, whatever
					// ItemSize holds.
					size.Height = this.DisplayRectangle.Height;
				}
				else
				{
					size.Width = this.DisplayRectangle.Width;
				}
				return size;
			}
		}

		/// <summary>
		/// Returns the maxim number of items that can fit in the repeater display area.
		/// </summary>
		private int ItemsPerPage
		{
			get
			{
				// Falls back to ItemCount when the item size along the scroll axis is zero, to
				// avoid dividing by zero.
				int itemsPerPage = this.ItemCount;
				var itemSize = this.ItemDisplaySize;

				if (IsHorizontal)
				{
					if (itemSize.Width > 0)
					{
						// Rounds up so a partly visible item is counted. Example: 450 px of space
						// with 200 px items gives ceil(2.25) = 3.
						itemsPerPage = (int)Math.Ceiling((double)this.DisplayRectangle.Width / itemSize.Width);
					}
				}
				else
				{
					if (itemSize.Height > 0)
					{
						itemsPerPage = (int)Math.Ceiling((double)this.DisplayRectangle.Height / itemSize.Height);
					}
				}

				return itemsPerPage;
			}
		}

		/// <summary>
		/// Gets or sets the selected item background color.
		/// </summary>
		[SRCategory("CatAppearance"), SRDescription("DataRepeaterItemSelectedBackColorDescr")]
		public Color ItemSelectedBackColor
		{
			get
			{
				if (!this._selectedBackColor.IsEmpty)
					return this._selectedBackColor;

				// An empty stored color means the theme decides, and ShouldSerialize then skips
				// the property.
				return this.GetThemeSelectedBackColor();
			}
			set
			{
				if (this._selectedBackColor != value)
				{
					this._selectedBackColor = value;
					this.Update();
				}
			}
		}

		private Color GetThemeSelectedBackColor()
		{
			return ClientThemeReader.GetColorProperty(((IWisejControl)this).Theme, this, "selectedBackgroundColor");
		}

		private bool ShouldSerializeItemSelectedBackColor()
		{
			return !_selectedBackColor.IsEmpty;
		}

		private void ResetItemSelectedBackColor()
		{
			this._selectedBackColor = Color.Empty;
			this.Update();
		}

		/// <summary>
		/// Gets or sets the content height of the top item header.
		/// </summary>
		/// <value>Allowed values are 0-500.</value>
		[ResponsiveProperty, Localizable(true), SRCategory("CatAppearance"), SRDescription("DataRepeaterItemHeaderSizeDescr")]
		public int ItemHeaderSize
		{
			get
			{
				if (this._itemHeaderSize != null)
					return this._itemHeaderSize.Value;

				return this.GetThemeItemHeaderSize();
			}
			set
			{
				// Compared against the effective value, which may come from the theme. When equal,
				// the value is still stored explicitly so it is serialized, but no relayout
				// happens.
				if (this.ItemHeaderSize != value)
				{
					if (value < 0)
					{
						throw new System.ArgumentOutOfRangeException("ItemHeaderSize", SR.GetString("InvalidLowBoundArgumentEx", "ItemHeaderSize", value, 0));
					}

					if (value > 500)
					{
						throw new System.ArgumentOutOfRangeException("ItemHeaderSize", SR.GetString("InvalidHighBoundArgumentEx", "ItemHeaderSize", value, 500));
					}

					this._itemHeaderSize = value;
					UpdateItemTemplate();
					UpdateView();
				}
				else
				{
					this._itemHeaderSize = value;
				}
			}
		}

		private int GetThemeItemHeaderSize()
		{
			// Falls back to 20 when the theme has no headerSize for the template.
			return ((int?)ClientThemeReader.GetProperty(((IWisejControl)this).Theme, this.ItemTemplate, "headerSize", "default")) ?? 20;
		}

		private bool ShouldSerializeItemHeaderSize()
		{
			return this._itemHeaderSize != null;
		}

		/// <summary>
		/// Restores the ItemHeaderSize property to its default value.
		/// </summary>
		public void ResetItemHeaderSize()
		{
			this._itemHeaderSize = null;
			UpdateItemTemplate();
			UpdateView();
		}

		/// <summary>
		/// Gets or sets a value indicating whether to show the item header containing the arrows.
		/// </summary>
		[ResponsiveProperty, SRCategory("CatAppearance"), SRDescription("DataRepeaterItemHeaderVisibleDescr")]
		public bool ItemHeaderVisible
		{
			get
			{
				if (this._itemHeaderVisible != null)
					return this._itemHeaderVisible.Value;

				return this.GetThemeItemHeaderVisible();
			}
			set
			{
				if (this.ItemHeaderVisible != value)
				{
					this._itemHeaderVisible = value;
					UpdateItemTemplate();
					UpdateView();
				}
				else
				{
					this._itemHeaderVisible = value;
				}
			}
		}

		private bool GetThemeItemHeaderVisible()
		{
			return ((IWisejControl)this).Theme.GetProperty<bool>("dataRepeaterItem", "headerVisible", "default");
		}

		private bool ShouldSerializeItemHeaderVisible()
		{
			return this._itemHeaderVisible != null;
		}

		/// <summary>
		/// Restores the ItemHeaderVisible property to its default value.
		/// </summary>
		public void ResetItemHeaderVisible()
		{
			this._itemHeaderVisible = null;
			UpdateItemTemplate();
			UpdateView();
		}

		/// <summary>
		/// Gets the item template. Use this property to customize the layout of the repeated controls and the look& feel.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), SRCategory("CatDesign"), SRDescription("DataRepeaterItemTemplateDescr")]
		public DataRepeaterItem ItemTemplate { get; private set; }

		/// <summary>
		/// Gets or sets the item border type of all repeated controls.
		/// </summary>
		/// <value>The border type of the repeated controls</value>
		[SRCategory("CatAppearance"), SRDescription("DataRepeaterItemBorderStyleDescr")]
		public BorderStyle ItemBorderStyle
		{
			get
			{
				if (this._itemBorderStyle != null)
					return this._itemBorderStyle.Value;

				return this.GetThemeItemBorderStyle();
			}
			set
			{
				if (this.ItemBorderStyle != value)
				{
					this._itemBorderStyle = value;
					UpdateItemTemplate();
					UpdateView();
				}
				else
				{
					this._itemBorderStyle = value;
				}
			}
		}

		private BorderStyle GetThemeItemBorderStyle()
		{
			BorderStyle borderStyle = BorderStyle.Solid;

			var borderStyleText = (string)ClientThemeReader.GetProperty(((IWisejControl)this).Theme, this.ItemTemplate, "itemBorderStyle", "default");
			if (!string.IsNullOrEmpty(borderStyleText))
			{
				// Capitalizes the first letter so theme names such as "solid" match the enum
				// member. TryParse leaves the value as None, not Solid, when the name is unknown.
				if (borderStyleText.Length > 1)
				{
					var first = char.ToUpper(borderStyleText[0]);
					borderStyleText = first + borderStyleText.Substring(1);
				}
				Enum.TryParse<BorderStyle>(borderStyleText, out borderStyle);
			}

			return borderStyle;
		}

		private bool ShouldSerializeItemBorderStyle()
		{
			return this._itemBorderStyle != null;
		}

		/// <summary>
		/// Restores the ItemBorderStyle property to its default value.
		/// </summary>
		public void ResetItemBorderStyle()
		{
			this._itemBorderStyle = null;
			UpdateItemTemplate();
			UpdateView();
		}

		/// <summary>
		/// Gets or sets a value indicating whether the items are arranged horizontally or vertically.
		/// </summary>
		[Localizable(true), ResponsiveProperty, DefaultValue(DataRepeaterLayoutStyles.Vertical), SRCategory("CatAppearance"), SRDescription("DataRepeaterLayoutStyleDescr")]
		public DataRepeaterLayoutStyles LayoutStyle
		{
			get
			{
				return this._layoutStyle;
			}
			set
			{
				if (LayoutStyle != value)
				{
					this._layoutStyle = value;

					// scrollbars are swapped on LayoutStyle.
					base.ScrollBars = this.ScrollBarVisible ? (this.IsHorizontal ? ScrollBars.Horizontal : ScrollBars.Vertical) : ScrollBars.None;

					UpdateItemTemplate();
					UpdateView();
					OnLayoutStyleChanged(EventArgs.Empty);
					Update();
				}
				else
				{
					this._layoutStyle = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the DataRepeaterItems are based on retrieved Data or the DataRepeater.ValueNeeded requests.
		/// </summary>
		[DefaultValue(false), SRCategory("CatBehavior"), SRDescription("DataRepeaterVirtualModeDescr")]
		public bool VirtualMode
		{
			get
			{
				return repeaterState[DATAREPEATERSTATE_VIRTUALMODE];
			}
			set
			{
				if (VirtualMode != value)
				{
					repeaterState[DATAREPEATERSTATE_VIRTUALMODE] = value;
					SetDataConnection();
					OnVirtualModeChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of repeated items available.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), SRCategory("CatData"), SRDescription("DataRepeaterItemCountDescr")]
		public int ItemCount
		{
			get
			{
				if (this._dataManager != null)
				{
					return this._dataManager.Count;
				}
				return 0;
			}
			set
			{
				if (this._dataManager != null)
				{
					// NullDataManager and DataDataManager throw here, so only virtual mode accepts
					// a count; VirtualDataManager ignores negative values.
					this._dataManager.Count = value;
				}
				Update();
			}
		}

		/// <summary>
		/// Returns a value indicating if the DataRepeater is resetting the item template, for internal purpose, by design.
		/// </summary>
		internal bool ResettingItemTemplate
		{
			get { return repeaterState[DATAREPEATERSTATE_RESETTINGITEMTEMPLATE]; }
			set { repeaterState[DATAREPEATERSTATE_RESETTINGITEMTEMPLATE] = value; }
		}

		/// <summary>
		/// Returns a value indicating if the DataRepeater is currently updating the items.
		/// </summary>
		internal bool UpdatingItems
		{
			get { return repeaterState[DATAREPEATERSTATE_UPDATINGITEMS]; }
			set { repeaterState[DATAREPEATERSTATE_UPDATINGITEMS] = value; }
		}

		/// <summary>
		/// Returns the client area.
		/// </summary>
		internal protected override Rectangle ClientArea
		{
			get
			{
				IWisejControl wisejControl = this;

				var r = base.ClientArea;

				// Subtracts the theme border insets for the current BorderStyle so items lay out
				// inside the drawn border.
				var insets = wisejControl.Theme.GetInsets(wisejControl.AppearanceKey, "border" + this.BorderStyle.ToString(), true);
				r.Y += insets.Top;
				r.X += insets.Left;
				r.Width -= insets.Horizontal;
				r.Height -= insets.Vertical;

				return r;
			}
		}

		/// <summary>
		/// Specifies whether the scroll bars are visible and whether their layout is horizontal or vertical.
		/// </summary>
		/// <value>
		/// The value is based on the <see cref="ScrollBarVisible"/> and <see cref="DataRepeater.LayoutStyle"/> properties. Setting this property has no effect.
		/// </value>
		[Browsable(false), DefaultValue(true), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new ScrollBars ScrollBars
		{
			get
			{
				if (!this.ScrollBarVisible)
					return Wisej.Web.ScrollBars.Hidden;

				if (!this.IsHorizontal)
					return Wisej.Web.ScrollBars.Vertical;

				return Wisej.Web.ScrollBars.Horizontal;
			}
			// Ignored on purpose; the value is derived from ScrollBarVisible and LayoutStyle.
			set
			{
				// no-op
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the layout is right-to-left.
		/// </summary>
		/// <value>If true, the layout of controls is right-to-left; otherwise, false. The default value is false.</value>
		[DefaultValue(false), SRCategory("CatAppearance"), Localizable(true), SRDescription("ControlRightToLeftLayoutDescr")]
		public override bool RightToLeftLayout
		{
			get
			{
				return base.RightToLeftLayout;
			}
			set
			{
				base.RightToLeftLayout = value;
				// Forwarded to the template so newly cloned items inherit it; existing items
				// follow through ItemTemplate_RightToLeftLayoutChanged.
				this.ItemTemplate.RightToLeftLayout = value;
			}
		}

		#endregion


		#region ScrollControlIntoView

		/// <summary>
		/// Not supported for DataRepeater.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new void ScrollControlIntoView(Control control)
		{
			// not supported.
		}

		#endregion

		#region SetBoundsCore

		/// <summary>
		/// Performs the work of setting the specified bounds of this control.
		/// </summary>
		/// <param name="x">The new left location of the control.</param>
		/// <param name="y">The new top location of the control.</param>
		/// <param name="width">The new width of the control.</param>
		/// <param name="height">The new height of the control.</param>
		/// <param name="specified">A bitwise combination of the BoundsSpecified values. </param>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// In the designer, a first sizing sets a default ItemSize of at most 200x100, or a
			// third of the control. Example: 300x240 gives 100x80. This is skipped during
			// initialization so serialized sizes win.
			if (DesignMode &&
				repeaterState[DATAREPEATERSTATE_BEGININIT] == false &&
				repeaterState[DATAREPEATERSTATE_ITEMSIZEINITIALIZED] == false &&
				width > 0 &&
				height > 0)
			{
				// resize to be visibly smaller than the containing rectangle :
				this.ItemSize = new Size(Math.Min(200, width / 3), Math.Min(100, height / 3));
			}
			base.SetBoundsCore(x, y, width, height, specified);

			// update the item size.
			UpdateItemTemplate();
			UpdateView();
		}

		#endregion

		#region ISupportInitialize Members

		/// <summary>
		/// Signals the object that initialization is starting.
		/// </summary>
		void ISupportInitialize.BeginInit()
		{
			repeaterState[DATAREPEATERSTATE_BEGININIT] = true;
		}

		/// <summary>
		/// Signals the object that initialization is complete.
		/// </summary>
		void ISupportInitialize.EndInit()
		{
			repeaterState[DATAREPEATERSTATE_BEGININIT] = false;
		}
		#endregion

		#region AddNew

		/// <summary>
		/// Adds a new item to the display collection.
		/// </summary>
		public void AddNew()
		{
			EndCurrentItemEdit();
			this.DataManager.AddNew();
		}

		#endregion

		#region RemoveAt

		/// <summary>
		/// Removes the specified index from the repeater, raising the required events.
		/// </summary>
		/// <param name="index">Index of the <see cref="DataRepeaterItem" /> to remove.</param>
		public void RemoveAt(int index)
		{
			// Deletion happens only when the pending edit commits; on failure EndCurrentItemEdit
			// has already cancelled the edit and raised DataError.
			if (EndCurrentItemEdit())
			{
				this.DataManager.RemoveAt(index);
			}
		}

		#endregion
		#region CancelEdit

		/// <summary>
		/// Aborts the editing of the current item.
		/// </summary>
		public void CancelEdit()
		{
			if (this.CurrentItem != null)
			{
				this.CurrentItem.Modified = false;
			}
			this.DataManager.CancelCurrentEdit();
		}

		#endregion

		#region ScrollItemIntoView

		/// <summary>
		/// Scrolls the index to the top and display its content.
		/// </summary>
		/// <param name="index">The index of the related <see cref="DataRepeaterItem" />.</param>
		public void ScrollItemIntoView(int index)
		{
			this.ScrollItemIntoView(index, false);
		}

		/// <summary>
		/// Scrolls the item with the specified index into view at the top or bottom of the display area.
		/// </summary>
		/// <param name="index">The index of the related <see cref="DataRepeaterItem" />.</param>
		/// <param name="alignWithTop">true if the item should be aligned with the top of the display area. if false, the item is aligned with the bottom of the display area.</param>
		public void ScrollItemIntoView(int index, bool alignWithTop)
		{
			// Scrolling is done by the client, because server-side item positions are only a
			// recycled window.
			this.Call("scrollIntoView", index, alignWithTop);
		}

		#endregion


		#region Private Methods

		internal IDataManager DataManager
		{
			get
			{
				return this._dataManager;
			}
		}

		private void SetDataConnection()
		{
			// While set, list and position events from the manager being closed or created are
			// ignored, and CurrentItemIndex assignments are dropped.
			this.ResettingItemTemplate = true;
			try
			{
				if (this.BindingContext == null)
				{
					// The early return still runs the finally block, which clears the flag and
					// calls Update.
					return;
				}
				// Handlers are detached before Close so the old manager cannot raise into the
				// repeater after it is replaced.
				this._dataManager.ListChanged -= DataManager_ListChanged;
				this._dataManager.PositionChanged -= DataManager_PositionChanged;
				this._dataManager.Close();
				// A data source takes precedence over VirtualMode; virtual mode is used only with
				// no data source.
				if (this._dataSource != null)
				{
					this._dataManager = new DataDataManager(this);
				}
				else if (!this.VirtualMode)
				{
					this._dataManager = new NullDataManager();
				}
				else
				{
					this._dataManager = new VirtualDataManager(this);
				}
				this._dataManager.ListChanged += DataManager_ListChanged;
				this._dataManager.PositionChanged += DataManager_PositionChanged;
			}
			finally
			{
				this.ResettingItemTemplate = false;
				Update();
			}
		}

		private bool EndCurrentItemEdit()
		{
			// The item's Modified flag is cleared before the commit is tried, so it stays cleared
			// even when the commit fails.
			if (this.CurrentItem != null)
			{
				this.CurrentItem.Modified = false;
			}
			try
			{
				this._dataManager.EndCurrentEdit();
				return true;
			}
			catch (System.Exception exception)
			{
				// On a failed commit, the edit is rolled back before the error is reported. On a
				// NullDataManager CancelEdit throws too, and that exception is not caught here.
				CancelEdit();
				OnDataError(new DataRepeaterDataErrorEventArgs(CurrentItem, null, null, exception));
			}
			return false;
		}

		internal void ClientReloadData()
		{
			if (!repeaterState[DATAREPEATERSTATE_RELOADDATA])
			{
				repeaterState[DATAREPEATERSTATE_RELOADDATA] = true;
				Update();
			}
		}


		internal void ResetItems(bool initial)
		{
			//force reload if we have data.
			if (Items.Count > 0)
			{
				this.ClientReloadData();
			}

			try
			{
				// Focus is cleared before disposal so the container does not keep a disposed
				// control as ActiveControl.
				this.ActiveControl = null;
				Items.ForEach(o => o.Dispose());
			}
			finally
			{
				// Cleared in finally so a dispose failure cannot leave disposed panels in the
				// pool.
				Items.Clear();
			}

			if (initial)
			{
				DataManager_ListChanged(DataManager, new System.ComponentModel.ListChangedEventArgs(System.ComponentModel.ListChangedType.Reset, 0));
			}
		}

		private void DataManager_ListChanged(object sender, ListChangedEventArgs e)
		{
			// ignore when we're creating the items template.
			if (ResettingItemTemplate)
				return;

			Application.RunInContext(this, () =>
			{
				switch (e.ListChangedType)
				{
					case ListChangedType.Reset:

						// Builds only as many panels as fit on a page. Later "update" events grow
						// the pool on demand.
						EnsureRepeaterItems(Math.Min(this.ItemCount, this.ItemsPerPage));
						this.repeaterState[DATAREPEATERSTATE_NOTIFYCURRENTITEMCHANGED] = true;
						this.Refresh();

						break;
					case ListChangedType.PropertyDescriptorAdded:
					case ListChangedType.PropertyDescriptorDeleted:

						// Added or removed fields change the bindings cloned into each panel, so
						// the whole pool is discarded and rebuilt.
						ResetItems(false);

						break;
						case ListChangedType.ItemAdded:

						Items.ForEach(o =>
						{
							// Panels at or after the insertion point now show stale rows; -1
							// forces a data push on the next update. Earlier panels keep their
							// index.
							if (o.ItemIndex >= e.NewIndex)
								o.ItemIndex = -1;
						});
						this.OnItemsAdded(new DataRepeaterAddRemoveItemsEventArgs(e.NewIndex, 1));
						this.repeaterState[DATAREPEATERSTATE_NOTIFYCURRENTITEMCHANGED] = true;

						// Only the item count is sent; the client then requests the visible range
						// through an "update" event.
						Update("itemCount");

						break;
					case ListChangedType.ItemDeleted:

						Items.ForEach(o =>
						{
							if (o.ItemIndex >= e.NewIndex)
								o.ItemIndex = -1;
						});

						OnItemsRemoved(new DataRepeaterAddRemoveItemsEventArgs(e.NewIndex, 1));
						this.repeaterState[DATAREPEATERSTATE_NOTIFYCURRENTITEMCHANGED] = true;

						Update("itemCount");

						break;
					case ListChangedType.ItemMoved:

						ResetItems(false);

						break;
					case ListChangedType.ItemChanged:

						// Refreshes only if the changed row currently has a panel; off-screen rows
						// are read when they scroll into view.
						var item = this.Items.Find(o => o.ItemIndex == e.NewIndex);
						if (item != null)
						{
							PushDataIntoRepeaterItem(item);
							OnItemUpdate(new DataRepeaterItemEventArgs(item));
						}

						break;
				}
			});
		}

		private void DataManager_PositionChanged(object sender, EventArgs e)
		{
			// ignore when we're creating the items template.
			if (ResettingItemTemplate)
				return;

			Application.RunInContext(this, () =>
			{
				this.NotifyCurrentItemChanged();
				Update();
			});
		}

		private void NotifyCurrentItemChanged()
		{
			var currentItem = this.CurrentItem;
			// Fires only when the new current record has a panel. Otherwise the flag stays set and
			// UpdateItem fires the events once that record is rendered.
			if (currentItem != null && repeaterState[DATAREPEATERSTATE_NOTIFYCURRENTITEMCHANGED])
			{
				repeaterState[DATAREPEATERSTATE_NOTIFYCURRENTITEMCHANGED] = false;

				this.OnCurrentItemIndexChanged(EventArgs.Empty);
				this.OnItemSelected(new DataRepeaterItemEventArgs(currentItem));
			}
		}

		internal void RaiseDataError(DataRepeaterDataErrorEventArgs args)
		{
			this.OnDataError(args);
		}

		internal void RaiseItemValuePushed(DataRepeaterItemValueEventArgs e)
		{
			this.OnItemValuePushed(e);
		}

		private void RaiseItemValueNeeded(DataRepeaterItemValueEventArgs e)
		{
			this.OnItemValueNeeded(e);
		}

		internal void RaiseDeletingItems(DataRepeaterAddRemoveItemsCancelEventArgs e)
		{
			this.OnUserDeletingItems(e);
		}

		internal void RaiseNewItemNeeded(EventArgs e)
		{
			this.OnNewItemNeeded(e);
		}

		private void UserAddItem()
		{
			try
			{
				this.AddNew();
				// Assumes the new record is appended, so its index is ItemCount - 1.
				this.OnUserAddedItems(new DataRepeaterAddRemoveItemsEventArgs(this.ItemCount - 1, 1));
			}
			catch (System.Exception exception)
			{
				this.OnDataError(new DataRepeaterDataErrorEventArgs(null, null, null, exception));
			}
		}

		private void UserDeleteItem()
		{
			int currentItemIndex = this.CurrentItemIndex;
			DataRepeaterAddRemoveItemsCancelEventArgs e = new DataRepeaterAddRemoveItemsCancelEventArgs(currentItemIndex, 1);
			// The cancelable event is raised here, and the data managers raise the same event
			// again in their RemoveAt, so subscribers see it twice per user delete.
			this.OnUserDeletingItems(e);
			if (!e.Cancel)
			{
				try
				{
					this.RemoveAt(currentItemIndex);
					this.OnUserDeletedItems(new DataRepeaterAddRemoveItemsEventArgs(currentItemIndex, 1));
				}
				catch (Exception exception)
				{
					this.OnDataError(new DataRepeaterDataErrorEventArgs(null, null, null, exception));
				}
			}
		}

		private void BuildDataBindings(Control source, Control target, DataRepeaterItem repeaterItem)
		{
			if (source == null || target == null || repeaterItem == null)
			{
				return;
			}

			// In bound mode each template binding becomes a DataRepeaterBinding that reads rows
			// from the currency manager.
			if (!this.VirtualMode)
			{
				if (source.HasDataBindings)
				{
					foreach (Binding binding in source.DataBindings)
					{
						repeaterItem.DataRepeaterBindings.Add(new DataRepeaterBinding(this, target, binding, repeaterItem));
					}
				}
			}
			else
			{
				// In virtual mode an unbound control is still bound through its
				// DefaultBindingProperty, and values come from ItemValueNeeded.
				if (!source.HasDataBindings)
				{
					var defaultBinding = (DefaultBindingPropertyAttribute)TypeDescriptor.GetAttributes(source)[typeof(DefaultBindingPropertyAttribute)];
					if (defaultBinding != null && !string.IsNullOrEmpty(defaultBinding.Name))
					{
						// this will bind the values using a new binding each time the data will be pulled.
						repeaterItem.DataRepeaterBindings.Add(new VirtualDataRepeaterBinding(this, target, defaultBinding.Name, repeaterItem));
					}
				}
				else
				{
					foreach (Binding binding in source.DataBindings)
					{
						repeaterItem.DataRepeaterBindings.Add(new VirtualDataRepeaterBinding(this, target, binding, repeaterItem));
					}
				}
			}
		}

		private void EnsureRepeaterItems(int count)
		{
			if (this.Items.Count < count)
			{
				// Extender providers are looked up once per batch, because the lookup walks the
				// parent chain with reflection.
				var extenderProviders = this.EnumExtenders();
				while (this.Items.Count < count)
				{
					this.CreateRepeaterItem(extenderProviders);
				}
			}
		}

		private DataRepeaterItem CreateRepeaterItem(IExtenderProvider[] extenderProviders)
		{

			DataRepeaterItem item;
			var template = this.ItemTemplate;
			var e = new DataRepeaterItemCloneEventArgs(template);
			this.OnItemCloning(e);
			// A handler of ItemCloning may supply its own item by setting Handled and Target, in
			// which case no template copy is made.
			if (!e.Handled)
			{
				// create a new item based on the template.
				item = (DataRepeaterItem)Activator.CreateInstance(template.GetType());
				// TemplateParent is set only while properties are copied.
				item.TemplateParent = this;
				this.CopyIComponent(template, item, item);
				this.CopyExtenders(extenderProviders, item);
				item.TemplateParent = null;
			}
			else
			{
				item = e.Target;
			}

			// hide it and add it to the control collection.
			item.Visible = false;
			item.RightToLeftLayout = this.RightToLeftLayout;

			// Added to Controls before ItemCloned so handlers see an item that is already
			// parented.
			this.Controls.Add(item);

			((IHasResponsiveProfiles)item).ChangeProfile(ClientProfile.Default, Application.ActiveProfile);

			this.OnItemCloned(new DataRepeaterItemEventArgs(item));
			this.Items.Add(item);

			return item;
		}

		private void CopyExtenders(IExtenderProvider[] extenderProviders, DataRepeaterItem item)
		{
			if (extenderProviders == null || extenderProviders.Length == 0)
				return;

			if (this.ItemTemplate.HasChildren)
			{
				// Flattens the whole template tree so extender values set on nested controls are
				// copied too.
				var sourceControls = this.ItemTemplate.Controls.Flatten<Control>(c =>
				{
					if (c.HasChildren)
						return c.Controls;

					return null;
				});

				foreach (var ex in extenderProviders)
				{
					this.CopyExtenderProperties(ex, sourceControls, ex, item.Controls);
				}
			}
		}

		private void CopyIComponent(IComponent source, IComponent target, DataRepeaterItem repeaterItem)
		{
			// suspend target during bulk property copy
			var targetControl = target as Control;
			if (targetControl != null)
			{
				// Layout is suspended during the bulk copy so each property set does not trigger
				// its own layout pass.
				targetControl.SuspendLayout();
			}
			try
			{
				// Events are copied before properties, so handlers already attached also see
				// changes made while properties are copied. Bindings are built last, once the
				// target has its final properties.
				this.CopyEvents(source, target);
				this.CopyProperties(source, target, repeaterItem);
				this.CopyExtender(source as Control, target as Control);
				this.CopyResponsiveProperties(source as IHasResponsiveProfiles, target as IHasResponsiveProfiles);

				this.BuildDataBindings(source as Control, target as Control, repeaterItem);
			}
			finally
			{
				if (targetControl != null)
				{
					targetControl.ResumeLayout();
				}
			}
		}

		/// <summary>
		/// Enums all the IExtenderProviders in the container 
		/// </summary>
		/// <returns></returns>
		private IExtenderProvider[] EnumExtenders()
		{
			List<IExtenderProvider> extenders = null;
			for (Control control = this.Parent; control != null; control = control.Parent)
			{
				// Finds designer-generated component containers through the private "components"
				// field of each ancestor. Ancestors without that field are skipped.
				var f = control.GetType().GetField("components", BindingFlags.Instance | BindingFlags.NonPublic);
				if (f != null)
				{
					var container = f.GetValue(control) as IContainer;
					if (container != null && container.Components.Count > 0)
					{
						foreach (var component in container.Components)
						{
							if (component is IExtenderProvider)
							{
								if (extenders == null)
									extenders = new List<IExtenderProvider>();

								extenders.Add((IExtenderProvider)component);
							}
						}
					}
				}
			}

			// Returns null, not an empty array, when no provider is found; callers check for both.
			return extenders?.ToArray();
		}

		private void CopyIList(object source, object target, PropertyDescriptor property, DataRepeaterItem repeaterItem)
		{
			IList sourceList = property.GetValue(source) as IList;
			IList targetList = property.GetValue(target) as IList;

			if (sourceList != null && targetList != null)
			{
				// A list that already has entries is left alone, for example one filled by the
				// constructor of the new instance, so entries are not duplicated.
				if (targetList.Count != 0)
				{
					return;
				}
				foreach (object value in sourceList)
				{
					if (value is IComponent)
					{
						var valueComponent = (IComponent)value;
						var valueComponentCopy = Activator.CreateInstance(valueComponent.GetType()) as IComponent;
						if (valueComponentCopy != null)
						{
							this.CopyIComponent(valueComponent, valueComponentCopy, repeaterItem);
							targetList.Add(valueComponentCopy);
						}
					}
					else if (value is ICloneable && !(value is string) && !(value is System.Drawing.Font))
					{
						var valueCloneable = (ICloneable)value;
						targetList.Add(valueCloneable.Clone());
					}
					else if (value != null)
					{
						try
						{
							var type = value.GetType();
							if (type.IsPrimitive || type.IsValueType || value is string || value is System.Drawing.Font)
							{
								targetList.Add(value);
							}
							else
							{
								var valueCopy = Activator.CreateInstance(value.GetType());
								this.CopyProperties(value, valueCopy, repeaterItem);
								targetList.Add(valueCopy);
							}
						}
						catch
						{
							// do nothing.
						}
					}
					else
					{
						targetList.Add(null);
					}
				}

			}
		}

		private void CopyProperties(object source, object target, DataRepeaterItem repeaterItem)
		{
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(source);
			foreach (PropertyDescriptor property in properties)
			{
				// Only values the designer would serialize are copied, which leaves defaults to
				// the new instance's own constructor.
				if (!property.ShouldSerializeValue(source))
				{
					continue;
				}
				if (property.SerializationVisibility == DesignerSerializationVisibility.Visible)
				{
					this.CopyPropertyValue(source, target, property);
				}
				else if (property.SerializationVisibility == DesignerSerializationVisibility.Content)
				{
					if (typeof(IList).IsAssignableFrom(property.PropertyType))
					{
						this.CopyIList(source, target, property, repeaterItem);
					}
					else if (typeof(IComponent).IsAssignableFrom(property.PropertyType))
					{
						var value1 = property.GetValue(source) as IComponent;
						var value2 = property.GetValue(target) as IComponent;
						if (value1 != null && value2 != null)
						{
							this.CopyIComponent(value1, value2, repeaterItem);
						}
					}
					else
					{
						var value1 = property.GetValue(source);
						var value2 = property.GetValue(target);
						if (value1 != null && value2 != null)
						{
							this.CopyProperties(value1, value2, repeaterItem);
						}
					}
				}
			}
		}

		private void CopyPropertyValue(object source, object target, PropertyDescriptor property)
		{
			if (property.IsReadOnly)
			{
				return;
			}
			Control controlSource = source as Control;
			Control controlTarget = target as Control;
			// Visible is copied only when it is false. Reading Visible would report false for the
			// hidden template, so VisibleInternal is used instead, and the item's own visibility
			// is managed by UpdateItem.
			if (controlSource != null && controlTarget != null && property.Name == "Visible")
			{
				if (!controlSource.VisibleInternal)
				{
					controlTarget.Visible = false;
				}
			}
			else if (property.ShouldSerializeValue(source))
			{
				var value = property.GetValue(source);
				if (value != null)
				{
					if (value is ICloneable && !(value is string) && !(value is System.Drawing.Font))
					{
						value = ((ICloneable)value).Clone();
					}
					else if (value is BindingSource)
					{
						// A BindingSource is replaced by its list, so a clone never shares the
						// template's currency position.
						value = ((BindingSource)value).List;
					}

					if (this.IsDataSource(property, value))
					{
						// Wraps list-typed data sources in a new BindingSource so every clone gets
						// its own currency.
						value = new BindingSource(value, null);
					}
				}

				property.SetValue(target, value);
			}
		}

		private bool IsDataSource(PropertyDescriptor property, object value)
		{
			var attribute = (AttributeProviderAttribute)property.Attributes[typeof(AttributeProviderAttribute)];

			if (value is IListSource || value is System.Collections.IList)
			{
				// Data source properties are recognised by an IListSource AttributeProvider or by
				// the name "DataSource", and only when the value is a list.
				if (attribute != null && attribute.TypeName.StartsWith("System.ComponentModel.IListSource"))
					return true;

				if (property.Name == "DataSource")
					return true;
			}
			return false;
		}

		private void CopyEvents(IComponent source, IComponent target)
		{
			// Covers both field-backed events and events stored in the component's Events list.
			this.CopyEventFields(source, target);
			this.CopyEventHandlerList(source, target);
		}

		/// <summary>
		/// Copy the event handlers directly connected to the events.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="target"></param>
		private void CopyEventFields(IComponent source, IComponent target)
		{
			var events = source.GetType().GetEvents(BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
			if (events != null && events.Length > 0)
			{
				FieldInfo eventField = null;
				Delegate fieldValue = null;
				Delegate[] handlers = null;

				// enum all events.
				foreach (var evnt in events)
				{
					// Only events whose backing field has the same name as the event are found;
					// custom add/remove events are covered by CopyEventHandlerList.
					eventField = evnt.DeclaringType.GetField(evnt.Name, BindingFlags.Instance | BindingFlags.NonPublic);
					if (eventField != null)
					{
						// get the value of the event if set.
						fieldValue = (Delegate)eventField.GetValue(source);
						if (fieldValue != null)
						{
							handlers = fieldValue.GetInvocationList();
							if (handlers != null && handlers.Length > 0)
							{
								foreach (Delegate handler in handlers)
								{
									if (this.ShouldCloneHandler(source, handler))
									{
										evnt.AddEventHandler(target, handler);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Copy the event handlers connected using Events.AddHandler
		/// </summary>
		/// <param name="source"></param>
		/// <param name="target"></param>
		private void CopyEventHandlerList(IComponent source, IComponent target)
		{
			var eventHandlerList = source.GetType().GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance);
			if (eventHandlerList != null)
			{
				var sourceList = eventHandlerList.GetValue(source) as EventHandlerList;
				var targetList = eventHandlerList.GetValue(target) as EventHandlerList;

				if (sourceList != null && targetList != null)
				{
					object entryKey = null;
					Delegate entryHandler = null;
					Delegate[] handlers = null;

					// Walks the internal linked list of EventHandlerList through PlatformLayer,
					// because it has no public enumerator.
					for (object entry = this.GetEventsHead(sourceList); entry != null; entry = this.GetEventEntryNext(entry))
					{
						entryKey = this.GetEventEntryKey(entry);
						entryHandler = this.GetEventEntryHandler(entry);

						// copy event handlers for the item template.
						if (entryKey != null && entryHandler != null)
						{
							handlers = entryHandler.GetInvocationList();
							if (handlers != null && handlers.Length > 0)
							{
								foreach (Delegate handler in handlers)
								{
									if (this.ShouldCloneHandler(source, handler))
									{
										targetList.AddHandler(entryKey, handler);
									}
								}
							}
						}
					}
				}
			}
		}

		private bool ShouldCloneHandler(IComponent source, Delegate handler)
		{
			var target = handler.Target as Control;
			// Handlers on non-control targets, such as a form's code-behind object, are always
			// cloned.
			if (target == null)
				return true;

			// A handler whose target is the source control itself is not cloned, since it would
			// point back at the template.
			var isTarget = target == source;
			if (isTarget == false)
			{
				// Handlers on controls inside a repeater or item are skipped, because they belong
				// to the template tree. Only the parent chain is walked; the top control is not
				// checked.
				for (var parent = target; parent.Parent != null; parent = parent.Parent)
				{
					if (parent is DataRepeater)
						return false;
					if (parent is DataRepeaterItem)
						return false;
				}
				return true;
			}
			return false;

		}

		private object GetEventsHead(EventHandlerList list)
		{
			if (list == null)
			{
				return null;
			}

			return PlatformLayer.GetEventsHead(list);
		}

		private object GetEventEntryKey(object entry)
		{
			if (entry == null)
			{
				return null;
			}

			return PlatformLayer.GetEventListEntryKey(entry);
		}

		private Delegate GetEventEntryHandler(object entry)
		{
			if (entry == null)
			{
				return null;
			}

			return PlatformLayer.GetEventListEntryHandler(entry);
		}

		private object GetEventEntryNext(object entry)
		{
			if (entry == null)
			{
				return null;
			}

			return PlatformLayer.GetEventListEntryNext(entry);
		}

		private void CopyExtender(Control source, Control target)
		{
			if (source == null || target == null)
				return;

			var sourceExtender = source as IExtenderProvider;
			var targetExtender = target as IExtenderProvider;

			if (sourceExtender != null && targetExtender != null && source.HasChildren && target.HasChildren)
			{
				this.CopyExtenderProperties(sourceExtender, source.Controls, targetExtender, target.Controls);
			}
		}

		private void CopyExtenderProperties(IExtenderProvider sourceExtender, IEnumerable<Control> sourceControls, IExtenderProvider targetExtender, Control.ControlCollection targetControls)
		{
			var type = sourceExtender.GetType();
			var providePropertyNames = this.EnumExtenderProperties(sourceExtender);

			foreach (var providePropertyName in providePropertyNames)
			{
				var getMethod = type.GetMethod("Get" + providePropertyName);
				var setMethod = type.GetMethod("Set" + providePropertyName);
				var shouldSerializeMethod = type.GetMethod("ShouldSerialize" + providePropertyName, BindingFlags.Instance | BindingFlags.NonPublic);
				var defaultValue = getMethod?.GetCustomAttribute(typeof(DefaultValueAttribute)) as DefaultValueAttribute;

				if (getMethod != null && setMethod != null)
				{
					foreach (var sourceControl in sourceControls)
					{
						try
						{
							// Matches by Name across the whole item tree and uses the first hit. A
							// missing name throws IndexOutOfRange, which the empty catch swallows.
							var targetControl = targetControls.Find(sourceControl.Name, true)[0];

							if (targetControl != null && targetExtender.CanExtend(targetControl))
							{
								// A ShouldSerialize method that returns false skips the control,
								// so design-time defaults are not written.
								if (shouldSerializeMethod != null && true.Equals(shouldSerializeMethod.Invoke(sourceExtender, new object[] { sourceControl })) == false)
								{
									continue;
								}

								var value = getMethod.Invoke(sourceExtender, new object[] { sourceControl });

								// need to serialize?
								if (defaultValue == null || object.Equals(value, defaultValue.Value) == false)
								{
									setMethod.Invoke(targetExtender, new object[] { targetControl, value });
								}
							}
						}
						catch
						{
							// do nothing.
						}
					}
				}
			}
		}

		private string[] EnumExtenderProperties(IExtenderProvider source)
		{
			var list = new List<string>();
			var attributes = TypeDescriptor.GetAttributes(source);

			foreach (var attribute in attributes)
			{
				if (attribute is ProvidePropertyAttribute)
				{
					list.Add(((ProvidePropertyAttribute)attribute).PropertyName);
				}
			}

			return list.ToArray();
		}

		private void CopyResponsiveProperties(IHasResponsiveProfiles source, IHasResponsiveProfiles target)
		{
			if (source == null || target == null)
				return;

			if (source.HasResponsiveProfiles == false)
				return;

			foreach (var p in source.ResponsiveProfiles)
			{
				// Profiles are cloned so each item can change its own profile values
				// independently.
				target.ResponsiveProfiles.Add(p.Clone());
			}
		}

		private void PushDataIntoRepeaterItem(DataRepeaterItem repeaterItem)
		{
			// Displaying stops Control_ValueChanged from writing values back into the source while
			// they are being loaded.
			this.Displaying = true;
			try
			{
				foreach (var current in repeaterItem.DataRepeaterBindings)
				{
					current.ReadValue();
				}
			}
			finally
			{
				this.Displaying = false;
			}
		}

		/// <summary>
		/// Override <see cref="OnCreateControl"/> to lookup the data-binding on the item template and configure ourselves.
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();

			if (this.DesignMode)
			{
				// add the item template while in design mode, but never in runtime.
				Controls.Add(ItemTemplate);

				// force an update of the ItemTemplate size to allow the designer to update relative to the new size.
				UpdateItemTemplate();
				return;
			}

			// With no explicit source, the first binding found in the template supplies DataSource
			// and DataMember.
			if (DataSource == null && !VirtualMode)
			{
				// lookup the default datasource.
				LookupDefaultDataSource(ItemTemplate);
			}

			// attach these when the handle is created instead of the constructor to prevent handlers being
			// called inside the scope of the constructor. Easier to deal with in classes that derive from Control.
			this.ItemTemplate.BackColorChanged += ItemTemplate_BackColorChanged;
			this.ItemTemplate.RightToLeftLayoutChanged += ItemTemplate_RightToLeftLayoutChanged;
		}
		#endregion

		#region Support Methods

		/// <summary>
		/// Locate the first DataSource and DataMember in the hierarchy.
		/// </summary>
		private void LookupDefaultDataSource(Control container)
		{
			if (DataSource != null) return;

			if (!container.HasChildren) return;

			foreach (Control control in container.Controls)
			{
				if (control.HasDataBindings)
				{
					// use the first data binding...
					foreach (Binding binding in control.DataBindings)
					{
						// Setting DataSource rebuilds the connection at once, and then DataMember
						// rebuilds it again.
						DataSource = binding.DataSource;

						// grab the DataMember
						BindingMemberInfo bindingMemberInfo = binding.BindingMemberInfo;
						// Uses BindingPath, the part before the last dot of the binding member.
						// Example: "Orders.Total" gives "Orders".
						DataMember = bindingMemberInfo.BindingPath;
						return;
					}
				}

				LookupDefaultDataSource(control);
			}
		}

		private void ItemTemplate_BackColorChanged(object sender, EventArgs e)
		{
			if (sender == this.ItemTemplate && Items.Count > 0)
			{
				var backColor = this.ItemTemplate.BackColor;
				foreach (DataRepeaterItem item in this.Items)
				{
					item.BackColor = backColor;
				}
			}
		}

		private void ItemTemplate_RightToLeftLayoutChanged(object sender, EventArgs e)
		{
			if (sender == this.ItemTemplate && Items.Count > 0)
			{
				var ltr = this.ItemTemplate.RightToLeftLayout;
				foreach (DataRepeaterItem item in this.Items)
				{
					item.RightToLeftLayout = ltr;
				}
			}
		}

		private void UpdateItem(DataRepeaterItem item, int index, int position)
		{
			// Skips panels that already show this record, so scrolling does not push data or
			// resize them again.
			if (!item.Visible || item.ItemIndex != index)
			{
				item.SuspendLayout();
				try
				{

					item.Visible = true;
					// ItemIndex must be set before the data push, because the bindings read the
					// row from it.
					item.ItemIndex = index;

					item.Size = this.ItemDisplaySize;

					// only update the position if it has changed
					// to avoid DOM synchronization.
					if (IsHorizontal)
					{
						item.Location = new Point(position, 0);
					}
					else
					{
						item.Location = new Point(0, position);
					}

					PushDataIntoRepeaterItem(item);

					// give the end-user a chance to do its own update.
					OnItemUpdate(new DataRepeaterItemEventArgs(item));

					if (index == CurrentItemIndex)
					{
						// the current item was changed. 
						// move the focus to the new current item, if the container has the focus.
						if (this.ContainsFocus && !this.Focused)
						{
							item.SelectNextControl(null, true, true, true, false);
						}

						this.NotifyCurrentItemChanged();
					}
				}
				finally
				{
					item.ResumeLayout();
				}
			}
		}

		private void UpdateItemTemplate()
		{
			var template = this.ItemTemplate;
			if (template != null)
			{
				// UpdatingItems marks these size changes as internal to the repeater.
				this.UpdatingItems = true;
				var size = this.ItemDisplaySize;
				try
				{
					template.Size = size;
					template.Refresh();
				}
				finally
				{
					this.UpdatingItems = false;
				}
			}
		}

		private void UpdateView()
		{
			if (DesignMode)
				return;

			if (this.Items.Count > 0)
			{
				this.UpdatingItems = true;
				try
				{
					var itemSize = this.ItemDisplaySize;
					var isHorizontal = this.IsHorizontal;
					foreach (var item in this.Items)
					{
						if (isHorizontal)
						{
							// Only the cross-axis size is updated here. Size along the scroll axis
							// is set per item in UpdateItem.
							item.Height = itemSize.Height;
						}
						else
						{
							item.Width = itemSize.Width;
						}
						item.Update();
					}
				}
				finally
				{
					this.UpdatingItems = false;
				}
			}
		}

		#endregion


		#region IWisejControl Interface

		/// <summary>
		/// Gets the appearance key for this control.
		/// </summary>
		string IWisejControl.AppearanceKey
		{
			get
			{
				return base.AppearanceKey ?? "dataRepeater";
			}
		}

		/// <summary>
		/// Refreshes the control reloading all its data and re-rendering all the items.
		/// </summary>
		public new void Refresh()
		{
			this.Refresh(false);
		}

		/// <summary>
		/// Refreshes the control reloading all its data and re-rendering all the items.
		/// </summary>
		/// <param name="refreshChildren">if true, it also refreshes all the repeater items; otherwise, it doesn't.</param>
		public new void Refresh(bool refreshChildren)
		{
			// clear all items visibility so we'll be forced to reload the data
			// when redrawing.
			if (!((IWisejComponent)this).DesignMode)
			{
				foreach (var item in this.Items)
				{
					// -1 makes the next "update" event push data again into every recycled panel.
					item.ItemIndex = -1;
				}
				ClientReloadData();
			}

			base.Refresh(refreshChildren);
		}

		/// <summary>
		/// If the active control doesn't explicitly handle the FocusActiveControl event,
		/// it simply gives focus to the control. Derived classes must override this method
		/// to add custom behaviors.
		/// </summary>
		protected internal override void FocusActiveControl()
		{
			// ignore when we're creating the items template.
			if (ResettingItemTemplate)
				return;

			// we must set focus to another control if the active control cannot get focus,
			// otherwise mnemonics will not work.
			if (this.ActiveControl == null || this.ActiveControl.CanFocus == false)
			{
				// When nothing focusable is active, focus moves to the next control so mnemonics
				// keep working.
				SelectNextControl(null, true, true, true, false);
			}
			else
			{
				// focus the active control, if it can.
				if (!this.Focused)
				{
					base.FocusActiveControl();
				}
			}
		}

		#endregion


		#region Web Methods

		protected override void OnWebUpdate(object state)
		{
			base.OnWebUpdate(state);

			dynamic data = state;
			// The client reports the first visible index with each update; a missing or negative
			// value keeps the previous one.
			this.UpdateFirstDisplayedItemIndex(data.firstVisibleIndex ?? -1);
		}

		private void UpdateFirstDisplayedItemIndex(int index)
		{
			if (index > -1)
			{
				this.FirstDisplayedItemIndex = index;
			}
		}

		private void ProcessUpdateWebEvent(WisejEventArgs e)
		{
			dynamic data = e.Parameters.Data;
			var indexes = data.indexes as int[];
			var positions = data.positions as int[];

			// Malformed requests, with no indexes or with mismatched index and position arrays,
			// are ignored as a whole.
			if (indexes == null || indexes.Length == 0)
				return;

			if (positions == null || positions.Length == 0 || positions.Length != indexes.Length)
				return;

			// Grows the pool to the number of requested slots. The pool never shrinks here; only
			// ResetItems clears it.
			EnsureRepeaterItems(indexes.Length);

			var updateItems = new DataRepeaterItem[indexes.Length];

			int itemIndex;
			int itemPosition;
			DataRepeaterItem item = null;
			var currentIndex = CurrentItemIndex;

			var vscroll = VScroll;
			var hscroll = HScroll;

			this.UpdatingItems = true;
			try
			{
				for (var i = 0; i < indexes.Length; i++)
				{
					itemIndex = indexes[i];
					itemPosition = positions[i];

					// find an item already associated with the item index.
					item = Items.Find(o => o.ItemIndex == itemIndex);

					// find the first item with an index not in the list and not the current item index.
					if (item == null)
					{
						// Takes a panel that holds neither the current record nor any requested
						// index. The current item's panel is kept, so focus and edits survive
						// scrolling.
						item = Items.Find(o => (o.ItemIndex != currentIndex && Array.IndexOf(indexes, o.ItemIndex) == -1));
					}

					// should never happen?
					if (item == null)
					{
						Trace.TraceWarning("Failed to find an available item for {0}.", itemIndex);
						item = this.CreateRepeaterItem(this.EnumExtenders());
					}

					// TabIndex follows the request order, so tabbing runs in display order.
					item.TabIndex = i;

					updateItems[i] = item;
					this.UpdateItem(item, itemIndex, itemPosition);
				}
			}
			finally
			{
				this.UpdatingItems = false;
			}

			// make sure RenderLayout() knows which items should have "visible" set to false.
			this.Items.ForEach(o => o.Visible = (o.ItemIndex == currentIndex || Array.IndexOf(updateItems, o) > -1));

			// update the visible bounds of the items if the virtual scroll bar has changed.
			if (vscroll != VScroll || hscroll != HScroll)
			{
				this.UpdateView();
			}

			// bind all items.
			Call("bindItems", new object[] { updateItems });
		}

		private void ProcessAddItemWebEvent(WisejEventArgs e)
		{
			if (this.AllowUserToAddItems == false)
				return;

			this.UserAddItem();
		}

		private void ProcessDeleteItemWebEvent(WisejEventArgs e)
		{
			if (this.AllowUserToDeleteItems == false)
				return;

			// Indexes out of range are ignored. Setting CurrentItemIndex first makes
			// UserDeleteItem act on the clicked record.
			int index = e.Parameters.Index ?? -1;
			if (index > -1 && index < this.ItemCount)
			{
				this.CurrentItemIndex = index;

				this.UserDeleteItem();
			}
		}

		private void ProcessSelectionChangedWebEvent(WisejEventArgs e)
		{
			int index = e.Parameters.Index ?? -1;
			if (index > -1 && index < this.ItemCount)
			{
				this.CurrentItemIndex = index;
				// Echoes the index back so the client state matches the server even if the move
				// failed.
				UpdateState("selectedIndex", index);
			}
		}

		/// <summary>
		/// Handles the events sent back from the client.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "update":
					this.ProcessUpdateWebEvent(e);
					break;
				case "selectionChanged":
					this.ProcessSelectionChangedWebEvent(e);
					break;
				case "addItem":
					this.ProcessAddItemWebEvent(e);
					break;
				case "deleteItem":
					this.ProcessDeleteItemWebEvent(e);
					break;
				default:
					base.OnWebEvent(e);
					break;
			}
		}

		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			IWisejControl wisej = this;

			config.className = "wisej.web.DataRepeater";
			config.padding = this.Padding;
			config.itemCount = this.ItemCount;
			config.borderStyle = this.BorderStyle;
			config.orientation = this.LayoutStyle;
			config.itemSize = this.ItemDisplaySize;
			config.prefetchItems = this.PrefetchItems;
			config.selectedIndex = this.CurrentItemIndex;
			config.scrollbarVisible = this.ScrollBarVisible;
			config.selectedBackgroundColor = this._selectedBackColor;

			if (wisej.DesignMode == false)
			{
				// blank lists so they can be populated by the update event on the client side.
				config.controls = null;

				// send data to the client only if needed.
				if (repeaterState[DATAREPEATERSTATE_RELOADDATA])
				{
					Call("update");

					// clear this bit.
					repeaterState[DATAREPEATERSTATE_RELOADDATA] = false;
				}
			}

			// the events that need to be hooked up.
			config.wiredEvents.Add("update(Data)", "selectionChanged(Index)", "addItem", "deleteItem(Index)");
			// Item mirroring is handled per item, so the container is always rendered
			// left-to-right.
			config.rtlLayout = false;
		}

		protected override void RenderScrollableProperties(dynamic config)
		{
			// DataRepeater has no scrollable properties.
		}

		#endregion
	}
}

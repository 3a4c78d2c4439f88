using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Text;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a Wisej.NET ListView control.
	/// </summary>
	public partial class ListView : Control, IWisejControl, IWisejDataStore, IHasResponsiveProfiles
	{
		#region Items Support

		/// <summary>
		/// Fills the ListView with items from the given data source.
		/// </summary>
		/// <param name="data">The datasource to use to fill the view.</param>
		/// <param name="dataMember">The name of the list or table in the data source for which the PropertyDescriptorCollection is returned.</param>
		/// <returns>The number of items added.</returns>
		public int Fill(object data, string dataMember = null)
		{
			return FillInternal(data, dataMember, false);
		}

		/// <summary>
		/// Appends the items from the given data source to the ListView.
		/// </summary>
		/// <param name="data">The datasource to use to fill the view.</param>
		/// <param name="dataMember">The name of the list or table in the data source for which the PropertyDescriptorCollection is returned.</param>
		/// <returns>The number of items added.</returns>
		public int Append(object data, string dataMember = null)
		{
			return FillInternal(data, dataMember, true);
		}

		/// <summary>
		/// Fills or appends the items from the given data source.
		/// </summary>
		/// <param name="data">The datasource to use to fill the view.</param>
		/// <param name="dataMember">The name of the list or table in the data source.</param>
		/// <param name="append">true to append the new items to the existing ones.</param>
		/// <returns>The number of items added.</returns>
		private int FillInternal(object data, string dataMember, bool append)
		{
			// Filling works only on an unbound list; a list bound through DataSource gets its
			// items from the bound data instead.
			if (DataSource != null)
				throw new InvalidOperationException(SR.GetString("ListViewCannotFillDataBoundListControl"));

			if (data == null)
				return 0;

			// InDataFilling stays true for the whole fill so that SetDataConnection raises no
			// DataSourceChanged or DataMemberChanged events.
			InDataFilling = true;
			// The count is taken after any clearing; each new item's index minus this offset
			// gives its row in the data list.
			if (!append)
				Items.Clear(true);
			var startIndex = ItemCount;
			var oldDataMember = _dataMember;

			try {
				// The data is connected only long enough to read the item values; the finally
				// block disconnects it again, so the control keeps its items but stays unbound.
				SetDataConnection(data, new BindingMemberInfo(dataMember), true);

				var items = Items;
				// Image sources are resolved only when an icon property name is set.
				var hasIcon = IconPropertyName != "";
				// The items collection is locked so that the index range stays valid while texts
				// are written.
				lock (items) {
					for (var i = startIndex; i < ItemCount; i++) {
						var item = items[i];
						// The offset maps each item index back to its row in the data list. For
						// example, with 10 existing items, item 12 reads row 2.
						item.Text = GetDataItemText(item, startIndex);
						if (hasIcon)
							item.ImageSource = GetDataItemImageSource(item, startIndex);

						if (item.HasSubitems) {
							for (var j = 0; j < item.SubItems.Count; j++) {
								var subItem = item.SubItems[j];
								subItem.Text = GetDataItemText(subItem, startIndex);
							}
						}
					}
				}
			}
			finally {
				// This runs even when the fill fails, so the temporary connection never outlives
				// the call and the filling flag is always reset.
				SetDataConnection(null, oldDataMember, false);
				InDataFilling = false;
			}

			// The return value counts only the items added by this call, not any that were there
			// before.
			return ItemCount - startIndex;
		}

		/// <summary>
		/// Triggered when the current item is updated.
		/// </summary>
		/// <param name="item"></param>
		internal void OnItemUpdated(ListViewItem item)
		{
			this.PushItemChanged(item);
		}

		/// <summary>
		/// Called when single item is added.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="item">The item.</param>
		internal void OnItemAdded(int index, ListViewItem item)
		{
			// The states are saved before being cleared, so the flags the item carried when it was
			// added can be applied once it belongs to this list.
			var itemState = item.itemState;
			var sorted = Sorting != SortOrder.None || ItemSorter != null;

			item.Index = index;
			// The flags are cleared so that setting Selected and CheckedState below registers as a
			// change and goes through the list's selection and check handling.
			item.itemState[ItemStateSelected] = false;
			item.itemState[ItemStateChecked] = false;
			// The owner and index must be set before Selected and CheckedState are assigned,
			// because those setters route through this ListView.
			item.ListView = this;
			item.Selected = itemState[ItemStateSelected];
			item.CheckedState = itemState[ItemStateChecked];

			// if the list is sorted, re-sort. as that will push the addition.
			if (sorted)
				SortAddedItems();
			else
				PushItemAdded(item);
		}

		/// <summary>
		/// Called when items are added.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="items">The items.</param>
		private void OnItemsAdded(int index, ListViewItem[] items)
		{
			// The incoming flags are saved per item, in the same order as the items, before being
			// cleared below.
			var itemState = items.Select(i => i.itemState).ToArray();
			var sorted = Sorting != SortOrder.None || ItemSorter != null;
			foreach (var item in items) {
				// Each item gets a consecutive index starting at the insertion point.
				item.Index = index++;
				item.itemState[ItemStateChecked] = false;
				item.itemState[ItemStateSelected] = false;
				item.ListView = this;

				// if the list is sorted, push the changes after sorting.
				if (!sorted)
					this.PushItemAdded(item);
			}
			// The states are restored only after every item has its index and owner, so
			// single-selection deselection and focus updates see the whole batch.
			for (var i = 0; i < items.Length; i++) {
				items[i].Selected = itemState[i][ItemStateSelected];
				items[i].CheckedState = itemState[i][ItemStateChecked];
			}

			// if the list is sorted, re-sort. as that will push the additions.
			if (sorted)
				SortAddedItems();
		}

		/// <summary>
		/// Sorts the items after an addition.
		/// </summary>
		private void SortAddedItems()
		{
			// When ItemSorter is set it always takes precedence, and Sort(null) uses it. Otherwise
			// the items are compared by Text, and the operands are swapped for descending order.
			switch (this._sorting) {
				case SortOrder.None:
					if (ItemSorter != null)
						Sort(null);
					break;
				case SortOrder.Ascending:
					if (ItemSorter != null)
						Sort(null);
					else
						Sort((a, b) => string.Compare(a.Text, b.Text));
					break;
				case SortOrder.Descending:
					if (ItemSorter != null)
						Sort(null);
					else
						Sort((a, b) => string.Compare(b.Text, a.Text));
					break;
			}
		}

		/// <summary>
		/// Called when single item is removed.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="hidden">true if the item is hidden.</param>
		internal void OnItemRemoved(ListViewItem item, bool hidden)
		{
			this.PushItemDeleted(item);

			// Selected and the focus test are read before Index is reset to -1.
			var selected = item.Selected;
			// Focus counts as affected when the removed item was at or before the focused index,
			// because the focused index then has to move.
			var hadFocus = item.Index <= FocusIndex;
			// A hidden item keeps its index because it is still in the collection.
			if (!hidden)
				item.Index = -1;

			if (selected)
				this.ClientUpdateItemSelection();

			if (hadFocus) {
				// An empty list has no focus; otherwise the focus moves back by one but never
				// below 0.
				if (ItemCount == 0)
					FocusIndex = -1;
				else if (FocusIndex > 0)
					FocusIndex--;

				OnSelectedIndexChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Called after items are removed.
		/// </summary>
		/// <param name="items"></param>
		private void OnItemsRemoved(ListViewItem[] items)
		{
			var selected = false;
			var hadFocus = false;

			// When the collection ends up empty, clients reload all data instead of receiving one
			// delete per item.
			if (ItemCount == 0) {

				// reload all the clients if the items collection is empty.
				ClientReloadData();

				foreach (var item in items) {
					if (item.Selected) selected = true;
					if (item.Index <= FocusIndex) hadFocus = true;

					item.Index = -1;
				}
			}
			else {
				// Each removed item is compared with the focus as it was before removal, while
				// FocusIndex itself moves down once for every removed item that lay before it.
				var focusIndex = FocusIndex;
				foreach (var item in items) {
					PushItemDeleted(item);

					if (item.Selected)
						selected = true;

					if (item.Index < focusIndex) {
						hadFocus = true;
						FocusIndex--;
					}

					item.Index = -1;
				}
			}

			if (selected)
				this.ClientUpdateItemSelection();

			if (hadFocus) {
				// Once the list is empty the focus is cleared, and SelectedIndexChanged is raised
				// whenever the focus was affected.
				if (ItemCount == 0)
					FocusIndex = -1;

				OnSelectedIndexChanged(EventArgs.Empty);
			}

		}

		/// <summary>
		/// Called when a single item is replaced.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="item"></param>
		private void OnItemReplaced(int index, ListViewItem item)
		{
			item.Index = index;
			item.ListView = this;

			PushItemChanged(item);
		}

		/// <summary>
		/// Gets the count of the items matching the specified state flag.
		/// </summary>
		/// <param name="flag">The state flag to query.</param>
		/// <returns>The total number of items matching the flags.</returns>
		private int GetItemStateCount(uint flag)
		{
			if (VirtualMode) {
				// In virtual mode, states are kept sparsely, keyed by item index, and only
				// non-empty states are stored; no map means no item has any flag.
				var state = _virtualItemState;
				if (state == null)
					return 0;

				return state.Count(i => i.Value[flag]);
			}
			else {
				// if there are no items, do not even try to query the collection.
				if (ItemCount > 0)
					return Items.Count(i => i.itemState[flag]);
			}

			return 0;
		}

		/// <summary>
		/// Gets the indexes of the items matching the given state flag.
		/// </summary>
		/// <param name="nth">The nth item matching the flag.</param>
		/// <param name="flag">The state flag to query.</param>
		/// <returns>The total number of items matching the flags.</returns>
		private int GetItemStateIndex(int nth, uint flag)
		{
			if (VirtualMode) {
				lock (this) {
					// In virtual mode, nth refers to the nth stored state, not the nth match: the
					// key is returned only if that entry has the flag.
					var index = _virtualItemState?.Keys[nth] ?? -1;
					return index > -1 && _virtualItemState[index][flag] ? index : -1;
				}
			}
			else {
				var items = Items;
				lock (items) {
					var nth2 = nth;
					for (var i = 0; i < items.Count; i++) {
						// In normal mode, nth is zero-based among the matches. For example, nth 1
						// returns the second item with the flag set.
						if (items[i].itemState[flag] && --nth2 < 0)
							return items[i].Index;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Gets the nth index of the items matching the given state flag.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="flag"></param>
		/// <returns></returns>
		private int GetItemStatePosition(int index, uint flag)
		{
			if (VirtualMode) {
				lock (this) {
					// In virtual mode, the position returned is the index of the key among all
					// stored states, not only the ones carrying this flag.
					return GetItemState(index)[flag] ? _virtualItemState?.IndexOfKey(index) ?? -1 : -1;
				}
			}
			else {
				var items = Items;
				lock (items) {
					// The count starts at -1 so that the first matching item has position 0.
					var nth = -1;
					for (var i = 0; i < items.Count; i++) {
						if (items[i].itemState[flag]) {
							nth++;
							if (items[i].Index == index)
								return nth;
						}
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Gets the indexes of the items matching the given state flag.
		/// </summary>
		/// <param name="flag">The state flag to query.</param>
		/// <returns>The indexes of the items matching the flags.</returns>
		private int[] GetItemStateIndexes(uint flag)
		{
			if (VirtualMode) {
				return _virtualItemState
					?.Where(i => i.Value[flag])
					.Select(i => i.Key)
					.ToArray() ?? new int[0];
			}
			else {
				// if there are no items, do not even try to query the collection.
				if (ItemCount > 0)
					return Items.Where(i => i.itemState[flag]).Select(i => i.Index).ToArray();
			}

			return new int[0];
		}

		/// <summary>
		/// Sets the value of the given flag.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="flag"></param>
		/// <param name="value"></param>
		/// <param name="notify"></param>
		/// <param name="item"></param>
		/// <returns></returns>
		internal void SetItemState(int index, uint flag, bool value, bool notify, ListViewItem item = null)
		{
			// In virtual mode the valid range is VirtualListSize, because the items do not exist
			// in Items.
			var length = VirtualMode ? VirtualListSize : ItemCount;
			if (index < 0 || index >= length)
				throw new ArgumentOutOfRangeException(nameof(index), SR.GetString("InvalidArgument", nameof(index), index));

			var lvi = GetItemState(index);
			// Setting a flag to the value it already has is a no-op: no events fire and nothing is
			// pushed.
			if (lvi[flag] == value) {
				// Nothing changed.
				return;
			}

			if (flag == ItemStateChecked) {
				// Handlers may override a check change; if the value returned equals the current
				// one, the change is dropped.
				value = OnItemCheckedChanging(item ?? Items[index], value);
				if (lvi[flag] == value) {
					// refused.
					return;
				}
			}

			if (VirtualMode) {
				lock (this) {
					// The BitState32 is changed locally and then written back into the map,
					// because the local copy is not the stored entry.
					lvi[flag] = value;
					// An all-clear state is removed from the sparse map, so the map holds only
					// items with at least one flag set.
					if (lvi.IsEmpty)
						_virtualItemState?.Remove(index);
					else {
						if (_virtualItemState == null)
							_virtualItemState = new SortedList<int, BitState32>();

						_virtualItemState[index] = lvi;
					}
				}
			}
			else
				Items[index].itemState[flag] = value;

			// The selection path passes notify false when it deselects other items in bulk, which
			// avoids recursion here.
			if (notify) {
				if (flag == ItemStateChecked) OnItemCheckedChanged(item ?? Items[index]);
				else if (flag == ItemStateSelected) OnItemSelectedChanged(item ?? Items[index]);
			}

			// Hiding reuses the removal path with hidden true, so the item keeps its index;
			// unhiding pushes it to clients as a new addition.
			if (flag == ItemStateHidden) {
				if (!value)
					PushItemAdded(item ?? Items[index]);
				else
					OnItemRemoved(item ?? Items[index], true);
			}
		}

		/// <summary>
		/// Gets the <see cref="BitState32"/> value stored at the given index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>The flags at the given index</returns>
		internal BitState32 GetItemState(int index)
		{
			// An out-of-range index returns an empty state instead of throwing.
			var length = VirtualMode ? VirtualListSize : ItemCount;
			if (index < 0 || index >= length)
				return default;

			if (VirtualMode) {
				lock (this) {
					BitState32 state = default;
					if (_virtualItemState != null)
						_virtualItemState.TryGetValue(index, out state);

					return state;
				}
			}
			else
				return Items[index].itemState;
		}

		/// <summary>
		/// Gets the <see cref="ContextMenu"/> that is assigned to this control or inherited from parent.
		/// </summary>
		/// <returns>Gets the <see cref="ContextMenu"/> that is assigned to this control or inherited from parents.</returns>
		/// <remarks>This method is used to implement the <see cref="IInheritedContextMenu"/> interface.</remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual ContextMenu GetInheritedContextMenu()
		{
			// The search walks from this control up through its parents and returns the first
			// ContextMenu found.
			Control c = this;
			while (c != null) {
				if (c.ContextMenu != null) {
					return c.ContextMenu;
				}

				c = c.Parent;
			}

			return null;
		}

		#endregion

		#region Columns Support

		/// <summary>
		/// Determines if the specified column index is valid.
		/// </summary>
		/// <param name="colIndex">The column index.</param>
		/// <returns></returns>
		public bool IsValidColumn(int colIndex)
		{
			return (colIndex > -1 && colIndex < ColumnCount);
		}

		/// <summary>
		/// Returns a string representation for this control.
		/// </summary>
		/// <returns>A string representation for this control.</returns>
		public override string ToString()
		{
			return base.ToString() + ", Items.Count: " + ItemCount;
		}
		#endregion

		#region Data Bindings Support

		/// <summary>
		/// Selecting by the data manager's position is attempted only when there are items to
		/// select.
		/// </summary>
		private bool AllowSelection => ItemCount > 0;

		/// <summary>
		/// Changes the data connection for the ListView control.
		/// </summary>
		/// <param name="newDataSource">The new datasource.</param>
		/// <param name="newDataMember">The new data member.</param>
		/// <param name="force">true to force the new DataSource and DataMember, whether they have changed or not.</param>
		private void SetDataConnection(object newDataSource, BindingMemberInfo newDataMember, bool force)
		{
			// The source is compared by reference, so an equal but different data source object
			// still counts as a change.
			var dataSourceChanged = !ReferenceEquals(_dataSource, newDataSource);
			var dataMemberChanged = !_dataMember.Equals(newDataMember);

			// This guard stops re-entry, since wiring or refreshing can raise events that call
			// back into this method.
			if (listViewState[StateSettingDataConnection])
				return;

			try {
				if (force || dataSourceChanged || dataMemberChanged) {
					listViewState[StateSettingDataConnection] = true;

					// The first bind and the previous list are recorded so that a forced call
					// refreshes only when the list really changed or nothing was bound before.
					var initialBind = _dataManager == null;
					var listItems = _dataManager?.List;

					UnwireDataSource();

					_dataSource = newDataSource;
					_dataMember = newDataMember;

					WireDataSource();

					// if DataSource is ISupportInitializeNotification and not initialized,
					// then databinding should happen after initialization.
					if (listViewState[StateDataSourceInitialized]) {
						// get the new BindingManager
						CurrencyManager tmpDataManager = null;
						if (newDataSource != null && this.BindingContext != null && newDataSource != Convert.DBNull) {
							tmpDataManager = this.BindingContext[newDataSource, newDataMember.BindingPath] as CurrencyManager;
						}

						// wire-up to the new currency manager:
						if (!ReferenceEquals(_dataManager, tmpDataManager)) {
							if (_dataManager != null) {
								_dataManager.ListChanged -= DataManager_ListChanged;
								_dataManager.PositionChanged -= DataManager_PositionChanged;
							}
							_dataManager = tmpDataManager;
							if (_dataManager != null) {
								_dataManager.ListChanged += DataManager_ListChanged;
								_dataManager.PositionChanged += DataManager_PositionChanged;
							}
						}

						// A named member is checked against the item properties, and an unknown
						// member throws ArgumentException.
						if (_dataManager != null && (dataMemberChanged || dataSourceChanged) && _dataMember.BindingMember != null && _dataMember.BindingMember.Length != 0) {
							if (!BindingMemberInfoInDataManager(_dataMember))
								throw new ArgumentException(SR.GetString("ListViewWrongDataMember"), _dataMember.BindingMember);
						}

						if (_dataManager != null && (dataSourceChanged || dataMemberChanged || force)) {

							// The items are rebuilt only when the member changed, or when a forced
							// call finds a different list or a first bind.
							if (dataMemberChanged || (force && (!ReferenceEquals(listItems, _dataManager.List) || initialBind))) {
								RefreshItems();
							}
						}
					}
				}

				// Change events are suppressed during fills and forced reconnects, such as
				// disposal or initialization callbacks.
				if (!InDataFilling && !force) {
					if (dataSourceChanged)
						OnDataSourceChanged(EventArgs.Empty);

					if (dataMemberChanged)
						OnDataMemberChanged(EventArgs.Empty);
				}
			}
			finally {
				// The guard is always cleared, even when validation throws.
				listViewState[StateSettingDataConnection] = false;
			}
		}

		/// <summary>
		/// This removes event handlers that assume the datasource may not implement ISupportInitializeNotification
		/// </summary>
		private void UnwireDataSource()
		{
			var supportsInitNotification = DataSource as IComponent;
			if (supportsInitNotification != null) {
				supportsInitNotification.Disposed -= DataSourceDisposed;
			}

			var supportsInit = DataSource as ISupportInitializeNotification;
			// The Initialized handler is removed only if it was added, which the
			// StateDataSourceInitHooked flag records.
			if (supportsInit != null && listViewState[StateDataSourceInitHooked]) {
				supportsInit.Initialized -= DataSourceInitialized;
				listViewState[StateDataSourceInitHooked] = false;
			}
		}

		/// <summary>
		/// Adds event handlers
		/// </summary>
		private void WireDataSource()
		{
			var supportsInitNotification = DataSource as IComponent;
			if (supportsInitNotification != null) {
				supportsInitNotification.Disposed += DataSourceDisposed;
			}

			var supportsInit = DataSource as ISupportInitializeNotification;
			// An uninitialized source defers binding until it raises Initialized; any other source
			// counts as initialized at once.
			if (supportsInit != null && !supportsInit.IsInitialized) {
				supportsInit.Initialized += DataSourceInitialized;
				listViewState[StateDataSourceInitHooked] = true;
				listViewState[StateDataSourceInitialized] = false;
			}
			else {
				listViewState[StateDataSourceInitialized] = true;
			}
		}

		internal bool BindingMemberInfoInDataManager(BindingMemberInfo bindingMemberInfo)
		{
			if (DataManager == null)
				return false;

			PropertyDescriptorCollection propertyDescriptorCollection = DataManager.GetItemProperties();
			int num = propertyDescriptorCollection.Count;
			// A source with no properties and no rows accepts any member.
			if (num == 0 && _dataManager.Count == 0) {
				return true;
			}

			// An exact, case-sensitive name match is tried first, then a case-insensitive one.
			// List-typed properties are never valid members.
			for (int i = 0; i < num; i++) {
				if (!(typeof(IList).IsAssignableFrom(propertyDescriptorCollection[i].PropertyType)) && propertyDescriptorCollection[i].Name.Equals(bindingMemberInfo.BindingField)) {
					return true;
				}
			}

			for (int j = 0; j < num; j++) {
				if (!(typeof(IList).IsAssignableFrom(propertyDescriptorCollection[j].PropertyType))
					&& string.Compare(propertyDescriptorCollection[j].Name, bindingMemberInfo.BindingField, ignoreCase: true) == 0
				) {
					return true;
				}
			}

			return false;
		}

		private void DataManager_ListChanged(object sender, ListChangedEventArgs e)
		{
			// Data manager events can arrive outside the application context, so processing runs
			// inside this control's context.
			Application.RunInContext(this, () => {
				ProcessListChanged(e);
				RaiseDataBindingComplete(e.ListChangedType);
			});
		}

		private void ProcessListChanged(ListChangedEventArgs e)
		{
			if (_dataManager != null) {
				switch (e.ListChangedType) {
					case ListChangedType.ItemDeleted:
						// The removal and insertion run with InDataFilling set, so the item
						// collection reflects the data change without writing back to it.
						InDataFilling = true;
						try {
							Items.RemoveAt(e.NewIndex);
						}
						finally {
							InDataFilling = false;
						}
						break;
					case ListChangedType.ItemAdded:
						InDataFilling = true;
						try {
							var item = CreateDataBoundItem();
							Items.Insert(e.NewIndex, item);
						}
						finally {
							InDataFilling = false;
						}
						break;
					case ListChangedType.ItemChanged:
						RefreshItem(e.NewIndex);
						break;
					case ListChangedType.Reset:
					// Reset and any other unhandled change rebuild all items and resynchronize the
					// selection with the manager's position.
					default:
						RefreshItems();
						if (AllowSelection) {
							SelectedIndex = _dataManager.Position;
						}
						break;
				}
			}
		}

		private void DataManager_PositionChanged(object sender, EventArgs e)
		{
			Application.RunInContext(this, () => {
				if (_dataManager != null) {
					if (AllowSelection)
						SelectedIndex = _dataManager.Position;
				}
			});
		}

		private void DataSourceDisposed(object sender, EventArgs e)
		{
			// When the data source is disposed, the control unbinds with an empty member.
			SetDataConnection(null, BindingMemberInfo.Empty, true);
		}

		private void DataSourceInitialized(object sender, EventArgs e)
		{
			SetDataConnection(_dataSource, _dataMember, true);
		}

		/// <summary>
		/// Refreshes the item with the given index.
		/// </summary>
		/// <param name="index">The zero-based index of the item to refresh.</param>
		protected virtual void RefreshItem(int index)
		{
			// Indexes outside the item range are ignored.
			if (index > -1 && index < ItemCount) {
				this.OnItemUpdated(Items[index]);
			}
		}

		/// <summary>
		/// Refreshes the items of the control.
		/// </summary>
		protected virtual void RefreshItems()
		{
			InDataFilling = true;
			try {
				// The selection is cleared before rebuilding, so no selected state points at
				// discarded items.
				ClearSelection();

				CurrencyManager dataManager = this.DataManager;
				if (dataManager != null) {
					// The bound field indexes are reset to -1 here and are not resolved again in
					// this method.
					IconBoundIndex = -1;
					DisplayBoundIndex = -1;

					int count = dataManager.Count;
					if (count > -1) {
						ListViewItemCollection items = Items;

						items.Clear(internalClear: true);

						if (count > 0) {
							IList list = dataManager.List;
							for (int i = 0; i < list.Count; i++) {
								// One empty item is created per data row; the texts come from the
								// data through GetDataItemText.
								items.Add(CreateDataBoundItem());
							}
						}

						// The data manager's current position becomes the selection unless
						// selection is disabled.
						if (SelectionMode != SelectionMode.None) {
							SelectedIndex = dataManager.Position;
						}
					}
				}
			}
			finally {
				InDataFilling = false;
			}
		}

		private ListViewItem CreateDataBoundItem()
		{
			ListViewItem item = new ListViewItem();
			// Each item gets one subitem per column, so the subitem position matches the column
			// index used to resolve bound fields.
			for (int i = 0; i < ColumnCount; i++) {
				ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem {
					Owner = item
				};
				item.SubItems.Add(subItem);
			}

			item.IsDataBound = IsDataBound;

			return item;
		}

		internal int MapToDataBoundField(string propertyName)
		{
			if (string.IsNullOrEmpty(propertyName))
				return -1;

			if (this.DataManager == null)
				return -1;

			var dataIndex = -1;
			var properties = this.DataManager.GetItemProperties();
			// The result is the position of the property in the collection, matched without regard
			// to case. For example, with Id, Name and Icon, "name" gives 1.
			foreach (PropertyDescriptor property in properties) {
				dataIndex++;
				if (String.Equals(property.Name, propertyName, StringComparison.InvariantCultureIgnoreCase))
					return dataIndex;
			}

			// An unknown property name throws instead of returning -1; only an empty name or a
			// missing manager returns -1.
			throw new ArgumentException(SR.GetString("ListControlWrongProperty", propertyName));
		}

		internal string GetDataItemText(ListViewItem item, int dataIndexOffset = 0)
		{
			if (this.DataManager == null)
				return string.Empty;

			var dataIndex = this.DisplayBoundIndex;
			var index = item.Index - dataIndexOffset;

			// A bound field on the first column takes precedence over DisplayBoundIndex.
			if (ColumnCount > 0 && Columns[0].DisplayBoundIndex > -1)
				dataIndex = Columns[0].DisplayBoundIndex;

			var list = this.DataManager.List;
			var bound = (index > -1 && index < list.Count ? list[index] : null);

			if (dataIndex > -1 && bound != null) {
				var prop = this.DataManager.GetItemProperties()[dataIndex];
				return prop.Converter.ConvertToString(prop.GetValue(bound));
			}

			// Without a bound field the whole row is converted to a string, and a missing row
			// gives an empty string.
			return Convert.ToString(bound);
		}

		internal string GetDataItemText(ListViewItem.ListViewSubItem subItem, int dataIndexOffset = 0)
		{
			if (this.DataManager == null)
				return string.Empty;

			var item = subItem.Owner;
			var dataIndex = -1;
			var index = item.Index - dataIndexOffset;

			if (ColumnCount > 0) {
				// The column is the subitem's position within its owner item.
				var columnIndex = item.SubItems.IndexOf(subItem);
				if (columnIndex > -1 && columnIndex < ColumnCount)
					dataIndex = Columns[columnIndex].DisplayBoundIndex;

				var list = this.DataManager.List;
				var bound = (index > -1 && index < list.Count ? list[index] : null);
				if (dataIndex > -1 && bound != null) {
					var prop = this.DataManager.GetItemProperties()[dataIndex];
					return prop.Converter.ConvertToString(prop.GetValue(bound));
				}

				return Convert.ToString(bound);
			}

			return string.Empty;
		}

		internal string GetDataItemImageSource(ListViewItem item, int dataIndexOffset = 0)
		{
			if (this.DataManager == null)
				return null;

			int imageIndex = this.IconBoundIndex;
			int index = item.Index - dataIndexOffset;

			if (imageIndex > -1) {

				// The row index is not range-checked here, while errors during conversion are
				// swallowed below.
				object value = this.DataManager.GetItemProperties()[imageIndex].GetValue(this.DataManager.List[index]);
				if (Convert.IsDBNull(value))
					value = null;

				try {
					// A string is returned as-is, an Image is encoded to base64, and a byte array
					// is decoded as an image first; any failure gives null.
					if (value is string)
						return (string)value;
					else if (value is Image)
						return ResourceManager.GetImageBase64((Image)value);
					else if (value is byte[])
						return ResourceManager.GetImageBase64(Image.FromStream(new MemoryStream((byte[])value)));
				}
				catch { }
			}

			return null;
		}

		internal Image GetDataItemImage(ListViewItem item)
		{
			if (this.DataManager == null)
				return null;

			int index = item.Index;
			int imageIndex = this.IconBoundIndex;

			if (imageIndex > -1) {

				object value = this.DataManager.GetItemProperties()[imageIndex].GetValue(this.DataManager.List[index]);
				if (Convert.IsDBNull(value))
					value = null;

				try {
					if (value is Image)
						return (Image)value;
					else if (value is byte[])
						return Image.FromStream(new MemoryStream((byte[])value));
				}
				catch { }
			}

			return null;
		}

		internal void SetDataItemText(ListViewItem item, string text)
		{
			if (this.DataManager == null)
				return;

			var dataIndex = this.DisplayBoundIndex;
			var index = item.Index;

			if (ColumnCount > 0 && Columns[0].DisplayBoundIndex > -1)
				dataIndex = Columns[0].DisplayBoundIndex;

			if (dataIndex > -1) {
				var manager = this.DataManager;
				var prop = manager.GetItemProperties()[dataIndex];
				// The text is converted back to the property type with the property's own
				// converter and then written into the data row.
				prop.SetValue(manager.List[index], prop.Converter.ConvertFromString(text));
			}
		}

		internal void SetDataItemText(ListViewItem.ListViewSubItem subItem, string text)
		{
			if (this.DataManager == null)
				return;

			var item = subItem.Owner;
			var dataIndex = -1;
			var index = item.Index;

			if (ColumnCount > 0) {
				var columnIndex = item.SubItems.IndexOf(subItem);
				if (columnIndex > -1 && columnIndex < ColumnCount)
					dataIndex = this.Columns[columnIndex].DisplayBoundIndex;

				if (dataIndex > -1) {
					var manager = this.DataManager;
					var prop = manager.GetItemProperties()[dataIndex];
					prop.SetValue(manager.List[index], prop.Converter.ConvertFromString(text));
				}
			}
		}
		#endregion

		#region OnEvents Code

		/// <summary>
		/// Called when item acknowledging the check change.
		/// </summary>
		/// <param name="item"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		internal bool OnItemCheckedChanging(ListViewItem item, bool value)
		{
			ItemCheckEventArgs e = new ItemCheckEventArgs(item.Index, value ? CheckState.Checked : CheckState.Unchecked,
				(item.Checked ? CheckState.Checked : CheckState.Unchecked));

			// allow the app change the new value.
			OnItemCheck(e);

			// Any state other than Unchecked, Indeterminate included, counts as checked.
			if (e.NewValue != CheckState.Unchecked)
				return true;

			return false;
		}

		/// <summary>
		/// Called when the check is changed on the item or in the client.
		/// </summary>
		/// <param name="item"></param>
		internal void OnItemCheckedChanged(ListViewItem item)
		{
			OnItemChecked(new ItemCheckedEventArgs(item));
			PushItemChanged(item);
		}

		/// <summary>
		/// Called when the item's Selected property is changed locally or from the client.
		/// </summary>
		/// <param name="item"></param>
		internal void OnItemSelectedChanged(ListViewItem item)
		{
			// if !multiselect, only one item can be selected
			// deselect all others
			if (!MultiSelect) {
				// Other items are deselected without notification, to avoid re-entering this
				// method, and one selection event is raised for each of them here.
				foreach (int index in SelectedIndices) {
					if (index != item.Index) {
						SetItemState(index, ItemStateSelected, false, false);
						OnItemSelectionChanged(new ItemSelectionChangedEventArgs(Items[index], index, false));
					}
				}
			}

			// update the focus
			bool focusChange = false;
			// Selecting an item moves the focus to it; deselecting the focused item clears the
			// focus.
			if (item.Selected) {
				focusChange = true;
				FocusIndex = item.Index;
			}
			else if (FocusIndex == item.Index) {
				focusChange = true;
				FocusIndex = -1;
			}

			OnItemSelectionChanged(new ItemSelectionChangedEventArgs(item, item.Index, item.Selected));

			// When StatePreventItemSelectionUpdate is set, SelectedIndexChanged and the client
			// update are skipped, though the item selection events above still fire.
			if (!listViewState[StatePreventItemSelectionUpdate]) {
				if (focusChange) {
					OnSelectedIndexChanged(EventArgs.Empty);
				}

				// update the selection client side.
				ClientUpdateItemSelection();
			}
		}
		#endregion

		#region ColumnHeader Support
		/// <summary>
		/// Called when a new column header is added to the control.
		/// </summary>
		/// <param name="header">The column header.</param>
		private void OnAddedColumnHeader(ColumnHeader header)
		{
			// Adjust all indexes by the one that was just added
			for (int i = header.Index + 1, n = Columns.Count; i < n; i++) {
				// The headers after the inserted one each move up one position.
				Columns[i].Index++;
			}

			// Specified value of DisplayIndex is too large or negative, so use Index.
			if (header.DisplayIndex == -1 || header.DisplayIndex >= Columns.Count) {
				// A DisplayIndex that is -1 or too large falls back to the column's position.
				header.DisplayIndexInternal = header.Index;
			}

			// Adjust DisplayIndices appropriately
			AdjustDisplayIndexes(header, header.DisplayIndex, header.DisplayIndex);
		}

		/// <summary>
		/// Called when removing new column header from the control.
		/// </summary>
		/// <param name="header"></param>
		private void OnRemovedColumnHeader(ColumnHeader header)
		{
			// Adjust all indexes appropriately
			for (int i = header.Index, n = Columns.Count; i < n; i++) {
				Columns[i].Index--;
			}

			// Adjust DisplayIndices appropriately: using int.MaxValue shifts down
			// all the columns that follow the removed one in the display order.
			AdjustDisplayIndexes(header, int.MaxValue, header.DisplayIndex);
			header.ListView = null;
			header.Index = -1;
			header.DisplayIndexInternal = -1;
		}

		internal void OnColumnHeaderDisplayIndexChanged(ColumnHeader header, int newIndex, int oldIndex)
		{
			AdjustDisplayIndexes(header, newIndex, oldIndex);
		}

		internal void OnColumnHeaderWidthChanged(ColumnHeader header)
		{
			OnColumnWidthChanged(new ColumnWidthChangedEventArgs(header.Index));
		}

		/// <summary>
		/// Adjust the DisplayIndices appropriately
		/// <param name="header">The header that this adjustment was triggered by, or null if a new ColumnHeaderCollection is being created (in which case we may not need to adjust the indices).</param>
		/// <param name="newDisplayIndex">The new DisplayIndex of the column</param>
		/// <param name="oldDisplayIndex">The old DisplayIndex of the column</param>
		/// </summary>
		private void AdjustDisplayIndexes(ColumnHeader header, int newDisplayIndex, int oldDisplayIndex)
		{
			ColumnHeaderCollection columns = Columns;
			List<int> oldIndices = new List<int>(columns.Count);
			List<ColumnHeader> changedOrder = new List<ColumnHeader>(columns.Count); // The columns whose DisplayIndex changed - and that caused the change in ColumnHeader order.
			lock (columns) {
				// Adjust DisplayIndexes appropriately
				for (int i = 0; i < columns.Count; i++) {
					ColumnHeader innerHeader = columns[i];
					if (innerHeader != header) {
						if (newDisplayIndex > oldDisplayIndex) {
							// Changing column to positive DisplayIndex later than current, so need to adjust other DisplayIndices not changed by the user, by shunting them down
							// Check if the column is between the DisplayIndex range we've just jumped over
							if ((innerHeader.DisplayIndex <= newDisplayIndex) && (innerHeader.DisplayIndex >= oldDisplayIndex)) {
								changedOrder.Add(innerHeader);
								// The old values are collected but not used in this method.
								oldIndices.Add(innerHeader.DisplayIndexInternal);
								innerHeader.DisplayIndexInternal--;
							}
						}
						else if (newDisplayIndex < oldDisplayIndex) {
							// Changing column to earlier in display order, so need to adjust other DisplayIndices not changed by the user, by shunting them up
							// Check if the column is between the DisplayIndex range we've just jumped over
							if ((innerHeader.DisplayIndex >= newDisplayIndex) && (innerHeader.DisplayIndex < oldDisplayIndex)) {
								changedOrder.Add(innerHeader);
								oldIndices.Add(innerHeader.DisplayIndexInternal);
								innerHeader.DisplayIndexInternal++;
							}
						}
						else {
							// Adding a new column - make sure that DisplayIndices are contiguous
							// Check if the column is above this index (if we're at the same index it doesn't matter as it's unique)
							if (innerHeader.DisplayIndex >= newDisplayIndex) {
								changedOrder.Add(innerHeader);
								oldIndices.Add(innerHeader.DisplayIndexInternal);
								innerHeader.DisplayIndexInternal++;
							}
						}
					}
				}
			}

			// Updates run after the lock is released, and only for headers still owned by this
			// list.
			for (int i = 0; i < changedOrder.Count; i++) {
				ColumnHeader changedHeader = changedOrder[i];
				if (changedHeader.ListView == this)
					changedHeader.Update();
			}
		}
		#endregion

	}
}

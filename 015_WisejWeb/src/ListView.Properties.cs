/*
 * Holds the ListView's properties, item and column bookkeeping, sorting, searching and the events
 * that follow item and column changes. Most flags live as bits in one shared state value, read and
 * written through GetListViewState and SetListViewState. Item notifications assign each item its
 * Index and owner, then push adds, changes or deletes to the client. Once items are removed, focus
 * and selection are sent again. Column inserts, removals and moves all use AdjustDisplayIndexes to
 * shift the other columns' display positions. BeginUpdate and EndUpdate defer a full client
 * refresh until the outermost EndUpdate.
 */
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using System;
using Wisej.Base;
using Wisej.Core;
using System.Linq;
using System.Collections.Generic;

namespace Wisej.Web {
	/// <summary>
	/// Represents a Wisej ListView.
	/// </summary>
	public partial class ListView
		: Control, IWisejControl {

		#region Properties.

		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewShowItemToolTipsDescr")]
		public bool ShowItemToolTips {
			get {
				return GetListViewState(LISTVIEWSTATE_SHOWTOOLTIPS);
			}
			set {
				// The client is only updated when the flag actually changes, so assigning the same
				// value costs nothing.
				if(this.ShowItemToolTips != value) {
					SetListViewState(LISTVIEWSTATE_SHOWTOOLTIPS, value);
					this.Update();
				}
			}
		}

		[DefaultValue((string)null)]
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewLargeImageListDescr")]
		public ImageList LargeImageList {
			get {
				// Reading never creates the settings object; with no list ever assigned it returns
				// null.
				return this._largeImageSettings != null ? this._largeImageSettings.ImageList : null;
			}
			set {
				// Writing goes through LargeImageSettings, which creates the settings holder on
				// first use.
				this.LargeImageSettings.ImageList = value;
			}
		}

		internal virtual ImagePropertySettings LargeImageSettings {
			get {
				// Created lazily so a ListView without large images never allocates the holder.
				if(this._largeImageSettings == null) {
					this._largeImageSettings = new ImagePropertySettings(this);
				}
				return this._largeImageSettings;
			}
		}

		[DefaultValue((string)null)]
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewSmallImageListDescr")]
		public ImageList SmallImageList {
			get {
				// Like LargeImageList, the getter avoids creating the settings holder just to
				// report null.
				return this._smallImageSettings != null ? this._smallImageSettings.ImageList : null;
			}
			set {
				this.SmallImageSettings.ImageList = value;
			}
		}

		internal ImagePropertySettings SmallImageSettings {
			get {
				if(this._smallImageSettings == null) {
					this._smallImageSettings = new ImagePropertySettings(this);
				}
				return this._smallImageSettings;
			}
		}

		[DefaultValue((string)null)]
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewStateImageListDescr")]
		public ImageList StateImageList {
			get {
				// Same lazy pattern as the other image lists: the getter returns null until the
				// setter has run once.
				return this._stateImageSettings != null ? this._stateImageSettings.ImageList : null;
			}
			set {
				this.StateImageSettings.ImageList = value;
			}
		}

		internal ImagePropertySettings StateImageSettings {
			get {
				if(this._stateImageSettings == null) {
					this._stateImageSettings = new ImagePropertySettings(this);
				}
				return this._stateImageSettings;
			}
		}

		[DefaultValue(SortOrder.None)]
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewSortingDescr")]
		public SortOrder Sorting {
			get { return this._sorting; }
			set {
				// Any sort below runs only when the order really changes; setting None just stores
				// it and leaves the current item order as is.
				if(this._sorting != value) {
					this._sorting = value;

					switch(_sorting) {
						case SortOrder.Ascending:
							// A custom ItemSorter takes precedence and is used unchanged, so the
							// chosen direction is left to that sorter.
							if(this.ItemSorter != null) {
								this.Sort();
							}
							else {
								// Without a sorter, items are compared by Text,
								// culture-sensitively; the descending case swaps the arguments to
								// reverse the order.
								this.Sort((a, b) => { return string.Compare(a.Text, b.Text); });
							}
							break;

						case SortOrder.Descending:
							if(this.ItemSorter != null) {
								this.Sort();
							} else {
								this.Sort((a, b) => {  return string.Compare(b.Text, a.Text); });
							}
							break;
					}
				}
			}
		}

		[Bindable(false)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string Text {
			// Passes straight through to the base; the attributes only hide the property from
			// binding, the designer and IntelliSense.
			get { return base.Text; }
			set { base.Text = value; }
		}

		[Browsable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("ListViewItemSizeDescr")]
		public Size ItemSize {
			get {
				return this._itemSize;
			}
			set {
				// The client is refreshed only when the size changes; Size.Empty is the default
				// that the designer methods below test against.
				if(this._itemSize != value) {
					this._itemSize = value;

					this.Update();
				}
			}
		}
		/// <summary>
		/// Designer serialization hook: ItemSize is written only when it differs from Size.Empty.
		/// </summary>
		private bool ShouldSerializeItemSize() {
			return !this._itemSize.Equals(Size.Empty);
		}
		private void ResetItemSize() {
			// Designer reset hook; goes through the setter so the client is updated.
			this.ItemSize = Size.Empty;
		}

		[DefaultValue(View.LargeIcon)]
		[SRCategory("CatAppearance")]
		[SRDescription("ListViewViewDescr")]
		public View View {
			get { return _view; }
			set {
				if(_view != value) {

					// A switch into or out of Details reloads the data and resends focus and
					// selection, and this happens before _view takes its new value; switches among
					// the other views only call Update.
					if(_view == View.Details || value == View.Details) {
						ClientReloadData();
						ClientUpdateFocusedItem();
						ClientUpdateItemSelection();
					}

					_view = value;
					Update();
				}
			}
		}

		[DefaultValue(0)]
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewVirtualListSizeDescr")]
		public int VirtualListSize {
			get {
				return _virtualListSize;
			}
			set {
				if(_virtualListSize != value) {
					// The range check runs only after the value is known to differ, so an equal
					// value never throws; negative values are rejected.
					if(value < 0) {
						throw new ArgumentException(SR.GetString("ListViewVirtualListSizeInvalidArgument", "value", value));
					}

					_virtualListSize = value;

					// Outside virtual mode the stored size has no client effect yet.
					if(this.VirtualMode) {
						ClientReloadData();
					}
				}
			}
		}

		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewVirtualModeDescr")]
		public bool VirtualMode {
			get {
				return GetListViewState(0x00000004);
			}
			set {
				if(this.VirtualMode != value) {

					// Flipping the mode drops the current item collection reference and reloads
					// the client data.
					SetListViewState(0x00000004, value);
					_items = null;

					ClientReloadData();
				}
			}
		}

		[Browsable(true)]
		[MergableProperty(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ToolsDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ComponentToolCollection Tools {
			get {
				// Created on first access; the designer serializes its content because of the
				// Content visibility attribute.
				return this._tools ?? (this._tools = new ComponentToolCollection(this));
			}
		}

		[Browsable(true)]
		[DefaultValue(Position.Top)]
		[SRCategory("CatBehavior")]
		[SRDescription("ToolsPositionDescr")]
		public Position ToolsPosition {
			get {
				return this._toolsPosition;
			}
			set {
				if(this._toolsPosition != value) {
					this._toolsPosition = value;
					this.Update();
				}
			}
		}

		internal bool InDataRead {
			get {
				// State flag read and written by the data-reading code; it is kept in the same
				// bit-field as the other flags.
				return GetListViewState(LISTVIEWSTATE_INDATAREAD);
			}
			set {
				SetListViewState(LISTVIEWSTATE_INDATAREAD, value);
			}
		}

		internal bool InSort {
			get {
				// Set by Sort for the duration of the item sort and cleared in its finally block.
				return GetListViewState(LISTVIEWSTATE_INSORT);
			}
			set {
				SetListViewState(LISTVIEWSTATE_INSORT, value);
			}
		}

		[Browsable(false)]
		public ColumnHeader SortedColumn { get; internal set; }

		[Browsable(false)]
		public SortOrder SortOrder {
			// Shares the _sorting field with Sorting, but the internal setter just stores the
			// value and never triggers a sort.
			get {
				return _sorting;
			}
			internal set {
				_sorting = value;
			}
		}

		#endregion

		#region Methods.

		protected override void Dispose(bool disposing) {
			// The base is disposed first; the item, tool and column collections are cleared and
			// released only on an explicit dispose.
			base.Dispose(disposing);

			if(disposing) {
				_items?.Clear();
				_tools?.Clear(true);
				_columns?.Clear(true);

				_items = null;
				_tools = null;
				_columns = null;
			}
		}

		internal bool GetListViewState(uint flag) {
			// True when any bit of flag is set in state.
			return((state & flag) != 0);
		}

		internal void SetListViewState(uint flag, bool value) {
			// Sets or clears just the bits in flag; for example state 0b0101 with flag 0b0100 and
			// false gives 0b0001.
			state = value ? (state | flag) : (state & ~flag);
		}

		public void ScrollColumnIntoView(ColumnHeader column) {
			if(column == null) {
				throw new ArgumentNullException("column");
			}

			// Scrolls the client by the column's position in Columns, not by its display position.
			ClientScrollIntoView(column.Index);
		}

		public void AutoResizeColumn(int columnIndex, ColumnHeaderAutoResizeStyle headerAutoResize) {
		}

		public void AutoResizeColumns(ColumnHeaderAutoResizeStyle headerAutoResize) {
		}

		/// <summary>
		/// Starts a batch update, any change to the ListView will be sent to the client when EndUpdate is called.
		/// </summary>
		public void BeginUpdate() {
			// Calls nest: each BeginUpdate needs a matching EndUpdate before the counter returns
			// to zero.
			_updateCounter++;
		}

		/// <summary>
		/// Ends a batch update, forcing the ListView to update the client.
		/// </summary>
		public void EndUpdate() {
			_updateCounter--;
			// Only the outermost EndUpdate refreshes. After Begin, Begin, End, End, only the
			// second End reloads the data and resends focus and selection.
			if(_updateCounter == 0) {
				this.ClientReloadData();
				this.ClientUpdateFocusedItem();
				this.ClientUpdateItemSelection();
			}
		}


		internal bool IsUpdateSuspended { get { return _updateCounter > 0; } }

		public void ClearSelection() {

			bool changed = false;
			// Each selected item is deselected one by one and raises ItemSelectionChanged with its
			// new, unselected state.
			foreach(ListViewItem item in this.SelectedItems) {
				changed = true;
				item.SetItemState(1, false);
				this.OnItemSelectionChanged(new ItemSelectionChangedEventArgs(item, item.Index, item.Selected));
			}

			// The client selection is pushed once at the end, and only when at least one item was
			// deselected.
			if(changed) {
				this.ClientUpdateItemSelection();
			}
		}

		public void Clear() {

			// Items are cleared only when there are any; columns are always cleared.
			if(this.ItemCount > 0) {
				Items.Clear();
			}

			Columns.Clear();
		}

		public void EnsureVisible(int index) {
			this.ClientEnsureVisible(index);
		}

		public ListViewItem FindItemWithText(string text) {
			// The empty check is needed here: the overload below would throw for startIndex 0 on
			// an empty list, while this one returns null.
			if(this.Items.Count == 0)
				return null;

			return this.FindItemWithText(text, true, 0, true);
		}

		public ListViewItem FindItemWithText(string text, bool includeSubItemsInSearch, int startIndex) {
			return this.FindItemWithText(text, includeSubItemsInSearch, startIndex, true);
		}

		public ListViewItem FindItemWithText(string text, bool includeSubItemsInSearch, int startIndex, bool isPrefixSearch) {
			// startIndex must address an existing item, so any call on an empty list throws.
			if(startIndex < 0 || startIndex >= this.Items.Count) {
				throw new ArgumentOutOfRangeException("startIndex", SR.GetString("InvalidArgument", "startIndex", startIndex));
			}

			return FindItemInternal(text, isPrefixSearch, startIndex, includeSubItemsInSearch);
		}

		private ListViewItem FindItemInternal(string text, bool isPrefixSearch, int startIndex, bool includeSubItemsInSearch) {
			if(this.ItemCount == 0)
				return null;

			// In virtual mode the search is delegated to SearchForVirtualItem handlers, which
			// report the match through Index; -1 means no match.
			if(this.VirtualMode) {
				SearchForVirtualItemEventArgs svi =
						new SearchForVirtualItemEventArgs(isPrefixSearch, includeSubItemsInSearch, text, startIndex);
				OnSearchForVirtualItem(svi);
				if(svi.Index != -1) {
					return Items[svi.Index];
				}
				return null;
			}
			else {
				// The culture comparer is used only for prefix searches, so it stays null for
				// exact searches.
				var comparer = isPrefixSearch ? System.Globalization.CultureInfo.CurrentCulture.CompareInfo : null;
				// Linear scan from startIndex to the end with no wrap-around; the first item whose
				// text or subitem matches is returned.
				for(int i = startIndex; i < this.Items.Count; i++) {
					ListViewItem item = this.Items[i];
					// An exact ordinal match wins first; a prefix search then accepts item text
					// that starts with text, ignoring case, so "ab" finds "Abc".
					if(string.Equals(text, item.Text))
						return item;
					else if(isPrefixSearch && comparer.IsPrefix(item.Text, text, System.Globalization.CompareOptions.IgnoreCase))
						return item;
					else if(string.Equals(text, item.Text))
						return item;

					// Subitems are tested with the same rules, and a match returns the owning
					// item, not the subitem.
					if(includeSubItemsInSearch) {
						if(item.HasSubitems) {
							foreach(ListViewItem.ListViewSubItem subitem in item.SubItems) {
								if(string.Equals(text, subitem.Text))
									return item;
								else if(isPrefixSearch) {
									if(comparer.IsPrefix(subitem.Text, text, System.Globalization.CompareOptions.IgnoreCase))
										return item;
								}
								else if(string.Equals(text, subitem.Text))
									return item;
							}
						}
					}
				}
				return null;
			}
		}

		public void Sort(Comparison<ListViewItem> comparison = null) {
			// Sorting is refused in virtual mode because the items are not held here.
			if(this.VirtualMode) {
				throw new InvalidOperationException(SR.GetString("ListViewSortNotAllowedInVirtualListView"));
			}

			if(this.ItemCount > 0) {
				// InSort is raised while the collection reorders and reset in finally, even if a
				// comparison throws.
				InSort = true;
				try {
					if(comparison != null) {
						this.Items.Sort(comparison);
					}
					else {
						// Precedence is explicit comparison, then ItemSorter, then
						// DefaultItemSorter.
						this.Items.Sort(ItemSorter ?? DefaultItemSorter);
					}
				}
				finally {
					InSort = false;
				}
			}
		}

		private void SetSortColumn(int sortIndex, System.ComponentModel.ListSortDirection sortDirection) {

			// Reset the sort glyph
			if(SortedColumn != null && SortedColumn.Index != sortIndex) {
				SortedColumn.SortGlyph = SortOrder.None;
			}

			SortOrder newOrder = (sortDirection == System.ComponentModel.ListSortDirection.Ascending) ? SortOrder.Ascending : SortOrder.Descending;

			// Same column and same direction is a no-op, so repeated requests do not re-sort.
			if((SortedColumn?.Index == sortIndex) && (this.SortOrder == newOrder)) {
				// nothing changed.
				return;
			}

			// set the new sorting criteria.
			SortedColumn = sortIndex == -1 ? null : Columns[sortIndex];

			if(SortedColumn == null) {
				this.SortOrder = SortOrder.None;
			} else {
				this.SortOrder = newOrder;

				SortedColumn.SortGlyph = newOrder;

				// The glyph and order are updated either way; the items are only re-sorted when
				// AllowColumnSorting is on.
				if(this.AllowColumnSorting) {
					this.Sort();
				}
			}
		}

		/// <summary>
		/// Scales all the column widths.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified) {
			base.ScaleControl(factor, specified);

			// Columns are scaled only for a horizontal factor other than 1 that includes width.
			if(this.ScaleChildren &&
				factor.Width != 1 && specified.HasFlag(BoundsSpecified.Width)) {
				foreach(ColumnHeader column in this.Columns) {
					// Zero-width columns keep their sizes. For example, a factor of 1.5 turns
					// width 100 into 150 and minimum width 10 into 15; results never drop below 1
					// for the width and 2 for the minimum.
					if(column.Width > 0) {
						column.MinimumWidth = Math.Max(2, (int)Math.Round(column.MinimumWidth * factor.Width));
						column.Width = Math.Max(1, (int)Math.Round(column.Width * factor.Width));
					}
				}
			}
		}

		#endregion

		#region Internal.

		internal void BeginEdit(ListViewItem item) {
			if(item == null) {
				throw new ArgumentNullException("item");
			}
			// Editing requires LabelEdit; the item must be non-null.
			if(!LabelEdit) {
				throw new InvalidOperationException(SR.GetString("ListViewBeginEditFailed"));
			}

			// Focus is taken before BeforeLabelEdit runs, so handlers see a focused control.
			if(!this.Focused) {
				Focus();
			}

			LabelEditEventArgs e = new LabelEditEventArgs(item);

			OnBeforeLabelEdit(e);

			// A handler can cancel through CancelEdit; otherwise the item is marked editing and
			// the client is asked to edit it by index.
			if(!e.CancelEdit) {
				item.IsEditing = true;
				Call("editItem", new object[] { item.Index });
			}
		}

		#endregion
		#region Item notifications.

		internal void OnItemUpdated(ListViewItem item) {
			PushItemChanged(item);
		}

		internal void OnItemAdded(int index, ListViewItem item) {
			// The item receives its position and owner before it is pushed, so the client sees the
			// final index.
			item.Index = index;
			item.ListView = this;

			PushItemAdded(item);

			// Adding the first item to an unfocused list focuses index 0.
			if(FocusIndex == -1) {
				FocusIndex = 0;
			}
		}

		private void OnItemsAdded(int index, ListViewItem[] items) {
			foreach(var item in items) {
				// Items get consecutive indexes from index; for example index 5 with three items
				// gives 5, 6 and 7.
				item.Index = index++;
				item.ListView = this;

				PushItemAdded(item);
			}

			if(FocusIndex == -1) {
				FocusIndex = 0;
			}
		}

		internal void OnItemRemoved(ListViewItem item) {
			// The delete is pushed before the item is detached, while it still carries its index.
			this.PushItemDeleted(item);

			// Focus and selection are captured before Index is reset to -1; otherwise the focus
			// comparison would test -1.
			bool updateFocus = this.FocusIndex == item.Index;
			bool updateSelection = item.Selected;

			item.Index = -1;
			item.ListView = null;
			item.Selected = false;

			if(updateSelection) {
				ClientUpdateItemSelection();
			}

			// Removing the focused item clears focus, resends it and raises SelectedIndexChanged;
			// emptying the list also resets focus without an event.
			if(updateFocus) {
				FocusIndex = -1;
				ClientUpdateFocusedItem();
				OnSelectedIndexChanged(EventArgs.Empty);
			}
			else if(this.ItemCount == 0) {
				FocusIndex = -1;
			}
		}

		private void OnItemsRemoved(ListViewItem[] items) {
			var updateSelection = false;
			var updateFocus = false;

			// When the list is now empty, one full reload replaces the per-item deletes, and each
			// item is also deselected.
			if(this.ItemCount == 0) {
				this.ClientReloadData();

				foreach(var item in items) {
					if(item.Selected)
						updateSelection = true;
					if(item.Index == this.FocusIndex)
						updateFocus = true;

					item.Index = -1;
					item.ListView = null;
					item.Selected = false;
				}
			}
			else {
				// Otherwise each removed item is deleted on the client one by one and detached;
				// its Selected flag is left as is.
				foreach(var item in items) {
					this.PushItemDeleted(item);

					if(item.Selected)
						updateSelection = true;

					if(item.Index == this.FocusIndex)
						updateFocus = true;

					item.Index = -1;
					item.ListView = null;
				}
			}

			if(updateSelection) {
				ClientUpdateItemSelection();
			}

			if(updateFocus) {
				FocusIndex = -1;
				ClientUpdateFocusedItem();
				OnSelectedIndexChanged(EventArgs.Empty);
			}
			else if(this.ItemCount == 0) {
				FocusIndex = -1;
			}
		}
		private void OnItemReplaced(int index, ListViewItem item) {
			// The replacement takes over the slot's index and owner and is sent as a change, not
			// as an add.
			item.Index = index;
			item.ListView = this;
			this.PushItemChanged(item);
		}

		public override string ToString() {
			return base.ToString() + ", Items.Count: " + ItemCount;
		}

		#endregion

		#region Events.

		/// <summary>
		/// Fires ItemCheck with the toggled state as the new value. It returns true when the
		/// handler leaves a new value that differs from the item's current checked state.
		/// </summary>
		internal bool OnItemCheckedChanging(ListViewItem item) {
			var e = new ItemCheckEventArgs(item.Index, item.Checked ? CheckState.Unchecked : CheckState.Checked, item.Checked ? CheckState.Checked : CheckState.Unchecked);
			OnItemCheck(e);
			// Example: for an unchecked item the proposed value is Checked; if the handler leaves
			// it, this returns true, and if it sets Unchecked it returns false.
			return ((e.NewValue == CheckState.Checked) != item.Checked);
		}

		internal void OnItemCheckedChanged(ListViewItem item) {
			// Handlers are notified before the client receives the changed item.
			OnItemChecked(new ItemCheckedEventArgs(item));
			PushItemChanged(item);
		}

		internal void OnItemSelectedChanged(ListViewItem item) {

			// In single-select mode every other selected item is deselected first, each raising
			// its own ItemSelectionChanged.
			if(!this.MultiSelect) {
				foreach(ListViewItem selected in this.SelectedItems) {
					if(selected != item) {
						selected.SetItemState(1, false);

						OnItemSelectionChanged(new ItemSelectionChangedEventArgs(selected, selected.Index, selected.Selected));
					}
				}
			}

			bool selectionChanged = false;

			// Focus follows a newly selected item, and deselecting the focused item clears focus;
			// only these two cases raise SelectedIndexChanged.
			if(item.Selected) {
				selectionChanged = true;
				this.FocusIndex = item.Index;
			}
			else if(this.FocusIndex == item.Index) {
				selectionChanged = true;
				this.FocusIndex = -1;
			}


			OnItemSelectionChanged(new ItemSelectionChangedEventArgs(item, item.Index, item.Selected));

			if(selectionChanged) {
				OnSelectedIndexChanged(EventArgs.Empty);
			}

			// The client selection is always resent, even when only ItemSelectionChanged fired.
			ClientUpdateItemSelection();
		}

		#endregion

		#region Columns.

		private void OnAddedColumnHeader(ColumnHeader header) {
			// Every column after the new header moves up one in Columns order.
			for(int i = header.Index + 1, count = Columns.Count; i < count; i++) {
				ColumnHeader other = Columns[i];
				other.Index++;
			}

			// A header without a valid display position is shown at its collection position.
			if(header.DisplayIndex == -1 || header.DisplayIndex >= Columns.Count) {
				header.DisplayIndexInternal = header.Index;
			}

			// Equal new and old indexes mean an insert: columns at or after that display position
			// shift right by one.
			AdjustDisplayIndexes(header, header.DisplayIndex, header.DisplayIndex);
		}

		private void OnRemovedColumnHeader(ColumnHeader header) {
			// Columns from the header's index onward each lose one position.
			for(int i = header.Index, count = Columns.Count; i < count; i++) {
				ColumnHeader other = Columns[i];
				other.Index--;
			}

			// Int32.MaxValue as the new index makes every column at or after the removed position
			// shift left. For example, removing display 1 from 0 to 3 moves 2 and 3 to 1 and 2.
			AdjustDisplayIndexes(header, Int32.MaxValue, header.DisplayIndex);

			// The removed header is marked as detached with -1 in both indexes.
			header.Index = -1;
			header.DisplayIndexInternal = -1;
		}

		internal void OnColumnHeaderDisplayIndexChanged(ColumnHeader header, int newIndex, int oldIndex) {
			// The neighbours are shifted and report their own moves first; the moved header's
			// event is raised last.
			AdjustDisplayIndexes(header, newIndex, oldIndex);

			ColumnReorderedEventArgs e = new ColumnReorderedEventArgs(oldIndex, newIndex, header);

			OnColumnReordered(e);
		}

		internal void OnColumnHeaderWidthChanged(ColumnHeader header) {
			OnColumnWidthChanged(new ColumnWidthChangedEventArgs(header.Index));
		}

		private void AdjustDisplayIndexes(ColumnHeader header, int newDisplayIndex, int oldDisplayIndex) {
			var columns = this.Columns;
			var count = columns.Count;

			var oldIndexes = new List<int>(count);
			var changed = new List<ColumnHeader>(count);

			// The shift runs under a lock on the collection; updates and events are raised only
			// after it is released.
			lock(columns) {
				for(int i = 0, num2 = count; i < num2; i++) {
					ColumnHeader other = columns[i];
					if(other != header) {
						// Moving right, from 1 to 3, moves the columns at 2 and 3 to 1 and 2.
						// Moving left, from 3 to 1, moves the columns at 1 and 2 to 2 and 3.
						if(newDisplayIndex > oldDisplayIndex) {
							if(other.DisplayIndex <= newDisplayIndex && other.DisplayIndex >= oldDisplayIndex) {
								changed.Add(other);
								oldIndexes.Add(other.DisplayIndexInternal);
								other.DisplayIndexInternal--;
							}
						}
						else if(newDisplayIndex < oldDisplayIndex) {
							if(other.DisplayIndex >= newDisplayIndex && other.DisplayIndex < oldDisplayIndex) {
								changed.Add(other);
								oldIndexes.Add(other.DisplayIndexInternal);
								other.DisplayIndexInternal++;
							}
						}
						else if(other.DisplayIndex >= newDisplayIndex) {
							changed.Add(other);
							oldIndexes.Add(other.DisplayIndexInternal);
							other.DisplayIndexInternal++;
						}
					}
				}
			}
			for(int i = 0; i < changed.Count; i++) {
				var other = changed[i];

				// Only columns still owned by this ListView are updated on the client, but every
				// shifted column raises ColumnReordered.
				if(other.ListView == this) {
					(other as ColumnHeader).Update();
				}

				OnColumnReordered(new ColumnReorderedEventArgs(oldIndexes[i], other.DisplayIndexInternal, other));
			}
		}

		#endregion
		#region Web events

		void ProcessItemClickWebEvent(WisejEventArgs e) {
			// A missing index becomes -1 and the click is ignored; otherwise ItemClick fires with
			// a click count of 1.
			var index = e.Parameters.Index ?? -1;

			if(index > -1) {
				this.OnItemClick(new ItemClickEventArgs(this.Items[index], e.Pointer.Button, 1));
			}
		}

		#endregion

	}
}

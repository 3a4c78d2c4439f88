/*
 * Implements a DataGridView cell whose value is edited through a combo box, translating between
 * stored values and displayed text by means of a bound data source or a list of items. The item
 * list lives in ObjectCollection, which reads through to the owning column's list until the first
 * write gives the cell a local list, and which marks removed entries as deleted instead of
 * dropping them. Settings, members and the data source are read from the cell's property store
 * when set there, otherwise from the owning column. Formatting and parsing resolve values through
 * FindItem, which searches the data manager first and then the items. The shared editing control
 * is refilled from the cell or column items whenever they are dirty or their source switches.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel.Design;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	public class DataGridViewComboBoxCell : DataGridViewCell
	{
		#region Private Fields

		// We need to use a different key for the combobox cells because we want to avoid
		// them being stored in the cell template the same keys are used in cell style
		// and so would be stored in the template if they were on the cell style.
		private static int _itemsKey = PropertyStore.NewKey;
		private static int _autoCompleteModeKey = PropertyStore.NewKey;
		private static int _maxInputKey= PropertyStore.NewKey;
		private static int _characterCasingKey = PropertyStore.NewKey;
		private static int _dropDownStyleKey = PropertyStore.NewKey;
		private static int _sortedKey = PropertyStore.NewKey;
		private static int _toolsKey = PropertyStore.NewKey;

		// Bound item data.
		private static int _dataSourceKey = PropertyStore.NewKey;
		private static int _dataManagerKey = PropertyStore.NewKey;
		private static int _valueMemberKey = PropertyStore.NewKey;
		private static int _valueMemberPropertyKey = PropertyStore.NewKey;
		private static int _displayMemberKey = PropertyStore.NewKey;
		private static int _displayMemberPropertyKey = PropertyStore.NewKey;
		private static int _iconMemberKey = PropertyStore.NewKey;

		#endregion

		#region Static Methods & Classes

		/// <summary>
		/// Item list with soft deletion: removed entries stay in the underlying list flagged as
		/// Deleted, so every public index is a visible index that GetRealIndex maps to a position
		/// in the list.
		/// </summary>
		[ListBindable(false)]
		public class ObjectCollection : IList, ICollection, IEnumerable
		{
			#region Private Fields

			/// <summary>
			/// listCount counts only the non-deleted entries; hasDeletedItems allows index mapping
			/// and enumeration to skip the filtering when nothing was removed.
			/// </summary>
			private DataGridViewComboBoxCell owner;
			private int listCount;
			private bool hasDeletedItems;

			/// <summary>
			/// Null while the collection reads through to the owning column's items; a local list
			/// exists once the cell is outside a column or has written to its items.
			/// </summary>
			internal Wisej.Core.SynchronizedList<Element> list;

			#endregion

			#region Constructor

			/// <summary>
			/// Inside a column the list stays null, so the collection shares the column's items
			/// until the first write.
			/// </summary>
			internal ObjectCollection(DataGridViewComboBoxCell owner)
			{
				this.owner = owner;
				// set a local list when not in a column, initially -1 size to allow 0 as the first command id.
				if (owner.Column == null)
					this.list = new Wisej.Core.SynchronizedList<Element>(-1);
			}

			#endregion

			#region Events

			public event System.EventHandler CollectionChanged;

			/// <summary>
			/// Raises the collection's own event first, then notifies the owning cell, which may
			/// refill an active editing control from these items.
			/// </summary>
			protected virtual void OnCollectionChanged()
			{
				if (this.CollectionChanged != null)
					this.CollectionChanged(this, EventArgs.Empty);

				// raise ItemsCollectionChanged on the owning cell.
				if (this.owner != null)
					this.owner.RaiseItemsCollectionChanged();
			}

			#endregion

			#region Public Properties

			/// <summary>
			/// Set by every change and cleared by the cell once the items have been copied into the
			/// editing control, so unchanged items are not copied again.
			/// </summary>
			internal bool IsDirty { get; set; }

			public int Count
			{
				get
				{
					// Excludes deleted entries, so it can be smaller than the underlying list.
					return this.UseOwningColumnItems ? this.OwningColumnItems.Count : this.listCount;
				}
			}

			public bool IsReadOnly
			{
				get
				{
					return false;
				}
			}

			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public object this[int index]
			{
				get
				{
					return this.GetItem(index).Value;
				}
				set
				{
					// Writing is rejected while the cell or its column has a data source, because
					// the items then mirror that source.
					this.CheckNoDataSource();
					this.SetItem(index, value);
				}
			}

			/// <summary>
			/// Assigning false creates the local list and, inside a column, seeds it with the
			/// column's elements and counters, so the first write changes a list whose contents
			/// match what was shown before.
			/// </summary>
			private bool UseOwningColumnItems
			{
				get
				{
					return this.list == null;
				}
				set
				{
					if (value != this.UseOwningColumnItems)
					{
						if (!value)
						{
							this.list = new Wisej.Core.SynchronizedList<Element>(-1);
							if (this.owner.Column != null) {
								this.list.AddRange(this.owner.Column.Items.list);
								this.listCount = this.owner.Column.Items.listCount;
								this.hasDeletedItems = this.owner.Column.Items.hasDeletedItems;
							}
						}
						else
							this.list = null;
					}
				}
			}

			/// <summary>
			/// Items of the owning column; only reached while the local list is null.
			/// </summary>
			private ObjectCollection OwningColumnItems
			{
				get
				{
					return this.owner?.Column.Items;
				}
			}

			#endregion

			#region Public Methods

			public int Add(object item)
			{
				// Fails when a data source is bound; a sorted cell places the item by display
				// text.
				this.CheckNoDataSource();

				return this.AddInternal(item, bulk: false);
			}

			public virtual void Clear()
			{
				this.CheckNoDataSource();
				this.ClearInternal();
			}

			/// <summary>
			/// Switching to a local list before clearing gives the cell its own empty list, which
			/// stops it following the column's items; the data source check is left to callers.
			/// </summary>
			internal void ClearInternal()
			{
				this.UseOwningColumnItems = false;
				this.list.Clear();
				this.list.TrimExcess();
				this.listCount = 0;
				this.hasDeletedItems = false;

				this.IsDirty = true;
				this.OnCollectionChanged();
			}

			public void AddRange(object[] items)
			{
				if (items == null)
					throw new ArgumentNullException("items");

				this.CheckNoDataSource();
				// Items are added as one bulk operation, so a single change notification follows
				// the whole range.
				this.AddRangeInternal(items);
			}

			public bool Contains(object value)
			{
				return this.IndexOf(value) != -1;
			}

			public void CopyTo(object[] destination, int index)
			{
				if (this.UseOwningColumnItems)
				{
					// Sharing the column's items, so the copy comes from there.
					this.OwningColumnItems.CopyTo(destination, index);
				}
				else
				{
					// The values are gathered into a temporary List before copying, skipping
					// deleted entries when there are any.
					if (this.hasDeletedItems)
						this.list.Where(o => !o.Deleted).Select(o => o.Value).ToList().CopyTo(destination, index);
					else
						this.list.Select(o => o.Value).ToList().CopyTo(destination, index);
				}
			}

			/// <summary>
			/// Returns values, not elements, and skips deleted entries; the query is lazy, so it
			/// reads the list as it stands during enumeration.
			/// </summary>
			public IEnumerator GetEnumerator()
			{
				IEnumerator enumerator = null;
				if (this.UseOwningColumnItems)
				{
					enumerator = this.OwningColumnItems.GetEnumerator();
				}
				else
				{
					if (this.hasDeletedItems)
						enumerator = this.list.Where(o => !o.Deleted).Select(o => o.Value).GetEnumerator();
					else
						enumerator = this.list.Select(o => o.Value).GetEnumerator();
				}

				return enumerator;
			}

			/// <summary>
			/// Returns the visible index of the first value equal under Object.Equals, counting
			/// only non-deleted entries; for example with A, B (deleted), C, searching C returns 1.
			/// </summary>
			public int IndexOf(object value)
			{
				var index = -1;
				if (this.UseOwningColumnItems)
				{
					index = this.OwningColumnItems.IndexOf(value);
					return index;
				}

				var realIndex = -1;
				foreach (var item in this.list)
				{
					realIndex++;
					if (!item.Deleted)
					{
						index++;
						if (Object.Equals(item.Value, value))
							return index;
					}
				}
				return -1;
			}

			/// <summary>
			/// Same visible-index search, but matching Element instances instead of their values.
			/// </summary>
			internal int IndexOf(Element element)
			{
				var index = -1;
				if (this.UseOwningColumnItems)
				{
					index = this.OwningColumnItems.IndexOf(element);
					return index;
				}

				var realIndex = -1;
				foreach (var item in this.list)
				{
					realIndex++;
					if (!item.Deleted)
					{
						index++;
						if (Object.Equals(item, element))
							return index;
					}
				}
				return -1;
			}

			public void Insert(int index, object item)
			{
				this.CheckNoDataSource();
				this.InsertInternal(index, item);
			}

			public void RemoveAt(int index)
			{
				this.CheckNoDataSource();

				// The caller passes a visible index, so it is mapped to the position in the
				// underlying list before the element is flagged.
				index = this.GetRealIndex(index);
				this.RemoveAtInternal(index);
			}

			public void Remove(object value)
			{
				this.CheckNoDataSource();

				// IndexOf yields a visible index, which must be mapped back before it reaches
				// RemoveAtInternal.
				var index = this.IndexOf(value);

				// RemoveAtInternal is used so that CheckNoDataSource is called only once
				if (index > -1)
					this.RemoveAtInternal(this.GetRealIndex(index));
			}

			#endregion

			#region Private Methods

			/// <summary>
			/// Expects a position in the underlying list; the element is only flagged as Deleted
			/// and stays in the list until Sort removes deleted entries.
			/// </summary>
			private void RemoveAtInternal(int index)
			{
				this.UseOwningColumnItems = false;
				// A visible index with no matching entry maps to -1 and fails here.
				if (index < 0 || index >= this.list.Count)
					throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));
				this.listCount--;
				this.hasDeletedItems = true;
				this.list[index].State = ElementState.Deleted;

				this.IsDirty = true;
				this.OnCollectionChanged();
			}

			private void CheckNoDataSource()
			{
				// Owner.DataSource falls back to the column's data source, so a column-level
				// source also locks the cell's items.
				if (this.owner.DataSource != null)
					throw new ArgumentException(SR.GetString("DataSourceLocksItems"));
			}

			/// <summary>
			/// Maps the visible index to the underlying list when the cell has its own items.
			/// </summary>
			internal Element GetItem(int index)
			{
				if (this.UseOwningColumnItems)
				{
					return this.OwningColumnItems.GetItem(index);
				}
				index = this.GetRealIndex(index);
				if (index < 0 || index >= this.list.Count)
					throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));
				return this.list[index];
			}

			/// <summary>
			/// The element is replaced by a new one that keeps the old state and adds Modified, so
			/// an entry that was New (1) becomes 9.
			/// </summary>
			internal void SetItem(int index, object value)
			{
				if (value == null)
					throw new ArgumentNullException("value");
				this.UseOwningColumnItems = false;
				index = this.GetRealIndex(index);
				if (index < 0 || index >= this.list.Count)
					throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));

				var existing = this.list[index];
				this.list[index] = this.CreateItemElement(value, existing.State | ElementState.Modified);

				this.IsDirty = true;
				this.OnCollectionChanged();
			}

			/// <summary>
			/// Adds without per-item notifications and without the data source check, which is why
			/// the cell can fill itself from its data manager; even an empty range marks the list
			/// dirty and notifies once.
			/// </summary>
			internal void AddRangeInternal(IList items)
			{
				if (items == null)
					throw new ArgumentNullException("items");

				foreach (object item in items)
				{
					this.AddInternal(item, true /*bulk*/);
				}

				this.IsDirty = true;
				this.OnCollectionChanged();
			}

			/// <summary>
			/// Deleted entries are dropped before sorting so the sorted list and listCount agree;
			/// this method marks the list dirty but raises no change event.
			/// </summary>
			internal void Sort()
			{
				this.UseOwningColumnItems = false;
				this.RemoveDeletedItems();
				this.list.Sort(this.Comparer);

				this.IsDirty = true;
			}

			/// <summary>
			/// In sorted mode BinarySearch returns the complement of the insertion point when no
			/// equal display text exists; with A and C present, adding B yields ~1, so the item
			/// goes to position 1.
			/// </summary>
			private int AddInternal(object value, bool bulk)
			{
				if (value == null)
					throw new ArgumentNullException("value");

				int index = -1;

				this.UseOwningColumnItems = false;

				var sorted = this.owner.Sorted;
				var item = this.CreateItemElement(value, ElementState.New);
				if (sorted)
				{
					index = this.list.BinarySearch(item, this.Comparer);
					if (index < 0)
					{
						index = ~index;
					}
					this.listCount++;
					this.list.Insert(index, item);
				}
				else
				{
					this.listCount++;
					this.list.Add(item);
					// The returned index is the position in the underlying list, which still
					// includes deleted entries.
					index = this.list.Count - 1;
				}

				// Bulk adds leave the dirty flag and notification to AddRangeInternal.
				if (!bulk)
				{
					this.IsDirty = true;
					this.OnCollectionChanged();
				}

				return index;
			}

			private void InsertInternal(int index, object value)
			{
				if (value == null)
					throw new ArgumentNullException("item");

				this.UseOwningColumnItems = false;

				// Maps the visible index; the upper bound below allows list.Count, which appends.
				index = this.GetRealIndex(index);

				if (index < 0 || index > this.list.Count)
					throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));

				// In sorted mode the requested index is ignored and Add places the item by its
				// display text.
				if (this.owner.Sorted)
				{
					this.Add(value);
				}
				else
				{
					var item = this.CreateItemElement(value, ElementState.New);
					this.listCount++;
					this.list.Insert(index, item);

					this.IsDirty = true;
					this.OnCollectionChanged();
				}
			}

			/// <summary>
			/// A new comparer on every read, so it picks up the current culture and the owner's
			/// current member settings.
			/// </summary>
			private IComparer<Element> Comparer
			{
				get
				{
					return new ItemComparer(this.owner);
				}
			}

			/// <summary>
			/// Wraps a value with its state; virtual so subclasses can create their own elements.
			/// </summary>
			internal virtual Element CreateItemElement(object value, ElementState state)
			{
				return new Element() { Value = value, State = state };
			}

			/// <summary>
			/// Walks non-deleted entries, counting the visible index down to zero; with A, B
			/// (deleted), C, visible 1 skips A, ignores B, and returns 2 for C; a visible index
			/// past the last entry yields -1.
			/// </summary>
			private int GetRealIndex(int index)
			{
				var realIndex = index;

				// for searches realIndex does not count the deleted items
				// because Count does not count them either.
				if (!this.hasDeletedItems)
					return index;

				for (int i = 0, c = this.list.Count; i < c; i++)
				{
					if (this.list[i].Deleted == false)
					{
						if (index == 0)
						{
							realIndex = i;
							return realIndex;
						}
						index--;
					}
				}

				return -1;
			}

			/// <summary>
			/// Physically removes soft-deleted entries and resets the counters to the list's real
			/// size.
			/// </summary>
			private void RemoveDeletedItems()
			{
				this.list.RemoveAll(o => o.Deleted);
				this.listCount = this.list.Count;
				this.hasDeletedItems = false;
			}

			#endregion

			#region IList Implementation

			bool IList.IsFixedSize
			{
				get
				{
					return false;
				}
			}

			#endregion

			#region ICollection Implementation

			bool ICollection.IsSynchronized
			{
				get
				{
					return true;
				}
			}

			object ICollection.SyncRoot
			{
				get
				{
					return this;
				}
			}

			/// <summary>
			/// Does nothing when the collection is empty; otherwise the values go through a
			/// temporary object array.
			/// </summary>
			void ICollection.CopyTo(Array array, int index)
			{
				if (this.Count > 0)
				{
					object[] values = new object[this.Count];
					this.CopyTo(values, index);
					Array.Copy(values, 0, array, index, values.Length);
				}
			}

			#endregion

			#region class Element

			/// <summary>
			/// Flags combine, so an entry can be New and Modified (9) at the same time.
			/// </summary>
			[Flags]
			internal enum ElementState
			{
				None = 0x00,
				New = 0x01,
				Deleted = 0x04,
				Modified = 0x08,
			}

			/// <summary>
			/// Stores an item state together with its value.
			/// </summary>
			internal class Element
			{
				/// <summary>
				/// Value is the item as added; State holds the ElementState flags read through
				/// Modified and Deleted.
				/// </summary>
				public object Value;
				public ElementState State;

				public bool Modified
				{
					get
					{
						return this.State.HasFlag(ElementState.Modified);
					}
					set
					{
						if (value)
							this.State |= ElementState.Modified;
						else
							this.State &= ~ElementState.Modified;
					}
				}

				public bool Deleted
				{
					get
					{
						return this.State.HasFlag(ElementState.Deleted);
					}
					set
					{
						if (value)
							this.State |= ElementState.Deleted;
						else
							this.State &= ~ElementState.Deleted;
					}
				}
			}

			#endregion

			#region class ItemComparer

			/// <summary>
			/// Orders elements by the owner's display text using the current culture with
			/// StringSort; null elements sort first, and two nulls are equal.
			/// </summary>
			private sealed class ItemComparer : IComparer<Element>
			{
				private DataGridViewComboBoxCell cell;
				private CompareInfo compareInfo;

				public ItemComparer(DataGridViewComboBoxCell cell)
				{
					this.cell = cell;
					this.compareInfo = ApplicationBase.CurrentCulture.CompareInfo;
				}

				public int Compare(Element x, Element y)
				{
					if (x == null)
					{
						if (y == null)
							return 0;
						else
							return -1;
					}
					else
					{
						if (y == null)
							return 1;
					}

					var text1 = this.cell.GetItemDisplayText(x.Value);
					var text2 = this.cell.GetItemDisplayText(y.Value);
					return this.compareInfo.Compare(text1, text2, CompareOptions.StringSort);
				}
			}

			#endregion
		}

		#endregion

		#region Events

		public event EventHandler ItemsCollectionChanged;

		#endregion

		#region Public Properties

		/// <summary>
		/// Type of the control the grid creates to edit this cell.
		/// </summary>
		public override Type EditType
		{
			get
			{
				return typeof(DataGridViewComboBoxEditingControl);
			}
		}

		/// <summary>
		/// The value type follows the bound member: the ValueMember property's type, else the
		/// DisplayMember property's type, else the base type or object.
		/// </summary>
		public override Type ValueType
		{
			get
			{
				if (this.ValueMemberProperty != null)
					return this.ValueMemberProperty.PropertyType;

				if (this.DisplayMemberProperty != null)
					return this.DisplayMemberProperty.PropertyType;

				return base.ValueType ?? typeof(Object);
			}
			set
			{
				base.ValueType = value;
			}
		}

		[
		Browsable(false)
		]
		public virtual ObjectCollection Items
		{
			// Without its own data source, a cell whose column has one returns the column's items;
			// otherwise a local collection is created and filled from the data manager's rows.
			get
			{
				return this.GetProperty<ObjectCollection>(_itemsKey,
					() =>
					{
						if (!this.HasProperty(_dataSourceKey) && this.DataSource != null)
						{
							return this.Column.Items;
						}

						ObjectCollection itemsCollection = new ObjectCollection(this);
						// Stored before it is filled, so HasItems is already true while the fill
						// raises its change notification.
						this.SetProperty(_itemsKey, itemsCollection, null);

						var dataManager = this.DataManager;
						if (dataManager != null)
						{
							var count = dataManager.Count;
							if (count > 0)
							{
								object[] itemsArray = new object[count];
								for (int i = 0; i < itemsArray.Length; i++)
									itemsArray[i] = dataManager[i];

								itemsCollection.AddRangeInternal(itemsArray);
							}
						}

						return itemsCollection;
					});
			}
		}

		/// <summary>
		/// True when the cell holds its own items or its own data source, as opposed to reading
		/// both from the column.
		/// </summary>
		private bool HasItems
		{
			get
			{
				return this.HasProperty(_itemsKey) || this.HasProperty(_dataSourceKey);
			}
		}

		[
		DefaultValue(AutoCompleteMode.None)
		]
		public AutoCompleteMode AutoCompleteMode
		{
			get
			{
				// The column's setting applies until the cell sets its own; None when the cell is
				// outside a column.
				return this.GetProperty<AutoCompleteMode>(_autoCompleteModeKey, () => { return this.Column != null ? this.Column.AutoCompleteMode : AutoCompleteMode.None; });
			}
			set
			{
				this.SetProperty(_autoCompleteModeKey, value, AutoCompleteMode.None);
			}
		}

		[
		DefaultValue(0)
		]
		public virtual int MaxInputLength
		{
			get
			{
				return this.GetProperty<int>(_maxInputKey, () => { return this.Column != null ? this.Column.MaxInputLength : 0; });
			}
			set
			{
				// Zero is allowed and is the default; negative lengths throw.
				if (value < 0)
					throw new ArgumentOutOfRangeException("MaxInputLength", SR.GetString("InvalidLowBoundArgumentEx", "MaxInputLength", value, 0));

				this.SetProperty(_maxInputKey, value, 0);
			}
		}

		[
		DefaultValue(CharacterCasing.Normal)
		]
		public CharacterCasing CharacterCasing
		{
			get
			{
				return this.GetProperty<CharacterCasing>(_characterCasingKey,
					() => { return this.Column != null ? this.Column.CharacterCasing : CharacterCasing.Normal; });
			}
			set
			{
				this.SetProperty(_characterCasingKey, value, CharacterCasing.Normal);
			}
		}

		[
		DefaultValue(ComboBoxStyle.DropDown)
		]
		public ComboBoxStyle DropDownStyle
		{
			get
			{
				return this.GetProperty<ComboBoxStyle>(_dropDownStyleKey,
					() => { return this.Column != null ? this.Column.DropDownStyle : ComboBoxStyle.DropDown; });
			}
			set
			{
				this.SetProperty(_dropDownStyleKey, value, ComboBoxStyle.DropDown);
			}
		}

		[
		DefaultValue(false)
		]
		public virtual bool Sorted
		{
			get
			{
				return this.GetProperty<bool>(_sortedKey,
					() => { return this.Column != null ? this.Column.Sorted : false; });
			}
			set
			{
				// Sorting is refused while a data source is bound, including one inherited from
				// the column.
				if (value && this.DataSource != null)
					throw new ArgumentException(SR.GetString("ComboBoxSortWithDataSource"));

				this.SetProperty(_sortedKey, value, false);

				// An open editor is updated at once, so the change shows without ending the edit.
				var editingControl = this.EditingComboBox;
				if (editingControl != null)
					editingControl.Sorted = value;
			}
		}

		private DataGridViewComboBoxColumn Column
		{
			get
			{
				return this.OwningColumn as DataGridViewComboBoxColumn;
			}
		}

		/// <summary>
		/// Null unless the cell is in edit mode; otherwise the grid's editing control when it is a
		/// combo box editing control.
		/// </summary>
		private DataGridViewComboBoxEditingControl EditingComboBox
		{
			get
			{
				return this.IsInEditMode ? this.DataGridView.EditingControl as DataGridViewComboBoxEditingControl : null;
			}
		}

		internal ComponentToolCollection Tools
		{
			get
			{
				// Inside a column the column's tools are shared; outside a column a collection is
				// created and stored on the cell.
				return this.GetProperty<ComponentToolCollection>(_toolsKey, () =>
					{
						if (Column != null)
							return this.Column.Tools;

						var tools = new ComponentToolCollection();
						this.SetProperty(_toolsKey, tools, null);
						return tools;
					});
			}
		}

		#endregion

		#region Protected Properties

		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Advanced)
		]
		public override string CellRenderer
		{
			get
			{
				return "ComboBoxCell";
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// The binding context comes from the grid, so the cached manager and member descriptors
		/// are cleared when the cell joins a grid and are rebuilt on next use.
		/// </summary>
		protected override void OnDataGridViewChanged()
		{
			if (this.DataGridView != null)
			{
				this.DataManager = null;
				this.ValueMemberProperty = null;
				this.DisplayMemberProperty = null;
			}
			base.OnDataGridViewChanged();
		}

		#endregion

		#region Data Binding

		/// <summary>
		/// Gets or sets the data source that populates the items of the combo box.
		/// </summary>
		public virtual object DataSource
		{
			get
			{
				// Falls back to the column's data source when the cell has none of its own.
				return this.GetProperty<object>(_dataSourceKey,
					() =>
					{
						if (this.Column == null)
							return null;
						else
							return this.Column.DataSource;
					});
			}
			set
			{
				if (value != null)
				{
					// Only IList and IListSource are accepted, since the source must provide rows
					// for the currency manager.
					if (!(value is IList) && !(value is IListSource))
						throw new ArgumentException(SR.GetString("BadDataSourceForComplexBinding"));
				}

				var oldValue = this.GetProperty<object>(_dataSourceKey);
				// SetProperty reports whether the value changed; only then are the Disposed
				// handlers moved from the old source to the new one.
				if (this.SetProperty(_dataSourceKey, value))
				{
					WireDataSource(value);
					UnwireDataSource(oldValue);

					// The cached manager and descriptors belong to the old source and are cleared
					// to be rebuilt lazily.
					this.DataManager = null;
					this.ValueMemberProperty = null;
					this.DisplayMemberProperty = null;
				}
			}
		}

		private void WireDataSource(object dataSource)
		{
			var component = dataSource as IComponent;
			if (component != null)
				component.Disposed += DataSource_Disposed;
		}

		private void UnwireDataSource(object dataSource)
		{
			var component = dataSource as IComponent;
			if (component != null)
				component.Disposed -= DataSource_Disposed;
		}

		/// <summary>
		/// Setting DataSource to null also unwires this handler from the disposed component, since
		/// it is then the old value.
		/// </summary>
		private void DataSource_Disposed(object sender, EventArgs e)
		{
			this.DataSource = null;
		}

		/// <summary>
		/// The cached DataManager for the given datasource and DataGridView binding context.
		/// </summary>
		internal CurrencyManager DataManager
		{
			get
			{
				// The cell's own data source gets its own manager; otherwise the column's manager
				// is reused.
				return this.GetProperty<CurrencyManager>(_dataManagerKey,
					() =>
					{
						if (this.HasProperty(_dataSourceKey))
						{
							return CreateDataManager();
						}
						else if (this.Column != null && !this.HasProperty(_dataSourceKey))
							return Column.DataManager;
						else
							return CreateDataManager();
					});
			}
			set
			{
				this.SetProperty(_dataManagerKey, value);
			}
		}

		/// <summary>
		/// Create the data manager for the given data source and DataGridView binding context.
		/// </summary>
		private CurrencyManager CreateDataManager()
		{
			// Returns null when there is no source, no grid, no binding context, a DBNull source,
			// or a source that is still initializing; only a successful lookup is stored into the
			// cache.
			object ds = this.DataSource;
			var dataGridView = this.DataGridView;
			if ((ds != null) && (dataGridView != null) && (dataGridView.BindingContext != null) && ds != DBNull.Value)
			{
				ISupportInitializeNotification sinotification = ds as ISupportInitializeNotification;
				if (sinotification == null || sinotification.IsInitialized)
				{
					// The grid's BindingContext returns the currency manager for the source.
					var cm = (CurrencyManager)dataGridView.BindingContext[ds];
					this.DataManager = cm;
					return cm;
				}
			}
			return null;
		}
		/// <summary>
		/// Tries to initialize the display member property.
		/// </summary>
		private PropertyDescriptor InitializeDisplayMember()
		{
			// BindingMemberInfo keeps only the last part of a dotted path, so "Customer.Name"
			// searches for a property named Name; an unknown name throws, and without a data
			// manager the cached descriptor is left as it was.
			PropertyDescriptor property = null;

			if (this.DataManager != null)
			{
				string displayMember = this.DisplayMember;

				if (!string.IsNullOrEmpty(displayMember))
				{
					var info = new BindingMemberInfo(displayMember);
					property = this.DataManager.GetItemProperties().Find(info.BindingField, true);
					if (property == null)
						throw new ArgumentException(SR.GetString("DataGridViewComboBoxCell_FieldNotFound", displayMember));
				}

				this.DisplayMemberProperty = property;
			}
			return property;
		}

		/// <summary>
		/// Tries to initialize the value member property.
		/// </summary>
		private PropertyDescriptor InitializeValueMember()
		{
			// Mirrors InitializeDisplayMember for ValueMember, including the exception for an
			// unknown field.
			PropertyDescriptor property = null;

			if (this.DataManager != null)
			{
				string valueMember = this.ValueMember;

				if (!string.IsNullOrEmpty(valueMember))
				{
					var info = new BindingMemberInfo(valueMember);
					property = this.DataManager.GetItemProperties().Find(info.BindingField, true);
					if (property == null)
						throw new ArgumentException(SR.GetString("DataGridViewComboBoxCell_FieldNotFound", valueMember));
				}

				this.ValueMemberProperty = property;
			}
			return property;
		}

		/// <summary>
		/// Gets or sets the property to look for in the items when binding a field.
		/// </summary>
		[
		DefaultValue("")
		]
		public string ValueMember
		{
			get
			{
				return this.GetProperty<string>(_valueMemberKey,
					() => { return this.Column != null ? this.Column.ValueMember : string.Empty; });
			}
			set
			{
				// Null is stored as an empty string; a changed name is resolved at once, which can
				// throw when the field does not exist in the bound items.
				value = value ?? string.Empty;
				if (this.SetProperty(_valueMemberKey, value, string.Empty))
				{
					InitializeValueMember();
				}
			}
		}

		internal PropertyDescriptor ValueMemberProperty
		{
			get
			{
				// Inside a column the column's resolved descriptor is used; outside a column it is
				// resolved from the cell's own DataManager.
				return this.GetProperty<PropertyDescriptor>(_valueMemberPropertyKey,
						() => { return Column != null ? this.Column.ValueMemberProperty : InitializeValueMember(); });
			}
			set
			{
				this.SetProperty(_valueMemberPropertyKey, value);
			}
		}

		/// <summary>
		/// Gets or sets the property displayed in the combo box.
		/// </summary>
		[DefaultValue("")]
		public string DisplayMember
		{
			get
			{
				return this.GetProperty<string>(_displayMemberKey,
					() => { return this.Column != null ? this.Column.DisplayMember : string.Empty; });
			}
			set
			{
				// Null becomes an empty string; a changed name is resolved at once and can throw
				// when the field is not found.
				value = value ?? String.Empty;
				if (this.SetProperty(_displayMemberKey, value, string.Empty))
				{
					InitializeDisplayMember();
				}
			}
		}

		internal PropertyDescriptor DisplayMemberProperty
		{
			get
			{
				return this.GetProperty<PropertyDescriptor>(_displayMemberPropertyKey,
						() => { return Column != null ? this.Column.DisplayMemberProperty : InitializeDisplayMember(); });
			}
			set
			{
				this.SetProperty(_displayMemberPropertyKey, value);
			}
		}

		/// <summary>
		/// Gets or sets the icon member in the items database.
		/// </summary>
		[
		DefaultValue("")
		]
		public string IconMember
		{
			get
			{
				return this.GetProperty<string>(_iconMemberKey,
					() => { return Column != null ? this.Column.IconMember : string.Empty; });
			}
			set
			{
				// Null becomes an empty string; unlike the other members it is not resolved here.
				value = value ?? string.Empty;
				this.SetProperty(_iconMemberKey, value, string.Empty);
			}
		}

		internal string GetItemDisplayText(object item)
		{
			// A null display value becomes an empty string; anything else goes through
			// Convert.ToString.
			var value = GetItemDisplayValue(item);
			if (value != null)
				return Convert.ToString(value);
			else
				return string.Empty;
		}

		/// <summary>
		/// Starts from the item itself and applies the DisplayMember descriptor, or the ValueMember
		/// one when there is none; a property found by name on the item's own type then overrides
		/// it. With DisplayMember "Name" and an item whose Name is "Red", the result is "Red"; with
		/// both members empty, the item itself.
		/// </summary>
		internal object GetItemDisplayValue(object item)
		{
			if (item == null)
				return null;

			object value = item;
			var property = this.DisplayMemberProperty ?? this.ValueMemberProperty;
			if (property != null)
				value = property.GetValue(item);

			var name = string.IsNullOrEmpty(this.DisplayMember) ? this.ValueMember : this.DisplayMember;
			if (!string.IsNullOrEmpty(name))
			{
				property = TypeDescriptor.GetProperties(item).Find(name, true);
				if (property != null)
					value = property.GetValue(item);
			}

			return value;
		}

		/// <summary>
		/// The same resolution as GetItemDisplayValue with the roles swapped: ValueMember first,
		/// DisplayMember as fallback.
		/// </summary>
		internal object GetItemValue(object item)
		{
			if (item == null)
				return null;

			object value = item;
			var property = this.ValueMemberProperty ?? this.DisplayMemberProperty;
			if (property != null)
				value = property.GetValue(item);

			var name = string.IsNullOrEmpty(this.ValueMember) ? this.DisplayMember : this.ValueMember;
			if (!string.IsNullOrEmpty(name))
			{
				property = TypeDescriptor.GetProperties(item).Find(name, true);
				if (property != null)
					value = property.GetValue(item);
			}

			return value;
		}

		/// <summary>
		/// Finds the item associated with the key.
		/// </summary>
		/// <param name="property">The property to compare the key value to.</param>
		/// <param name="fieldName">The name of the field to compare if property is null.</param>
		private object FindItem(object key, PropertyDescriptor property, string fieldName)
		{
			// A null key throws; callers that accept null check for it before calling.
			if (key == null)
				throw new ArgumentNullException("key");

			// try to search the value in the datasource first.
			if (this.DataManager != null && property != null)
			{
				object item = null;
				// A searchable binding list is searched with Find; otherwise every row is read and
				// compared through the descriptor.
				var list = this.DataManager as IBindingList;
				if (list != null && list.SupportsSearching)
				{
					var index = list.Find(property, key);
					if (index > -1)
						return this.DataManager[index];
				}
				else
				{
					for (int i = 0, c = this.DataManager.Count; i < c; i++)
					{
						item = this.DataManager[i];
						if (key.Equals(property.GetValue(item)))
							return item;
					}
				}
			}

			// then try to search the value in the Items.
			if (!string.IsNullOrEmpty(fieldName))
			{
				// Items are searched by the named field; items without that field are compared
				// using the value found for an earlier item.
				object value = null;
				foreach (var item in this.Items)
				{
					property = TypeDescriptor.GetProperties(item).Find(fieldName, true);
					if (property != null)
						value = property.GetValue(item);

					if (value != null && value.Equals(key))
						return item;
				}
			}
			else
			{
				// Without a field name, whole items are compared to the key.
				object value = null;
				foreach (var item in this.Items)
				{
					value = item;
					if (value != null && value.Equals(key))
						return item;
				}
			}

			// return null when not found
			return null;
		}

		private bool TryLookupValue(object formattedValue, ref object value)
		{
			// A null formatted value needs no lookup and leaves the value unchanged.
			if (formattedValue == null)
				return true;

			// The field name is DisplayMember, or ValueMember when DisplayMember is empty; FindItem
			// compares whole items against the key only when both are empty.
			var item = this.FindItem(formattedValue, this.DisplayMemberProperty ?? this.ValueMemberProperty,
				string.IsNullOrEmpty(this.DisplayMember) ? this.ValueMember : this.DisplayMember);

			// With DisplayMember "Name" and ValueMember "Id", the text "Red" finds its item and
			// the value becomes that item's Id; an unmatched text returns false and leaves the
			// value as it was.
			if (item == null)
				return false;

			value = this.GetItemValue(item);
			return true;
		}

		/// <summary>
		/// Maps a stored value to its display value, for example an Id of 1 to the Name "Red"; on
		/// failure displayValue is not assigned.
		/// </summary>
		private bool TryLookupDisplayValue(object value, ref object displayValue)
		{
			// As in TryLookupValue, the field name is ValueMember, or DisplayMember when ValueMember
			// is empty; the item search compares whole items only when both are empty.
			var item = this.FindItem(value, this.ValueMemberProperty ?? this.DisplayMemberProperty,
				string.IsNullOrEmpty(this.ValueMember) ? this.DisplayMember : this.ValueMember);

			if (item == null)
				return false;

			displayValue = this.GetItemDisplayValue(item);
			return true;
		}

		#endregion

		#region Editing

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		public override void InitializeEditingControl(Control editor, DataGridViewCellStyle style)
		{
			// Settings from the cell or column are copied into the shared editing control each
			// time editing starts.
			var editingControl = editor as DataGridViewComboBoxEditingControl;
			if (editingControl != null)
			{
				editingControl.Sorted = this.Sorted;
				editingControl.FormattingEnabled = true;
				editingControl.MaxLength = this.MaxInputLength;
				editingControl.CharacterCasing = this.CharacterCasing;
				editingControl.DropDownStyle = this.DropDownStyle;
				editingControl.AutoCompleteMode = this.AutoCompleteMode;
				editingControl.AllowHtml = this.OwningColumn.AllowHtml;

				// Members are cleared, then set again before DataSource is assigned, so they are
				// in place when the new source is attached.
				if (editingControl.DataSource != this.DataSource)
				{
					// reset the editing control
					editingControl.DataSource = null;
					editingControl.IconMember = null;
					editingControl.ValueMember = null;
					editingControl.DisplayMember = null;
					editingControl.Items.Clear();

					// set the stuff
					editingControl.DisplayMember = this.DisplayMember;
					editingControl.ValueMember = this.ValueMember;
					editingControl.IconMember = this.IconMember;
					editingControl.DataSource = this.DataSource;
				}

				// Only update the Items of the editing control when there is no datasource.
				if (this.DataSource == null)
				{
					// get the items from the cell or the owning columns.
					// owning column sets the IsDirty so that we don't copy
					// over and over the same items.
					var itemCollections = this.HasItems ? this.Items : this.Column.Items;
					if (itemCollections.IsDirty)
					{
						// clear the dirty flag so that we don't copy items over and over.
						itemCollections.IsDirty = false;

						// without datasource just add the items
						editingControl.Items.Clear();
						editingControl.Items.AddRangeInternal(itemCollections);
						editingControl.UsingCellItems = this.HasItems;
					}
					else if (editingControl.UsingCellItems || editingControl.UsingCellItems != this.HasItems)
					{
						// when UsingCellItems changes between column and cell, copy the items over.
						editingControl.Items.Clear();
						editingControl.UsingCellItems = this.HasItems;
						editingControl.Items.AddRangeInternal(itemCollections);
					}
				}

				// Store the value of the editing control
				editingControl.Text = this.GetFormattedValue(ref style) as string ?? string.Empty;

				// copy the list of tools over.
				var tools = this.Tools;
				if (tools != null)
				{
					editingControl.Tools.Clear();
					editingControl.Tools.AddRange(tools.ToArray());
					// Removing the handler before adding it keeps a reused editor from invoking
					// the grid's handler more than once per click.
					editingControl.ToolClick -= this.DataGridView.OnCellToolClick;
					editingControl.ToolClick += this.DataGridView.OnCellToolClick;
				}
			}
		}

		#endregion

		#region Item Collections

		internal void RaiseItemsCollectionChanged()
		{
			this.OnItemsCollectionChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Raises ItemsCollectionChanged, then refills an open editor with the same rules as
		/// InitializeEditingControl and restores its text from the edited formatted value.
		/// </summary>
		protected virtual void OnItemsCollectionChanged(EventArgs e)
		{
			if (this.ItemsCollectionChanged != null)
				this.ItemsCollectionChanged(this, e);

			// update the editing control
			var editingControl = this.EditingComboBox;
			if (editingControl != null)
			{
				// Only update the Items of the editing control when there is no datasource.
				if (this.DataSource == null)
				{
					// get the items from the cell or the owning columns.
					// owning column sets the IsDirty so that we don't copy
					// over and over the same items.
					var itemCollections = this.HasItems ? this.Items : this.Column.Items;
					if (itemCollections.IsDirty)
					{
						// clear the dirty flag so that we don't copy items over and over.
						itemCollections.IsDirty = false;

						// without datasource just add the items
						editingControl.Items.Clear();
						editingControl.Items.AddRangeInternal(itemCollections);
						editingControl.UsingCellItems = this.HasItems;
					}
					else if (editingControl.UsingCellItems || editingControl.UsingCellItems != this.HasItems)
					{
						// when UsingCellItems changes between column and cell, copy the items over.
						editingControl.Items.Clear();
						editingControl.UsingCellItems = this.HasItems;
						editingControl.Items.AddRangeInternal(itemCollections);
					}
				}

				// Store the value of the editing control
				editingControl.Text = this.EditedFormattedValue as string ?? string.Empty;
			}
		}

		#endregion

		#region Public Methods

		protected override object GetFormattedValue(object value, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedTypeConverter)
		{
			// Without a given converter, the ValueMember descriptor's converter is used, then the
			// DisplayMember one.
			valueTypeConverter = valueTypeConverter ?? this.ValueMemberProperty?.Converter ?? this.DisplayMemberProperty?.Converter;

			if (Formatter.IsNullData(value, string.Empty))
				return base.GetFormattedValue(value, ref cellStyle, valueTypeConverter, formattedTypeConverter);

			// A value of another type is first converted to ValueType; for example the string "5"
			// becomes 5 when ValueMember is an int property.
			if (this.ValueType != null && !this.ValueType.IsAssignableFrom(value.GetType()) && value != DBNull.Value)
			{
				try
				{
					value = Convert.ChangeType(value, this.ValueType);
				}
				catch
				{
					// Conversion failures raise DataError only in a grid and for non-empty input;
					// unless the handler asks to throw, the unconverted value is formatted as it
					// is.
					if (this.DataGridView != null && !object.Equals(value, string.Empty))
					{
						var e = new DataGridViewDataErrorEventArgs(new FormatException(SR.GetString("DataGridViewComboBoxCell_InvalidValue")),
							this.ColumnIndex, this.RowIndex);

						this.RaiseDataError(e);
						if (e.ThrowException)
							throw e.Exception;
					}

					return base.GetFormattedValue(value, ref cellStyle, valueTypeConverter, formattedTypeConverter);
				}
			}

			// On success the value is replaced by its display value; on failure it is left
			// unchanged.
			if (!this.TryLookupDisplayValue(value, ref value))
			{
				// DropDown and Simple styles show values that match no item as they are; only
				// DropDownList reports them through DataError first.
				if (this.DropDownStyle != ComboBoxStyle.DropDownList)
					return base.GetFormattedValue(value, ref cellStyle, valueTypeConverter, formattedTypeConverter);

				var e = new DataGridViewDataErrorEventArgs(new FormatException(SR.GetString("DataGridViewComboBoxCell_InvalidValue")),
						this.ColumnIndex, this.RowIndex);

				this.RaiseDataError(e);
				if (e.ThrowException)
					throw e.Exception;
			}

			return base.GetFormattedValue(value, ref cellStyle, valueTypeConverter, formattedTypeConverter);
		}

		public override object ParseFormattedValue(object value, DataGridViewCellStyle cellStyle, TypeConverter formattedTypeConverter, TypeConverter valueTypeConverter)
		{
			// The same converter fallback as in GetFormattedValue.
			valueTypeConverter = valueTypeConverter ?? this.ValueMemberProperty?.Converter ?? this.DisplayMemberProperty?.Converter;

			// Both conditions must hold for the base parse: no usable manager or descriptors, and
			// both member names empty.
			if (this.DataManager == null || (this.DisplayMemberProperty == null && this.ValueMemberProperty == null))
				if (string.IsNullOrEmpty(this.DisplayMember) && string.IsNullOrEmpty(this.ValueMember))
					return base.ParseFormattedValue(value, cellStyle, formattedTypeConverter, valueTypeConverter);

			// A failed lookup of DBNull or the style's NullValue is not an error; such input is
			// returned as it is.
			if (!this.TryLookupValue(value, ref value) && !object.Equals(value, DBNull.Value) && !object.Equals(value, cellStyle.NullValue))
			{
				// DropDown and Simple styles fall back to the base conversion for unmatched
				// text; only DropDownList throws for it below.
				if (this.DropDownStyle != ComboBoxStyle.DropDownList)
					return base.ParseFormattedValue(value, cellStyle, formattedTypeConverter, valueTypeConverter);

				// An empty entry in the new row while editing a cell that has no value yet parses
				// to null instead of throwing.
				if (this.ValueInternal == null)
					if (value == null || Object.Equals(value, ""))
						if (this.IsInEditMode && this.OwningRow.IsNewRow)
							return null;

				throw new FormatException(SR.GetString("Formatter_CantConvert", value, this.ValueType));
			}

			// Either the value looked up for the text, or the input itself when it was null,
			// DBNull or the null value.
			return value;
		}

		#endregion
	}
}

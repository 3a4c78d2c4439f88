/*
 * Serves the ListView's client data requests and exposes its checked state and columns as
 * collections. A client read goes through OnDataRead, which parses the request, sets InDataRead
 * for the duration, trims and resets item caches, and then calls OnWebDataRead. OnWebDataRead
 * applies the requested sort and, in virtual mode, raises the cache-virtual-items notification
 * before it returns a ListViewDataStore over the requested range, while OnWebDataCount gives the
 * row count. CheckedIndexCollection and CheckedListViewItemCollection are views over the owner's
 * item state, and the item view is built on the index view. ColumnHeaderCollection stores columns
 * in a SynchronizedList, and each add, insert, remove or clear marks it dirty, updates the owner
 * and raises CollectionChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Text;
using Wisej.Base;
using Wisej.Core;
using System.Linq;

namespace Wisej.Web
{
	public partial class ListView : Control, IWisejControl, IWisejDataStore, IHasResponsiveProfiles
	{
		/// <summary>
		/// Shared by all ListView instances: a padding of 3 on every side.
		/// </summary>
		private static Padding _defaultitemPadding = new Padding(3);
		/// <summary>
		/// Property store keys taken from PropertyStore.NewKey once, when the type initializes, and
		/// shared by every ListView instance.
		/// </summary>
		private static int _displayPropertyNameKey = PropertyStore.NewKey;
		private static int _displayBoundIndexKey = PropertyStore.NewKey;
		private static int _iconPropertyNameKey = PropertyStore.NewKey;
		private static int _IconBoundIndexKey = PropertyStore.NewKey;

		/// <summary>
		/// Missing sortIndex, first or last values become -1. Any sortDirection other than "asc",
		/// including a missing one, is read as Descending. InDataRead is reset in the finally
		/// block, so it is cleared even when the read throws.
		/// </summary>
		object IWisejDataStore.OnDataRead(dynamic data)
		{
			int sortIndex = (int)(data.sortIndex ?? -1);
			int firstIndex = (int)(data.first ?? -1);
			int lastIndex = (int)(data.last ?? -1);
			ListSortDirection sortDirection = data.sortDirection == "asc" ? ListSortDirection.Ascending : ListSortDirection.Descending;

			this.InDataRead = true;
			// Clears state flag 0x10000u before the read starts.
			this.listViewState[0x10000u] = false;
			try
			{
				// Trims the item storage and drops any cached updated items before the data store
				// is built for the requested range.
				this.Items.TrimExcess();
				this.updatedItemsCache?.Clear();
				return OnWebDataRead(firstIndex, lastIndex, sortDirection, sortIndex);
			}
			finally
			{
				this.InDataRead = false;
			}
		}

		/// <summary>
		/// Virtual mode returns VirtualListSize minus the virtual item states that have flag 32u
		/// set, under a lock on the ListView. For example, a size of 100 with 3 such states gives
		/// 97. Otherwise ItemCount only decides whether counting happens, and the result is the
		/// number of visible items, counted under a lock on Items. A count of zero or less is
		/// returned unchanged.
		/// </summary>
		protected virtual int OnWebDataCount()
		{
			int count = this.VirtualMode ? this.VirtualListSize : this.ItemCount;
			if (count > 0)
			{
				if (this.VirtualMode)
				{
					lock (this)
					{
						if (this._virtualItemState != null)
							count -= this._virtualItemState.Count(s => s.Value[32u]);
					}
				}
				else
				{
					var items = this.Items;
					lock (items)
					{
						count = ((IEnumerable<ListViewItem>)this.Items).Count(i => i.Visible);
					}
				}
			}
			return count;
		}

		/// <summary>
		/// The sort column is set only when IsValidColumn accepts sortIndex, so -1 leaves the
		/// current sort alone. A failure while sorting is logged and rethrown. In virtual mode the
		/// cache range is passed as received, including -1 bounds.
		/// </summary>
		protected virtual object OnWebDataRead(int firstIndex, int lastIndex, ListSortDirection sortDirection, int sortIndex)
		{
			try
			{
				if (IsValidColumn(sortIndex))
					SetSortColumn(sortIndex, sortDirection);
			}
			catch (Exception ex)
			{
				LogManager.Log(ex);
				throw;
			}

			if (this.VirtualMode)
				OnCacheVirtualItems(new CacheVirtualItemsEventArgs(firstIndex, lastIndex));

			return new ListViewDataStore(this, firstIndex, lastIndex);
		}

		#region Class CheckedIndexCollection

		/// <summary>
		/// Read-only view of the indexes of checked items. Every query returns an empty result when
		/// the owner has CheckBoxes turned off.
		/// </summary>
		[ListBindable(false)]
		[ApiCategory("Lists & Grids/ListView")]
		public class CheckedIndexCollection : IList<int>
		{
			private ListView owner;

			internal CheckedIndexCollection(ListView owner)
			{
				this.owner = owner;
			}

			public int Count
			{
				get
				{
					if (this.owner.CheckBoxes)
						return this.owner.GetItemStateCount((uint)ListViewItemStates.Checked);

					return 0;
				}
			}

			public int this[int index]
			{
				get
				{
					if (index < 0 || index > this.Count)
						throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));

					// Turns a position among the checked items into an item index through the
					// owner's state lookup.
					return this.owner.GetItemStateIndex(index, (uint)ListViewItemStates.Checked);
				}
				set
				{
					throw new NotSupportedException();
				}
			}

			public bool IsReadOnly
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// The checked indexes are fetched as an array first, so the loop walks a fixed
			/// snapshot while each item is being unchecked. Nothing happens without CheckBoxes.
			/// </summary>
			public void Clear()
			{
				var owner = this.owner;

				if (owner.CheckBoxes)
				{
					var items = owner.GetItemStateIndexes((uint)ListViewItemStates.Checked);
					for (int i = 0; i < items.Length; i++)
					{
						var index = items[i];
						owner.SetItemState(index, (uint)ListViewItemStates.Checked, false, true);
					}
				}
			}

			/// <summary>
			/// The argument is an item index, not a position. The result is that item's Checked
			/// state bit.
			/// </summary>
			public bool Contains(int checkedIndex)
			{
				if (!this.owner.CheckBoxes)
					return false;

				return this.owner.GetItemState(checkedIndex)[(uint)ListViewItemStates.Checked];
			}

			/// <summary>
			/// Returns where an item index falls among the checked items, or -1 when CheckBoxes is
			/// off.
			/// </summary>
			public int IndexOf(int checkedIndex)
			{
				if (!this.owner.CheckBoxes)
					return -1;

				return this.owner.GetItemStatePosition(checkedIndex, (uint)ListViewItemStates.Checked);
			}

			/// <summary>
			/// The bounds are checked against VirtualListSize, and the check runs even when
			/// CheckBoxes is off. With VirtualListSize 10, Add(10) throws. The return value is the
			/// new checked count, not a position.
			/// </summary>
			public int Add(int index)
			{
				if (index < 0 || index >= this.owner.VirtualListSize)
					throw new ArgumentOutOfRangeException("itemIndex", SR.GetString("InvalidArgument", "index", index));

				if (this.owner.CheckBoxes)
					this.owner.SetItemState(index, (uint)ListViewItemStates.Checked, true, true);

				return this.Count;
			}

			/// <summary>
			/// Uses the same VirtualListSize bounds check as Add. The item is unchecked only when
			/// CheckBoxes is on.
			/// </summary>
			public void Remove(int index)
			{
				if (index < 0 || index >= this.owner.VirtualListSize)
					throw new ArgumentOutOfRangeException("itemIndex", SR.GetString("InvalidArgument", "itemIndex", index));

				if (this.owner.CheckBoxes)
					this.owner.SetItemState(index, (uint)ListViewItemStates.Checked, false, true);
			}

			/// <summary>
			/// Copies nothing when CheckBoxes is off or nothing is checked. Otherwise the
			/// destination must have room from index onward.
			/// </summary>
			public void CopyTo(int[] array, int index)
			{
				if (this.owner.CheckBoxes && this.Count > 0)
					this.owner.GetItemStateIndexes((uint)ListViewItemStates.Checked).CopyTo(array, index);
			}

			/// <summary>
			/// Enumerates an array taken at call time, so later check changes don't affect an
			/// enumeration in progress.
			/// </summary>
			public IEnumerator<int> GetEnumerator()
			{
				var indexes = this.Count == 0 ? new int[0] : this.owner.GetItemStateIndexes((uint)ListViewItemStates.Checked);
				return ((IEnumerable<int>)indexes).GetEnumerator();
			}

			void ICollection<int>.Add(int index)
			{
				this.Add(index);
			}

			/// <summary>
			/// Returns false without changing anything when the item isn't checked.
			/// </summary>
			bool ICollection<int>.Remove(int index)
			{
				if (!this.Contains(index))
					return false;

				this.Remove(index);
				return true;
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator();
			}

			void IList<int>.Insert(int index, int item)
			{
				throw new NotSupportedException();
			}

			void IList<int>.RemoveAt(int index)
			{
				throw new NotSupportedException();
			}
		}
		#endregion

		#region Class CheckedListViewItemCollection

		/// <summary>
		/// Read-only view of the checked ListViewItem objects. Each checked index from
		/// CheckedIndices is mapped to owner.Items.
		/// </summary>
		[ListBindable(false)]
		[ApiCategory("Lists & Grids/ListView")]
		public class CheckedListViewItemCollection : IList<ListViewItem>
		{
			private ListView owner;

			public CheckedListViewItemCollection(ListView owner)
			{
				this.owner = owner;
			}

			public ListViewItem this[int index]
			{
				get
				{
					// A position among checked items is turned into an item index through
					// CheckedIndices and then read from Items.
					return this.owner.Items[this.owner.CheckedIndices[index]];
				}
			}

			public ListViewItem this[string key]
			{
				get
				{
					// Returns null for a null or empty key and for a key that no checked item has.
					if (string.IsNullOrEmpty(key))
						return null;

					int index = this.IndexOfKey(key);

					if (index > -1)
						return this[index];
					else
						return null;
				}
			}

			public int Count
			{
				get
				{
					// Returns 0 when CheckBoxes is off, without querying CheckedIndices.
					if (!this.owner.CheckBoxes)
						return 0;

					return this.owner.CheckedIndices.Count;
				}
			}

			public bool IsReadOnly
			{
				get
				{
					return true;
				}
			}

			public bool Contains(ListViewItem item)
			{
				// True only when the item belongs to this owner and is Checked. The owner's
				// CheckBoxes setting isn't tested here.
				return item != null && object.ReferenceEquals(item.ListView, this.owner) && item.Checked;
			}

			public virtual bool ContainsKey(string key)
			{
				return this.IndexOfKey(key) > -1;
			}

			/// <summary>
			/// Looks up the item's own Index in CheckedIndices, so the result is its position among
			/// the checked items.
			/// </summary>
			public int IndexOf(ListViewItem item)
			{
				if (item == null || !item.Checked)
					return -1;

				return this.owner.CheckedIndices.IndexOf(item.Index);
			}

			/// <summary>
			/// Compares names case-insensitively and returns the first match. Null items are
			/// skipped and don't advance the position. For example, with checked indexes {2, 5, 7}
			/// and item 5 named "b", the key "B" returns 1.
			/// </summary>
			public virtual int IndexOfKey(string key)
			{
				if (string.IsNullOrEmpty(key))
					return -1;

				var index = -1;
				var items = this.owner.Items;
				foreach (var i in this.owner.CheckedIndices)
				{
					var item = items[i];
					if (item != null)
					{
						index++;
						if (string.Equals(item.Name, key, StringComparison.OrdinalIgnoreCase))
							return index;
					}
				}

				return -1;
			}

			/// <summary>
			/// Builds a list of the checked items first and enumerates that snapshot.
			/// </summary>
			public IEnumerator<ListViewItem> GetEnumerator()
			{
				var items = this.owner.Items;
				var arr = new List<ListViewItem>();

				foreach (var i in this.owner.CheckedIndices)
					arr.Add(items[i]);

				return arr.GetEnumerator();
			}

			void ICollection<ListViewItem>.Add(ListViewItem item)
			{
				throw new NotSupportedException();
			}

			void ICollection<ListViewItem>.Clear()
			{
				throw new NotSupportedException();
			}

			/// <summary>
			/// Walks every item in Items order instead of CheckedIndices and writes checked ones
			/// from index onward. The array must have room for all of them.
			/// </summary>
			void ICollection<ListViewItem>.CopyTo(ListViewItem[] array, int index)
			{
				if (this.owner.CheckBoxes)
				{
					var items = this.owner.Items;
					var count = items.Count;
					for (int i = 0; i < count; i++)
					{
						if (items[i].Checked)
							array[index++] = items[i];
					}
				}
			}

			bool ICollection<ListViewItem>.Remove(ListViewItem item)
			{
				throw new NotSupportedException();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator();
			}

			ListViewItem IList<ListViewItem>.this[int index]
			{
				get
				{
					return this[index];
				}
				set
				{
					throw new NotSupportedException();
				}
			}

			void IList<ListViewItem>.Insert(int index, ListViewItem item)
			{
				throw new NotSupportedException();
			}

			void IList<ListViewItem>.RemoveAt(int index)
			{
				throw new NotSupportedException();
			}
		}
		#endregion

		#region Class ColumnHeaderCollection

		[ListBindable(false)]
		[ApiCategory("Lists & Grids/ListView")]
		[Editor("Wisej.Design.ColumnHeaderCollectionEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public partial class ColumnHeaderCollection : IList, IList<ColumnHeader>
		{
			/// <summary>
			/// The owning ListView, which is notified and updated after each change.
			/// </summary>
			private ListView listView;
			/// <summary>
			/// Backing store for the columns. The collection object itself is handed to its
			/// constructor.
			/// </summary>
			private SynchronizedList<ColumnHeader> columns;

			/// <summary>
			/// IsNew starts true for the instance the ListView creates.
			/// </summary>
			public ColumnHeaderCollection(ListView owner)
			{
				this.listView = owner;
				this.IsNew = true;
				this.columns = new SynchronizedList<ColumnHeader>(-1, null, this);
			}

			/// <filterpriority>1</filterpriority>
			public event CollectionChangeEventHandler CollectionChanged;

			/// <summary>
			/// Raised only when there are subscribers. The element is null for a Refresh.
			/// </summary>
			protected virtual void OnCollectionChanged(CollectionChangeAction action, object element)
			{
				if (this.CollectionChanged != null)
					this.CollectionChanged(this, new CollectionChangeEventArgs(action, element));
			}

			/// <summary>
			/// Determines wheter the collection contains data that must be sent to the client.
			/// </summary>
			internal bool IsDirty
			{
				get;
				set;
			}

			/// <summary>
			/// Determines wheter this is the original "empty" collection instance created by the ListView.
			/// </summary>
			internal bool IsNew
			{
				get;
				set;
			}

			[Browsable(false)]
			public int Count => this.columns.Count;

			public bool IsReadOnly => false;

			/// <filterpriority>1</filterpriority>
			public virtual ColumnHeader this[int index]
			{
				get
				{
					if (index < 0 || index >= this.columns.Count)
						throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));

					return this.columns[index];
				}
			}

			/// <filterpriority>1</filterpriority>
			public virtual ColumnHeader this[string key]
			{
				get
				{
					if (string.IsNullOrEmpty(key))
						return null;

					int index = this.IndexOfKey(key);

					if (index > -1)
						return this[index];
					else
						return null;
				}
			}

			/// <filterpriority>1</filterpriority>
			public virtual void Clear()
			{
				// Columns are detached but not disposed.
				this.Clear(false /* don't dispose, too many possible references to the items */);
			}

			/// <filterpriority>1</filterpriority>
			public virtual void Clear(bool dispose)
			{
				// Has no effect on an empty collection: no dirty flag, no Update and no event.
				// Each column's ListView is cleared before removal. When disposing, the loop runs
				// over an array copy of the columns.
				if (this.columns.Count > 0)
				{
					for (int i = 0; i < this.columns.Count; i++)
						this.columns[i].ListView = null;

					if (dispose)
					{
						foreach (var item in this.columns.ToArray())
							item.Dispose();
					}

					this.IsDirty = true;
					this.columns.Clear();
					
					this.listView.Update();

					this.OnCollectionChanged(CollectionChangeAction.Refresh, null);
				}
			}

			/// <filterpriority>1</filterpriority>
			public virtual ColumnHeader Add(string text, int width, HorizontalAlignment textAlign)
			{
				// Each overload builds a ColumnHeader from its arguments and goes through
				// AddInternal, so all adds share the same dirty, notify, update and event
				// sequence.
				ColumnHeader colWString = new ColumnHeader();
				colWString.Text = text;
				colWString.Width = width;
				colWString.TextAlign = textAlign;
				return this.AddInternal(colWString);
			}

			/// <filterpriority>1</filterpriority>
			public virtual int Add(ColumnHeader header)
			{
				// AddInternal appends, so the new column's position is Count - 1.
				this.AddInternal(header);
				return this.Count - 1;
			}

			/// <filterpriority>1</filterpriority>
			public virtual ColumnHeader Add(string text)
			{
				ColumnHeader colWString = new ColumnHeader();
				colWString.Text = text;
				return this.AddInternal(colWString);
			}

			/// <filterpriority>1</filterpriority>
			public virtual ColumnHeader Add(string text, int width)
			{
				ColumnHeader colWString = new ColumnHeader();
				colWString.Text = text;
				colWString.Width = width;
				return this.AddInternal(colWString);
			}

			/// <filterpriority>1</filterpriority>
			public virtual ColumnHeader Add(string key, string text)
			{
				ColumnHeader colWString = new ColumnHeader();
				colWString.Name = key;
				colWString.Text = text;
				return this.AddInternal(colWString);
			}

			/// <filterpriority>1</filterpriority>
			public virtual ColumnHeader Add(string key, string text, int width)
			{
				ColumnHeader colWString = new ColumnHeader();
				colWString.Name = key;
				colWString.Text = text;
				colWString.Width = width;
				return this.AddInternal(colWString);
			}

			/// <filterpriority>1</filterpriority>
			public virtual ColumnHeader Add(string key, string text, int width, HorizontalAlignment textAlign, string imageKey)
			{
				ColumnHeader colWString = new ColumnHeader(imageKey);
				colWString.Name = key;
				colWString.Text = text;
				colWString.Width = width;
				colWString.TextAlign = textAlign;
				return this.AddInternal(colWString);
			}

			/// <filterpriority>1</filterpriority>
			public virtual ColumnHeader Add(string key, string text, int width, HorizontalAlignment textAlign, int imageIndex)
			{
				ColumnHeader colWString = new ColumnHeader(imageIndex);
				colWString.Name = key;
				colWString.Text = text;
				colWString.Width = width;
				colWString.TextAlign = textAlign;
				return this.AddInternal(colWString);
			}

			/// <filterpriority>1</filterpriority>
			public virtual void AddRange(ColumnHeader[] headers)
			{
				// Each header is added on its own, so every one triggers an owner update and an
				// Add event.
				if (headers == null)
					throw new ArgumentNullException("values");
				for (int i = 0; i < headers.Length; i++)
					this.AddInternal(headers[i]);
			}

			/// <filterpriority>1</filterpriority>
			public bool Contains(ColumnHeader header)
			{
				return IndexOf(header) > -1;
			}

			/// <filterpriority>1</filterpriority>
			public virtual bool ContainsKey(string key)
			{
				return this.IndexOfKey(key) > -1;
			}

			/// <filterpriority>1</filterpriority>
			public int IndexOf(ColumnHeader value)
			{
				// Matches by reference, not by Equals.
				for (int i = 0; i < this.Count; i++)
				{
					if ((object)this.columns[i] == (object)value)
						return i;
				}
				return -1;
			}

			/// <filterpriority>1</filterpriority>
			public virtual int IndexOfKey(string key)
			{
				// Case-insensitive name match that returns the first hit. A null or empty key
				// returns -1.
				if (string.IsNullOrEmpty(key))
					return -1;

				for (int index = 0; index < this.Count; index++)
				{
					if (string.Equals(this.columns[index].Name, key, StringComparison.OrdinalIgnoreCase))
						return index;
				}
				return -1;
			}

			/// <filterpriority>1</filterpriority>
			public void Insert(int index, ColumnHeader header)
			{
				// Allows index == Count, which appends. The other Insert overloads skip this check
				// and leave bounds to the underlying list.
				if (index < 0 || index > this.Count)
					throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));

				this.InsertInternal(index, header);
			}

			/// <filterpriority>1</filterpriority>
			public void Insert(int index, string text, int width, HorizontalAlignment textAlign)
			{
				ColumnHeader colWString = new ColumnHeader();
				colWString.Text = text;
				colWString.Width = width;
				colWString.TextAlign = textAlign;
				this.InsertInternal(index, colWString);
			}

			/// <filterpriority>1</filterpriority>
			public void Insert(int index, string text)
			{
				ColumnHeader colWString = new ColumnHeader();
				colWString.Text = text;
				this.InsertInternal(index, colWString);
			}

			/// <filterpriority>1</filterpriority>
			public void Insert(int index, string text, int width)
			{
				ColumnHeader colWString = new ColumnHeader();
				colWString.Text = text;
				colWString.Width = width;
				this.InsertInternal(index, colWString);
			}

			/// <filterpriority>1</filterpriority>
			public void Insert(int index, string key, string text)
			{
				ColumnHeader colWString = new ColumnHeader();
				colWString.Name = key;
				colWString.Text = text;
				this.InsertInternal(index, colWString);
			}

			/// <filterpriority>1</filterpriority>
			public void Insert(int index, string key, string text, int width)
			{
				ColumnHeader colWString = new ColumnHeader();
				colWString.Name = key;
				colWString.Text = text;
				colWString.Width = width;
				this.InsertInternal(index, colWString);
			}

			/// <filterpriority>1</filterpriority>
			public void Insert(int index, string key, string text, int width, HorizontalAlignment textAlign, string imageKey)
			{
				ColumnHeader colWString = new ColumnHeader(imageKey);
				colWString.Name = key;
				colWString.Text = text;
				colWString.Width = width;
				colWString.TextAlign = textAlign;
				this.InsertInternal(index, colWString);
			}

			/// <filterpriority>1</filterpriority>
			public void Insert(int index, string key, string text, int width, HorizontalAlignment textAlign, int imageIndex)
			{
				ColumnHeader colWString = new ColumnHeader(imageIndex);
				colWString.Name = key;
				colWString.Text = text;
				colWString.Width = width;
				colWString.TextAlign = textAlign;
				this.InsertInternal(index, colWString);
			}

			/// <filterpriority>1</filterpriority>
			public virtual void Remove(ColumnHeader column)
			{
				// Does nothing when the column isn't in the collection.
				int main = IndexOf(column);
				if (main != -1)
					RemoveAt(main);
			}

			/// <filterpriority>1</filterpriority>
			public virtual void RemoveAt(int index)
			{
				// Order: mark dirty, remove from the list, notify the owner, update it, then raise
				// the Remove event with the removed column.
				if (index < 0 || index >= this.columns.Count)
					throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));

				this.IsDirty = true;

				var column = this.columns[index];
				this.columns.RemoveAt(index);

				this.listView.OnRemovedColumnHeader(column);

				this.listView.Update();

				this.OnCollectionChanged(CollectionChangeAction.Remove, column);
			}

			/// <filterpriority>1</filterpriority>
			public virtual void RemoveByKey(string key)
			{
				int index = this.IndexOfKey(key);
				if (index > -1)
					this.RemoveAt(index);
			}

			/// <filterpriority>1</filterpriority>
			public IEnumerator GetEnumerator()
			{
				return this.columns.GetEnumerator();
			}

			/// <summary>
			/// Index is set to the current Count before appending, so it equals the column's
			/// position; with two columns the new one gets Index 2. DisplayIndexInternal is set to
			/// -1 before the owner is notified.
			/// </summary>
			private ColumnHeader AddInternal(ColumnHeader header)
			{
				this.IsDirty = true;

				header.ListView = this.listView;
				header.Index = this.columns.Count;
				header.DisplayIndexInternal = -1;
				this.columns.Add(header);

				this.listView.OnAddedColumnHeader(header);

				this.listView.Update();

				this.OnCollectionChanged(CollectionChangeAction.Add, header);

				return header;
			}

			/// <summary>
			/// Same sequence as AddInternal, but Index is set to the insertion position passed in.
			/// </summary>
			private ColumnHeader InsertInternal(int index, ColumnHeader header)
			{
				this.IsDirty = true;

				header.ListView = this.listView;
				header.Index = index;
				header.DisplayIndexInternal = -1;
				this.columns.Insert(index, header);

				this.listView.OnAddedColumnHeader(header);

				this.listView.Update();

				this.OnCollectionChanged(CollectionChangeAction.Add, header);

				return header;
			}

			#region ICollection Members

			/// <summary>
			/// Reports itself as synchronized and uses the collection instance as its sync root.
			/// </summary>
			bool ICollection.IsSynchronized
			{
				get {	return true; }
			}

			object ICollection.SyncRoot
			{
				get { return this; }
			}

			void ICollection.CopyTo(Array dest, int index)
			{
				((ICollection)this.columns).CopyTo(dest, index);
			}
			#endregion

			#region IList Members
			bool IList.IsFixedSize
			{
				get {	return false; }
			}

			ColumnHeader IList<ColumnHeader>.this[int index]
			{
				get
				{
					return this[index];
				}
				set
				{
					throw new NotSupportedException();
				}
			}

			/// <summary>
			/// Read-only through IList: setting a column by index throws.
			/// </summary>
			object IList.this[int index]
			{
				get
				{
					return this[index];
				}
				set
				{
					throw new NotSupportedException();
				}
			}

			/// <filterpriority>1</filterpriority>
			int IList.Add(object value)
			{
				// Rejects any value that isn't a ColumnHeader with an ArgumentException.
				if (!(value is ColumnHeader))
					throw new ArgumentException(SR.GetString("ColumnHeaderCollectionInvalidArgument"));
				return Add((ColumnHeader)value);
			}

			/// <filterpriority>1</filterpriority>
			bool IList.Contains(object value)
			{
				if (!(value is ColumnHeader))
					return false;
				return Contains((ColumnHeader)value);
			}

			/// <filterpriority>1</filterpriority>
			int IList.IndexOf(object value)
			{
				if (!(value is ColumnHeader))
					return -1;
				return IndexOf((ColumnHeader)value);
			}

			/// <filterpriority>1</filterpriority>
			void IList.Insert(int index, object value)
			{
				// A value that isn't a ColumnHeader is ignored silently and doesn't throw.
				if (value is ColumnHeader)
					Insert(index, (ColumnHeader)value);
			}

			/// <filterpriority>1</filterpriority>
			void IList.Remove(object value)
			{
				// Like Insert, ignores values that aren't a ColumnHeader.
				if (value is ColumnHeader)
					Remove((ColumnHeader)value);
			}
			#endregion

			#region IList<ColumnHeader> Members
			/// <filterpriority>1</filterpriority>
			void ICollection<ColumnHeader>.Add(ColumnHeader item)
			{
				// Skips the int return of the public Add and goes straight to AddInternal.
				AddInternal(item);
			}

			/// <filterpriority>1</filterpriority>
			public void CopyTo(ColumnHeader[] array, int arrayIndex)
			{
				this.columns.CopyTo(array, arrayIndex);
			}

			/// <filterpriority>1</filterpriority>
			bool ICollection<ColumnHeader>.Remove(ColumnHeader item)
			{
				// Returns false when the header isn't present. Otherwise it removes the header
				// through RemoveAt, which raises the Remove event.
				var index = IndexOf(item);
				if (index > -1)
				{
					RemoveAt(index);
					return true;
				}

				return false;
			}

			/// <filterpriority>1</filterpriority>
			IEnumerator<ColumnHeader> IEnumerable<ColumnHeader>.GetEnumerator()
			{
				return this.columns.GetEnumerator();
			}
			#endregion
		}
		#endregion
	}
}

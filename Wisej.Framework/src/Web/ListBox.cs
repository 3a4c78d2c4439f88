using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a control to display a list of items.
	/// </summary>
	/// <remarks>
	/// The items are rendered on the client as a list; the client sends back the indexes of the items
	/// the user selects.
	/// </remarks>
	[ApiCategory("Lists & Grids")]
	[ToolboxItem(true)]
	[DefaultEvent("SelectedIndexChanged")]
	[DefaultProperty("Items")]
	[SRDescription("DescriptionListBox")]
	public class ListBox : ListControl, IWisejControl
	{
		private ObjectCollection _items;
		private SelectedIndexCollection _selectedIndices;
		private SelectionMode _selectionMode = SelectionMode.One;
		private bool _virtualScroll;

		private static readonly Regex HtmlTags = new Regex("<[^>]*>", RegexOptions.Compiled);

		/// <summary>
		/// Initializes a new instance of the <see cref="ListBox"/> class.
		/// </summary>
		public ListBox()
		{
		}

		#region Events

		/// <summary>
		/// Occurs when the selection changes.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("selectedIndexChangedEventDescr")]
		public event EventHandler SelectedIndexChanged
		{
			add { AddHandler(nameof(SelectedIndexChanged), value); }
			remove { RemoveHandler(nameof(SelectedIndexChanged), value); }
		}

		/// <summary>
		/// Raises the <see cref="SelectedIndexChanged"/> event after moving the position of the data source to the selected item.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);

			var dataManager = this.DataManager;
			var index = this.SelectedIndex;
			if (dataManager != null && index != -1 && dataManager.Position != index)
				dataManager.Position = index;

			((EventHandler)Events[nameof(SelectedIndexChanged)])?.Invoke(this, e);
		}

		/// <summary>
		/// Clears the items when the data source is removed and loads the items of the new data source.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnDataSourceChanged(EventArgs e)
		{
			if (this.DataSource == null && _items != null)
				ReloadItems(null, -1);

			base.OnDataSourceChanged(e);
			RefreshItems();
		}

		/// <summary>
		/// Refreshes the text of the items when the display member changes.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnDisplayMemberChanged(EventArgs e)
		{
			base.OnDisplayMemberChanged(e);
			RefreshItems();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the items of the <see cref="ListBox"/>.
		/// </summary>
		[Localizable(true)]
		[MergableProperty(false)]
		[SRCategory("CatData")]
		[SRDescription("ListBoxItemsDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public ObjectCollection Items
		{
			get { return _items ?? (_items = CreateItemCollection()); }
		}

		/// <summary>
		/// True when the items collection has been created.
		/// </summary>
		internal bool HasItems
		{
			get { return _items != null; }
		}

		/// <summary>
		/// Gets or sets how many items can be selected.
		/// </summary>
		[DefaultValue(SelectionMode.One)]
		[SRCategory("CatBehavior")]
		[SRDescription("ListBoxSelectionModeDescr")]
		public virtual SelectionMode SelectionMode
		{
			get { return _selectionMode; }
			set
			{
				if (_selectionMode != value)
				{
					_selectionMode = value;

					// keep only the selection the new mode allows.
					if (_items != null)
					{
						var selection = _items.GetSelectedIndices();
						if (value == SelectionMode.None)
							SetSelection(new int[0]);
						else if (value == SelectionMode.One && selection.Length > 1)
							SetSelection(new[] { selection[0] });
					}

					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the index of the selected item, or -1 when no item is selected.
		/// </summary>
		/// <remarks>
		/// When more items can be selected, setting the index adds the item to the selection.
		/// </remarks>
		/// <exception cref="ArgumentOutOfRangeException">The value is less than -1 or not less than the number of items.</exception>
		/// <exception cref="ArgumentException"><see cref="SelectionMode"/> is <see cref="SelectionMode.None"/>.</exception>
		[Browsable(false)]
		[Bindable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription("ListBoxSelectedIndexDescr")]
		public override int SelectedIndex
		{
			get
			{
				if (_items == null)
					return -1;

				var selection = _items.GetSelectedIndices();
				return selection.Length > 0 ? selection[0] : -1;
			}
			set
			{
				var count = _items == null ? 0 : _items.Count;
				if (value < -1 || value >= count)
					throw new ArgumentOutOfRangeException(nameof(SelectedIndex), SR.GetString("InvalidArgument", nameof(SelectedIndex), value));

				if (_selectionMode == SelectionMode.None)
					throw new ArgumentException(SR.GetString("ListBoxInvalidSelectionMode"));

				if (value == -1)
					SetSelection(new int[0]);
				else if (_selectionMode == SelectionMode.One)
					SetSelection(new[] { value });
				else
					SetSelection(_items.GetSelectedIndices().Concat(new[] { value }));
			}
		}

		/// <summary>
		/// Gets the indexes of the selected items.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription("ListBoxSelectedIndicesDescr")]
		public SelectedIndexCollection SelectedIndices
		{
			get { return _selectedIndices ?? (_selectedIndices = new SelectedIndexCollection(this)); }
		}

		/// <summary>
		/// Gets or sets whether the client renders only the visible items.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ListBoxVirtualScrollDescr")]
		public bool VirtualScroll
		{
			get { return _virtualScroll; }
			set
			{
				if (_virtualScroll != value)
				{
					_virtualScroll = value;
					Update();
				}
			}
		}

		/// <summary>
		/// The selection follows the position of the data source only when items can be selected.
		/// </summary>
		protected override bool AllowSelection
		{
			get { return _selectionMode != SelectionMode.None; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Creates the collection of items.
		/// </summary>
		/// <returns>A new <see cref="ObjectCollection"/>.</returns>
		protected virtual ObjectCollection CreateItemCollection()
		{
			return new ObjectCollection(this);
		}

		/// <summary>
		/// Replaces all the items of the list box.
		/// </summary>
		/// <param name="value">The new items.</param>
		protected override void SetItemsCore(IList value)
		{
			ReloadItems(value, this.DataManager?.Position ?? -1);
		}

		/// <summary>
		/// Replaces the item at the specified index.
		/// </summary>
		/// <param name="index">The index of the item.</param>
		/// <param name="value">The new item.</param>
		protected override void SetItemCore(int index, object value)
		{
			this.Items.SetItem(index, value);
		}

		/// <summary>
		/// Renders the item at the specified index again.
		/// </summary>
		/// <param name="index">The index of the item.</param>
		protected override void RefreshItem(int index)
		{
			this.Items.SetItem(index, this.Items[index]);
		}

		/// <summary>
		/// Reloads the items from the data source, or renders all the items again when the list box is not bound.
		/// </summary>
		protected override void RefreshItems()
		{
			var dataManager = this.DataManager;
			if (dataManager != null)
			{
				var objects = new object[dataManager.Count];
				for (var i = 0; i < objects.Length; i++)
					objects[i] = dataManager[i];

				ReloadItems(objects, dataManager.Position);
			}
			else
			{
				_items?.Refresh();
			}
		}

		private void ReloadItems(IList value, int position)
		{
			var items = this.Items;
			var oldSelection = items.GetSelectedIndices();

			lock (items)
			{
				items.ClearInternal(false);

				if (value != null && value.Count > 0)
					items.AddRangeInternal(value);
			}

			if (position > -1 && position < items.Count && this.AllowSelection)
				items.SetSelectedIndices(new[] { position });

			if (!oldSelection.SequenceEqual(items.GetSelectedIndices()))
				NotifySelectionChanged();
		}

		private void SetSelection(IEnumerable<int> indices)
		{
			if (_items != null && _items.SetSelectedIndices(indices))
				NotifySelectionChanged();
		}

		/// <summary>
		/// Sends the new selection to the client and raises <see cref="SelectedIndexChanged"/>.
		/// </summary>
		internal void NotifySelectionChanged()
		{
			Update("selectedIndices");
			OnSelectedIndexChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Returns the index of the item whose text is <paramref name="value"/>, preferring a match with the same case.
		/// </summary>
		internal int FindStringIgnoreCase(string value)
		{
			if (_items == null)
				return -1;

			var index = FindStringInternal(value, _items, -1, true, false);
			if (index == -1)
				index = FindStringInternal(value, _items, -1, true, true);

			return index;
		}

		/// <summary>
		/// Returns the index of the item whose text, without the HTML markup, is <paramref name="value"/> ignoring the case.
		/// </summary>
		internal int FindStringIgnoreCaseAndHtml(string value)
		{
			if (_items == null || value == null)
				return -1;

			for (var i = 0; i < _items.Count; i++)
			{
				var text = WebUtility.HtmlDecode(HtmlTags.Replace(GetItemText(_items[i]), string.Empty)).Trim();
				if (string.Compare(value, text, true, CultureInfo.CurrentCulture) == 0)
					return i;
			}

			return -1;
		}

		#endregion

		#region Wisej Implementation

		string IWisejControl.AppearanceKey => AppearanceKey ?? "listbox";

		private void ProcessSelectionChangedWebEvent(WisejEventArgs e)
		{
			if (!CanUpdate || _items == null || _selectionMode == SelectionMode.None)
				return;

			var count = _items.Count;
			var indices = ToIndices((object)((dynamic)e.Parameters).Data).Where(i => i > -1 && i < count).Distinct().ToArray();
			if (_selectionMode == SelectionMode.One && indices.Length > 1)
				indices = new[] { indices[0] };

			SetSelection(indices);
		}

		private static IEnumerable<int> ToIndices(object data)
		{
			if (data == null)
				return new int[0];

			if (data is IEnumerable list && !(data is string))
				return list.Cast<object>().Select(o => Convert.ToInt32(o, CultureInfo.InvariantCulture)).ToArray();

			return new[] { Convert.ToInt32(data, CultureInfo.InvariantCulture) };
		}

		/// <summary>
		/// Processes the events sent by the client.
		/// </summary>
		/// <param name="e">A <see cref="WisejEventArgs"/> that contains the event data.</param>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "selectionChanged":
					ProcessSelectionChangedWebEvent(e);
					break;

				default:
					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		/// Renders the client configuration: the changed items, the selection mode and the selected indexes.
		/// </summary>
		/// <param name="config">The configuration object.</param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			IWisejControl control = this;
			config.className = this.VirtualScroll ? "wisej.web.VirtualListBox" : "wisej.web.ListBox";
			config.appearance = control.AppearanceKey;
			config.selectionMode = this.SelectionMode;

			if (!control.DesignMode)
			{
				// the items are rendered first: the selected indexes refer to the rendered list.
				if (_items != null)
				{
					config.items = _items.Render();
					config.selectedIndices = _items.GetSelectedIndices();
				}

				config.wiredEvents.Add("selectionChanged(Data)");
			}
		}

		#endregion

		#region ObjectCollection

		/// <summary>
		/// Represents the collection of items in a <see cref="ListBox"/>.
		/// </summary>
		/// <remarks>
		/// Removed items stay in the inner list, marked as deleted, until the next render sends the changes to
		/// the client; the public indexes count only the items that are not deleted.
		/// </remarks>
		[ListBindable(false)]
		[ApiCategory("Lists & Grids/ListBox")]
		public class ObjectCollection : IList
		{
			internal SynchronizedList<Element> list;

			private ListBox owner;
			private int listCount;
			private bool hasDeletedItems;

			internal ObjectCollection(ListBox owner)
			{
				this.owner = owner;
				this.list = new SynchronizedList<Element>(-1, null, this);
			}

			/// <summary>
			/// True when the changes have not been rendered yet.
			/// </summary>
			internal bool IsDirty { get; set; }

			/// <summary>
			/// True when the next render must send all the items again.
			/// </summary>
			internal bool IsNew { get; set; }

			/// <summary>
			/// Gets the number of items in the collection.
			/// </summary>
			public int Count
			{
				get { return this.listCount; }
			}

			/// <summary>
			/// Gets a value indicating whether the collection is read-only.
			/// </summary>
			public bool IsReadOnly
			{
				get { return false; }
			}

			/// <summary>
			/// Gets or sets the item at the specified index.
			/// </summary>
			/// <param name="index">The index of the item.</param>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public object this[int index]
			{
				get { return GetItem(index).Value; }
				set
				{
					CheckNoDataSource();
					SetItem(index, value);
				}
			}

			/// <summary>
			/// Adds an item to the collection.
			/// </summary>
			/// <param name="item">The item to add.</param>
			/// <returns>The index of the new item.</returns>
			public virtual int Add(object item)
			{
				CheckNoDataSource();

				var index = AddInternal(item);
				this.IsDirty = true;
				this.owner.Update();
				return index;
			}

			/// <summary>
			/// Adds an array of items to the collection.
			/// </summary>
			/// <param name="items">The items to add.</param>
			public virtual void AddRange(object[] items)
			{
				if (items == null)
					throw new ArgumentNullException(nameof(items));

				CheckNoDataSource();
				AddRangeInternal(items);
			}

			/// <summary>
			/// Inserts an item into the collection at the specified index.
			/// </summary>
			/// <param name="index">The index where the item is inserted.</param>
			/// <param name="item">The item to insert.</param>
			public virtual void Insert(int index, object item)
			{
				CheckNoDataSource();

				if (item == null)
					throw new ArgumentNullException(nameof(item));

				if (index < 0 || index > this.listCount)
					throw new ArgumentOutOfRangeException(nameof(index), SR.GetString("InvalidArgument", nameof(index), index));

				var realIndex = index == this.listCount ? this.list.Count : GetRealIndex(index);
				this.list.Insert(realIndex, CreateItemElement(item, ElementState.New));
				this.listCount++;

				this.IsDirty = true;
				this.owner.Update();
			}

			/// <summary>
			/// Removes the item at the specified index.
			/// </summary>
			/// <param name="index">The index of the item to remove.</param>
			public virtual void RemoveAt(int index)
			{
				CheckNoDataSource();

				var element = GetItem(index);
				element.Deleted = true;
				this.listCount--;
				this.hasDeletedItems = true;

				this.IsDirty = true;
				this.owner.Update();

				if (element.Selected)
					this.owner.NotifySelectionChanged();
			}

			/// <summary>
			/// Removes the specified item from the collection.
			/// </summary>
			/// <param name="value">The item to remove.</param>
			public void Remove(object value)
			{
				var index = IndexOf(value);
				if (index > -1)
					RemoveAt(index);
			}

			/// <summary>
			/// Removes all the items from the collection.
			/// </summary>
			public virtual void Clear()
			{
				CheckNoDataSource();
				ClearInternal(true);
			}

			/// <summary>
			/// Determines whether the specified item is in the collection.
			/// </summary>
			/// <param name="value">The item to locate.</param>
			public bool Contains(object value)
			{
				return IndexOf(value) != -1;
			}

			/// <summary>
			/// Returns the index of the specified item.
			/// </summary>
			/// <param name="value">The item to locate.</param>
			/// <returns>The index of the item, or -1.</returns>
			public int IndexOf(object value)
			{
				lock (this)
				{
					var index = -1;
					foreach (var element in this.list)
					{
						if (element.Deleted)
							continue;

						index++;
						if (object.Equals(element.Value, value))
							return index;
					}
					return -1;
				}
			}

			internal int IndexOf(Element element)
			{
				lock (this)
				{
					var index = -1;
					foreach (var item in this.list)
					{
						if (item.Deleted)
							continue;

						index++;
						if (item == element)
							return index;
					}
					return -1;
				}
			}

			/// <summary>
			/// Copies the items to an array.
			/// </summary>
			/// <param name="destination">The destination array.</param>
			/// <param name="index">The index in the destination array where the copy starts.</param>
			public void CopyTo(object[] destination, int index)
			{
				foreach (var element in this.list)
				{
					if (!element.Deleted)
						destination[index++] = element.Value;
				}
			}

			/// <summary>
			/// Returns an enumerator over the items.
			/// </summary>
			public IEnumerator GetEnumerator()
			{
				return this.list.Where(o => !o.Deleted).Select(o => o.Value).ToList().GetEnumerator();
			}

			internal void ClearInternal(bool notify)
			{
				if (this.list.Count == 0)
					return;

				var hadSelection = this.list.Any(o => o.Selected && !o.Deleted);

				this.list.Clear();
				this.list.TrimExcess();
				this.listCount = 0;
				this.hasDeletedItems = false;

				// the next render clears the client list.
				this.IsNew = true;
				this.IsDirty = true;
				this.owner.Update();

				if (notify && hadSelection)
					this.owner.NotifySelectionChanged();
			}

			internal void AddRangeInternal(IList items)
			{
				if (items == null)
					throw new ArgumentNullException(nameof(items));

				lock (this)
				{
					foreach (var item in items)
						AddInternal(item);
				}

				this.IsDirty = true;
				this.owner.Update();
			}

			private int AddInternal(object value)
			{
				if (value == null)
					throw new ArgumentNullException(nameof(value));

				this.list.Add(CreateItemElement(value, ElementState.New));
				this.listCount++;
				return this.listCount - 1;
			}

			/// <summary>
			/// Replaces the item at the specified index, keeping its selection.
			/// </summary>
			internal virtual void SetItem(int index, object value)
			{
				if (value == null)
					throw new ArgumentNullException(nameof(value));

				var realIndex = GetRealIndex(index);
				if (realIndex < 0 || realIndex >= this.list.Count || this.list[realIndex].Deleted)
					throw new ArgumentOutOfRangeException(nameof(index), SR.GetString("InvalidArgument", nameof(index), index));

				var element = this.list[realIndex];
				if (element.Value == value)
					element.Modified = true;
				else
					this.list[realIndex] = CreateItemElement(value, element.State | ElementState.Modified);

				this.IsDirty = true;
				this.owner.Update();
			}

			internal Element GetItem(int index)
			{
				var realIndex = GetRealIndex(index);
				if (realIndex < 0 || realIndex >= this.list.Count || this.list[realIndex].Deleted)
					throw new ArgumentOutOfRangeException(nameof(index), SR.GetString("InvalidArgument", nameof(index), index));

				return this.list[realIndex];
			}

			/// <summary>
			/// Creates the element that wraps an item.
			/// </summary>
			internal virtual Element CreateItemElement(object value, ElementState state)
			{
				return new Element { Value = value, State = state };
			}

			/// <summary>
			/// Returns the position in the inner list of the item at the public <paramref name="index"/>, skipping the deleted items.
			/// </summary>
			internal int GetRealIndex(int index)
			{
				lock (this)
				{
					if (!this.hasDeletedItems || index < 0)
						return index;

					var count = this.list.Count;
					var visible = -1;
					for (var i = 0; i < count; i++)
					{
						if (!this.list[i].Deleted && ++visible == index)
							return i;
					}

					// past the end: an index that fails the range checks.
					return count + index - visible;
				}
			}

			/// <summary>
			/// Marks all the items to be rendered again.
			/// </summary>
			internal void Refresh()
			{
				if (this.list.Count > 0)
				{
					this.IsNew = true;
					this.IsDirty = true;
					this.owner.Update();
				}
			}

			/// <summary>
			/// Returns the indexes of the selected items.
			/// </summary>
			internal int[] GetSelectedIndices()
			{
				lock (this)
				{
					var selection = new List<int>();
					var index = -1;
					foreach (var element in this.list)
					{
						if (element.Deleted)
							continue;

						index++;
						if (element.Selected)
							selection.Add(index);
					}
					return selection.ToArray();
				}
			}

			/// <summary>
			/// Selects exactly the items at the specified indexes.
			/// </summary>
			/// <returns>true when the selection has changed.</returns>
			internal bool SetSelectedIndices(IEnumerable<int> indices)
			{
				var selection = new HashSet<int>(indices);
				var changed = false;

				lock (this)
				{
					var index = -1;
					foreach (var element in this.list)
					{
						if (element.Deleted)
							continue;

						index++;
						var selected = selection.Contains(index);
						if (element.Selected != selected)
						{
							element.Selected = selected;
							changed = true;
						}
					}
				}

				return changed;
			}

			/// <summary>
			/// Renders the changes since the last render: the deleted, modified and added items, or all the items
			/// after a clear. The indexes refer to the inner list, which still contains the deleted items.
			/// </summary>
			/// <returns>The changes to send to the client, or null when nothing has changed.</returns>
			internal object Render()
			{
				lock (this)
				{
					var isNew = this.IsNew || ((IWisejComponent)this.owner).IsNew;
					if (!isNew && !this.IsDirty)
						return null;

					dynamic items = new DynamicObject();
					if (isNew)
						items.clear = true;

					var deleted = new List<int>();
					var added = new List<object>();
					var modified = new List<object>();
					for (var i = 0; i < this.list.Count; i++)
					{
						var element = this.list[i];
						if (element.Deleted)
						{
							// an item added and deleted before a render never reached the client.
							if (!element.New && !isNew)
								deleted.Add(i);
						}
						else if (isNew || element.New || element.Modified)
						{
							dynamic render = this.owner.RenderItem(element.Value);
							render.index = i;

							if (element.Modified && !element.New && !isNew)
								modified.Add(render);
							else
								added.Add(render);

							element.State &= ~(ElementState.New | ElementState.Modified);
						}
					}

					if (deleted.Count > 0)
						items.deleted = deleted;

					if (modified.Count > 0)
						items.modified = modified;

					if (added.Count > 0)
						items.added = added;

					// the deleted items are removed once the client has been told.
					if (this.hasDeletedItems)
					{
						this.list.RemoveAll(o => o.Deleted);
						this.listCount = this.list.Count;
						this.hasDeletedItems = false;
					}

					this.IsNew = false;
					this.IsDirty = false;

					return items;
				}
			}

			private void CheckNoDataSource()
			{
				if (this.owner.DataSource != null)
					throw new ArgumentException(SR.GetString("DataSourceLocksItems"));
			}

			#region IList

			int IList.Add(object value)
			{
				return Add(value);
			}

			void IList.Insert(int index, object value)
			{
				Insert(index, value);
			}

			void IList.Remove(object value)
			{
				Remove(value);
			}

			bool IList.IsFixedSize
			{
				get { return false; }
			}

			bool ICollection.IsSynchronized
			{
				get { return false; }
			}

			object ICollection.SyncRoot
			{
				get { return this; }
			}

			void ICollection.CopyTo(Array array, int index)
			{
				foreach (var element in this.list)
				{
					if (!element.Deleted)
						array.SetValue(element.Value, index++);
				}
			}

			#endregion

			/// <summary>
			/// Wraps an item with its selection and the changes not rendered yet.
			/// </summary>
			internal class Element
			{
				public object Value;
				public ElementState State;

				public bool New
				{
					get { return (this.State & ElementState.New) != 0; }
				}

				public bool Selected
				{
					get { return (this.State & ElementState.Selected) != 0; }
					set { SetState(ElementState.Selected, value); }
				}

				public bool Modified
				{
					get { return (this.State & ElementState.Modified) != 0; }
					set { SetState(ElementState.Modified, value); }
				}

				public bool Deleted
				{
					get { return (this.State & ElementState.Deleted) != 0; }
					set { SetState(ElementState.Deleted, value); }
				}

				private void SetState(ElementState flag, bool value)
				{
					if (value)
						this.State |= flag;
					else
						this.State &= ~flag;
				}
			}

			/// <summary>
			/// Specifies the state of an element of the list.
			/// </summary>
			[Flags]
			internal enum ElementState
			{
				None = 0,
				New = 1,
				Selected = 2,
				Deleted = 4,
				Modified = 8
			}
		}

		#endregion

		#region SelectedIndexCollection

		/// <summary>
		/// Represents the read-only collection of the indexes of the selected items in a <see cref="ListBox"/>.
		/// </summary>
		[ApiCategory("Lists & Grids/ListBox")]
		public class SelectedIndexCollection : IList
		{
			private ListBox owner;

			internal SelectedIndexCollection(ListBox owner)
			{
				this.owner = owner;
			}

			private int[] Indices
			{
				get { return this.owner.HasItems ? this.owner.Items.GetSelectedIndices() : new int[0]; }
			}

			/// <summary>
			/// Gets the number of selected items.
			/// </summary>
			public int Count
			{
				get { return this.Indices.Length; }
			}

			/// <summary>
			/// Gets a value indicating whether the collection is read-only.
			/// </summary>
			public bool IsReadOnly
			{
				get { return true; }
			}

			/// <summary>
			/// Gets the index of the item at the specified position in the selection.
			/// </summary>
			/// <param name="index">The position in the selection.</param>
			public int this[int index]
			{
				get
				{
					var indices = this.Indices;
					if (index < 0 || index >= indices.Length)
						throw new ArgumentOutOfRangeException(nameof(index), SR.GetString("InvalidArgument", nameof(index), index));

					return indices[index];
				}
			}

			/// <summary>
			/// Determines whether the item at the specified index is selected.
			/// </summary>
			/// <param name="selectedIndex">The index of the item.</param>
			public bool Contains(int selectedIndex)
			{
				return IndexOf(selectedIndex) != -1;
			}

			/// <summary>
			/// Returns the position in the selection of the item at the specified index, or -1 when the item is not selected.
			/// </summary>
			/// <param name="selectedIndex">The index of the item.</param>
			public int IndexOf(int selectedIndex)
			{
				return Array.IndexOf(this.Indices, selectedIndex);
			}

			/// <summary>
			/// Copies the selected indexes to an array.
			/// </summary>
			/// <param name="destination">The destination array.</param>
			/// <param name="index">The index in the destination array where the copy starts.</param>
			public void CopyTo(Array destination, int index)
			{
				this.Indices.CopyTo(destination, index);
			}

			/// <summary>
			/// Returns an enumerator over the selected indexes.
			/// </summary>
			public IEnumerator GetEnumerator()
			{
				return this.Indices.GetEnumerator();
			}

			#region IList

			object IList.this[int index]
			{
				get { return this[index]; }
				set { throw new NotSupportedException(SR.GetString("ListBoxSelectedIndexCollectionIsReadOnly")); }
			}

			bool IList.Contains(object value)
			{
				return value is int index && Contains(index);
			}

			int IList.IndexOf(object value)
			{
				return value is int index ? IndexOf(index) : -1;
			}

			int IList.Add(object value)
			{
				throw new NotSupportedException(SR.GetString("ListBoxSelectedIndexCollectionIsReadOnly"));
			}

			void IList.Insert(int index, object value)
			{
				throw new NotSupportedException(SR.GetString("ListBoxSelectedIndexCollectionIsReadOnly"));
			}

			void IList.Remove(object value)
			{
				throw new NotSupportedException(SR.GetString("ListBoxSelectedIndexCollectionIsReadOnly"));
			}

			void IList.RemoveAt(int index)
			{
				throw new NotSupportedException(SR.GetString("ListBoxSelectedIndexCollectionIsReadOnly"));
			}

			void IList.Clear()
			{
				throw new NotSupportedException(SR.GetString("ListBoxSelectedIndexCollectionIsReadOnly"));
			}

			bool IList.IsFixedSize
			{
				get { return true; }
			}

			bool ICollection.IsSynchronized
			{
				get { return false; }
			}

			object ICollection.SyncRoot
			{
				get { return this; }
			}

			#endregion
		}

		#endregion
	}
}

using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
#pragma warning disable CS0067
	///
	/// Displays a list of items together with check boxes
	/// next to each item. 
	/// 
	[ToolboxItem(true), ToolboxBitmap(typeof(System.Windows.Forms.CheckedListBox)), LookupBindingProperties]
	[SRDescription(nameof(SR.DescriptionCheckedListBox))]
	public class CheckedListBox : ListBox
	{

		///
		///  Contains the indices of the CheckedListBox's items which are currently checked.
		/// 
		CheckedIndexCollection _checkedIndices;

		///
		///  Contains the CheckedListBox's items which are currently checked.
		/// 
		CheckedObjectCollection _checkedItems;


		#region Constructors

		///  
		///  Initializes a new instance of CheckedListBox class.
		/// 
		public CheckedListBox()
		{
		}

		#endregion

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event System.EventHandler DataSourceChanged
		{
			add
			{
				base.DataSourceChanged += value;
			}
			remove
			{
				base.DataSourceChanged -= value;
			}
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event System.EventHandler DisplayMemberChanged
		{
			add
			{
				base.DisplayMemberChanged += value;
			}
			remove
			{
				base.DisplayMemberChanged -= value;
			}
		}

		///  
		///  Occurs when the check state of an item is about to change.
		///  
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.CheckedListBoxItemCheckDescr))]
		public new event ItemCheckEventHandler ItemCheck
		{
			add => AddHandler(nameof(ItemCheck), value);
			remove => RemoveHandler(nameof(ItemCheck), value);
		}

		///  
		///  Occurs after the check state of an item has changed.
		///  
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.CheckedListBoxItemCheckDescr))]
		public event ItemCheckEventHandler AfterItemCheck
		{
			add => AddHandler(nameof(AfterItemCheck), value);
			remove => RemoveHandler(nameof(AfterItemCheck), value);
		}

		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public new event System.EventHandler Click
		{
			add
			{
				base.Click += value;
			}
			remove
			{
				base.Click -= value;
			}
		}

		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public new event MouseEventHandler MouseClick
		{
			add
			{
				base.MouseClick += value;
			}
			remove
			{
				base.MouseClick -= value;
			}
		}

		#region Multiplexed Events

		#region Events for Generic Databinding

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event System.EventHandler ValueMemberChanged
		{
			add
			{
				base.ValueMemberChanged += value;
			}
			remove
			{
				base.ValueMemberChanged -= value;
			}
		}
		#endregion
		#endregion

		///  
		///  Raise the ItemCheck event.  Calls OnItemCheck handler on self, and
		///  dispatches the event to registered listeners.
		///  
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.CheckedListBoxItemCheckDescr))]
		protected virtual void OnItemCheck(ItemCheckEventArgs e)
		{
			((ItemCheckEventHandler)Events[nameof(ItemCheck)])?.Invoke(this, e);
		}

		///  
		///  Raise the AfterItemCheck event.  Calls OnAfterItemCheck handler on self, and
		///  dispatches the event to registered listeners.
		///  
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.CheckedListBoxItemCheckDescr))]
		protected virtual void OnAfterItemCheck(ItemCheckEventArgs e)
		{
			((ItemCheckEventHandler)Events[nameof(AfterItemCheck)])?.Invoke(this, e);
		}

		#region Public Properties

		///  
		///  Collection of indexes for currently checked items
		///  
		[Browsable(false),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CheckedIndexCollection CheckedIndices
		{
			get
			{
				if (_checkedIndices == null)
				{
					_checkedIndices = new CheckedIndexCollection(this);
				}
				return _checkedIndices;
			}
		}

		///  
		///  Collection of currently checked items
		///  
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public CheckedObjectCollection CheckedItems
		{
			get
			{
				if (_checkedItems == null)
				{
					_checkedItems = new CheckedObjectCollection(this);
				}
				return _checkedItems;
			}
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new object DataSource
		{
			get
			{
				return base.DataSource;
			}
			set
			{
				base.DataSource = value;
			}
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new string DisplayMember
		{
			get
			{
				return base.DisplayMember;
			}
			set
			{
				base.DisplayMember = value;
			}
		}

		///  
		///  Collection to store the items in a check list box.
		///  
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.ListBoxItemsDescr))]
		[Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Localizable(true)]
		[MergableProperty(false)]
		public new CheckedListBox.ObjectCollection Items
		{
			get
			{
				return (CheckedListBox.ObjectCollection)base.Items;
			}
		}

		///  
		///  Collection to store the items in a check list box.
		///  
		internal new CheckedListBox.ObjectCollection ItemsInternal
		{
			get
			{
				return (CheckedListBox.ObjectCollection)base.ItemsInternal;
			}
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new string ValueMember
		{
			get
			{
				return base.ValueMember;
			}
			set
			{
				base.ValueMember = value;
			}
		}

		///  
		///  Indicates whether the check state of an item is toggled when the item is clicked.
		///  
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.CheckedListBoxCheckOnClickDescr))]
		public bool CheckOnClick
		{
			get
			{
				return GetListControlState(LISTSTATE_CHECKONCLICK);
			}
			set
			{
				if (CheckOnClick != value)
				{
					// Update re-renders the control so the client picks up the new checkOnClick
					// value.
					SetListControlState(LISTSTATE_CHECKONCLICK, value);
					this.Update();
				}
			}
		}

		#endregion Public Properties

		#region Protected Methods

		///  
		///  Creates the collection that holds the items of this control.
		///  
		protected override ListBox.ObjectCollection CreateItemCollection()
		{
			return new CheckedListBox.ObjectCollection(this);
		}

		#endregion Protected methods

		#region Public Methods

		///  
		///  Gets the current check state of the item at the specified index.
		///  
		///  The index to the item to retrieve the check state from.
		public CheckState GetItemCheckState(int index)
		{
			// Bounds are checked against the visible item count; the collection then maps the
			// index to its own list.
			if (index < 0 || ItemsInternal == null || index >= ItemsInternal.Count)
			{
				throw new System.ArgumentOutOfRangeException("index", SR.GetString(SR.IndexOutOfRange, index));
			}
			return Items.GetCheckState(index);
		}

		///  
		///  Checks to see if the item at index i is in a checked state
		///  
		///  The index of a specific item to check for its check state. 
		public bool GetItemChecked(int index)
		{
			// Any state other than Unchecked counts as checked, so Indeterminate returns true
			// here.
			return (GetItemCheckState(index) != 0);
		}

		///  
		///  Sets the specified value as the check state of the specified index.
		///  
		///  The index of the item to set checkState to. 
		///  The new checkState value for the item at the specified index. 
		public void SetItemCheckState(int index, CheckState value)
		{
			if (index < 0 || ItemsInternal == null || index >= ItemsInternal.Count)
			{
				throw new System.ArgumentOutOfRangeException("index", SR.GetString(SR.IndexOutOfRange, index));
			}

			// Read the stored state before anything else; when it already equals the requested
			// value the method returns without raising ItemCheck or AfterItemCheck and without
			// touching the browser.
			CheckState oldValue = Items.GetCheckState(index);
			if (oldValue != value)
			{
				// The args carry the requested value as NewValue; ItemCheck handlers may replace
				// it, and that replaced value, not the requested one, is what gets stored.
				ItemCheckEventArgs e = new ItemCheckEventArgs(index, value, oldValue);
				OnItemCheck(e);
				// The state is stored between the two events, so ItemCheck handlers still see the
				// old state through GetItemCheckState and AfterItemCheck handlers see the new one.
				Items.SetCheckState(index, e.NewValue);
				OnAfterItemCheck(e);
				// When a handler changed NewValue, the browser already shows the value the user
				// asked for, so the checked items are pushed back explicitly to bring the client
				// in line with the stored state.
				if (value != e.NewValue)
				{
					Update("checkedItems");
				}
				else
				{
					Update();
				}
			}
		}

		///  
		///  Sets the specified value as the check state of the specified index.
		///  
		///  The index of the item to set checkState to. 
		///  The new checkState value for the item at the specified index. 
		public void SetItemChecked(int index, bool value)
		{
			SetItemCheckState(index, value ? CheckState.Checked : CheckState.Unchecked);
		}


		#endregion Public Methods

		#region Web Methods

		private void ProcessItemCheckChangedWebEvent(WisejEventArgs e)
		{
			dynamic data = e.Parameters.Item;

			// Missing index or state values fall back to -1 and false; a missing index makes the
			// event a no-op, while a missing state unchecks the item.
			int index = data.index ?? -1;
			bool value = data.state ?? false;

			// The browser only sends true or false here, so an indeterminate state can never
			// arrive from the client; it goes through SetItemChecked and so raises ItemCheck and
			// AfterItemCheck like a code change.
			if (index > -1)
				SetItemChecked(index, value);
		}

		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "itemCheckChanged":
					ProcessItemCheckChangedWebEvent(e);
					break;

				default:
					base.OnWebEvent(e);
					break;
			}
		}

		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender(config);

			// shortcut.
			var @this = (IWisejControl)this;

			config.className = "wisej.web.CheckedListBox";

			// Check state and the client event are not rendered in design mode.
			if (!@this.DesignMode)
			{
				config.checkOnClick = CheckOnClick;

				if (ItemsInternal != null)
				{
					// Only items that are not unchecked are sent; see RenderCheckState for the
					// shape of each entry.
					config.checkedItems = Items.RenderCheckState();
				}
				// Registers the itemCheckChanged event with the client so that check changes in
				// the browser come back through OnWebEvent.
				config.wiredEvents.Add("itemCheckChanged(Item)");
			}
		}


		#endregion
		#region Public Class ObjectCollection

		///  
		///  Represents the collection of items contained in a CheckedListBox.
		/// 
		public class ObjectCollection : ListBox.ObjectCollection
		{
			private CheckedListBox owner;

			public ObjectCollection(CheckedListBox owner) : base(owner)
			{
				this.owner = owner;
			}

			///  
			///  Adds an item to the check list box. 
			///  
			/// The object to add to the check list box.
			/// If true, the object will displayed checked; otherwise, the item will displayed unchecked. 
			/// 
			/// The returned value is the index in the collection of where the item was added.
			/// Note, if the Sorted property value is set to true, the returned value will be -1.
			/// 
			public int Add(object item, bool isChecked)
			{
				return Add(item, isChecked ? CheckState.Checked : CheckState.Unchecked);
			}

			///  
			///  Adds an item to the check list box. 
			///  
			/// The object to add to the check list box.
			/// One of the CheckState Values.
			/// 
			/// The returned value is the index in the collection of where the item was added.
			/// Note, if the Sorted property value is set to true, the returned value will be -1.
			/// 
			public int Add(object item, CheckState check)
			{
				int index = Add(item);

				// Add with Sorted set returns -1 per the remarks above, so the position of the
				// inserted item is looked up before its check state is set.
				int position = index < 0 ? IndexOf(item) : index;
				owner.SetItemCheckState(position, check);

				return index;
			}

			///  
			/// Allow creation of new Elements so that proper owner property is set.[to be overriden]
			/// 
			internal override ListBox.ObjectCollection.Element CreateItemElement(object value, ListBox.ObjectCollection.ElementState state)
			{
				// Returns the check-aware Element subtype so every item stored by this collection
				// can hold a CheckState, which the casts in GetCheckState and SetCheckState rely
				// on.
				var element = new Element();
				element.Value = value;
				element.State = state;

				return element;
			}

			private Element CreateItemElement(object value, ListBox.ObjectCollection.ElementState state, bool @checked)
			{
				Element element = (Element)CreateItemElement(value, state);
				// A new element's state is either Checked or Unchecked; this overload never yields
				// Indeterminate.
				element.CheckState = (@checked) ? CheckState.Checked : CheckState.Unchecked;
				return element;
			}

			///
			///
			///                     Retrieves the checked objects in this collection.
			///                 
			internal IEnumerable<Element> GetChecked()
			{
				// Elements marked Deleted are still in the internal list; they are skipped so the
				// checked views match the visible items.
				return ((IEnumerable)list).Cast<Element>().Where(o => o.CheckState == CheckState.Checked && o.Deleted == false);
			}


			internal CheckState GetCheckState(int index)
			{
				// GetRealIndex maps the visible index to a position in the internal list, which
				// may also hold deleted elements, so the bounds check runs after the mapping.
				index = GetRealIndex(index);
				if (index < 0
					|| index >= list.Count)
				{
					throw new System.ArgumentOutOfRangeException("index", SR.GetString(SR.InvalidArgument, "index", index));
				}
				CheckState checkState = ((Element)list[index]).CheckState;
				return checkState;
			}

			internal void SetCheckState(int index, CheckState checkState)
			{
				// Same index mapping as GetCheckState; this only stores the value and raises no
				// events and no client update, so callers outside SetItemCheckState bypass
				// ItemCheck.
				index = GetRealIndex(index);
				if (index < 0
					|| index >= list.Count)
				{
					throw new System.ArgumentOutOfRangeException("index", SR.GetString(SR.InvalidArgument, "index", index));
				}
				((Element)list[index]).CheckState = checkState;
			}

			/// <summary>
			/// Gets the render value for all the checked items.
			/// </summary>
			internal dynamic RenderCheckState()
			{
				// Returning null instead of an empty list for an empty collection.
				if (list.Count == 0)
					return null;

				var count = list.Count;
				var result = new List<object>();

				for (int i = 0; i < count; i++)
				{
					// The index sent is the position in the internal list, not a value from
					// GetRealIndex, and every element is visited, including deleted ones.
					var element = (Element)list[i];
					// Example: states Checked, Unchecked, Indeterminate give [{index 0, state
					// "true"}, {index 2, state null}]; a null state marks the indeterminate item.
					if (element.CheckState != CheckState.Unchecked)
						result.Add(new
						{
							index = i,
							state = element.CheckState == CheckState.Checked ? "true" : null
						});
				}

				return result;
			}

			#region Public Class Item

			// Overriding Elements to store a checkbox with each item
			internal class Element : ListBox.ObjectCollection.Element
			{
				public CheckState CheckState;

				///  
				/// Create a new ObjectCollection element..
				/// 
				public Element() : base()
				{
				}
			}
			#endregion

		}
		#endregion Public Class ObjectCollection

		#region Public Class CheckedObjectCollection
		///  
		///  Encapsulates a collection of the currently checked items.
		///  
		public class CheckedObjectCollection : IList
		{
			/// <summary>
			/// A shared empty array returned when there are no items, so callers can always
			/// enumerate without a null check.
			/// </summary>
			private static ObjectCollection.Element[] EMPTY = new ObjectCollection.Element[0];

			private CheckedListBox owner;

			public CheckedObjectCollection(CheckedListBox owner)
			{
				this.owner = owner;
			}

			/// <summary>
			/// Computed afresh on every access, so Count, the indexer and IndexOf each walk the
			/// whole item list and always reflect the current states.
			/// </summary>
			private IEnumerable<ObjectCollection.Element> CheckedItems
			{
				get
				{
					// Only items in the Checked state are listed; Indeterminate items are left
					// out, unlike GetItemChecked.
					if (owner.ItemsInternal == null
						|| owner.ItemsInternal.Count == 0)
					{
						return EMPTY;
					}

					return owner.ItemsInternal.GetChecked();
				}
			}

			///  
			///  Returns the number of checked items.
			///  
			public int Count
			{
				get
				{
					return CheckedItems.Count();
				}
			}

			public bool IsReadOnly
			{
				get
				{
					return true;
				}
			}

			///  
			///  Returns the checked items collection indexed by number.
			///  
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
			public object this[int index]
			{
				get
				{
					// Linear scan to the position among checked items; an index out of range,
					// negative included, yields null instead of throwing.
					int count = 0;
					foreach (ObjectCollection.Element checkedItem in CheckedItems)
					{
						if (count++ == index)
						{
							return checkedItem.Value;
						}
					}
					return null;
				}
				set
				{
					throw new System.NotSupportedException(SR.GetString(SR.CheckedListBoxCheckedItemCollectionIsReadOnly));
				}
			}

			///  
			///  Returns whether the item is in the checked items collection.
			///  
			public bool Contains(object item)
			{
				var checkedItems = CheckedItems;
				if (checkedItems.Count() == 0)
				{
					return false;
				}
				foreach (ObjectCollection.Element checkedItem in checkedItems)
				{
					// Matching uses object.Equals on item values, so with duplicate equal items
					// the first checked one wins.
					if (object.Equals(item, checkedItem.Value))
					{
						return true;
					}
				}

				return false;
			}

			///  
			///  Copies the checked item collection to a destination array.
			///  
			public void CopyTo(System.Array array, int index)
			{
				// No bounds check on the destination; the array throws if it has too few slots
				// after index.
				foreach (ObjectCollection.Element checkedItem in CheckedItems)
				{
					array.SetValue(checkedItem.Value, index++);
				}
			}

			public IEnumerator GetEnumerator()
			{
				return CheckedItems.Select(o => o.Value).GetEnumerator();
			}

			///  
			///  Returns the position of the specified item in the checked items collection.
			///  
			///  The object to locate in the collection.
			/// Position of the object in the collection (an integer), or  if object is not present.
			public int IndexOf(object item)
			{
				// Example: with items A, B, C where A and C are checked, IndexOf(C) returns 1, its
				// position among checked items, not its item index 2.
				int count = 0;

				foreach (ObjectCollection.Element checkedItem in CheckedItems)
				{
					if (object.Equals(checkedItem.Value, item))
					{
						return count;
					}
					count++;
				}
				return -1;
			}

			int IList.Add(object value)
			{
				throw new System.NotSupportedException(SR.GetString(SR.CheckedListBoxCheckedItemCollectionIsReadOnly));
			}

			void IList.Clear()
			{
				throw new System.NotSupportedException(SR.GetString(SR.CheckedListBoxCheckedItemCollectionIsReadOnly));
			}

			void IList.Insert(int index, object value)
			{
				throw new System.NotSupportedException(SR.GetString(SR.CheckedListBoxCheckedItemCollectionIsReadOnly));
			}

			void IList.Remove(object value)
			{
				throw new System.NotSupportedException(SR.GetString(SR.CheckedListBoxCheckedItemCollectionIsReadOnly));
			}

			void IList.RemoveAt(int index)
			{
				throw new System.NotSupportedException(SR.GetString(SR.CheckedListBoxCheckedItemCollectionIsReadOnly));
			}

			bool ICollection.IsSynchronized
			{
				get
				{
					return false;
				}
			}

			object ICollection.SyncRoot
			{
				get
				{
					return this;
				}
			}

			bool IList.IsFixedSize
			{
				get
				{
					return true;
				}
			}
		}
		#endregion Public Class CheckedObjectCollection

		#region Public Class CheckedIndexCollection

		///  
		///  Encapsulates a collection of the checked indices.
		///  
		public class CheckedIndexCollection : IList
		{
			private static ObjectCollection.Element[] EMPTY = new ObjectCollection.Element[0];

			private CheckedListBox owner;

			public CheckedIndexCollection(CheckedListBox owner)
			{
				this.owner = owner;
			}

			/// <summary>
			/// Same rules as CheckedObjectCollection.CheckedItems: Checked state only, deleted
			/// elements skipped, recomputed on each access.
			/// </summary>
			private IEnumerable<ObjectCollection.Element> CheckedItems
			{
				get
				{
					if (owner.ItemsInternal == null
						|| owner.ItemsInternal.Count == 0)
					{
						return EMPTY;
					}

					return owner.ItemsInternal.GetChecked();
				}
			}

			///  
			///  Returns the number of checked indices.
			///  
			public int Count
			{
				get
				{
					return CheckedItems.Count();
				}
			}

			public bool IsReadOnly
			{
				get
				{
					return true;
				}
			}

			///  
			///  Returns the checked indices collection indexed by number.
			///  
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
			public int this[int index]
			{
				get
				{
					int count = 0;
					foreach (ObjectCollection.Element checkedItem in CheckedItems)
					{
						if (count++ == index)
						{
							// Looks up the position with the Element itself rather than its Value.
							return owner.Items.IndexOf(checkedItem);
						}
					}
					// An out-of-range position returns -1 instead of throwing.
					return -1;
				}
			}

			///  
			///  Returns whether the item is in the checked indices collection.
			///  
			public bool Contains(int index)
			{
				return (IndexOf(index) > -1);
			}

			///  
			///  Copies the checked item collection to a destination array.
			///  
			public void CopyTo(System.Array array, int index)
			{
				foreach (ObjectCollection.Element checkedItem in CheckedItems)
				{
					array.SetValue(owner.Items.IndexOf(checkedItem), index++);
				}
			}

			public IEnumerator GetEnumerator()
			{
				return CheckedItems.Select(o => owner.Items.IndexOf(o)).GetEnumerator();
			}

			///  
			///  Returns the position of the item at the specified index.
			///  
			///  The object to locate in the collection.
			/// Position of the object in the collection (an integer), or  if object is not present.
			public int IndexOf(int index)
			{
				// Any index outside the item range, or an empty list, gives -1, so Contains
				// returns false instead of throwing.
				if (index < 0
					|| owner.ItemsInternal == null
					|| owner.ItemsInternal.Count == 0
					|| index >= owner.ItemsInternal.Count)
				{
					return -1;
				}

				int count = 0;
				// The item is matched by value, so when equal values appear at several indices the
				// result follows the first checked match, not necessarily this index.
				object itemFromIndex = owner.Items[index];
				foreach (ObjectCollection.Element checkedItem in CheckedItems)
				{
					if (object.Equals(itemFromIndex, checkedItem.Value))
					{
						return count;
					}
					count++;
				}
				return -1;
			}

			bool IList.Contains(object index)
			{
				// Non-int arguments, boxed longs included, are treated as absent instead of
				// throwing.
				if (!(index is int))
				{
					return false;
				}
				var i = (int)index;
				return this.Contains(i);
			}

			/// <summary>
			/// Like IList.Contains, only a boxed int is looked up; anything else gives -1.
			/// </summary>
			int IList.IndexOf(object index)
			{
				if (!(index is int))
				{
					return -1;
				}
				var i = (int)index;
				return this.IndexOf(i);
			}

			object IList.this[int index]
			{
				get
				{
					return this[index];
				}
				set
				{
					throw new System.NotSupportedException(SR.GetString(SR.CheckedListBoxCheckedIndexCollectionIsReadOnly));
				}
			}

			int IList.Add(object value)
			{
				throw new System.NotSupportedException(SR.GetString(SR.CheckedListBoxCheckedIndexCollectionIsReadOnly));
			}

			void IList.Insert(int index, object value)
			{
				throw new System.NotSupportedException(SR.GetString(SR.CheckedListBoxCheckedIndexCollectionIsReadOnly));
			}

			void IList.Clear()
			{
				throw new System.NotSupportedException(SR.GetString(SR.CheckedListBoxCheckedIndexCollectionIsReadOnly));
			}

			void IList.Remove(object value)
			{
				throw new System.NotSupportedException(SR.GetString(SR.CheckedListBoxCheckedIndexCollectionIsReadOnly));
			}

			void IList.RemoveAt(int index)
			{
				throw new System.NotSupportedException(SR.GetString(SR.CheckedListBoxCheckedIndexCollectionIsReadOnly));
			}

			bool ICollection.IsSynchronized
			{
				get
				{
					return false;
				}
			}

			object ICollection.SyncRoot
			{
				get
				{
					return this;
				}
			}

			bool IList.IsFixedSize
			{
				get
				{
					return true;
				}
			}
		}

		#endregion Public Class CheckedIndexCollection
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Security.Permissions;
using System.ComponentModel;
using System.ComponentModel.Design;
using Wisej.Core;
using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a Windows up-down control that displays string values.
	/// </summary>
	[ToolboxItem(true)]
	[DefaultProperty("Items"), DefaultEvent("SelectedItemChanged"), DefaultBindingProperty("SelectedItem")]
	[Designer("Wisej.Design.DomainUpDownDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	[ToolboxBitmap(typeof(System.Windows.Forms.DomainUpDown))]
	[SRDescription("DescriptionDomainUpDown")]
	public class DomainUpDown : UpDownBase
	{
		/// <summary>
		/// Represents a Windows collection of items listed in a domain up-down control.
		/// </summary>
		public class DomainUpDownItemCollection : IList
		{

			internal bool IsDirty { get; set; }
			private DomainUpDown owner;

			private Wisej.Core.SynchronizedList<object> items;

			/// <summary>
			/// Initializes a new instance of the DomainUpDown.DomainUpDownItemCollection class.
			/// </summary>
			public DomainUpDownItemCollection(DomainUpDown owner)
			{
				this.owner = owner;
				IsDirty = true;

				items = new Wisej.Core.SynchronizedList<object>(syncLock: this);

			}

			/// <summary>
			/// Gets the number of items in the collection.
			/// </summary>
			public int Count => items.Count;

			/// <summary>
			/// Gets a value indicating whether the DomainUpDown.DomainUpDownItemCollection
			/// is read-only.
			/// </summary>
			public bool IsReadOnly => false;

			/// <summary>
			/// Gets or sets the item at the specified index.
			/// </summary>
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public Object this[int index]
			{
				get { return items[index]; }
				set
				{
					items[index] = value;

					IsDirty = true;
					owner.Update();
				}
			}

			/// <summary>
			/// Clears IsDirty, so the item list is sent to the browser only on the first render or
			/// after a change. Items must not be null here, because ToString is called on each one.
			/// </summary>
			internal object Render()
			{
				lock (this)
				{
					IsDirty = false;
					var items = new List<string>();
					foreach (var item in this.items)
						items.Add(item.ToString());
					return items;
				}
			}

			/// <summary>
			/// Removes all the items from the collection.
			/// </summary>
			public virtual void Clear()
			{
				items.Clear();

                IsDirty = true;
				owner.Update();

				// The selection is cleared after the update so that SelectedItemChanged fires with
				// an empty list already in place.
				owner.SelectedIndex = -1;
			}

            internal void Sort()
            {
                // A null item sorts before everything else. Items are compared by their ToString
                // text using the current culture, case-sensitively, so the order can change with
                // the thread culture.
                items.Sort((x, y) => ReferenceEquals(x, y) ? 0 : (x == null ? -1 : (y == null ? 1 : string.Compare(x.ToString(), y.ToString(), false, System.Globalization.CultureInfo.CurrentCulture))));

                IsDirty = true;
                owner.Update();
            }

            /// <summary>
            /// Adds a new item to the list, and returns that items number in the list.
            /// </summary>
            public int Add(Object item)
            {
                items.Add(item);

                // Sorting after adding means the returned Count - 1 is where the item was
                // appended, not necessarily where it ends up.
                if (owner.Sorted)
                    owner.SortItems();

                IsDirty = true;
				owner.Update();

				return items.Count - 1;
			}

			/// <summary>
			/// Adds an array of objects to the collection.
			/// </summary>
			/// <param name="items"></param>
			public void AddRange(object[] items)
			{
				if (items == null)
					throw new ArgumentNullException("items");

				if (items.Length > 0)
				{
					this.items.AddRange(items);

                    if (owner.Sorted)
						owner.SortItems();

                    IsDirty = true;
					owner.Update();
				}
			}

			/// <summary>
			/// Inserts an item to the collection at the specified index.
			/// </summary>
			public void Insert(int index, Object item)
			{
				items.Insert(index, item);

				// With Sorted set, the requested index is not kept once the list is re-sorted.
				if (owner.Sorted)
					owner.SortItems();

                IsDirty = true;
				owner.Update();
			}

			/// <summary>
			/// Removes an item from the collection.
			/// </summary>
			public void Remove(Object item)
			{
				int index = IndexOf(item);
				if (index == -1)
					throw new ArgumentOutOfRangeException("item", SR.GetString("InvalidArgument", "item", item));

				// RemoveAt already marks the list dirty and updates the owner, so the following
				// lines repeat that work.
				RemoveAt(index);

                IsDirty = true;
				owner.Update();
			}

			/// <summary>
			/// Returns the zero-based index of the specified item in the collection.
			/// </summary>
			public int IndexOf(Object item)
			{
				return items.IndexOf(item);
			}

			/// <summary>
			/// Determines whether a specified item is located in the collection.
			/// </summary>
			public bool Contains(Object item)
			{
				return items.Contains(item);
			}

			/// <summary>
			/// Removes an item at the specified index from the collection.
			/// </summary>
			public void RemoveAt(int index)
			{
				items.RemoveAt(index);

                IsDirty = true;
				owner.Update();

				// Removing an item below the selection shifts the selected entry down by one.
				// Removing the selected item itself clears the selection, but Text keeps its last
				// value because SelectedIndex only writes Text for indexes above -1.
				if (index < owner.SelectedIndex)
				{
					if (owner.SelectedIndex > -1)
						owner.SelectedIndex--;
				}
				else if (index == owner.SelectedIndex)
					owner.SelectedIndex = -1;
			}
            #region IEnumerable Members

            /// <summary>
            /// Returns an enumerator that can iterate through the items in the collection.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                return items.GetEnumerator();
            }

            #endregion

            bool IList.IsFixedSize => false;
            bool ICollection.IsSynchronized => false;
            object ICollection.SyncRoot => this;
            void ICollection.CopyTo(Array array, int index) => ((ICollection)items).CopyTo(array, index);

        }

        private DomainUpDownItemCollection _items;
		/// <summary>
		/// Keep the selection in step with Items: -1 or a valid index.
		/// </summary>
		private
		bool _sorted;
		private int _selectedIndex = -1;
		/// <summary>
		/// Initializes a new instance of the DomainUpDown class.
		/// </summary>
		public DomainUpDown()
		{
			Text = "";
		}

		/// <summary>
		/// Occurs when the padding inside the control changes.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler PaddingChanged
		{
			add { base.PaddingChanged += value; }
			remove { base.PaddingChanged -= value; }
		}

		/// <summary>
		/// Occurs when the System.Windows.Forms.DomainUpDown.SelectedItem
		/// property has changed.
		/// </summary>
		[SRCategory("CatBehavior"), SRDescription("DomainUpDownOnSelectedItemChangedDescr")]
		public event EventHandler SelectedItemChanged
		{
			add
			{
				AddHandler(nameof(SelectedItemChanged), value);
			}
			remove
			{
				RemoveHandler(nameof(SelectedItemChanged), value);
			}
		}

		/// <summary>
		/// Occurs when the System.Windows.Forms.DomainUpDown.Sorted property changes.
		/// </summary>
		[SRCategory("CatBehavior"), SRDescription("SortedChangedEventDescr")]
		public event EventHandler SortedChanged
		{
			add
			{
				AddHandler(nameof(SortedChanged), value);
			}
			remove
			{
				RemoveHandler(nameof(SortedChanged), value);
			}
		}

        /// <summary>
        /// Raised when the SelectedItem property changes.
        /// </summary>
        protected virtual void OnSelectedItemChanged(EventArgs e)
		{
			((EventHandler)Events[nameof(SelectedItemChanged)])?.Invoke(this, e);
		}

        /// <summary>
        /// Raised when the Sorted property changes.
        /// </summary>
        protected virtual void OnSortedChanged(EventArgs e)
		{
			((EventHandler)Events[nameof(SortedChanged)])?.Invoke(this, e);
		}

        /// <summary>
        /// Bound to the Text property in the base class, this allows the
        /// class to resolve a string value to the associated object in the Items
        /// list before it calls the parent's Text setter.
        /// </summary>
        public override string Text
		{
			set
			{
				// The search starts at the current selection, so when several items share the same
				// text the match nearest after it wins. Unmatched text is kept as typed and the
				// selection drops to -1.
				int attemptedIndex = FindItem(value, SelectedIndex);
				if (attemptedIndex < 0)
				{ // there is no valid item in the collection that matches the text.
					base.Text = value;
				}
				SelectedIndex = attemptedIndex;
			}
			get
			{
				return base.Text;
			}
		}

		/// <summary>
		/// Gets the collection of items contained in this control.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor)), Localizable(true)]
		[SRCategory("CatData"), SRDescription("DomainUpDownItemsDescr")]
		public DomainUpDownItemCollection Items
		{
			get
			{
                if (_items == null)
                {
                    _items = new DomainUpDownItemCollection(this);
                }
                return _items;
			}
		}

		/// <summary>
		/// List sorted flag
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatBehavior"), SRDescription("DomainUpDownSortedDescr")]
		public bool Sorted
		{
			get
			{
				return _sorted;
			}
			set
			{
				// Turning Sorted off leaves the current order as it is. Only turning it on sorts
				// the list.
				if (_sorted != value)
				{
					_sorted = value;
					SortItems();
					this.Update();
					OnSortedChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the index of the currently selected item in the control.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(-1)]
		[SRCategory("CatAppearance"), SRDescription("DomainUpDownSelectedIndexDescr")]
		public int SelectedIndex
		{
			get
			{
				return _selectedIndex;
			}
			set
			{
				// -1 means no selection. Anything else must be a valid index in Items, so setting
				// this before the items are added throws.
				if (value < -1 || value >= Items.Count)
				{
					throw new ArgumentOutOfRangeException("SelectedIndex", SR.GetString("InvalidArgument", "SelectedIndex", value));
				}

                if (_selectedIndex != value)
				{
					_selectedIndex = value;
					if (value > -1)
					{
						// Text is written through the base setter so the item lookup in the Text
						// override is not run again.
						base.Text = Items[value].ToString();
					}
					OnSelectedItemChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the currently selected item in the control.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription("DomainUpDownSelectedItemDescr")]
		public object SelectedItem
		{
			get
			{
				if (SelectedIndex == -1)
				{
					return null;
				}
				return Items[SelectedIndex];
			}
			set
			{
                if (value == null)
				{
					SelectedIndex = -1;
                    return;
                }

				for (int i = 0; i < Items.Count; i++)
				{
					// Matching uses Equals on the item objects, not their text. A value that is
					// not in the list leaves the selection unchanged and throws nothing.
					if (value.Equals(Items[i]))
					{
						SelectedIndex = i;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets padding within the control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Padding Padding
		{
			// Padding always reads as empty, and anything assigned to it is discarded.
			get { return Padding.Empty; }
			set { }
		}

		/// <summary>
		/// Gets the default size of the control.
		/// </summary>
		protected override Size DefaultSize
		{
			get
			{
				// Only the height comes from the preferred size. The width stays fixed at 120.
				Size size = GetPreferredSizeCore(Size.Empty);
				return new Size(120, size.Height);
			}
		}

		/// <summary>
		/// Sorts this control's item list.
		/// </summary>
		private void SortItems()
		{
			if (_items != null && Sorted)
            {
                _items.Sort();
				// After a sort the same text may sit at a new position, so the selection is looked
				// up again by text instead of keeping the old index.
				SelectedIndex = FindItem(Text, _selectedIndex);
			}
		}

		/// <summary>
		/// Searches for the specified string beginning with the starting index. If there
		/// is a match, this routine returns the matching position.  If there is no match, then it returns -1.
		/// </summary>
		private int FindItem(string text, int startIndex)
		{
			if (_items == null)
				return -1;

			if (string.IsNullOrEmpty(text))
				return -1;

			if (_items.Count == 0)
				return -1;

			// Lock on the same collection object that Render locks, so the list is not re-rendered
			// halfway through a search.
			lock (Items)
            {
                // Normalize startIndex for -1 cases
                if (startIndex < 0)
                    startIndex = _items.Count - 1;

                // If the start index is at the top or bottom of the collection, we wrap around.
                if (startIndex >= _items.Count)
                    startIndex = 0;

                int pos = startIndex;

                // Each index is visited exactly once, wrapping past the end, so the loop always
                // ends even when nothing matches.
                do
                {

                    if (Items[pos].ToString().Equals(text))
                    {
                        return pos;
                    }

                    pos++;
                    if (pos >= _items.Count)
                    {
                        pos = 0;
                    }

                } while ((pos != startIndex));

                return -1;
            }
        }

        /// <summary>
        /// Provides some interesting info about this control in String form.
        /// </summary>
        public override string ToString()
		{
			return base.ToString() + ", Items.Count = " + Items.Count + ", SelectedIndex = " + SelectedIndex;
		}

		/// <summary>
		/// Processes the changeValue web event.
		/// </summary>
		/// <param name="e"></param>
		private void ProcessChangeValueWebEvent(WisejEventArgs e)
		{
			// Values from the browser are ignored while the control cannot be updated.
			if (!CanUpdate)
				return;

			// A value that is not a string arrives as null, which selects nothing.
			this.Text = e.Parameters.Value as string;
		}

		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "changeValue":
					ProcessChangeValueWebEvent(e);
					break;
				default:
					base.OnWebEvent(e);
					break;
			}
		}

		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			IWisejControl webControl = this;

			// widget info.
			config.className = "wisej.web.DomainUpDown";
			config.text = this.Text;

			if (!webControl.DesignMode)
			{
				if (_items != null)
				{
					// Sending the list only when it is new or dirty keeps repeated renders from
					// resending unchanged items.
					if (webControl.IsNew || _items.IsDirty)
					{
						config.items = _items.Render();
					}
				}
			}

			config.wiredEvents.Add("changeValue(Value)");
		}
	}
}

using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{

	/// <summary>
	/// Represents a collection of Desktop TaskBar items.
	/// </summary>
	[ApiCategory("Containers/Desktop")]
	[ListBindable(false)]
    [Editor("Wisej.Design.DesktopTaskBarItemCollectionEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public class DesktopTaskBarItemCollection : System.Collections.IList, System.Collections.ICollection, System.Collections.IEnumerable
	{

		Desktop owner;
        SynchronizedList<DesktopTaskBarItem> items;
		/// <summary>
        /// Initializes a new instance of the DesktopTaskBarItemCollection class.
		/// </summary>
        /// <param name="owner">
		/// Desktop that owns this DesktopTaskBarItemCollection.
		/// </param>
        public DesktopTaskBarItemCollection(Desktop owner)
		{
			if (owner == null)
				throw new ArgumentNullException("owner");

			this.owner = owner;
			this.IsNew = true;
            this.items = new SynchronizedList<DesktopTaskBarItem>(-1, null, this);
		}

        /// <summary>
        /// Gets or sets whether this DesktopTaskBarItemCollection is dirty.
        /// </summary>
        internal bool IsDirty {get; set;}

        /// <summary>
        /// Gets or sets whether this DesktopTaskBarItemCollection is new.
        /// </summary>
        internal bool IsNew { get; set; }

		/// <summary>
        /// Gets the number of DesktopTaskBarItems in the DesktopTaskBarItemCollection.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public int Count {
			get { return this.items.Count; }
		}

		/// <summary>
        /// Gets a value indicating whether the DesktopTaskBarItemCollection is read-only.
		/// </summary>
		/// <returns>
		/// true if the collection is read-only; otherwise, false.
		/// </returns>
		public virtual bool IsReadOnly {
			get { return false; }
		}

		/// <summary>
        /// Gets or sets the DesktopTaskBarItem with the specified index.
		/// </summary>
		/// <param name="index">
        /// The index of the DesktopTaskBarItem to get or set.
		/// </param>
        /// <returns>The DesktopTaskBarItem with the specified index.</returns>
        public virtual DesktopTaskBarItem this[int index] {
			get {
                return this.items[index];
			}
			set {
				if (value == null)
					throw new ArgumentNullException("value");

				// Assigning the item already stored at this index returns early, so the collection
				// is not marked dirty and the owner is not updated. This check reads items[index]
				// before the range check below, so an out-of-range index fails here first.
				if (this.items[index] == value)
					return;

				// An item may belong only to this owner or to none. An item already parented here
				// is accepted again, so the same item can end up in the list twice.
				var parent = value.Parent as Control;
				if (parent != this.owner && parent != null)
					throw new System.ArgumentException(SR.GetString("ObjectHasParent"), "value");

				if (index < 0 || index >= this.items.Count)
					throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));

                // The outgoing item is detached from the owner before the new one is attached and
                // stored, so only items held by the collection keep the owner as Parent.
                this.items[index].Parent = null;
				value.Parent = this.owner;

                this.items[index] = value;

				this.IsDirty = true;
				this.owner.Update();
			}
		}

        /// <summary>
        /// Gets or sets the DesktopTaskBarItem with the specified name.
        /// </summary>
        /// <param name="name">
        /// The name of the DesktopTaskBarItem to get or set.
        /// </param>
        /// <returns>The DesktopTaskBarItem with the specified name.</returns>
        public virtual DesktopTaskBarItem this[string name] {
			get {
				var index = IndexOfKey(name);
				// An unknown name returns null rather than throwing, unlike the integer indexer.
				if (index < 0)
					return null;

				return this[index];
			}
		}
		/// <summary>
        /// Adds a new DesktopTaskBarItem to the collection.
		/// </summary>
		/// <returns>
        /// The new DesktopTaskBarItem.
		/// </returns>
		/// <param name="text">
        /// The text of the new DesktopTaskBarItem.
		/// </param>
        public virtual DesktopTaskBarItem Add(string text)
		{
			var item = new DesktopTaskBarItem() { Text = text };
			this.Add(item);
            return item;
		}

		/// <summary>
        /// Adds the specified DesktopTaskBarItem to the DesktopTaskBarItemCollection.
		/// </summary>
        /// <param name="item">
        /// The DesktopTaskBarItem to add to the DesktopTaskBarItemCollection.
		/// </param>
        public virtual int Add(DesktopTaskBarItem item)
		{
			if (item == null)
				throw new ArgumentNullException("button");

			Control parent = item.Parent;
			if (parent != this.owner && parent != null)
				throw new ArgumentException(SR.GetString("ObjectHasParent"), "button");

			this.items.Add(item);
			item.Parent = this.owner;

			this.IsDirty = true;
			this.owner.Update();

			// The new item is always appended last, so its index is Count minus one after the add.
			return this.Count - 1;
		}

		/// <summary>
        /// Copies the elements of the specified DesktopTaskBarItem array to the end of the DesktopTaskBarItemCollection.
		/// </summary>
        /// <param name="items">
        /// An array of type DesktopTaskBarItem containing the DesktopTaskBarItem to add to the collection.
		/// </param>
        public virtual void AddRange(DesktopTaskBarItem[] items)
		{
			if (items == null)
				throw new ArgumentNullException("items");

			// Items are added one at a time, so each one triggers its own owner update. If an item
			// fails the parent check, the items before it stay added.
			for (int i = 0; i < items.Length; i++)
				Add(items[i]);
		}

		/// <summary>
        /// Gets a value indicating whether the specified DesktopTaskBarItem is located in the DesktopTaskBarItemCollection.
		/// </summary>
		/// <returns>
        /// true if the specified DesktopTaskBarItem is located in the collection; otherwise, false.
		/// </returns>
		/// <param name="button">
        /// The DesktopTaskBarItem to locate in the DesktopTaskBarItemCollection.
		/// </param>
        public bool Contains(DesktopTaskBarItem button)
		{
			return this.IndexOf(button) > -1;
		}

		/// <summary>
        /// Gets a value indicating whether the collection contains a DesktopTaskBarItem with the specified key.
		/// </summary>
		/// <returns>
        /// true if the collection contains a DesktopTaskBarItem with the specified key; otherwise, false.
		/// </returns>
		/// <param name="key">
        /// The key to locate in the collection.
		/// </param>
        public virtual bool ContainsKey(string key)
		{
			return this.IndexOfKey(key) > -1;
		}

		/// <summary>
        /// Searches for the specified DesktopTaskBarItem and returns the index of its first occurence in the collection.
		/// </summary>
        /// <returns>The index of its first occurence in the collection.</returns>
        public int IndexOf(DesktopTaskBarItem button)
		{
            return this.items.IndexOf(button);
		}

		/// <summary>
        /// Searches for a DesktopTaskBarItem with a specific key and returns the index of its first occurence in the collection.
		/// </summary>
        /// <returns>The index of its first occurence in the collection.</returns>
        public virtual int IndexOfKey(string key)
		{
            // Names are matched case-insensitively under the invariant culture, and the first
            // match wins. With duplicate names, lookups and RemoveByKey only reach the earliest
            // one. An item whose Name is null matches a null key.
            return this.items.FindIndex((o) => { return String.Equals(o.Name, key, StringComparison.InvariantCultureIgnoreCase); });
		}

		/// <summary>
        /// Inserts a DesktopTaskBarItem into the DesktopTaskBarItemCollection at a specific index.
		/// </summary>
        /// <param name="index">
        /// The zero-based index where the DesktopTaskBarItem will be inserted.
        /// </param>
        /// <param name="button">
        /// The DesktopTaskBarItem to insert into the DesktopTaskBarItemCollection.
		/// </param>
        public virtual void Insert(int index, DesktopTaskBarItem button)
		{
			if (button == null)
				throw new ArgumentNullException("button");

			var parent = button.Parent as Control;
			if (parent != this.owner && parent != null)
				throw new ArgumentException(SR.GetString("ObjectHasParent"), "value");

			// Index may equal Count, which appends the item at the end.
			if (index < 0 || index > this.Count)
				throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));

			// Unlike Add, Insert sets Parent before placing the item in the list.
			button.Parent = this.owner;
            this.items.Insert(index, button);

			this.IsDirty = true;
			this.owner.Update();
		}

		/// <summary>
        /// Removes all DesktopTaskBarItems from the collection.
		/// </summary>
		public virtual void Clear()
		{
			this.Clear(false);
		}

		/// <summary>
        /// Removes all DesktopTaskBarItems from the collection.
		/// </summary>
		public virtual void Clear(bool dispose)
		{
            DesktopTaskBarItem[] buttons = null;

			// Items are copied before clearing so that each one can be detached, and disposed
			// when requested.
			buttons = this.items.ToArray();

            this.items.Clear();

			if (buttons != null && buttons.Length > 0) {
                foreach (var button in buttons) {
					// Items that are already disposed are skipped. Each remaining item is detached
					// and then disposed when requested.
					if (!button.IsDisposed) {
						button.Parent = null;
						if (dispose)
							button.Dispose();
					}
				}
			}
			// Clear marks the collection dirty and updates the owner even when the list was
			// already empty.
			this.IsDirty = true;
			this.owner.Update();
		}

		/// <summary>
        /// Removes the specified DesktopTaskBarItem from the DesktopTaskBarItemCollection.
		/// </summary>
		/// <param name="item">
        /// The DesktopTaskBarItem to remove from the DesktopTaskBarItemCollection.
		/// </param>
        public virtual void Remove(DesktopTaskBarItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			// Parent is cleared and the collection is marked dirty even if the item is not in the
			// list.
			item.Parent = null;
            this.items.Remove(item);

			this.IsDirty = true;
			this.owner.Update();
		}

		/// <summary>
        /// Removes the DesktopTaskBarItem at the specified index.
		/// </summary>
        /// <param name="index">
        /// The zero-based index of the DesktopTaskBarItem to remove.
        /// </param>
        public virtual void RemoveAt(int index)
		{
			if (index < 0 || index >= this.Count)
				throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));
			// The index is checked here so that an out-of-range value raises
			// ArgumentOutOfRangeException naming this argument, before the indexer is read.
			this.Remove(this[index]);
		}

		/// <summary>
        /// Removes the DesktopTaskBarItem with the specified key.
		/// </summary>
        /// <param name="key">
        /// The name of the DesktopTaskBarItem to remove.
        /// </param>
        public virtual void RemoveByKey(string key)
		{
			var index = IndexOfKey(key);
			// A key with no match is ignored silently.
			if (index > -1)
				RemoveAt(index);
		}

        /// <summary>
        /// Returns an object that can be used to enumerate the collection.
        /// </summary>
        /// <returns>
        /// An object that can be used to enumerate the collection.
        /// </returns>
        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

        bool ICollection.IsSynchronized
        {
            // The collection reports itself as synchronized, but only Render takes the lock here.
            // Thread-safety of other members depends on SynchronizedList.
            get { return true; }
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            // The non-generic IList members cast without checking, so a value of another type
            // throws InvalidCastException.
            set { this[index] = (DesktopTaskBarItem)value; }
        }

        int IList.Add(object value)
        {
            return Add((DesktopTaskBarItem)value);
        }

        bool IList.Contains(object value)
        {
            return Contains((DesktopTaskBarItem)value);
        }   

        int IList.IndexOf(object value)
        {
            return IndexOf((DesktopTaskBarItem)value);
        }

        void IList.Insert(int index, object value)
        {
            Insert(index, (DesktopTaskBarItem)value);
        }

        void IList.Remove(object value)
        {
            Remove((DesktopTaskBarItem)value);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)items).CopyTo(array, index);
        }

		/// <summary>
        /// Gets an array of items that can be passed to the client.  
		/// </summary>
		/// <remarks>
		/// When the DesktopTaskBar is dirty it returns an array of items
		/// or null when not dirty or new.
		/// 
		/// At design-time it returns the actual list of items.
		/// </remarks>
		internal object Render()
		{
			// Render locks on the collection itself, the same object that ICollection.SyncRoot
			// returns.
			lock (this) {
				object result = null;
				IWisejControl owner = (IWisejControl)this.owner;

				// Outside design mode, a collection whose own IsNew and owner's IsNew are both
				// false returns null when IsDirty is false, so an unchanged list sends nothing. If
				// either is new, the full id list is sent even when nothing is marked dirty.
				if (!owner.DesignMode) {
					// if either this collection and the owner are not new, we can exit 
					// when dirty flag is false. Instead, we need to send the full content 
					// if either this collection or the owner are new components.
					if (!(this.IsNew || owner.IsNew)) {
						// return null when nothing to send to the client.
						if (!this.IsDirty)
							return null;
					}
				}

				// Both flags are cleared before the payload is built, so the next Render call
				// returns null until Add, Insert, Remove, Clear or the indexer setter marks the
				// collection dirty again.
				this.IsNew = false;
				this.IsDirty = false;

				if (owner.DesignMode) {
					// when in Design Mode serialize the full items as
					// we need the event handlers to wire the events.
					List<object> items = new List<object>();
					// At design time each item is rendered in full into its own DynamicObject,
					// because the event handlers are needed to wire the events. Each item's
					// DesignMode is set to true before it renders.
					foreach (IWisejComponent i in this.items) {
						dynamic button = new DynamicObject();
						i.DesignMode = true;
						i.Render(button);
						items.Add(button);
					}
					result = items;
				}
				else {
					// return the id only for any other case (delta).
					// it the client doesn't find it, it lets the server recreate it.
					List<string> list = new List<string>();
					// At run time only the ids are sent. For example, three items produce a list
					// of three id strings in taskbar order, and an empty collection produces an
					// empty list, not null.
					foreach (IWisejComponent i in this.items) {
						list.Add(i.Id);
					}
					result = list;
				}
				return result;
			}
		}

    }
}

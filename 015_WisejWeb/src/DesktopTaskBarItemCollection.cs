using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents the collection of desktop buttons.
	/// </summary>
	[ListBindable(false)]
	[Editor("Wisej.Web.Design.DesktopTaskBarItemCollectionEditor, Wisej.Web.Design", typeof(UITypeEditor))]
	public class DesktopTaskBarItemCollection : IList
	{
		#region Fields

		private Desktop owner;
		private SynchronizedList<DesktopTaskBarItem> items;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new instance of the DesktopTaskBarItemCollection class.
		/// </summary>
		public DesktopTaskBarItemCollection(Desktop owner)
		{
			if (owner == null)
				throw new ArgumentNullException("owner");
			
			this.owner = owner;
			this.IsNew = true;
			this.items = new SynchronizedList<DesktopTaskBarItem>(-1, null, this);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets whether one or more DesktopTaskBarItem's properties have been modified.
		/// </summary>
		internal bool IsDirty { get; set; }

		/// <summary>
		/// Gets or sets whether the owner is new and its server-side state needs to sync up.
		/// </summary>
		internal bool IsNew { get; set; }

		/// <summary>
		/// Gets the number of items contained in the collection.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public int Count
		{
			get { return this.items.Count; }
		}

		/// <summary>
		/// Gets a flag indicating whether the collection is read-only.
		/// </summary>
		public virtual bool IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Gets or sets the buttom at the specified index in the collection.
		/// </summary>
		/// <param name="index">Index to lookup.</param>
		/// <returns></returns>
		public virtual DesktopTaskBarItem this[int index]
		{
			get { return this.items[index]; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");
				// Assigning the item already in the slot returns early, without detaching it,
				// marking the collection dirty or updating the owner.
				if (this.items[index] == value)
					return;
				
				// An item may belong only to this desktop; one parented elsewhere must be removed
				// from its owner first.
				if (value.Parent != this.owner && value.Parent != null)
					throw new ArgumentException(Wisej.Base.SR.GetString("ObjectHasParent"), "value");
				// The slot is read before this check, so a bad index fails on the list read, not
				// with this message.
				if (index < 0 || index >= this.items.Count)
					throw new ArgumentOutOfRangeException("index", Wisej.Base.SR.GetString("InvalidArgument", "index", index));
				
				// remove previous parent, add to the new one
				this.items[index].Parent = null;

				// The old item is detached above before the new one is parented, so an item
				// sitting in two slots loses its parent here.
				value.Parent = this.owner;
				this.items[index] = value;
				this.IsDirty = true;
				this.owner.Update();
			}
		}

		/// <summary>
		/// Gets the button with the specified key.
		/// </summary>
		/// <param name="key">The case-insensitive name of the buttons to search for.</param>
		/// <returns>The <see cref="DesktopTaskBarItem"/> with the specific key; otherwise nul.</returns>
		/// <remarks>The key is ignored if set to Null or empty string.</remarks>
		public virtual DesktopTaskBarItem this[string name]
		{
			get
			{
				int index = this.IndexOfKey(name);
				if (index < 0)
					return null;

				return this[index];
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds a new button using the specified text.
		/// </summary>
		/// <param name="text">Text to display on the button.</param>
		public virtual DesktopTaskBarItem Add(string text)
		{
			var button = new DesktopTaskBarItem()
			{
				Text = text
			};

			this.Add(button);

			return button;
		}

		/// <summary>
		/// Adds a new button to the collection.
		/// </summary>
		/// <param name="item">DesktopTaskBarItem to add.</param>
		/// <returns>Index of the newly added button.</returns>
		public virtual int Add(DesktopTaskBarItem item)
		{
			if (item == null)
				throw new ArgumentNullException("button");
			// Re-adding an item already owned by this desktop passes the check, so the same item
			// can appear twice in the list.
			if (item.Parent != this.owner && item.Parent != null)
				throw new ArgumentException(Wisej.Base.SR.GetString("ObjectHasParent"), "button");
			
			this.items.Add(item);
			item.Parent = this.owner;

			this.IsDirty = true;
			this.owner.Update();

			// Index of the appended item, valid only while no other thread changes the list
			// between the add and this read.
			return this.Count - 1;
		}

		/// <summary>
		/// Adds a range of buttons.
		/// </summary>
		/// <param name="items">Array of DesktopTaskBarItem to add.</param>
		public virtual void AddRange(DesktopTaskBarItem[] items)
		{
			if (items == null)
				throw new ArgumentNullException("items");

			for (int i = 0; i < items.Length; i++)
			{
				this.Add(items[i]);
			}
		}

		/// <summary>
		/// Returns whether the specified item is found in the collection.
		/// </summary>
		public bool Contains(DesktopTaskBarItem button)
		{
			return this.IndexOf(button) > -1;
		}

		/// <summary>
		/// Returns whether an DesktopTaskBarItem with the specified key is found in the collection.
		/// </summary>
		/// <param name="key">Case-insensitive name of the DesktopTaskBarItem to search for.</param>
		/// <returns></returns>
		public virtual bool ContainsKey(string key)
		{
			return this.IndexOfKey(key) > -1;
		}

		/// <summary>
		/// Returns the 0-based index of the specified item.
		/// </summary>
		/// <param name="item">DesktopTaskBarItem to search for.</param>
		/// <returns></returns>
		public int IndexOf(DesktopTaskBarItem button)
		{
			return this.items.IndexOf(button);
		}

		/// <summary>
		/// Returns the index of the button with the corresponding key.
		/// </summary>
		/// <param name="key">Key to search for.</param>
		/// <returns></returns>
		public virtual int IndexOfKey(string key)
		{
			// Matches names ignoring case with the invariant culture; with several matches the
			// first wins, and a null key finds only items whose Name is null.
			return this.items.FindIndex(o => string.Equals(o.Name, key, StringComparison.InvariantCultureIgnoreCase));
		}

		/// <summary>
		/// Inserts a new button in the collection at the specified position.
		/// </summary>
		/// <param name="button">Button to add.</param>
		/// <param name="index">Position where to add the item.</param>
		public virtual void Insert(int index, DesktopTaskBarItem button)
		{
			if (button == null)
				throw new ArgumentNullException("button");
			if (button.Parent != this.owner && button.Parent != null)
				throw new ArgumentException(Wisej.Base.SR.GetString("ObjectHasParent"), "value");
			// Index may equal Count, which appends at the end.
			if (index < 0 || index > this.Count)
				throw new ArgumentOutOfRangeException("index", Wisej.Base.SR.GetString("InvalidArgument", "index", index));

			button.Parent = this.owner;
			this.items.Insert(index, button);

			this.IsDirty = true;
			this.owner.Update();
		}

		/// <summary>
		/// Clears the contents of the collection.
		/// </summary>
		public virtual void Clear()
		{
			// Without dispose, the removed items keep their Parent set to the owner.
			Clear(false);
		}

		/// <summary>
		/// Clears the contents of the collection.
		/// </summary>
		public virtual void Clear(bool dispose)
		{
			// The items are copied before clearing so they can still be detached, and disposed
			// when requested, after the list is emptied.
			DesktopTaskBarItem[] items = this.items.ToArray();

			this.items.Clear();

			if (items != null && items.Length > 0)
			{
				foreach (var item in items)
				{
					// Items already disposed are skipped and keep whatever parent they had.
					if (!item.IsDisposed)
					{
						item.Parent = null;
						if (dispose)
							item.Dispose();
					}
				}
			}

			this.IsDirty = true;
			this.owner.Update();
		}

		/// <summary>
		/// Removes an item from the collection.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		public virtual void Remove(DesktopTaskBarItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			// The parent is cleared even when the item is not in this list, and the owner is still
			// marked dirty and updated.
			item.Parent = null;
			this.items.Remove(item);

			this.IsDirty = true;
			this.owner.Update();
		}

		/// <summary>
		/// Removes an item from the collection.
		/// </summary>
		/// <param name="index">Index of the item to remove.</param>
		public virtual void RemoveAt(int index)
		{
			if (index < 0 || index >= this.Count)
				throw new ArgumentOutOfRangeException("index", Wisej.Base.SR.GetString("InvalidArgument", "index", index));

			// Goes through Remove so that detaching and the update happen in one place.
			this.Remove(this[index]);
		}

		/// <summary>
		/// Removes an item with the specified key from the collection.
		/// </summary>
		/// <param name="key">Key to locate.</param>
		public virtual void RemoveByKey(string key)
		{
			var index = this.IndexOfKey(key);
			// A missing key does nothing, with no exception and no update.
			if (index > -1)
				this.RemoveAt(index);
		}

		/// <summary>
		/// Returns an enumerator that iterates through all the items.
		/// </summary>
		/// <returns></returns>
		public IEnumerator GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		#endregion

		#region IList Members

		bool IList.IsFixedSize { get { return false; } }

		/// <summary>
		/// The collection itself is the sync root, matching the lock taken in Render.
		/// </summary>
		object ICollection.SyncRoot { get { return this; } }

		bool ICollection.IsSynchronized { get { return true; } }

		object IList.this[int index]
		{
			get { return this[index]; }
			set { this[index] = (DesktopTaskBarItem)value; }
		}

		/// <summary>
		/// A value that is not a DesktopTaskBarItem throws InvalidCastException; null reaches Add
		/// and throws ArgumentNullException.
		/// </summary>
		int IList.Add(object value)
		{
			return this.Add((DesktopTaskBarItem)value);
		}

		bool IList.Contains(object value)
		{
			return this.Contains((DesktopTaskBarItem)value);
		}

		int IList.IndexOf(object value)
		{
			return this.IndexOf((DesktopTaskBarItem)value);
		}

		void IList.Insert(int index, object value)
		{
			this.Insert(index, (DesktopTaskBarItem)value);
		}

		void IList.Remove(object value)
		{
			this.Remove((DesktopTaskBarItem)value);
		}

		void ICollection.CopyTo(Array array, int index)
		{
			((ICollection)this.items).CopyTo(array, index);
		}

		#endregion

		#region Render

		internal object Render()
		{
			// Locks on the collection itself, the same object ICollection.SyncRoot returns, so
			// code that locks SyncRoot cannot interleave with a render.
			lock (this)
			{
				object result = null;
				var owner = this.owner as IWisejControl;
				// always render at design time to preserve the full state.
				if (!owner.DesignMode && !this.IsNew && !owner.IsNew && !this.IsDirty)
					return null;

				// Any call to Render clears both flags, so a later call returns null until an item
				// is added, replaced, inserted, removed or cleared, or the owner is new again.
				this.IsNew = false;
				this.IsDirty = false;

				// In design mode each item's full state is sent; at run time only the ids, in list
				// order.
				if (owner.DesignMode)
				{
					var list = new List<object>();

					foreach (IWisejComponent col in this.items)
					{
						dynamic state = new DynamicObject();
						// make sure the designMode flag is explicitly set here in
						// case the column is visible so Render() does not switch it.
						col.DesignMode = true;
						col.Render(state);

						list.Add(state);
					}

					result = list;
				}
				else
				{
					var list = new List<string>();

					foreach (IWisejComponent col in this.items)
					{
						list.Add(col.Id);
					}

					result = list;
				}

				return result;
			}
		}

		#endregion
	}
}

using System;
using System.Linq;
using System.ComponentModel;
using System.Collections;
using Wisej.Base;
using System.Collections.Generic;

namespace Wisej.Web
{
	/// <summary>
	/// Encapsulates a collection of <see cref="ComponentTool"/> objects owned by a <see cref="Control"/>.
	/// </summary>
	[ApiCategory("Editors")]
	[DesignTimeVisible(false)]
	[Editor("Wisej.Design.ComponentToolCollectionEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class ComponentToolCollection : IList, IList<ComponentTool>
	{
		/// <summary>
		/// The control this collection belongs to; null when the designer builds the collection
		/// through the parameterless constructor.
		/// </summary>
		private Control owner;
		private Core.SynchronizedList<ComponentTool> tools;

		/// <summary>
		/// Initializes a new instance of the ComponentToolCollection class.
		/// Used by the designers to provide the owner object.
		/// </summary>
		public ComponentToolCollection()
		{
			// No owner, so Update only marks the collection dirty and IsNew stays false.
			this.tools = new Core.SynchronizedList<ComponentTool>(-1, null, this);
		}

		/// <summary>
		/// Initializes a new instance of the ComponentToolCollection class with the specified owner control object.
		/// </summary>
		public ComponentToolCollection(Control owner)
		{
			if (owner == null)
				throw new ArgumentNullException("owner");

			this.owner = owner;
			// Marks the items as not yet sent; Render clears this flag together with IsDirty.
			this.IsNew = true;
			this.tools = new Core.SynchronizedList<ComponentTool>(-1, null, this);
		}

		/// <summary>
		/// Gets or sets whether the collection should be rendered.
		/// </summary>
		internal bool IsDirty
		{
			get;
			set;
		}

		/// <summary>
		/// Returns whether the Items array is new or not.
		/// </summary>
		internal bool IsNew
		{
			get;
			set;
		}

		/// <summary>
		/// Provides internal access to the control that owns the collection.
		/// </summary>
		internal Control Owner
		{
			get { return this.owner; }
		}

		/// <summary>
		/// Gets a value indicating the number of <see cref="ComponentTool"/> in the <see cref="ComponentToolCollection"/>.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int Count
		{
			get { return this.tools.Count; }
		}

		/// <summary>
		/// Gets a value indicating the collection is readonly.
		/// </summary><returns>Always false.</returns>
		public virtual bool IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Gets or sets the <see cref="ComponentTool"/> at the specified index.
		/// </summary>
		public virtual ComponentTool this[int index]
		{
			get
			{
				return this.tools[index];
			}
			set
			{
				// Count is validated later on.

				if (value == null)
					throw new ArgumentNullException("ComponentTool");

				// Assigning the tool already in that slot does nothing, so no Update or owner
				// change happens. Indexing the list here throws for a bad index before the
				// explicit range check runs.
				if (this.tools[index] == value) return;

				if (value.Owner != this && value.Owner != null)
					throw new ArgumentException(SR.GetString("ObjectHasParent"), "value");

				if (index < 0 || index >= this.tools.Count)
					throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));

				// The replaced tool is detached before the new one is attached, so it no longer
				// points at this collection and its later changes or disposal do not affect it.
				tools[index].Owner = null;
				value.Owner = this;
				// The replacement is marked for rendering through Update.
				this.tools[index] = value;
				this.Update();
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="ComponentTool"/> with the specified name.
		/// </summary>
		public virtual ComponentTool this[string name]
		{
			get
			{
				int index = this.IndexOfKey(name);
				if (index < 0) return null;

				return this[index];
			}
		}

		/// <summary>
		/// Tells the framework to sync the collection with the client object.
		/// </summary>
		internal void Update()
		{
			this.IsDirty = true;
			if (this.owner != null)
				this.owner.Update();
		}

		/// <summary>
		/// Puts an object at the end of the collection.
		/// </summary>
		public virtual ComponentTool Add(string name, string imageSource)
		{
			var tool = new ComponentTool() { Name = name, ImageSource = imageSource };
			this.Add(tool);
			return tool;
		}

		/// <summary>
		/// Puts an object at the end of the collection.
		/// </summary>
		public void Add(ComponentTool tool)
		{
			this.AddInternal(tool);
			this.Update();
		}

		// Fix up parent, index, next pointers for a Add operation
		private void AddInternal(ComponentTool tool)
		{
			if (tool == null)
				throw new ArgumentNullException("tool");

			// Unlike Insert and the indexer, this check allows taking a tool from a collection
			// that has no owner control, for example one built by the designer.
			if (tool.Owner != this && tool.Owner != null && tool.Owner.owner != null)
				throw new ArgumentException(SR.GetString("ObjectHasParent"), "tool");

			// The tool leaves its old collection only by this pointer change; the old collection
			// still lists it.
			tool.Owner = this; // the owner will dispose the item.
			this.tools.Add(tool);
		}

		/// <summary>
		/// Adds an array of <see cref="ComponentTool"/> at the end of the collection.
		/// </summary>
		public virtual void AddRange(ComponentTool[] tools)
		{
			// parameter validation happens in AddInternal.
			if (tools == null)
				throw new ArgumentNullException("tools");

			// Tools are attached one by one; a null or owned tool part way through throws after
			// the earlier ones were added, and no Update runs.
			for (int i = 0; i < tools.Length; i++)
				this.AddInternal(tools[i]);

			// A single Update covers the whole range instead of one per tool.
			this.Update();
		}

		/// <summary>
		/// Indicates whether the collection contains the specified ComponentTool.
		/// </summary>
		public bool Contains(ComponentTool tool)
		{
			return this.IndexOf(tool) > -1;
		}

		/// <summary>
		/// Indicates whether the collection contains the specified key.
		/// </summary>
		public virtual bool ContainsKey(string key)
		{
			return this.IndexOfKey(key) > -1;
		}

		/// <summary>
		/// Returns the index within the collection of the specified ComponentTool.
		/// </summary>
		public int IndexOf(ComponentTool tool)
		{
			return this.tools.IndexOf(tool);
		}

		/// <summary>
		/// Returns the index of an object in the collection based on the object's key.
		/// </summary>
		public virtual int IndexOfKey(string key)
		{
			// Names match regardless of case and culture, and the first match wins, so duplicate
			// names are not rejected and later duplicates cannot be reached by key.
			return this.tools.FindIndex(o => string.Equals(o.Name, key, StringComparison.InvariantCultureIgnoreCase));
		}

		/// <summary>
		/// Inserts an object into the collection at the specified location.
		/// </summary>
		public virtual void Insert(int index, ComponentTool tool)
		{
			if (tool == null)
				throw new ArgumentNullException("tool");

			if (tool.Owner != this && tool.Owner != null)
				throw new ArgumentException(SR.GetString("ObjectHasParent"), "tool");

			// index == Count is allowed and appends at the end.
			if (index < 0 || index > this.Count)
				throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));

			tool.Owner = this; // this will dispose the item.
			this.tools.Insert(index, tool);
			this.Update();
		}

		/// <summary>
		/// Clears the collection.
		/// </summary>
		public virtual void Clear()
		{
			this.Clear(false);
		}

		/// <summary>
		/// Clears the collection.
		/// </summary>
		public virtual void Clear(bool dispose)
		{
			ComponentTool[] components = null;

			if (dispose)
			{
				// unfortunately, RemoveAt also updates, so we must clone the
				// collection.
				components = this.tools.ToArray();
			}

			// small optimization: just empty this collection.
			this.tools.Clear();

			if (dispose && components != null && components.Length > 0)
			{
				for (int i = 0; i < components.Length; ++i)
				{
					var tool = components[i];
					// Owner is cleared before Dispose so the tool's Dispose does not call Remove
					// on this collection, which would Update once per tool.
					tool.Owner = null;

					if (dispose)
					{
						tool.Dispose();
					}
				}
			}

			this.Update();
		}

		/// <summary>
		/// Removes the specified ComponentTool.
		/// </summary>
		public bool Remove(ComponentTool tool)
		{
			if (tool == null)
				throw new ArgumentNullException("tool");

			bool removed = false;
			// Owner is cleared even when the tool is not in this list, so a tool from another
			// collection loses its owner pointer but stays in that list.
			tool.Owner = null;
			if (this.tools.Remove(tool))
			{
				this.Update();
				removed = true;
			}
			return removed;
		}

		/// <summary>
		/// Removes the ComponentTool at the specified index.
		/// </summary>
		public virtual void RemoveAt(int index)
		{
			if (index < 0 || index >= this.Count)
				throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));

			this.Remove(this[index]);
		}

		/// <summary>
		/// Removes the ComponentTool from the collection at the specified key location.
		/// </summary>
		public virtual void RemoveByKey(string key)
		{
			int index = IndexOfKey(key);
			if (index > -1) RemoveAt(index);
		}

		/// <summary>
		/// Gets an <see cref="IEnumerator"/> for the collection.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return this.tools.GetEnumerator();
		}

		#region IList, ICollection

		// explicit casts needed for interface conformance
		// note that arguments are validated in the called methods.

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
			get { return false; }
		}

		object IList.this[int index]
		{
			get { return this[index]; }
			set { this[index] = (ComponentTool)value; }
		}

		int IList.Add(object value)
		{
			this.Add((ComponentTool)value);
			// Add always appends, so the new item is at Count - 1.
			return this.Count - 1;
		}

		bool IList.Contains(object value)
		{
			if (value is not ComponentTool) return false;
			return this.Contains((ComponentTool)value);
		}

		int IList.IndexOf(object value)
		{
			if (value is not ComponentTool) return -1;
			return this.IndexOf((ComponentTool)value);
		}

		void IList.Insert(int index, object value)
		{
			this.Insert(index, (ComponentTool)value);
		}

		void IList.Remove(object value)
		{
			this.Remove((ComponentTool)value);
		}

		void ICollection.CopyTo(Array array, int index)
		{
			((ICollection)this.tools).CopyTo(array, index);
		}

		void ICollection<ComponentTool>.CopyTo(ComponentTool[] array, int arrayIndex)
		{
			this.tools.CopyTo(array, arrayIndex);
		}

		IEnumerator<ComponentTool> IEnumerable<ComponentTool>.GetEnumerator()
		{
			return this.tools.GetEnumerator();
		}

		#endregion

		#region IWisejControl

		/// <summary>
		/// Renders the collection for the next round trip.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public object Render()
		{
			// Both flags are cleared before the items are built, so Update calls made while
			// rendering mark the collection dirty again.
			this.IsNew = false;
			this.IsDirty = false;

			List<object> items = new List<object>();
			foreach (var tool in this.tools)
			{
				items.Add(tool.Render());
			}

			return items.ToArray();
		}

		#endregion
	}
}

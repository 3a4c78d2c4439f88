using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Wisej.Core
{
	/// <summary>
	/// Implements a double-linked list for C# that provides thread safety.
	/// </summary>
	/// <typeparam name="T">The type of the elements.</typeparam>
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public class SynchronizedLinkedList<T> : ICollection<T>, IEnumerable<T>, IEnumerable, ICollection
	{
		#region Fields

		private object sync;
		private LinkedList<T> items;

		#endregion

		#region Constructors

		public SynchronizedLinkedList(IEnumerable<T> collection = null, object syncLock = null)
		{
			// Without an external lock the list locks on itself; passing the same object to
			// several collections makes them share one lock.
			this.sync = syncLock ?? this;

			if (collection != null)
				this.items = new LinkedList<T>(collection);
			else
				this.items = new LinkedList<T>();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the number of items in the collection.
		/// </summary>
		public int Count
		{
			get
			{
				lock (this.sync)
					return this.items.Count;
			}
		}

		/// <summary>
		/// Gets the reference to the synchronization object for this list.
		/// </summary>
		public object SyncRoot
		{
			get
			{
				return this.sync;
			}
		}
		#endregion

		#region Add/Insert/Remove

		/// <summary>
		/// Adds the specified item at the first position in the collection.
		/// </summary>
		/// <param name="item">Item to add.</param>
		public void AddFirst(T item)
		{
			lock (this.sync)
				this.items.AddFirst(item);
		}

		/// <summary>
		/// Adds the specified item at the end of the collection.
		/// </summary>
		/// <param name="item">Item to add.</param>
		public void Add(T item)
		{
			lock (this.sync)
				this.items.AddLast(item);
		}

		/// <summary>
		/// Adds the specified value after the first entry that matches the specified item.
		/// </summary>
		/// <param name="item">Item to match.</param>
		/// <param name="newItem">Value to insert.</param>
		public void AddAfter(T item, T newItem)
		{
			lock (this.sync)
			{
				var node = this.items.Find(item);
				// When the item is not found the new value is appended at the end instead of
				// failing.
				if (node == null)
					this.items.AddLast(newItem);
				else
					this.items.AddAfter(node, newItem);
			}
		}

		/// <summary>
		/// Adds the specified value before the first entry that matches the specified item.
		/// </summary>
		/// <param name="item">Item to match.</param>
		/// <param name="newItem">Value to insert.</param>
		public void AddBefore(T item, T newItem)
		{
			lock (this.sync)
			{
				var node = this.items.Find(item);
				// When the item is not found the new value is inserted at the start instead of
				// failing.
				if (node == null)
					this.items.AddFirst(newItem);
				else
					this.items.AddBefore(node, newItem);
			}
		}

		/// <summary>
		/// Removes all items from the list.
		/// </summary>
		public void Clear()
		{
			lock (this.sync)
				this.items.Clear();
		}

		/// <summary>
		/// Removes the specified item from the list.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public bool Remove(T item)
		{
			lock (this.sync)
				return this.items.Remove(item);
		}

		/// <summary>
		/// Removes all items that match the conditions defined by the specified predicate.
		/// </summary>
		/// <param name="match">The conditions of the items to remove.</param>
		/// <returns>The number of elements removed from the list.</returns>
		public int RemoveAll(Predicate<T> match)
		{
			if (match == null)
				throw new ArgumentNullException("match");

			lock (this.sync)
			{
				var removed = 0;
				var start = this.items.First;
				while (start != null)
				{
					var node = start;
					// The next node is read before the callback so removing the current node does
					// not break the walk.
					start = start.Next;
					if (match(node.Value))
					{
						removed++;
						this.items.Remove(node);
					}
				}

				return removed;
			}
		}

		/// <summary>
		/// Performs the specified action on each element of the list.
		/// </summary>
		/// <param name="action">The delegate to perform on each element of the list.</param>
		public void ForEach(Action<LinkedListNode<T>> action)
		{
			if (action == null)
				throw new ArgumentNullException("action");

			lock (this.sync)
			{
				var start = this.items.First;
				while (start != null)
				{
					var node = start;
					start = start.Next;
					// The action receives the node itself, and the walk runs while holding the
					// lock.
					action(node);
				}
			}
		}

		#endregion

		#region Find

		/// <summary>
		/// Searches for an item that matches the conditions defined by the specified predicate, and returns the first occurrence within the entire list.
		/// </summary>
		/// <param name="match">The predicate function that defines the conditions of the item to search for.</param>
		/// <returns>The first item that matches the conditions, or null.</returns>
		/// <remarks>If the collection contains value types, the default(T) is returned when there is no match.</remarks>
		public T Find(Predicate<T> match)
		{
			if (match == null)
				throw new ArgumentNullException("match");

			lock (this.sync)
			{
				var start = this.items.First;
				while (start != null)
				{
					var node = start;
					start = start.Next;
					if (match(node.Value))
						return node.Value;
				}

				return default(T);
			}
		}

		/// <summary>
		/// Searches for an item that matches the conditions defined by the specified predicate, and returns all the matching items.
		/// </summary>
		/// <param name="match">The predicate function that defines the conditions of the item to search for.</param>
		/// <returns>Returns a <see cref="List{T}"/> containing values that match the conditions.</returns>
		public List<T> FindAll(Predicate<T> match)
		{
			if (match == null)
				throw new ArgumentNullException("match");

			lock (this.sync)
			{
				var result = new List<T>();
				var start = this.items.First;
				while (start != null)
				{
					var node = start;
					start = start.Next;
					if (match(node.Value))
						result.Add(node.Value);
				}

				return result;
			}
		}
		#endregion

		#region ICollection Members

		bool ICollection<T>.IsReadOnly
		{
			get
			{
				return false;
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			// The non-generic enumerator is returned without taking the lock.
			return ((System.Collections.IEnumerable)this.items).GetEnumerator();
		}

		public bool Contains(T item)
		{
			lock (this.sync)
				return this.items.Contains(item);
		}

		public void CopyTo(T[] array, int index)
		{
			lock (this.sync)
				this.items.CopyTo(array, index);
		}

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
				return this.sync;
			}
		}

		void ICollection.CopyTo(Array array, int index)
		{
			lock (this.sync)
				((ICollection)this.items).CopyTo(array, index);
		}
		#endregion

		#region IEnumerable<T> Members

		public IEnumerator<T> GetEnumerator()
		{
			// The lock covers only creating the enumerator; enumeration itself runs unlocked, and
			// the list's own enumerator throws if the list changes meanwhile.
			lock (this.sync)
				return this.items.GetEnumerator();
		}
		#endregion
	}
}

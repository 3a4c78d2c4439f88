using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Wisej.Core
{
	/// <summary>
	/// Thread-safe list.
	/// 
	/// Used by the ControlCollection class to avoid modifying the controls
	/// while rendering.
	/// </summary>
	public class SynchronizedList<T> 
		: IList<T>, ICollection<T>, IEnumerable<T>, IEnumerable, IList, ICollection
	{

		#region Fields


		/// <summary>
		/// Synchronization lock.
		/// </summary>
		readonly object sync;

		/// <summary>
		/// The items list.
		/// </summary>
		List<T> items;

		#endregion

		#region Constructor

		/// <summary>
		/// Creates the list. A given collection wins over capacity; a capacity of -1 or below falls
		/// through to the default-sized list. When syncLock is null the list locks on itself, so
		/// sharing a lock across several lists means passing the same object to each.
		/// </summary>
		public SynchronizedList(int capacity = -1, IEnumerable<T> collection = null, object syncLock = null)
		{
			// use this if a sync lock is not given.
			sync = syncLock ?? this;

			if (collection != null)
			{
				items = new List<T>(collection);
			}
			else if (capacity > -1)
			{
				items = new List<T>(capacity);
			}
			else
			{
				items = new List<T>();
			}
		}

		#endregion

		#region IList<T>

		/// <summary>
		/// List Count.
		/// </summary>
		public int Count
		{
			get
			{
				lock (sync)
				{
					return items.Count;
				}
			}
		}

		/// <summary>
		/// List index operator.
		/// </summary>
		public T this[int index]
		{
			get
			{
				lock (sync)
				{
					return items[index];
				}
			}
			set
			{
				lock (sync)
				{
					items[index] = value;
				}
			}
		}

		/// <summary>
		/// Retrieves the unsynchronized items list.
		/// </summary>
		protected List<T> Items
		{
			// Returns the inner list without taking the lock; callers must lock SyncRoot
			// themselves before touching it.
			get
			{
				return items;
			}
		}

		/// <summary>
		/// Retrieves the synchronization lock object.
		/// </summary>
		public object SyncRoot
		{
			get
			{
				return sync;
			}
		}

		/// <summary>
		/// Add item
		/// </summary>
		public void Add(T item)
		{
			lock (sync)
			{
				items.Add(item);
			}
		}

		/// <summary>
		/// Add range
		/// </summary>
		public void AddRange(IEnumerable<T> collection)
		{
			lock (sync)
			{
				items.AddRange(collection);
			}
		}

		/// <summary>
		/// Clear list.
		/// </summary>
		public void Clear()
		{
			lock (sync)
			{
				items.Clear();
			}
		}

		/// <summary>
		/// Contains item.
		/// </summary>
		public bool Contains(T item)
		{
			lock (sync)
			{
				return items.Contains(item);
			}
		}

		/// <summary>
		/// Copy to array.
		/// </summary>
		public void CopyTo(T[] array, int index)
		{
			lock (sync)
			{
				items.CopyTo(array, index);
			}
		}

		/// <summary>
		/// Only the enumerator's creation is locked. Iterating it afterwards runs outside the lock,
		/// and a change to the list during iteration makes the List enumerator throw
		/// InvalidOperationException.
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			IEnumerator<T> enumerator;

			lock (sync)
			{
				enumerator = ((IEnumerable<T>)items.ToArray()).GetEnumerator();
			}
			return enumerator;
		}

		public int IndexOf(T item)
		{
			lock (sync)
			{
				return items.IndexOf(item);
			}
		}

		public void Insert(int index, T item)
		{
			lock (sync)
			{
				items.Insert(index, item);
			}
		}

		public void InsertRange(int index, IEnumerable<T> collection)
		{
			lock (sync)
			{
				items.InsertRange(index, collection);
			}
		}

		public bool Remove(T item)
		{
			lock (sync)
			{
				return items.Remove(item);
			}
		}

		public void RemoveAt(int index)
		{
			lock (sync)
			{
				items.RemoveAt(index);
			}
		}

		public int RemoveAll(Predicate<T> match)
		{
			lock (sync)
			{
				return items.RemoveAll(match);
			}
		}

		public void TrimExcess()
		{
			lock (sync)
			{
				// Shrinks capacity to exactly Count. Unlike List.TrimExcess, this always
				// reallocates, not only under a fill threshold.
				items.Capacity = items.Count;
			}
		}

		public void Sort()
		{
			lock (sync)
			{
				items.Sort();
			}
		}

		public void Sort(IComparer<T> comparer)
		{
			lock (sync)
			{
				items.Sort(comparer);
			}
		}

		public void Sort(Comparison<T> comparison)
		{
			lock (sync)
			{
				items.Sort(comparison);
			}
		}

		public int BinarySearch(T item)
		{
			lock (sync)
			{
				return items.BinarySearch(item);
			}
		}

		public int BinarySearch(T item, IComparer<T> comparer)
		{
			lock (sync)
			{
				return items.BinarySearch(item, comparer);
			}
		}

		public void ForEach(Action<T> action)
		{
			lock (sync)
			{
				items.ForEach(action);
			}
		}

		public T[] ToArray()
		{
			lock (sync)
			{
				return items.ToArray();
			}
		}

		public T Find(Predicate<T> match)
		{
			lock (sync)
			{
				return items.Find(match);
			}
		}

		public T Find(int startIndex, Predicate<T> match)
		{
			lock (sync)
			{
				var index = items.FindIndex(startIndex, match);
				// FindIndex returns -1 when nothing matches, so this yields default(T), which
				// can't be told apart from a stored default item.
				return index > -1 ? items[index] : default(T);
			}
		}

		public List<T> FindAll(Predicate<T> match)
		{
			lock (sync)
			{
				return items.FindAll(match);
			}
		}

		public int FindIndex(Predicate<T> match)
		{
			lock (sync)
			{
				return items.FindIndex(match);
			}
		}

		public int FindIndex(int startIndex, Predicate<T> match)
		{
			lock (sync)
			{
				return items.FindIndex(startIndex, match);
			}
		}

		public int FindIndex(int startIndex, int count, Predicate<T> match)
		{
			lock (sync)
			{
				return items.FindIndex(startIndex, count, match);
			}
		}

		public T FindLast(Predicate<T> match)
		{
			lock (sync)
			{
				return items.FindLast(match);
			}
		}

		public T FindLast(int startIndex, Predicate<T> match)
		{
			lock (sync)
			{
				var index = items.FindLastIndex(startIndex, match);
				// FindLastIndex searches backward from startIndex, so only items at startIndex or
				// before are considered.
				return index > -1 ? items[index] : default(T);
			}
		}

		/// <summary>
		/// Enhanced sort method that accepts the ability
		/// to specify a callback that can override the swap operation.
		/// </summary>
		/// <param name="comparer">Comparer.</param>
		/// <param name="swapCallback">Optional swap callback.</param>
		public void Sort(IComparer<T> comparer, Func<int, int, bool> swapCallback = null)
		{
			// Sorts the whole list through DepthLimitedQuickSort with a depth limit of 32. When
			// swapCallback returns true for a pair of indexes, that swap is skipped and the items
			// stay in place.
			lock (sync)
			{
				// The C# List sort has a limitation iin that it can't be overriden.
				DepthLimitedQuickSort<T>.Sort(items, comparer, 0, items.Count - 1, 32, swapCallback);
			}
		}

		#endregion

		#region ICollection

		IEnumerator IEnumerable.GetEnumerator()
		{
			// Like the generic GetEnumerator, this runs over a snapshot taken under the lock.
			lock (sync)
				return items.ToArray().GetEnumerator();
		}

		bool ICollection<T>.IsReadOnly
		{
			get
			{
				return false;
			}
		}

		bool ICollection.IsSynchronized
		{
			// Always reports true, although enumeration is not held under the lock.
			get { return true; }
		}

		object ICollection.SyncRoot
		{
			get
			{
				return sync;
			}
		}

		void ICollection.CopyTo(Array array, int index)
		{
			lock (sync)
			{
				((ICollection)items).CopyTo(array, index);
			}
		}

		#endregion

		#region IList

		bool IList.IsFixedSize
		{
			get
			{
				return false;
			}
		}

		bool IList.IsReadOnly
		{
			get
			{
				return false;
			}
		}

		object IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				// The cast throws InvalidCastException for a value that is not a T.
				this[index] = (T)value;
			}
		}

		int IList.Add(object value)
		{
			// Add and Count both take the same lock again, which is reentrant, so the returned
			// index is the one just added even with other writers.
			lock (sync)
			{
				Add((T)value);
				return this.Count - 1;
			}
		}

		bool IList.Contains(object value)
		{
			return Contains((T)value);
		}

		int IList.IndexOf(object value)
		{
			return IndexOf((T)value);
		}

		void IList.Insert(int index, object value)
		{
			Insert(index, (T)value);
		}

		void IList.Remove(object value)
		{
			Remove((T)value);
		}

		#endregion
	}



}

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Wisej.Core
{
	/// <summary>
	/// Provides a thread safe list.
	/// </summary>
	/// <typeparam name="T">Type of the object stored in this list.</typeparam>
	[ApiCategory("General")]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public class SynchronizedList<T> : IList<T>, IList
	{
		#region Fields

		private object sync;
		private List<T> items;

		#endregion

		#region Constructors

		public SynchronizedList(int capacity = -1, IEnumerable<T> collection = null, object syncLock = null)
		{
            // Without an external lock the list locks on itself; passing the same object to
            // several lists makes them share one lock.
            sync = syncLock ?? this;

            // A source collection takes precedence over capacity; a capacity of -1 or less means
            // the default capacity.
            if (collection != null)
				items = new List<T>(collection);
			else if (capacity > -1)
				items = new List<T>(capacity);
			else
				items = new List<T>();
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
				lock (sync)
					return items.Count;
			}
		}

		/// <summary>
		/// Gets or sets the item at the specified position.
		/// </summary>
		/// <param name="index">Zero-based index of the item.</param>
		/// <returns></returns>
		public T this[int index]
		{
			get
			{
				lock (sync)
					return items[index];
			}
			set
			{
				lock (sync)
					items[index] = value;
			}
		}

		/// <summary>
		/// Returns the inner list of the items in this list.
		/// </summary>
		protected IList<T> Items
		{
			// The inner list is returned without locking, so derived classes must lock SyncRoot
			// themselves.
			get { return items; }
		}

		/// <summary>
		/// Gets the reference to the synchronization object for this list.
		/// </summary>
		public object SyncRoot
		{
			get
			{
				return sync;
			}
		}
		#endregion

		#region Add/Insert/Remove

		/// <summary>
		/// Adds the specifed item to the end of the list.
		/// </summary>
		/// <param name="item"></param>
		public void Add(T item)
		{
			lock (sync)
				items.Add(item);
		}

		/// <summary>
		/// Adds the specified collection of items to the end of the list.
		/// </summary>
		/// <param name="collection"></param>
		public void AddRange(IEnumerable<T> collection)
		{
			lock (sync)
				items.AddRange(collection);
		}

		/// <summary>
		/// Removes all items from this list.
		/// </summary>
		public void Clear()
		{
			lock (sync)
				items.Clear();
		}

		/// <summary>
		/// Removes the specified item from the list.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public bool Remove(T item)
		{
			lock (sync)
				return items.Remove(item);
		}

		/// <summary>
		/// Inserts the item at the specified position
		/// </summary>
		/// <param name="index"></param>
		/// <param name="item"></param>
		public void Insert(int index, T item)
		{
			lock (sync)
				items.Insert(index, item);
		}

		/// <summary>
		/// Insert the items at the specified position.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="collection"></param>
		public void InsertRange(int index, IEnumerable<T> collection)
		{
			lock (sync)
				items.InsertRange(index, collection);
		}

		/// <summary>
		/// Removes the item at the specified position.
		/// </summary>
		/// <param name="index"></param>
		public void RemoveAt(int index)
		{
			lock (sync)
				items.RemoveAt(index);
		}

		/// <summary>
		/// Removes all the items that match the conditions defined by the specified predicate.
		/// </summary>
		/// <param name="match">The predicate.</param>
		/// <returns>Returns the number of removed items.</returns>
		public int RemoveAll(Predicate<T> match)
		{
			lock (sync)
				return items.RemoveAll(match);
		}

		/// <summary>
		/// Eliminates excess unused capacity of the list.
		/// </summary>
		public void TrimExcess()
		{
			// Setting Capacity to Count releases the unused slots, e.g. capacity 16 with 5 items
			// becomes 5.
			lock (sync)
				items.Capacity = items.Count;
		}
		#endregion

		#region Sort

		/// <summary>
		/// Sorts the items in the list.
		/// </summary>
		public void Sort()
		{
			lock (sync)
				items.Sort();
		}

		/// <summary>
		/// Sorts the items in the list using the specified comparer.
		/// </summary>
		/// <param name="comparer"></param>
		public void Sort(IComparer<T> comparer)
		{
			lock (sync)
				items.Sort(comparer);
		}

		/// <summary>
		/// Sorts the items in the list using the specified callback delegate.
		/// </summary>
		/// <param name="comparison"></param>
		public void Sort(Comparison<T> comparison)
		{
			lock (sync)
				items.Sort(comparison);
		}

		#endregion

		#region Sums

		/// <summary>
		/// Computes the sum of the sequence of <see cref="T:System.Int32"></see> values that are obtained by invoking a transform function on each element of the input sequence.
		/// </summary>
		/// <param name="selector">A transform function to apply to each element.</param>
		/// <returns>The sum of the projected values.</returns>
		public Int32 Sum(Func<T, Int32> selector)
		{
			// The Int32 sum runs checked, so an overflowing total throws instead of wrapping.
			lock (sync)
				return this.items.Sum(selector);
		}

		/// <summary>
		/// Computes the sum of the sequence of <see cref="T:System.Int64"></see> values that are obtained by invoking a transform function on each element of the input sequence.
		/// </summary>
		/// <param name="selector">A transform function to apply to each element.</param>
		/// <returns>The sum of the projected values.</returns>
		public Int64 Sum(Func<T, Int64> selector)
		{
			// The Int64 sum also runs checked and throws on overflow.
			lock (sync)
				return this.items.Sum(selector);
		}

		/// <summary>
		/// Computes the sum of the sequence of <see cref="T:System.Single"></see> values that are obtained by invoking a transform function on each element of the input sequence.
		/// </summary>
		/// <param name="selector">A transform function to apply to each element.</param>
		/// <returns>The sum of the projected values.</returns>
		public Single Sum(Func<T, Single> selector)
		{
			lock (sync)
				return this.items.Sum(selector);
		}

		/// <summary>
		/// Computes the sum of the sequence of <see cref="T:System.Double"></see> values that are obtained by invoking a transform function on each element of the input sequence.
		/// </summary>
		/// <param name="selector">A transform function to apply to each element.</param>
		/// <returns>The sum of the projected values.</returns>
		public Double Sum(Func<T, Double> selector)
		{
			lock (sync)
				return this.items.Sum(selector);
		}

		/// <summary>
		/// Computes the sum of the sequence of <see cref="T:System.Decimal"></see> values that are obtained by invoking a transform function on each element of the input sequence.
		/// </summary>
		/// <param name="selector">A transform function to apply to each element.</param>
		/// <returns>The sum of the projected values.</returns>
		public Decimal Sum(Func<T, Decimal> selector)
		{
			lock (sync)
				return this.items.Sum(selector);
		}
		#endregion

		#region Search

		/// <summary>
		/// Uses a binary search algorithm to locate a specific element in the sorted <see cref="SynchronizedList{T}"/>.
		/// </summary>
		/// <param name="item">Item to locate. The value can be null for reference types.</param>
		/// <returns>Returns the zero-based index of item in the sorted <see cref="SynchronizedList{T}"/>, if item is found; otherwise, a negative number that is the bitwise complement of the index of the next element that is larger than item or, if there is no larger element, the bitwise complement of <see cref="Count"/>.</returns>
		/// <remarks>This method is an O(log n) operation, where n is the number of elements in the range.</remarks>
		public int BinarySearch(T item)
		{
			lock (sync)
				return items.BinarySearch(item);
		}

		/// <summary>
		/// Uses the specified comparer to search sorted <see cref="SynchronizedList{T}"/> for an element using a binary search algorithm.
		/// </summary>
		/// <param name="item">Item to locate. The item can be null for reference types.</param>
		/// <param name="comparer">The comparer implementation to use when comparing elements or null to use the default comparer.</param>
		/// <returns>Returns the zero-based index of item in the sorted <see cref="SynchronizedList{T}"/>, if item is found; otherwise, a negative number that is the bitwise complement of the index of the next element that is larger than item or, if there is no larger element, the bitwise complement of <see cref="Count"/>.</returns>
		/// <remarks>This method is an O(log n) operation, where n is the number of elements in the range.</remarks>
		public int BinarySearch(T item, IComparer<T> comparer)
		{
			lock (sync)
				return items.BinarySearch(item, comparer);
		}

		/// <summary>
		/// Performs the specified action on each element of the list.
		/// </summary>
		/// <param name="action">The delegate to perform on each element of the list.</param>
		public void ForEach(Action<T> action)
		{
			// The action runs while the lock is held.
			lock (sync)
				items.ForEach(action);
		}

		/// <summary>
		/// Copies the elements of the <see cref="SynchronizedList{T}"/> to a new array.
		/// </summary>
		/// <returns>An array containing copies of the elements of the SynchronizedList&lt;T&gt;.</returns>
		public T[] ToArray()
		{
			lock (sync)
				return items.ToArray();
		}
		
		/// <summary>
		/// Searches for an item that matches the conditions defined by the specified predicate, and returns the first occurrence within the entire <see cref="SynchronizedList{T}"/>.
		/// </summary>
		/// <param name="match">The predicate function that defines the conditions of the item to search for.</param>
		/// <returns>The first item that matches the conditions, or null.</returns>
		/// <remarks>If the collection contains value types, the default(T) is returned when there is no match.</remarks>
		public T Find(Predicate<T> match)
		{
			lock (sync)
				return items.Find(match);
		}

		/// <summary>
		/// Searches for an item that matches the conditions defined by the specified predicate, and returns the first occurrence within the range of items in the
		/// <see cref="SynchronizedList{T}"/> that extends from the starting index to the last item.
		/// </summary>
		/// <param name="startIndex">The zero based starting index of the search.</param>
		/// <param name="match">The predicate function that defines the conditions of the item to search for.</param>
		/// <returns>The first item that matches the conditions, or null.</returns>
		/// <remarks>If the collection contains value types, the default(T) is returned when there is no match.</remarks>
		public T Find(int startIndex, Predicate<T> match)
		{
			lock (sync)
			{
				var i = items.FindIndex(startIndex, match);
				// FindIndex is done under the same lock as the read, so the index cannot go stale
				// between the two steps.
				return (i > -1) ? items[i] : default(T);
			}
		}

		/// <summary>
		/// Searches for an item that matches the conditions defined by the specified predicate, and returns all the matching items.
		/// </summary>
		/// <param name="match">The predicate function that defines the conditions of the item to search for.</param>
		/// <returns>Returns a <see cref="List{T}"/> containing values that match the conditions.</returns>
		public List<T> FindAll(Predicate<T> match)
		{
			lock (sync)
				return items.FindAll(match);
		}

		/// <summary>
		/// Searches for an item that matches the conditions defined by the specified predicate, and returns the zero-based index of the first occurrence within the entire <see cref="SynchronizedList{T}"/>.
		/// </summary>
		/// <param name="match">The predicate function that defines the conditions of the item to search for.</param>
		/// <returns>Returns the zero-based index of the first occurrence of an item that matches the conditions, if found, otherwise -1.</returns>
		public int FindIndex(Predicate<T> match)
		{
			lock (sync)
				return items.FindIndex(match);
		}

		/// <summary>
		/// Searches for an item that matches the conditions defined by the specified predicate, and returns the zero-based index of the last occurrence within the entire <see cref="SynchronizedList{T}"/>.
		/// </summary>
		/// <param name="match">The predicate function that defines the conditions of the item to search for.</param>
		/// <returns>Returns the zero-based index of the last occurrence of an item that matches the conditions, if found, otherwise -1.</returns>
		public int FindLastIndex(Predicate<T> match)
		{
			lock (sync)
				return items.FindLastIndex(match);
		}

		/// <summary>
		/// Searches for an item that matches the conditions defined by the specified predicate, and returns the zero-based index of the first occurrence within the range of items in the
		/// <see cref="SynchronizedList{T}"/> that extends from the starting index to the last item.
		/// </summary>
		/// <param name="startIndex">The zero based starting index of the search.</param>
		/// <param name="match">The predicate function that defines the conditions of the item to search for.</param>
		/// <returns>Returns the zero-based index of the first occurrence of an item that matches the conditions, if found, otherwise -1.</returns>
		public int FindIndex(int startIndex, Predicate<T> match)
		{
			lock (sync)
				return items.FindIndex(startIndex, match);
		}

		/// <summary>
		/// Searches for an item that matches the conditions defined by the specified predicate, and returns the zero-based index of the last occurrence within the range of items in the
		/// <see cref="SynchronizedList{T}"/> that contains the specified number of items and extends from the starting index to the last item.
		/// </summary>
		/// <param name="startIndex">The zero based starting index of the search.</param>
		/// <param name="match">The predicate function that defines the conditions of the item to search for.</param>
		/// <returns>Returns the zero-based index of the last occurrence of an item that matches the conditions, if found, otherwise -1.</returns>
		public int FindLastIndex(int startIndex, Predicate<T> match)
		{
			lock (sync)
				return items.FindLastIndex(startIndex, match);
		}

		/// <summary>
		/// Searches for an item that matches the conditions defined by the specified predicate, and returns the zero-based index of the first occurrence within the range of items in the
		/// <see cref="SynchronizedList{T}"/> that contains the specified number of items and extends from the starting index to the last item.
		/// </summary>
		/// <param name="startIndex">The zero based starting index of the search.</param>
		/// <param name="count">The number if items to search.</param>
		/// <param name="match">The predicate function that defines the conditions of the item to search for.</param>
		/// <returns>Returns the zero-based index of the first occurrence of an item that matches the conditions, if found, otherwise -1.</returns>
		public int FindIndex(int startIndex, int count, Predicate<T> match)
		{
			lock (sync)
				return items.FindIndex(startIndex, count, match);
		}

		/// <summary>
		/// Searches for an item that matches the conditions defined by the specified predicate, and returns the last occurrence within the entire <see cref="SynchronizedList{T}"/>.
		/// </summary>
		/// <param name="match">The predicate function that defines the conditions of the item to search for.</param>
		/// <returns>The last item that matches the conditions, or null.</returns>
		/// <remarks>If the collection contains value types, the default(T) is returned when there is no match.</remarks>
		public T FindLast(Predicate<T> match)
		{
			lock (sync)
				return items.FindLast(match);
		}

		/// <summary>
		/// Searches for an item that matches the conditions defined by the specified predicate, and returns the last occurrence within the range of items in the
		/// <see cref="SynchronizedList{T}"/> that extends from the starting index to the last item.
		/// </summary>
		/// <param name="startIndex">The zero based starting index of the search.</param>
		/// <param name="match">The predicate function that defines the conditions of the item to search for.</param>
		/// <returns>The last item that matches the conditions, or null.</returns>
		/// <remarks>If the collection contains value types, the default(T) is returned when there is no match.</remarks>
		public T FindLast(int startIndex, Predicate<T> match)
		{
			lock (sync)
			{
				var i = items.FindLastIndex(startIndex, match);
				// The search runs backwards from startIndex to the start of the list, not to the
				// last item.
				return (i > -1) ? items[i] : default(T);
			}
		}

		/// <summary>
		/// Sorts the items in the list using the specified comparer implementation.
		/// </summary>
		/// <param name="comparer">The comparer implementation to use when comparing elements.</param>
		/// <param name="swapCallback">The callback to call whenever two items are swapped. Return true to skip the standard sorting mechanism for this swap.</param>
		public void Sort(IComparer<T> comparer, Func<int, int, bool> swapCallback = null)
		{
			lock (sync)
			{
				// Lists of 0 or 1 items are already sorted; 32 is the recursion depth at which the
				// sort switches to heap sort.
				if (items.Count > 1)
					DepthLimitedQuickSort<T>.Sort(items, comparer, 0, items.Count - 1, 32, swapCallback);
			}
		}

		#endregion

		#region ICollection

		bool ICollection<T>.IsReadOnly
		{
			get
			{
				return false;
			}
		}

		IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			// The non-generic enumerator also runs over a snapshot taken under the lock.
			lock (sync)
				return items.ToArray().GetEnumerator();
		}

		public bool Contains(T item)
		{
			lock (sync)
				return items.Contains(item);
		}

		public void CopyTo(T[] array, int index)
		{
			lock (sync)
				items.CopyTo(array, index);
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
				return sync;
			}
		}

		void ICollection.CopyTo(Array array, int index)
		{
			lock (sync)
				((ICollection)items).CopyTo(array, index);
		}

		#endregion

		#region IEnumerable<T>

		public IEnumerator<T> GetEnumerator()
		{
			// The enumerator runs over a snapshot of the items taken under the lock.
			lock (sync)
				return ((IEnumerable<T>)items.ToArray()).GetEnumerator();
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

		public int IndexOf(T item)
		{
			lock (sync)
				return items.IndexOf(item);
		}

		object IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				this[index] = (T)value;
			}
		}

		int IList.Add(object value)
		{
			// Add and Count are taken under one lock so the returned index is the added item's,
			// e.g. 3 items before gives index 3.
			lock (sync)
			{
				this.Add((T)value);
				return this.Count - 1;
			}
		}

		bool IList.Contains(object value)
		{
			return this.Contains((T)value);
		}

		int IList.IndexOf(object value)
		{
			return this.IndexOf((T)value);
		}

		void IList.Insert(int index, object value)
		{
			this.Insert(index, (T)value);
		}

		void IList.Remove(object value)
		{
			this.Remove((T)value);
		}

		#endregion
	}

	/// <summary>
	/// Adds functions to convert a into an instance of <see cref="SynchronizedList{T}"/>.
	/// </summary>
	internal static class SynchronizedListExtensions
	{
		/// <summary>
		/// Creates and instance of <see cref="SynchronizedList{T}"/> from the specified <see cref="IEnumerable{T}"/>.
		/// </summary>
		/// <typeparam name="TSource">The type of the elements in the source sequence.</typeparam>
		/// <param name="source">The source sequence.</param>
		/// <param name="syncLock">Synchronization object that allows all colections synchronized with the same lock object to access the same list instance in a thread-safe manner.</param>
		/// <returns>Returns a <see cref="SynchronizedList{T}"/> containing all the elements from the source sequence.</returns>
		public static SynchronizedList<TSource> ToSynchronizedList<TSource>(this IEnumerable<TSource> source, object syncLock = null)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			return new SynchronizedList<TSource>(-1, source, syncLock);
		}
	}

	/// <summary>
	/// Sort the elements as following:
	/// 
	/// 1. Switch to heap sort if recursion depth is greater than max depth, which is passed as an argument.
	/// 2. Find median as a pivot and partition the array using it.
	/// 3. Sort the left part and then the right part with the same sorting algoritm. 
	/// </summary>
	/// <remarks>
	/// Inspired by the Microsoft .Net classes.
	/// </remarks>
	internal static class DepthLimitedQuickSort<T>
	{
		/// <summary>
		/// Sorts elements in the array using quick sort.
		/// </summary>
		/// <param name="items">Elements to sort.</param>
		/// <param name="comparer">Implementaion to use when comparing elements.</param>
		/// <param name="left">Left index.</param>
		/// <param name="right">Right index.</param>
		/// <param name="depthLimit">Maximum recursion level.</param>
		/// <param name="swapCallback">Callback to invoke when two items are swapped. Return true to skip the standard sorting mechanism.</param>
		public static void Sort(IList<T> items, IComparer<T> comparer, int left, int right, int depthLimit, Func<int, int, bool> swapCallback)
		{
			do
			{
				// Once the depth budget reaches zero the remaining range is heap sorted, which
				// bounds recursion depth.
				if (depthLimit == 0)
				{
					HeapSort(items, comparer, left, right, swapCallback);
					return;
				}

				int i = left;
				int j = right;

				// Pre-sort the low, high and middle values.
				int median = GetMedian(i, j);
				SwapIfGreater(items, comparer, i, median, swapCallback);
				SwapIfGreater(items, comparer, i, j, swapCallback);
				SwapIfGreater(items, comparer, median, j, swapCallback);

				// Take the middle value as the pivot.
				var pivot = items[median];

				// Move the cursors to the middle.
				do
				{
					while (i < items.Count && comparer.Compare(items[i], pivot) < 0) i++;
					while (j > -1 && comparer.Compare(pivot, items[j]) < 0) j--;

					if (i > j)
						break;
					if (i < j)
						Swap(items, i, j, swapCallback);
					// The guards keep the cursors from wrapping past the int limits.
					if (i != int.MaxValue) i++;
					if (j != int.MinValue) j--;

				} while (i <= j);

				depthLimit--;

				// Always sort the smaller portion first to reduce 
				// recursion and stack space.
				if ((j - left) <= (right - i))
				{
					if (left < j)
						Sort(items, comparer, left, j, depthLimit, swapCallback);
					left = i;
				}
				else
				{
					if (i < right)
						Sort(items, comparer, i, right, depthLimit, swapCallback);
					right = j;
				}

			} while (left < right);
		}

		#region Helpers

		private static int GetMedian(int low, int hi)
		{
			// Find the middle element of the "sub list"
			// Straight forward computation of ((hi + lo)/2) could cause an overflow, so using the bitshift
			return low + ((hi - low) >> 1);
		}

		private static void HeapSort(IList<T> items, IComparer<T> comparer, int lo, int hi, Func<int, int, bool> swapCallback)
		{
			// The heap uses 1-based positions offset by lo, so position k maps to items[lo + k -
			// 1].
			var n = (hi - lo + 1);
			for (int i = n / 2; i >= 1; i = i - 1)
			{
				DownHeap(items, comparer, i, n, lo, swapCallback);
			}

			for (int i = n; i > 1; i = i - 1)
			{
				// Moves the current maximum to the end of the shrinking heap, then restores the
				// heap over the first i - 1 positions.
				Swap(items, lo, lo + i - 1, swapCallback);
				DownHeap(items, comparer, 1, i - 1, lo, swapCallback);
			}
		}

		private static void DownHeap(IList<T> items, IComparer<T> comparer, int i, int n, int lo, Func<int, int, bool> swapCallback)
		{
			int child = 0;

			// d holds the starting value; every step swaps, so items at the current position
			// always equals d.
			T d = items[lo + i - 1];
			while (i <= n / 2)
			{
				child = 2 * i;

				// Picks the larger of the two children when the right child exists.
				if ((child < n) && (comparer.Compare(items[lo + child - 1], items[lo + child]) < 0))
				{
					child++;
				}
				if (comparer.Compare(d, items[lo + child - 1]) >= 0)
					break;

				Swap(items, lo + i - 1, lo + child - 1, swapCallback);
				i = child;
			}
		}

		private static void SwapIfGreater(IList<T> items, IComparer<T> comparer, int a, int b, Func<int, int, bool> swapCallback)
		{
			if ((a != b) && (comparer.Compare(items[a], items[b]) > 0))
				Swap(items, a, b, swapCallback);
		}

		private static void Swap(IList<T> items, int i, int j, Func<int, int, bool> swapCallback)
		{
			// When the callback returns true the swap is taken as handled by the caller and the
			// items are left as they are.
			if (swapCallback?.Invoke(i, j) == true)
				return;

			var t = items[i];
			items[i] = items[j];
			items[j] = t;
		}

		#endregion

	}
}

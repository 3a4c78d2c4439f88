using System;
using System.Collections;
using System.Collections.Generic;

namespace Wisej.Core
{
	/// <summary>
	/// Enhanced DepthLimitedQuickSort.  
	/// 
	/// The C# List class Sort method has a limitation in that
	/// it can't be overriden or extended.  
	/// 
	/// Our version imports the algorithm and provides a swapCallback parameter
	/// to intercept swapped items.
	/// </summary>
	internal static class DepthLimitedQuickSort<T>
	{
		/// <summary>
		/// Default sort method.
		/// </summary>
		public static void Sort(IList<T> items, IComparer<T> comparer,
			int left, int right, int depthLimit, Func<int, int, bool> swapCallback)
		{
			do
			{
				// When the recursion depth runs out, the remaining range is finished with heap
				// sort so the worst case stays bounded.
				if (depthLimit == 0)
				{
					HeapSort(items, comparer, left, right, swapCallback);
					return;
				}

				int low = left;
				int hi = right;

				// pivot at the median.
				int median = GetMedian(low, hi);
				// Median-of-three: after these three steps items[low] <= items[median] <=
				// items[hi], and the middle value becomes the pivot.
				SwapIfGreater(items, comparer, low, median, swapCallback);    // swap the low with the median element if greater.
				SwapIfGreater(items, comparer, low, hi, swapCallback);        // swap the low with the high element (now index low is min).
				SwapIfGreater(items, comparer, median, hi, swapCallback);     // swap the median with the high element (now index hi is max).

				T pivot = items[median];
				do
				{
					while (comparer.Compare(items[low], pivot) < 0) low++;
					while (comparer.Compare(pivot, items[hi]) < 0) hi--;
					if (low > hi) break;
					if (low < hi) Swap(items, low, hi, swapCallback);
					// These guards keep the index steps from overflowing at the int limits.
					if (low != int.MaxValue) low++;
					if (hi != int.MinValue) hi--;
				}
				while (low <= hi);

				depthLimit--;

				// Recurses into the smaller partition and loops on the larger one, which keeps the
				// stack depth logarithmic.
				if ((hi - left) <= (right - low))
				{
					if (left < hi) Sort(items, comparer, left, hi, depthLimit, swapCallback);
					left = low;
				}
				else
				{
					if (low < right) Sort(items, comparer, low, right, depthLimit, swapCallback);
					right = hi;
				}
			}
			while (left < right);
		}

		/// <summary>
		/// Gets the median.
		/// </summary>
		static int GetMedian(int low, int hi)
		{
			// Written this way rather than (low+hi)/2 to avoid overflow; for example low=4, hi=9
			// gives 6.
			return low + ((hi - low) >> 1);
		}

		static void HeapSort(IList<T> items, IComparer<T> comparer, int lo, int hi, Func<int, int, bool> swapCallback)
		{
			// The heap uses indexes from 1 to n, mapped onto items[lo + i - 1]; for example lo=10,
			// hi=14 gives n=5.
			int n = hi - lo + 1;
			for (int i = n / 2; i >= 1; i = i - 1)
			{
				DownHeap(items, comparer, i, n, lo, swapCallback);
			}

			for (int i = n; i > 1; i = i - 1)
			{
				Swap(items, lo, lo + i - 1, swapCallback);
				DownHeap(items, comparer, 1, i - 1, lo, swapCallback);
			}
		}

		static void DownHeap(IList<T> items, IComparer<T> comparer, int i, int n, int lo, Func<int, int, bool> swapCallback)
		{
			int child = 0;
			// The value being sifted is read once here. Each pass still swaps with the child
			// instead of only shifting it, so swapCallback sees every move.
			T d = items[lo + i - 1];

			for (; i <= n / 2; i = child)
			{
				child = 2 * i;

				if (child < n && comparer.Compare(items[lo + child - 1], items[lo + child]) < 0)
				{
					child++;
				}

				if (comparer.Compare(d, items[lo + child - 1]) >= 0)
					break;

				Swap(items, lo + i - 1, lo + child - 1, swapCallback);
			}
		}

		static void SwapIfGreater(IList<T> items, IComparer<T> comparer, int a, int b, Func<int, int, bool> swapCallback)
		{
			if (a != b)
			{
				if (comparer.Compare(items[a], items[b]) > 0)
				{
					Swap(items, a, b, swapCallback);
				}
			}
		}

		static void Swap(IList<T> items, int i, int j, Func<int, int, bool> swapCallback)
		{
			// A callback that returns true handles or suppresses the swap itself. If it doesn't
			// actually swap, the result may not be sorted.
			if (swapCallback != null && swapCallback(i, j))
				return;

			T temp = items[i];
			items[i] = items[j];
			items[j] = temp;
		}
	}

}

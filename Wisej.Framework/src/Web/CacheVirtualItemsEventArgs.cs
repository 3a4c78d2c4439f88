using System;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the CacheVirtualItems event.
	/// </summary>
	public class CacheVirtualItemsEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the CacheVirtualItemsEventArgs class.
		/// </summary>
		public CacheVirtualItemsEventArgs(int startIndex, int endIndex)
		{
			// Both bounds are inclusive, so the range 10 to 19 covers 10 items; the values are
			// stored without any range check.
			this.StartIndex = startIndex;
			this.EndIndex = endIndex;
		}

		/// <summary>
		/// Gets the inclusive end index for the cache request.
		/// </summary>
		public int EndIndex { get; private set; }

		/// <summary>
		/// Gets the inclusive start index for the cache request.
		/// </summary>
		public int StartIndex { get; private set; }
	}
}

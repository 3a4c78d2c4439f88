/*
 * Event data carrying the first and last item indexes of an updated range in a ListView. Both are
 * set once by the internal constructor and are read-only afterwards.
 */
using System;

namespace Wisej.Web
{
	/// <summary>
	/// Provides the range of items updated in the <see cref='ListView'/>.
	/// </summary>
	[ApiCategory("Lists & Grids/ListView")]
	public class ListViewDataUpdatedEventArgs : EventArgs
	{
		internal ListViewDataUpdatedEventArgs(int firstItemIndex, int lastItemIndex)
		{
			this.FirstItemIndex = firstItemIndex;
			this.LastItemIndex = lastItemIndex;
		}
		public int FirstItemIndex
		{
			get;
			private set;
		}

		public int LastItemIndex
		{
			get;
			private set;
		}

		public override string ToString()
		{
			// Yields the type name plus both indexes, for example "..., FirstItemIndex: 3,
			// LastItemIndex: 7".
			return base.ToString() + ", FirstItemIndex: " + this.FirstItemIndex + ", LastItemIndex: " + this.LastItemIndex;
		}
	}
}

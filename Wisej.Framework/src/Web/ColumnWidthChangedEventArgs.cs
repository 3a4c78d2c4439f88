/*
 * Reports a column width change, naming the column by index rather than by header object.
 */
using System;

namespace Wisej.Web
{
	[ApiCategory("Lists & Grids/ListView")]
	public class ColumnWidthChangedEventArgs : EventArgs
	{
		public ColumnWidthChangedEventArgs(int columnIndex) {
			ColumnIndex = columnIndex;
		}

		public int ColumnIndex { get; private set; }
	}
}

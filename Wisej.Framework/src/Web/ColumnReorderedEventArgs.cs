/*
 * Carries a column's old and new display positions and its header to handlers; deriving from
 * CancelEventArgs adds a settable Cancel flag.
 */
using System.ComponentModel;

namespace Wisej.Web
{
	[ApiCategory("Lists & Grids/ListView")]
	public class ColumnReorderedEventArgs : CancelEventArgs
	{
		public ColumnReorderedEventArgs(int oldDisplayIndex, int newDisplayIndex, ColumnHeader header) {
			OldDisplayIndex = oldDisplayIndex;
			NewDisplayIndex = newDisplayIndex;
			Header = header;
		}

		public ColumnHeader Header { get; private set; }

		public int NewDisplayIndex { get; private set; }

		public int OldDisplayIndex { get; private set; }
	}
}

/*
 * Event data for a date span whose start and end come either as two dates or from a
 * SelectionRange.
 */
namespace Wisej.Web
{
	using System;

	[ApiCategory("Editors/MonthCalendar")]
	public class DateRangeEventArgs : EventArgs
	{
		public DateRangeEventArgs(DateTime start, DateTime end)
		{
			Start = start;
			End = end;
		}

		public DateRangeEventArgs(SelectionRange range)
		{
			Start = range.Start;
			End = range.End;
		}

		public DateTime End { get; private set; }
		public DateTime Start { get; private set; }
	}
}

using System;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for date range events.
	/// </summary>
	public class DateRangeEventArgs : EventArgs
	{
		/// <summary>
		/// Creates a new instance of the <see cref="DateRangeEventArgs"/> class.
		/// </summary>
		/// <param name="start" type="DateTime">A date returned as the start of the range.</param>
		/// <param name="end" type="DateTime">A date returned as the end of the range.</param>
		public DateRangeEventArgs(DateTime start, DateTime end)
		{
			// Start and End are stored as given, and nothing here checks that Start comes before
			// End.
			this.Start = start;
			this.End = end;
		}

		/// <summary>
		/// Copies Start and End from the range when built, so later changes to that range are not
		/// seen here. A null range throws at once.
		/// </summary>
		public DateRangeEventArgs(SelectionRange range)
		{
			this.Start = range.Start;
			this.End = range.End;
		}

		/// <summary>
		/// Gets the end date.
		/// </summary>
		public System.DateTime End { get; private set; }

		/// <summary>
		/// Gets the start date.
		/// </summary>
		public System.DateTime Start { get; private set; }
	}
}

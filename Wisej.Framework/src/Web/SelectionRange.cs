using System;
using System.ComponentModel;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a range of dates.
	/// </summary>
	[ApiCategory("Editors/MonthCalendar")]
	[TypeConverter(typeof(SelectionRangeConverter))]
	public sealed class SelectionRange
    {

		/// <summary>
		/// Start and End both stay at DateTime.MinValue.
		/// </summary>
		public SelectionRange()
        {
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Wisej.Web.SelectionRange"/> class 
		/// using the specified start and end dates. 
		/// </summary>
		/// <param name="lower">The start date. </param>
		/// <param name="upper">The end date. </param>
		public SelectionRange(DateTime lower, DateTime upper)
		{
			// The arguments may come in either order and are swapped when lower is later. Time
			// parts are dropped, so Start is never after End.
			if (lower < upper) {
				Start = lower.Date;
				End = upper.Date;
			} else {
				Start = upper.Date;
				End = lower.Date;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Wisej.Web.SelectionRange"/> class
		/// based on another <see cref="T:Wisej.Web.SelectionRange"/>.
		/// </summary>
		/// <param name="range">The <see cref="T:Wisej.Web.SelectionRange"/> to copy from.</param>
		public SelectionRange(SelectionRange range)
		{
			// range must not be null. DateTime is a value type, so the copy is independent.
			Start = range.Start;
			End = range.End;
		}

		/// <summary>
		/// Indicates the ending date for this instance.
		/// </summary>
		public DateTime End { get; set; }

		/// <summary>
		/// Indicates the starting date for this instance.
		/// </summary>
		public DateTime Start { get; set; }

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		public override string ToString()
		{
			// Dates are formatted with the current culture.
			return "SelectionRange: Start: " + Start + ", End: " + End;
		}

	}
}

using System;
using Wisej.Base;

namespace System
{
    /// <summary>
    /// Provides extension methods to DateTime objects.
    /// </summary>
    public static partial class DateTimeExtensions
    {
		/// <summary>
		/// Returns D (long date) format of the date and time converted to client time using the current culture.
		/// </summary>
		public static string FormatLongDate(this DateTime value)
		{
			// "D", "T", "d" and "t" are standard format specifiers and are case-sensitive: "D" is
			// the long date and "d" the short date.
			return Format(value, "D");
		}

		/// <summary>
		/// Returns T (long time) format of the date and time converted to client time using the current culture.
		/// </summary>
		public static string FormatLongTime(this DateTime value)
		{
			return Format(value, "T");
		}

		/// <summary>
		/// Returns d (short date) format of the date and time converted to client time using the current culture.
		/// </summary>
		public static string FormatShortDate(this DateTime value)
		{
			return Format(value, "d");
		}

		/// <summary>
		/// Returns t (short time) format of the date and time converted to client time using the current culture.
		/// </summary>
		public static string FormatShortTime(this DateTime value)
		{
			return Format(value, "t");
		}

		/// <summary>
		/// Returns the value of the DateTime instance converted to client-time format of the current locale and culture.
		/// </summary>
		public static string Format(this DateTime value)
        {
            // The parameterless ToString formats with the current thread culture, so the text
            // depends on the culture set for the calling thread as well as on the client time
            // zone.
            return value.ToClientTime().ToString();
        }

		/// <summary>
		/// Returns the value of the DateTime instance converted to client-time format using the formatting information in the specified System.IFormatProvider implementation.
		/// </summary>
		public static string Format(this DateTime value, IFormatProvider provider)
		{
			return value.ToClientTime().ToString(provider);
		}

		/// <summary>
		/// Converts the value of the DateTime instance to its equivalent string representation using the specified format.
		/// </summary>
		public static string Format(this DateTime value, string format)
        {
            // A null or empty format behaves as the general "G" pattern; an unknown single-letter
            // specifier throws FormatException.
            return value.ToClientTime().ToString(format);
        }

		/// <summary>
		/// Converts the value of the DateTime instance to its equivalent string representation using the specified format 
		/// and the formatting information in the specified System.IFormatProvider implementation.
		/// </summary>
		public static string Format(this DateTime value, string format, IFormatProvider provider)
		{
			return value.ToClientTime().ToString(format, provider);
		}

	}
}

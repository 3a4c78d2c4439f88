using Wisej.Base;
using System;

namespace System {
	/// <summary>
	/// Provides a set of static methods for querying DateTime values.
	/// </summary>
	public static class DateTimeExtensions {

		/// <summary>
		/// Converts a DateTime value into browser's timezone.
		/// </summary>
		/// <param name="value">DateTime value to convert.</param>
		/// <returns></returns>
		public static DateTime ToClientTime(this DateTime value) {
			// Uses the timezone offset of the current browser.
			return ToClientTime(value, ApplicationBase.Browser.TimezoneOffset);
		}

		/// <summary>
		/// Converts a DateTime value into browser's timezone.
		/// </summary>
		/// <param name="value">DateTime value to convert.</param>
		/// <param name="timezoneOffset">Timezone offset in minutes.</param>
		/// <returns></returns>
		public static DateTime ToClientTime(this DateTime value, int timezoneOffset) {
			// Unspecified values, the MinValue/MaxValue sentinels and a zero offset are returned
			// unchanged. For example, 12:00 Utc with offset 120 becomes 14:00 Unspecified.
			if (value.Kind != DateTimeKind.Unspecified &&
				value != DateTime.MinValue &&
				value != DateTime.MaxValue &&
				timezoneOffset != 0) {
				try {
					if (value.Kind == DateTimeKind.Local) {
						// Local is normalized to UTC before the offset is added. Marking the
						// result Unspecified makes a second call return it unchanged instead of
						// shifting it again.
						value = DateTime.SpecifyKind(value.ToUniversalTime().AddMinutes(timezoneOffset), DateTimeKind.Unspecified);
					}
					else if (value.Kind == DateTimeKind.Utc) {
						value = DateTime.SpecifyKind(value.AddMinutes(timezoneOffset), DateTimeKind.Unspecified);
					}
				}
				catch {
					// rollover.
					if (timezoneOffset > 0) {
						// AddMinutes throws when the result leaves the DateTime range, so the
						// value is clamped to the limit on the side the offset points to.
						value = DateTime.MaxValue;
					}
					else {
						value = DateTime.MinValue;
					}
				}
			}

			return value;
		}
	}

}

namespace System
{
	/// <summary>
	/// Provides extension methods for the DateTime objects.
	/// </summary>
	[ApiCategory("Extensions")]
	public static partial class DateTimeExtensions
	{
		/// <summary>
		/// Transforms a UTC or a Local time to the client time.
		/// </summary>
		public static DateTime ToClientTime(this DateTime value)
		{
			// Uses the offset reported by the current browser, so this overload needs an active
			// application session.
			return ToClientTime(value, Wisej.Web.Application.Browser.TimezoneOffset);
		}

		/// <summary>
		/// Transforms a UTC or a Local time to the client time.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="timezoneOffset"></param>
		public static DateTime ToClientTime(this DateTime value, int timezoneOffset)
		{
			// Unspecified kinds, zero offsets and the MinValue or MaxValue sentinels pass through
			// unchanged, because no reference zone is known or nothing would change.
			if (value.Kind != DateTimeKind.Unspecified &&
				value != DateTime.MinValue &&
				value != DateTime.MaxValue &&
				timezoneOffset != 0)
			{
				try
				{
					if (value.Kind == DateTimeKind.Local)
					{
						// Local values go through UTC first. The result is marked Unspecified, so
						// a second call returns it as is.
						value = DateTime.SpecifyKind(value.ToUniversalTime().AddMinutes(timezoneOffset), DateTimeKind.Unspecified);
					}
					else if (value.Kind == DateTimeKind.Utc)
					{
						value = DateTime.SpecifyKind(value.AddMinutes(timezoneOffset), DateTimeKind.Unspecified);
					}
				}
				catch
				{
					// AddMinutes throws when the result leaves the DateTime range, so the value is
					// clamped to the end the offset pushed it toward.
					if (timezoneOffset > 0)
						value = DateTime.MaxValue;
					else
						value = DateTime.MinValue;
				}
			}

			return value;
		}
	}
}

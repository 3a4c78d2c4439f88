namespace Wisej.Web
{
	/// <summary>
	/// Specifies the date and time format the <see cref="DateTimePicker"/> control displays.
	/// </summary>
	[ApiCategory("Editors/DateTimePicker")]
	public enum DateTimePickerFormat
	{
		/// <summary>
		/// The long date format of the current culture ("D").
		/// </summary>
		Long = 1,

		/// <summary>
		/// The short date format of the current culture ("d").
		/// </summary>
		Short = 2,

		/// <summary>
		/// The long time format of the current culture ("T").
		/// </summary>
		Time = 4,

		/// <summary>
		/// The format set in <see cref="DateTimePicker.CustomFormat"/>.
		/// </summary>
		Custom = 8,

		/// <summary>
		/// The short date and long time format of the current culture ("G").
		/// </summary>
		DateTime = 16
	}
}

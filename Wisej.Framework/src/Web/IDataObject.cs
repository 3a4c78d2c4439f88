namespace Wisej.Web
{
	/// <summary>
	/// Container of data in one or more formats, used by the clipboard and by drag and drop.
	/// </summary>
	public interface IDataObject
	{
		/// <summary>
		/// Returns the data stored in the format, converted when possible.
		/// </summary>
		object GetData(string format);

		/// <summary>
		/// Returns the data stored in the format; <paramref name="autoConvert"/> allows the conversion from other formats.
		/// </summary>
		object GetData(string format, bool autoConvert);

		/// <summary>
		/// Returns true when data in the format is available; <paramref name="autoConvert"/> includes the formats the data converts to.
		/// </summary>
		bool GetDataPresent(string format, bool autoConvert);

		/// <summary>
		/// Returns the formats of the data; <paramref name="autoConvert"/> includes the formats the data converts to.
		/// </summary>
		string[] GetFormats(bool autoConvert);
	}
}

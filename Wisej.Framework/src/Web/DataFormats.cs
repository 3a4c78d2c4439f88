namespace Wisej.Web {
	/// <summary>
	/// Provides static, predefined format names used to identify the data in a <see cref="DataObject"/>.
	/// </summary>
	public static class DataFormats {

		/// <summary>
		/// Specifies the standard ANSI text format.
		/// </summary>
		public static readonly string Text = "Text";

		/// <summary>
		/// Specifies the standard Unicode text format.
		/// </summary>
		public static readonly string UnicodeText = "UnicodeText";

		/// <summary>
		/// Specifies the Rich Text Format (RTF).
		/// </summary>
		public static readonly string Rtf = "Rich Text Format";

		/// <summary>
		/// Specifies text consisting of HTML data.
		/// </summary>
		public static readonly string Html = "HTML Format";

		/// <summary>
		/// Specifies a comma-separated value (CSV) format.
		/// </summary>
		public static readonly string CommaSeparatedValue = "Csv";

		/// <summary>
		/// Specifies the format used to store strings (the full name of <see cref="System.String"/>).
		/// </summary>
		public static readonly string StringFormat = typeof(string).FullName;

		/// <summary>
		/// Specifies a list of file names.
		/// </summary>
		public static readonly string FileDrop = "FileDrop";

		/// <summary>
		/// Specifies the files posted by the browser.
		/// </summary>
		public static readonly string Files = "Files";

		/// <summary>
		/// Specifies a bitmap.
		/// </summary>
		public static readonly string Bitmap = "Bitmap";

		/// <summary>
		/// Specifies the wave audio format.
		/// </summary>
		public static readonly string WaveAudio = "WaveAudio";

		/// <summary>
		/// Specifies a file the browser downloads when dropped, in the format "mime type:name:url".
		/// </summary>
		public static readonly string DownloadURL = "DownloadURL";
	}
}

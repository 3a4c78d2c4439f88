namespace Wisej.Web
{
	using System;

	/// <summary>
	/// Provides data for the <see cref="Upload.Error"/> event.
	/// </summary>
	public class UploadErrorEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UploadErrorEventArgs"/> class.
		/// </summary>
		/// <param name="type">The type of the error.</param>
		/// <param name="message">The error message.</param>
		/// <param name="fileNames">The names of the files that caused the error.</param>
		/// <param name="fileSizes">The sizes of the files, in the same order as <paramref name="fileNames"/>.</param>
		public UploadErrorEventArgs(UploadErrorType type, string message, string[] fileNames, long[] fileSizes)
		{
			this.Type = type;
			this.Message = message;
			this.FileNames = fileNames;
			this.FileSizes = fileSizes;
		}

		/// <summary>
		/// Gets the type of the error.
		/// </summary>
		public UploadErrorType Type { get; private set; }

		/// <summary>
		/// Gets the error message.
		/// </summary>
		public string Message { get; private set; }

		/// <summary>
		/// Gets the names of the files that caused the error.
		/// </summary>
		public string[] FileNames { get; private set; }

		/// <summary>
		/// Gets the sizes of the files that caused the error.
		/// </summary>
		public long[] FileSizes { get; private set; }
	}
}

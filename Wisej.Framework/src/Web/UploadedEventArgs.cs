namespace Wisej.Web
{
	using System;
	using Wisej.Core;

	/// <summary>
	/// Provides data for the <see cref="Upload.Uploaded"/> event.
	/// </summary>
	public class UploadedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UploadedEventArgs"/> class.
		/// </summary>
		/// <param name="files">The uploaded files.</param>
		public UploadedEventArgs(HttpFileCollection files)
		{
			this.Files = files;
		}

		/// <summary>
		/// Gets the uploaded files.
		/// </summary>
		public HttpFileCollection Files { get; private set; }
	}
}

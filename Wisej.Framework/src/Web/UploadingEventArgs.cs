namespace Wisej.Web
{
	using System.ComponentModel;

	/// <summary>
	/// Provides data for the <see cref="Upload.Uploading"/> event, raised before the files are sent.
	/// </summary>
	public class UploadingEventArgs : CancelEventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UploadingEventArgs"/> class.
		/// </summary>
		/// <param name="fileNames">The names of the files about to be uploaded.</param>
		/// <param name="fileSizes">The sizes of the files, in the same order as <paramref name="fileNames"/>.</param>
		public UploadingEventArgs(string[] fileNames, long[] fileSizes)
		{
			this.FileNames = fileNames;
			this.FileSizes = fileSizes;
		}

		/// <summary>
		/// Gets the names of the files about to be uploaded.
		/// </summary>
		public string[] FileNames { get; private set; }

		/// <summary>
		/// Gets the sizes of the files about to be uploaded.
		/// </summary>
		public long[] FileSizes { get; private set; }
	}
}

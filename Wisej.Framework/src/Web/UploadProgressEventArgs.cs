/*
 * Holds an upload's loaded and total amounts exactly as passed in, with no range check.
 */
namespace Wisej.Web
{
	using System;

	public class UploadProgressEventArgs : EventArgs
	{
		public UploadProgressEventArgs(long loaded, long total)
		{
			this.Total = total;
			this.Loaded = loaded;
		}

		public long Loaded { get; private set; }

		public long Total { get; private set; }
	}
}

using Microsoft.AspNetCore.StaticFiles;

namespace Wisej.Core
{
	/// <summary>
	/// Maps file names to content types.
	/// </summary>
	internal static class MimeTypes
	{
		private static readonly FileExtensionContentTypeProvider provider = new FileExtensionContentTypeProvider();

		/// <summary>
		/// Returns the content type of the file from its extension, or "application/octet-stream"
		/// when the extension is unknown.
		/// </summary>
		public static string GetMimeType(string fileName)
		{
			if (!string.IsNullOrEmpty(fileName) && provider.TryGetContentType(fileName, out var contentType))
				return contentType;

			return "application/octet-stream";
		}
	}
}

using System;
using System.IO;
using System.IO.Compression;

namespace Wisej.Core {

	/// <summary>
	/// Brotli compression of responses. The .NET Framework has no Brotli encoder, so it is never
	/// offered to the browser: GZip or Deflate are used instead.
	/// </summary>
	static class Brotli {

		/// <summary>
		/// Returns whether Brotli compression is available on this platform.
		/// </summary>
		public static bool IsSupported => false;

		/// <summary>
		/// Creates a Brotli compression stream over <paramref name="stream"/>.
		/// </summary>
		public static Stream CreateStream(Stream stream, CompressionLevel level, bool leaveOpen = false) {
			throw new PlatformNotSupportedException("Brotli compression is not available on this platform.");
		}
	}
}

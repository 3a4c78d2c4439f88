/*
 * Wraps an ASP.NET Core response body so that writes are compressed with Brotli, GZip or Deflate,
 * chosen at construction. The constructor captures the current body stream and builds the
 * compressor over it. Write, WriteAsync, Flush and FlushAsync then forward to the compressor, or
 * straight to the captured body when no compressor exists. The wrapper is write-only, and reading,
 * seeking and length all throw.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Net.Http.Headers;

namespace Wisej.Core {

	/// <summary>
	/// Response body stream that routes every write through a compressor over the response's
	/// original body stream.
	/// </summary>
	class WisejBodyCompression : Stream {

		/// <summary>
		/// Null when the encoding was not recognized; each write and flush method checks it to pick
		/// its target.
		/// </summary>
		Stream compressionStream;
		Stream innerStream;
		Microsoft.AspNetCore.Http.HttpContext context;

		public WisejBodyCompression(Microsoft.AspNetCore.Http.HttpContext context, EncodingType encoding) {
			this.context = context;
			// Captured once, so later reassignment of Response.Body does not change where this
			// wrapper writes.
			this.innerStream = context.Response.Body;

			// Adds Content-Encoding as a side effect; a null result means an unknown encoding, and
			// writes then pass through uncompressed.
			compressionStream = this.CreateCompressionStream(innerStream, encoding);
		}

		/// <summary>
		/// Disposing the compressor writes its final block; the original body stays open.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && compressionStream != null)
				compressionStream.Dispose();
			base.Dispose(disposing);
		}

		Stream CreateCompressionStream(Stream stream, EncodingType encoding) {
			switch (encoding) {
				case EncodingType.Brotli:
					// Headers.Add throws if Content-Encoding is already present.
					context.Response.Headers.Add(HeaderNames.ContentEncoding, "br");
					// The final true leaves the body stream open when the compressor is disposed;
					// the GZip and Deflate cases pass the same flag.
					return Brotli.CreateStream(stream, CompressionLevel.Optimal, true);
				case EncodingType.GZip:
					context.Response.Headers.Add(HeaderNames.ContentEncoding, "gzip");
					return new GZipStream(stream, CompressionLevel.Optimal, true);
				case EncodingType.Deflate:
					context.Response.Headers.Add(HeaderNames.ContentEncoding, "deflate");
					return new DeflateStream(stream, CompressionLevel.Optimal, true);
				default:
					LogManager.Log($"Unknown encoding {encoding}");
					return null;
			}
		}

		public override bool CanRead => false;

		public override bool CanSeek => false;

		/// <summary>
		/// Follows the captured body whether or not a compressor exists.
		/// </summary>
		public override bool CanWrite => innerStream.CanWrite;

		public override long Length { get => throw new NotImplementedException(); }

		public override long Position {
			get => throw new NotSupportedException();
			set => throw new NotSupportedException();
		}

		/// <summary>
		/// Flushing the compressor pushes buffered output to the body but does not end the
		/// compressed stream.
		/// </summary>
		public override void Flush() {
			if (compressionStream != null)
				compressionStream.Flush();
			else
				innerStream.Flush();
		}

		public override Task FlushAsync(CancellationToken token) {
			if (compressionStream != null)
				return compressionStream.FlushAsync(token);
			return innerStream.FlushAsync(token);
		}

		public override int Read(byte[] buffer, int offset, int count) {
			throw new NotImplementedException();
		}

		public override long Seek(long offset, SeekOrigin origin) {
			throw new NotImplementedException();
		}

		public override void SetLength(long value) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The inherited memory and span overloads of Stream route through these array overloads,
		/// so they are compressed too.
		/// </summary>
		public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken token) {
			if (compressionStream != null)
				return compressionStream.WriteAsync(buffer, offset, count, token);
			return innerStream.WriteAsync(buffer, offset, count, token);
		}

		public override void Write(byte[] buffer, int offset, int count) {
			if (compressionStream != null)
				compressionStream.Write(buffer, offset, count);
			else
				innerStream.Write(buffer, offset, count);
		}
	}
}

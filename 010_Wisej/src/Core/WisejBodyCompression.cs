using System;
using System.IO;
using System.IO.Compression;
using System.IO.Pipelines;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Net.Http.Headers;

namespace Wisej.Core {

	/// <summary>
	/// Response body feature that routes every write through a compressor over the inner feature's
	/// stream, and exposes itself as both the stream and the pipe writer.
	/// </summary>
	class WisejBodyCompression : Stream, IHttpResponseBodyFeature, IHttpsCompressionFeature {

		PipeWriter pipeWriter;
		Stream compressionStream;
		IHttpResponseBodyFeature innerBodyFeature;
		HttpContext context;

		public WisejBodyCompression(HttpContext context, EncodingType encoding) {
			this.context = context;
			this.innerBodyFeature = context.Features.Get<IHttpResponseBodyFeature>();

			// Adds Content-Encoding as a side effect; a null result means an unknown encoding, and
			// writes then pass through uncompressed.
			compressionStream = this.CreateCompressionStream(innerBodyFeature.Stream, encoding);
		}

		/// <summary>
		/// Disposing the compressor writes its final block.
		/// </summary>
		public async override ValueTask DisposeAsync() {
			if (compressionStream != null)
				await compressionStream.DisposeAsync();
			await base.DisposeAsync();
		}

		Stream CreateCompressionStream(Stream stream, EncodingType encoding) {
			switch (encoding) {
				case EncodingType.Brotli:
					// Headers.Add throws if Content-Encoding is already present.
					context.Response.Headers.Add(HeaderNames.ContentEncoding, "br");
					return Brotli.CreateStream(stream, CompressionLevel.Optimal);
				case EncodingType.GZip:
					context.Response.Headers.Add(HeaderNames.ContentEncoding, "gzip");
					return new GZipStream(stream, CompressionLevel.Optimal);
				case EncodingType.Deflate:
					context.Response.Headers.Add(HeaderNames.ContentEncoding, "deflate");
					return new DeflateStream(stream, CompressionLevel.Optimal);
				default:
					LogManager.Log($"Unknown encoding {encoding}");
					return null;
			}
		}

		public override bool CanRead => false;

		public override bool CanSeek => false;

		public override bool CanWrite => innerBodyFeature.Stream.CanWrite;

		public override long Length { get => throw new NotImplementedException(); }

		public override long Position {
			get => throw new NotSupportedException();
			set => throw new NotSupportedException();
		}

		Stream IHttpResponseBodyFeature.Stream => this;

		PipeWriter IHttpResponseBodyFeature.Writer {
			get {
				if (pipeWriter == null)
					pipeWriter = PipeWriter.Create(this, new StreamPipeWriterOptions(leaveOpen: true));
				return pipeWriter;
			}
		}

		HttpsCompressionMode IHttpsCompressionFeature.Mode { get; set; }

		public override void Flush() {
			if (compressionStream != null)
				compressionStream.Flush();
			else
				innerBodyFeature.Stream.Flush();
		}

		public override Task FlushAsync(CancellationToken token) {
			if (compressionStream != null)
				return compressionStream.FlushAsync(token);
			return innerBodyFeature.Stream.FlushAsync(token);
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

		public override ValueTask WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken token = default) {
			if (compressionStream != null)
				return compressionStream.WriteAsync(buffer, token);
			return innerBodyFeature.Stream.WriteAsync(buffer, token);
		}

		public override void Write(byte[] buffer, int offset, int count) {
			if (compressionStream != null)
				compressionStream.Write(buffer, offset, count);
			else
				innerBodyFeature.Stream.Write(buffer, offset, count);
		}

		/// <summary>
		/// The pipe writer is completed first so its buffered bytes reach the compressor before the
		/// inner feature completes.
		/// </summary>
		async Task IHttpResponseBodyFeature.CompleteAsync() {
			if (pipeWriter != null)
				await pipeWriter.CompleteAsync();
			await innerBodyFeature.CompleteAsync();
		}

		void IHttpResponseBodyFeature.DisableBuffering() => innerBodyFeature.DisableBuffering();

		/// <summary>
		/// File bytes go straight to the inner feature and skip the compressor.
		/// </summary>
		Task IHttpResponseBodyFeature.SendFileAsync(string path, long offset, long? count, CancellationToken cancellation)
			=> innerBodyFeature.SendFileAsync(path, offset, count, cancellation);

		Task IHttpResponseBodyFeature.StartAsync(CancellationToken token) => innerBodyFeature.StartAsync(token);
	}
}

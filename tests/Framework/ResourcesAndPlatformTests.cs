// Compiled once the test project references Wisej.Framework (define WISEJ_FRAMEWORK).
#if WISEJ_FRAMEWORK
using System.IO;
using System.IO.Compression;
using System.Text;
using Microsoft.AspNetCore.Http;
using Wisej.Base;
using Wisej.Core;
using Xunit;

namespace Wisej.Tests.Framework
{
	public class ResourcesAndPlatformTests
	{
		// Messages, captions and categories come from the text table; keys with no text come back as themselves.
		[Fact]
		public void SR_ReadsTextTable()
		{
			Assert.Equal("Value of '5' is not valid for 'index'.", SR.GetString(SR.InvalidArgument, "index", 5));
			Assert.Equal("The menu item is not valid.", SR.GetString(SR.MenuBadMenuItem));
			Assert.Equal("Behavior", SR.GetString(nameof(SR.CatBehavior)));
			Assert.Equal("OK", SR.GetString("ok"));
			Assert.Equal(nameof(SR.ButtonImageDescr), SR.GetString(nameof(SR.ButtonImageDescr)));
		}

		// A compressed response is complete (the final block is written) and the original body is restored;
		// Brotli is never chosen on this platform.
		[Fact]
		public void CompressOutput_WritesCompleteGzipBody()
		{
			var context = new DefaultHttpContext();
			context.Request.Headers["Accept-Encoding"] = "br, gzip, deflate";
			var body = new MemoryStream();
			context.Response.Body = body;

			HttpHandler.CompressOutput(context, () =>
			{
				var bytes = Encoding.UTF8.GetBytes("hello");
				context.Response.Body.Write(bytes, 0, bytes.Length);
			});

			Assert.Same(body, context.Response.Body);
			Assert.Equal("gzip", context.Response.Headers["Content-Encoding"]);
			using (var reader = new StreamReader(new GZipStream(new MemoryStream(body.ToArray()), CompressionMode.Decompress)))
				Assert.Equal("hello", reader.ReadToEnd());
		}

		// Resource ids are 16 hex digits.
		[Fact]
		public void NewResourceId_IsSixteenHexDigits()
		{
			Assert.Matches("^[0-9a-f]{16}$", SessionManager.GetNewResourceId("session"));
		}
	}
}
#endif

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

		// Each range check below 0 throws its ArgumentOutOfRangeException with the name, the value and the bound.
		[Fact]
		public void LowBoundChecks_NameTheValueAndTheBound()
		{
			Session.Current = (Session)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Session));
			try
			{
				var checks = new (string Name, System.Action Set)[]
				{
					("seconds", () => Wisej.Web.Application.SetSessionTimeout(-1)),
					("AutoPopDelay", () => new Wisej.Web.HelpTip().AutoPopDelay = -1),
					("InitialDelay", () => new Wisej.Web.HelpTip().InitialDelay = -1),
					("MaxLength", () => new Wisej.Web.TextBox().MaxLength = -1),
					("AutomaticDelay", () => new Wisej.Web.ToolTip().AutomaticDelay = -1),
					("AutoPopDelay", () => new Wisej.Web.ToolTip().AutoPopDelay = -1),
					("InitialDelay", () => new Wisej.Web.ToolTip().InitialDelay = -1),
					("MaxFileSize", () => new Wisej.Web.Upload().MaxFileSize = -1),
				};
				foreach (var check in checks)
				{
					var e = Assert.Throws<System.ArgumentOutOfRangeException>(check.Set);
					Assert.Equal(check.Name, e.ParamName);
					Assert.StartsWith($"Value of '-1' is not valid for '{check.Name}'. '{check.Name}' must be greater than or equal to 0.", e.Message);
				}
			}
			finally
			{
				Session.Current = null;
			}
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

		// A directory given with a trailing separator is renamed beside itself, not moved into itself.
		[Fact]
		public void RenameDirectory_WithTrailingSeparator_RenamesInPlace()
		{
			var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(Path.Combine(root, "old"));
			try
			{
				new FileSystemProvider { Root = root, Name = "Docs" }.RenameDirectory("old" + Path.DirectorySeparatorChar, "new");
				Assert.True(Directory.Exists(Path.Combine(root, "new")));
			}
			finally
			{
				Directory.Delete(root, true);
			}
		}
	}
}

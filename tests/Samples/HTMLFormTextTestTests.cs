/*
 * Loads the HTMLFormTextTest sample through HostedApp and checks that Window1 is created with its
 * own client class name and an HTML caption. It then checks that the sample's script registers
 * that class and that its page includes the script.
 */
using System.IO;
using System.Linq;
using Wisej.Tests.Framework;
using Xunit;
using static Wisej.Tests.Framework.HostedApp;
using ActionType = Wisej.Core.ResponseManager.ActionType;

namespace Wisej.Tests.Samples
{
	// HTMLFormTextTest served by the host: the form asks for its own client class, which its page ships.
	public class HTMLFormTextTestTests
	{
		[Fact]
		public void TheFormIsCreatedAsTheClassItsPageRegistersWithAnHtmlCaption()
		{
			var folder = SampleFolder.Find("HTMLFormTextTest");
			using (var app = new HostedApp(folder))
			{
				var form = Actions(app.Load(), ActionType.Create).Single(c => (string)c["name"] == "Window1");

				Assert.Equal("my.FormWithHtmlTitle", (string)form["className"]);
				Assert.Equal("<b>TEST Product</b> - Welcome!", (string)form["caption"]);
				// Only the file text is checked here; the script is never run.
				Assert.Contains("classes[\"my.FormWithHtmlTitle\"]", File.ReadAllText(Path.Combine(folder, "FormWithHtmlTitle.js")));
				Assert.Contains("<script src=\"FormWithHtmlTitle.js\"></script>", File.ReadAllText(Path.Combine(folder, "Default.html")));
			}
		}
	}
}

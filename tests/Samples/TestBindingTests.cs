using System;
using System.Linq;
using Wisej.Tests.Framework;
using Xunit;
using static Wisej.Tests.Framework.HostedApp;
using ActionType = Wisej.Core.ResponseManager.ActionType;

namespace Wisej.Tests.Samples
{
	// TestBinding served by the host, driven with the JSON the browser client sends.
	public class TestBindingTests
	{
		[Fact]
		public void TypingAnIdUpdatesTheOtherBoxBoundToTheSameCustomer()
		{
			using (var app = new HostedApp(SampleFolder.Find("TestBinding")))
			{
				var load = app.Load();
				var boxes = Actions(load, ActionType.Create).Where(c => (string)c["className"] == "wisej.web.TextBox").ToList();
				Assert.Equal(new[] { "1", "1", "anna" }, boxes.Select(b => (string)b["value"]).OrderBy(v => v));

				// the ID box of the top panel and the one of the first tab.
				string top = (string)boxes.First(b => (string)b["parent"] == Id(load, "Panel1") && (string)b["value"] == "1")["id"];
				string tab = (string)boxes.First(b => (string)b["id"] != top && (string)b["value"] == "1")["id"];

				var typed = app.Event(new[] { new { id = top, value = "7" } });
				Assert.Contains(Actions(typed, ActionType.Update), u => (string)u["id"] == tab && (string)u["value"] == "7");
				typed = app.Event(new[] { new { id = tab, value = "9" } });
				Assert.Contains(Actions(typed, ActionType.Update), u => (string)u["id"] == top && (string)u["value"] == "9");
			}
		}
	}
}

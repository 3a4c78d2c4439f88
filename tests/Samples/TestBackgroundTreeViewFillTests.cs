using System;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Wisej.Tests.Framework;
using Xunit;
using static Wisej.Tests.Framework.HostedApp;
using ActionType = Wisej.Core.ResponseManager.ActionType;

namespace Wisej.Tests.Samples
{
	// Test_BackgroundTreeViewFill served by the host, driven with the JSON the browser client sends.
	public class TestBackgroundTreeViewFillTests
	{
		[Fact]
		public void TheTreeListsTheFolderAndShadesTheFilesOfHiddenFolders()
		{
			// the app's path is kept once per process (one app per server): here other apps ran before.
			typeof(Wisej.Web.Application).GetField("_startupPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			using (var app = new HostedApp(SampleFolder.Find("Test_BackgroundTreeViewFill")))
			{
				var nodes = Actions(app.Load(), ActionType.Create).Where(c => (string)c["className"] == "wisej.web.TreeNode").ToDictionary(n => (string)n["label"]);

				// the "docRoot" setting names the app's temp folder: its folders, then its files, sorted.
				var root = nodes["temp"];
				Assert.True((bool)root["expanded"]);
				Assert.Equal(new[] { ".hidden", "docs", "readme.txt" }, root["nodes"].AsArray().Select(id => (string)nodes.Values.First(n => (string)n["id"] == (string)id)["label"]));
				Assert.Equal("lightgray", (string)nodes["secret.txt"]["backgroundColor"]);
				Assert.Null(nodes["letter.txt"]["backgroundColor"]);
			}
		}

		// The button's background task runs in the session: its message box reaches the client and,
		// once closed, the tree is filled again.
		[Fact]
		public void TheButtonShowsTheMessageBoxAndFillsTheTreeAgain()
		{
			typeof(Wisej.Web.Application).GetField("_startupPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			using (var app = new HostedApp(SampleFolder.Find("Test_BackgroundTreeViewFill")))
			{
				var load = app.Load();
				Func<object, Func<JsonNode, bool>, JsonNode> created = (e, match) =>
				{
					// the task's changes go out with a later request: the client asks again until they come.
					var response = app.Event(null, null, e);
					for (var i = 0; i < 100 && !Actions(response, ActionType.Create).Any(match); i++)
					{
						System.Threading.Thread.Sleep(100);
						response = app.Event();
					}
					return Actions(response, ActionType.Create).FirstOrDefault(match);
				};

				var box = created(new { id = Id(load, "button1"), type = "execute", args = new { } }, c => (string)c["className"] == "wisej.web.MessageBox");
				Assert.NotNull(box);

				var root = created(new { id = (string)box["id"], type = "close", args = new { Button = "ok" } }, c => (string)c["label"] == "temp");
				Assert.NotNull(root);
			}
		}
	}
}

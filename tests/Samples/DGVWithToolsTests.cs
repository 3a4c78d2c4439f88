using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Wisej.Tests.Framework;
using Xunit;
using static Wisej.Tests.Framework.HostedApp;
using ActionType = Wisej.Core.ResponseManager.ActionType;

namespace Wisej.Tests.Samples
{
	// DGVWithTools served by the host: the grid holds the header panels and the tree, with their tools.
	public class DGVWithToolsTests
	{
		[Fact]
		public void TheGridHostsResizablePanelsAndATreeWithToolIcons()
		{
			using (var app = new HostedApp(SampleFolder.Find("DGVWithTools")))
			{
				var load = app.Load();
				var created = Actions(load, ActionType.Create).ToDictionary(c => (string)c["id"]);
				var grid = created[Id(load, "dataGridView1")];
				var tree = created[Id(load, "treeView1")];

				Func<JsonNode, string[]> icons = c => c["tools"].AsArray().Select(t => (string)t["icon"] + ":" + (string)t["position"]).ToArray();
				Assert.Equal(new[] { "icon-first:right", "icon-last:right", "window-maximize:left", "window-minimize:left" }, icons(grid));
				Assert.Equal(new[] { "icon-comment:right" }, icons(tree));

				var children = grid["controls"].AsArray().Select(id => created[(string)id]).ToList();
				Assert.Equal(new[] { "panel3:bottom", "panel2:top", "panel1:right", "treeView1:left" },
					children.Select(c => (string)c["name"] + ":" + (string)c["resizableEdges"][0]));
				Assert.All(children.Take(3), c => Assert.True((bool)c["showCaption"]));

				// the left panel dragged 60px wider: the grid's cells move with it.
				var panel1 = (string)grid["controls"][2];
				var resized = Actions(app.Event(new[] { new { id = panel1, width = (int)created[panel1]["width"] + 60 } }), ActionType.Update).ToList();
				Assert.Contains(resized, u => (string)u["id"] == (string)grid["id"] && (int)u["padding"]["left"] == (int)grid["padding"]["left"] + 60);
			}
		}
	}

	// the folder of a sample app, found upwards from the test output folder.
	internal static class SampleFolder
	{
		public static string Find(string name)
		{
			var folder = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(folder, name, "Default.json")))
				folder = Path.GetDirectoryName(folder.TrimEnd('/'));
			return Path.Combine(folder, name);
		}
	}
}

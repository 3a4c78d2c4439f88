using System;
using System.Linq;
using System.Text.Json.Nodes;
using Wisej.Tests.Framework;
using Xunit;
using static Wisej.Tests.Framework.HostedApp;
using ActionType = Wisej.Core.ResponseManager.ActionType;

namespace Wisej.Tests.Samples
{
	// WiseJComboBug served by the host, driven with the JSON the browser client sends.
	public class WiseJComboBugTests
	{
		[Fact]
		public void TheRadioButtonsSwitchTheLanguageOfTheComboItems()
		{
			using (var app = new HostedApp(SampleFolder.Find("WiseJComboBug")))
			{
				var load = app.Load();
				string combo = Id(load, "comboBox1");
				// The combo's items come either with its creation or with an update, under
				// "added".
				Func<JsonArray, string[]> items = r => Actions(r, ActionType.Create).Concat(Actions(r, ActionType.Update)).First(c => (string)c["id"] == combo)["items"]["added"]
					.AsArray().Select(i => (string)i["text"]).ToArray();
				// An "execute" event is what a click on a radio button sends.
				Func<string, JsonArray> choose = name => app.Event(null, null, new { id = Id(load, name), type = "execute", args = new { } });

				Assert.Equal(Enumerable.Range(1, 9).Select(i => "Item" + i), items(load));
				Assert.Equal(Enumerable.Range(1, 9).Select(i => "XItem" + i), items(choose("rbLang2")));
				// Choosing the first language again restores the original items.
				Assert.Equal(Enumerable.Range(1, 9).Select(i => "Item" + i), items(choose("rbLang1")));
			}
		}
	}
}

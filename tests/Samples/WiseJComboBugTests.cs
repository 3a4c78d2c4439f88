/*
 * Drives the WiseJComboBug sample with the JSON the browser client sends and checks the texts of
 * the combo box's items. One test clicks the two radio buttons in turn on one session. The other
 * switches the language in a second session, then reloads the first session to show its items did
 * not change.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Wisej.Tests.Framework;
using Xunit;
using static Wisej.Tests.Framework.HostedApp;
using ActionType = Wisej.Core.ResponseManager.ActionType;
using ServiceType = Wisej.Core.ResponseManager.ServiceType;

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
				// The items come in a Create action on load and in an Update action after a click,
				// so both are searched; only the "added" texts are read.
				Func<JsonArray, string[]> items = r => Actions(r, ActionType.Create).Concat(Actions(r, ActionType.Update)).First(c => (string)c["id"] == combo)["items"]["added"]
					.AsArray().Select(i => (string)i["text"]).ToArray();
				Func<string, JsonArray> choose = name => app.Event(null, null, new { id = Id(load, name), type = "execute", args = new { } });

				Assert.Equal(Enumerable.Range(1, 9).Select(i => "Item" + i), items(load));
				Assert.Equal(Enumerable.Range(1, 9).Select(i => "XItem" + i), items(choose("rbLang2")));
				Assert.Equal(Enumerable.Range(1, 9).Select(i => "Item" + i), items(choose("rbLang1")));
			}
		}

		[Fact]
		public void EachSessionKeepsItsOwnLanguage()
		{
			using (var app = new HostedApp(SampleFolder.Find("WiseJComboBug")))
			{
				app.Load();
				string first = app.Sid;
				// With a new client id, the next Load opens a second session; the first Sid is
				// saved above so it can be put back.
				app.ClientId = "client-2";
				var second = app.Load();
				app.Event(null, null, new { id = Id(second, "rbLang2"), type = "execute", args = new { } });

				app.Sid = first;
				app.ClientId = "client-1";
				// The Load is posted with the saved sid, so the page is built again from the first
				// session, which must still list "Item1" to "Item9".
				var reload = app.Post(new { type = ServiceType.Load, sid = first, clientId = app.ClientId, browserSize = new { width = 1200, height = 800 } });
				string combo = Id(reload, "comboBox1");
				var items = Actions(reload, ActionType.Create).First(c => (string)c["id"] == combo)["items"]["added"].AsArray().Select(i => (string)i["text"]);
				Assert.Equal(Enumerable.Range(1, 9).Select(i => "Item" + i), items);
			}
		}
	}
}

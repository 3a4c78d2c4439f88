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
	// TextBoxValidation served by the host, driven with the JSON the browser client sends.
	public class TextBoxValidationTests
	{
		[Fact]
		public void LeavingTheAgeBoxValidatesItAndTheGridWindowListsTheCustomers()
		{
			using (var app = new HostedApp(SampleFolder.Find("TextBoxValidation")))
			{
				var load = app.Load();
				string name = Id(load, "txtFullName"), city = Id(load, "txtCity"), age = Id(load, "txtAge");
				var version = (string)Actions(load, ActionType.Update).First(u => (string)u["id"] == "app")["version"];

				// the client sends the typed value and the control the focus moved to.
				JsonArray Leave(string box, string value, string next)
				{
					var r = app.Event(new[] { new { id = box, value } },
						new { id = "app", version, focusedControl = next, activeWindow = Id(load, "Window1") });
					version = (string)Actions(r, ActionType.Update).FirstOrDefault(u => (string)u["id"] == "app")?["version"] ?? version;
					return r;
				}
				Leave(name, "Ann", city);
				Leave(city, "Rome", age);
				var updates = Actions(Leave(age, "abc", Id(load, "txtPhone")), ActionType.Update).ToList();

				Assert.Contains(updates, u => (string)u["id"] == age && (bool?)u["valid"] == false);
				Assert.Contains(updates, u => u["errors"] is JsonArray errors && errors.Any(e =>
					(string)e["key"] == age && (string)e["message"] == "Please enter the customer's age, as a whole number."));
				Assert.Contains(updates, u => (string)u["id"] == "app" && (string)u["focusedControl"] == age);

				// a whole number lets "DataGridView" open the grid window; its rows are read as the client reads them.
				var opened = app.Event(new[] { new { id = age, value = "42" } }, null,
					new { id = Id(load, "btnDGV"), type = "execute", args = new { } });
				string grid = Id(opened, "dgv");
				Func<int, JsonNode> row = i => Actions(app.Post(new { type = ServiceType.DataRead, sid = app.Sid, clientId = app.ClientId, storeId = grid, first = 0, last = 4 }), ActionType.Data).ElementAt(i)["data"];
				var first = row(0);
				Assert.Equal(new[] { "CUST1", "Company 1", "Contact 1", "Title 1", "Address 1" },
					Enumerable.Range(1, 5).Select(i => (string)first[i.ToString()]));

				// an empty Customer ID is refused; another one is kept until Load reloads the customers.
				Func<string, int, object> endEdit = (value, r) => new { id = grid, type = "endEdit", args = new { Data = new { row = r, col = 1, value } } };
				var refused = app.Event(null, null, endEdit("", 0));
				Assert.Equal("CUST1", (string)row(0)["1"]);
				Assert.DoesNotContain(Actions(refused, ActionType.Eval), x => (string)x["name"] == "closeEditor");
				// an edit of another row while the refused one is open changes neither.
				app.Event(null, null, endEdit("C2X", 1));
				Assert.Equal(new[] { "CUST1", "CUST2" }, new[] { (string)row(0)["1"], (string)row(1)["1"] });
				app.Event(null, null, endEdit("X9", 0));
				Assert.Equal("X9", (string)row(0)["1"]);
				app.Event(null, null, new { id = Id(opened, "btnLoad"), type = "execute", args = new { } });
				Assert.Equal("CUST1", (string)row(0)["1"]);
			}
		}
	}
}

using System.Linq;
using Wisej.Tests.Framework;
using Xunit;
using static Wisej.Tests.Framework.HostedApp;
using ActionType = Wisej.Core.ResponseManager.ActionType;
using ServiceType = Wisej.Core.ResponseManager.ServiceType;

namespace Wisej.Tests.Samples
{
	// BindingSourceFilter served by the host: "Set Filter" leaves the one row dated 24 July 2017.
	public class BindingSourceFilterTests
	{
		[Fact]
		public void SetFilterLeavesTheMatchingDate()
		{
			using (var app = new HostedApp(SampleFolder.Find("BindingSourceFilter")))
			{
				// the browser's language would be the session culture: the app's Default.json sets a day-first one.
				var load = app.Post(new { type = ServiceType.Load, clientId = app.ClientId, language = "en-US", browserSize = new { width = 1200, height = 800 } });
				app.Sid = (string)Actions(load, ActionType.Init).First()["sessionId"];
				var grid = Id(load, "DataGridView1");
				string[] Dates() => Actions(app.Post(new { type = ServiceType.DataRead, sid = app.Sid, clientId = app.ClientId, storeId = grid, first = 0, last = 9 }), ActionType.Data)
					.Where(r => r["newRow"] == null).Select(r => (string)r["data"]["1"]).ToArray();

				Assert.Equal(new[] { "11-08-17", "24-07-17", "19-07-17" }, Dates());
				app.Event(null, null, new { id = Id(load, "Button1"), type = "execute", args = new { } });
				Assert.Equal(new[] { "24-07-17" }, Dates());
			}
		}
	}
}

/*
 * Loads the testDGVChart sample, reads the grid's first rows with a DataRead post as the client
 * would, and follows the widget id held in a cell of row 0 back to the Create action for that
 * chart in the load response. The chart's data, labels and options are then checked.
 */
using System.Linq;
using Wisej.Tests.Framework;
using Xunit;
using static Wisej.Tests.Framework.HostedApp;
using ActionType = Wisej.Core.ResponseManager.ActionType;
using ServiceType = Wisej.Core.ResponseManager.ServiceType;

namespace Wisej.Tests.Samples
{
	// testDGVChart served by the host: the cell of row "Test 1" hosts a chart.
	public class testDGVChartTests
	{
		[Fact]
		public void TheRowTest1HostsAChartInItsCell()
		{
			using (var app = new HostedApp(SampleFolder.Find("testDGVChart")))
			{
				var load = app.Load();
				// The store id is the grid's id from the load response, and sid and clientId tie
				// the read to the session that load opened; the rows come back as Data actions in
				// the order they were read.
				var rows = Actions(app.Post(new { type = ServiceType.DataRead, sid = app.Sid, clientId = app.ClientId, storeId = Id(load, "DataGridView1"), first = 0, last = 9 }), ActionType.Data).ToArray();

				Assert.Equal("Test 1", (string)rows[0]["data"]["1"]);
				// Column "2" holds no value but a reference to a hosted widget, so its id is
				// looked up among the load response's Create actions, not among the DataRead ones.
				var chartId = (string)rows[0]["data"]["2"]["widget"];
				var chart = Actions(load, ActionType.Create).Single(c => (string)c["id"] == chartId);

				Assert.Equal("wisej.web.ext.ChartJS", (string)chart["className"]);
				// The data set and the labels carry the same five numbers, the labels as text.
				Assert.Equal(new[] { 2, 4, 6, 25, 22 }, chart["dataSets"][0]["data"].AsArray().Select(v => (int)v));
				Assert.Equal(new[] { "2", "4", "6", "25", "22" }, chart["labels"].AsArray().Select(v => (string)v));
				Assert.False((bool)chart["options"]["legend"]["display"]);
				Assert.Equal("TestData", (string)chart["options"]["scales"]["yAxes"][0]["scaleLabel"]["labelString"]);
				Assert.Equal("category", (string)chart["options"]["scales"]["xAxes"][0]["type"]);
			}
		}
	}
}

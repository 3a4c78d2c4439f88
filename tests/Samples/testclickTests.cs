/*
 * Runs the testclick sample through the hosting framework. The first test reads grid rows,
 * downloads the background image the app painted into one cell of each row and samples its corner
 * pixel. It then fires the menu item's execute event and looks for the MessageBox Create action.
 * The second test fires the same event and checks only that the box's layout is not mirrored.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using Wisej.Tests.Framework;
using Xunit;
using static Wisej.Tests.Framework.HostedApp;
using ActionType = Wisej.Core.ResponseManager.ActionType;
using ServiceType = Wisej.Core.ResponseManager.ServiceType;

namespace Wisej.Tests.Samples
{
	// testclick served by the host, driven with the JSON the browser client sends.
	public class testclickTests
	{
		[Fact]
		public void TheChildGridPaintsGreenAndRedChecksAndTheMenuItemShowsTheMessage()
		{
			using (var app = new HostedApp(SampleFolder.Find("testclick")))
			{
				var load = app.Load();

				// the rows are read as the client reads them; the user-painted cell is an image url.
				var rows = Actions(app.Post(new { type = ServiceType.DataRead, sid = app.Sid, clientId = app.ClientId, storeId = Id(load, "dgv1"), first = 0, last = 3 }), ActionType.Data).ToList();
				// The cell style carries a url relative to the app, so BaseUrl is prefixed; the
				// downloaded bytes are decoded as a Bitmap and only pixel (0,0) is read.
				Func<int, Color> painted = row =>
				{
					using (var client = new WebClient())
					using (var image = new Bitmap(new MemoryStream(client.DownloadData(app.BaseUrl + (string)rows[row]["styles"]["2"]["backgroundImages"]["image"]))))
						return image.GetPixel(0, 0);
				};
				Assert.Equal(new[] { "1", "2" }, new[] { (string)rows[0]["data"]["1"], (string)rows[1]["data"]["1"] });
				// Colours are compared through ToArgb because Color equality also weighs how a
				// colour was made, not just its channels; FromArgb with three arguments has alpha
				// 255.
				Assert.Equal(Color.FromArgb(0, 128, 0).ToArgb(), painted(0).ToArgb());
				Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), painted(1).ToArgb());

				// The first two arguments are null because this event sends no moved locations,
				// only the execute event for the menu item.
				var clicked = app.Event(null, null, new { id = Id(load, "MenuItem2"), type = "execute", args = new { } });
				Assert.Contains(Actions(clicked, ActionType.Create), c => (string)c["className"] == "wisej.web.MessageBox" && (string)c["message"] == "MenuItem2.Click Fired");
			}
		}

		[Fact]
		public void TheMessageBoxOfALeftToRightAppIsNotMirrored()
		{
			using (var app = new HostedApp(SampleFolder.Find("testclick")))
			{
				var load = app.Load();
				var clicked = app.Event(null, null, new { id = Id(load, "MenuItem2"), type = "execute", args = new { } });
				var box = Actions(clicked, ActionType.Create).Single(c => (string)c["className"] == "wisej.web.MessageBox");
				// NotEqual against a nullable passes when rtlLayout is absent (null) as well as
				// when it is false.
				Assert.NotEqual(true, (bool?)box["rtlLayout"]);
			}
		}
	}
}

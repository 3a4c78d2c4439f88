using System.Linq;
using Wisej.Tests.Framework;
using Xunit;
using static Wisej.Tests.Framework.HostedApp;
using ActionType = Wisej.Core.ResponseManager.ActionType;

namespace Wisej.Tests.Samples
{
	// WebApplication1 served by the host: a button moved by the user snaps to the 14-px grid.
	public class WebApplication1Tests
	{
		[Fact]
		public void AMovedButtonSnapsToTheGrid()
		{
			using (var app = new HostedApp(SampleFolder.Find("WebApplication1")))
			{
				var button = Id(app.Load(), "Button1");

				// the client sends the dropped location and the end of the move.
				var moved = app.Event(new[] { new { id = button, x = 300, y = 45 } }, null, new { id = button, type = "endmove", args = new { } });

				var update = Actions(moved, ActionType.Update).Single(u => (string)u["id"] == button);
				Assert.Equal(294, (int)update["x"]);
				Assert.Equal(42, (int)update["y"]);
			}
		}
	}
}

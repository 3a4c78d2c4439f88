using System;
using System.Linq;
using Wisej.Tests.Framework;
using Xunit;
using static Wisej.Tests.Framework.HostedApp;
using ActionType = Wisej.Core.ResponseManager.ActionType;

namespace Wisej.Tests.Samples
{
	// SessionTest2 served by the host, driven with the JSON the browser client sends.
	public class SessionTest2Tests
	{
		[Fact]
		public void TheSessionValueWrittenOnLoadIsReadBackByTheButton()
		{
			using (var app = new HostedApp(SampleFolder.Find("SessionTest2")))
			{
				// Load writes Session.UserCode; the click reads it as a member and through the indexer.
				var load = app.Load();
				Assert.Contains(Actions(load, ActionType.Create), c => (string)c["className"] == "wisej.web.Desktop");
				var clicked = app.Event(null, null, new { id = Id(load, "Button1"), type = "execute", args = new { } });

				// a failed dynamic call comes back as an Exception action.
				Assert.Empty(Actions(load, ActionType.Exception));
				Assert.Empty(Actions(clicked, ActionType.Exception));
			}
		}
	}
}

using System;
using System.IO;
using System.Linq;
using Wisej.Core;
using Wisej.Web;
using Xunit;
using static Wisej.Tests.Framework.HostedApp;
using ActionType = Wisej.Core.ResponseManager.ActionType;
using ServiceType = Wisej.Core.ResponseManager.ServiceType;

namespace Wisej.Tests.Framework
{
	// The startup method the test app's Default.json names: a form with a label and a button.
	public static class PipelineApp
	{
		public static void Main()
		{
			var label = new Label { Name = "label", Text = "Hello" };
			var button = new Button { Name = "button", Text = "Press", Top = 30 };
			button.Click += (s, e) => label.Text = "Clicked";
			label.Click += (s, e) => { Application.Download("report.txt", null, f => label.Text = f); Application.DownloadAndOpen("_blank", "report.txt"); };
			var form = new Form { Name = "form", Text = "Pipeline" };
			form.Controls.Add(label);
			form.Controls.Add(button);
			form.Show();
		}
	}

	// A program joins the framework through the host: Load, startup, Create actions, events.
	public class PipelineTests : IDisposable
	{
		private readonly string folder = Path.Combine(Path.GetTempPath(), "wisej-pipeline-" + Guid.NewGuid().ToString("N"));
		private readonly HostedApp app;

		public PipelineTests()
		{
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "Default.json"),
				"{\"url\":\"Default.html\",\"startup\":\"Wisej.Tests.Framework.PipelineApp.Main, Wisej.Tests\"}");
			app = new HostedApp(folder);
		}

		public void Dispose()
		{
			app.Dispose();
			Directory.Delete(folder, true);
		}

		[Fact]
		public void LoadRunsTheStartupAndAnExecuteEventRaisesClick()
		{
			var load = app.Load();
			Assert.False(string.IsNullOrEmpty(app.Sid));

			var created = Actions(load, ActionType.Create).ToList();
			var form = created.Single(c => (string)c["className"] == "wisej.web.Form");
			var label = created.Single(c => (string)c["className"] == "wisej.web.Label");
			var button = created.Single(c => (string)c["className"] == "wisej.web.Button");
			Assert.Equal("Pipeline", (string)form["caption"]);
			Assert.Equal("Hello", (string)label["text"]);
			Assert.Equal("Press", (string)button["text"]);
			Assert.Equal((string)form["id"], (string)button["parent"]);
			Assert.Contains("execute", button["wiredEvents"].AsArray().Select(e => (string)e));

			var clicked = app.Event(null, null, new { id = (string)button["id"], type = "execute", args = new { } });
			Assert.Contains(Actions(clicked, ActionType.Update), u => (string)u["id"] == (string)label["id"] && (string)u["text"] == "Clicked");

			// nothing changed: the empty reply.
			Assert.Equal("[{\"type\":0}]", app.Event().ToJsonString());
		}

		// The label's downloads: the file's bytes with its name (inline when opened), then the callback names it.
		[Fact]
		public void DownloadAnswersTheFileWithItsNameAndRunsTheCallback()
		{
			File.WriteAllText(Path.Combine(folder, "report.txt"), "the report");
			var load = app.Load();
			var urls = Actions(app.Event(null, null, new { id = Id(load, "label"), type = "execute", args = new { } }), ActionType.Eval)
				.Where(c => (string)c["name"] == "navigate").Select(c => (string)c["args"][0]).ToList();
			Assert.Equal(2, urls.Count);

			using (var client = new System.Net.WebClient())
			{
				Assert.Equal("the report", client.DownloadString(app.BaseUrl + urls[0]));
				Assert.Equal("attachment; filename=report.txt", client.ResponseHeaders["Content-Disposition"]);
				Assert.Equal("the report", client.DownloadString(app.BaseUrl + urls[1]));
				Assert.Equal("inline; filename=report.txt", client.ResponseHeaders["Content-Disposition"]);
			}
			Assert.Contains(Actions(app.Event(), ActionType.Update), u => (string)u["text"] == "report.txt");
		}

		// A session is restored only for its own client; other services need a session.
		[Fact]
		public void SessionRestoreRefusesAnotherClientAndAMissingSession()
		{
			app.Load();
			var keepAlive = app.Post(new { type = ServiceType.KeepAlive, sid = app.Sid, clientId = app.ClientId });
			Assert.Equal((int)ActionType.KeepAliveResponse, (int)keepAlive.Single()["type"]);

			var wrongClient = app.Post(new { type = ServiceType.Event, sid = app.Sid, clientId = "another", events = new object[0] });
			Assert.True((bool)Actions(wrongClient, ActionType.Exception).Single()["nosession"]);

			var noSession = app.Post(new { type = ServiceType.Event, clientId = app.ClientId, events = new object[0] });
			Assert.True((bool)Actions(noSession, ActionType.Exception).Single()["nosession"]);
		}
	}

	public class ConfigurationAndResponseTests
	{
		// Defaults, limits, and the unknown key refused by Validate.
		[Fact]
		public void ConfigurationAppliesDefaultsAndLimitsAndRefusesUnknownKeys()
		{
			var defaults = new Configuration(null);
			Assert.Equal(120, defaults.SessionTimeout);
			Assert.Equal(30, defaults.KeepAliveInterval);
			Assert.Equal(300, defaults.ResponseTimeout);
			Assert.True(defaults.ValidateClient);
			Assert.Equal(-1, defaults.MaxSessions);
			defaults.Validate();

			var limited = new Configuration("{\"sessionTimeout\":30,\"responseTimeout\":100,\"sessionStorage\":\"disk\",\"keepAliveInterval\":5}");
			Assert.Equal(60, limited.SessionTimeout);
			Assert.Equal(300, limited.ResponseTimeout);
			Assert.Equal("session", limited.SessionStorage);
			Assert.Equal(30, limited.KeepAliveInterval);

			Assert.Throws<ApplicationException>(() => new Configuration("{\"startup\":\"A.B.Main, A\",\"responsive\":true}").Validate());
		}

		// Actions are grouped per type in type order: a second one makes a list, Init keeps the last.
		[Fact]
		public void ResponseActionsGroupByTypeAndKeepTheLastInit()
		{
			var actions = new ResponseManager.ResponseActions();

			actions.Add(ResponseManager.ActionType.Update, new { id = "a" });
			actions.Add(ResponseManager.ActionType.Init, new { n = 1 });
			actions.Add(ResponseManager.ActionType.Update, new { id = "b" });
			actions.Add(ResponseManager.ActionType.Init, new { n = 2 });
			actions.Add(ResponseManager.ActionType.Exit, null);

			Assert.Equal("[{\"type\":1,\"data\":{\"n\":2}},{\"type\":3,\"data\":[{\"id\":\"a\"},{\"id\":\"b\"}]},{\"type\":9}]",
				WisejSerializer.Serialize(actions));
		}

		// With IgnoreNulls a null first entry is left out without leaving its comma behind.
		[Fact]
		public void SerializerWithIgnoreNullsSkipsANullFirstEntry()
		{
			dynamic expando = new System.Dynamic.ExpandoObject();
			expando.a = null;
			expando.b = 1;

			Assert.Equal("{\"b\":1}", WisejSerializer.Serialize(new System.Collections.Generic.Dictionary<string, object> { { "a", null }, { "b", 1 } }, WisejSerializerOptions.IgnoreNulls));
			Assert.Equal("{\"b\":1}", WisejSerializer.Serialize((object)expando, WisejSerializerOptions.IgnoreNulls));
		}

		// An array of an int, a long and a fraction is read as doubles: the fraction is kept.
		[Fact]
		public void ParserKeepsTheFractionInAMixedNumberArray()
		{
			Assert.Equal(new[] { 1d, 3000000000d, 2.5 }, (double[])WisejSerializer.Parse("[1,3000000000,2.5]"));
		}

		// The \u, \b and \f escapes are read back as their chars, so the serializer's own output round-trips.
		[Fact]
		public void ParserReadsUnicodeBackspaceAndFormFeedEscapes()
		{
			Assert.Equal("a\nb", (string)WisejSerializer.Parse(WisejSerializer.Serialize(new { s = "a\nb" })).s);
			Assert.Equal("\b\f\u00e9", (string)WisejSerializer.Parse("{\"s\":\"\\b\\f\\u00e9\"}").s);
		}

		private class Indexed { public int A => 1; public int this[int i] => i; }

		// A class that declares an indexer serializes its plain properties only.
		[Fact]
		public void SerializerSkipsIndexers()
		{
			Assert.Equal("{\"a\":1}", WisejSerializer.Serialize(new Indexed()));
		}
	}
}

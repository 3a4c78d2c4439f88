using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server.Features;
using ActionType = Wisej.Core.ResponseManager.ActionType;
using ServiceType = Wisej.Core.ResponseManager.ServiceType;

namespace Wisej.Tests.Framework
{
	// Test helper: starts the host in-process on a free 127.0.0.1 port for an app folder and posts
	// the messages the browser client sends to app.wx, from the app's page (the Referer picks Default.json).
	internal sealed class HostedApp : IDisposable
	{
		private readonly IWebHost host;
		private readonly string url;
		public string Sid, ClientId = "client-1";
		public string BaseUrl => url;

		public HostedApp(string appFolder)
		{
			host = Wisej.Host.Program.Start(appFolder, 0);
			url = host.ServerFeatures.Get<IServerAddressesFeature>().Addresses.First() + "/";
		}

		public JsonArray Post(object message)
		{
			using (var client = new WebClient { Encoding = Encoding.UTF8 })
			{
				client.Headers[HttpRequestHeader.Referer] = url + "Default.html";
				client.Headers[HttpRequestHeader.ContentType] = "application/json";
				return JsonNode.Parse(client.UploadString(url + "app.wx", JsonSerializer.Serialize(message))).AsArray();
			}
		}

		public JsonArray Load()
		{
			var response = Post(new { type = ServiceType.Load, clientId = ClientId, browserSize = new { width = 1200, height = 800 } });
			Sid = (string)Actions(response, ActionType.Init).First()["sessionId"];
			return response;
		}

		// an Event: typed values, the app state (focus) and the fired events.
		public JsonArray Event(object[] state = null, object app = null, params object[] events)
		{
			return Post(new { type = ServiceType.Event, sid = Sid, clientId = ClientId, state = state ?? new object[0],
				application = app == null ? new object[0] : new[] { app }, events });
		}

		// the data of the actions of a type: a slot holds one value or a list.
		public static IEnumerable<JsonNode> Actions(JsonArray response, ActionType type)
		{
			foreach (var action in response.Where(a => (int)a["type"] == (int)type))
			{
				if (action["data"] is JsonArray list)
					foreach (var item in list) yield return item;
				else
					yield return action["data"];
			}
		}

		// the id of the created component with the given name.
		public static string Id(JsonArray response, string name)
		{
			return (string)Actions(response, ActionType.Create).First(c => (string)c["name"] == name)["id"];
		}

		public void Dispose()
		{
			host.Dispose();
		}
	}
}

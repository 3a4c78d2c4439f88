using Wisej.License;

using Microsoft.AspNetCore.Http.Features;

using System;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Wisej.Core
{
	/// <summary>
	/// Defines the Wisej HttpHandler to provide support for all the web requests.
	/// </summary>
	[CLSCompliant(false)]
	public class HttpHandler
	{
		internal const string EXTENSION = ".wx";
		internal const string APP = "app.wx";
		internal const string WISEJ = "wisej.wx";
		internal const string LICENSE = "license.wx";
		internal const string RESOURCE = "resource.wx";
		internal const string POSTBACK = "postback.wx";
		internal const string COMPONENT = "component.wx";
		internal const string DOWNLOAD = "download.wx";
		internal const string HEALTHCHECK = "healthcheck.wx";
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="HttpHandler"/> class.
		/// </summary>
		public HttpHandler() { }
		#endregion

		#region Http

		/// <summary>
		/// Processes the http request.
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public Task ProcessHttpRequest(Microsoft.AspNetCore.Http.HttpContext context)
		{
			var request = context.Request;
			var requestName = GetRequestName(request);

			// The returned task completes only when the background work calls TrySetResult, so the
			// pipeline keeps the response open until the handler finishes; the source is also
			// stored in Items so other code on this request can reach it.
			var task = new TaskCompletionSource<object>();
			context.Items[typeof(TaskCompletionSource<object>)] = task;

			// Handlers block on synchronous reads and waits, so they run on a pool thread instead
			// of the request thread.
			Task.Run(() =>
			{
				try
				{
				switch (requestName)
				{
					case APP:
						this.ProcessHttpAppRequest(context);
						break;
					case HEALTHCHECK:
						this.ProcessHttpHealthcheck(context);
						break;
					case POSTBACK:
						this.ProcessHttpPostbackRequest(context);
						break;
					default:
						this.ProcessHttpResourceRequest(context, requestName);
						break;
				}

				// Not reached if a handler throws, in which case the exception is set on the
				// returned task.
				task.TrySetResult(null);
				}
				catch (Exception ex)
				{
					task.TrySetException(ex);
				}
			});

			return task.Task;
		}

		/// <summary>
		/// Gets the request name.
		/// </summary>
		/// <param name="request"></param>
		private static string GetRequestName(Microsoft.AspNetCore.Http.HttpRequest request)
		{
			string requestName = request.Path.Value;

			// Uses the first path segment ending in ".wx", so "/app/sub/postback.wx" yields
			// "postback.wx"; a path with no such segment is returned whole and later answered with
			// 404.
			var segments = requestName.Split('/');
			for (int i = 0; i < segments.Length; i++)
			{
				if (segments[i].EndsWith(EXTENSION))
				{
					requestName = segments[i];
					break;
				}
			}

			return requestName;
		}

		/// <summary>
		/// Processes responses for app.wx (application) requests.
		/// </summary>
		/// <param name="context"></param>
		private void ProcessHttpAppRequest(Microsoft.AspNetCore.Http.HttpContext context)
		{
			string json = null;
			dynamic parameters = null;
			
			var request = context.Request;

			if (request.Body == null)
				return;

			using (var stream = new StreamReader(request.Body))
			{
				// Blocks this pool thread until the whole body is read; safe here only because the
				// method already runs inside Task.Run.
				json = stream.ReadToEndAsync().Result;
			}

			parameters = WisejSerializer.Parse(json);

			// Empty or unparsable bodies, and messages without a type, end the request with no
			// output and the default status.
			if (parameters == null)
				return;

			var messageType = parameters.type;
			if (messageType == null)
				return;

			// convert the request URL to a resource id and service type.
			var serviceType = (ResponseManager.ServiceType)messageType;
			if (serviceType != ResponseManager.ServiceType.None)
			{
				// create a new http response and generate the output.
				using (var manager = new ResponseManager.Http(context))
				{
					// End runs in finally so the response is completed even when processing
					// throws.
					manager.Begin();

					try
					{
						manager.ProcessRequest(serviceType, parameters);
					}
					finally
					{
						manager.End();
					}
				}
			}
		}

		/// <summary>
		/// Processes the http healthcheck request to check that the Wisej app is up and running.
		/// </summary>
		/// <param name="context"></param>
		private void ProcessHttpHealthcheck(Microsoft.AspNetCore.Http.HttpContext context)
		{
			context.Response.StatusCode = (int)System.Net.HttpStatusCode.OK;
		}

		/// <summary>
		/// Processes responses for postback.wx requests.
		/// </summary>
		/// <param name="context"></param>
		private void ProcessHttpPostbackRequest(Microsoft.AspNetCore.Http.HttpContext context)
		{
			// create a new http response and generate the output.
			using (var manager = new ResponseManager.Http(context))
			{
				manager.Begin();

				try
				{
					manager.ProcessRequest(ResponseManager.ServiceType.Postback, null);
				}
				finally
				{
					manager.End();
				}
			}
		}

		/// <summary>
		/// Processes responses for resources and download requests.
		/// </summary>
		/// <param name="context"></param>
		private void ProcessHttpResourceRequest(Microsoft.AspNetCore.Http.HttpContext context, string requestName)
		{
			var service = ResourceManager.ServiceType.None;

			switch (requestName)
			{
				case WISEJ:
					service = ResourceManager.ServiceType.Start;
					break;
				case RESOURCE:
					service = ResourceManager.ServiceType.Resource;
					break;
				case COMPONENT:
					service = ResourceManager.ServiceType.Property;
					break;
				case DOWNLOAD:
					service = ResourceManager.ServiceType.Download;
					break;
				case LICENSE:
					service = ResourceManager.ServiceType.License;
					// send the request to the license manager.
					LicenseRequest.Process(new HttpContext(context));
					// License requests bypass the ResourceManager entirely; the service value set
					// above is not used on this path.
					return;
				default:
					// Any unknown ".wx" name, or a path without one, ends here.
					context.Response.StatusCode = (int)System.Net.HttpStatusCode.NotFound;
					return;
			}

			// create a new resource manager, locate and stream the resource back.
			using (var manager = new ResourceManager(
				context))
			{
				manager.Process(service);
			}
		}

		#endregion

		#region Sockets

		/// <summary>
		/// Processes the WebSockets request.
		/// </summary>
		/// <param name="context"></param>
		public async Task ProcessWebSocketRequest(Microsoft.AspNetCore.Http.HttpContext context)
		{
			var webSocket = await context.WebSockets.AcceptWebSocketAsync();

			// create a new web socket response and start it.
			using (var manager = new ResponseManager.WebSocket(context, webSocket))
			{
				// One iteration reads one complete message, which may arrive in several frames.
				while (!manager.IsDisposed)
				{
					if (webSocket.State != WebSocketState.Open)
						break;

					dynamic parameters = null;

					var dataBuilder = new StringBuilder();
					// A single decoder spans all frames of the message so a multi-byte UTF-8
					// character split across two 8192-byte frames is decoded correctly; flushing
					// happens only on the final frame.
					var decoder = Encoding.UTF8.GetDecoder();
					WebSocketReceiveResult result;
					while (webSocket.State == WebSocketState.Open)
					{
						var buffer = new ArraySegment<byte>(new byte[8192]);
						result = await webSocket.ReceiveAsync(buffer, CancellationToken.None);

						// Sized from the bytes actually received, e.g. 8192 bytes need at most
						// 8193 chars with a carried-over partial character.
						var chars = new char[Encoding.UTF8.GetMaxCharCount(result.Count)];
						var charCount = decoder.GetChars(buffer.Array, 0, result.Count, chars, 0, result.EndOfMessage);
						dataBuilder.Append(chars, 0, charCount);

						if (result.EndOfMessage)
						{
							break;
						}
					}

					// The manager can be disposed while awaiting a receive; stop before processing
					// a message for it.
					if (manager.IsDisposed)
						break;

					parameters = WisejSerializer.Parse(dataBuilder.ToString());

					// A malformed or typeless message closes the loop and disposes the manager,
					// ending the socket session.
					if (parameters == null)
						break;

					var messageType = parameters.type;
					if (messageType == null)
						break;

					// application communicatiom.
					// perform only asynchronous tasks.
					this.ProcessWebSocketAppRequest(manager, parameters);
				}
			}
		}

		/// <summary>
		/// Processes the web socket requests for the application.
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="message">JSON dynamic object</param>
		private void ProcessWebSocketAppRequest(ResponseManager manager, dynamic message)
		{
			var messageType = message.type;
			var serviceType = (ResponseManager.ServiceType)messageType;

			// handle callbacks on a dedicated thread.
			if (serviceType != ResponseManager.ServiceType.None)
			{
				// Fire-and-forget: the receive loop continues immediately, so several messages can
				// be processed concurrently on the same manager. LongRunning gives each a
				// dedicated thread instead of tying up pool threads.
				Task.Factory.StartNew(() =>
				{
					manager.Begin();

					try
					{
						// yield the request to the parallel Task scheduler.
						manager.ProcessRequest(serviceType, message);
					}
					finally
					{
						manager.End();
					}
				},
				TaskCreationOptions.LongRunning);
			}
		}

		#endregion

		#region Compression

		/// <summary>
		/// Runs the callback with the response body compressed using the encoding accepted by the browser.
		/// </summary>
		internal static void CompressOutput(Microsoft.AspNetCore.Http.HttpContext context, Action callback)
		{
			WisejBodyCompression compression = null;
			Stream body = null;

			var encoding = GetAcceptedEncoding(context.Request.Headers);
			try
			{
				// Preference order is Brotli, then GZip, then Deflate, regardless of the order or
				// q-values in Accept-Encoding.
				if (encoding.HasFlag(EncodingType.Brotli))
				{
					compression = new WisejBodyCompression(context, EncodingType.Brotli);
				}
				else if (encoding.HasFlag(EncodingType.GZip))
				{
					compression = new WisejBodyCompression(context, EncodingType.GZip);
				}
				else if (encoding.HasFlag(EncodingType.Deflate))
				{
					compression = new WisejBodyCompression(context, EncodingType.Deflate);
				}

				if (compression != null)
				{
					// The body is replaced so writes during the callback go through the
					// compressor.
					body = context.Response.Body;
					context.Response.Body = compression;
				}

				callback();
			}
			finally
			{
				// The original is restored in finally so the context is left as found even if the
				// callback throws; when no encoding matched, nothing was replaced and nothing is
				// restored. Disposing the compressor first writes its final block.
				if (body != null)
				{
					compression.Dispose();
					context.Response.Body = body;
				}
			}
		}

		/// <summary>
		/// Returns the compression encoding supported by the browser.
		/// </summary>
		internal static EncodingType GetAcceptedEncoding(Microsoft.AspNetCore.Http.IHeaderDictionary headers)
		{
			if (headers == null)
				return EncodingType.None;

			var encoding = EncodingType.None;
			var acceptEncoding = (string)headers["Accept-Encoding"];
			if (acceptEncoding != null)
			{
				// check for the client http component settings
				if (acceptEncoding.Contains("deflate"))
					encoding |= EncodingType.Deflate;
				if (acceptEncoding.Contains("gzip"))
					encoding |= EncodingType.GZip;
				// Brotli is offered only when Brotli.IsSupported is true, even if the browser
				// accepts it.
				if (Brotli.IsSupported && acceptEncoding.Contains("br"))
					encoding |= EncodingType.Brotli;
			}

			return encoding;
		}

		#endregion
	}
}

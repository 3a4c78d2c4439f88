using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Threading;
using System.Net.WebSockets;
using System.Web.WebSockets;
using System.Threading.Tasks;
using System.Collections.Specialized;

namespace Wisej.Core
{
	/// <summary>
	/// Manages both the "app.wx" and "component.wx" requests.
	/// </summary>
	public class HttpHandler : IHttpAsyncHandler
	{
		// wx extension
		internal const String EXTENSION = ".wx";

		// application/wx methods names.
		internal const String APP = "app" + EXTENSION;
		internal const String WISEJ = "wisej" + EXTENSION;
		internal const String LICENSE = "license" + EXTENSION;
		internal const String RESOURCE = "resource" + EXTENSION;
		internal const String POSTBACK = "postback" + EXTENSION;
		internal const String COMPONENT = "component" + EXTENSION;
		internal const String DOWNLOAD = "download" + EXTENSION;
		internal const String HEALTHCHECK = "healthcheck" + EXTENSION;

		// this is disabled when http.sys doesn't support websockets
		// (like windows 7).
		bool IgnoreWebSocketCheck;

		/// <summary>
		/// The handler instance can be reused across requests.
		/// </summary>
		public bool IsReusable
		{
			get { return true; }
		}

		public IAsyncResult BeginProcessRequest(HttpContext context, AsyncCallback cb, object state)
		{
			try
			{
				if (!IgnoreWebSocketCheck)
				{
					if (context.IsWebSocketRequest || context.IsWebSocketRequestUpgrading)
					{
						context.AcceptWebSocketRequest(this.ProcessWebSocketRequest);
						// The websocket is served by ProcessWebSocketRequest after this returns;
						// the async result carries no work, so nothing else runs for the HTTP part
						// of the request.
						return new HttpHandlerAsyncResult(null, null, cb, state);
					}
				}
			}
			catch (InvalidOperationException ex)
			{
				// on OSX "The Platform does not support this operation" is thrown by http.sys.
				LogManager.Log(ex);
				// Once set, every later request on this handler skips the websocket check and goes
				// through ProcessRequest; since IsReusable is true, this state persists across
				// requests.
				IgnoreWebSocketCheck = true;
			}
			catch (PlatformNotSupportedException)
			{
				// on Windows 7 the platform doesn't support websocket requests (pre http.sys).
				IgnoreWebSocketCheck = true;
			}

			// Reached for plain HTTP requests and after a websocket check failed, so a failed
			// upgrade falls back to normal request processing.
			return new HttpHandlerAsyncResult(this.ProcessRequest, context, cb, state);
		}

		public void EndProcessRequest(IAsyncResult result)
		{
		}

		public void ProcessRequest(HttpContext context)
		{
			try
			{
				// for BiDi and other threaded support.
				HttpContext.Current = context;
			}
			catch (Exception ex)
			{
				LogManager.Log(ex);
			}

			var requestName = GetRequestName(context.Request);

			switch (requestName)
			{
				case HttpHandler.APP:
					ProcessHttpAppRequest(context);
					break;

				case HttpHandler.POSTBACK:
					ProcessHttpPostbackRequest(context);
					return;

				default:
					ProcessHttpResourceRequest(context, requestName);
					return;
			}
		}
		#region Service Routines

		/// <summary>
		/// Returns the requested file name.
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		static string GetRequestName(HttpRequest request)
		{
			// Only the first path segment ending in ".wx" is used, e.g. "~/app/x/resource.wx"
			// yields "resource.wx". With no such segment the whole path is returned and ends in
			// the 404 branch.
			string path = request.AppRelativeCurrentExecutionFilePath;
			var tokens = path.Split('/');
			for (int k = 0; k < tokens.Length; k++)
			{
				// EndsWith here uses the culture-sensitive comparison and is case-sensitive, so
				// "App.WX" does not match and falls through to the 404 branch.
				if (tokens[k].EndsWith(HttpHandler.EXTENSION))
				{
					path = tokens[k];
					break;
				}
			}
			return path;
		}

		/// <summary>
		/// Detects and processes a POST for "app.wx".
		/// </summary>
		/// <param name="context">The context.</param>
		private void ProcessHttpAppRequest(HttpContext context)
		{
			String content = null;
			dynamic message = null;
			HttpRequest request = context.Request;
			if (request.InputStream == null)
				return;

			// read the payload.
			using (var reader = new System.IO.StreamReader(request.InputStream))
			{
				content = reader.ReadToEnd();
			}

			message = WisejSerializer.Parse(content);

			if (message == null || message.type == null)
				return;

			// which services does it request?
			var service = (ResponseManager.ServiceType)(int)message.type;

			if (service != ResponseManager.ServiceType.None)
			{
				using (ResponseManager manager = new ResponseManager.Http(context))
				{
					manager.Begin();
					// End must run even when processing throws, so Begin and End always come in
					// pairs.
					try
					{
						manager.ProcessRequest(service, message);
					}
					finally
					{
						manager.End();
					}
				}
			}
		}

		/// <summary>
		/// Processes a POST for "postback.wx".
		/// </summary>
		/// <param name="context">The context.</param>
		private void ProcessHttpPostbackRequest(HttpContext context)
		{
			using (ResponseManager manager = new ResponseManager.Http(context))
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
		/// Detects and processes HTTP GET requests "resource.wx", "component.wx".
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="requestName">Full file name.</param>
		private void ProcessHttpResourceRequest(HttpContext context, String requestName)
		{
			ResourceManager.ServiceType service = ResourceManager.ServiceType.None;

			switch (requestName)
			{
				case HttpHandler.WISEJ:
					service = ResourceManager.ServiceType.Start;
					break;

				case HttpHandler.RESOURCE:
					service = ResourceManager.ServiceType.Resource;
					break;

				case HttpHandler.COMPONENT:
					service = ResourceManager.ServiceType.Property;
					break;

				case HttpHandler.DOWNLOAD:
					service = ResourceManager.ServiceType.Download;
					break;

				// Health check and licence requests are answered directly and never create a
				// ResourceManager; the service value set here is not used afterwards.
				case HttpHandler.HEALTHCHECK:
					service = ResourceManager.ServiceType.HealthCheck;
					HealthCheck.Process(context);
					return;

				case HttpHandler.LICENSE:
					service = ResourceManager.ServiceType.License;
					LicenseRequest.Process(context);
					return;

				default:
					// consume the error and continue.
					context.Response.StatusCode = 404;
					return;
			}
			using (var manager = new ResourceManager(context))
			{
				manager.Process(service);
			}
		}

		/// <summary>
		/// Processes a websocket connection.
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public async Task ProcessWebSocketRequest(AspNetWebSocketContext context)
		{
			using (ResponseManager manager = new ResponseManager.WebSocket(context))
			{
				var socket = context.WebSocket;

				// The outer loop runs one complete websocket message per pass; the inner loop
				// gathers its fragments until EndOfMessage.
				while (!manager.IsDisposed)
				{
					// check if there are any pending messages to process.
					if (socket.State != WebSocketState.Open)
						break;

					// collect the fragments.
					StringBuilder dataBuilder = new StringBuilder();
					var decoder = System.Text.Encoding.UTF8.GetDecoder();
					while (socket.State == WebSocketState.Open)
					{
						var buffer = new ArraySegment<byte>(new byte[8192]);
						// The 8192-byte buffer is fresh per fragment; only result.Count bytes are
						// decoded. One decoder is kept for the whole message, so a multi-byte UTF-8
						// character split across two fragments is joined before it is converted.
						var result = await socket.ReceiveAsync(buffer, CancellationToken.None);
						var chars = new char[decoder.GetCharCount(buffer.Array, 0, result.Count, result.EndOfMessage)];
						decoder.GetChars(buffer.Array, 0, result.Count, chars, 0, result.EndOfMessage);
						dataBuilder.Append(chars);
						if (result.EndOfMessage)
							break;
					}

					// check for shutdown
					if (manager.IsDisposed)
						break;

					// parse the message.
					dynamic message = WisejSerializer.Parse(dataBuilder.ToString());

					// An unparsable message or one without a type ends the loop and closes the
					// connection, not just skips the message.
					if (message == null || message.type == null)
						break;

					ProcessWebSocketAppRequest(manager, message);
				}
			}
		}

		private void ProcessWebSocketAppRequest(ResponseManager manager, dynamic message)
		{
			var service = (ResponseManager.ServiceType)(int)message.type;
			if (service != ResponseManager.ServiceType.None)
			{
				// dispatch the request to a pool thread
				// to prevent blocking/deadlocks.
				Task.Run(() =>
				{
					manager.Begin();
					try
					{
						manager.ProcessRequest(service, message);
					}
					finally
					{
						manager.End();
					}
				});
			}
		}
		#endregion

		#region Methods	

		/// <summary>
		/// Applies the requested client output compression.
		/// </summary>
		/// <param name="acceptedEncoding"></param>
		/// <param name="response"></param>
		internal static void CompressOutput(EncodingType acceptedEncoding, HttpResponse response)
		{
			// GZip wins when the client accepts both, because it is tested first; with neither
			// flag the response is left uncompressed.
			if ((acceptedEncoding & EncodingType.GZip) == EncodingType.GZip)
			{
				// The compression stream wraps the existing filter, so the header must be added
				// together with it or the client receives unreadable bytes.
				response.Filter = new System.IO.Compression.GZipStream(response.Filter, System.IO.Compression.CompressionLevel.Optimal);
				response.AppendHeader("Content-Encoding", "gzip");
			}
			else if ((acceptedEncoding & EncodingType.Deflate) == EncodingType.Deflate)
			{
				response.Filter = new System.IO.Compression.DeflateStream(response.Filter, System.IO.Compression.CompressionLevel.Optimal);
				response.AppendHeader("Content-Encoding", "deflate");
			}
		}

		/// <summary>
		/// Reads the list of encodings from the request headers.
		/// </summary>
		/// <param name="headers"></param>
		/// <returns></returns>
		internal static EncodingType GetAcceptedEncodig(NameValueCollection headers)
		{
			if (headers == null)
				return EncodingType.None;

			var result = EncodingType.None;
			var acceptEncoding = headers["Accept-Encoding"];
			if (acceptEncoding != null)
			{
				// A plain substring test: quality values such as "gzip;q=0" still count as
				// accepted.
				if (acceptEncoding.Contains("deflate"))
					result |= EncodingType.Deflate;
				if (acceptEncoding.Contains("gzip"))
					result |= EncodingType.GZip;
			}
			return result;
		}

		#endregion
	}
}

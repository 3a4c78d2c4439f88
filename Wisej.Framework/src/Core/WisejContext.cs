using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Security.Principal;
using System.Web;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Security.Claims;
using System.IO.Compression;
using System.Xml.Linq;

using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.Primitives;

namespace Wisej.Core {
	/// <summary>
	/// Implements the .Net context objects for each request.
	/// </summary>
	internal class WisejContext : IDisposable, IWisejSynchronized {

		#region Class variables

		// stream writer used by wisej js for output.	
		private StreamWriter writer;
		private MemoryStream buffer;
		private string contentEncoding;
		private bool httpResponseFlushed;

		// internals
		private const int STREAM_COPYBUFFER_SIZE = 16000;
		private const int WEBSOCKET_BUSY_TIMEOUT = 60000;      // 1 min, wait for a while until the client is busy

		private static readonly string[] SERVER_VARIABLES = new string[] {
			"ALL_HTTP",
			"ALL_RAW", 
			"APPL_MD_PATH", 
			"APPL_PHYSICAL_PATH",
			"AUTH_PASSWORD",
			"AUTH_TYPE",
			"AUTH_USER",
			"CERT_COOKIE",
			"CERT_FLAGS",
			"CERT_ISSUER",
			"CERT_KEYSIZE",
			"CERT_SECRETKEYSIZE",
			"CERT_SERIALNUMBER",
			"CERT_SERVER_ISSUER",
			"CERT_SERVER_SUBJECT",
			"CERT_SUBJECT",
			"CONTENT_LENGTH",
			"CONTENT_TYPE",
			"GATEWAY_INTERFACE", 
			"HTTP_ACCEPT", 
			"HTTP_ACCEPT_LANGUAGE", 
			"HTTP_COOKIE",
			"HTTP_REFERER",
			"HTTP_USER_AGENT",
			"HTTP_WEBSOCKET_VERSION",
			"HTTPS",
			"HTTPS_KEYSIZE",
			"HTTPS_SECRETKEYSIZE",
			"HTTPS_SERVER_ISSUER",
			"HTTPS_SERVER_SUBJECT",
			"INSTANCE_ID", 
			"INSTANCE_META_PATH",
			"LOCAL_ADDR",
			"LOGON_USER",
			"PATH_INFO",
			"PATH_TRANSLATED",
			"QUERY_STRING",
			"REMOTE_ADDR",
			"REMOTE_HOST",
			"REMOTE_USER",
			"REQUEST_METHOD",
			"SCRIPT_NAME",
			"SERVER_NAME",
			"SERVER_PORT",
			"SERVER_PORT_SECURE",
			"SERVER_PROTOCOL",
			"SERVER_SOFTWARE",
			"WEBSOCKET_VERSION",
			"URL",
		};

		#endregion

		#region Constructors

		static WisejContext()
		{
			RootPath = AppDomain.CurrentDomain.BaseDirectory;
		}


		/// <summary>
		/// Initializes a new instance of the Context class for the HttpContext.
		/// </summary>
		public WisejContext(Microsoft.AspNetCore.Http.HttpContext context)
		{
			var httpRequest = context.Request;

			// default path root.
			this.HttpContext = context;
			this.User = context.User;
			this.SupportsWebSocket = true;

			// create the uri object from the http headers.
			this.Uri = GetApplicationUrl(httpRequest);
			this.IsLocal = IsLocalConnection(context);

			// load the client certificate (if present).
			this.ClientCertificate = GetClientCertificate(context.Connection.ClientCertificate);

			// RootPath and ApplicationId are static, so each HTTP context overwrites the root path
			// shared by all contexts. The static constructor supplies the base directory until the
			// first request.
			RootPath = GetRootPath(context);
			ApplicationId = GetApplicationId(httpRequest);
		}

		/// <summary>
		/// Initializes a new instance of the Context class for the HttpContext with websocket support.
		/// </summary>
		public WisejContext(Microsoft.AspNetCore.Http.HttpContext context, WebSocket webSocket)
		{
			this.User = context.User;
			this.WebSocket = webSocket;
			this.HttpContext = context;
			this.SupportsWebSocket = true;

			// create the uri object from the http headers.
			this.Uri = GetApplicationUrl(context.Request);
			this.IsLocal = IsLocalConnection(context);

			// load the client certificate (if present).
			this.ClientCertificate = GetClientCertificate(context.Connection.ClientCertificate);
		}

		#endregion

		#region Properties

		public static string RootPath { get; private set; }

		/// <summary>
		/// Returns a client side key to use with sessionStorage to separate
		/// different apps running on the same server. We use the top level folder 
		/// to calculate the application id.
		/// </summary>
		public static string ApplicationId { get; private set; }

		/// <summary>
		/// Gets whether the current request is a web socket.
		/// </summary>
		public bool IsWebSocket => this.WebSocket != null;

		/// <summary>
		/// Gets whether the browser supports web sockets.
		/// </summary>
		public bool SupportsWebSocket { get; internal set; }

		public bool SupportsWebSocketCompression
		{
			get
			{
				// The result is cached on the first read. Browser features read later do not
				// change it for this context.
				if (!_supportsWebSocketCompression.HasValue)
					return (_supportsWebSocketCompression = 
						this.SupportsWebSocket && (Wisej.Web.Application.Browser.Features?.arrayBuffer ?? false)).Value;
				return _supportsWebSocketCompression.Value;
			}
		}
		private bool? _supportsWebSocketCompression;

		/// <summary>
		/// Gets the websocket compression threshold.
		/// </summary>
		public long WebSocketCompressionThreshold
		{
			get
			{
				if (!_webSocketCompressionThreshold.HasValue)
				{
					long threshold = this.Configuration.WebSocketCompressionThreshold;
					// A negative value means never compress. Mapping it to long.MaxValue makes the
					// comparison "length > threshold" always false.
					if (threshold < 0)
						threshold = long.MaxValue;

					_webSocketCompressionThreshold = threshold;
				}
				return _webSocketCompressionThreshold.Value;
			}
		}
		private long? _webSocketCompressionThreshold;

		/// <summary>
		/// Gets the current HttpContext.
		/// </summary>
		public Microsoft.AspNetCore.Http.HttpContext HttpContext { get; private set; }

		/// <summary>
		/// Gets the web client websocket.
		/// </summary>
		public WebSocket WebSocket { get; private set; }

		/// <summary>
		/// Gets the current HttpRequest 
		/// </summary>
		public Microsoft.AspNetCore.Http.HttpRequest Request => this.HttpContext?.Request;

		/// <summary>
		/// Gets the current HttpResponse.
		/// </summary>
		public Microsoft.AspNetCore.Http.HttpResponse Response => this.HttpContext?.Response;

		/// <summary>
		/// Gets the principal user associated with this instance.
		/// </summary>
		public IPrincipal User { get; private set; }

		/// <summary>
		/// Gets the client certificate.
		/// </summary>
		public X509Certificate2 ClientCertificate { get; private set; }

		/// <summary>
		/// Gets the Uri used to load the application.
		/// </summary>
		public Uri Uri { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the connection is local.
		/// </summary>
		public bool IsLocal { get; private set; }

		/// <summary>
		/// Gets the web server variables.
		/// </summary>
		public NameValueCollection ServerVariables
		{
			get
			{
				// do not initialize when called from the constructor.
				if (_serverVariables == null)
					_serverVariables = LoadServerVariables(this.HttpContext);
				return _serverVariables;
			}
		}

		/// <summary>
		/// Gets the parsed query string parameters.
		/// </summary>
		public NameValueCollection QueryString
		{
			get
			{
				if (_queryString == null)
					_queryString = HttpUtility.ParseQueryString(this.Uri?.Query ?? string.Empty);

				return _queryString;
			}
		}

		/// <summary>
		/// Gets the value whether this request is https.
		/// </summary>
		public bool IsSecure => Request?.Scheme == Uri.UriSchemeHttps;

		/// <summary>
		/// Gets the cookies from the current Request.
		/// </summary>
		public IRequestCookieCollection Cookies => this.Request?.Cookies;

		/// <summary>
		/// Gtes the request headers.
		/// </summary>
		public IHeaderDictionary Headers => this.Request?.Headers;

		/// <summary>
		/// Gets the Wisej configuration for this context.
		/// </summary>
		public Configuration Configuration
		{
			get
			{
				if (_configuration == null)
				{
					// use the session configuration, if the session is available.
					if (Session.Current != null)
						_configuration = Session.Current.Configuration;
					else
						// load and cache the configuration.
						_configuration = Configuration.GetInstance(this, this.Uri);
				}
				return _configuration;
			}
		}

		/// <summary>
		/// The output stream.
		/// </summary>
		private StreamWriter Output
		{
			get
			{
				if (this.writer == null)
				{
					// The buffer and writer are created lazily on the first Write and live until
					// SendResponse clears them. The encoding is picked once per buffer and stored
					// in contentEncoding, and SendHttpResponse uses it for the Content-Encoding
					// header.
					this.buffer = new MemoryStream();

					// The websocket path writes uncompressed here because SendWebSocketResponse
					// decides on compression later, based on the final length.
					if (this.IsWebSocket)
					{
						// no encoding for websocket.
						this.writer = new StreamWriter(this.buffer);
					}
					else
					{
						// compress the output based on the client's (browser) capabilities.
						var flags = HttpHandler.GetAcceptedEncoding(this.Headers);

						if (flags.HasFlag(EncodingType.Brotli))
						{
							this.writer = new StreamWriter(Brotli.CreateStream(this.buffer, CompressionLevel.Optimal, true));
							this.contentEncoding = "br";
						}
						else if (flags.HasFlag(EncodingType.GZip))
						{
							// compress GZip and write to Response.OutputStream.
							this.writer = new StreamWriter(new GZipStream(this.buffer, CompressionLevel.Optimal, true));
							this.contentEncoding = "gzip";
						}
						else if (flags.HasFlag(EncodingType.Deflate))
						{
							// compress Deflate and write to Response.OutputStream.
							this.writer = new StreamWriter(new DeflateStream(this.buffer, CompressionLevel.Optimal, true));
							this.contentEncoding = "deflate";
						}
						else
						{
							// no compression.
							this.writer = new StreamWriter(this.buffer);
						}
					}
				}
				return this.writer;
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Adds a header to the current response.
		/// </summary>
		public void AddHeader(string name, string value)
		{
			this.HttpContext?.Response?.Headers.Add(name, value);
		}

		/// <summary>
		/// Maps a virtual path to it's physical location.
		/// </summary>
		/// <param name="path">The virtual path.</param>
		/// <returns>The full local path.</returns>
		public string MapPath(string path)
		{
			return MapPath(RootPath, path);
		}

		/// <summary>
		/// Retrieves the value of the specified server variable.
		/// </summary>
		/// <param name="name">The variable.</param>
		/// <returns>The value.</returns>
		public string GetServerVariable(string name)
		{
			return GetServerVariable(this.HttpContext, name);
		}

		/// <summary>
		/// Ends the response and flushes any pending output.
		/// </summary>
		public void End()
		{
			var context = this.HttpContext; 
			if (context != null)
			{
				var items = context.Items;
				var response = context.Response;
				// The body is flushed before the completion source is signalled, so pending bytes
				// are written before the middleware task finishes.
				response.Body.FlushAsync().Wait();
				if (response != null && items != null)
				{
					// The middleware's completion source is looked up by its type key.
					// TrySetResult makes repeated End calls harmless.
					var tcs =
						 (TaskCompletionSource<object>)context.Items[typeof(TaskCompletionSource<object>)];
					if (tcs != null)
						tcs.TrySetResult(null);
				}
			}
		}

		/// <summary>
		/// Returns a client side key to use with sessionStorage to separate
		/// different apps running on the same server. We use the top level folder 
		/// to calculate the application id.
		/// </summary>
		public static string GetApplicationId(Microsoft.AspNetCore.Http.HttpRequest request = null)
		{
			// The id is computed once per process from the first request that reaches this method,
			// and every later request gets the cached value.
			if (ApplicationId != null)
				return ApplicationId;

			request ??= WisejMiddleware.HttpContext?.Request;
			if (request == null)
				return "Wisej 3";

			var localhost = false;
			var connection = request.HttpContext?.Connection;
			if (connection != null)
			{
				var localAddress = connection.LocalIpAddress?.ToString();
				var remoteAddress = connection.RemoteIpAddress?.ToString();
				if (!string.IsNullOrEmpty(remoteAddress))
				{
					localhost = remoteAddress == "::1" || remoteAddress == "127.0.0.1" || remoteAddress == localAddress;
				}
			}

			var key = "";
			// Only the leading folder segments are kept, stopping at the first segment with an
			// extension. For example, "/apps/demo/Default.html" on port 5000 gives
			// "apps/demo/host-5000", with the path separator of the OS.
			foreach (var segment in request.Path.ToString().Split('/'))
			{
				if (segment == "") continue;

				// stop combining when we hit a file name.
				if (System.IO.Path.GetExtension(segment) != "")
					break;

				key = System.IO.Path.Combine(key, segment);
			}

			// The connection's local port wins over the Host header port, and 80 is the last
			// fallback.
			var port = connection?.LocalPort ?? request.Host.Port ?? 80;
			var name = localhost ? $"localhost-{port}" : $"{request.Host.Host}-{port}";

			return (ApplicationId = System.IO.Path.Combine(key, name));
		}

		#endregion

		#region Methods

		/// <summary>
		/// Closes the websocket.
		/// </summary>
		private void CloseWebSocket(string reason)
		{
			try
			{
				if (_closed)
					return;

				var websocket = this.WebSocket;
				if (websocket != null)
				{
					_closed = true;

					#pragma warning disable 4014
					// This is fire-and-forget: _closed is set before the close completes, so
					// repeated calls never send a second close frame.
					websocket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, reason, CancellationToken.None);
					#pragma warning restore
				}
			}
			catch { }
		}

		private bool _closed;

		/// <summary>
		/// Writes the json commands to send to the client.
		/// </summary>
		/// <param name="json">The json string.</param>
		internal void Write(string json)
		{
			this.Lock(() =>
			{
				Output.Write(json);
			});
		}

		/// <summary>
		/// Send the buffered json output back to the client prepared by WriteJSON.
		/// </summary>
		internal void SendResponse()
		{
			this.Lock(() => 
			{
				var writer = this.writer;
				if (writer != null)
				{
					try
					{
						// flush all the output.
						writer.Flush();

						// A compression stream only writes its final block when it is disposed, so
						// without this the buffer would hold a truncated compressed payload. The
						// streams were opened with leaveOpen true, so the MemoryStream survives
						// for sending.
						if (this.contentEncoding != null)
							writer.BaseStream.Dispose();

						if (!this.IsWebSocket)
							this.SendHttpResponse();
						else
							this.SendWebSocketResponse();
					}
					catch (Exception ex)
					{
						LogManager.Log(ex);
					}
					finally
					{
						// The buffer is always released and the writer reset, even when sending
						// fails. The next Write then builds a fresh buffer and chooses the
						// encoding again.
						this.buffer?.Dispose();
						this.writer = null;
						this.buffer = null;
					}
				}
			});
		}

		/// <summary>
		/// Sends the response via http/https.
		/// </summary>
		private void SendHttpResponse()
		{
			// Makes sure the HTTP response body is written at most once per context, even if
			// SendResponse is called again.
			if (this.httpResponseFlushed)
				return;

            long length = this.buffer.Length;

            this.AddHeader("Content-Type", "application/json");
			this.AddHeader("Content-Length", length.ToString());

			// An empty buffer is sent with Content-Length 0 and no Content-Encoding header. When
			// compression was chosen, the buffer holds the compressed bytes, so the length header
			// is the compressed size.
			if (length == 0)
				this.Response.WriteAsync("").Wait();
			else
			{
				if (this.contentEncoding != null)
					this.AddHeader("Content-Encoding", this.contentEncoding);

				// write everything we have in the buffer.
				this.buffer.Position = 0;
				this.buffer.CopyToAsync(this.Response.Body, STREAM_COPYBUFFER_SIZE).Wait();
			}

			this.httpResponseFlushed = true;
		}

		/// <summary>
		/// Sends the response via websocket.
		/// </summary>
		private void SendWebSocketResponse()
		{
			var socket = this.WebSocket;
			if (socket == null)
				return;

			Int64 length = this.buffer.Length;
			// Compression is used only when the client supports it and the payload is strictly
			// longer than the threshold. A negative configured threshold becomes long.MaxValue,
			// which turns compression off.
			if (this.SupportsWebSocketCompression &&
				length > this.WebSocketCompressionThreshold)
			{
				// decide what to use: Brotli if available or GZip.
				if (Brotli.IsSupported)
					SendWebSocketResponseBrotli(socket, length);
				else
					SendWebSocketResponseGZip(socket, length);
			}
			else
				SendWebSocketResponse(socket, length);
		}

		/// <summary>
		/// Sends the response via WebSocket.
		/// </summary>
		/// <param name="socket">The WebSocket to use to send the response.</param>
		/// <param name="length">The length of the data to send.</param>
		private void SendWebSocketResponse(WebSocket socket, long length)
		{
			if (socket != null &&
				socket.State == WebSocketState.Open)
			{
				// GetBuffer exposes the whole backing array, which can be longer than the data;
				// the segment is cut to the written length so trailing unused bytes are never
				// sent. The int cast assumes the buffered output stays under 2 GB.
				var data = new ArraySegment<byte>(this.buffer.GetBuffer(), 0, (int)length);
				socket.SendAsync(data, WebSocketMessageType.Text, true, CancellationToken.None).Wait();
			}
		}

		/// <summary>
		/// Sends the response via WebSocket with compression.
		/// </summary>
		/// <param name="socket">The WebSocket to use to send the response.</param>
		/// <param name="length">The length of the data to send.</param>
		private void SendWebSocketResponseGZip(WebSocket socket, long length)
		{
			if (socket != null &&
				socket.State == WebSocketState.Open)
			{
				using (var compressed = new MemoryStream())
				{
					using (var gzip = new GZipStream(compressed, CompressionLevel.Optimal, true))
					{
						gzip.Write(this.buffer.GetBuffer(), 0, (int)length);
						// Closing the GZip stream writes its trailer into the MemoryStream, so it
						// must run before compressed.Length is read. Because leaveOpen is true,
						// the MemoryStream stays usable after the close.
						gzip.Close();

						var data = new ArraySegment<byte>(compressed.GetBuffer(), 0, (int)compressed.Length);
						// Compressed payloads go out as Binary messages while uncompressed ones go
						// out as Text, so the message type is how the client tells the two apart.
						socket.SendAsync(data, WebSocketMessageType.Binary, true, CancellationToken.None).Wait();
					}
				}
			}
		}

		/// <summary>
		/// Sends the response via WebSocket with Brotli compression.
		/// </summary>
		/// <param name="socket">The WebSocket to use to send the response.</param>
		/// <param name="length">The length of the data to send.</param>
		private void SendWebSocketResponseBrotli(WebSocket socket, long length)
		{
			if (socket != null &&
				socket.State == WebSocketState.Open)
			{
				using (var compressed = new MemoryStream())
				{
					using (var brotli = Brotli.CreateStream(compressed, CompressionLevel.Optimal, true))
					{
						brotli.Write(this.buffer.GetBuffer(), 0, (int)length);
						// Same rule as the GZip path: the Brotli stream must be closed before
						// compressed.Length is read, or the final compressed block is missing.
						brotli.Close();

						var data = new ArraySegment<byte>(compressed.GetBuffer(), 0, (int)compressed.Length);
						socket.SendAsync(data, WebSocketMessageType.Binary, true, CancellationToken.None).Wait();
					}
				}
			}
		}

		/// <summary>
		/// Updates the authentication in the current websocket.
		/// </summary>
		internal async void UpdateWebSocketAuthentication()
		{
			// authentication changed, update the websocket's user.
			var responseManager = Session.Current?.ResponseManager;
			if (responseManager != null &&
				responseManager is ResponseManager.WebSocket &&
				responseManager.Context != null)
			{
				var context = this.HttpContext;
				if (context != null)
				{
					try
					{
						responseManager.Context.User = context.User;
					}
					catch (Exception ex)
					{
						LogManager.Log(ex);
					}
				}
			}
		}

		/// <summary>
		/// Returns whether the connection comes from the local machine.
		/// </summary>
		private static bool IsLocalConnection(Microsoft.AspNetCore.Http.HttpContext context)
		{
			var connection = context?.Connection;
			var remoteAddress = connection?.RemoteIpAddress;
			if (remoteAddress == null)
				return false;

			return IPAddress.IsLoopback(remoteAddress) || remoteAddress.Equals(connection.LocalIpAddress);
		}

		/// <summary>
		/// Gets the client certificate.
		/// </summary>
		private X509Certificate2 GetClientCertificate(X509Certificate2 certificate)
		{
			return certificate;
		}

		/// <summary>
		/// Tries to create an Uri object for the specified application.
		/// </summary>
		private Uri GetApplicationUrl(Microsoft.AspNetCore.Http.HttpRequest request)
		{
			Uri uri = null;

			// query string url parameter.
			var value = request.Query["url"];

			if (string.IsNullOrEmpty(value))
			{
				// if passed it's our same domain.
				value = request.Headers["X-Referrer"];

				if (string.IsNullOrEmpty(value))
				{
					// try the referer.
					value = request.Headers["Referer"];

					if (string.IsNullOrEmpty(value))
						// generate a local host url, better than nothing.
						value = request.GetDisplayUrl();
				}
			}

			// assemble an absolute uri from the value.
			if (!string.IsNullOrEmpty(value))
				Uri.TryCreate(value, UriKind.Absolute, out uri);

			return uri;
		}

		/// <summary>
		/// Returns the directory part of the vitual path.
		/// </summary>
		private static string GetRootPath(Microsoft.AspNetCore.Http.HttpContext context)
		{
			return
				(((IHostingEnvironment)context.RequestServices
				   .GetService(typeof(IHostingEnvironment)))?.WebRootPath ?? string.Empty)
				.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
		}

		/// <summary>
		/// Maps a virtual path to its physical path.
		/// </summary>
		/// <param name="path">The virtual path.</param>
		/// <returns>The physical local path.</returns>
		private static string MapPath(string rootPath, string path)
		{
			path = path?.Trim();
			// An empty path or the root itself maps to the root with no trailing separator.
			if (string.IsNullOrEmpty(path) ||
				path == rootPath)
				return rootPath;

			rootPath = rootPath + Path.DirectorySeparatorChar;
			path = path.Replace('/', Path.DirectorySeparatorChar);
			path = path.Replace('\\', Path.DirectorySeparatorChar);

			// A path that is already absolute under the root is only normalized, not combined a
			// second time.
			if (path.StartsWith(rootPath))
				return Path.GetFullPath(path);

			// A leading "~" and then a single leading separator are stripped. For example,
			// "~/img/a.png" becomes "img/a.png" under the root.
			if (path[0] == '~')
				path = path.Substring(1);

			if (path.Length > 0 && path[0] == Path.DirectorySeparatorChar)
				path = path.Substring(1);

			if (path.Length == 0)
				return rootPath;

			// GetFullPath resolves ".." segments, so the result can point outside rootPath.
			return Path.GetFullPath(Path.Combine(rootPath, path));
		}
		#endregion

		#region IDisposable

		/// <summary>
		/// Gets a boolean value that indicates whether the this instance has been disposed.
		/// </summary>
		public bool IsDisposed => this._disposed;

		/// <summary>
		/// Releases the memory used by this instance.
		/// </summary>
		public void Dispose()
		{
			// This first check runs outside the lock. _disposed is set again under the lock so
			// that Disposed is raised at most once.
			if (this._disposed)
				return;

            this.Lock(() => 
            {
				this._disposed = true;
				try
				{
					this.CloseWebSocket("The session has been terminated.");

					if (this.Disposed != null)
						this.Disposed(this, EventArgs.Empty);
				}
				finally
				{
					// References are cleared even if the Disposed handlers throw, which drops the
					// HttpContext and any pending buffer.
					this.writer = null;
					this.buffer = null;
					this.WebSocket = null;
					this.HttpContext = null;
				}
			});
		}

		/// Event raised when the instance is disposed.
		public event EventHandler Disposed;

		#endregion

		#region HttpContext  Emulation

		/// <summary>
		/// Handles the server variable initialization.
		/// </summary>
		[SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "These strings are not expected to be pretty printed")]
		private static string GetServerVariable(Microsoft.AspNetCore.Http.HttpContext context, string name)
		{
			if (name == null || context == null)
				return string.Empty;

			var httpRequest = context.Request;
			var connection = context.Connection;
			var httpHeaders = context.Request.Headers;

			switch (name)
			{
				case "SERVER_SOFTWARE":
					return "Wisej-Middleware";

				case "SERVER_NAME":
					return httpRequest.Host.Host;

				// The value of this variable matches the value of HttpRequest.RequestType.
				case "REQUEST_METHOD":
				case "HTTP_METHOD":
					return httpRequest.Method;

				case "REMOTE_ADDR":
				case "HTTP_CLIENT_IP":
					// RemoteIpAddress can be null, for example on some in-process transports, and
					// ToString would then throw. LoadServerVariables catches that.
					return connection.RemoteIpAddress.ToString();

				case "REMOTE_HOST":
					return connection.RemoteIpAddress.ToString();

				case "REMOTE_PORT":
					return connection.RemotePort.ToString();

				case "PATH_INFO":
					return httpRequest.Path;

				case "SERVER_PROTOCOL":
				case "HTTP_VERSION":
					return httpRequest.Protocol;

				case "PATH_TRANSLATED":
					return MapPath(GetRootPath(context), context.Request.Path);

				case "INSTANCE_ID":
					return AppDomain.CurrentDomain.Id.ToString();

				case "QUERY_STRING":
					return httpRequest.QueryString.ToString();

				// The value is the authenticated username. If the application uses anonymous access, then GetUser returns an empty string, 
				// and GetRemoteUser returns the account used for anonymous access. If the application uses Windows authentication, GetRemoteUser returns the authenticated
				// domain username, which may be different from the logon account (GetLogonUser))
				case "REMOTE_USER":
					return context.User?.Identity?.Name ?? "";

				// The value is the name used in a logon request, regardless of whether it was validated by Windows.
				// By default, if read access to an application is denied, IIS requests that the user log in. 
				// If the version of Internet Explorer is 2.0 or later, or a compatible browser is being used, 
				// a dialog box appears and prompts the user to enter an account name and password.
				case "LOGON_USER":
					return context.User?.Identity?.Name ?? "";

				// 0 if not secure
				case "SERVER_PORT_SECURE":
					// This always reports "0", whatever the scheme.
					return "0";

				case "SERVER_PORT":
					return httpRequest.Host.Port.ToString();

				case "URL":
					return httpRequest.Path;

				// HTTP_URL
				case "HTTP_URL":
					return httpRequest.GetDisplayUrl();
				case "HTTPS":
					return (httpRequest.IsHttps ? "on" : "off");

				case "CONTENT_LENGTH":
					return httpHeaders["Content-Length"];

				case "CONTENT_TYPE":
					return httpHeaders["Content-Type"];

				case "HTTP_ACCEPT":
					return httpHeaders["Accept"];

				case "HTTP_ACCEPT_ENCODING":
					return httpHeaders["Accept-Encoding"];

				case "HTTP_X_FORWARDED_FOR":
					return httpHeaders["X-Forwarded-For"];

				case "HTTP_ACCEPT_LANGUAGE":
					return httpHeaders["Accept-Language"];

				case "HTTP_CONNECTION":
					return httpHeaders["Connection"];

				case "HTTP_COOKIE":
					return httpHeaders["Cookie"];

				case "HTTP_REFERER":
					return httpHeaders["Referer"];

				case "HTTP_HOST":
					return httpHeaders["Host"];

				case "HTTP_USER_AGENT":
					return httpHeaders["User-Agent"];

				case "LOCAL_ADDR":
					return connection.LocalIpAddress.ToString();
			}

			return string.Empty;
		}

		/// <summary>
		/// Loads the server variables dictionary.
		/// </summary>
		public static NameValueCollection LoadServerVariables(Microsoft.AspNetCore.Http.HttpContext context)
		{
			var variables = new NameValueCollection(StringComparer.OrdinalIgnoreCase);

			// The variables are emulated from the request (the hosts of ASP.NET Core 2.x offer no
			// server variables feature). A variable that throws is left out of the collection.
			{
				// Self-hosted, fallback feature.
				foreach (var name in SERVER_VARIABLES)
				{
					try
					{
						variables[name] = GetServerVariable(context, name);
					}
					catch { }
				}
			}
			return variables;
		}

		#endregion

		#region Synchronization

		private Object _syncLock = new Object();

		/// <summary>
		/// Gets the object to use for thread synchronization.
		/// </summary>
		object IWisejSynchronized.SyncLock => this._syncLock;

		/// <summary>
		/// Locking is not used for this class.
		/// </summary>
		int IWisejSynchronized.LockTimeout => 0;

		#endregion

		private NameValueCollection _serverVariables;
		private NameValueCollection _queryString;
		private Configuration _configuration;
		private bool _disposed;
	}
}

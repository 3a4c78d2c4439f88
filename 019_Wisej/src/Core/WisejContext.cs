using System;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.WebSockets;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using System.Web.WebSockets;
using Wisej.Core.ClientFramework;

namespace Wisej.Core
{
	/// <summary>
	/// Initialize the application for each session.
	/// </summary>
	internal class WisejContext: IDisposable, IWisejSynchronized
	{
		#region Constants

		private const long WEBSOCKET_COMPRESSION_THRESHOLD = 2048;

		#endregion

		#region Fields

		private object _syncLock = new object();
		private StreamWriter Writer;
		private MemoryStream Buffer;
		private string ContentEncoding;
		private HttpContext HttpContext;
		private AspNetWebSocketContext WebSocketContext;
		private bool? _supportsWebSocketCompression;
		private NameValueCollection _queryString;
		private Configuration _configuration;
		private bool _closed;
		private bool _disposed;

		#endregion

		#region Constructors

		public WisejContext(HttpContext context)
		{
			this.HttpContext = context;

			var request = context.Request;

			var url = request.QueryString["url"];
			// A missing "url" query value falls back to the referrer, then to the request url. An
			// invalid absolute url in the query makes the Uri constructor throw.
			if (string.IsNullOrEmpty(url) && request.UrlReferrer != null)
			{
				url = request.UrlReferrer.OriginalString;
			}
			if (!string.IsNullOrEmpty(url))
			{
				this.URL = new Uri(url);
			}
			else
			{
				this.URL = request.Url;
			}

			// Web socket support is inferred from either server variable that IIS sets when the
			// web socket module is present.
			this.SupportsWebSocket = !String.IsNullOrEmpty(request.ServerVariables["WEBSOCKET_VERSION"])
				|| !String.IsNullOrEmpty(request.ServerVariables["HTTP_WEBSOCKET_VERSION"]);

			this.User = context.User;
			this.IsAuthenticated = request.IsAuthenticated;
			this.LogonUserIdentity = request.LogonUserIdentity;
		}

		public WisejContext(AspNetWebSocketContext context)
		{
			this.WebSocketContext = context;

			// Socket connections have no referrer fallback. Only the "url" query value or the
			// request uri is used.
			var url = context.QueryString["url"];
			if (!string.IsNullOrEmpty(url))
			{
				this.URL = new Uri(url);
			}
			else
			{
				this.URL = context.RequestUri;
			}

			this.SupportsWebSocket = true;
			this.User = context.User;
			this.IsAuthenticated = context.IsAuthenticated;
			this.LogonUserIdentity = context.LogonUserIdentity;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Returns true if this is a web socket request.
		/// </summary>
		public bool IsWebSocket
		{
			get
			{
				return this.WebSocketContext != null;
			}
		}

		/// <summary>
		/// True if the browser supports web sockets.
		/// </summary>
		public bool SupportsWebSocket { get; internal set; }

		/// <summary>
		/// True if the browser supports compressed binary messages over web sockets.
		/// </summary>
		public bool SupportsWebSocketCompression
		{
			get
			{
				if (!this._supportsWebSocketCompression.HasValue)
				{
					// Computed once and cached. It depends on the browser features known at first
					// access, and later changes to those features are not seen.
					this._supportsWebSocketCompression = (bool?)(SupportsWebSocket && (Base.ApplicationBase.Browser.Features?.arrayBuffer ?? false));
				}
				return this._supportsWebSocketCompression.Value;
			}
		}

		/// <summary>
		/// Returns the url of this page.
		/// </summary>
		public Uri URL { get; private set; }

		/// <summary>
		/// Returns just the name of the host.
		/// </summary>
		public string HostName
		{
			get
			{
				return URL.Host;
			}
		}

		/// <summary>
		/// Returns the query string of the current request.
		/// </summary>
		public NameValueCollection QueryString
		{
			get
			{
				if (_queryString == null)
				{
					_queryString = HttpUtility.ParseQueryString(URL?.Query ?? string.Empty);
				}

				return _queryString;
			}
		}

		/// <summary>
		/// Returns the <see cref="HttpRequest"/> for the current web request, or null.
		/// </summary>
		public HttpRequest Request
		{
			get
			{
				return this.HttpContext?.Request;
			}
		}

		/// <summary>
		/// Returns the <see cref="HttpResponse"/> for the current request, or null.
		/// </summary>
		public HttpResponse Response
		{
			get
			{
				return this.HttpContext?.Response;
			}
		}

		/// <summary>
		/// Returns the <see cref="WindowsIdentity"/> for the current request or null.
		/// </summary>
		public WindowsIdentity LogonUserIdentity { get; private set; }

		/// <summary>
		/// Returns the user for the current request or null;
		/// </summary>
		public IPrincipal User { get; private set; }

		/// <summary>
		/// Returns true if the user of the current request is authenticated.
		/// </summary>
		public bool IsAuthenticated { get; private set; }

		/// <summary>
		/// Returns the server variables from the Http request or from the
		/// web socket connect string.
		/// </summary>
		public NameValueCollection ServerVariables
		{
			get
			{
				return this.Request?.ServerVariables
					??	this.WebSocketContext?.ServerVariables
					?? new NameValueCollection();
			}
		}

		/// <summary>
		/// Returns true if the current web request is using a SSL connection.
		/// </summary>
		public bool IsSecure
		{
			get
			{
				// Every request-derived property prefers the HTTP context, then the socket
				// context, then a default value.
				return this.HttpContext != null ?
					this.HttpContext.Request.IsSecureConnection : 
					this.WebSocketContext?.IsSecureConnection ?? false;
			}
		}

		/// <summary>
		/// Returns the url of the referrer or null.
		/// </summary>
		public Uri UrlReferrer
		{
			get
			{
				return this.HttpContext != null ?
					this.HttpContext.Request.UrlReferrer : 
					this.WebSocketContext?.UrlReferrer;
			}
		}

		/// <summary>
		/// Returns the cookies for the current request, or null.
		/// </summary>
		public HttpCookieCollection Cookies
		{
			get
			{
				return this.HttpContext != null ?
					this.HttpContext.Request.Cookies :
					this.WebSocketContext?.Cookies;
			}
		}

		/// <summary>
		/// Returns the headers for the current request, or null.
		/// </summary>
		public NameValueCollection Headers
		{
			get
			{
				return this.HttpContext != null ? 
					this.HttpContext.Request.Headers :
					this.WebSocketContext?.Headers ??
					new NameValueCollection(); ;
			}
		}

		/// <summary>
		/// Returns the address of the remote user.
		/// </summary>
		public string UserHostAddress
		{
			get
			{
				if (this.HttpContext != null)
				{
					// we still need to support the varient of X_FORWARDED_FOR passed through headers.
					var xForwardedFor = this.HttpContext.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
					if (!string.IsNullOrEmpty(xForwardedFor))
					{
						if (xForwardedFor.Contains(','))
						{
							// use the last address in the list.
							var ips = xForwardedFor.Split(',');
							return ips[ips.Length - 1];
						}
						return xForwardedFor;
					}
					return this.HttpContext.Request.UserHostAddress;
				}
				return this.WebSocketContext != null
					? this.WebSocketContext.UserHostAddress
					: string.Empty;
			}
		}

		/// <summary>
		/// Returns the string representing the web browser.
		/// </summary>
		public string UserAgent
		{
			get
			{
				return this.HttpContext != null ?
					this.HttpContext.Request.UserAgent :
					this.WebSocketContext != null ?
					this.WebSocketContext.UserAgent :
					string.Empty;
			}
		}

		/// <summary>
		/// Adds an HTTP header to an ASP.NET response.
		/// </summary>
		/// <param name="name">The name of the HTTP header to add.</param>
		/// <param name="value">The value for the specified HTTP header.</param>
		public void AddHeader(string name, string value)
		{
			this.HttpContext?.Response.AddHeader(name, value);
		}

		/// <summary>
		/// Maps the specified virtual path to a physical path.
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public string MapPath(string path)
		{
			// When there is no context, the path is returned unchanged instead of being mapped.
			return this.HttpContext?.Server.MapPath(path)
				?? this.WebSocketContext?.Server.MapPath(path)
				?? path;
		}

		#endregion

		#region Configuration

		/// <summary>
		/// Gets the instance of <see cref="Configuration"/>
		/// </summary>
		public Configuration Configuration
		{
			get
			{
				if (this._configuration == null)
				{
					// An existing session's configuration wins. Otherwise it is loaded for this
					// url, and in both cases it is cached for the rest of this context.
					if (Session.Current != null)
					{
						this._configuration = Session.Current.Configuration;
					}
					else
					{
						this._configuration = Configuration.GetInstance(this, URL);
					}
				}

				return _configuration;
			}
		}

		#endregion

		#region Response Output Members

		/// <summary>
		/// Gets the response text stream.
		/// </summary>
		public StreamWriter Output
		{
			get
			{
				this.Lock(() =>
				{
					if (Writer == null)
					{
						Buffer = new MemoryStream();

						// web socket responses are not compressed here.
						if (IsWebSocket)
						{
							Writer = new StreamWriter(Buffer);
							return;
						}

						// setup output encoding.
						var encoding = HttpHandler.GetAcceptedEncodig(Headers);
						if ((encoding & EncodingType.GZip) == EncodingType.GZip)
						{
							Writer = new StreamWriter(new GZipStream(Buffer, CompressionLevel.Optimal, leaveOpen: true));
							ContentEncoding = "gzip";
						}
						else if ((encoding & EncodingType.Deflate) == EncodingType.Deflate)
						{
							Writer = new StreamWriter(new DeflateStream(Buffer, CompressionLevel.Optimal, leaveOpen: true));
							ContentEncoding = "deflate";
						}
						else
						{
							Writer = new StreamWriter(Buffer);
						}
					}
				});

				return Writer;
			}
		}

		/// <summary>
		/// Terminates execution of the web page and returns the current web response.
		/// </summary>
		public void End()
		{
			if (HttpContext != null)
			{
				HttpContext.Response.SuppressContent = true;

				// terminate the suspend request loop.
				var asyncHandler = this.HttpContext.Items[typeof(HttpHandlerAsyncResult)] as HttpHandlerAsyncResult;
				if (asyncHandler != null)
				{
					asyncHandler.CompleteRequest();
				}
			}
		}

		/// <summary>
		/// Closes the current web socket.
		/// </summary>
		private void CloseWebSocket(string reason)
		{
			try
			{
				// Guards against sending a second close frame, for example when Dispose follows an
				// earlier close. Errors are swallowed because the socket may already be aborted.
				if (_closed)
					return;

				var socket = this.WebSocketContext?.WebSocket;
				if (socket != null)
				{
					// The flag is set before the async close starts, so a failure inside the close
					// still counts as closed.
					_closed = true;
					socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, reason, CancellationToken.None);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Sends the response back to the client.
		/// </summary>
		internal void SendResponse()
		{
			this.Lock(() =>
			{
				var writer = Writer;
				if (writer != null)
				{
					try
					{
						writer.Flush();

						// dispose of the compression stream before computing 
						// the length of the buffer.
						if (ContentEncoding != null)
						{
							// Disposing the compression stream writes its trailing block into
							// Buffer, so Buffer.Length is only the full compressed size
							// afterwards. leaveOpen keeps Buffer readable.
							writer.BaseStream.Dispose();
						}

						var length = Buffer.Length;

						if (HttpContext != null)
						{
							AddHeader("Content-Type", "application/json");
							// Content-Length is the compressed byte count, taken after the
							// compression stream is closed.
							AddHeader("Content-Length", length.ToString());

							if (length == 0)
							{
								// An empty body is still written so the client receives a complete
								// JSON response with zero length.
								Response.Write("");
							}
							else
							{
								// add the content encoding header.
								if (ContentEncoding != null)
								{
									AddHeader("Content-Encoding", ContentEncoding);
								}

								Buffer.Position = 0;

								// the streaming output is not buffered by iis express or iis.
								Response.BufferOutput = false;

								// sending the response in chunks splitting it
								// in 1k packets doesn't seem to have any effect
								// with either iis or iis express.
								Buffer.CopyTo(Response.OutputStream, 1024);
							}

							// important: flush the response stream or the last
							// response content chunk won't reach the browser.
							Response.Flush();
						}
						else
						{
							var socket = this.WebSocketContext?.WebSocket;
							if (socket != null)
							{
								try
								{
									// Only payloads over 2048 bytes are compressed, and only when
									// the browser reports arrayBuffer support. Smaller ones go out
									// uncompressed as Text.
									if (length > WEBSOCKET_COMPRESSION_THRESHOLD
										&& this.SupportsWebSocketCompression)
									{
										SendWebSocketResponseGZip(socket, length);
									}
									else
									{
										SendWebSocketResponse(socket, length);
									}
								}
								catch (Exception exception)
								{
									// Send failures on the socket are logged rather than rethrown,
									// so the buffer is still released in the finally block.
									LogManager.Log(exception);
								}
							}
						}
					}
					finally
					{
						if (Buffer != null)
						{
							Buffer.Dispose();
						}

						// important: prepare for the next request. 
						// reset the stream objects.
						Writer = null;
						Buffer = null;
					}
				}

			});
		}

		/// <summary>
		/// Sends the response through a web socket.
		/// </summary>
		/// <param name="socket"></param>
		private void SendWebSocketResponse(WebSocket socket, long length)
		{
			if (socket != null && socket.State == WebSocketState.Open)
			{
				// GetBuffer returns the whole backing array, which can be longer than the data, so
				// the segment is cut to the flushed length.
				var response = new ArraySegment<byte>(this.Buffer.GetBuffer(), 0, (int)length);
				socket.SendAsync(response, WebSocketMessageType.Text, true, CancellationToken.None).GetAwaiter().GetResult();
			}
		}

		/// <summary>
		/// Sends a compressed response through a web socket.
		/// </summary>
		/// <param name="socket"></param>
		private void SendWebSocketResponseGZip(WebSocket socket, long length)
		{
			if (socket != null && socket.State == WebSocketState.Open)
			{
				using (var ms = new MemoryStream())
				{
					using (var zip = new GZipStream(ms, CompressionLevel.Optimal, leaveOpen: true))
					{
						zip.Write(
							Buffer.GetBuffer(),
							0,
							(int)length);

						zip.Close();

						// The GZip stream was closed above, so ms now holds the complete
						// compressed payload. It is sent as Binary because the bytes are not UTF-8
						// text.
						var response = new ArraySegment<byte>(ms.GetBuffer(), 0, (int)ms.Length);
						socket.SendAsync(response, WebSocketMessageType.Binary, true, CancellationToken.None).GetAwaiter().GetResult();
					}
				}
			}
		}

		/// <summary>
		/// Updates the web socket authentication context with the current http request authentication 
		/// if a new authentication occurred exchanging cookies.
		/// We only want to update it when it's authenticated, if not authenticated we don't need to
		/// update it in case we have a role-base authentication loaded from the web app with 
		/// LoginProvider.Run() invoked on Application_AcquireRequestState.
		/// </summary>
		internal void UpdateWebSocketAuthentication()
		{
			var manager = Session.Current?.ResponseManager;
			// Only socket sessions keep a separate context that can go stale. Plain HTTP contexts
			// are built fresh for each request.
			if (manager != null
				&& manager is ResponseManager.WebSocket
				&& manager.Context != null)
			{
				var currentHttpContext = HttpContext.Current;
				if (currentHttpContext != null)
				{
					manager.Context.User = currentHttpContext.User;
					manager.Context.IsAuthenticated = currentHttpContext.Request.IsAuthenticated;
					manager.Context.LogonUserIdentity = currentHttpContext.Request.LogonUserIdentity;
				}
			}
		}

		#endregion

		#region IDisposable

		/// <summary>
		/// Triggered when the object is getting disposed.
		/// </summary>
		public event EventHandler Disposed;

		/// <summary>
		/// Returns true if the session is being disposed.
		/// </summary>
		public bool IsDisposed
		{
			get
			{
				return _disposed;
			}
		}

		/// <summary>
		/// Terminates the current web socket session.
		/// </summary>
		public void Dispose()
		{
			// This early return runs outside the lock. The flag is set again inside it, so
			// concurrent callers may both pass this check.
			if (_disposed)
				return;

			// Disposal and response sending share the same lock, so buffers are not cleared in the
			// middle of a send.
			this.Lock(() =>
			{
				_disposed = true;

				try
				{
					// terminates the ws connection.
					CloseWebSocket("The session has been terminated.");

					if (this.Disposed != null)
					{
						this.Disposed(this, EventArgs.Empty);
					}
				}
				finally
				{
					// References are dropped even when a Disposed handler throws, so the request
					// and socket contexts are never reached through this object again.
					Writer = null;
					Buffer = null;
					HttpContext = null;
					WebSocketContext = null;
				}
			});
		}

		#endregion

		#region IWisejSynchronized

		object IWisejSynchronized.SyncLock { get { return this._syncLock; } }

		#endregion
	}
}

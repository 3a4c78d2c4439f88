/*
 * Serves files from the ThemeBuilder temp folder through a minimal HTTP/1.1 server on the loopback
 * address, using a port the OS picks. Start runs one background accept loop, which passes each
 * accepted connection to a thread-pool task. HandleClient reads only the request line, and
 * HandleRequest and ReturnFileResource map the URL to a file under the temp folder. The nested
 * HttpResponse writes the status line and headers once, before the body. The static listener and
 * port fields are shared across these threads, and port is -1 before the first start and after the
 * loop ends.
 */
using System;
using System.Text;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Net;
using System.Web;
using System.Collections.Generic;

namespace Wisej.Core {
	/// <summary>
	/// HttpInternalServer provides an internal HTTP/1.1 server to serve the extracted content (resources).
	/// </summary>
	internal class HttpInternalServer {

        #region static resources

        private static TcpListener listener = null;
		private static int port = -1;

		private HttpInternalServer() {

		}

		#endregion

		#region Methods

		public static int Port {
			get { return HttpInternalServer.port; }
		}

		public static bool IsListening {
			get { return (listener != null); }
		}

		/// <summary>
		/// Stopping makes the pending AcceptTcpClient throw. The accept loop then clears listener
		/// and resets port, so IsListening stays true until that cleanup has run on the worker
		/// thread.
		/// </summary>
		public static void Stop() {

			if (IsListening) {
				listener.Stop();
			}
		}

		public static void Start() {

			try {
				if (!IsListening) {
					StartListening();
				}
			}
			catch (Exception ex) {
				MessageBox.Show(ex.Message, "Wisej", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private static int GetAvailablePort() {
			using (var socket = new System.Net.Sockets.Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)) {
				socket.Bind(new IPEndPoint(IPAddress.Loopback, 0));
				return ((IPEndPoint)socket.LocalEndPoint).Port;
			}
		}

		private static void StartListening() {

			// Port 0 lets the OS assign a free port, which is read back from LocalEndpoint after
			// the listener starts.
			listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();

			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			HttpInternalServer.port = port;

			ThreadPool.QueueUserWorkItem(o => {
				try {
					while (listener != null) {
						TcpClient client = null;
						try {
							client = listener.AcceptTcpClient();
						}
						catch {
							// If accepting fails after the listener field has been cleared, the
							// loop ends. Otherwise the exception is rethrown into the outer catch,
							// which also ends the loop.
							if (listener == null)
								break;
							throw;
						}
						ThreadPool.QueueUserWorkItem(c => HandleClient((TcpClient)c), client);
					}
				}
				catch { }

				// Runs however the loop ended, including after Stop. It resets listener and port
				// so that a later Start can open a new listener.
				try {
					listener.Stop();
					listener = null;
					HttpInternalServer.port = -1;
				}
				catch { }
			});
		}

		#endregion

		private static void HandleClient(TcpClient client) {
			using (client) {
				using (var stream = client.GetStream()) {
					var reader = new StreamReader(stream, Encoding.ASCII, false, 1024, true);

					string requestLine = reader.ReadLine();
					if (string.IsNullOrEmpty(requestLine))
						return;

					string headerLine;
					// Headers are read up to the blank line and discarded. Any request body is
					// never read.
					do
						headerLine = reader.ReadLine();
					while (!string.IsNullOrEmpty(headerLine));

					var parts = requestLine.Split(' ');
					if (parts.Length < 2)
						return;

					string rawUrl = parts[1];
					var response = new HttpResponse(stream);
					response.KeepAlive = false;

					try {
						HandleRequest(rawUrl, response);
						// Close sends headers only if ReturnStream has not already sent them. So
						// this status only reaches the client when no file was written, such as
						// for an empty path or a missing file, which then get 200 with
						// Content-Length 0.
						response.StatusCode = (int)HttpStatusCode.OK;
						response.Close();
					}
					catch (Exception ex) {
						LogManager.Log(ex);
						try {
							response.StatusCode = (int)HttpStatusCode.InternalServerError;
							response.Close();
						}
						catch { }
					}
				}
			}
		}

		#region Helper Methods

		/// <summary>
		/// HttpResponse provides the same properties and methods as HttpListenerResponse to use the same code.
		/// </summary>
		private sealed class HttpResponse {
			private readonly Stream stream;
			private bool headersSent;

			public HttpResponse(Stream stream) {
				this.stream = stream;
			}

			public int StatusCode { get; set; }
			public bool KeepAlive { get; set; }

			public string ContentType { get; set; }
			public long ContentLength64 { get; set; }

			public Stream OutputStream => stream;
			public WebHeaderCollection Headers { get; } = new WebHeaderCollection();

			public void AppendHeader(string name, string value) {
				this.Headers[name] = value;
			}

			/// <summary>
			/// Writes headers at most once. A zero status becomes 200, Connection: close is always
			/// sent, and Content-Length is written for any non-negative value, including the
			/// default 0.
			/// </summary>
			public void SendHeaders() {
				if (headersSent)
					return;

				if (StatusCode == 0)
					StatusCode = (int)HttpStatusCode.OK;

				var writer = new StreamWriter(stream, Encoding.ASCII, 1024, true);
				writer.NewLine = "\r\n";

				writer.WriteLine("HTTP/1.1 {0} {1}", StatusCode, GetReasonPhrase(StatusCode));
				writer.WriteLine("Connection: close");

				if (!string.IsNullOrEmpty(ContentType))
					writer.WriteLine("Content-Type: {0}", ContentType);
				if (ContentLength64 >= 0)
					writer.WriteLine("Content-Length: {0}", ContentLength64);

				foreach (var headerName in Headers.AllKeys)
					writer.WriteLine("{0}: {1}", headerName, Headers[headerName]);

				writer.WriteLine();
				writer.Flush();
				headersSent = true;
			}

			public void Close() {
				SendHeaders();
				stream.Flush();
			}

			private static string GetReasonPhrase(int statusCode) {
				switch (statusCode) {
					case 200:
						return "OK";
					case 500:
						return "Internal Server Error";
					default:
						return "OK";
				}
			}
		}

		private static void HandleRequest(string rawUrl, HttpResponse response) {
			string path = GetRequestPath(rawUrl);
			if (string.IsNullOrEmpty(path)) {
				return;
			}

			ReturnFileResource(response, path);
		}

		private static bool ReturnFileResource(HttpResponse response, string path) {
			// Leading separators are removed so that Path.Combine treats the path as relative to
			// the temp folder rather than as a rooted path.
			path = path.Replace('/', Path.DirectorySeparatorChar);
			while (path.Length > 0 && path[0] == Path.DirectorySeparatorChar)
				path = path.Substring(1);

			string basePath = Path.GetFullPath(Wisej.ThemeBuilder.ThemeResources.GetTempPath());
			if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
				basePath += Path.DirectorySeparatorChar;

			string fileName = Path.GetFullPath(Path.Combine(basePath, path));

			// GetFullPath resolves ".." segments before this check. So "/../secret.txt" lands
			// outside basePath and is refused, as is any file that does not exist.
			if (!fileName.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) || !File.Exists(fileName)) {
				response.AppendHeader("Cache-Control", "no-cache");
				return false;
			}

			using (Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
				ReturnStream(response, stream, MimeTypes.GetMimeType(path));
			}
			return true;
		}

		private static void ReturnStream(HttpResponse response, Stream stream, string contentType) {

			response.AppendHeader("Cache-Control", "no-cache");
			response.ContentType = contentType;
			response.ContentLength64 = stream.Length;
			response.SendHeaders();

			stream.CopyTo(response.OutputStream);

			stream.Flush();
		}

		private static string GetRequestPath(string rawUrl) {
			if (string.IsNullOrEmpty(rawUrl))
				return null;

			string path = rawUrl;
			int index = path.IndexOf("://", StringComparison.Ordinal);
			if (index > -1) {
				int slash = path.IndexOf('/', index + 3);
				path = slash > -1 ? path.Substring(slash) : "/";
			}

			int queryIndex = path.IndexOfAny(new[] { '?', '#' });
			if (queryIndex > -1)
				path = path.Substring(0, queryIndex);

			return HttpUtility.UrlDecode(path);
		}

		#endregion
	}
}

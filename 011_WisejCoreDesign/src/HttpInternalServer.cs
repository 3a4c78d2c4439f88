using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Wisej.Core;

namespace Wisej.Core.Design {

	/// <summary>
	/// Local http server to stream files and resources back from the temp and project folders.
	/// </summary>
	class HttpInternalServer : IDisposable {

		#region Fields

		// contains the singleton
		private static HttpInternalServer Instance = new HttpInternalServer();

		/// <summary>
		/// Null until StartListening runs, and reset to null by the accept loop once the listener
		/// stops, so IsListening follows this field rather than HttpListener.IsListening.
		/// </summary>
		private HttpListener listener;

		// stores the port number as soon as the server starts listening in a separate thread.
		private int port = -1;

		#endregion

		private HttpInternalServer() {
		}

		/// <summary>
		/// Returns the port the server is listening to.
		/// </summary>
		public static int Port {
			get { return HttpInternalServer.Instance.port; }
		}

		/// <summary>
		/// True when the internal server is listening to incoming connections.
		/// </summary>
		public static bool IsListening {
			get {
				return HttpInternalServer.Instance.listener != null;
			}
		}

		/// <summary>
		/// Stops listening to connections.
		/// </summary>
		public static void Stop() {
			if (IsListening)
				Instance.listener.Stop();
		}


		/// <summary>
		/// Starts listening for connections on a random port.
		/// </summary>
		public static void Start() {
			try {
				if (!IsListening) {
					Instance.StartListening();
				}
			} catch (Exception ex) {

				MessageBox.Show(ex.Message, "Wisej", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Returns a random available port.
		/// </summary>
		private static int GetAvailablePort() {
			using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)) {
				socket.Bind(new IPEndPoint(IPAddress.Loopback, 0));
				return ((IPEndPoint)socket.LocalEndPoint).Port;
			}
		}

		/// <summary>
		/// Starts listening for connections.
		/// </summary>
		private void StartListening() {
			listener = new HttpListener();
			var port = -1;

			// The socket is released before HttpListener binds, so another process can take the
			// port in between; Start shows that failure in a message box.
			port = GetAvailablePort();

			string prefix = string.Format("http://localhost:{0}/", port);
			listener.Prefixes.Add(prefix);
			listener.Start();
			this.port = port;
			// The prefix ends with a slash, which HttpListener requires, and the same string
			// becomes the base address the framework uses for local requests.
			WisejConfiguration.LocalHost = prefix;

			// The accept loop runs on a pool thread because GetContext blocks until a request
			// arrives or the listener is stopped.
			ThreadPool.QueueUserWorkItem((o) => {
				try {
					while (listener.IsListening) {
						// Each request is handed to its own pool work item so a slow file copy
						// never holds up the next GetContext call.
						ThreadPool.QueueUserWorkItem((c) => {

							var context = (HttpListenerContext)c;
							var response = context.Response;
							// Keep-alive is off, so every request closes its connection and no
							// connection stays open after the response.
							response.KeepAlive = false;

							try {

								HandleRequest(context);
								// The status is set after HandleRequest has written the body; a
								// request that matches no file still gets 200 with an empty body.
								response.StatusCode = (int)HttpStatusCode.OK;
								response.OutputStream.Flush();
								response.Close();

							} catch (Exception ex) {

								// log the exception.
								LogManager.Log(ex);

								// Once output has been written the headers may already be sent, so
								// setting the status can throw; that is why this is wrapped.
								try {

									response.StatusCode = (int)HttpStatusCode.InternalServerError;
									response.Close();
								} catch { }
							}
						}, listener.GetContext());
					}
				} catch {

					// ignore.
				}

				// remove the listening port number.
				try {

					// Reached when GetContext throws after Stop, which ends the loop; clearing
					// listener and port lets a later Start create a new listener.
					listener.Close();
					listener = null;
					this.port = -1;

				} catch { }
			});
		}

		/// <summary>
		/// Handles the incoming HTTP requests.
		/// </summary>
		private void HandleRequest(HttpListenerContext context) {
			var path = string.Empty;

			HttpListenerRequest request = context.Request;
			HttpListenerResponse response = context.Response;

			// parse the path from the request.
			var uri = request.Url;
			if (uri == null)
				return;
			path = HttpUtility.UrlDecode(uri.LocalPath);
			if (string.IsNullOrEmpty(path))
				return;

			var isWisejResource = false;

			// serve an embedded resource.
			var index = path.IndexOf("resource.wx/");
			// For "/x/resource.wx/a/b.png" the path becomes "a/b.png"; everything before the
			// marker is dropped.
			if (index > -1) {
				isWisejResource = true;
				path = path.Substring(index + "resource.wx".Length + 1);
			}

			// A file in the temp or project folder wins over an embedded resource with the same
			// name.
			if (ReturnFileResource(response, path))
				return;

			if (isWisejResource) {
				ReturnEmbeddedResource(response, path);
				return;
			}
		}

		/// <summary>
		/// Tries to find the actual name of the embedded resource and returns its content.
		/// </summary>
		private bool ReturnEmbeddedResource(HttpListenerResponse response, string name) {

			name = ResourceManager.GetFileResourcePath(name);
			if (name == null)
				return false;

			return ReturnFileResource(response, name);
		}

		/// <summary>
		/// Returns the content of the specified file.
		/// </summary>
		private bool ReturnFileResource(HttpListenerResponse response, string path) {

			path = path.Replace('/', Path.DirectorySeparatorChar);
			// Leading separators are stripped so Path.Combine keeps the base folder instead of
			// treating the path as rooted.
			while (path.Length > 0 && path[0] == Path.DirectorySeparatorChar)
				path = path.Substring(1);

			// find the first temp file that matches the name.
			var mapped = MapPath(ResourceManager.GetTempPath(""), path);
			if (mapped == null || !File.Exists(mapped))
				mapped = MapPath(WisejConfiguration.ProjectPath, path);

			if (mapped != null && File.Exists(mapped)) {
				// FileShare.ReadWrite lets the file be read while another process still has it
				// open for writing.
				using (var fs = new FileStream(mapped, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
					ReturnStream(response, fs, MimeTypes.GetMimeType(path));
				}

				return true;
			}


			return false;
		}

		/// <summary>
		/// Combines the base folder with the path and returns the full path
		/// only when it is located within the base folder; otherwise null.
		/// </summary>
		private static string MapPath(string basePath, string path) {

			// GetFullPath resolves ".." segments, so "..\\x" under C:\\base ends up as C:\\x and
			// fails the prefix test below.
			var full = Path.GetFullPath(Path.Combine(basePath, path));
			var root = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
			// The trailing separator stops C:\\base from matching a sibling folder such as
			// C:\\base2.
			if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
				root += Path.DirectorySeparatorChar;

			return full.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? full : null;
		}

		/// <summary>
		/// Returns the content of the stream to the response.
		/// </summary>
		private void ReturnStream(HttpListenerResponse response, Stream stream, string contentType) {

			response.AppendHeader("Cache-Control", "no-cache");
			response.ContentType = contentType;
			response.ContentLength64 = stream.Length;
			stream.CopyTo(response.OutputStream, 1024);
		}

		/// <summary>
		/// Frees the resources allocated by HttpInternalServer.
		/// </summary>
		public void Dispose() {
			if (listener != null) {
				try {
					listener.Stop();
					listener.Close();
				} catch { }
			}
		}


	}
}

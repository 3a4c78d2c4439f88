/*
 * Provides the Visual Studio design-time rendering of Wisej controls. A pool of HtmlRenderer
 * instances draws controls into images, and each render request first gets design-mode data from
 * the extender providers. A loopback HTTP server is started during initialization; it serves
 * project files, temp resources and embedded resources, and its URL is published in
 * WisejConfiguration.LocalHost. Designer host events drive the lifecycle: activation resyncs
 * project settings, while load completion builds the settings and the renderers and arms a 250 ms
 * timer that reloads the renderers after an assembly with Wisej resources loads.
 * NestedDesignersManager exposes to a parent designer the child controls held in properties marked
 * EnableDesignMode.
 */
using EnvDTE;
using Microsoft.VisualStudio.Shell.Design;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Wisej.Core;
using Wisej.Core.Design;

namespace Wisej.Design
{
	internal class HtmlRenderingService : IDisposable, IHtmlRenderingService
	{
		private DTE dte = null;
		private IDesignerHost host = null;
		private IWisejControl control = null;
		private HtmlRendererSettings settings = null;
		/// <summary>
		/// Keyed by the control's full type name, so the license message is logged once per control
		/// type for each service instance.
		/// </summary>
		private Dictionary<string, bool> _loggedPremiumControls = new Dictionary<string, bool>();
		private ISelectionService selectionService;
		private ITypeDiscoveryService discoveryService;
		private IExtenderListService extenderListService;
		/// <summary>
		/// Debounce timer for assembly loads; it is created in Host_LoadComplete, so it is null
		/// before the host finishes loading.
		/// </summary>
		private System.Windows.Forms.Timer _updateTimer;

		/// <summary>
		/// Runs once per AppDomain before any instance exists, so theme readers can turn SVG into
		/// images.
		/// </summary>
		static HtmlRenderingService()
		{
			ClientThemeReader.SvgRenderer = SvgRenderer.Render;
		}

		/// <summary>
		/// The component must implement IWisejControl and be sited. Initialize runs first so the
		/// services, the HTTP server and the project paths exist before the default theme is
		/// chosen.
		/// </summary>
		public HtmlRenderingService(IComponent component)
		{
			this.control = ((IWisejControl)component);
			this.host = (IDesignerHost)this.control.Site.GetService(typeof(IDesignerHost));

			this.Initialize();

			this.Theme = this.DefaultTheme;
			this.Platform = this.control.Platform;
			this.host.Activated += Host_Activated;
			this.host.LoadComplete += Host_LoadComplete;

			// the designer doesn't load the web theme because the
			// application is not started ever. So we load the
			// theme at design-time here.
			Wisej.Web.Application.Theme = this.Theme ?? Wisej.Web.Application.Theme;
		}

		private void Host_LoadComplete(object sender, EventArgs e)
		{
			// Failures are swallowed so the designer still opens; in that case no renderers exist
			// and Render draws nothing.
			try
			{
				this.LoadSettings();
				this.Renderers_Create();
			}
			catch
			{ }

			AppDomain.CurrentDomain.AssemblyLoad += this.CurrentDomain_AssemblyLoad;

			_updateTimer = new System.Windows.Forms.Timer()
			{
				Enabled = false,
				Interval = 250
			};

			_updateTimer.Tick += _updateTimer_Tick;
		}

		private void Host_Activated(object sender, EventArgs e)
		{
			// check for changes to the project properties.
			try
			{
				// Activation is the point where project properties may have changed, so the paths
				// are re-read from the project. Errors must not break window activation.
				this.SyncDesigner();
			}
			catch
			{ }
		}

		/// <summary>
		/// Syncs the designer settings with the current
		/// project properties.
		/// </summary>
		private void SyncDesigner()
		{
			Wisej.Web.Application.Theme = this.Theme ?? Wisej.Web.Application.Theme;
			// Each value comes from the project behind the DTE object. ClientTheme.ProjectPath is
			// kept equal to WisejConfiguration.ProjectPath.
			WisejConfiguration.OutputPath = VisualStudio.GetOutputPath(this.dte);
			WisejConfiguration.AssemblyName = VisualStudio.GetAssemblyName(this.dte);
			WisejConfiguration.DefaultNamespace = VisualStudio.GetDefaultNamespace(this.dte);
			string projectPath = VisualStudio.GetProjectPath(this.dte);
			WisejConfiguration.ProjectPath = projectPath;
			ClientTheme.ProjectPath = projectPath;
		}

		private void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
		{
			// Restarting the timer on every matching load turns a burst of loads into one reload,
			// 250 ms after the last one.
			if (WisejResourcesAttribute.HasResources(args.LoadedAssembly))
			{
				// delay after the assembly is loaded.
				this._updateTimer.Stop();
				this._updateTimer.Start();
			}
		}

		private void _updateTimer_Tick(object sender, EventArgs e)
		{
			// Stopped first so the timer acts as a one-shot. The cache is cleared so resources
			// from the new assembly are read again, and the reload is skipped while the host is
			// still loading.
			this._updateTimer.Stop();

			this.LoadSettings(true);
			if (!this.host.Loading)
			{
				this.Renderers_Update();
			}
		}

		private void Initialize()
		{
			// This is a process-wide flag, so it affects every Wisej type in the designer process.
			WisejConfiguration.DesignMode = true;

			// get the DTE object.
			this.dte = (DTE)this.host.GetService(typeof(DTE));

			this.selectionService = (ISelectionService)this.host.GetService(typeof(ISelectionService));
			this.discoveryService = (ITypeDiscoveryService)this.host.GetService(typeof(ITypeDiscoveryService));
			this.extenderListService = (IExtenderListService)this.host.GetService(typeof(IExtenderListService));

			// Start does nothing when the server is already listening, so one server is shared by
			// every instance.
			HttpInternalServer.Start();

			// initialize the embedded resource manager.
			EmbeddedResourceManager.Initialize(this.dte, this.host);

			this.SyncDesigner();
		}

		public bool IsDisposed { get; private set; }

		public ClientPlatform Platform { get; private set; }

		public ClientTheme Theme { get; private set; }

		/// <summary>
		/// The controls in rendering order; the framework sets it to null when the order changes.
		/// </summary>
		public IList<IWisejControl> OrderedControls { get; set; }

		public ClientTheme DefaultTheme
		{
			// The default theme is stored in the registry, so it persists across designer sessions
			// and is shared by all designers.
			get { return DesignerUtils.ReadDefaultThemeFromRegistry(); }
			set { DesignerUtils.SaveDefaultThemeToRegistry(value); }
		}

		private void LoadDefaultTheme()
		{
			this.Theme = this.DefaultTheme;
		}

		/// <summary>
		/// Rebuilds the settings from the control and the current Platform each time it is called.
		/// Theme must already be set, because its mixins are reapplied.
		/// </summary>
		private void LoadSettings(bool clearCache = false)
		{
			if (clearCache)
			{
				// clear the resource cache.
				Wisej.Core.ResourceManager.Cache.Clear();
			}

			ClientTheme.ProjectPath = WisejConfiguration.ProjectPath;
			this.settings = new HtmlRendererSettings(this.control, this.Platform);
			this.Theme.ApplyThemeMixins(true);
		}

		public void LoadTheme(string name)
		{
			var theme = ClientTheme.GetInstance(name);
			// Compared by reference; work happens only when a different instance is returned. The
			// new theme then becomes the application theme, goes to every renderer, is saved as
			// the default and the control is refreshed.
			if (theme != this.Theme)
			{
				// set the default theme for the selected control.
				Wisej.Web.Application.Theme = theme;
				this.Theme = theme;

				this.Theme.ApplyThemeMixins(true);
				this.Renderers_LoadTheme(theme);

				this.DefaultTheme = theme;

				((Wisej.Web.Control)this.control).Refresh(true);
			}
		}

		public void Render(IWisejControl control, DynamicObject config, Action<System.Drawing.Image, object> callback)
		{
			// Each IWisejExtenderProvider may add design-mode data for this control. Non-null
			// results are put into config["extenders"] as an array, and the key is left unset when
			// there are none.
			if (this.extenderListService != null)
			{
				var extenderProviders = this.extenderListService.GetExtenderProviders();
				if (extenderProviders != null && extenderProviders.Length > 0)
				{
					List<dynamic> extenders = null;
					foreach (var provider in extenderProviders)
					{
						if (provider is IWisejExtenderProvider wisejExtender)
						{
							var extender = wisejExtender.RenderDesignMode(control);
							if (extender != null)
							{
								// Created lazily, so nothing is allocated when no extender returns
								// data.
								extenders ??= new List<dynamic>();
								extenders.Add(extender);
							}
						}
					}

					if (extenders != null && extenders.Count > 0)
					{
						config["extenders"] = extenders.ToArray();
					}
				}
			}

			this.Renderers_Render(control, config, callback);
		}

		/// <summary>
		/// Returns the list of types assignable to type baseType.
		/// </summary>
		public ICollection GetTypes(Type baseType)
		{
			// The true argument excludes types from global assemblies, as defined by
			// ITypeDiscoveryService.GetTypes.
			return this.discoveryService.GetTypes(baseType, true);
		}

		/// <summary>
		/// Disposes this instance.
		/// </summary>
		public void Dispose()
		{
			// The flag is set before unsubscribing, so repeated calls return at once. Errors
			// during teardown are ignored.
			if (this.IsDisposed)
				return;

			try
			{
				this.IsDisposed = true;

				this.host.Activated -= this.Host_Activated;
				this.host.LoadComplete -= this.Host_LoadComplete;
				AppDomain.CurrentDomain.AssemblyLoad -= this.CurrentDomain_AssemblyLoad;

				this.Renderers_Dispose();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Logs an error to the Output window.
		/// </summary>
		/// <param name="error">Error to log.</param>
		/// <param name="showOutput">True to show the Output window.</param>
		public void Log(string error, bool showOutput = false)
		{
			VisualStudio.Log(this.dte, error);

			// show the output window.
			if (showOutput)
			{
				// The null-conditional guards the case where the host supplied no DTE service.
				this.dte?.ExecuteCommand("View.Output");
			}
		}

		/// <summary>
		/// Logs an error the first time a premium extension is
		/// created in design mode without a valid license.
		/// </summary>
		internal void LogPremiumExtensionRequirement(IWisejControl control)
		{
			// For example, two instances of the same control type produce a single log entry.
			// Passing true brings the Output window forward.
			var key = control.GetType().FullName;
			if (!_loggedPremiumControls.ContainsKey(key))
			{
				_loggedPremiumControls[key] = true;
				Log(key + " requires a valid license for premium extensions. See https://docs.vendor.example/license.", true);
			}
		}

		#region Renderers

		/// <summary>
		/// Sized by settings.MaxParallelRenderers. It is null before creation and an empty array
		/// after Renderers_Dispose.
		/// </summary>
		private HtmlRenderer[] renderers = null;
		/// <summary>
		/// Round-robin cursor into the renderers.
		/// </summary>
		private int next = 0;

		/// <summary>
		/// Creates and initializes the renderers.
		/// </summary>
		private void Renderers_Create()
		{
			// The lock serializes creation with renderer selection in Renderers_Render. The
			// null-or-empty check makes repeated calls create the pool only once.
			lock (this)
			{
				if (this.renderers == null || this.renderers.Length == 0)
				{
					// touch the property to load the language.
					var ctl = TypeDescriptor.GetProperties(this.control)["LoadLanguage"];
					ctl?.GetValue(this.control);

					// initialize the renderers.
					this.renderers = new HtmlRenderer[this.settings.MaxParallelRenderers];
					for (int i = 0; i < renderers.Length; i++)
					{
						renderers[i] = new HtmlRenderer(this, this.settings);
						renderers[i].Load(this.settings.DesignerUrl, this.Theme);
					}
				}
			}
		}

		/// <summary>
		/// Updates the renderers.
		/// </summary>
		private void Renderers_Update()
		{
			// Reloads the designer page with the current theme on every renderer, picking up newly
			// loaded resources.
			foreach (var renderer in this.renderers)
			{
				renderer.Load(this.settings.DesignerUrl, this.Theme);
			}
		}

		/// <summary>
		/// Applies a new theme to all the renderers.
		/// </summary>
		/// <param name="theme">Theme to apply.</param>
		private void Renderers_LoadTheme(ClientTheme theme)
		{
			foreach (var renderer in this.renderers)
			{
				renderer.LoadTheme(theme);
			}
		}

		/// <summary>
		/// Renders a control.
		/// </summary>
		private void Renderers_Render(IWisejControl control, DynamicObject config, Action<System.Drawing.Image, object> callback)
		{
			HtmlRenderer renderer = null;
			lock (this)
			{
				if (this.renderers != null &&
					this.renderers.Length > 0)
				{
					// use the same renderer as the control.
					renderer = this.renderers.FirstOrDefault(r => r.IsRendering(control));
					if (renderer == null)
					{
						// Round-robin: with 3 renderers, next goes 0→1→2, then 3 ≥ 3 resets it to
						// 0, so the indexes used are 0, 1, 2, 0, and so on.
						var index = next++;
						if (next >= renderers.Length)
						{
							next = 0;
						}

						if (index < renderers.Length)
						{
							renderer = renderers[index];
						}
					}
				}
			}

			// render the control with the selected renderer.
			if (renderer != null)
			{
				// Called outside the lock so other threads can select renderers while this render
				// runs. The renderer delivers the image through the callback.
				renderer.Render(control, config, callback);
			}
		}

		/// <summary>
		/// Disposes all the renderers.
		/// </summary>
		private void Renderers_Dispose()
		{
			if (this.renderers != null)
			{
				foreach (var instance in this.renderers)
				{
					// Each renderer is disposed on its own, so one failure does not stop the
					// others.
					try
					{
						instance.Dispose();
					}
					catch
					{ }
				}
				// An empty array, not null, so Renderers_Render finds no renderer to use.
				this.renderers = new HtmlRenderer[0];
			}
		}

		#endregion
	}

	#region HttpInternalServer

	/// <summary>
	/// Minimal HTTP/1.1 server on a TcpListener bound to loopback. It answers one request per
	/// connection and then closes it.
	/// </summary>
	internal static class HttpInternalServer
	{
		private sealed class HttpResponse
		{
			private readonly Stream stream;
			/// <summary>
			/// Ensures the status line and headers are written at most once per response.
			/// </summary>
			private bool headersSent;

			public System.Net.WebHeaderCollection Headers { get; } = new System.Net.WebHeaderCollection();

			public HttpResponse(Stream stream)
			{
				this.stream = stream;
			}

			public int StatusCode { get; set; }

			public bool KeepAlive { get; set; }

			public string ContentType { get; set; }

			public long ContentLength64 { get; set; }

			public Stream OutputStream => stream;

			public void AppendHeader(string name, string value)
			{
				Headers[name] = value;
			}

			/// <summary>
			/// The status defaults to 200. ContentLength64 defaults to 0, so a response without a
			/// body sends "Content-Length: 0". The writer leaves the stream open so the body can
			/// follow the blank line that ends the headers.
			/// </summary>
			public void SendHeaders()
			{
				if (headersSent)
					return;

				if (StatusCode == 0)
				{
					StatusCode = 200;
				}

				var writer = new StreamWriter(stream, Encoding.ASCII, 1024, true)
				{
					NewLine = "\r\n"
				};

				writer.WriteLine("HTTP/1.1 {0} {1}", StatusCode, GetReasonPhrase(StatusCode));
				writer.WriteLine("Connection: close");

				if (!string.IsNullOrEmpty(ContentType))
				{
					writer.WriteLine("Content-Type: {0}", ContentType);
				}

				if (ContentLength64 >= 0)
				{
					writer.WriteLine("Content-Length: {0}", ContentLength64);
				}

				foreach (string key in Headers)
				{
					writer.WriteLine("{0}: {1}", key, Headers[key]);
				}

				writer.WriteLine();
				writer.Flush();
				headersSent = true;
			}

			/// <summary>
			/// Sends the headers if no body was written, then flushes. The stream itself is closed
			/// by the using blocks in HandleClient.
			/// </summary>
			public void Close()
			{
				SendHeaders();
				stream.Flush();
			}

			/// <summary>
			/// Only 200 and 500 are assigned as status codes in this file.
			/// </summary>
			private static string GetReasonPhrase(int statusCode)
			{
				switch (statusCode)
				{
					case 200: return "OK";
					case 500: return "Internal Server Error";
					default: return "OK";
				}
			}
		}

		/// <summary>
		/// A null listener means the server is not listening, and port is then -1.
		/// </summary>
		private static System.Net.Sockets.TcpListener listener = null;
		private static int port = -1;
		public static int Port => port;

		public static bool IsListening => HttpInternalServer.listener != null;

		public static void Stop()
		{
			if (HttpInternalServer.IsListening)
			{
				HttpInternalServer.listener.Stop();
			}
		}

		public static void Start()
		{
			try
			{
				if (!HttpInternalServer.IsListening)
				{
					HttpInternalServer.StartListening();
				}
			}
			catch (Exception exception)
			{
				// Startup errors are shown to the user and the server stays stopped; a later Start
				// call retries.
				MessageBox.Show(exception.Message, "Wisej", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private static void StartListening()
		{
			listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			listener.Start();
			int listeningPort = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
			string listeningUrl = $"http://127.0.0.1:{listeningPort}/";
			port = listeningPort;
			WisejConfiguration.LocalHost = listeningUrl;
			// The accept loop runs on a pool thread, and each accepted client is handled on its
			// own work item.
			ThreadPool.QueueUserWorkItem(_ =>
			{
				try
				{
					while (listener != null)
					{
						System.Net.Sockets.TcpClient client = null;
						try
						{
							client = listener.AcceptTcpClient();
						}
						catch
						{
							// Stop does not null the listener, so the failed accept rethrows. The
							// outer catch then reaches the cleanup below, which resets listener
							// and port so Start can listen again.
							if (listener == null)
								break;
							throw;
						}

						ThreadPool.QueueUserWorkItem(c => HttpInternalServer.HandleClient((System.Net.Sockets.TcpClient)c), client);
					}
				}
				catch
				{
				}
				try
				{
					listener.Stop();
					listener = null;
					port = -1;
				}
				catch
				{
				}
			});
		}

		private static void HandleClient(System.Net.Sockets.TcpClient client)
		{
			using (client)
			{
				using (var stream = client.GetStream())
				{
					// Opened with leaveOpen, so disposing the reader does not close the network
					// stream before the response is written.
					using (var reader = new StreamReader(stream, Encoding.ASCII, false, 1024, true))
					{
						// Only the URL part of the request line is used and the method is ignored.
						// For example, "GET /resource.wx/MyLib/a.js HTTP/1.1" yields
						// "/resource.wx/MyLib/a.js".
						var requestLine = reader.ReadLine();
						if (string.IsNullOrEmpty(requestLine))
							return;

						// Drain request headers so the response is not truncated because the client
						// is still sending its own request while the server closes immediately.
						string header;
						do
						{
							header = reader.ReadLine();
						}
						while (!string.IsNullOrEmpty(header));

						var requestParts = requestLine.Split(' ');
						if (requestParts.Length < 2)
							return;

						var rawUrl = requestParts[1];
						var http = new HttpResponse(stream)
						{
							KeepAlive = false
						};

						try
						{
							HandleRequest(rawUrl, http);
							// Once ReturnStream has sent the headers, this assignment no longer
							// changes the response. When nothing was served, Close sends an empty
							// 200.
							http.StatusCode = 200;
							http.Close();
						}
						catch (Exception ex)
						{
							LogManager.Log(ex);
							try
							{
								// A 500 reaches the client only when the headers were not yet
								// sent.
								http.StatusCode = 500;
								http.Close();
							}
							catch
							{
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Everything up to "resource.wx/" is removed. For example,
		/// "/app/resource.wx/MyLib/icon.png" becomes "MyLib/icon.png". Files on disk are tried
		/// first, and the embedded lookup is used only for resource.wx paths.
		/// </summary>
		private static void HandleRequest(string rawUrl, HttpResponse response)
		{
			var path = GetRequestPath(rawUrl);
			if (string.IsNullOrEmpty(path))
				return;

			var isEmbeddedResource = false;
			int index = path.IndexOf("resource.wx/");
			if (index > -1)
			{
				isEmbeddedResource = true;
				path = path.Substring(index + "resource.wx".Length + 1);
			}

			if (ReturnFileResource(response, path))
			{
				return;
			}

			if (isEmbeddedResource)
			{
				var embeddedResourceKey = path;
				ReturnEmbeddedResource(response, embeddedResourceKey);
				return;
			}
		}

		/// <summary>
		/// A missing resource or an error only adds a no-cache header and returns false, so the
		/// client receives an empty response.
		/// </summary>
		private static bool ReturnEmbeddedResource(HttpResponse response, string name)
		{
			try
			{
				var bytes = GetEmbeddedResource(name);
				if (bytes == null)
				{
					response.AppendHeader("Cache-Control", "no-cache");
					return false;
				}

				using (var stream = new MemoryStream(bytes))
				{
					ReturnStream(response, stream, MimeTypes.GetMimeType(name));
				}

				return true;
			}
			catch (Exception exception)
			{
				LogManager.Log(exception);
				response.AppendHeader("Cache-Control", "no-cache");
				return false;
			}
		}

		private static bool ReturnFileResource(HttpResponse response, string path)
		{
			// Separators are normalized and leading ones stripped, so "/img/a.png" becomes
			// "img\a.png" on Windows.
			path = path.Replace('/', Path.DirectorySeparatorChar);
			while (path.Length > 0 && path[0] == Path.DirectorySeparatorChar)
			{
				path = path.Substring(1);
			}

			// Rooted paths are rejected, as is any segment made only of dots and spaces that
			// contains ".."; for example, "a/../b" is refused.
			if (Path.IsPathRooted(path) ||
				path.Split(Path.DirectorySeparatorChar).Any(s => s.Contains("..") && s.Trim('.', ' ').Length == 0))
			{
				response.AppendHeader("Cache-Control", "no-cache");
				return false;
			}

			// Search order is the resource temp folder, then the project folder, then the folder
			// two levels above the theme file. For a theme at "<root>/Themes/Blue.theme", that
			// last base is "<root>".
			var filePath = Path.Combine(Wisej.Core.ResourceManager.GetTempPath(""), path);
			if (!File.Exists(filePath))
			{
				filePath = Path.Combine(WisejConfiguration.ProjectPath, path);
			}

			if (!File.Exists(filePath))
			{
				var themePath = Wisej.Web.Application.Theme.FilePath;
				if (!string.IsNullOrEmpty(themePath))
				{
					filePath = Path.Combine(Path.GetDirectoryName(System.IO.Path.GetDirectoryName(themePath)), path);
				}
			}

			if (!File.Exists(filePath))
			{
				response.AppendHeader("Cache-Control", "no-cache");
				return false;
			}

			// ReadWrite sharing lets the server read files that another process keeps open.
			using (var stream = new FileStream(
				filePath,
				FileMode.Open,
				FileAccess.Read,
				FileShare.ReadWrite))
			{
				ReturnStream(response, stream, MimeTypes.GetMimeType(path));
			}

			return true;
		}

		/// <summary>
		/// The length comes from the stream, so Content-Length matches the body. The headers must
		/// go out before the bytes are copied.
		/// </summary>
		private static void ReturnStream(HttpResponse response, Stream stream, string contentType)
		{
			response.AppendHeader("Cache-Control", "no-cache");
			response.ContentType = contentType;
			response.ContentLength64 = stream.Length;

			response.SendHeaders();
			stream.CopyTo(response.OutputStream);
			stream.Flush();
		}

		private static string GetRequestPath(string rawUrl)
		{
			if (string.IsNullOrEmpty(rawUrl))
			{
				return null;
			}

			var path = rawUrl;
			var protocolIndex = path.IndexOf("://", StringComparison.Ordinal);
			if (protocolIndex > -1)
			{
				var slashIndex = path.IndexOf('/', protocolIndex + 3);
				path = slashIndex > -1 ? path.Substring(slashIndex) : "/";
			}

			var queryIndex = path.IndexOfAny(new[] { '?', '#' });
			if (queryIndex > -1)
			{
				path = path.Substring(0, queryIndex);
			}

			return HttpUtility.UrlDecode(path);
		}

		private static byte[] GetEmbeddedResource(string resourcePath)
		{
			// With more than one segment, the first is treated as the assembly part, so
			// "MyLib/icon.png" goes to EmbeddedResourceManager. A single segment such as
			// "icon.png", or an empty first segment, is read from the file path returned by
			// ResourceManager.GetFileResourcePath.
			var parts = resourcePath.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			var assemblyPart = parts.Length > 1 ? parts[0] : null;
			if (string.IsNullOrEmpty(assemblyPart))
			{
				var maybePath = Wisej.Core.ResourceManager.GetFileResourcePath(resourcePath);
				using (var stream = new FileStream(maybePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					using (var reader = new BinaryReader(stream))
					{
						return reader.ReadBytes((int)stream.Length);
					}
				}
			}

			return EmbeddedResourceManager.GetEmbeddedResource(resourcePath);
		}
	}
	#endregion

	#region RenderingCompletedArgs

	public class RenderingCompletedArgs : EventArgs
	{
		/// <summary>
		/// Gets or sets the Bitmap that contains the rendered image.
		/// </summary>
		public Bitmap Bitmap { get; set; }

		/// <summary>
		/// Gets or sets the control metrics.
		/// </summary>
		public object Metrics { get; set; }
	}
	#endregion

	#region NestedDesignersManager

	/// <summary>
	/// Gets and manages the designers of children controls.
	/// </summary>
	internal class NestedDesignersManager
	{
		private Wisej.Web.Control control;
		/// <summary>
		/// Controls obtained from EnableDesignMode properties; this stays null when the control has
		/// none.
		/// </summary>
		private Wisej.Web.Control[] children;
		public IDesignerHost designerHost;
		private IWisejParentDesigner designer;

		/// <summary>
		/// The designer must also implement IWisejDesigner. If its component is not a Wisej
		/// control, control is null and every member returns an empty result.
		/// </summary>
		public NestedDesignersManager(IWisejParentDesigner designer)
		{
			this.designer = designer;
			this.control = (designer as IWisejDesigner).Component as Wisej.Web.Control;

			this.designerHost = ((IDesignerHost)control.Site?.GetService(typeof(IDesignerHost)));
			EnableChildrenDesignMode();
		}

		/// <summary>
		/// Gets a collection of components that are associated with a component managed by the current designer.
		/// </summary>
		public System.Collections.ICollection GetAssociatedComponent()
		{
			// The result has the direct children that have a Site and are not among the exposed
			// children, plus the sited controls inside each exposed child. The exposed children
			// themselves are left out.
			if (this.control == null)
				return new Component[0];

			List<Wisej.Web.Control> components = new List<Wisej.Web.Control>();
			foreach (Wisej.Web.Control item in this.control.Controls)
			{
				if (this.children == null || Array.IndexOf(this.children, item) <= -1)
				{
					// exclude any children that are put inside their parent by EnableDesignMode.
					if (item.Site != null)
					{
						components.Add(item);
					}
				}
			}
			if (this.children != null)
			{
				foreach (Wisej.Web.Control item in this.children)
				{
					foreach (Wisej.Web.Control nested in item.Controls)
					{
						if (nested.Site != null)
						{
							components.Add(nested);
						}
					}
				}
			}

			return components;
		}

		/// <summary>
		/// Gets the designer for the nested control identified by the index.
		/// </summary>
		public System.Windows.Forms.Design.ControlDesigner GetNestedDesigner(int index)
		{
			// The index follows the order in which EnableChildrenDesignMode enumerated the
			// properties. Out-of-range indexes return null.
			if ((this.children != null) && (index > -1) && (index < this.children.Length))
			{
				return this.designerHost.GetDesigner(this.children[index]) as System.Windows.Forms.Design.ControlDesigner;
			}
			return null;
		}
		private void EnableChildrenDesignMode()
		{
			// to avoid a Null Pointer, we check that control is not null
			if (this.control == null)
				return;

			// Only properties carrying EnableDesignModeAttribute are returned by this filter.
			var properties = TypeDescriptor.GetProperties(this.control, new Attribute[] { new EnableDesignModeAttribute() });

			// we don't need to run the following code if no properies
			// were decorated with the EnableDesignMode attribute.
			if (properties.Count == 0)
				return;

			List<Wisej.Web.Control> list = new List<Wisej.Web.Control>();
			foreach (PropertyDescriptor propertyDescriptor in properties)
			{
				var control = propertyDescriptor.GetValue(this.control) as Wisej.Web.Control;
				// Null property values are skipped, so children holds only non-null controls, and
				// its indexes may not match the property positions.
				if (control != null)
				{
					string name = this.GetName(propertyDescriptor);
					this.designer.EnableDesignMode(control, name);

					list.Add(control);
				}
			}

			this.children = list.ToArray();
		}
		/// <summary>
		/// A non-empty Name on the attribute overrides the property name when the child's design
		/// mode is enabled.
		/// </summary>
		private string GetName(PropertyDescriptor p)
		{
			foreach (object item in p.Attributes)
			{
				var attribute = item as EnableDesignModeAttribute;
				if (attribute != null)
				{
					if (!string.IsNullOrEmpty(attribute.Name))
						return attribute.Name;
				}
			}
			return p.Name;
		}
		/// <summary>
		/// Gets the number of internal control designers.
		/// </summary>
		public int NumberOfInternalControlDesigners()
		{
			if (this.children != null)
			{
				return this.children.Length;
			}
			return 0;
		}
	}
	#endregion
}

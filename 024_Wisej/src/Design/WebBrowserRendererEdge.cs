/*
 * Hosts a WebView2 browser that renders design-time previews from an HTML string or a URI and
 * reports the results back through events. The Html setter or Load starts navigation, and the
 * first real navigation that completes exposes a COM-visible ScriptManager to page script as
 * window.NetInterop. The page then calls back into OnReady, OnRender, OnError and OnTrace.
 * RenderWidget, LoadCulture and LoadTheme become JavaScript calls that are dropped while the core
 * is not yet created. OnRender captures the page as a PNG and raises RenderingCompleted, and Reset
 * clears handlers and state so the instance can be reused.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Text;
using System.Globalization;
using System.Diagnostics;
using Wisej.Core;
using System.IO;

namespace Wisej.Design {
	public class WebBrowserRendererEdge : WebView2, IWebBrowserRenderer {

		/// <summary>
		/// Name used both for the host object registration and for the window property that page
		/// script calls.
		/// </summary>
		private const string SCRIPTING_OBJECT_NAME = "NetInterop";

		/// <summary>
		/// Set by the first qualifying NavigationCompleted and cleared by every Html, Load and
		/// Reset call; IsReady reports it.
		/// </summary>
		private bool ready;
		/// <summary>
		/// Set by the initialization handler even when the core fails, so the Html setter's wait
		/// loop always ends.
		/// </summary>
		private bool initialized;
		/// <summary>
		/// Makes sure AddHostObjectToScript runs once per instance, even though later navigations
		/// build a new ScriptManager.
		/// </summary>
		private bool hostRegistered;
		private ScriptManager scriptManager;

		private string _lastError;
		private string html = string.Empty;
		/// <summary>
		/// Zoom in percent, so 100 maps to a ZoomFactor of 1.0.
		/// </summary>
		private int _zoom = 100;
		/// <summary>
		/// Window created by Show to host this control for debugging; Dispose and SetBoundsCore
		/// check it.
		/// </summary>
		private Form _debugForm;

		public WebBrowserRendererEdge() {

			// set the temp folder for the WebView2 user data.
			this.CreationProperties = new CoreWebView2CreationProperties {
				UserDataFolder = Path.Combine(Path.GetTempPath(), "Wisej 4", "VisualStudio", "WebView2")
			};

			// listen for navigation completed the wait for the CoreWebView2 control to be ready.
			this.NavigationCompleted += WebBrowserRendererEdge_NavigationCompleted;
			this.CoreWebView2InitializationCompleted += WebBrowserRendererEdge_CoreWebView2Ready;

		}

		/// <summary>
		/// Unhooks the navigation handler, disposes the debug form after destroying this handle,
		/// and swallows any exception raised during teardown.
		/// </summary>
		protected override void Dispose(bool disposing) {

			Trace.TraceInformation("Dispose: {0}", disposing);

			NavigationCompleted -= WebBrowserRendererEdge_NavigationCompleted;

			if (!disposing)
				GC.SuppressFinalize(this);

			try {
				if (_debugForm != null) {
					var form = _debugForm;
					_debugForm = null;
					if (disposing)
						this.DestroyHandle();
					form.Dispose();
				}
				else {
					if (disposing)
						this.DestroyHandle();
				}
				base.Dispose(disposing);
			}
			catch { }
		}

		private void WebBrowserRendererEdge_CoreWebView2Ready(object sender, System.EventArgs e) {

			// The core could not be created: release the Html setter's wait.
			if (CoreWebView2 == null) {
				// LastError then carries the initialization failure message, or null when the
				// event args hold none.
				_lastError = (e as CoreWebView2InitializationCompletedEventArgs)?.InitializationException?.Message;
				this.initialized = true;
				return;
			}

			CoreWebView2.ProcessFailed += CoreWebView2_ProcessFailed;
			// Detaches itself, so the settings below are applied once.
			CoreWebView2InitializationCompleted -= WebBrowserRendererEdge_CoreWebView2Ready;
			var settings = this.CoreWebView2.Settings;
			settings.IsStatusBarEnabled = false;
			settings.AreHostObjectsAllowed = true;
			settings.IsZoomControlEnabled = false;
			settings.IsBuiltInErrorPageEnabled = false;
			settings.AreDefaultContextMenusEnabled = false;
			settings.AreDefaultScriptDialogsEnabled = false;
			// Maps the device DPI back to 96-DPI scale: 96 gives 1.0, 144 gives about 0.667 and
			// 192 gives 0.5.
			this.ZoomFactor = (this.DeviceDpi == 1) ? 1.0 : (1.0 / this.DeviceDpi) * 96.0;
			this.initialized = true;
		}

		private void CoreWebView2_ProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e) {
		}

		/// <summary>
		/// Marks the renderer ready after the first completed navigation that is not an empty
		/// about:blank load. A page set by Html counts even when its source reads about:blank.
		/// </summary>
		private async void WebBrowserRendererEdge_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e) {
			if (!this.ready) {
				if (Source.ToString() != "about:blank" || !string.IsNullOrEmpty(html)) {
					this.ready = true;
					this.scriptManager = new ScriptManager(this);
					if (!hostRegistered) {
						hostRegistered = true;
						CoreWebView2.AddHostObjectToScript(SCRIPTING_OBJECT_NAME, scriptManager);
					}
					// Copies the host object proxy to window.NetInterop so page script can call it
					// directly.
					await this.ExecuteScriptAsync("window." + SCRIPTING_OBJECT_NAME + "=chrome.webview.hostObjects." + SCRIPTING_OBJECT_NAME + ";");
				}
			}
		}

		internal void OnReady() {
			this._rendererReadyEvent?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Called from page script. Metrics that fail to parse stay null, and a zero width or
		/// height skips capture and sends a null bitmap. The event is raised in every case, and a
		/// failed capture still produces a white bitmap that shows the error text.
		/// </summary>
		internal async void OnRender(string id, string metricsJson) {

			Bitmap bitmap = null;
			var size = this.Size;
			object metrics = null;

			if (!string.IsNullOrEmpty(metricsJson)) {
				try {
					metrics = WisejSerializer.Parse(metricsJson);
				}
				catch {
				}
			}

			if (size.Width > 0 && size.Height > 0) {
				var rect = new Rectangle(0, 0, size.Width, size.Height);

				// try/catch to bypass OutOfMemoryException when the page doesn't paint.
				try {
					var stream = new MemoryStream();
					await CoreWebView2.CapturePreviewAsync(CoreWebView2CapturePreviewImageFormat.Png, stream);
					stream.Position = 0;
					// An empty capture stream leaves the bitmap null instead of throwing.
					if (stream.Length > 0)
						bitmap = new Bitmap(stream);
				}
				catch (Exception ex) {
					bitmap = new Bitmap(size.Width, size.Height);
					using (var g = Graphics.FromImage(bitmap)) {
						g.FillRectangle(Brushes.White, 0, 0, size.Width, size.Height);
						g.DrawString((ex is OutOfMemoryException) ? "Renderer error." : ex.Message,
							SystemFonts.DefaultFont, Brushes.Black, new RectangleF(0, 0, size.Width, size.Height));
					}
				}
			}

			_renderingCompletedEvent?.Invoke(this, new RenderingCompletedArgs {
				Bitmap = bitmap,
				Metrics = metrics
			});
		}

		internal void OnError(string type, string message, string stack) {

			Trace.TraceError("{0}: {1}: {2}", type, message, stack);

			// Stored for LastError before the event fires, so handlers can read it.
			_lastError = string.Format("{0}: {1}\r\n\r\nStack: {2}", type, message, stack);
			_renderingErrorEvent?.Invoke(this, EventArgs.Empty);
		}

		internal void OnTrace(string message) {
			Trace.TraceInformation(message);
		}

		// sends a request to run a Javascript function with the render() method.
		private void InvokeScript(string name, params object[] args) {
			// Before the core exists, calls are dropped silently, unless the renderer was already
			// marked ready, in which case this throws.
			if (this.CoreWebView2 == null) {
				if (this.ready)
					throw new InvalidOperationException();
				return; // called too early, ignore.

			}

			var script = GetScriptForJavascriptMethodWithArgs(name, args);
			// Fire-and-forget: the script result and any failure are not observed.
			_ = ExecuteScriptAsync(script);
		}

		// Builds the Javascript call with the parameters filtered for 
		// quotes and slashes using the global lambda if one is present.
		public static string GetScriptForJavascriptMethodWithArgs(string methodName, params object[] args) {

			// Example: ("f", null, 1.5, true, "a'b") builds f(null, 1.5, true, 'a\'b'); and no
			// arguments give f();.
			var sb = new StringBuilder();
			sb.Append(methodName);
			sb.Append("(");
			if (args.Length > 0) {
				for (var i = 0; i < args.Length; i++) {
					var arg = args[i];

					if (arg == null) {
						sb.Append("null");
					}
					else if (IsNumeric(arg)) {
						// using InvariantCulture to avoid decimal separators based on culture.
						sb.Append(Convert.ToString(args[i], CultureInfo.InvariantCulture));
					}
					else if (arg is bool) {
						// bool.ToString gives "True" or "False", so lowercasing yields JavaScript
						// literals.
						sb.Append(args[i].ToString().ToLowerInvariant());
					}
					else {
						sb.Append("'");
						sb.Append(EncodeScriptParam(arg.ToString()));
						sb.Append("'");
					}
					// Each argument gets a trailing separator, and the last one is trimmed after
					// the loop.
					sb.Append(", ");
				}
				sb.Remove(sb.Length - 2, 2);
			}
			sb.Append(");");
			return sb.ToString();
		}

		/// <summary>
		/// Checks if the supplied value is numeric, including all the 128-bit types.
		/// </summary>
		/// <param name="value">value to check.</param>
		/// <returns>True id value is numeric.</returns>
		static bool IsNumeric(object value) {
			return value is sbyte
					|| value is byte
					|| value is short
					|| value is ushort
					|| value is int
					|| value is uint
					|| value is long
					|| value is ulong
					|| value is float
					|| value is double
					|| value is decimal;
		}

		string IWebBrowserRenderer.LastError => _lastError;

		string IWebBrowserRenderer.Html {
			get => this.html;
			set {
				if (this.IsDisposed)
					throw new ObjectDisposedException("WebBrowserRenderer");

				this.html = value;
				this.ready = false;

				// The first assignment starts core creation and pumps messages until the init
				// handler sets initialized, so the navigation below runs on a created core or
				// after a failure.
				if (!this.initialized) {
					this.EnsureCoreWebView2Async();
					while (!this.initialized)
						Application.DoEvents();
					NavigateToString(value);
				}
				else {
					NavigateToString(value);
				}
			}
		}

		void IWebBrowserRenderer.Load(Uri uri) {
			if (this.IsDisposed)
				throw new ObjectDisposedException("WebBrowserRenderer");

			this.ready = false;
			// Setting Source navigates, and ready returns only when NavigationCompleted fires.
			this.Source = uri;
			this.Visible = true;
		}

		bool IWebBrowserRenderer.IsReady => this.ready;

		/// <summary>
		/// Stored only; nothing in this class reads it.
		/// </summary>
		bool IWebBrowserRenderer.IsPooled { get; set; }

		#region RendererReady Event

		/// <summary>
		/// Add accessors reject new handlers once disposed, and Reset clears all three backing
		/// events.
		/// </summary>
		private event EventHandler _rendererReadyEvent;

		event EventHandler IWebBrowserRenderer.RendererReady {
			add {
				if (this.IsDisposed)
					throw new ObjectDisposedException("WebBrowserRenderer");

				_rendererReadyEvent += value;
			}
			remove {
				_rendererReadyEvent -= value;
			}
		}

		#endregion

		#region RenderingCompleted Event

		private event RenderingCompletedHandler _renderingCompletedEvent;

		event RenderingCompletedHandler IWebBrowserRenderer.RenderingCompleted {
			add {
				if (this.IsDisposed)
					throw new ObjectDisposedException("WebBrowserRenderer");

				_renderingCompletedEvent += value;
			}
			remove {
				_renderingCompletedEvent -= value;
			}
		}
		#endregion

		#region RenderingError Event

		private event EventHandler _renderingErrorEvent;

		event EventHandler IWebBrowserRenderer.RenderingError {
			add {
				if (this.IsDisposed)
					throw new ObjectDisposedException("WebBrowserRenderer");

				_renderingErrorEvent += value;
			}
			remove {
				_renderingErrorEvent -= value;
			}
		}

		#endregion

		void IWebBrowserRenderer.RenderWidget(string json, Size size) {
			// Resizing first makes the capture in OnRender use this size.
			this.Size = size;
			this.InvokeScript("__WisejRender", json);
		}

		void IWebBrowserRenderer.LoadCulture(string json) {
			this.InvokeScript("__WisejRenderLoadCulture", json);
		}

		void IWebBrowserRenderer.LoadTheme(string json) {
			this.InvokeScript("__WisejRenderLoadTheme", json);
		}

		/// <summary>
		/// Replaceable escaper for string arguments. Backslashes are doubled first so the escapes
		/// added later are not doubled again: a\b'c becomes a\\b\'c.
		/// </summary>
		public static Func<string, string> EncodeScriptParam { get; set; } = str => {
			return str
				.Replace(@"\", @"\\")
				.Replace(@"'", @"\'")
				.Replace("\t", @"\t")
				.Replace("\r", @"\r")
				.Replace("\n", @"\n");
		};

		/// <summary>
		/// Runs the page's RenderSVG, waits for the script to finish, then captures a PNG. Any
		/// failure, including a null core, returns null.
		/// </summary>
		async Task<Image> IWebBrowserRenderer.RenderSVG(string svg, Size size, string color) {

			this.Size = size;
			Bitmap bitmap = null;

			try {
				var script = GetScriptForJavascriptMethodWithArgs("RenderSVG", svg, size.Width, size.Height, color);
				await ExecuteScriptAsync(script);

				var stream = new MemoryStream();
				await CoreWebView2.CapturePreviewAsync(CoreWebView2CapturePreviewImageFormat.Png, stream);
				stream.Position = 0;

				bitmap = new Bitmap(stream);
			}
			catch {
			}
			return bitmap;
		}

		void IWebBrowserRenderer.Reset() {
			this.ready = false;
			this._rendererReadyEvent = null;
			this._renderingErrorEvent = null;
			this._renderingCompletedEvent = null;
			// Navigating to about:blank drops the current page while handlers are already cleared.
			this.Source = new Uri("about:blank");

			// disable painting/redraw.
			try {
				this.Visible = false;
				// Hiding and suspending may throw when the core is missing, which is ignored.
				CoreWebView2.TrySuspendAsync();
			}
			catch {
			}
		}

		void IWebBrowserRenderer.Show() {
			if (_debugForm != null)
				return;

			// The field is set before anything else, so a second Show returns early.
			var form = _debugForm = new Form();
			form.Controls.Add(this);
			form.ControlBox = false;
			form.Location = Point.Empty;
			form.MinimumSize = new Size(1, 1);
			form.Text = "Wisej WebView2 Renderer";
			form.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			form.StartPosition = FormStartPosition.WindowsDefaultLocation;
			// Closing is always cancelled; the form goes away only through Dispose.
			form.FormClosing += (s, e) => {
				e.Cancel = true;
			};
			var devtools = new Button {
				Text = "Show DevTools",
				Height = 38,
				Dock = DockStyle.Bottom
			};
			devtools.Click += (s, e) => {
				this.CoreWebView2?.OpenDevToolsWindow();
			};
			form.Controls.Add(devtools);

			form.Show();
		}

		/// <summary>
		/// Keeps the debug form's client area equal to the control's size plus the DevTools button
		/// row.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
			if (_debugForm != null)
				_debugForm.ClientSize = new Size(width, height + 38);

			base.SetBoundsCore(x, y, width, height, specified);
		}

		int IWebBrowserRenderer.Zoom {
			get => _zoom;
			set {
				_zoom = value;
				try {
					// 150 gives a factor of 1.5. Failures are ignored, and the stored percentage
					// is kept.
					ZoomFactor = value / 100d;
				}
				catch { }
			}
		}

		/// <summary>
		/// COM-visible so WebView2 can expose it to script. Each method forwards to the owning
		/// renderer.
		/// </summary>
		[ComVisible(true)]
		[ClassInterface(ClassInterfaceType.AutoDual)]
		public class ScriptManager {

			private WebBrowserRendererEdge renderer;

			internal ScriptManager(WebBrowserRendererEdge renderer) {
				this.renderer = renderer;
			}

			public void OnReady() {
				this.renderer.OnReady();
			}

			public void OnRender(string id, string metrics) {
				this.renderer.OnRender(id, metrics);
			}

			public void OnError(string type, string message, string stack) {
				this.renderer.OnError(type, message, stack);
			}

			public void OnTrace(string message) {
				this.renderer.OnTrace(message);
			}
		}

	}
}

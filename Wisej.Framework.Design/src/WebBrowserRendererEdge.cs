using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Wisej.Core;
using Wisej.Design;

namespace Wisej.Design {
	/// <summary>
	/// Used to render Wisej.NET controls off screen and display it in the VS.NET UI.
	/// </summary>
	public partial class WebBrowserRendererEdge : WebView2, IWebBrowserRenderer {

		private const string SCRIPTING_OBJECT_NAME = "NetInterop";

		private string html;
		private bool ready;
		private bool initialized;
		private bool hostRegistered;
		private ScriptManager scriptManager;
		private string _lastError;
		private Form _debugForm;
		private int _zoom;

		public WebBrowserRendererEdge() {
			this.html = String.Empty;
			this._zoom = 100;
			this.CreationProperties = new CoreWebView2CreationProperties {
				UserDataFolder = Path.Combine(
					Path.GetTempPath(),
					"Wisej 4", "VisualStudio", "WebView2")
			};

			// event handlers.
			this.NavigationCompleted += WebBrowserRendererEdge_NavigationCompleted;
			this.CoreWebView2InitializationCompleted += WebBrowserRendererEdge_CoreWebView2Ready;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing) {
			Trace.TraceInformation("Dispose: {0}", disposing);

			this.NavigationCompleted -= WebBrowserRendererEdge_NavigationCompleted;

			// When called from the finalizer, finalization is suppressed so it does not run again.
			if (!disposing)
				GC.SuppressFinalize(this);

			try {
				if (this._debugForm != null) {
					var form = this._debugForm;
					this._debugForm = null;

					// The handle is destroyed before the debug form is disposed, because the
					// renderer is a child of that form.
					if (disposing)
						this.DestroyHandle();

					form.Dispose();
				}
				else {
					if (disposing)
						this.DestroyHandle();
				}

				// Exceptions from native browser teardown are swallowed so disposing never throws.
				base.Dispose(disposing);

			}
			catch {
			}
		}

		/// <summary>
		/// Event fired when the CoreWebView2Host is ready.
		/// </summary>
		private void WebBrowserRendererEdge_CoreWebView2Ready(object sender, EventArgs e) {
			// When the core could not be created, release the Html setter wait and keep the handler
			// attached so a later initialization still applies the settings.
			if (this.CoreWebView2 == null) {
				this._lastError = (e as CoreWebView2InitializationCompletedEventArgs)?.InitializationException?.Message;
				this.initialized = true;
				return;
			}

			// The handler is detached after the first call so reinitialization does not reapply
			// settings or subscribe ProcessFailed twice.
			this.CoreWebView2.ProcessFailed += CoreWebView2_ProcessFailed;
			this.CoreWebView2InitializationCompleted -= WebBrowserRendererEdge_CoreWebView2Ready;

			var settings = this.CoreWebView2.Settings;
			settings.IsStatusBarEnabled = false;
			settings.AreHostObjectsAllowed = true;       // NATIVE JAVASCRIPT METHODS.
			settings.IsZoomControlEnabled = false;      // NO CTRL+MOUSE WHEEL.
			settings.IsBuiltInErrorPageEnabled = false; // NO DEFAULT ERROR PAGE.
			settings.AreDefaultContextMenusEnabled = false;
			settings.AreDefaultScriptDialogsEnabled = false;
			settings.AreDevToolsEnabled = DesignerUtils.ReadDebugFlagFromRegistry();

			// #53785 -- scale the renderer to the device dpi.
			this.ZoomFactor = this.DeviceDpi == 1 ? 1 : 1.0 / this.DeviceDpi * 96;

			// The Html setter pumps messages until this flag is set, so it must be set last, after
			// settings and zoom are applied.
			this.initialized = true;
		}

		/// <summary>
		/// Event fired when the a process in the browser process fails.
		/// </summary>
		private void CoreWebView2_ProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e) {
		}

		/// <summary>
		/// Event fired by the browser when the document is/has been loaded.
		/// </summary>
		private async void WebBrowserRendererEdge_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e) {

			// Ignore any spurious calls.
			if (!(this.ready) && (this.Source.ToString() != "about:blank" || !string.IsNullOrEmpty(this.html))) {
				this.ready = true;

				this.scriptManager = new ScriptManager(this);

				// A host object name can be registered only once per CoreWebView2, so a renderer
				// reused from the pool keeps its first registration while the fields are replaced.
				if (!this.hostRegistered) {
					this.hostRegistered = true;
					this.CoreWebView2.AddHostObjectToScript(SCRIPTING_OBJECT_NAME, this.scriptManager);
				}

				// Exposes the host object as window.NetInterop so page script calls OnReady,
				// OnRender, OnError and OnTrace through it.
				await this.ExecuteScriptAsync("window.NetInterop=chrome.webview.hostObjects." + SCRIPTING_OBJECT_NAME + ";");
			}
		}

		/// <summary>
		/// Called by Javascript when the renderer is ready for use.
		/// </summary>
		internal void OnReady() {
			if (this._rendererReadyEvent != null)
				this._rendererReadyEvent(this, EventArgs.Empty);
		}

		/// <summary>
		/// Called by Javascript when the rendering is completed.
		/// </summary>
		/// <param name="id">Control being rendered.</param>
		/// <param name="metricsJson">Rendering metrics in JSON format.</param>
		internal async void OnRender(string id, string metricsJson) {

			// The bitmap stays null when the control has no area or the capture returns an empty
			// stream; handlers of RenderingCompleted must accept a null Bitmap.
			Bitmap bitmap = null;
			Size size = this.Size;
			dynamic metrics = null;

			if (!String.IsNullOrEmpty(metricsJson)) {
				try {
					// Invalid metrics JSON leaves metrics null instead of failing the render.
					metrics = WisejSerializer.Parse(metricsJson);
				}
				catch {
				}
			}

			if (size.Width > 0 && size.Height > 0) {
				try {
					var stream = new MemoryStream();
					await this.CoreWebView2.CapturePreviewAsync(CoreWebView2CapturePreviewImageFormat.Png, stream);
					stream.Position = 0;
					if (stream.Length > 0) {
						bitmap = new Bitmap(stream);
					}

				}
				catch (Exception ex) {
					// return a blank white image.
					bitmap = new Bitmap(size.Width, size.Height);

					using (var g = Graphics.FromImage(bitmap)) {
						g.FillRectangle(Brushes.White, 0, 0, size.Width, size.Height);
						// The exception message is not shown for OutOfMemoryException because
						// drawing it could itself fail.
						var message = ex is OutOfMemoryException ? "Renderer error." : ex.Message;
						g.DrawString(message, SystemFonts.DefaultFont, Brushes.Black, new RectangleF(0, 0, size.Width, size.Height));
					}
				}
			}

			// Raised even when capture failed, so a waiting caller is always released.
			this._renderingCompletedEvent?.Invoke(this, new RenderingCompletedArgs() { Bitmap = bitmap, Metrics = metrics });
		}

		/// <summary>
		/// Called by Javascript when an error occurs.
		/// </summary>
		internal void OnError(string type, string message, string stack) {
			Trace.TraceError("{0}: {1}: {2}", type, message, stack);
			// Kept for IWebBrowserRenderer.LastError; each error overwrites the previous one.
			this._lastError = string.Format("{0}: {1}\r\n\r\nStack: {2}", type, message, stack);
			if (this._renderingErrorEvent != null)
				this._renderingErrorEvent(this, EventArgs.Empty);
		}

		/// <summary>
		/// Called by Javascript to dump a trace from wisej.core.js.
		/// </summary>
		internal void OnTrace(string message) {
			Trace.TraceInformation(message);
		}

		/// <summary>
		/// Executes a javascript method.
		/// </summary>
		/// <param name="name">Name of the method.</param>
		/// <param name="args">List of arguments</param>
		private void InvokeScript(string name, params object[] args) {

			// Before the core is created, calls are silently dropped unless the renderer already
			// reported ready, which means the core was lost.
			if (this.CoreWebView2 == null) {
				if (this.ready)
					throw new InvalidOperationException();

				return;
			}

			var scriptCode = GetScriptForJavascriptMethodWithArgs(name, args);
			// Fire and forget: the script result and any script error are not awaited here.
			this.ExecuteScriptAsync(scriptCode);
		}

		#region Class ScriptManager

		/// <summary>
		/// Object exposed to script to handle errors and rendering.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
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

		#endregion

	}

}

/*
 * Renders HTML widgets and SVG images to bitmaps with the WinForms WebBrowser (Internet Explorer)
 * control, behind IWebBrowserRenderer. A caller loads a page through Html or Load, which clears
 * the ready flag. OnDocumentCompleted sets the flag again and raises RendererReady. RenderWidget,
 * LoadTheme and LoadCulture call page script functions, and the page reports back through
 * ScriptManager, which forwards to OnRender, OnError and OnTrace. OnRender parses the metrics and
 * captures the page through the document's IViewObject before raising RenderingCompleted.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using Wisej.Core;

namespace Wisej.Design {

	/// <summary>
	/// The legacy Internet Explorer renderer, used when the Edge (WebView2) runtime is not in use.
	/// </summary>
	internal class WebBrowserRendererInternetExplorer : WebBrowser, IWebBrowserRenderer {
		/// <summary>
		/// Cleared whenever Html or Load requests a new page, and set again by OnDocumentCompleted
		/// once the document reaches the Complete state.
		/// </summary>
		private bool ready = false;
		/// <summary>
		/// The document's COM drawing interface, fetched lazily by Bitmap and cleared on each
		/// completed load and on Dispose, so it never refers to an earlier document.
		/// </summary>
		private IViewObject viewObject;
		private HtmlDocument document;
		private string _lastError;
		private object _metrics;
		/// <summary>
		/// Last size assigned through the Size setter; the setter compares against this value
		/// rather than base.Size, so assigning the same size again does nothing.
		/// </summary>
		private Size _size;
		private Form _debugForm;
		private int _zoom = 100;

		/// <summary>
		/// Static constructor used to set the emulation version for the IE rendering engine.
		/// </summary>
		static WebBrowserRendererInternetExplorer() {
			SetEmulationVersion();
		}

		/// <summary>
		/// Initialize the component
		/// </summary>
		internal WebBrowserRendererInternetExplorer() {
			ScrollBarsEnabled = false;
			AllowWebBrowserDrop = false;
			ScriptErrorsSuppressed = true;
			IsWebBrowserContextMenuEnabled = false;
			// Page script reaches the ScriptManager methods through this object (window.external),
			// which is how rendering results and errors get back to the renderer.
			this.ObjectForScripting = new ScriptManager(this);
		}

		[DllImport("urlmon.dll", CharSet = CharSet.Ansi)]
		static extern int UrlMkSetSessionOption(int dwOption, string pBuffer, int dwBufferLength, int dwReserved);

		protected override void OnCreateControl() {
			base.OnCreateControl();
			// An 11 gets the Trident 7 string; any other value, including the default 10, gets the
			// IE 10 string.
			if (GetInternetExplorerMajorVersion() == 11) {
				SetUserAgent("Mozilla/5.0 (Windows NT 10.0; WOW64; Trident/7.0; rv:11.0) like Gecko");
			}
			else {
				SetUserAgent("Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.2; Trident/6.0)");
			}
		}

		protected override void OnDocumentCompleted(WebBrowserDocumentCompletedEventArgs e) {
			// Only the first Complete notification after a load is acted on, so RendererReady
			// fires once per page.
			if (!ready) {
				if (ReadyState == WebBrowserReadyState.Complete) {
					ready = true;
					document = Document;
					viewObject = null;
					if (_rendererReady != null)
						_rendererReady(this, EventArgs.Empty);
				}
			}
			base.OnDocumentCompleted(e);
		}

		#region OuterClasses
		[ComImport, Guid("0000010d-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		interface IViewObject {
			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Draw([In, MarshalAs(UnmanagedType.U4)] int dwDrawAspect, int lindex, IntPtr pvAspect, [In] IntPtr ptd, IntPtr hdcTargetDev, IntPtr hdcDraw, [In] IntPtr lprcBounds, [In] IntPtr lprcWBounds, IntPtr pfnContinue, [In] int dwContinue);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int GetColorSet([In, MarshalAs(UnmanagedType.U4)] int dwDrawAspect, int lindex, IntPtr pvAspect, [In] IntPtr ptd, IntPtr hicTargetDev, [Out] IntPtr ppColorSet);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Freeze([In, MarshalAs(UnmanagedType.U4)] int dwDrawAspect, int lindex, IntPtr pvAspect, [Out] IntPtr pdwFreeze);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Unfreeze([In, MarshalAs(UnmanagedType.U4)] int dwFreeze);

			void SetAdvise([In, MarshalAs(UnmanagedType.U4)] int aspects, [In, MarshalAs(UnmanagedType.U4)] int advf, [In, MarshalAs(UnmanagedType.Interface)] IntPtr pAdvSink);

			void GetAdvise([In, Out, MarshalAs(UnmanagedType.LPArray)] int[] paspects, [In, Out, MarshalAs(UnmanagedType.LPArray)] int[] advf, [In, Out, MarshalAs(UnmanagedType.LPArray)] IntPtr[] pAdvSink);
		}
		#endregion


		#region Rendering Methods

		Bitmap Bitmap {
			get {
				var size = base.Size;
				var bounds = new Rectangle(0, 0, size.Width, size.Height);

				// A zero or negative size yields null instead of a bitmap, and RenderSVG passes
				// that null on to its caller.
				if (bounds.Width <= 0 || bounds.Height <= 0)
					return null;

				Bitmap bmp = new Bitmap(bounds.Width, bounds.Height, PixelFormat.Format24bppRgb);

				// document is assigned only by a completed load, so capturing depends on the
				// renderer being ready.
				if (viewObject == null)
					viewObject = document.DomDocument as IViewObject;

				// When the document does not expose IViewObject, the control draws itself with
				// DrawToBitmap instead.
				if (viewObject != null) {
					using (var g = Graphics.FromImage(bmp)) {
						IntPtr hdc = g.GetHdc();
						// Draws the page content into the bitmap's device context. A failure is
						// swallowed and leaves the bitmap unpainted, and the HDC is released
						// before the Graphics is disposed.
						try {
							// DVASPECT_CONTENT
							viewObject.Draw(1, -1, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, hdc, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, 0);
						}
						catch (Exception) {
						}
						finally {
							g.ReleaseHdc(hdc);
						}
					}
				}
				else {
					// graceful degradation.
					this.DrawToBitmap(bmp, bounds);
				}

				return bmp;
			}
		}

		string IWebBrowserRenderer.LastError {
			get {
				return _lastError;
			}
		}

		object Metrics {
			get {
				return _metrics;
			}
		}

		string IWebBrowserRenderer.Html {
			get {
				return DocumentText;
			}
			set {
				if (IsDisposed)
					throw new ObjectDisposedException("WebBrowserRenderer");
				// Clearing ready first lets OnDocumentCompleted treat the resulting load as new
				// and raise RendererReady again.
				ready = false;
				DocumentText = value;
			}
		}

		void IWebBrowserRenderer.Load(Uri url) {
			if (IsDisposed)
				throw new ObjectDisposedException("WebBrowserRenderer");
			// Same reset as the Html setter, so the navigation ends with a fresh RendererReady.
			ready = false;
			Navigate(url);
		}

		bool IWebBrowserRenderer.IsReady {
			get {
				return ready;
			}
		}

		new Size Size {
			get {
				return base.Size;
			}
			set {
				if (_size != value) {
					base.Size = _size = value;
					if (_debugForm != null)
						_debugForm.ClientSize = value;
				}
			}
		}


		/// <summary>
		/// Fired when the browser has finished loading the document.
		/// </summary>
		event EventHandler _rendererReady;

		event EventHandler IWebBrowserRenderer.RendererReady {
			add {
				if (IsDisposed)
					throw new ObjectDisposedException("WebBrowserRenderer");
				_rendererReady += value;
			}
			remove {
				_rendererReady -= value;
			}
		}

		// called by the renderer when the rendering has finished.
		internal void OnRender(string metrics) {

			// convert json to object
			_metrics = null;

			// Empty metrics and JSON that fails to parse both leave Metrics null, and rendering
			// still completes.
			if (!String.IsNullOrEmpty(metrics)) {
				try {
					_metrics = WisejSerializer.Parse(metrics);
				}
				catch {
				}
			}

			// Nothing is captured when no handler is attached. DoEvents lets pending messages run
			// before Bitmap draws the page.
			if (_renderingCompleted != null) {
				// makes sure all the events are flushed.
				Application.DoEvents();
				// fires the wisej event.
				_renderingCompleted(this, new RenderingCompletedArgs() { Bitmap = this.Bitmap, Metrics = _metrics });
			}
		}

		/// <summary>
		/// Fire when the browser has finished rendering the document.
		/// </summary>
		event RenderingCompletedHandler _renderingCompleted;

		event RenderingCompletedHandler IWebBrowserRenderer.RenderingCompleted {
			add {
				if (IsDisposed)
					throw new ObjectDisposedException("WebBrowserRenderer");
				_renderingCompleted += value;
			}
			remove {
				_renderingCompleted -= value;
			}
		}

		// called by the renderer when the rendering fails.
		internal void OnError(string type, string message, string stack) {
			Trace.TraceError("{0}: {1}: {2}", type, message, stack);
			// Kept for LastError. Each error overwrites it, and a successful render does not clear
			// it.
			_lastError = String.Format("{0}: {1}\r\n\r\nStack: {2}", type, message, stack);
			if (_renderingError != null) {
				_renderingError(this, EventArgs.Empty);
			}
		}

		internal void OnTrace(string message) {
			Trace.TraceInformation(message);
		}

		/// <summary>
		/// Fired when the rendering of the document fails.
		/// </summary>
		event EventHandler _renderingError;

		event EventHandler IWebBrowserRenderer.RenderingError {
			add {
				if (IsDisposed)
					throw new ObjectDisposedException("WebBrowserRenderer");
				_renderingError += value;
			}
			remove {
				_renderingError -= value;
			}
		}

		object InvokeScript(string name, params object[] args) {
			// Runs a global function of the current document and returns its result; it needs a
			// completed load to have set document.
			return document.InvokeScript(name, args);
		}

		/// <summary>
		/// This property is used by the WebBrowserRendererFactory to track if the instance is currently in the pool or in use.
		/// </summary>
		bool IWebBrowserRenderer.IsPooled { get; set; }

		void IWebBrowserRenderer.RenderWidget(string json, Size size) {
			// The size is applied before the script runs so the page lays out the widget at the
			// requested dimensions; the result arrives later through OnRender.
			this.Size = size;
			this.InvokeScript("__WisejRender", json);
		}

		void IWebBrowserRenderer.LoadCulture(string json) {
			this.InvokeScript("__WisejRenderLoadCulture", json);
		}

		void IWebBrowserRenderer.LoadTheme(string json) {
			this.InvokeScript("__WisejRenderLoadTheme", json);
		}

		Task<Image> IWebBrowserRenderer.RenderSVG(string svg, Size size, string color) {
			this.Size = size;

			Bitmap bitmap = null;
			try {
				// the legacy browser runs the script synchronously, the page is drawn when it returns.
				this.InvokeScript("RenderSVG", svg, size.Width, size.Height, color);
				bitmap = this.Bitmap;
			}
			catch {
				// return image should not throw.
			}

			return Task.FromResult<Image>(bitmap);
		}

		int IWebBrowserRenderer.Zoom {
			get { return _zoom; }
			set {
				// The stored value changes even when the zoom command fails.
				_zoom = value;
				// OLECMDID_OPTICAL_ZOOM = 63, OLECMDEXECOPT_DONTPROMPTUSER = 2.
				try { ((dynamic)this.ActiveXInstance).ExecWB(63, 2, value, IntPtr.Zero); } catch { }
			}
		}

		void IWebBrowserRenderer.Reset() {
			// clear all events
			this.ready = false;
			// Removing a delegate list from itself yields null, which empties the handler list so
			// a pooled instance stops notifying its previous users.
			this._rendererReady = (EventHandler)Delegate.RemoveAll(_rendererReady, _rendererReady);
			this._renderingError = (EventHandler)Delegate.RemoveAll(_rendererReady, _rendererReady);
			this._renderingCompleted = (RenderingCompletedHandler)Delegate.RemoveAll(_renderingCompleted, _renderingCompleted);
		}

		/// <summary>
		/// Show internally in own Winfo form for debugging.
		/// </summary>
		void IWebBrowserRenderer.Show() {
			if (_debugForm != null)
				return;

			// Once created, the form hosts this control until Dispose, and later calls return
			// early.
			var form = _debugForm = new Form();

			form.Controls.Add(this);

			form.MinimizeBox = false;
			form.Location = Point.Empty;
			form.ControlBox = false;
			form.MinimumSize = new Size(1, 1);
			form.StartPosition = FormStartPosition.Manual;
			form.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			// Closing is cancelled, so the window stays open until the renderer is disposed.
			form.FormClosing += (sender, e) => { e.Cancel = true; };
			form.Show();
		}

		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);

			if (!disposing) {
				GC.SuppressFinalize(this);
			}

			viewObject = null;
			if (_debugForm != null) {
				_debugForm.Dispose();
				_debugForm = null;
			}
		}
		#endregion

		#region Browser Emulation

		/// <summary>
		/// Runs once per AppDomain from the static constructor. Values are keyed by the executable
		/// file name under the current user, and any registry failure is ignored.
		/// </summary>
		static void SetEmulationVersion() {

			try {
				// force the use the installed version of the IE.
				int version = GetInternetExplorerMajorVersion();
				string programName = System.IO.Path.GetFileName(Environment.GetCommandLineArgs()[0]);

				var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION");
				// The emulation value is the major version times 1000; for example, 11 gives
				// 11000.
				key.SetValue(programName, version * 1000, Microsoft.Win32.RegistryValueKind.DWord);

				// enable the use of GPU.
				key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_GPU_RENDERING");
				key.SetValue(programName, 1, Microsoft.Win32.RegistryValueKind.DWord);

				// use the prior IE10 standards mode parsing rules
				key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_NINPUT_LEGACYMODE");
				key.SetValue(programName, 1, Microsoft.Win32.RegistryValueKind.DWord);
			}
			catch { }
		}

		/// <summary>
		/// Gets the main version of the installed Internet Explorer.
		/// </summary>
		/// <returns></returns>
		static int GetInternetExplorerMajorVersion() {

			// min version to be supported.
			int result = 10;

			try {
				object ieOverride = Microsoft.Win32.Registry.GetValue(
					@"HKEY_CURRENT_USER\Software\TalleLia\Wisej\Designer", "BrowserEmulation", null);
				// When the designer override value exists, its content is not read and the default
				// of 10 is kept.
				if (ieOverride == null) {
					object ieVersion = Microsoft.Win32.Registry.GetValue(
						@"HKEY_LOCAL_MACHINE\Software\Microsoft\Internet Explorer", "svcVersion", null);
					if (ieVersion != null) {
						var value = ieVersion.ToString();
						// Keeps the text before the first dot; for example, "11.0.9600.0" becomes
						// "11" and parses to 11. Text that fails to parse makes TryParse set
						// result to 0.
						int pos = value.IndexOf('.');
						if (pos != -1)
							value = value.Substring(0, pos);
						int.TryParse(value, out result);
					}
				}
			}
			catch {
			}

			return result;
		}

		/// <summary>
		/// Sets a new UserAgent for the current AppDomain.
		/// </summary>
		/// <param name="value"></param>
		void SetUserAgent(string value) {
			// Both session options apply to the whole process: the first call passes no buffer,
			// and the second passes the user agent string with its length.
			UrlMkSetSessionOption(0x10000002, null, 0, 0);
			UrlMkSetSessionOption(0x10000001, value, value.Length, 0);
		}

		#endregion
	}

	/// <summary>
	/// COM-visible so page script can call these public methods, each of which forwards to the
	/// renderer that created this instance.
	/// </summary>
	[ComVisible(true)]
	public class ScriptManager {

		WebBrowserRendererInternetExplorer renderer;

		internal ScriptManager(WebBrowserRendererInternetExplorer renderer) {
			this.renderer = renderer;
		}

		public void OnRender(string metrics) {
			renderer.OnRender(metrics);
		}

		public void OnError(string type, string message, string stack) {
			renderer.OnError(type, message, stack);
		}

		public void OnTrace(string message) {
			renderer.OnTrace(message);
		}
	}
}

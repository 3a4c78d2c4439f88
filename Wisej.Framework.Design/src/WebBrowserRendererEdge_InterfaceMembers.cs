using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Wisej.Core;
using Wisej.Design;

namespace Wisej.Design {
	partial class WebBrowserRendererEdge {

		/// <summary>
		/// Gets the last error message.
		/// </summary>
		string IWebBrowserRenderer.LastError { get { return _lastError; } }

		/// <summary>
		/// Gets or sets the HTML document to be rendered.
		/// </summary>
		string IWebBrowserRenderer.Html {
			get { return this.html; }
			set {
				if (this.IsDisposed)
					throw new ObjectDisposedException("WebBrowserRenderer");

				this.html = value;
				// Cleared so NavigationCompleted handles the new document as a fresh load.
				this.ready = false;

				// NavigateToString needs CoreWebView2, so on first use the setter blocks, pumping
				// Windows messages, until initialization completes.
				if (!this.initialized) {
					this.EnsureCoreWebView2Async();
					while (!this.initialized)
						Application.DoEvents();

					this.NavigateToString(value);
				}
				else {
					this.NavigateToString(value);
				}
			}
		}

		/// <summary>
		/// Loads a new URL and resets the renderer.
		/// Use for debugging only.
		/// </summary>
		/// <param name="uri"></param>
		void IWebBrowserRenderer.Load(Uri uri) {
			if (this.IsDisposed)
				throw new ObjectDisposedException("WebBrowserRenderer");

			this.ready = false;
			this.Source  = uri;
			this.Visible = true;
		}

		/// <summary>
		/// Returns true if the renderer is ready to use.
		/// </summary>
		bool IWebBrowserRenderer.IsReady { get { return this.ready; } }

		/// <summary>
		/// This property is used by the WebBrowserRendererFactory to track if the instance is currently in the pool or in use.
		/// </summary>
		bool IWebBrowserRenderer.IsPooled { get; set; }

		/// <summary>
		/// Fired when the renderer is ready to use.
		/// </summary>
		event EventHandler IWebBrowserRenderer.RendererReady {
			add {
				if (this.IsDisposed)
					throw new ObjectDisposedException("WebBrowserRenderer");

				this._rendererReadyEvent += value;
			}
			remove { this._rendererReadyEvent -= value; }
		}

		/// <summary>
		/// Event for handlers for the <see cref="RendererReady"/> event.
		/// </summary>
		private event EventHandler _rendererReadyEvent;

		/// <summary>
		/// Fired when rendering is complete.
		/// </summary>
		event RenderingCompletedHandler IWebBrowserRenderer.RenderingCompleted {
			add {
				if (this.IsDisposed)
					throw new ObjectDisposedException("WebBrowserRenderer");

				this._renderingCompletedEvent += value;
			}
			remove { this._renderingCompletedEvent -= value; }
		}

		/// <summary>
		/// Event used to execute the handlers for the RenderingCompleted event.
		/// </summary>
		private event RenderingCompletedHandler _renderingCompletedEvent;


		/// <summary>
		/// Fired when an error occurs while rendering or initializing.
		/// </summary>
		event EventHandler IWebBrowserRenderer.RenderingError {
			add {
				if (this.IsDisposed)
					throw new ObjectDisposedException("WebBrowserRenderer");

				this._renderingErrorEvent += value;
			}

			remove { this._renderingErrorEvent -= value; }
		}
		private event EventHandler _renderingErrorEvent;

		/// <summary>
		/// Renders a widget json.
		/// </summary>
		/// <param name="json">json to render.</param>
		/// <param name="size">Control size.</param>
		void IWebBrowserRenderer.RenderWidget(string json, Size size) {
			this.Size = size;
			this.InvokeScript("__WisejRender", json);
		}

		/// <summary>
		/// Loads culture specific values.
		/// </summary>
		void IWebBrowserRenderer.LoadCulture(string json) {
			this.InvokeScript("__WisejRenderLoadCulture", json);
		}

		/// <summary>
		/// Loads theme specific values.
		/// </summary>
		void IWebBrowserRenderer.LoadTheme(string json) {
			this.InvokeScript("__WisejRenderLoadTheme", json);
		}

		/// <summary>
		/// Renders an SVG image
		/// </summary>
		/// <param name="svg"></param>
		/// <param name="size"></param>
		/// <param name="color"></param>
		/// <returns></returns>
		async Task<Image> IWebBrowserRenderer.RenderSVG(string svg, Size size, string color) {
			this.Size = size;

			Bitmap bitmap = null;
			try {
				var scriptCode = GetScriptForJavascriptMethodWithArgs("RenderSVG", svg, size.Width, size.Height, color);
				await this.ExecuteScriptAsync(scriptCode);

				var stream = new MemoryStream();
				await this.CoreWebView2.CapturePreviewAsync(CoreWebView2CapturePreviewImageFormat.Png, stream);
				stream.Position = 0;
				bitmap = new Bitmap(stream);
			}
			catch {
				// return image should not throw.
			}

			return bitmap;
		}

		/// <summary>
		/// Resets the rendering state for reuse.
		/// </summary>
		void IWebBrowserRenderer.Reset() {
			this.ready = false;
			// The error event is built from the ready event's delegates, so any error handlers are
			// dropped rather than kept.
			this._rendererReadyEvent = (EventHandler)System.Delegate.RemoveAll(this._rendererReadyEvent, this._rendererReadyEvent);
			this._renderingErrorEvent = (EventHandler)System.Delegate.RemoveAll(this._rendererReadyEvent, this._rendererReadyEvent);
			this._renderingCompletedEvent = (RenderingCompletedHandler)System.Delegate.RemoveAll(this._renderingCompletedEvent, this._renderingCompletedEvent);
			// Navigating to about:blank drops the rendered page, and ready stays false because
			// blank pages with empty HTML are ignored.
			this.Source = new Uri("about:blank");

			// let it suspend.
			try {
				this.Visible = false; // make sure we hide it.
				// The suspend task is not awaited; failures raised synchronously, such as a null
				// core, are caught below.
				this.CoreWebView2.TrySuspendAsync();
			}
			catch {
				// cannot be suspended.
			}
		}

		/// <summary>
		/// Shows the browser in a temporary window for debugging.
		/// </summary>
		void IWebBrowserRenderer.Show() {
			if (this._debugForm != null)
				return;

			// The renderer is reparented into the form, so Dispose must destroy its handle before
			// disposing the form.
			var f = this._debugForm = new Form();
			f.Controls.Add(this);
			f.ControlBox = false;
			f.Location = Point.Empty;
			f.MinimumSize = new Size(1, 1);
			f.Text = "Wisej WebView2 Renderer";
			f.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			f.StartPosition = FormStartPosition.WindowsDefaultLocation;
			f.FormClosing += (s, e) => {
				// The debug form can't be closed by the user; it goes away only when the renderer
				// is disposed.
				e.Cancel = true;
			};

			var btn = new Button() { Text = "Show DevTools", Height = 38, Dock = DockStyle.Bottom };
			btn.Click += (s, e) => {
				this.CoreWebView2?.OpenDevToolsWindow();
			};
			f.Controls.Add(btn);

			f.Show();
		}

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
			if (this._debugForm != null)
				this._debugForm.ClientSize = new Size(width, height + 38);

			base.SetBoundsCore(x, y, width, height, specified);
		}

		/// <summary>
		/// Gets/Sets the rendering zoom value.
		/// </summary>
		int IWebBrowserRenderer.Zoom { get { return this._zoom; } set { this._zoom = value; try { this.ZoomFactor = value / 100d; } catch { } } }
	}

}

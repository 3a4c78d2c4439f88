using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Wisej.Core;


namespace Wisej.Design {
	/// <summary>
	/// Renders SVG images using a webbrowser control.
	/// </summary>
	internal class SvgRenderer {

		#region Fields

		private IWebBrowserRenderer renderer;

		// the renderer html page containg the SVG js.
		private static string _rendererHtml;

		// the singleton.
		private static SvgRenderer _instance;
		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new instance of SvgRenderer.
		/// </summary>
		private SvgRenderer() {
			this.renderer = CreateWebBrowserRenderer();
		}

		/// <summary>
		/// Creates an instance of WebBrowserRenderer.
		/// </summary>
		/// <returns>IWebBrowserRenderer</returns>
		private IWebBrowserRenderer CreateWebBrowserRenderer() {

			// create a webbrowser control.
			var html = RendererHtml;

			IWebBrowserRenderer renderer = WebBrowserRendererFactory.CreateInstance();
			renderer.Html = html;

			// make sure that the webbrowser object has a dispatch.
			while (!renderer.IsReady) {
				System.Windows.Forms.Application.DoEvents();
			}

			return renderer;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the html to render an SVG.
		/// </summary>
		private static string RendererHtml {
			get {
				// Loaded once and kept for the process; a recreated renderer reuses the same page
				// text.
				if (_rendererHtml == null) {
					using (var stream = ResourceManager.GetResourceStream("SvgRenderer.html", null, typeof(SvgRenderer).Assembly))
					using (var rh = new StreamReader(stream)) {
						_rendererHtml = rh.ReadToEnd();
					}
				}

				return _rendererHtml;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Converts the svg to an icon of the specific size, recoloring it to the specified tonality.
		/// </summary>
		public static Image Render(string svg, Size size, string color = null) {

			if (svg == null)
				throw new ArgumentNullException("svg");
			if (size.IsEmpty)
				throw new ArgumentOutOfRangeException("size");

			var renderer = SvgRenderer.Instance.renderer;
			try {
				// The single renderer is resized for each call, so callers are expected to be on
				// the UI thread and one at a time.
				var task = renderer.RenderSVG(svg, size, color);
				while (!task.IsCompleted)
					System.Windows.Forms.Application.DoEvents();

				var result = task.Result;
				// The tag marks the bitmap as produced from SVG for code that checks it.
				result.Tag = "svg";

				return result;

			} catch {

				// destroy the renderer so that a 
				// new one is recreated the next time around.
				Dispose();

				// recreate a new instance of the render.
				_instance = new SvgRenderer();
			}

			return null;
		}

		/// <summary>
		/// Returns the singleton.
		/// </summary>
		private static SvgRenderer Instance {
			get {
				if (_instance == null) {
					_instance = new SvgRenderer();
				}

				return _instance;
			}
		}

		/// <summary>
		/// Frees the resources allocated by SvgRenderer.
		/// </summary>
		public static void Dispose() {
			if (_instance != null) {
				try {
					_instance.renderer.Dispose();
				} catch { }

				try {
					_instance = null;
					// Forces collection so the browser control's COM objects are released now
					// instead of at some later GC.
					GC.Collect();
				} catch { }
			}
		}

		#endregion
	}
}

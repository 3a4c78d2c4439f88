using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Wisej.Core;

namespace Wisej.Design {

	/// <summary>
	/// Provides instances of <see cref="IWebBrowserRenderer"/>.
	/// </summary>
	/// <remarks>
	/// Maintains a pool of <see cref="IWebBrowserRenderer"/> instances ready to use.
	/// </remarks>
	internal static class WebBrowserRendererFactory {
		static Timer disposeTimer = null;
		static Queue<IWebBrowserRenderer> pool = new Queue<IWebBrowserRenderer>(10);
		static bool _usingEdge = false;
		private static bool _showEdgeNotification = true;
		private static string _edgeVersion;

		/// <summary>
		/// Static constructor.
		/// </summary>
		static WebBrowserRendererFactory() {
			// setup the disposing timer.
			disposeTimer = new Timer() {
				Enabled = false,
				Interval = DesignerUtils.ReadRendererPoolDisposeInterval()
			};
			disposeTimer.Tick += DisposeTimer_Tick;
		}

		/// <summary>
		/// Creates a new instance of <see cref="IWebBrowserRenderer"/> using the current browser type. This method should be used by the <see cref="WebBrowserRendererFactory"/> class only.
		/// </summary>
		/// <returns>instance of <see cref="IWebBrowserRenderer"/>.</returns>
		public static IWebBrowserRenderer CreateInstance() {

			// The registry setting can only switch Edge on; once enabled, this method never
			// switches back to the legacy browser.
			if (DesignerUtils.ReadUseEdge())
				SetUsingEdge(true);

			return IsUsingEdge() ?
				WebBrowserRendererFactory.CreateEdgeRenderer() :
				WebBrowserRendererFactory.CreateInternetExplorerRenderer();
		}

		/// <summary>
		/// Returns a <see cref="IWebBrowserRenderer"/> available from the pool, or new instance.
		/// </summary>
		/// <returns>Instance of <see cref="IWebBrowserRenderer"/>.</returns>
		public static IWebBrowserRenderer GetInstance() {

			lock (pool) {
				// Creating a new instance happens inside the lock, so concurrent callers wait for
				// browser construction.
				return pool.Count > 0 ? pool.Dequeue() : CreateInstance();
			}
		}

		/// <summary>
		/// Returns the <see cref="IWebBrowserRenderer"/> to the instance pool.
		/// </summary>
		/// <param name="browser"><see cref="IWebBrowserRenderer"/> instance to recycle.</param>
		public static void PoolInstance(IWebBrowserRenderer browser) {

			// if the instance is not of the right type, dispose it and exit.
			if ((browser is WebBrowserRendererEdge) != IsUsingEdge()) {
				try {
					browser.Dispose();
				}
				// native code from the browser object causes an exception that must be captured.
				// the application breaks into JIT with a confusing message.
				catch { }

				return;
			}

			lock (pool) {
				browser.Reset();
				pool.Enqueue(browser);
				browser.IsPooled = true;

				// retain only x instances and destroy the others.
				if (pool.Count > DesignerUtils.ReadParallelRenderers()) {
					disposeTimer.Stop();
					disposeTimer.Start();
				}
			}
		}

		/// <summary>
		/// Destroys all the pooled instances.
		/// </summary>
		public static void RecycleAll() {
			lock (pool) {
				disposeTimer.Stop();

				while (pool.Count > 0) {
					try {
						pool.Dequeue().Dispose();
					}
					// native code from the browser object causes an exception that must be captured.
					// the application breaks into JIT with a confusing message.
					catch { }
				}

				GC.Collect();
			}
		}

		/// <summary>
		/// Sets the browser type to use for rendering.
		/// </summary>
		/// <remarks>
		/// Changing the setting will recycle all the pooled instances.
		/// </remarks>
		public static bool SetUsingEdge(bool value) {
			if (_usingEdge != value) {
				if (value) {
					try {
						// _usingEdge only becomes true when the loader loads and the runtime
						// version can be read; otherwise the legacy browser stays in use.
						EnsureWebView2Loader();
						if (_edgeVersion == null)
							throw new InvalidOperationException("The WebView2 runtime is not available.");
						_usingEdge = true;
					}
					catch (Exception ex) {
						LogManager.Log(ex);

						// The dialog is shown at most once per process, though the failure is
						// logged every time.
						if (_showEdgeNotification) {
							_showEdgeNotification = false;
							new EdgeNotInstalledDialog() {
								TopMost = true,
								StartPosition = FormStartPosition.CenterScreen
							}.Show();
						}
					}
				}
				else {
					_usingEdge = false;
				}
			}

			return _usingEdge;
		}
		/// <summary>
		/// Returns true if using edge.
		/// </summary>
		/// <returns></returns>
		public static bool IsUsingEdge() {
			return _usingEdge;
		}

		/// <summary>
		/// Returns the edge runtime version or null.
		/// </summary>
		/// <returns></returns>
		public static string GetEdgeVersion() {
			return _edgeVersion;
		}

		#region Private methods

		/// <summary>
		/// Returns the current renderer pool count.
		/// </summary>
		public static int GetPoolCount() {
			return pool.Count;
		}

		[DllImport("kernel32.dll", EntryPoint = "LoadLibrary", SetLastError = true)]
		static extern IntPtr LoadLibrary(string dllToLoad);

		/// <summary>
		/// Creates a new instance of the wrapper class for the Microsoft Edge (WebView2) browser.
		/// </summary>
		/// <returns></returns>
		static IWebBrowserRenderer CreateEdgeRenderer() {
			return new WebBrowserRendererEdge();
		}

		/// <summary>
		/// Creates a new instance of the legacy Internet Explorer browser.
		/// </summary>
		static IWebBrowserRenderer CreateInternetExplorerRenderer() {
			return new WebBrowserRendererInternetExplorer();
		}

		/// <summary>
		/// Event fired when the timer to dispose the extra instances expires.
		/// </summary>
		static void DisposeTimer_Tick(object sender, EventArgs e) {
			// Stopped first so a long disposal does not cause a second tick.
			disposeTimer.Stop();

			var maxRenderers = DesignerUtils.ReadParallelRenderers();

			lock (pool) {
				while (pool.Count > maxRenderers) {
					try {
						pool.Dequeue().Dispose();
					}
					// native code from the browser object causes an exception that must be captured.
					// the application breaks into JIT with a confusing message.
					catch { }
				}

				GC.Collect();
			}
		}

		/// <summary>
		/// Loads the WebView2Loader.dll extracted to the TEMP folder.
		/// </summary>
		private static void EnsureWebView2Loader() {

			// _edgeVersion doubles as the loaded flag; after a successful call the extraction and
			// LoadLibrary are skipped.
			if (_edgeVersion is null) {
				// Copy the loader to the TEMP folder.
				var targetFolder = Path.Combine(Path.GetTempPath(), "WebView2Loader");
				Directory.CreateDirectory(targetFolder);
				var fileName = "WebView2Loader.dll";
				var targetFile = Path.Combine(targetFolder, fileName);
				var resourceName = "Wisej.Design.Design.Edge";

				using (var stream = typeof(WebBrowserRendererFactory).Assembly.GetManifestResourceStream(resourceName + "." + fileName)) {
					// Replace outdated loader.
					try {
						if (File.Exists(targetFile)) {
							var info = new FileInfo(targetFile);
							// Only a size difference counts as outdated; a file of equal size is
							// overwritten in place.
							if (info.Length != stream.Length)
								File.Delete(targetFile);
						}

						// Failures to write, for instance while another process holds the DLL
						// loaded, are ignored and the existing file is loaded.
						using (var fs = File.OpenWrite(targetFile)) {
							stream.CopyTo(fs);
						}
					}
					catch { }

					// Load the Native library into Memory.
					LoadLibrary(targetFile);
				}

				// Retrieve the Runtime Version (Null if not installed)
				_edgeVersion = CoreWebView2Environment.GetAvailableBrowserVersionString();
			}
		}
		#endregion

	}

}

using System;
using System.Drawing;
using System.Drawing.Imaging;
using Wisej.Web;
using System.Web.Script.Serialization;
using Wisej.Core.Design.Browser;
using Microsoft.Win32;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using EnvDTE;

namespace Wisej.Core.Design
{
    /// <summary>
    /// Defines the interface for the browser renderer.
    /// </summary>
    public interface IWebBrowserRenderer : IDisposable
    {
        /// <summary>
        /// Gets or sets the html.
        /// </summary>
        String Html { get; set; }

        /// <summary>
        /// Navigates to the specified URL.
        /// </summary>
        void Load(String url);

        /// <summary>
        /// Gets or sets the size of the renderer.
        /// </summary>
        Size Size { get; set; }

        /// <summary>
        /// Gets the current rendered bitmap.
        /// </summary>
        Bitmap Bitmap { get; }

        /// <summary>
        /// Gets the last JavaScript error.
        /// </summary>
        String LastError { get; }

        /// <summary>
        /// Gets the current metrics of the renderer.
        /// </summary>
        object Metrics { get; }

        /// <summary>
        /// Gets a value indicating if the renderer has started rendering.
        /// </summary>
        bool IsReady { get; }

        /// <summary>
        /// Call a javascript function.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="args"></param>
        object InvokeScript(string name, params object[] args);

        /// <summary>
        /// Resets the renderer.
        /// </summary>
        void Reset();

        /// <summary>
        /// Shows the renderer to run animations.
        /// </summary>
        void Show();

        #region Events

        /// <summary>
        /// Raised when the renderer is ready for use; IsReady reports the same state for callers
        /// that attach after the event has fired.
        /// </summary>
        event EventHandler RendererReady;
        /// <summary>
        /// Raised when rendering finishes, after which Bitmap holds the rendered output.
        /// </summary>
        event EventHandler RenderingCompleted;
		/// <summary>
		/// Raised when rendering fails; LastError gives the last JavaScript error message.
		/// </summary>
		event EventHandler RenderingError;

		#endregion
	}
}

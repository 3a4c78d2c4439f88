using System;
using System.Linq;
using System.Windows.Forms;

namespace Wisej.Core.Design
{
    /// <summary>
    /// This class provides a factory for the HTML renderer.
    /// The actual HTML renderer must be loaded only when 
    /// the design assemblies are loaded and in that case the
    /// ResolveType() method will return the renderer type.
    /// The startup project must reference Wisej.Core.Design to
    /// enable the designers.
    /// </summary>
    static class HtmlRendererFactory
    {
        /// <summary>
        /// Set before the lookup, so a failed lookup is never repeated.
        /// </summary>
        static bool resolved = false;
        static Type rendererType;

        /// <summary>
        /// Creates a new IWebBrowserRenderer based on the type 
        /// returned by ResolveType().
        /// If Wisej.Core.Design is not loaded, it will return a
        /// WebBrowserRenderer instance created from the Wisej.Core.dll assembly.
        /// </summary>
        public static IWebBrowserRenderer CreateRenderer()
        {
            if (!resolved)
                ResolveType();

            try
            {
                // A null type, from the lookup or from an earlier failure, goes to the default
                // renderer.
                if (rendererType != null)
                    return (IWebBrowserRenderer)Activator.CreateInstance(rendererType);
            }
            catch (Exception ex)
            {
                LogManager.Log(ex);

                // just in case we clear it so that on a second attempt
                // we won't try to look for it again.
                rendererType = null;
            }

            // return the main WebBrowserRenderer defined in Wisej.Core.dll.
            return new WebBrowserRenderer();
        }

        private static void ResolveType()
        {
            resolved = true;
            // throwOnError is false so a missing renderer assembly yields null instead of an
            // exception.
            rendererType = Type.GetType("Wisej.Core.Design.HtmlRenderer, Wisej.Core.Design.Renderer", throwOnError: false);
        }
    }
}

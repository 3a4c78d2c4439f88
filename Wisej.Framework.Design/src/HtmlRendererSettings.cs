/*
 * Gathers the designer's rendering settings from DesignerUtils and builds the design surface page
 * that a renderer loads. The page starts from the control's HTML surface template, with its
 * [StyleSheets] and [JavaScripts] placeholders replaced by tags for the platform's files. It is
 * then written to the temp folder and served from the local host address.
 */
using System;
using System.IO;
using System.Text;
using Wisej.Core;

namespace Wisej.Design
{
    internal class HtmlRendererSettings
    {
        public String DesignerUrl { get; private set; }
        public bool DebugMode { get; private set; }

        public int RenderingTimeout { get; private set; }
        public int MaxParallelRenderers { get; private set; }

        public HtmlRendererSettings(IWisejControl control, ClientPlatform platform)
        {
            // Read first because BuildDesignerHtml copies DebugMode into the shared
            // WisejConfiguration before building the page.
            this.DebugMode = DesignerUtils.ReadDebugFlagFromRegistry();

            this.RenderingTimeout = DesignerUtils.ReadRenderingTimeout();
            this.MaxParallelRenderers = DesignerUtils.ReadParallelRenderers();

            this.DesignerUrl = this.BuildDesignerHtml(control, platform);
        }

        private string BuildDesignerHtml(IWisejControl control, ClientPlatform platform)
        {
            // pass the debug mode flag to load the non-minified scripts.
            WisejConfiguration.DebugMode = this.DebugMode;

            string stylesheets = this.BuildStyleSheets(platform);
            string javascripts = this.BuildJavaScripts(platform);
            string html = HtmlDesignSurfaceAttribute.GetSurface(control);

            html = html.Replace("[StyleSheets]", stylesheets);
            html = html.Replace("[JavaScripts]", javascripts);

            // save the surface file for debugging.
            var path = Path.Combine(ResourceManager.GetTempPath(""), "DesignSurface.html");
            // A failed write is ignored, and the URL is still returned.
            try
            {
                File.WriteAllText(path, html);
            }
            catch { }

            // The v query value is the hash code of the finished HTML, so the URL changes whenever
            // the page text does.
            return string.Format("{0}{1}?v={2}", WisejConfiguration.LocalHost, "DesignSurface.html", html.GetHashCode());
        }

        private string BuildStyleSheets(ClientPlatform platform)
        {
            var sb = new StringBuilder();
            var version = platform.Version.ToString();

            // save the style sheets file for debugging.
            var filename = ResourceManager.SaveWisejStyleSheets(true, this.DebugMode, false);
            // save the minified version as well.
            ResourceManager.SaveWisejStyleSheets(true, this.DebugMode, true);

            // With no style sheet list, the placeholder is replaced by an empty string.
            if (platform.StyleSheets != null)
            {
                // Each link becomes href="<path>?v=<version>&t=<ticks>", using the write time of
                // the non-minified file saved above; the minified copy's time is not used.
                var lastWritten = File.GetLastWriteTime(filename).Ticks;

                foreach (var path in platform.StyleSheets)
                {
                    sb.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"");
                    sb.Append(path);
                    sb.Append("?v=");
                    sb.Append(version);
                    sb.Append("&t=");
                    sb.Append(lastWritten);
                    sb.Append("\" />\r\n\t");
                }
            }
            return sb.ToString();
        }

        private string BuildJavaScripts(ClientPlatform platform)
        {
            var sb = new StringBuilder();
            var version = platform.Version.ToString();

            // save the scripts file for debugging.
            var filename = ResourceManager.SaveWisejScripts(true, this.DebugMode, false);
            // save the minified version as well.
            ResourceManager.SaveWisejScripts(true, this.DebugMode, true);

            if (platform.JavaScripts != null)
            {
                // Same format as the style sheets, src="<path>?v=<version>&t=<ticks>", using the
                // write time of the non-minified scripts file.
                var lastWritten = File.GetLastWriteTime(filename).Ticks;

                foreach (var path in platform.JavaScripts)
                {
                    sb.Append("<script src=\"");
                    sb.Append(path);
                    sb.Append("?v=");
                    sb.Append(version);
                    sb.Append("&t=");
                    sb.Append(lastWritten);
                    sb.Append("\"></script>\r\n\t");
                }
            }
            return sb.ToString();
        }

    }
}

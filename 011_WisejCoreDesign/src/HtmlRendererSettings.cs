/*
 * Reads the designer's per-user settings (a debug flag and a default theme name) from a registry
 * key and builds the HTML design surface the renderer loads. The constructor reads the debug flag
 * first and then builds the surface, because the stylesheet and script builders pass DebugMode on
 * when saving the Wisej resources. Building the surface fills the control's template with tags for
 * the platform's stylesheets and scripts, writes the page to the temp folder, and keeps a
 * localhost URL to it. The theme is not cached: each read or write of DefaultTheme goes straight
 * to the registry.
 */
using Wisej.Core;
using Microsoft.Win32;
using System;
using System.Text;
using System.IO;

namespace Wisej.Core.Design
{
    /// <summary>
    /// Holds all the initialization settings for an HtmlRenderer.
    /// </summary>
    internal class HtmlRendererSettings
    {
        /// <summary>
        /// Static, so the registry is read once for the whole AppDomain and every later instance
        /// reuses the cached flag.
        /// </summary>
        private static bool? _debug;
        private RegistryKey _appRegistryKey;

        public string DesignerUrl { get; private set; }
        public bool DebugMode { get; private set; }
        /// <summary>
        /// Each get reads the registry again and reapplies the theme mixins, and each set writes
        /// the theme name.
        /// </summary>
        public ClientTheme DefaultTheme
        {
            get { return ReadDefaultThemeFromRegistry(); }
            set { SaveDefaultThemeToRegistry(value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HtmlRendererSettings"/> class.
        /// </summary>
        public HtmlRendererSettings(IWisejControl control, ClientPlatform platform)
        {
            this.DebugMode = this.ReadDebugFlagFromRegistry();
            this.DesignerUrl = this.BuildDesignerHtml(control, platform);

            // Published globally, so every new settings instance overwrites the shared debug mode.
            WisejConfiguration.DebugMode = this.DebugMode;
        }

        private ClientTheme ReadDefaultThemeFromRegistry()
        {
            ClientTheme theme = null;
            try
            {
                // Convert.ToString turns a missing (null) value into an empty string, so an absent
                // entry falls through to the configured default theme.
                var value = Convert.ToString(this.AppRegistryKey.GetValue("Theme"));
                if (!String.IsNullOrEmpty(value))
                {
                    theme = ClientTheme.GetInstance(value);
                }
            }
            catch
            {
                // ignore.
            }

            // Covers a missing entry, a name that GetInstance cannot resolve, and a registry error
            // swallowed above.
            if (theme == null)
            {
                theme = ClientTheme.GetInstance(WisejConfiguration.DefaultTheme);
            }

            // Runs on every read of DefaultTheme, not only the first.
            theme.ApplyThemeMixins(true);

            return theme;
        }

        private void SaveDefaultThemeToRegistry(ClientTheme theme)
        {
            try
            {
                // A registry failure is swallowed, so the theme is simply not remembered for the
                // next session.
                this.AppRegistryKey.SetValue("Theme", theme.Name, RegistryValueKind.String);
            }
            catch
            {
                // ignore.
            }
        }

        private bool ReadDebugFlagFromRegistry()
        {
            if (!_debug.HasValue)
            {
                // Set before the try so that a failed read, or a non-boolean string, leaves false
                // cached instead of retrying on each call.
                _debug = false;
                try
                {
                    // Convert.ToBoolean maps null to false and accepts "True" or "False" strings.
                    _debug = Convert.ToBoolean(this.AppRegistryKey.GetValue("Debug"));
                }
                catch
                {
                    // ignore.
                }
            }

            return _debug ?? false;
        }

        public RegistryKey AppRegistryKey
        {
            get
            {
                // CreateSubKey opens the key or creates it if missing, and the key then stays open
                // for this object's lifetime.
                if (_appRegistryKey == null)
                    _appRegistryKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\TalleLia\Wisej\Designer");

                return _appRegistryKey;
            }
        }

        /// <summary>
        /// Builds the designer HTML surface from the embedded template by adding the 
        /// stylesheets and scripts of the platform and saves it to the temporary folder.
        /// </summary>
        private string BuildDesignerHtml(IWisejControl control, ClientPlatform platform)
        {
            string stylesheets = BuildStyleSheets(platform);
            string scripts = BuildJavaScripts(platform);
            var surface = HtmlDesignSurfaceAttribute.GetSurface(control);

            // Both placeholders must appear in the template for the tags to be inserted.
            surface = surface.Replace("[StyleSheets]", stylesheets);
            surface = surface.Replace("[JavaScripts]", scripts);

            // save the final design surface.
            File.WriteAllText(Path.Combine(Wisej.Core.ResourceManager.GetTempPath(""), "DesignSurface.html"), surface);

            // The assembly's write time is used as a cache-busting version, so rebuilding the
            // designer assembly changes the URL and forces a fresh page.
            var lastWriteTime = File.GetLastWriteTime(this.GetType().Assembly.Location);
            return String.Format("{0}{1}?v={2}", WisejConfiguration.LocalHost, "DesignSurface.html", lastWriteTime.Ticks);
        }

        private string BuildStyleSheets(ClientPlatform platform)
        {
            var sb = new StringBuilder();
            if (platform.StyleSheets != null)
            {
                foreach (var styleSheet in platform.StyleSheets)
                {
                    sb.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"");
                    sb.Append(styleSheet);
                    // Keeps the URL valid when it already has a query, e.g. "a.css?x=1" becomes
                    // "a.css?x=1&v=…" while "a.css" becomes "a.css?v=…".
                    sb.Append(styleSheet.Contains("?") ? "&" : "?");
                    sb.Append("v=");
                    sb.Append(platform.Version.ToString());
                    sb.Append("\" />\r\n");
                }
            }

            // save the implicit "wisej" (not wx) stylesheet. 
            Wisej.Core.ResourceManager.SaveWisejStyleSheets(true, this.DebugMode);

            // Appended after the platform stylesheets so it comes last in the page.
            sb.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"");
            sb.Append("resource.wx/wisej.css");
            sb.Append("?v=");
            sb.Append(platform.Version.ToString());
            sb.Append("\" />\r\n");

            return sb.ToString();
        }

        private string BuildJavaScripts(ClientPlatform platform)
        {
            var sb = new StringBuilder();
            if (platform.JavaScripts != null)
            {
                foreach (var ss in platform.JavaScripts)
                {
                    sb.Append("<script src=\"");
                    sb.Append(ss);
                    sb.Append(ss.Contains("?") ? "&" : "?");
                    sb.Append("v=");
                    sb.Append(platform.Version.ToString());
                    sb.Append("\"></script>\r\n");
                }
            }

            // Writes wisej.js to the resource location before the tag that references it is added.
            Wisej.Core.ResourceManager.SaveWisejScripts(true, this.DebugMode);

            sb.Append("<script src=\"");
            sb.Append("resource.wx/wisej.js");
            sb.Append("?v=");
            sb.Append(platform.Version.ToString());
            sb.Append("\"></script>\r\n");

            return sb.ToString();
        }
    }
}

using System;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Text.Json;
using Wisej.Web;

namespace Wisej.Core
{
    internal static partial class ClientThemeReader
    {
        private static string DEFAULT_FONTFAMILY = "Arial";
        private static object fontFamilyLock = new object();

        // ThemeFontCollection contains the font files in the Fonts folder of the themes path.
        private class ThemeFontCollection
        {
            private FontFamily[] _privateFontFamilies;
            private PrivateFontCollection _privateFontCollection;

            public ThemeFontCollection(string filePath)
            {
                var pfc = new PrivateFontCollection();
                try
                {
                    // A null or empty themes path leaves both fields null, and FindFontFamily then
                    // always returns null.
                    if (string.IsNullOrEmpty(filePath))
                        return;

                    var fontsPath = Path.Combine(filePath, "Fonts");
                    if (Directory.Exists(fontsPath))
                    {
                        // add the custom fonts from the theme.
                        foreach (var file in Directory.GetFiles(fontsPath, "*.ttf"))
                        {
                            // A bad font file is logged and skipped so the remaining files still
                            // load.
                            try
                            {
                                pfc.AddFontFile(file);
                            }
                            catch (Exception ex)
                            {
                                LogManager.Log(ex);
                            }
                        }
                    }

                    // The collection is kept in a field because the families it returns refer to
                    // it and should not outlive it. A missing or empty Fonts folder still leaves
                    // an empty family array, which FindFontFamily treats as no match.
                    _privateFontCollection = pfc;
                    _privateFontFamilies = pfc.Families;
                }
                catch (Exception ex)
                {
                    LogManager.Log(ex);
                }
            }

            /// <summary>
            /// Returns the first FontFamily that matches the font name.
            /// </summary>
            /// <param name="familyName"></param>
            /// <returns></returns>
            public FontFamily FindFontFamily(string familyName)
            {
                if (_privateFontFamilies == null || _privateFontFamilies.Length == 0)
                    return null;

                // don't bother searching in the global installed font collection
                // because FontFamily class also checks it automatically.
                var family = _privateFontFamilies.FirstOrDefault(
                    f => string.Equals(f.Name, familyName, StringComparison.OrdinalIgnoreCase));

                return family;
            }
        }

        /// <summary>
        /// Reads a value from the theme's cache or if not there executes the callback to build
        /// the value and returns it.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="theme"></param>
        /// <param name="key"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        internal static T ReadFromMetricsCache<T>(this ClientTheme theme, string key, Func<T> callback)
        {
            // The first lookup is made outside the lock so a cached value costs no locking; it
            // relies on MetricsCache tolerating a read during a concurrent write.
            object value = null;

            // we can return a cached value as is.
            if (theme.MetricsCache.TryGetValue(key, out value))
                return (T)value;

            // The lock is taken on the cache object itself, so every metric build for one theme is
            // serialized; the callback runs while the lock is held and must not wait on another
            // thread that reads this same cache.
            lock (theme.MetricsCache)
            {
                // check again if the value has been created while we
                // were waiting for the lock.
                if (theme.MetricsCache.TryGetValue(key, out value))
                    return (T)value;

                // executes the callback to build the value.
                if (callback is not null)
                {
                    // When the callback is null nothing is stored, so value stays null and the
                    // cast returns default for reference types; for a value type T the unboxing
                    // cast of null throws.
                    value = callback();
                    theme.MetricsCache[key] = value;
                }
            }

            return (T)value;
        }

        /// <summary>
        /// Returns true when the font is a theme font.
        /// </summary>
        /// <param name="font"></param>
        /// <returns></returns>
        internal static bool IsThemeFont(Font font)
        {
            if (font == null)
                return false;

            // theme fonts are prefixed by '@'.

            if (font.OriginalFontName == null)
                return false;

            // The check is ordinal and case-sensitive on the name the font was created with, so
            // "@title" is a theme font while "Arial" is not.
            return font.OriginalFontName.StartsWith("@");
        }

        /// <summary>
        /// Returns true when the color is a theme variable.
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        internal static bool IsThemeColor(Color color)
        {
            // Colors built from a known or ARGB value have names that never begin with '@', so
            // only named theme colors match.
            return color.Name.StartsWith("@");
        }

        /// <summary>
        /// Delegate used to render SVG content to an image.
        /// </summary>
        public static Func<string, Size, string, Image> SvgRenderer { get; set; }

        /// <summary>
        /// Converst an SVG image stored in the stream to an image.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private static Image SvgToImage(Stream stream, string color = null)
        {
            if (SvgRenderer == null)
                return null;

            using var sr = new StreamReader(stream);
            // Every SVG is rendered at a fixed 256x256 size; the color is passed unchanged to the
            // renderer and may be null.
            return SvgRenderer(sr.ReadToEnd(), new Size(256, 256), color);
        }

        /// <summary>
        /// Converst an SVG image stored in byte array to an image.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private static Image SvgToImage(byte[] data, string color = null)
        {
            if (SvgRenderer == null)
                return null;

            // The stream is disposed when the StreamReader inside SvgToImage is disposed.
            var ms = new MemoryStream(data);
            return SvgToImage(ms, color);
        }

        /// <summary>
        /// Looks up the installed fonts and then the theme font files to find a font family
        /// that matches the specified familyName.
        /// </summary>
        /// <param name="theme"></param>
        /// <param name="familyName"></param>
        /// <returns></returns>
        internal static FontFamily FindFontFamily(this ClientTheme theme, string familyName)
        {
            // look for system fonts first.
            var family = SystemFontFamilies.FirstOrDefault(
                f => string.Equals(f.Name, familyName, StringComparison.OrdinalIgnoreCase));

            // look in the theme font files.
            if (family == null)
            {
                // The theme collection is built once per process from ClientTheme.ThemesPath, on
                // the first lookup that misses the system fonts; a later change of ThemesPath has
                // no effect on it.
                if (_themeFontCollection == null)
                {
                    // This shares the lock with SystemFontFamilies, so the two lazy loads never
                    // run at the same time.
                    lock (fontFamilyLock)
                    {
                        if (_themeFontCollection == null)
                        {
                            _themeFontCollection = new ThemeFontCollection(ClientTheme.ThemesPath);
                        }
                    }
                }

                // The system fonts are searched first, so a theme file whose family name matches
                // an installed font never replaces it.
                family = _themeFontCollection.FindFontFamily(familyName);
            }

            return family;
        }

        /// <summary>
        /// Returns the list of all the installed fonts.
        /// </summary>
        private static FontFamily[] SystemFontFamilies
        {
            get
            {
                // The installed fonts are read only once, so fonts installed while the process
                // runs are not seen.
                if (_systemFontFamilies == null)
                {
                    lock (fontFamilyLock)
                    {
                        if (_systemFontFamilies == null)
                        {
                            _systemFontFamilies = new InstalledFontCollection().Families;
                        }
                    }
                }

                return _systemFontFamilies;
            }
        }

    }
}

/*
 * Turns theme image names and style lookups into values that can be drawn, keying each result
 * under a dotted string and handing a factory to ReadFromMetricsCache. Image requests go from
 * GetThemeImage to TranslateImage, which routes the value by its form. A data URI is decoded by
 * ImageFromBase64. A local or resource.wx path is read from disk, and an absolute URI is
 * downloaded. SVG content in each of these routes goes to SvgToImage with an rgb() color string,
 * and any failure ends in null. The style and property lookups take their appearance key from the
 * control.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;

namespace Wisej.Core;

internal static partial class ClientThemeReader
{
    internal static Image GetThemeImage(this ClientTheme theme, string name, string color)
    {
        if (string.IsNullOrEmpty(name))
            return null;

        // The key is "image.<name>" with ".<color>" appended only when a color is given, so name
        // "close" with color "red" gives "image.close.red".
        var key = "image." + name;

        if (!string.IsNullOrEmpty(color))
            key = key + "." + color;

        return ReadFromMetricsCache(theme, key,
        () =>
        {
            var clr = theme.GetColor(color);
            string baseUrl = theme.Images["baseUrl"];
            // When the theme has no image entry under this name, the name itself is used as the
            // image URL.
            dynamic themeImage = theme.Images[name] ?? name;
            string imageUrl = themeImage;

            return TranslateImage(imageUrl, baseUrl, $"rgb({clr.R},{clr.G},{clr.B})");
        }
        );
    }

    #region image and image url management

    internal static Image TranslateImage(string value, string baseUrl, string color = null)
    {
        if (string.IsNullOrEmpty(value))
            return null;

        // translate base64 images since the uri decoder will mangle them.
        if (value.StartsWith("data:image"))
            return ImageFromBase64(value, color);

        // Resource paths skip the baseUrl merge below and resolve through ResourceManager instead.
        var isResourceWx = value.StartsWith("resource.wx");
        if (isResourceWx)
        {
            // remove the resource.wx prefix from the resource url.
            var index = value.IndexOf("resource.wx/");
            // "resource.wx/icons/a.png" has index 0, so Substring(0 + 11 + 1) leaves
            // "icons/a.png". A value with no "resource.wx/" keeps its prefix.
            if (index > -1)
                value = value.Substring(index + "resource.wx".Length + 1);
        }

        // try to get both absolute uri and uri relative to the
        // base url.
        if (Uri.TryCreate(value, UriKind.RelativeOrAbsolute, out var uri))
        {
            // get the absolute uri from the relative url using the base url.
            if (!isResourceWx && !uri.IsAbsoluteUri && !string.IsNullOrEmpty(baseUrl))
            {
                // The merge happens only when baseUrl parses as absolute. Otherwise the URI stays
                // relative and is joined to the project path below.
                if (Uri.TryCreate(baseUrl, UriKind.Absolute, out var uriBase))
                    Uri.TryCreate(uriBase, uri, out uri);
            }

            // relative path.
            if (!uri.IsAbsoluteUri)
            {
                try
                {
                    // A non-resource relative path is built as (ProjectPath, or RootPath when that
                    // is null) + baseUrl + the relative value.
                    var path = isResourceWx
                        ? ResourceManager.GetFileResourcePath(uri.OriginalString)
                        : Path.Combine(ClientTheme.ProjectPath ?? WisejContext.RootPath, baseUrl ?? string.Empty, uri.OriginalString);

                    if (!string.IsNullOrEmpty(path) && System.IO.File.Exists(path))
                    {
                        // FileShare.ReadWrite lets the file open even while another process has it
                        // open for writing.
                        using (var file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            if (Path.GetExtension(path).Equals(".svg", StringComparison.OrdinalIgnoreCase))
                                return SvgToImage(file, color);

                            return Bitmap.FromStream(file);
                        }
                    }
                }
                catch { }
            }
            else // uri.
            {
                try
                {
                    // remote uri.
                    using (var webClient = new WebClient())
                    {
                        var stringUri = uri.ToString();
                        // Besides a ".svg" extension, an ".svg," substring anywhere in the URI
                        // also routes the download to SvgToImage.
                        if (Path.GetExtension(stringUri).Equals(".svg", StringComparison.OrdinalIgnoreCase) ||
                            stringUri.IndexOf(".svg,", StringComparison.OrdinalIgnoreCase) > -1)
                        {
                            return SvgToImage(webClient.OpenRead(stringUri), color);
                        }

                        return Image.FromStream(webClient.OpenRead(stringUri));
                    }
                }
                catch { }
            }
        }

        return null;
    }

    /// <summary>
    /// Converts a standard dataUri base64 string to an Image object.
    /// </summary>
    internal static Image ImageFromBase64(string base64, string color = null)
    {
        // Any exception, such as invalid base64 or undecodable image bytes, is swallowed and
        // yields null.
        try
        {
            if (string.IsNullOrEmpty(base64))
                return null;

            int index = base64.IndexOf("base64,", StringComparison.OrdinalIgnoreCase);

            if (index < 0)
                return null;

            var isSvg = base64.IndexOf("image/svg+xml", StringComparison.OrdinalIgnoreCase) > -1;
            // 7 is the length of "base64,", so "data:image/png;base64,iVBOR" keeps only "iVBOR".
            base64 = base64.Substring(index + 7);

            var buffer = Convert.FromBase64String(base64);

            if (isSvg)
                return SvgToImage(buffer, color);

            return new Bitmap(new MemoryStream(buffer));
        }
        catch { }

        return null;
    }

    #endregion

    #region styles

    internal static object GetStyle(this ClientTheme theme, IWisejControl control, string styleName, string stateName = "default")
    {
        return GetStyle(theme, control.AppearanceKey, styleName, stateName);
    }

    internal static object GetStyle(this ClientTheme theme, string appearanceKey, string styleName, string stateName = "default")
    {
        // A key such as "button.hovered.styles.border" keeps each appearance, state and style
        // combination separate.
        string key = appearanceKey + "." + stateName + ".styles." + styleName;

        return ReadFromMetricsCache<object>(theme, key,
        () =>
        {
            dynamic state = GetState(theme, appearanceKey, stateName);

            if (state != null && state.styles != null)
            {
                // The raw style entry goes through ReplaceSettingsValue with the theme settings
                // before it is returned.
                return ReplaceSettingsValue(state.styles[styleName], theme.Settings);
            }
            return null;
        }
        );
    }

    #endregion

    #region properties

    internal static object GetProperty(this ClientTheme theme, IWisejControl control, string propertyName, string stateName = "default")
    {
        // This delegates to the overload keyed by the control's AppearanceKey, so all controls
        // sharing an appearance read the same property.
        return GetProperty(theme, control.AppearanceKey, propertyName, stateName);
    }
    #endregion
}

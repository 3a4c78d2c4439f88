/*
 * Looks up embedded manifest resources by name and turns System.Drawing images into base64 data
 * URLs. GetResourceStream uses the executing assembly when none is given, lets
 * LoadResourceInternal do the lookup, and throws when nothing matches. GetImageBase64 relies on
 * GetImageFormat and GetImageMediaType. Both read the same RawFormat and both fall back to PNG, so
 * the encoded bytes match the declared MIME type.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using Debugger = System.Diagnostics.Debugger;
using System.Linq;
using System.Collections.Generic;

namespace Wisej.Core {
    /// <summary>
    /// Provides static methods to access resources embedded in the Wisej assembly.
    /// </summary>
    internal class ResourceManager {

        #region Methods

        /// <summary>
        /// Returns an open stream that the caller must dispose. A null assembly means the executing
        /// assembly, and a name with no match throws ApplicationException instead of returning
        /// null.
        /// </summary>
        public static Stream GetResourceStream(string name, string folder, Assembly assembly) {
            if (assembly == null)
                assembly = Assembly.GetExecutingAssembly();

            var stream =
                LoadResourceInternal(assembly, name);

            if (stream == null) {
                throw new ApplicationException("Couldn't find file or resource: " + name);
            }

            return stream;
        }

        private static Stream LoadResourceInternal(Assembly assembly, string name) {

            if (assembly == null)
                return null;

            // The leading dot makes the suffix match whole name segments, so "icon.png" matches
            // "Root.Images.icon.png" but not "Root.Images.myicon.png". The first manifest name
            // that equals the name or ends with the suffix wins, in the order the assembly reports
            // them.
            var resourceName = "." + name;
            var manifests = assembly.GetManifestResourceNames();
            name = manifests.FirstOrDefault(o => o == name || o.EndsWith(resourceName));
            if (name != null) {
                var stream = assembly.GetManifestResourceStream(name);
                return stream;
            }
            return null;
        }


        #endregion

        #region Properties

        /// <summary>
        /// Returns a list of all the assemblies containing Wisej resources except the main wisej.framework dll.
        /// </summary>
        /// <returns></returns>
        internal static Assembly[] GetNonCoreResourceAssemblies() {
            // Returns an empty array, so callers that loop over it do nothing.
            return Array.Empty<Assembly>();
        }


        #endregion

        /// <summary>
        /// Returns null for a null image, and also when saving fails, after logging the exception.
        /// </summary>
        public static string GetImageBase64(Image image) {
            if (image == null)
                return null;

            try {
                using (MemoryStream stream = new MemoryStream()) {
                    var imageFormat = GetImageFormat(image);
                    var mimeType = GetImageMediaType(image);

                    image.Save(stream, imageFormat);

                    // GetBuffer exposes the whole internal buffer, which can be longer than the
                    // data written. Only the first stream.Length bytes are therefore encoded.
                    string base64String = Convert.ToBase64String(stream.GetBuffer(), 0, (int)stream.Length);

                    return "data:" + mimeType + ";base64," + base64String;
                }
            }
            catch (Exception ex) {
                LogManager.Log(ex);
            }
            return null;
        }

        internal static string GetImageMediaType(Image image) {            
            var format = image.RawFormat;

            if (format.Equals(System.Drawing.Imaging.ImageFormat.Png))
                return "image/png";
            if (format.Equals(System.Drawing.Imaging.ImageFormat.Gif))
                return "image/gif";
            if (format.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
                return "image/jpeg";
            if (format.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
                return "image/bmp";

            // Any other raw format, such as an in-memory bitmap, is reported as PNG. This matches
            // the PNG encoding that GetImageFormat picks for the same image.
            return "image/png";
        }

        internal static ImageFormat GetImageFormat(Image image) {            
            var format = image.RawFormat;
            if (format.Equals(ImageFormat.Png))
                return ImageFormat.Png;
            if (format.Equals(ImageFormat.Gif))
                return ImageFormat.Gif;
            if (format.Equals(ImageFormat.Jpeg))
                return ImageFormat.Jpeg;
            if (format.Equals(ImageFormat.Bmp))
                return ImageFormat.Bmp;

            return ImageFormat.Png;
        }

        internal static string GetRootPath() {
            return Application.StartupPath;
        }
    }
}

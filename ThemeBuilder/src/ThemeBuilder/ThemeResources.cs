using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Wisej.Core;

namespace Wisej.ThemeBuilder {
    /// <summary>
    /// The theme builder's own embedded resources (Properties.json, LoadTheme.js, the built-in themes)
    /// and the temp folder the preview files are extracted to. The framework's
    /// Wisej.Core.ResourceManager serves the web applications.
    /// </summary>
    internal static class ThemeResources {

        #region Methods

        /// <summary>
        /// Returns the contents of an embedded resource.
        /// </summary>
        /// <param name="name">The name of the embedded resource without the namespace, ex: wisej.js, wisej.css, not Wisej.ThemeBuilder.Resources.Platform.wisej.js .</param>
        /// <returns></returns>
        public static string GetResource(string name) {
            var assembly = Assembly.GetExecutingAssembly();
            // This throws when no resource has this name, because the stream is null.
            var fullName = "Wisej.ThemeBuilder.Resources.Platform." + name;
            using (var stream = assembly.GetManifestResourceStream(fullName)) {
                // check for gzip header
                if (stream.ReadByte() == 0x1F && stream.ReadByte() == 0x8B) {
                    stream.Position = 0;
                    using (var gzip = new System.IO.Compression.GZipStream(stream, System.IO.Compression.CompressionMode.Decompress)) {
                        using (var reader = new StreamReader(gzip, Encoding.UTF8)) {
                            return reader.ReadToEnd();
                        }
                    }
                }

                stream.Position = 0;
                using (var reader = new StreamReader(stream)) {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Builds a single resource that combines differnet resources and orders them based on their individual requirements.
        /// </summary>
        /// <param name="root">Root name of the resources to add to the collection: elements, themes, wisej.</param>
        /// <returns></returns>
        public static string GetResources(string root) {
            var entries = new List<ScriptEntry>();

            root = "Wisej.ThemeBuilder.Resources.Platform." + root;
            var assembly = Assembly.GetExecutingAssembly();
            var manifests = assembly.GetManifestResourceNames();
            var first = true;
            // Entries are sorted by name, and only the first one keeps its header comment.
            foreach (var resource in manifests.Where(o => o.StartsWith(root)).OrderBy(o => o)) {
                using (var reader = new StreamReader(assembly.GetManifestResourceStream(resource))) {
                    var code = reader.ReadToEnd();
                    entries.Add(
                        new ScriptEntry() {
                            FileName = resource,
                            Requires = ReadRequires(code),
                            Source = ReadSource(code, first)
                        });
                }
                first = false;
            }

            var builder = new StringBuilder();

            // reorder the files based on their requirements, if needed.
            using (var stream = new MemoryStream()) {
                var entry = default(ScriptEntry);
                var i = 0;
                // Each pass emits the first entry whose requirement is no longer waiting in the
                // list, then restarts from index 0 so that deferred entries are checked again. The
                // loop ends when a full pass emits nothing.
                while (entries.Count > 0 && i < entries.Count) {
                    entry = entries[i];
                    // if it has requirement and it's not satisfied by the previoiusly loaded entries,
                    // move on to the next entry and return to this one later.
                    if (!string.IsNullOrEmpty(entry.Requires) &&
                        entries.FindIndex(o => o.FileName.EndsWith(entry.Requires)) > -1) {
                        i++;
                        continue;
                    }
                    entries.Remove(entry);
                    builder.Append(entry.Source);
                    // ReadSource already appends CRLF, so each entry is followed by a blank line.
                    builder.Append("\r\n");
                    i = 0;
                }
            }

            return builder.ToString();
        }

        private struct ScriptEntry {
            public string FileName;
            public string Requires;
            public string Source;
        }

        private static string ReadSource(string script, bool keepHeader) {
            if (string.IsNullOrEmpty(script))
                return string.Empty;


            script = script.Trim();
            if (!keepHeader) {
                if (script.StartsWith("//")) {
                    // skip leading comments
                    for (var i = script.IndexOf('\n'); i > -1; i = script.IndexOf('\n', i + 1)) {
                        if (script.Length < i + 3)
                            break;

                        if (script[i + 1] == '\r' || script[i + 1] == '\n')
                            continue;

                        if (script[i + 1] == '/' && script[i + 2] == '/')
                            continue;

                        script = script.Substring(i + 1);
                        break;
                    }
                }
                else if (script.StartsWith("/*", StringComparison.OrdinalIgnoreCase)) {
                    var index = script.IndexOf("*/", StringComparison.Ordinal);
                    if (index > -1) {
                        script = script.Substring(index + 2);
                    }
                }
            }
            script += "\r\n";
            return script;
        }

        private static string ReadRequires(string script) {
            // The tag is recognised only at the very start of the untrimmed file. Trim removes a
            // trailing '\r'. A file without any newline yields null.
            if (script.StartsWith("//#Requires=")) {
                var index = script.IndexOf('\n');
                if (index > -1) {
                    // "//#Requires=wisej.core.js\r\n" yields "wisej.core.js".
                    return (script.Substring("//#Requires=".Length, index - "//#Requires=".Length)).Trim();
                }
            }
            return null;
        }

        /// <summary>
        /// Extracts an embedded resource, like wisej.js and themes.js, to the temporary path, 
        /// optionally combining the resources and respecting their order based on the '//#Requires' tag.
        /// <param name="name">The name of the embedded resource without the namespace, ex: wisej.js, wisej.css, not Wisej.ThemeBuilder.Resources.Platform.wisej.js .</param>
        /// </summary>
        /// <returns>The path to the file written in the temp path.</returns>
        internal static string Extract(string name) {
            try {
                // The subdir only matters if this is the first GetTempPath call in the process.
                var fileName = Path.Combine(GetTempPath("ThemeBuilder"), name);

                // wisej.js is built by combining every resource whose name starts with "wisej.",
                // ordered by their Requires tags. Other names are written as a single resource.
                if (name == "wisej.js") {
                    var script = GetResources("wisej.");
                    File.WriteAllText(fileName, script);
                    return fileName;
                }

                var resource = GetResource(name);
                File.WriteAllText(fileName, resource);
                return fileName;
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return "";
        }
        private static object _locker = new object();
        private static string _tempPath = null;

        /// <summary>
        /// Extracts the themes to the <paramref name="path"></paramref>
        /// </summary>
        /// <param name="path"></param>
        public static void ExportThemes(string path) {
            var assembly = Assembly.GetExecutingAssembly();
            var names = assembly.GetManifestResourceNames();
            var baseLength = "Wisej.ThemeBuilder.Resources.Themes.".Length;

            foreach (var resourceName in names) {
                if (resourceName.EndsWith(".theme")) {
                    // Each file is named after the resource with the Themes namespace prefix cut
                    // off, and FileMode.Create overwrites existing files.
                    using (var fileStream = new FileStream(Path.Combine(path, resourceName.Substring(baseLength)), FileMode.Create))
                    using (var stream = assembly.GetManifestResourceStream(resourceName))
                        stream.CopyTo(fileStream);
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns the folder where all the temp files are created.
        /// </summary>
        /// <param name="subdir"></param>
        /// <returns></returns>
        internal static string GetTempPath(string subdir = null) {
            // The path is computed once and cached. The first caller's subdir fixes the folder for
            // the whole process, and later arguments are ignored.
            if (_tempPath != null)
                return _tempPath;

            lock (_locker) {
                if (_tempPath != null)
                    return _tempPath;

                try {
                    // use the running app name for the dir if not specified.
                    if (string.IsNullOrEmpty(subdir)) {
                        // "C:\Apps\Tool\" splits into "C:", "Apps", "Tool", so subdir becomes
                        // "Tool".
                        var fparts = AppDomain.CurrentDomain.BaseDirectory.Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
                        subdir = fparts[fparts.Length - 1];
                    }

                    // create the "Wisej 4" folder in the system temp folder.
                    var dir = Path.Combine("Wisej 4", subdir);
                    var path = Path.Combine(Path.GetTempPath(), dir);
                    if (!Directory.Exists(path)) {
                        Directory.CreateDirectory(path);
                    }
                    return _tempPath = path;
                }
                catch (Exception ex) {
                    LogManager.Log(ex);
                    // The system temp folder is cached as the fallback, so a failure is not
                    // retried.
                    return _tempPath = Path.GetTempPath();
                }
            }
        }
    }
}

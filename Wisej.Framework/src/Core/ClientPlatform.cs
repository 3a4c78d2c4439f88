using System;
using System.Collections.Generic;
using System.Reflection;

namespace Wisej.Core
{
    /// <summary>
    /// Represents a client platform.
    /// </summary>
    /// <NoSubclasses/>
    [ApiCategory("General/Application")]
    public class ClientPlatform
    {
        private string[] _styleSheets = null;
        private string[] _javaScripts = null;

        /// <summary>
        /// Creates a new instance of the ClientPlatform class from the type that defines it.
        /// </summary>
        internal ClientPlatform(Type type)
        {

            if (type == null)
                throw new ArgumentNullException("type");

            // The provider is read now, but Name and the file lists load lazily on first access to
            // StyleSheets or JavaScripts.
            this.Provider = PlatformAttribute.GetPlatformProvider(type);

            try
            {
                var fileVersion = type.Assembly.GetCustomAttribute<AssemblyFileVersionAttribute>();
                this.Version = fileVersion == null ? type.Assembly.GetName().Version : Version.Parse(fileVersion.Version);
            }
            catch (Exception ex)
            {
                // A file version that Version.Parse rejects is logged, and the assembly version is
                // used instead.
                LogManager.Log(ex);

                this.Version = type.Assembly.GetName().Version;
            }
        }

        /// <summary>
        /// Gets the platform's display name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets or sets the PlatformProvider enum associated to the client platform.
        /// </summary>
        public PlatformProvider Provider { get; private set; }

        /// <summary>
        /// Gets the platform style sheets.
        /// </summary>
        public string[] StyleSheets
        {
            get
            {
                // Either lazy getter loads both lists. Name stays null until one of them has been
                // read.
                if (this._styleSheets == null)
                {
                    var provider = this.Provider;
                    this.LoadPlatform(provider);
                }

                return this._styleSheets;
            }
        }

        /// <summary>
        /// Gets the platform java scripts.
        /// </summary>
        public string[] JavaScripts
        {
            get
            {
                // Concurrent first reads may each run LoadPlatform. Every run assigns fresh
                // arrays.
                if (this._javaScripts == null)
                {
                    var provider = this.Provider;
                    this.LoadPlatform(provider);
                }

                return this._javaScripts;
            }
        }

        /// <summary>
        /// Gets the client platform version number.
        /// </summary>
        public Version Version { get; private set; }

        /// <summary>
        /// Loads the platform bootstrap file and initializes the Name property and the script and style sheet lists.
        /// </summary>
        /// <param name="provider">The platform provider.</param>
        private void LoadPlatform(PlatformProvider provider)
        {
            var javascripts = new List<string>();
            var stylesheets = new List<string>();

            try
            {
                // The resource name comes from the enum value's name, so renaming an enum member
                // changes which file is looked up.
                using (var resource = ResourceManager.GetResourceStream(provider.ToString() + ".json", "bin", null))
                {
                    // retrieve the root object.
                    dynamic jsonRootObject = WisejSerializer.Parse(resource);

                    // by default show the "platform" friendly name.
                    this.Name = jsonRootObject.name ?? provider.ToString();
                    // Design and debug modes pick the debug section of the file, and otherwise the
                    // release section. A section that is missing fails here and is reported below
                    // as an invalid platform.
                    var platformObject = ((WisejConfiguration.DesignMode || WisejConfiguration.DebugMode) ? jsonRootObject.debug : jsonRootObject.release);
                    if (platformObject.javascripts != null)
                        foreach (var item in platformObject.javascripts)
                            javascripts.Add((string)item);

                    if (platformObject.stylesheets != null)
                        foreach (var item in platformObject.stylesheets)
                            stylesheets.Add((string)item);
                }
            }
            catch (System.UnauthorizedAccessException)
            {
                // Access errors are rethrown unchanged, rather than being wrapped as an invalid
                // platform.
                throw;
            }
            catch (Exception ex)
            {
                // The wrapping keeps only the original message and drops the inner exception and
                // its stack.
                throw new ApplicationException("Invalid platform:" + provider.ToString() + ". Error: " + ex.Message);
            }

            // The arrays are assigned only after a successful parse, so after a failure the next
            // read tries to load again.
            this._javaScripts = javascripts.ToArray();
            this._styleSheets = stylesheets.ToArray();
        }
    }
}

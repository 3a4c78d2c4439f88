using System;

namespace Wisej.Core
{
    /// <summary>
    /// Provides data for the LoadConfiguration event.
    /// </summary>
    [ApiCategory("General/Application")]
    public class LoadConfigurationEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the LoadConfigurationEventArgs class with the specified file path.
        /// </summary>
        internal LoadConfigurationEventArgs(string filePath, Uri uri)
        {
            // Uri has a private setter, so the requesting address is fixed at construction and
            // handlers can only read it.
            this.Uri = uri;
            // FilePath starts as the given path; handlers may replace it, and SuppressCache starts
            // false until a handler sets it.
            this.FilePath = filePath;
        }

        /// <summary>
        /// Gets the uri that requested the configuration.
        /// </summary>
        public Uri Uri { get; private set; }

        /// <summary>
        /// Gets or sets the path of the configuration file to load.
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// True to load the configuration file and skip the client caching system.
        /// </summary>
        public bool SuppressCache { get; set; }
    }
}

namespace Wisej.Core {
    using System;
    using System.Reflection;

    /// <summary>
    /// Defines the resources to share with a ClickOnce application or plugin.
    /// </summary>
    [ApiCategory("General")]
    [AttributeUsage(AttributeTargets.Assembly)]
    public class WisejResourcesAttribute : Attribute {
        private string _excludeList = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="WisejResourcesAttribute"/> class.
        /// </summary>
        public WisejResourcesAttribute() : base() {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WisejResourcesAttribute"/> class.
        /// </summary>
        public WisejResourcesAttribute(string ExcludeList = null) {
            // With this overload RootName stays null.
            this.ExcludeList = ExcludeList;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WisejResourcesAttribute"/> class.
        /// </summary>
        public WisejResourcesAttribute(string ExcludeList = null, string RootName = null) {
            this.RootName = RootName;
            this.ExcludeList = ExcludeList;
        }

        /// <summary>
        /// Gets or sets a comma separated list of resources to exclude from sharing.
        /// </summary>
        public string ExcludeList {
            get => _excludeList;
            private set {
                value = value ?? string.Empty;
                // Only spaces are removed; tabs and other whitespace stay part of the names.
                value = value.Replace(" ", "");
                // Wrapping the list in commas lets an entry be matched by searching for ",name,"
                // without partial hits; "a, b" becomes ",a,b," and null or empty becomes ",".
                if (!value.StartsWith(","))
                    value = "," + value;
                if (!value.EndsWith(","))
                    value += ",";
                _excludeList = value;
            }
        }

        /// <summary>
        /// Gets or sets the relative path to the resource root folder.
        /// </summary>
        public string RootName { get; private set; }

        /// <summary>
        /// Returns the <see cref="WisejResourcesAttribute"/> assigned to the assembly.
        /// </summary>
        public static WisejResourcesAttribute GetAttribute(Assembly assembly) {
            try {
                // Throws AmbiguousMatchException if more than one instance is found; any failure
                // here, including that one, is reported as no attribute.
                return assembly.GetCustomAttribute<WisejResourcesAttribute>();
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// Determines if the assembly supports exportable resources.
        /// </summary>
        /// <param name="assembly">The assembly to inspect.</param>
        /// <returns><b>true</b> if the assembly has the attribute.</returns>
        internal static bool HasResources(Assembly assembly) {
            // Only the presence of the attribute counts; an empty exclusion list or a null
            // RootName still returns true.
            return GetAttribute(assembly) != null;
        }
    }
}

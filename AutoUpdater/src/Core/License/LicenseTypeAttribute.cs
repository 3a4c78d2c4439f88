namespace Wisej.Core.License {
    using System;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Embeds a license type in an assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    class LicenseTypeAttribute : Attribute {

        /// <summary>
        /// Initializes a new instance of the LicenseTypeAttribute class with the specified license type.
        /// </summary>
        public LicenseTypeAttribute(LicenseType licenseType) {
            // The value is fixed when the attribute is built from assembly metadata; the private
            // setter keeps it read-only outside this class.
            this.Value = licenseType;
        }

        /// <summary>
        /// Gets the license type stored in this attribute.
        /// </summary>
        public LicenseType Value { get; private set; }

        /// <summary>
        /// Retrieves an attribute from an assembly.
        /// </summary>
        internal static LicenseType Get(Assembly assembly) {
            if (assembly == null)
                throw new ArgumentNullException("assembly");
            // AllowMultiple is false, so at most one attribute is expected and the first is taken.
            var attribute = assembly.GetCustomAttributes<LicenseTypeAttribute>().FirstOrDefault();
            if (attribute != null)
                return attribute.Value;
            // A missing attribute yields Invalid rather than an exception, so callers must treat
            // Invalid as "no license type embedded".
            return LicenseType.Invalid;
        }

    } // End of class LicenseTypeAttribute

}

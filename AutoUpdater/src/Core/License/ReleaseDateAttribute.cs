namespace Wisej.Core.License {
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Embeds the release date in an assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    class ReleaseDateAttribute : Attribute {

        /// <summary>
        /// Initializes a new instance of the ReleaseDateAttribute class with the specified date.
        /// </summary>
        public ReleaseDateAttribute(string date) {
            // A string is used to avoid problems with time zones and culture.
            this.Value = date == null ? DateTime.MinValue : DateTime.Parse(date, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets the date stored in this attribute.
        /// </summary>
        public DateTime Value { get; private set; }

        /// <summary>
        /// Retrieves an attribute from an assembly.
        /// </summary>
        internal static DateTime Get(Assembly assembly) {
            if (assembly == null)
                throw new ArgumentNullException("assembly");
            // Only the first ReleaseDateAttribute is read; AllowMultiple is false, so no more than
            // one is expected.
            var attribute = assembly.GetCustomAttributes<ReleaseDateAttribute>().FirstOrDefault();
            if (attribute != null)
                return attribute.Value;
            // A missing attribute yields MaxValue, not MinValue, so the assembly compares as newer
            // than any real date; a null constructor argument gives MinValue instead.
            return DateTime.MaxValue;
        }

    } // End of class ReleaseDateAttribute

}

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Web;

namespace Wisej.Core
{
    /// <summary>
    /// Specifies the serialization options for a class, enum, property or field.
    /// </summary>
    [ApiCategory("General")]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Property | AttributeTargets.Field)]
    public class WisejSerializerOptionsAttribute : Attribute
    {
        /// <summary>
        /// Creates a new instance of the WisejSerializerOptionsAttribute class.
        /// </summary>
        public WisejSerializerOptionsAttribute(WisejSerializerOptions options)
        {
            this.Options = options;
        }

        /// <summary>
        /// Gets the options specified for the target class, enum, property or field.
        /// </summary>
        public WisejSerializerOptions Options { get; private set; }

        /// <summary>
        /// TypeDescriptor.GetAttributes reads the attributes of the instance's type and of any
        /// descriptor registered for it. Indexing by type gives null when the attribute is absent,
        /// so callers must handle a null result.
        /// </summary>
        internal static WisejSerializerOptionsAttribute GetOptions(object value)
        {
            return (WisejSerializerOptionsAttribute)TypeDescriptor.GetAttributes(value)[typeof(WisejSerializerOptionsAttribute)];
        }
    }
}

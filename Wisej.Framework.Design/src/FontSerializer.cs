using System;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.ComponentModel;

namespace Wisej.Design
{
    /// <summary>
    /// FontSerializer adds a TypeDescriptionProvider that replaces the standard .net 
    /// FontConverter with a convertor that can serialize fonts when they are used in
    /// object properties.
    /// </summary>
    internal class FontSerializer : CodeDomSerializer
    {
        #region CodeDomSerializer Implementation

        /// <summary>
        /// Serializes a font object.
        /// </summary>
        /// <param name="manager">Serialization manabager.</param>
        /// <param name="value">Value to serialize.</param>
        /// <returns>CodeDom expression representing the font.</returns>
        ///
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            // Swaps in the standard FontConverter for this instance only when another converter is
            // active, so fonts held in object properties serialize into designer code.
            if (!(TypeDescriptor.GetConverter(value) is FontConverter))
                TypeDescriptor.AddProvider(new FontTypeDescriptorProvider(), value);

            return base.Serialize(manager, value);
        }
        #endregion
    }

    /// <summary>
    /// Wraps the default font descriptor and changes only the converter.
    /// </summary>
    internal class FontTypeDescriptor : CustomTypeDescriptor
    {
        public FontTypeDescriptor(ICustomTypeDescriptor parent, object instance) : base(parent)
        {
        }

        public override TypeConverter GetConverter()
        {
            return new FontConverter();
        }
    }

    internal class FontTypeDescriptorProvider : TypeDescriptionProvider
    {
        /// <summary>
        /// Captured once, before any provider from this file is added, so wrapped descriptors come
        /// from the default chain.
        /// </summary>
        private static TypeDescriptionProvider defaultTypeProvider =
            TypeDescriptor.GetProvider(typeof(System.Drawing.Font));

        public FontTypeDescriptorProvider()
            : base(defaultTypeProvider)
        {
        }

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            return new FontTypeDescriptor(base.GetTypeDescriptor(objectType, instance), instance);
        }
    }
}

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Linq;
using Wisej.Base;
using Wisej.Web;

namespace Wisej.Design
{
    /// <summary>
    /// Type converter for a DataGrid column type.
    /// </summary>
    public class DataGridViewColumnTypeConverter : TypeConverter
    {
        /// <summary>
        /// Filled by GetStandardValues and used by ConvertFrom to map a full type name back to its
        /// Type.
        /// </summary>
        Type[] cachedTypes;

        /// <summary>
        /// Determines if the converter can convert from the specified type.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Determines if the converter can convert to the specified type.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(Type) || base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts a string to a type.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Looks up the string by FullName among the last listed types. Unmatched strings, and
            // any string before the first listing, go to the base converter.
            if (value is string && this.cachedTypes != null)
            {
                var typeName = (string)value;

                // find the type in the where it is a name of a types in the standardvalues
                foreach (var t in this.cachedTypes)
                {
                    if (t.FullName == typeName)
                        return t;
                }
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Gets a value indicating whether the list of standard values returned from System.ComponentModel.TypeConverter.GetStandardValues(System.ComponentModel.ITypeDescriptorContext) is an exclusive list.
        /// </summary>
        /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a format context.</param>
        /// <returns>true if the collection returned from System.ComponentModel.TypeConverter.GetStandardValues(System.ComponentModel.ITypeDescriptorContext) is an exhaustive list of possible values; otherwise, false if other values are possible. The default implementation returns false.</returns>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Column types can only be picked from the list, not typed freely.
            return true;
        }

        /// <summary>
        /// Gets a value indicating whether this converter can provide a list of standard values from a specified context.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Returns a collection of standard values that the data type can take.
        /// </summary>
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var types = DesignerUtils.GetTypes((IDesignerHost)context.Container, typeof(Wisej.Web.DataGridViewColumn));
            if (types != null && types.Count > 0)
            {
                var ctorEmptyArgs = Type.EmptyTypes;

                var values = types.OfType<Type>().ToList();
                // A type is kept only if it is public, not nested, and has a public parameterless
                // constructor. A type whose ToolboxItem attribute has a null item type, as
                // ToolboxItem(false) gives, is removed. A type without the attribute stays.
                values.RemoveAll(t => {
                    // If the type is not public, it's nested, 
                    // or doesn't have a public default constructor,
                    // do not use it.
                    if (!t.IsPublic || t.IsNested || t.GetConstructor(ctorEmptyArgs) == null)
                        return true;

                    // If it has a null ToolboxItemTypeAttribute
                    // do not use it.
                    var attr = (ToolboxItemAttribute)TypeDescriptor.GetAttributes(t)[typeof(ToolboxItemAttribute)];
                    return attr != null && attr.ToolboxItemType == null;

                });

                cachedTypes = values.ToArray();
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(cachedTypes);
            }

            // When no types are found, the list is empty and the cache keeps its previous
            // contents.
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(null);

        }
    }
}

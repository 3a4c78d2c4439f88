using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Wisej.Base;
using Wisej.Web;

namespace Wisej.Design
{
    /// <summary>
    /// Type converter for a common dialog type.
    /// </summary>
    public class CommonDialogTemplateTypeConverter : TypeConverter
    {
        /// <summary>
        /// Filled by GetStandardValues and used by ConvertFrom to map a full type name back to its
        /// Type. Before the first listing, every string goes to the base converter. A later empty
        /// listing keeps the previous array.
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
            // Matches on FullName only. A string that matches no cached type goes to the base
            // converter.
            if (value is string && this.cachedTypes != null)
            {
                var typeName = (string)value;

                // find the type in the where it is a name of a types in the standardvalues
                foreach (var t in this.cachedTypes)
                {
                    if (t == null)
                        return t;
                    else if (t.FullName == typeName)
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
            // The value can only be picked from the list, not typed freely.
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
            // Candidates are Form types found through the designer host. Only those with a public
            // constructor taking a FileDialog are kept. When none are found, the list is empty.
            var types = DesignerUtils.GetTypes((IDesignerHost)context.Container, typeof(Wisej.Web.Form));
            if (types != null && types.Count > 0)
            {
                var values = types.OfType<Type>().ToList();

                // Remove classes that don't have a constructor
                // that takes the dialog as argument.
                var ctorArgs = new Type[] { typeof(Wisej.Web.FileDialog) };
                values.RemoveAll(t => t.GetConstructor(ctorArgs) == null);

                this.cachedTypes = values.ToArray();
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(this.cachedTypes);
            }

            return new System.ComponentModel.TypeConverter.StandardValuesCollection(null);

        }
    }
}

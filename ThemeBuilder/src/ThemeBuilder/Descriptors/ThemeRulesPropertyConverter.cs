/*
 * Shows a stylesheet-rules array in one grid cell as its first rule followed by " ...". For
 * example, ["a {}", "b {}"] shows as "a {} ...". An empty or non-string-array value shows "(...)",
 * and conversions to any type other than string go to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Wisej.Core;

namespace Wisej.ThemeBuilder.Descriptors
{
    internal class ThemeRulesPropertyConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                var rules = value as string[];
                if (rules != null && rules.Length > 0)
                    return rules[0] + " ...";

                return "(...)";
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

/*
 * Type converter that maps CheckState values to and from strings and booleans. Null and DBNull
 * both read as Indeterminate, and Indeterminate converts back to DBNull, so a tri-state value can
 * round-trip through a nullable data field.
 */
namespace Wisej.Web
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    /// <summary>
    /// Converts the <see cref="CheckState"/> only from and to strings and booleans.
    /// </summary>
    internal class CheckStateConverter : EnumConverter
    {
        public CheckStateConverter(System.Type type) : base(type)
        {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(System.String) ||
                sourceType == typeof(System.Boolean) ||
                base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Null and DBNull become Indeterminate, the one state a plain boolean cannot carry.
            if (value == null || value == DBNull.Value)
                return CheckState.Indeterminate;

            // Enum.Parse matches names case-sensitively and throws on an unknown name.
            if (value is string)
                return (CheckState)Enum.Parse(typeof(CheckState), (string)value);

            // true casts to the enum value 1 and false to 0.
            if (value is bool)
                return (CheckState)((bool)value ? 1 : 0);

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is CheckState)
            {
                var state = (CheckState)value;

                if (destinationType == typeof(System.String))
                    return Convert.ToString(value, culture);

                if (destinationType == typeof(System.Boolean))
                {
                    return state == CheckState.Checked;
                }

                // For any other destination except Enum[], Indeterminate yields DBNull, mirroring
                // ConvertFrom; Checked and Unchecked fall through to the base converter.
                if (destinationType != typeof(Enum[]) && state == CheckState.Indeterminate)
                    return DBNull.Value;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

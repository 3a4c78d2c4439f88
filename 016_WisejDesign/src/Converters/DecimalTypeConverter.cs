using System;
using System.ComponentModel;

namespace Wisej.Design.Converters
{
    /// <summary>
    /// Converts <see cref="decimal"/> values to an <see cref="InstanceDescriptor"/> that can be serialized to constructor values instead of properties.
    /// </summary>
    internal class DecimalTypeConverter : DecimalConverter
    {
        /// <summary>
        /// Converts <see cref="decimal"/> values to an <see cref="InstanceDescriptor"/> that can be serialized to constructor values instead of properties.
        /// </summary>
        /// <param name="context">The <see cref="ITypeDescriptorContext" /> that provides a format context.</param>
        /// <param name="culture">An optional <see cref="CultureInfo" />. If not supplied, the current culture is assumed.</param>
        /// <param name="value">The <see cref="object" /> to convert.</param>
        /// <param name="destinationType">The <see cref="Type" /> to convert the
        /// <paramref name="value" /> parameter to.</param>
        /// <returns>
        /// An <see cref="object" /> that represents the converted value.
        /// </returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Picks the narrowest decimal constructor that rebuilds the value exactly. bits[0..2]
            // hold the 96-bit magnitude and bits[3] the sign bit and scale. Requiring bits[3] to
            // be 0 or only the sign bit means scale zero, so 1.0m, with scale 1, falls through
            // even though its value is whole.
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)
                && value is decimal)
            {
                decimal dec = (decimal)value;
                int[] bits = Decimal.GetBits(dec);
                // A magnitude below 2^31 in either sign fits int: -5 gives bits {5, 0, 0,
                // 0x80000000}.
                if ((bits[0] >= 0) && (bits[1] == 0) && (bits[2] == 0) && ((bits[3] == 0) || (bits[3] == unchecked((int)0x80000000))))
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(typeof(decimal).GetConstructor(new Type[] { typeof(int) }), new object[] { Decimal.ToInt32(dec) });
                if ((bits[0] >= 0) && (bits[1] >= 0) && (bits[2] == 0) && ((bits[3] == 0) || (bits[3] == unchecked((int)0x80000000))))
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(typeof(decimal).GetConstructor(new Type[] { typeof(long) }), new object[] { Decimal.ToInt64(dec) });
                // Positive values from 2^31 up to 2^32 - 1 set the low word's top bit and need
                // uint.
                if ((bits[0] < 0) && (bits[1] == 0) && (bits[2] == 0) && (bits[3] == 0))
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(typeof(decimal).GetConstructor(new Type[] { typeof(uint) }), new object[] { Decimal.ToUInt32(dec) });
                // Positive values whose middle word has its top bit set, 2^63 up to 2^64 - 1, use ulong.
                if ((bits[1] < 0) && (bits[2] == 0) && (bits[3] == 0))
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(typeof(decimal).GetConstructor(new Type[] { typeof(ulong) }), new object[] { Decimal.ToUInt64(dec) });
            }
            // Fractions and larger magnitudes are left to DecimalConverter.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

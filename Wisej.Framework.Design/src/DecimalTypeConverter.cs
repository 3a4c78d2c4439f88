using System;
using System.ComponentModel;

namespace Wisej.Design
{
    /// <summary>
    /// Makes generated code build a decimal through an integer constructor where the value allows
    /// it.
    /// </summary>
    class DecimalTypeConverter : DecimalConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && value is decimal)
            {
                decimal d = (decimal)value;
                int[] bits = decimal.GetBits(d);

                // Decimal stores values internally as:
                // -> Sign flag (bit 31 of bits[3])
                // -> Significand (the value ignoring the decimal point, as an unsigned integer)
                // -> Exponent (where the decimal point is - used to divide the significance by a power of 10 to get the actual value)

                // If the value doesn't need either of those things and is positive, we can use an unsigned
                // int creation tactic instead.


                // Is the value an integer with no trailing fields? That's a candidate for a simple int constructor
                if (bits[0] >= 0 && bits[1] == 0 && bits[2] == 0)
                {
                    // When bits[3] holds at most the sign bit, the scale is zero and the value is
                    // whole. For example, 5 gives {5,0,0,0} and becomes new decimal(5); -5 differs
                    // only by the sign bit and becomes new decimal(-5).
                    if (bits[3] == 0 || bits[3] == unchecked((int)0x80000000))
                    {
                        return new System.ComponentModel.Design.Serialization.InstanceDescriptor(typeof(decimal).GetConstructor(new Type[] { typeof(int) }), new object[] { decimal.ToInt32(d) });
                    }
                }

                // Is the value a long with no trailing fields? That's a candidate for a simple long constructor
                if (bits[0] >= 0 && bits[1] >= 0 && bits[2] == 0)
                {
                    if ((bits[3] == 0 || bits[3] == unchecked((int)0x80000000)))
                    {
                        return new System.ComponentModel.Design.Serialization.InstanceDescriptor(typeof(decimal).GetConstructor(new Type[] { typeof(long) }), new object[] { decimal.ToInt64(d) });
                    }
                }

                // Is the value a positive unsigned int? That's a candidate for a UInt32 constructor
                if (bits[0] < 0 && bits[1] == 0 && bits[2] == 0 && bits[3] == 0)
                {
                    // A whole, positive value whose low word exceeds int.MaxValue goes through the
                    // uint constructor, for example 3000000000.
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(typeof(decimal).GetConstructor(new Type[] { typeof(uint) }), new object[] { decimal.ToUInt32(d) });
                }

                // Is the value a positive unsigned long? That's a candidate for a UInt64 constructor
                if (bits[1] < 0 && bits[2] == 0 && bits[3] == 0)
                {
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(typeof(decimal).GetConstructor(new Type[] { typeof(ulong) }), new object[] { decimal.ToUInt64(d) });
                }
            }

            // Values with a scale fall through to the base converter. For example, 1.5 is stored
            // as 15 with scale 1.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

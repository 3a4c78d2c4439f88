using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace Wisej.Core
{

	/// <summary>
	/// Provides a simple type converter for dynamically changing properties.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DynamicObjectConverter : TypeConverter
	{
		/// <summary>
		/// Reflection handle for WisejSerializer.Parse(string), looked up on the first
		/// InstanceDescriptor conversion and then shared by all instances. It is not synchronized,
		/// so two threads converting at the same moment may both perform the lookup.
		/// </summary>
		private static MethodInfo _parseMethod;
		/// <summary>
		/// Gets a value that indicates whether this converter can convert an object to the given destination type.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
		/// <param name="destinationType">A <see cref="T:System.Type" /> that represents the type you want to convert to.</param>
		/// <returns>
		/// <see langword="true" /> if this converter can perform the conversion; otherwise, <see langword="false" />.
		/// </returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Returning an InstanceDescriptor lets designer serialization emit code that rebuilds
			// the value by calling Parse on its serialized string, instead of setting the dynamic
			// properties one at a time.
			if (destinationType == typeof(InstanceDescriptor))
				return true;
			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Gets a value that indicates whether this converter can convert an object in the given source type.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
		/// <param name="sourceType">A <see cref="T:System.Type" /> that represents the type you want to convert from.</param>
		/// <returns>
		/// <see langword="true" /> if this converter can perform the conversion; otherwise, <see langword="false" />.
		/// </returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
				return true;
			return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Converts the given value to the type of this converter.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
		/// <param name="culture">The <see cref="T:System.Globalization.CultureInfo" /> to use as the current culture.</param>
		/// <param name="value">The <see cref="T:System.Object" /> to convert.</param>
		/// <returns>An <see cref="T:System.Object" /> that represents the converted value.</returns>
		/// <exception cref="T:System.NotSupportedException">
		///   <paramref name="value" /> is not a valid value for the target type.</exception>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (!(value is string))

				return base.ConvertFrom(context, culture, value);

			// Strings are read back by the same serializer that ConvertTo writes with, so a value
			// round-trips through its string form.
			return WisejSerializer.Parse((string)value);
		}

		/// <summary>
		/// Converts the given value object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
		/// <param name="culture">A <see cref="T:System.Globalization.CultureInfo" />. If <see langword="null" /> is passed, the current culture is assumed.</param>
		/// <param name="value">The <see cref="T:System.Object" /> to convert.</param>
		/// <param name="destinationType">The <see cref="T:System.Type" /> to convert the <paramref name="value" /> parameter to.</param>
		/// <returns>An <see cref="T:System.Object" /> that represents the converted value.</returns>
		/// <exception cref="T:System.ArgumentNullException">
		///   <paramref name="destinationType" /> is <see langword="null" />.</exception>
		/// <exception cref="T:System.NotSupportedException">The conversion cannot be performed.</exception>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
				throw new ArgumentNullException("destinationType");

			// A null value never gets a descriptor and falls through to the base converter.
			if (destinationType == typeof(InstanceDescriptor) && value != null)
			{
				if (_parseMethod == null)
				{
					_parseMethod = typeof(WisejSerializer).GetMethod("Parse", new Type[] {
						typeof(string)
					});
				}

				// The descriptor pairs Parse with a single argument: the value serialized under
				// its options attribute. The generated code therefore calls Parse with exactly the
				// string that ConvertTo to string would produce.
				return new InstanceDescriptor(_parseMethod, new string[]
				{
					WisejSerializer.Serialize(value, WisejSerializerOptions.UseOptionsAttribute)
				});
			}

			// This must use the same options as the descriptor branch above, or the designer and
			// string conversions would disagree.
			if (destinationType == typeof(string) && value != null)
				return WisejSerializer.Serialize(value, WisejSerializerOptions.UseOptionsAttribute);

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

}

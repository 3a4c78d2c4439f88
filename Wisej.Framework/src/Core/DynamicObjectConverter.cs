/*
 * Converts objects to and from JSON text for type conversion: strings are parsed with
 * WisejSerializer.Parse, and for an InstanceDescriptor the object is serialized to JSON and paired
 * with that Parse method. Every other source or destination type goes to the base TypeConverter.
 */
using System;
using System.Reflection;
using System.Dynamic;
using System.ComponentModel;
using System.Globalization;

namespace Wisej.Core
{
	/// <summary>
	/// TypeConverter for objects that implement IDynamicMetaObjectProvider such as ExpandoObject, JsonArray and JsonObject.
	/// </summary>
	public class DynamicObjectConverter : TypeConverter
	{
		/// <summary>
		/// Reflection handle for WisejSerializer.Parse(string). It is looked up on the first
		/// InstanceDescriptor conversion and reused after that.
		/// </summary>
		static MethodInfo _parseMethod;

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// InstanceDescriptor is added to the base targets so that ConvertTo handles it.
			return destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) ||
				   base.CanConvertTo(context, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) ||
				   base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Only string input is parsed here; any other value type falls through to the base
			// converter.
			if (value is string)
			{
				return WisejSerializer.Parse((string)value);
			}

			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// A null destination type throws before any conversion is tried.
			if (destinationType == null)
				throw new ArgumentNullException("destinationType");

			// Describes the object as a call to WisejSerializer.Parse with its JSON,
			// so designer code recreates it from one string.
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && value != null)
			{
				if (_parseMethod == null)
					_parseMethod = typeof(WisejSerializer).GetMethod("Parse", new Type[] { typeof(string) });

				return new System.ComponentModel.Design.Serialization.InstanceDescriptor(_parseMethod,
					new[] { WisejSerializer.Serialize(value, WisejSerializerOptions.None) });
			}

			// A null value, or any destination other than InstanceDescriptor, is handled by the
			// base converter.
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}

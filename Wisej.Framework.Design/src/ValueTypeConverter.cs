/*
 * Turns a string into a Type and back, with the fixed ValueTypes list serving both as the
 * drop-down choices and as the first place a typed name is looked up; any other name falls back to
 * a runtime type lookup.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Wisej.Design
{
	/// <summary>
	/// Converts the type of a value (e.g. the ValueType of a column or of a typed text box) to and from
	/// its full name, and lists the common value types.
	/// </summary>
	public class ValueTypeConverter : TypeConverter
	{
		/// <summary>
		/// Searched before Type.GetType, so short names such as Int32 or String resolve here, while
		/// Type.GetType needs the namespace to find them.
		/// </summary>
		private static readonly Type[] ValueTypes = {
			typeof(bool), typeof(byte), typeof(char), typeof(DateTime), typeof(decimal), typeof(double),
			typeof(Guid), typeof(short), typeof(int), typeof(long), typeof(sbyte), typeof(float),
			typeof(string), typeof(TimeSpan), typeof(ushort), typeof(uint), typeof(ulong)
		};

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string text)
			{
				text = text.Trim();
				// Blank or whitespace-only text clears the value to null instead of failing.
				if (text.Length == 0)
					return null;

				// Type.GetType ignores case and returns null instead of throwing, so an unknown
				// name reaches the exception below.
				var type = ValueTypes.FirstOrDefault(t => t.FullName == text || t.Name == text) ?? Type.GetType(text, false, true);
				if (type == null)
					throw new ArgumentException(string.Format("Type '{0}' not found.", text));

				return type;
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				if (value == null)
					return string.Empty;
				if (value is Type type)
					return type.FullName;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Not exclusive, so the grid also accepts typed names outside the list, which
			// ConvertFrom then resolves.
			return false;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(ValueTypes);
		}
	}
}

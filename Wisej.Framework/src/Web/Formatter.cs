using System;
using System.ComponentModel;
using System.Globalization;

namespace Wisej.Web
{
	/// <summary>
	/// Converts the values exchanged between a data source and the controls bound to it:
	/// FormatObject turns a data value into the value displayed by the control and
	/// ParseObject turns the value entered in the control back into a data value.
	/// </summary>
	internal static class Formatter
	{
		/// <summary>
		/// Converts <paramref name="value"/> to <paramref name="targetType"/> for display.
		/// </summary>
		/// <param name="value">The data value.</param>
		/// <param name="targetType">The type displayed by the control.</param>
		/// <param name="sourceConverter">Converter of the data value's type, or null.</param>
		/// <param name="targetConverter">Converter of <paramref name="targetType"/>, or null.</param>
		/// <param name="formatString">Format string applied to formattable values when displayed as text.</param>
		/// <param name="formatInfo">Culture-specific formatting information.</param>
		/// <param name="formattedNullValue">The value displayed for a null data value.</param>
		/// <param name="dataSourceNullValue">The value that represents null in the data source.</param>
		public static object FormatObject(object value, Type targetType, TypeConverter sourceConverter, TypeConverter targetConverter,
			string formatString, IFormatProvider formatInfo, object formattedNullValue, object dataSourceNullValue)
		{
			if (IsNullData(value, dataSourceNullValue))
			{
				if (formattedNullValue != null)
					return formattedNullValue;

				return DefaultValue(targetType);
			}

			if (targetType == null || targetType == typeof(object))
				return value;

			var culture = GetCulture(formatInfo);
			var type = Nullable.GetUnderlyingType(targetType) ?? targetType;

			if (type == typeof(string))
			{
				if (value is string s)
					return s;

				if (!String.IsNullOrEmpty(formatString) && value is IFormattable formattable)
					return formattable.ToString(formatString, formatInfo);

				if (sourceConverter != null && sourceConverter.CanConvertTo(typeof(string)))
					return sourceConverter.ConvertToString(null, culture, value);

				return Convert.ToString(value, formatInfo ?? culture);
			}

			if (type == typeof(CheckState) && value is bool check)
				return check ? CheckState.Checked : CheckState.Unchecked;

			return ConvertValue(value, type, value.GetType(), targetConverter, sourceConverter, culture, formatInfo);
		}

		/// <summary>
		/// Converts the value entered in the control to the data type <paramref name="targetType"/>.
		/// </summary>
		/// <param name="value">The value of the control.</param>
		/// <param name="targetType">The data type.</param>
		/// <param name="sourceType">The type of the value of the control.</param>
		/// <param name="targetConverter">Converter of <paramref name="targetType"/>, or null.</param>
		/// <param name="sourceConverter">Converter of <paramref name="sourceType"/>, or null.</param>
		/// <param name="formatInfo">Culture-specific formatting information.</param>
		/// <param name="formattedNullValue">The value of the control that represents null.</param>
		/// <param name="dataSourceNullValue">The value returned for null.</param>
		public static object ParseObject(object value, Type targetType, Type sourceType, TypeConverter targetConverter, TypeConverter sourceConverter,
			IFormatProvider formatInfo, object formattedNullValue, object dataSourceNullValue)
		{
			return ParseObject(value, targetType, sourceType, targetConverter, sourceConverter, null, formatInfo, formattedNullValue, dataSourceNullValue);
		}

		/// <summary>
		/// Converts the value entered in the control to the data type <paramref name="targetType"/>;
		/// text is read using <paramref name="formatString"/> when the data type is a date.
		/// </summary>
		public static object ParseObject(object value, Type targetType, Type sourceType, TypeConverter targetConverter, TypeConverter sourceConverter,
			string formatString, IFormatProvider formatInfo, object formattedNullValue, object dataSourceNullValue)
		{
			if (value == null || value == DBNull.Value || (formattedNullValue != null && formattedNullValue.Equals(value)))
				return dataSourceNullValue;

			if (targetType == null || targetType == typeof(object) || targetType.IsInstanceOfType(value))
				return value;

			var type = Nullable.GetUnderlyingType(targetType) ?? targetType;

			// empty text has no typed equivalent.
			if (value is string text && text.Length == 0 && type != typeof(string))
				return dataSourceNullValue;

			if (type.IsInstanceOfType(value))
				return value;

			var culture = GetCulture(formatInfo);

			if (value is string s)
			{
				if (type == typeof(DateTime) && !String.IsNullOrEmpty(formatString))
					return DateTime.ParseExact(s, formatString, formatInfo ?? culture);

				if (type == typeof(string))
					return s;
			}

			if (value is CheckState checkState && type == typeof(bool))
				return checkState == CheckState.Checked;

			if (type == typeof(string))
			{
				if (sourceConverter != null && sourceConverter.CanConvertTo(typeof(string)))
					return sourceConverter.ConvertToString(null, culture, value);

				return Convert.ToString(value, formatInfo ?? culture);
			}

			return ConvertValue(value, type, sourceType ?? value.GetType(), targetConverter, sourceConverter, culture, formatInfo);
		}

		/// <summary>
		/// Returns true when <paramref name="value"/> represents null: null, DBNull or <paramref name="dataSourceNullValue"/>.
		/// </summary>
		public static bool IsNullData(object value, object dataSourceNullValue)
		{
			return value == null
				|| value == DBNull.Value
				|| (dataSourceNullValue != null && dataSourceNullValue.Equals(value));
		}

		/// <summary>
		/// Returns the value that represents null in a data source field of the type:
		/// null when the field can hold null, otherwise <see cref="DBNull.Value"/>.
		/// </summary>
		public static object GetDefaultDataSourceNullValue(Type type)
		{
			if (type == null || !type.IsValueType || Nullable.GetUnderlyingType(type) != null)
				return null;

			return DBNull.Value;
		}

		// Tries the converters of the two types in turn and keeps the first result of the
		// requested type; the value's own conversion (IConvertible) is the last resort.
		private static object ConvertValue(object value, Type type, Type sourceType, TypeConverter converter1, TypeConverter converter2, CultureInfo culture, IFormatProvider formatInfo)
		{
			foreach (var converter in new[] { converter1, converter2, TypeDescriptor.GetConverter(type) })
			{
				if (converter == null)
					continue;

				object result = null;
				if (converter.CanConvertFrom(sourceType))
					result = converter.ConvertFrom(null, culture, value);
				else if (converter.CanConvertTo(type))
					result = converter.ConvertTo(null, culture, value, type);

				if (result != null && type.IsInstanceOfType(result))
					return result;
			}

			if (type.IsEnum)
				return Enum.ToObject(type, value);

			if (value is IConvertible)
				return Convert.ChangeType(value, type, formatInfo ?? culture);

			throw new FormatException(String.Format("Cannot convert {0} to {1}.", sourceType.FullName, type.FullName));
		}

		private static CultureInfo GetCulture(IFormatProvider formatInfo)
		{
			return formatInfo as CultureInfo ?? CultureInfo.CurrentCulture;
		}

		private static object DefaultValue(Type type)
		{
			if (type == null || !type.IsValueType || Nullable.GetUnderlyingType(type) != null)
				return null;

			return Activator.CreateInstance(type);
		}
	}
}

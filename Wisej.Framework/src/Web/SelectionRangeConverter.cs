/*
 * Converts SelectionRange values to and from text and to the constructor call a designer
 * serializes. ConvertFrom splits text on the culture's list separator and parses each part with
 * the DateTime converter. ConvertTo writes the same two dates joined by that separator and a
 * space, so its output parses back into an equal range. CreateInstance and GetProperties let a
 * property grid show Start and End as sub-properties and rebuild the range from their edited
 * values.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace Wisej.Web
{
	/// <summary>
	/// Converts <see cref="SelectionRange"/> objects to and from text ("start, end" in the culture's
	/// short date format, with the culture's list separator) and to the constructor call the
	/// designer serializes.
	/// </summary>
	[ApiCategory("Editors/MonthCalendar")]
	public class SelectionRangeConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// The base TypeConverter already reports string as a target, so only
			// InstanceDescriptor is added here.
			return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string text)
			{
				text = text.Trim();
				// Blank or all-whitespace text gives a one-day range for today instead of an
				// error.
				if (text.Length == 0)
					return new SelectionRange(DateTime.Now.Date, DateTime.Now.Date);

				culture = culture ?? CultureInfo.CurrentCulture;
				// Only the first character of ListSeparator is used: with "," the text "1/2/2020,
				// 1/5/2020" yields two parts.
				var parts = text.Split(culture.TextInfo.ListSeparator[0]);
				var dateConverter = TypeDescriptor.GetConverter(typeof(DateTime));

				// a single date selects that day only.
				if (parts.Length == 1)
				{
					var date = (DateTime)dateConverter.ConvertFromString(context, culture, parts[0]);
					return new SelectionRange(date, date);
				}

				if (parts.Length == 2)
				{
					var start = (DateTime)dateConverter.ConvertFromString(context, culture, parts[0]);
					var end = (DateTime)dateConverter.ConvertFromString(context, culture, parts[1]);
					return new SelectionRange(start, end);
				}

				// Three or more parts, for example from a date format that itself contains the
				// separator, end here with an exception.
				throw new ArgumentException(Wisej.Base.SR.GetString("TextParseFailedFormat", text, "Start" + culture.TextInfo.ListSeparator + " End"));
			}

			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
				throw new ArgumentNullException(nameof(destinationType));

			if (value is SelectionRange range)
			{
				if (destinationType == typeof(string))
				{
					culture = culture ?? CultureInfo.CurrentCulture;
					var dateConverter = TypeDescriptor.GetConverter(typeof(DateTime));
					// The space after the separator matches what ConvertFrom accepts, so text
					// written here parses back.
					return dateConverter.ConvertToString(context, culture, range.Start)
						+ culture.TextInfo.ListSeparator + " "
						+ dateConverter.ConvertToString(context, culture, range.End);
				}

				if (destinationType == typeof(InstanceDescriptor))
				{
					// The designer serializer turns this into new SelectionRange(start, end) in
					// generated code.
					ConstructorInfo ctor = typeof(SelectionRange).GetConstructor(new[] { typeof(DateTime), typeof(DateTime) });
					return new InstanceDescriptor(ctor, new object[] { range.Start, range.End });
				}
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			if (propertyValues == null)
				throw new ArgumentNullException(nameof(propertyValues));

			// Both keys must hold DateTime values; a missing key makes the cast fail.
			return new SelectionRange((DateTime)propertyValues["Start"], (DateTime)propertyValues["End"]);
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// Sorting keeps Start listed before End in the property grid.
			return TypeDescriptor.GetProperties(typeof(SelectionRange), attributes).Sort(new[] { "Start", "End" });
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}

/*
 * Converts a table layout cell position to and from text such as "3, 4", and to an
 * InstanceDescriptor that code serialization turns into a constructor call with column and row.
 * The text uses the culture's list separator and each number goes through the int converter with
 * the same culture, so ConvertTo and ConvertFrom round-trip. The property grid also shows Column
 * and Row as sub-properties and rebuilds the value from them through CreateInstance.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Linq;
using Wisej.Web;

namespace Wisej.Design
{
	/// <summary>
	/// Converts a <see cref="TableLayoutPanelCellPosition"/> to and from "column, row" and to the
	/// code that creates it.
	/// </summary>
	public class TableLayoutPanelCellPositionTypeConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string text)
			{
				text = text.Trim();
				// Blank text gives null rather than a position.
				if (text.Length == 0)
					return null;

				culture = culture ?? CultureInfo.CurrentCulture;
				// Only the first character of the list separator is used: with "," the text "3, 4"
				// splits into "3" and " 4".
				var parts = text.Split(culture.TextInfo.ListSeparator[0]);
				// Exactly two parts are required, so "5" or "1,2,3" throws.
				if (parts.Length != 2)
					throw new ArgumentException(string.Format("'{0}' is not in the format 'column{1} row'.", text, culture.TextInfo.ListSeparator));

				var intConverter = TypeDescriptor.GetConverter(typeof(int));
				// A part that is not a number makes the int converter throw; "3, 4" gives column 3
				// and row 4.
				var values = parts.Select(p => (int)intConverter.ConvertFromString(context, culture, p.Trim())).ToArray();
				return new TableLayoutPanelCellPosition(values[0], values[1]);
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value is TableLayoutPanelCellPosition position)
			{
				if (destinationType == typeof(string))
				{
					culture = culture ?? CultureInfo.CurrentCulture;
					var intConverter = TypeDescriptor.GetConverter(typeof(int));
					// Column 3 and row 4 with a "," separator give "3, 4", which ConvertFrom reads
					// back.
					return intConverter.ConvertToString(context, culture, position.Column)
						+ culture.TextInfo.ListSeparator + " "
						+ intConverter.ConvertToString(context, culture, position.Row);
				}

				if (destinationType == typeof(InstanceDescriptor))
				{
					// The (int, int) constructor takes column then row, the same order as the text
					// form.
					return new InstanceDescriptor(
						typeof(TableLayoutPanelCellPosition).GetConstructor(new[] { typeof(int), typeof(int) }),
						new object[] { position.Column, position.Row });
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Both entries must be present and boxed ints, or the cast throws.
			return new TableLayoutPanelCellPosition((int)propertyValues["Column"], (int)propertyValues["Row"]);
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// Fixes the order as Column then Row whatever the default sort would be.
			return TypeDescriptor.GetProperties(typeof(TableLayoutPanelCellPosition), attributes).Sort(new[] { "Column", "Row" });
		}
	}
}

/*
 * Converts a Wisej cursor to and from a name in Cursors.Names, and to an InstanceDescriptor so
 * generated code reads the cursor from the Cursors property of that name. Names are matched
 * without regard to case and resolved by reflection to the static property, which holds the cursor
 * instance.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Linq;
using Cursor = Wisej.Web.Cursor;
using Cursors = Wisej.Web.Cursors;

namespace Wisej.Design
{
	/// <summary>
	/// Converts a <see cref="Cursor"/> to and from the name of one of the <see cref="Cursors"/>,
	/// and to the code that reads it from <see cref="Cursors"/>.
	/// </summary>
	public class CursorConverter : TypeConverter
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
				// Blank or whitespace-only text means no cursor and yields null.
				if (text.Length == 0)
					return null;

				// The match ignores case, so text differing only in case from a listed name
				// resolves to that name's property.
				var name = Cursors.Names.FirstOrDefault(n => string.Equals(n, text, StringComparison.OrdinalIgnoreCase));
				if (name == null)
					throw new ArgumentException(string.Format("'{0}' is not a valid cursor name.", text));

				return typeof(Cursors).GetProperty(name).GetValue(null, null);
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				if (value == null)
					return string.Empty;
				if (value is Cursor cursor)
					return cursor.Name ?? string.Empty;
			}

			// Only a cursor whose Name is a property of Cursors gets a descriptor; any other
			// cursor falls to the base converter.
			if (destinationType == typeof(InstanceDescriptor) && value is Cursor standard && standard.Name != null)
			{
				var property = typeof(Cursors).GetProperty(standard.Name);
				if (property != null)
					return new InstanceDescriptor(property, null);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Exclusive values make the grid offer only the listed cursors, with no free text.
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// The drop-down lists the cursor instances in the order of their sorted names.
			return new StandardValuesCollection(
				Cursors.Names.OrderBy(n => n).Select(n => typeof(Cursors).GetProperty(n).GetValue(null, null)).ToArray());
		}
	}
}

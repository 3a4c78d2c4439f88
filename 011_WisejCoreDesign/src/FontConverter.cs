/*
 * Converts fonts for the designer between a display string, a constructor-based InstanceDescriptor
 * for code serialization, and a set of named property values used to rebuild a font. ConvertTo and
 * ConvertFrom are paired: ConvertTo writes the family, the size with a pt or px suffix and the
 * style, joined by the culture's list separator. ConvertFrom splits on that separator's first
 * character to read the parts back. GetProperties and CreateInstance use the same property names,
 * with OriginalFontName shown as Family.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Globalization;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using Wisej.Base;
using System.Collections.Generic;

namespace Wisej.Core.Design
{
	class FontConverter : System.Drawing.FontConverter
	{
        /// <summary>
        /// Shared placeholder with an empty family name and size 1; CreateInstance writes it into
        /// the edited property before returning the rebuilt font.
        /// </summary>
        private static Font NullFont = new Font("", 1f);

		/// <summary>
		/// Marks the standard values as exclusive, so a standard value list limits entries to its
		/// listed values.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Returns false, so the property grid shows the font as one value rather than expanding it
        /// into sub-properties.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            if (destinationType == typeof(string))
            {
				var font = value as Font;
				// A non-Font or null value is shown as the localized "none" text instead of being
				// formatted.
				if (font == null)
					return SR.GetString("toStringNone");

                if (culture == null)
                    culture = CultureInfo.CurrentCulture;

                List<string> args = new List<string>();
                string sep = culture.TextInfo.ListSeparator + " ";
                // OriginalFontName holds the family as it was requested; Name is used only when
                // that is null.
                var fontName = font.OriginalFontName ?? font.Name;

                args.Add(fontName);
                // The size goes through the float converter with the given culture, so en-US gives
                // "Arial, 12pt, Bold"; any unit other than Point is written as px.
                args.Add(TypeDescriptor.GetConverter(font.Size).ConvertToString(context, culture, font.Size) + (font.Unit == GraphicsUnit.Point ? "pt" : "px"));
                // Regular prints "Regular", and combined flags print as "Bold, Italic", which
                // ConvertFrom later splits into separate parts.
                args.Add(font.Style.ToString("G"));

                return string.Join(sep, args);
			}
            else if ((destinationType == typeof(InstanceDescriptor)) && (value is Font))
            {
                Font font = (Font)value;
                // Matches the Font(string, float, FontStyle, GraphicsUnit) constructor, and the
                // values below fill it in the same order.
                Type[] types = new Type[] {typeof(String), typeof(float), typeof(FontStyle), typeof(GraphicsUnit)};
                object[] values = new object[types.Length];
                var familyName = font.OriginalFontName ?? font.Name;

                values[0] = familyName;
                values[1] = font.Size;
                values[2] = font.Style;
                values[3] = font.Unit;

                return new InstanceDescriptor(typeof(Font).GetConstructor(types), values);
            }
			else
				return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string s = value as string;

            // Null, empty or non-string input goes to the base converter unchanged.
            if (string .IsNullOrEmpty(s))
            {
                return base.ConvertFrom(context, culture, value);
            }

            s = s.Trim();

            if (culture == null)
                culture = CultureInfo.CurrentCulture;

            // Only the first separator character is used, so the space that ConvertTo adds after
            // it stays at the start of each part.
            char sep = culture.TextInfo.ListSeparator[0];

            string name = null;
            // Defaults of 13, Regular and Pixel apply to whatever the string leaves out.
            float size = 13;
            var style = FontStyle.Regular;
            var unit = GraphicsUnit.Pixel;

            var values = s.Split(sep);
            // A string without at least a name and a size is handed to the base converter.
            if (values.Length < 2)
                return base.ConvertFrom(context, culture, value);

            name = values[0];
            var sizeString = values[1];

            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(sizeString))
                return base.ConvertFrom(context, culture, value);

            // Only a "pt" suffix selects points; "13px" and a bare "13" both stay in pixels.
            if (sizeString.EndsWith("pt"))
                unit = GraphicsUnit.Point;

            // For "Arial, 12pt" the part " 12pt" fails to parse, so its last two characters are
            // cut off and " 12" parses as 12.
            if (!float.TryParse(sizeString, out size) && sizeString.Length > 2)
            {
                sizeString = sizeString.Substring(0, sizeString.Length - 2);
                if (!float.TryParse(sizeString, out size))
                    return base.ConvertFrom(context, culture, value);
            }

            // Every part after the size is tried as a style name and OR'ed in; parts that do not
            // parse are skipped.
            for (int i = 2; i < values.Length; i++)
            {
                FontStyle fs;

                if (Enum.TryParse(values[i], out fs))
                {
                    style |= fs;
                }
            }

            return new Font(name, size, style, unit);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            var source = TypeDescriptor.GetProperties(typeof(Font), attributes);
            List<PropertyDescriptor> properties = new List<PropertyDescriptor>();

            var o1 = TypeDescriptor.GetProperties(typeof(Font))["OriginalFontName"];
            // The OriginalFontName descriptor is copied under the display name "Family", so the
            // grid shows it under that label while CreateInstance still reads the original key.
            var originalFontName = TypeDescriptor.CreateProperty(o1.ComponentType, o1, new DisplayNameAttribute("Family"));

            properties.Add(originalFontName);
            properties.Add(source["Size"]);
            properties.Add(source["Unit"]);
            properties.Add(source["Bold"]);
            properties.Add(source["Italic"]);
            properties.Add(source["Underline"]);
            properties.Add(source["Strikeout"]);

            // Sort keeps this fixed order instead of sorting alphabetically.
            return new PropertyDescriptorCollection(properties.ToArray())
                .Sort(new string[] { "OriginalFontName", "Size", "Unit", "Bold", "Italic", "Underline", "Strikeout" });
        }

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			if (propertyValues == null)
			{
				throw new ArgumentNullException("propertyValues");
			}

			object name;
			object size;
			object unit;
			object hasBold;
			object hasItalic;
			object hasStrikeout;
			object hasUnderline;
			FontStyle fontStyle;
			Font font;

			// Each missing key gets a default: Arial, 13, Pixel, and false for every style flag.
			name = propertyValues["OriginalFontName"];
			if (name is null)
			{
				name = "Arial";
			}
			size = propertyValues["Size"];
			if (size is null)
			{
				size = 13f;
			}
			unit = propertyValues["Unit"];
			if (unit is null)
			{
				unit = GraphicsUnit.Pixel;
			}
			hasBold = propertyValues["Bold"];
			if (hasBold is null)
			{
				hasBold = false;
			}
			hasItalic = propertyValues["Italic"];
			if (hasItalic is null)
			{
				hasItalic = false;
			}
			hasStrikeout = propertyValues["Strikeout"];
			if (hasStrikeout is null)
			{
				hasStrikeout = false;
			}
			hasUnderline = propertyValues["Underline"];
			if (hasUnderline is null)
			{
				hasUnderline = false;
			}

			// Each true flag adds its FontStyle bit, so Bold and Italic both true give Bold |
			// Italic.
			fontStyle = FontStyle.Regular;
			if (hasBold != null && (bool)hasBold)
			{
				fontStyle |= FontStyle.Bold;
			}
			if (hasItalic != null && (bool)hasItalic)
			{
				fontStyle |= FontStyle.Italic;
			}
			if (hasStrikeout != null && (bool)hasStrikeout)
			{
				fontStyle |= FontStyle.Strikeout;
			}
			if (hasUnderline != null && (bool)hasUnderline)
			{
				fontStyle |= FontStyle.Underline;
			}

            // With a context, the placeholder font is assigned to the edited property on the
            // context's instance before the new font is returned.
            if (context != null)
			{
                context.PropertyDescriptor.SetValue(context.Instance, NullFont);
			}

            font = new Font((string)name, (float)size, fontStyle, (GraphicsUnit)unit);
            return font;
		}
	}
}

/*
 * Supports design-time editing of Font properties. FontConverter turns a font into a
 * culture-separated text form of family, size with unit, and style, and parses that form back. It
 * also builds an InstanceDescriptor for code serialization and rebuilds fonts from individual
 * sub-property values. FontEditor paints a themed font icon in the property grid and opens a modal
 * FontEditorUI dialog. On OK it writes the chosen font back to the selected object or objects.
 * Both classes first assign a static placeholder font (NullFont) before the real value, so that a
 * font equal to the current one is still written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Wisej.Core;

namespace Wisej.Design
{
	internal class FontConverter : System.Drawing.FontConverter
	{
		private static Font NullFont = new Font("", 1f);

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return false;
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			// to String.
			if (destinationType == null)
				throw new ArgumentNullException("destinationType");

			// Example: Arial, 12, Point, Bold|Italic under a "," list separator gives "Arial,
			// 12pt, Bold, Italic". The style's own ", " joins its flags, and ConvertFrom later
			// reads them as separate items.
			if (destinationType == typeof(string))
			{
				Font font = value as Font;

				if (font == null)
					return Wisej.Base.SR.GetString("toStringNone");

				if (culture == null)
					culture = System.Globalization.CultureInfo.CurrentCulture;

				List<string> converted = new List<string>();
				string separator = culture.TextInfo.ListSeparator + " ";
				// OriginalFontName is preferred over Name, so the family the user typed is kept
				// even if a different family was resolved.
				string family = (font.OriginalFontName ?? font.Name);
				converted.Add(family);
				converted.Add($"{TypeDescriptor.GetConverter(font.Size).ConvertToString(context, culture, font.Size)}{(font.Unit == GraphicsUnit.Point ? "pt" : "px")}");
				converted.Add(font.Style.ToString("G"));

				return string.Join(separator, converted);
			}
			else if (destinationType == typeof(InstanceDescriptor) && value is Font)
			{
				Font font = (Font)value;
				// The signature (string, float, FontStyle, GraphicsUnit) selects the Font
				// constructor that serialized code will call.
				Type[] t = { typeof(string), typeof(float), typeof(FontStyle), typeof(GraphicsUnit) };
				object[] v = new object[t.Length];
				var family = (font.OriginalFontName ?? font.Name);
				v[0] = family;
				v[1] = font.Size;
				v[2] = font.Style;
				v[3] = font.Unit;

				return new InstanceDescriptor(typeof(Font).GetConstructor(t), v);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			string valueString = value as string;
			if (string.IsNullOrEmpty(valueString))
			{
				return base.ConvertFrom(context, culture, value);
			}
			valueString = valueString.Trim();

			if (culture == null)
				culture = System.Globalization.CultureInfo.CurrentCulture;

			char sep = culture.TextInfo.ListSeparator[0];
			// These defaults (13, Regular, Pixel) apply whenever the text omits a style or a unit
			// suffix.
			float size = 13;
			FontStyle fs = FontStyle.Regular;
			GraphicsUnit u = GraphicsUnit.Pixel;

			// parse.
			string[] param = valueString.Split(sep);
			if (param.Length < 2)
				return base.ConvertFrom(context, culture, value);

			// font family and size are mandatory.
			string strFamily = param[0];
			string strSize = param[1];
			if (string.IsNullOrEmpty(strFamily) || string.IsNullOrEmpty(strSize))
				return base.ConvertFrom(context, culture, value);

			if (strSize.EndsWith("pt"))
				u = GraphicsUnit.Point;

			// "12pt" fails the plain parse, so its last two characters are removed and "12" is
			// parsed. A "px" suffix is removed the same way and leaves the unit as Pixel.
			if (!float.TryParse(strSize, out size) && strSize.Length > 2)
			{
				strSize = strSize.Substring(0, strSize.Length - 2);
				if (!float.TryParse(strSize, out size))
					return base.ConvertFrom(context, culture, value);
			}

			// Every item after the size is tried as a FontStyle. Recognized flags are OR-ed
			// together, and unrecognized items are ignored.
			for (int i = 2; i < param.Length; i++)
			{
				if (Enum.TryParse<FontStyle>(param[i], out FontStyle fstyle))
					fs |= fstyle;
			}

			return new Font(strFamily, size, fs, u);
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			var fontProperties = System.ComponentModel.TypeDescriptor.GetProperties(typeof(Font), attributes);
			var fontProps = new List<PropertyDescriptor>();

			// Add another property descriptor to store name nicely for the family. (Like WinForms does)
			var kv = TypeDescriptor.GetProperties(typeof(Font))["OriginalFontName"];
			// Exposes OriginalFontName under the display name "Family", and the Sort below keeps
			// it first.
			var newProp = TypeDescriptor.CreateProperty(kv.ComponentType, kv, new DisplayNameAttribute("Family"));
			fontProps.Add(newProp);

			fontProps.Add(fontProperties["Size"]);
			fontProps.Add(fontProperties["Unit"]);
			fontProps.Add(fontProperties["Bold"]);
			fontProps.Add(fontProperties["Italic"]);
			fontProps.Add(fontProperties["Underline"]);
			fontProps.Add(fontProperties["Strikeout"]);
			return new PropertyDescriptorCollection(fontProps.ToArray()).Sort(
					new string[] {
							"OriginalFontName",
							"Size",
							"Unit",
							"Bold",
							"Italic",
							"Underline",
							"Strikeout"
						});
		}

		/// <summary>
		/// Missing entries fall back to Arial, 13, Pixel and no style flags. Each true boolean adds
		/// its FontStyle flag.
		/// </summary>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			if (propertyValues == null)
				throw new ArgumentNullException("propertyValues");

			var fontNameValue = propertyValues["OriginalFontName"];
			if (fontNameValue == null)
				fontNameValue = "Arial";

			var sizeValue = propertyValues["Size"] ?? 13.0f;
			var unitValue = propertyValues["Unit"] ?? GraphicsUnit.Pixel;
			var boldValue = propertyValues["Bold"] ?? false;
			var italicValue = propertyValues["Italic"] ?? false;
			var strikeoutValue = propertyValues["Strikeout"] ?? false;
			var underlineValue = propertyValues["Underline"] ?? false;

			// Construct new font style
			FontStyle newFontStyle = FontStyle.Regular;
			if (boldValue != null && (bool)boldValue)
			{
				newFontStyle |= FontStyle.Bold;
			}
			if (italicValue != null && (bool)italicValue)
			{
				newFontStyle |= FontStyle.Italic;
			}
			if (strikeoutValue != null && (bool)strikeoutValue)
			{
				newFontStyle |= FontStyle.Strikeout;
			}
			if (underlineValue != null && (bool)underlineValue)
			{
				newFontStyle |= FontStyle.Underline;
			}

			// required to reset the Font.
			if (context != null)
				context.PropertyDescriptor.SetValue(context.Instance, NullFont);

			return new Font((string)fontNameValue, (float)sizeValue, newFontStyle, (GraphicsUnit)unitValue);
		}
	}

	internal class FontEditor : UITypeEditor
	{
		/// <summary>
		/// Captured in GetPaintValueSupported, so the dialog still gets a context when EditValue is
		/// called with a null one.
		/// </summary>
		ITypeDescriptorContext savedContext;

		static Image _fontIcon = null;
		static Color _fontIconColor = Color.Empty;

		private static Font NullFont = new Font("", 1f);

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			savedContext = context;
			return true;
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			var bounds = e.Bounds;
			// Centers the icon horizontally and shifts it down one pixel. Example: a width of 20
			// and an icon width of 16 give an x of 2.
			var icon = FontIcon;

			e.Graphics.DrawImage(
				icon,
				(bounds.Width - icon.Width) / 2,
				((bounds.Height - icon.Height) / 2) + 1);
		}

		static Image FontIcon
		{
			get
			{
				// The themed bitmap is cached and rebuilt only when the toolbox background color
				// differs from the one it was made for.
				var background = VisualStudioUtils.GetVisualStudioToolboxBackgroundColor();

				if (_fontIcon == null || _fontIconColor != background)
				{
					_fontIconColor = background;
					_fontIcon = VisualStudioUtils.GetThemedBitmap(Resources.fontIcon, background);
				}

				return _fontIcon;
			}
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (provider != null)
			{
				IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

				if (editorService != null)
				{
					using (FontEditorUI ui = new FontEditorUI(context ?? savedContext))
					{
						ui.SelectedFont = (Font)value;

						if (editorService.ShowDialog(ui) == DialogResult.OK)
						{
							if (context != null)
							{
								// required to reset the Font.
								if (object.Equals(value, ui.SelectedFont))
									context.PropertyDescriptor.SetValue(context.Instance, NullFont);

								value = ui.SelectedFont;
								SetValue(context, (Font)value);
							}
							else
								value = ui.SelectedFont;
						}
					}
				}
			}
			return value;
		}

		private void SetValue(ITypeDescriptorContext context, Font value)
		{
			object instance = context.Instance;
			string originalFontName = value.OriginalFontName;
			// A multi-selection arrives as an array of components. Each component gets its own
			// clone, so no two objects share one Font instance.
			if (instance is Array)
			{
				object[] arr = (object[])instance;
				string name = context.PropertyDescriptor.Name;
				for (int i = 0; i < arr.Length; i++)
				{
					// No NullFont trick required here, because the new font is a different instance than the old one.
					Font fontCopy = (Font)value.Clone();
					// OriginalFontName is copied onto each clone only when it is non-empty.
					if (!string.IsNullOrEmpty(originalFontName))
						Wisej.Base.PlatformLayer.SetOriginalFontName(fontCopy, originalFontName);
					DesignerUtils.WriteProperty<Font>(arr[i], name, fontCopy);
				}
			}
			else
				context.PropertyDescriptor.SetValue(context.Instance, value);
		}
	}
}

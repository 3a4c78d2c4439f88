using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Wisej.Base;

namespace Wisej.Web {
	/// <summary>
	/// Provides a type converter to convert the image key of a component to and from a string,
	/// listing the keys of the related <see cref="ImageList"/>; the empty key is shown as "(none)".
	/// </summary>
	public class ImageKeyConverter : StringConverter {

		private static string NoneText => SR.GetString(nameof(SR.toStringNone));

		/// <summary>
		/// Converts "(none)" to the empty key.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
			if (value is string text)
				return string.Compare(text, NoneText, true, culture) == 0 ? "" : text.Trim();

			return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// Converts a null or empty key to "(none)".
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			if (destinationType == typeof(string) && string.IsNullOrEmpty(value as string))
				return NoneText;

			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Returns the empty key followed by the keys of the images in the related <see cref="ImageList"/>.
		/// </summary>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
			var values = new List<string> { "" };
			var imageList = RelatedImageListAttribute.GetImageList(context);
			if (imageList != null)
				values.AddRange(imageList.Images.Keys);

			return new StandardValuesCollection(values.ToArray());
		}

		/// <summary>
		/// Any key can be typed, also one not in the list.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
			return false;
		}

		/// <summary>
		/// The keys are listed.
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			return true;
		}
	}
}

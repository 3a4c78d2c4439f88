using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Wisej.Base;

namespace Wisej.Web {
	/// <summary>
	/// Provides a type converter to convert the image index of a component to and from a string,
	/// listing the indexes of the related <see cref="ImageList"/>; -1 is shown as "(none)".
	/// </summary>
	public class ImageIndexConverter : Int32Converter {

		private static string NoneText => SR.GetString(nameof(SR.toStringNone));

		/// <summary>
		/// Converts "(none)" to -1 and any other text to an index.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
			if (value is string text && string.Compare(text, NoneText, true, culture) == 0)
				return -1;

			return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// Converts -1 (and any negative index) to "(none)".
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			if (destinationType == typeof(string) && value is int index && index < 0)
				return NoneText;

			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Returns -1 followed by the indexes of the images in the related <see cref="ImageList"/>.
		/// </summary>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
			var values = new List<int> { -1 };
			var imageList = RelatedImageListAttribute.GetImageList(context);
			if (imageList != null) {
				for (int i = 0; i < imageList.Images.Count; i++)
					values.Add(i);
			}
			return new StandardValuesCollection(values.ToArray());
		}

		/// <summary>
		/// Any index can be typed, also one not in the list.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
			return false;
		}

		/// <summary>
		/// The indexes are listed.
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			return true;
		}
	}
}

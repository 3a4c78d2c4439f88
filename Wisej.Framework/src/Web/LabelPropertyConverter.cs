using System;
using System.ComponentModel;
using System.Globalization;

namespace Wisej.Web {
	/// <summary>
	/// Shows a <see cref="LabelWrapper"/> as an expandable property whose collapsed value is the label text.
	/// </summary>
	public class LabelPropertyConverter : ExpandableObjectConverter {

		/// <summary>
		/// Converts the <see cref="LabelWrapper"/> to its text.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			if (destinationType == typeof(string) && value is LabelWrapper label)
				return label.Text ?? "";

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}

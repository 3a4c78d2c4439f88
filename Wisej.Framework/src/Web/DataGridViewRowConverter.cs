using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace Wisej.Web {
	/// <summary>
	/// Converts a <see cref="DataGridViewRow"/> to the <see cref="InstanceDescriptor"/> the designer
	/// uses to generate the code that creates the row.
	/// </summary>
	internal class DataGridViewRowConverter : ExpandableObjectConverter {
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
			return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			if (destinationType == null)
				throw new ArgumentNullException(nameof(destinationType));

			if (destinationType == typeof(InstanceDescriptor) && value is DataGridViewRow row) {
				// the row is created with its parameterless constructor; the designer serializes
				// the properties that differ from their defaults.
				var ctor = row.GetType().GetConstructor(Type.EmptyTypes);
				if (ctor != null)
					return new InstanceDescriptor(ctor, Array.Empty<object>(), false);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}

using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace Wisej.Web {
	/// <summary>
	/// Converts a <see cref="DataGridViewColumn"/> to the <see cref="InstanceDescriptor"/> the designer
	/// uses to generate the code that creates the column.
	/// </summary>
	internal class DataGridViewColumnConverter : ExpandableObjectConverter {
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
			return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			if (destinationType == null)
				throw new ArgumentNullException(nameof(destinationType));

			if (destinationType == typeof(InstanceDescriptor) && value is DataGridViewColumn column) {
				// the column is created with its parameterless constructor; the designer serializes
				// the properties that differ from their defaults.
				var ctor = column.GetType().GetConstructor(Type.EmptyTypes);
				if (ctor != null)
					return new InstanceDescriptor(ctor, Array.Empty<object>(), false);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}

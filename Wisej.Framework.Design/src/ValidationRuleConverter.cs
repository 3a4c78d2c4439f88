using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using Wisej.Web;

namespace Wisej.Design
{
	/// <summary>
	/// Shows a <see cref="ValidationRule"/> by its name and serializes it as a new instance of its
	/// type followed by its properties.
	/// </summary>
	public class ValidationRuleConverter : ExpandableObjectConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value is ValidationRule rule)
			{
				if (destinationType == typeof(string))
					return string.IsNullOrEmpty(rule.Name) ? rule.GetType().Name : rule.Name;

				if (destinationType == typeof(InstanceDescriptor))
				{
					var ctor = rule.GetType().GetConstructor(Type.EmptyTypes);
					if (ctor != null)
						return new InstanceDescriptor(ctor, null, false);
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}

/*
 * Sits on top of the Font type's default provider, captured once when the type loads, and wraps
 * each descriptor it returns in a FontTypeDescriptor that supplies FontConverter.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace Wisej.Core.Design
{
	internal class FontTypeDescriptorProvider : TypeDescriptionProvider
	{
		static TypeDescriptionProvider defaultTypeProvider = TypeDescriptor.GetProvider(typeof(System.Drawing.Font));

		public FontTypeDescriptorProvider()
			: base(defaultTypeProvider)
		{
		}

		public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
		{
			return new FontTypeDescriptor(base.GetTypeDescriptor(objectType, instance), instance);
		}
	}
}

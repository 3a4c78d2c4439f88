using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;

namespace Wisej.Core.Design
{
	internal class FontSerializer : CodeDomSerializer
	{
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			// Fonts that do not already report our FontConverter get the provider attached per
			// instance, so their serialization goes through it.
			if (!(TypeDescriptor.GetConverter(value) is FontConverter))
			{
				// make sure that any external uncontrolled Font usages are handled via the FontConverter.
				TypeDescriptor.AddProvider(new FontTypeDescriptorProvider(), value);
			}

			return base.Serialize(manager, value);
		}
	}
}

/*
 * Keeps every answer of the wrapped parent descriptor except the converter, which is always a new
 * FontConverter.
 */
using System.ComponentModel;
using System.Drawing;

namespace Wisej.Core.Design
{
	internal class FontTypeDescriptor : CustomTypeDescriptor
	{
		public FontTypeDescriptor( ICustomTypeDescriptor parent, object instance )
			: base( parent )
		{ }

		public override TypeConverter GetConverter()
		{
			return new FontConverter();
		}
	}
}

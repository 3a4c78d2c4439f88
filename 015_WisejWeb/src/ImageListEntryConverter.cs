/*
 * Turns an ImageListEntry into an InstanceDescriptor, so design-time serialization can recreate it
 * with a constructor call. The constructor is chosen from whichever of ImageSource, Image and Name
 * are set, and every other conversion goes to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace Wisej.Web
{
	public class ImageListEntryConverter : TypeConverter
	{
		public ImageListEntryConverter()
		{
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{

			if (destinationType == typeof(InstanceDescriptor))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// A null target type throws at once, before the base class sees it.
			if (destinationType == null) throw new ArgumentNullException("destinationType");

			if (destinationType == typeof(InstanceDescriptor) && value is ImageListEntry)
			{
				ConstructorInfo cons = null;
				ImageListEntry entry = (ImageListEntry)value;
				object[] args = null;

				// ImageSource wins over Image, so an entry with both set is described only by its
				// source string.
				if (!string.IsNullOrEmpty(entry.ImageSource))
				{
					if (!string.IsNullOrEmpty(entry.Name))
					{
						// use name.
						cons = typeof(ImageListEntry).GetConstructor(
							new Type[] { typeof(string), typeof(string) });
						// For example, source "a.png" with name "x" becomes new
						// ImageListEntry("a.png", "x").
						args = new object[] { entry.ImageSource, entry.Name };
					}
					else
					{
						// use key.
						cons = typeof(ImageListEntry).GetConstructor(
							new Type[] { typeof(string) });
						args = new object[] { entry.ImageSource };
					}
				}
				else if (entry.Image != null)
				{
					if (!string.IsNullOrEmpty(entry.Name))
					{
						// use name.
						cons = typeof(ImageListEntry).GetConstructor(
							new Type[] { typeof(System.Drawing.Image), typeof(string) });
						args = new object[] { entry.Image, entry.Name };
					}
					else
					{
						// use key.
						cons = typeof(ImageListEntry).GetConstructor(
							new Type[] { typeof(System.Drawing.Image) });
						args = new object[] { entry.Image };
					}
				}
				else
				{
					// return the default constructor.
					cons = typeof(ImageListEntry).GetConstructor(Type.EmptyTypes);
					args = new object[] { };
				}

				// If reflection finds no matching constructor, this falls through to the base
				// conversion.
				if (cons != null)
				{
					// With isComplete set to false, the serializer treats the constructor
					// arguments as partial state and also writes the other properties.
					return new InstanceDescriptor(cons, args,/*isComplete*/false);
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}

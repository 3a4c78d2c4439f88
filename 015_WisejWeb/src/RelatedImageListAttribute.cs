using System;
using System.Drawing.Design;
using Wisej.Base;
using System.ComponentModel;
using System.Reflection;

namespace Wisej.Web
{

	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class RelatedImageListAttribute : Attribute
	{
		public RelatedImageListAttribute(string relatedImageList)
		{
			this.RelatedImageList = relatedImageList;
		}

		public string RelatedImageList { get; private set; }

		// Determines the field name, then uses reflection to get the 
		// ImageList at runtime to determine the image to show for the
		// indicated ImageIndex value.
		internal static ImageList GetImageList(ITypeDescriptorContext context)
		{
			if (context == null) return null;

			object component = FindDesignComponent(context);
			PropertyDescriptor pd = context.PropertyDescriptor;

			if (pd == null || component == null) return null;

			// PropertyDescriptor to access the image list is a nested property
			PropertyDescriptor nestedPd = null;
			object subComponent = component;

			// attempt to get the ImageList's name from our attribute.
			RelatedImageListAttribute ria = (RelatedImageListAttribute)pd.Attributes[typeof(RelatedImageListAttribute)];

			// if we could not locate the ImageList, give it a shot using known names.
			if (ria == null)
			{
				while (subComponent != null && nestedPd == null)
				{
					// attempt to get it from our subcomponent.
					nestedPd = TypeDescriptor.GetProperties(subComponent)["ImageList"];
					if (nestedPd == null)
					{
						// attempt anything else.
						PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(component);
						foreach (PropertyDescriptor iPD in pdc)
						{
							if (typeof(ImageList).IsAssignableFrom(iPD.PropertyType))
							{
								nestedPd = iPD;
								break;
							}
						}

						// if there's a Parent control try that
						if (nestedPd == null)
						{
							PropertyDescriptor parentPd = TypeDescriptor.GetProperties(subComponent)["Parent"];
							// If there is no Parent property, the search stops here.
							if (parentPd != null)
							{
								subComponent = parentPd.GetValue(subComponent);
							}
							else
							{
								break;
							}
						}
					}
				}
			}
			else
			{
				// we have a relation from our attribute, follow the path to locate the actual PropertyDescriptor and the ImageList.
				if (ria.RelatedImageList != null)
				{
					// A dotted path such as "A.B.ImageList" is followed one property at a time,
					// and the walk stops at the first ImageList-typed property, even before the
					// end of the path.
					string[] split = ria.RelatedImageList.Split('.');
					foreach (string nestle in split)
					{
						PropertyDescriptor tmp = TypeDescriptor.GetProperties(subComponent)[nestle];
						if (tmp == null)
						{
							// An unknown path segment gives a null result instead of an error.
							break; //we cannot locate it.
						}
						else
						{
							if (typeof(ImageList).IsAssignableFrom(tmp.PropertyType))
							{
								nestedPd = tmp;
								break;
							}
							else
							{
								// keep drilling down.
								subComponent = tmp.GetValue(subComponent);
								if (subComponent == null)
								{
									break;
								}
							}
						}
					}
				}
			}

			// The value is read from the object that owns the property found, which can be a
			// parent or a nested object, not necessarily the edited component.
			if (nestedPd != null)
				return nestedPd.GetValue(subComponent) as ImageList;

			return null;
		}
		// Locates the design-time instance of a component (e.g. form1)
		// using the provided property descriptor context.
		internal static object FindDesignComponent(ITypeDescriptorContext context)
		{
			if (context == null) return null;

			// attempt to get the instance of the component that we are editing from
			// the design time context
			object component = context.Instance;
			object[] instances = context.Instance as object[];
			if (instances != null)
			{
				if (instances.Length > 0)
				{
					component = instances[0];
				}
			}
			if (context.Instance is System.ComponentModel.Design.DesignerActionList)
			{
				component = ((System.ComponentModel.Design.DesignerActionList)context.Instance).Component;
			}


			return component;
		}
	}
}

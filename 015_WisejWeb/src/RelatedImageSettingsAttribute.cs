namespace Wisej.Web
{
	using System;
	using System.Reflection;
	using System.Runtime.Serialization.Formatters;
	using Wisej.Base;
	using Microsoft.Win32;
	using System.ComponentModel;

	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class RelatedImageSettingsAttribute : Attribute
	{
		public RelatedImageSettingsAttribute(string relatedImageSettings)
		{
			this.RelatedImageSettings = relatedImageSettings;
		}

		public string RelatedImageSettings { get; private set; }

		// Determines the property name, then uses reflection to get the 
		// ImagePropertySettings at runtime to determine the image to show.
		internal static ImagePropertySettings GetImageSettings(ITypeDescriptorContext context)
		{
			if (context == null) return null;

			object component = FindDesignComponent(context);
			PropertyDescriptor pd = context.PropertyDescriptor;

			if (pd == null || component == null) return null;

			string name = null;

			// attempt to get the settings property name from our attribute.
			RelatedImageSettingsAttribute ria = (RelatedImageSettingsAttribute)
				pd.Attributes[typeof(RelatedImageSettingsAttribute)];

			if (ria != null)
				name = ria.RelatedImageSettings;

			// Without the attribute, or with an empty name, the property named "ImageSettings" is
			// used.
			if (string.IsNullOrEmpty(name))
				name = "ImageSettings";

			// try to locate the ImagePropertySettings
			PropertyInfo pi = component.GetType().GetProperty(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
			if (pi != null)
				return pi.GetValue(component) as ImagePropertySettings;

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
			// With a multi-selection only the first selected component is used; an empty array
			// stays as the component itself.
			object[] instances = context.Instance as object[];
			if (instances != null)
			{
				if (instances.Length > 0)
				{
					component = instances[0];
				}
			}
			// When editing through a designer action list, the component behind the list is used
			// instead.
			if (context.Instance is System.ComponentModel.Design.DesignerActionList)
			{
				component = ((System.ComponentModel.Design.DesignerActionList)context.Instance).Component;
			}

			return component;
		}
	}
}

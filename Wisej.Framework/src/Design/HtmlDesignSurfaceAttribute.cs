/*
 * Attaches an HTML design surface to control classes: GetSurface finds the attribute on the
 * control's type or its bases, loads the named assembly and returns the embedded resource's text,
 * or an empty string when no attribute applies.
 */
using System;
using System.IO;
using System.Reflection;

namespace Wisej.Design
{
	[AttributeUsage(AttributeTargets.Class)]
	public class HtmlDesignSurfaceAttribute : Attribute
	{
		public string AssemblyName { get; private set; }
		public string ResourceName { get; private set; }

		public HtmlDesignSurfaceAttribute(string assemblyName, string resourceName)
		{
			this.AssemblyName = assemblyName;
			this.ResourceName = resourceName;
		}

		public static string GetSurface(Core.IWisejControl control)
		{
			object[] attributes = control.GetType().GetCustomAttributes(typeof(HtmlDesignSurfaceAttribute), true);
			if (attributes != null && attributes.Length > 0)
			{
				// When several attributes match, the last array entry is used.
				var surface = (HtmlDesignSurfaceAttribute)attributes[attributes.Length - 1];

				var assembly = Assembly.Load(surface.AssemblyName);

				using (var stream = assembly.GetManifestResourceStream(surface.ResourceName))
				{
					return new StreamReader(stream).ReadToEnd();
				}
			}
			return string.Empty;
		}
	}
}

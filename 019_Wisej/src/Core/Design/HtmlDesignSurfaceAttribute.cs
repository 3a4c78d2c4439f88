using System;
using System.IO;
using System.Reflection;

namespace Wisej.Core.Design
{
	/// <summary>
	/// Specifies that a control overrides the default HTML design surface.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class HtmlDesignSurfaceAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="HtmlDesignSurfaceAttribute" /> class.
		/// </summary>
		/// <param name="assemblyName">The assembly that contains <paramref name="resourceName"/>.</param>
		/// <param name="resourceName">The name of a HTML design surface type file embedded as a resource.</param>
		public HtmlDesignSurfaceAttribute(string assemblyName, string resourceName)
		{
			AssemblyName = assemblyName;
			ResourceName = resourceName;
		}

		/// <summary>
		/// Gets the assembly that contains the resource associated with this attribute.
		/// </summary>
		public string AssemblyName { get; private set; }

		/// <summary>
		/// Gets the name of the resource associated with this attribute.
		/// </summary>
		public string ResourceName { get; private set; }

		/// <summary>
		/// Returns a string containing the rendered surface from the HtmlDesignSurfaceAttribute.
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		public static string GetSurface(IWisejControl control)
		{
			// Inherited attributes are included; the last one in the returned array is used.
			var attributes = control.GetType().GetCustomAttributes(typeof(HtmlDesignSurfaceAttribute), true);
			if (attributes != null && attributes.Length > 0)
			{
				var surfaceAttribute = (HtmlDesignSurfaceAttribute)attributes[attributes.Length - 1];
				// Throws when the assembly can't be loaded; a missing resource gives a null stream
				// and StreamReader then throws.
				var assembly = Assembly.Load(surfaceAttribute.AssemblyName);
				using (var stream = assembly.GetManifestResourceStream(surfaceAttribute.ResourceName))
					return new StreamReader(stream).ReadToEnd();
			}
			return string.Empty;
		}
	}
}

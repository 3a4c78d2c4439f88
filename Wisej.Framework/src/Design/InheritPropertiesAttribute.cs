using System;
using System.ComponentModel;

namespace Wisej.Design
{
	/// <summary>
	/// Provides a metadata switch that is applied to classes and enables or 
	/// disables property inheritance on that class and any derived classes.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	public class InheritPropertiesAttribute : Attribute
	{
		public InheritPropertiesAttribute(bool enable)
		{
			this.Inherit = enable;
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="InheritPropertiesAttribute"/> is enable.
		/// </summary>
		internal bool Inherit { get; private set; }

		/// <summary>
		/// A null component reports false. A component without the attribute defaults to true, so
		/// inheritance stays on unless it is explicitly disabled.
		/// </summary>
		internal static bool IsPropertyInheritanceEnable(object component)
		{
			if (component == null)
				return false;

			var attribute = TypeDescriptor.GetAttributes(component)[typeof(Design.InheritPropertiesAttribute)];
			if (attribute != null)
				return ((InheritPropertiesAttribute)attribute).Inherit;

			return true;
		}
	}
}

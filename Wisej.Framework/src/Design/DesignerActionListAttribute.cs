using System;
using System.ComponentModel;

namespace Wisej.Design
{
	/// <summary>
	/// Identifies a function to programmatically add DesignerActionItems to the list of available designer 
	/// actions.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public class DesignerActionListAttribute : Attribute
	{
		/// <summary>
		/// Determines if the specified property descriptor has the <see cref="DesignerActionListAttribute"/> attribute.
		/// </summary>
		/// <param name="property"></param>
		/// <returns></returns>
		internal static bool IsDesignerActionListProperty(PropertyDescriptor property)
		{
			// Checks every attribute on the descriptor, so a subclass of this attribute also
			// counts; no match returns false.
			foreach(var attribute in property.Attributes)
			{
				if (attribute is DesignerActionListAttribute)
					return true;
			}
			return false;
		}
	}
}

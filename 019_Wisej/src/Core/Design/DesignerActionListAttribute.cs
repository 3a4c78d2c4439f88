using System;
using System.ComponentModel;

namespace Wisej.Core.Design
{
	/// <summary>
	/// Hooks methods, properties and actions to Wisej.NET Designer.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public class DesignerActionListAttribute : Attribute
	{
		/// <summary>
		/// Returns true if the given property has declared the attribute.
		/// </summary>
		/// <param name="property"></param>
		/// <returns></returns>
		internal static bool IsDesignerActionListProperty(PropertyDescriptor property)
		{
			// Also matches subclasses of the attribute; throws when property is null.
			foreach (var att in property.Attributes)
			{
				if (att is DesignerActionListAttribute)
					return true;
			}
			return false;
		}

	}
}

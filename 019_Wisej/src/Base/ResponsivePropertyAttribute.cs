namespace Wisej.Base {
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;

	/// <summary>
	/// Indicates a responsive design property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public class ResponsivePropertyAttribute : Attribute {

		/// <summary>
		/// Indicates if the property is a responsive design property.
		/// </summary>
		/// <param name="property">The property associated with the descriptor.</param>
		/// <returns><c>true</c> if the property is a responsive design property, <c>false</c> if not.</returns>
		internal static bool IsResponsiveProperty(PropertyDescriptor property) {
			// The attribute is matched by type, so subclasses of this attribute also count.
			foreach (var attribute in property.Attributes) {
				if (attribute is ResponsivePropertyAttribute)
					return true;
			}

			return false;
		}
	}
}

using System;
using System.ComponentModel;

namespace Wisej.Base;

/// <summary>
/// Specifies the source property that determines whether the responsive value of this property must be used or not.
/// When set, the value of property can be inherited by the source value from <see cref="ResponsiveProfile"/>.
/// </summary>
internal class ResponsivePropertySourceAttribute : Attribute
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ResponsivePropertySourceAttribute" /> class.
	/// </summary>
	/// <param name="property">The source property.</param>
	public ResponsivePropertySourceAttribute(PropertyDescriptor property)
	{
		// Holds a descriptor rather than a name, so the source is already resolved when the
		// attribute is built.
		Property = property;
	}

	/// <summary>
	/// Returns the source property.
	/// </summary>
	public PropertyDescriptor Property { get; private set; }
}

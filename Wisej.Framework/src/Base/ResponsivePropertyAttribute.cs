using System;
using System.ComponentModel;

namespace Wisej.Base;

/// <summary>
/// Specifies whether a property supports the <see cref="ResponsiveProfile"/> to change the property value according to
/// the scenarios defined in <see cref="ResponsiveProfile.WhenExpression"/>.
/// Applying this attribute to any class' property will automatically enable responsiveness for that property.
/// </summary>
[ApiCategory("Responsive")]
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
public class ResponsivePropertyAttribute : Attribute
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ResponsivePropertyAttribute"/> class with the <see cref="IsResponsive"/>
	/// set to true.
	/// </summary>
	public ResponsivePropertyAttribute()
	{
		// The parameterless form enables responsiveness with no source property.
		this.IsResponsive = true;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ResponsivePropertyAttribute"/> class with the <see cref="IsResponsive"/>
	/// set to the specified value.
	/// </summary>
	public ResponsivePropertyAttribute(bool enabled)
	{
		// Passing false lets a property opt out; the collection then skips it.
		this.IsResponsive = enabled;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ResponsivePropertyAttribute" /> class.
	/// </summary>
	/// <param name="sourceProperty">Name of the source property to link to.</param>
	public ResponsivePropertyAttribute(string sourceProperty)
	{
		this.IsResponsive = true;
		// Naming a source property also enables responsiveness.
		this.SourceProperty = sourceProperty;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ResponsivePropertyAttribute" /> class.
	/// </summary>
	/// <param name="enabled">Value indicating whether responsiveness is enabled.</param>
	/// <param name="sourceProperty">Name of the source property to link to.</param>
	public ResponsivePropertyAttribute(bool enabled, string sourceProperty)
	{
		this.IsResponsive = enabled;
		this.SourceProperty = sourceProperty;
	}

	/// <summary>
	/// Gets whether the property is responsive.
	/// </summary>
	public bool IsResponsive { get; private set; }

	/// <summary>
	/// Gets the name of the source property to link to.
	/// </summary>
	public string SourceProperty { get; private set; }

	/// <summary>
	/// Gets a value indicating whether the specified property support responsive mode.
	/// </summary>
	public static bool IsResponsiveProperty(PropertyDescriptor property)
	{
		// Unmarked properties yield null from the indexer, which reads as not responsive.
		var result = (ResponsivePropertyAttribute)property.Attributes[typeof(ResponsivePropertyAttribute)];
		return result?.IsResponsive ?? false;
	}

	/// <summary>
	/// Gets a <see cref="ResponsivePropertyAttribute"/> for the specified property.
	/// </summary>
	public static ResponsivePropertyAttribute GetResponsiveAttribute(PropertyDescriptor property)
	{
		// Returns null when the property has no such attribute.
		return (ResponsivePropertyAttribute)property.Attributes[typeof(ResponsivePropertyAttribute)];
	}
}

using System;
using System.ComponentModel;

namespace Wisej.Base;

/// <summary>
/// Specifies the category in which the property or event will be displayed in a visual development tool.
/// Use SRCategoryAttribute instead of CategoryAttribute.
/// </summary>
[AttributeUsage(AttributeTargets.All)]
[EditorBrowsable(EditorBrowsableState.Never)]
public class SRCategoryAttribute : CategoryAttribute
{
	/// <summary>
	/// Initializes a new instance of the SRCategoryAttribute class, using the specified category name to look up a localized string for the category name.
	/// </summary>
	/// <param name="category">The name of the category.</param>
	public SRCategoryAttribute(string category) : base(category)
	{
	}

	/// <summary>
	/// Gets the localized category name corresponding to the specified category key.
	/// </summary>
	/// <param name="value">The category key into the localized resource.</param>
	/// <returns>The localized name of the category, or the key itself if a localized name does not exist.</returns>
	protected override string GetLocalizedString(string value)
	{
		// A category with no localized entry shows its key unchanged.
		return SR.GetString(value);
	}
}

namespace Wisej.ThemeBuilder
{
	/// <summary>
	/// Kind of theme entry held by a tree node or shown by a property grid item.
	/// </summary>
	internal enum ThemePropertyType
	{
		None,
		Colors,
		Color,
		Images,
		Image,
		Fonts,
		Font,
		Stylesheet,
		StylesheetRules,
		Appearances,
		Appearance,
		Component,
		State,
		Styles,
		Style,
		Properties,
		Property
	}
}

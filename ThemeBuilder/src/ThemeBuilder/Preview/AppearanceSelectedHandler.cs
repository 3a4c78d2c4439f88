namespace Wisej.ThemeBuilder.Preview
{
	/// <summary>
	/// Handles the click on a preview element that names its appearance key.
	/// </summary>
	internal delegate void AppearanceSelectedHandler(object sender, AppearanceSelectedArgs e);
}

namespace Wisej.ThemeBuilder.Editors
{
	/// <summary>
	/// Language of the text edited in the <see cref="CodeEditorUI"/>.
	/// </summary>
	internal enum CodeType
	{
		JSON,
		CSS
	}
}

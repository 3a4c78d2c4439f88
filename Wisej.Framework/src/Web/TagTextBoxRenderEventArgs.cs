using System.Drawing;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the <see cref="TagTextBox.TagRender"/> event.
	/// </summary>
	[ApiCategory("Editors/TagTextBox")]
	public class TagTextBoxRenderEventArgs : TagTextBoxEventArgs
	{
		public TagTextBoxRenderEventArgs(string text, int index) : base (text, index)
		{
		}

		/// <summary>
		/// Html, ForeColor and BackColor stay at their defaults (null and Color.Empty) unless a
		/// handler sets them.
		/// </summary>
		public string Html { get; set; }

		public Color ForeColor { get; set; }

		public Color BackColor { get; set; }
	}
}

using System;
using Wisej.Web;

namespace Wisej.Web
{
	/// <summary>
	/// The base event arguments that get passed to many of the events the control handles.
	/// </summary>
	public class TagTextBoxEventArgs : EventArgs
	{
		public TagTextBoxEventArgs(string text)
		{

			// Null is rejected, but an empty string is accepted.
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}

			this.Text = text;
		}

		/// <summary>
		/// The value of the tag text.
		/// </summary>
		public string Text { get; private set; }
	}

	/// <summary>
	/// The rendering event arguments that get passed to the render event.
	/// </summary>
	public class TagTextBoxRenderEventArgs : TagTextBoxEventArgs
	{

		/// <summary>
		/// Handlers fill in Html and the colors. A Color property left unset stays Color.Empty.
		/// </summary>
		public TagTextBoxRenderEventArgs(string text)
			: base(text)
		{
		}

		/// <summary>
		/// The html to render to the client, representing the tag.
		/// </summary>
		public string Html { get; set; }

		/// <summary>
		/// The text color of the tag.
		/// </summary>
		public System.Drawing.Color ForeColor { get; set; }

		/// <summary>
		/// The color of the tag.
		/// </summary>
		public System.Drawing.Color BackColor { get; set; }
	}
}

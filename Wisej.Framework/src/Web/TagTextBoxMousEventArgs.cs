using System;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the <see cref="TagTextBox"/> events not related to canceling, such as the 
	/// <see cref="TagTextBox.Click"/>, <see cref="TagTextBox.MouseHover"/> or <see cref="TagTextBox.MouseUp"/> events.
	/// </summary>
	[ApiCategory("Editors/TagTextBox")]
	public class TagTextBoxMousEventArgs : MouseEventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TagTextBoxMousEventArgs"/> class.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="index"></param>
		/// <param name="button"></param>
		/// <param name="clicks"></param>
		public TagTextBoxMousEventArgs(string text, int index, MouseButtons button, int clicks)
			: base(button, clicks, 0, 0, 0)
		{
			// The same null check as TagTextBoxEventArgs. This class derives from MouseEventArgs
			// instead, so it cannot reuse that check.
			if (text == null)
				throw new ArgumentNullException("text");

			// The base gets zero for x, y and delta, so handlers receive only the button and click
			// count, with no pointer position.
			this.Text = text;
			this.Index = index;
		}

		/// <summary>
		/// Returns the tag's text clicked.
		/// </summary>
		public string Text { get; private set; }

		/// <summary>
		/// Returns the index of the tag clicked.
		/// </summary>
		public int Index { get; private set; }
	}
}

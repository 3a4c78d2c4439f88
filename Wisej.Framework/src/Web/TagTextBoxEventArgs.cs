using System;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the <see cref="TagTextBox"/> events not related to canceling, such as the 
	/// <see cref="TagTextBox.Click"/>, <see cref="TagTextBox.MouseHover"/> or <see cref="TagTextBox.MouseUp"/> events.
	/// </summary>
	[ApiCategory("Editors/TagTextBox")]
	public class TagTextBoxEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TagTextBoxEventArgs"/> class.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="index"></param>
		public TagTextBoxEventArgs(string text, int index)
			: base()
		{
			// A null text is rejected here, so Text is never null in any handler. An empty string
			// is still accepted.
			if (text == null)
				throw new ArgumentNullException("text");

			this.Text = text;
			// Index is not range-checked against the tag list.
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

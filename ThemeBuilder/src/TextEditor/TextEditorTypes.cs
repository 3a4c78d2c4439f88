using System;
using System.ComponentModel;
using System.Drawing;

namespace Wisej.TextEditor
{
	/// <summary>
	/// Language of the edited text: JS folds the blocks that { and [ open; Custom and HTML fold nothing.
	/// </summary>
	internal enum Language
	{
		Custom,
		JS,
		HTML
	}

	/// <summary>
	/// Folding state of a line.
	/// </summary>
	internal enum VisibleState
	{
		Visible,
		StartOfHiddenBlock,
		Hidden
	}

	/// <summary>
	/// Folding state of one line of the <see cref="EditBox"/>.
	/// </summary>
	internal class LineInfo
	{
		public VisibleState VisibleState { get; set; }
	}

	/// <summary>
	/// Text of one line and the block markers it holds: the bracket that opens a block at its end,
	/// the bracket that closes one at its start.
	/// </summary>
	internal class Line
	{
		public Line(string text, string foldingStartMarker, string foldingEndMarker)
		{
			this.Text = text;
			this.FoldingStartMarker = foldingStartMarker;
			this.FoldingEndMarker = foldingEndMarker;
		}

		public string Text { get; private set; }
		public string FoldingStartMarker { get; private set; }
		public string FoldingEndMarker { get; private set; }
	}

	/// <summary>
	/// A whole line of the <see cref="EditBox"/>, used to select it.
	/// </summary>
	internal class Range
	{
		public Range(EditBox editBox, int iLine)
		{
			this.EditBox = editBox;
			this.Line = iLine;
		}

		public EditBox EditBox { get; private set; }
		public int Line { get; private set; }
	}

	/// <summary>
	/// Data of the delayed text change event.
	/// </summary>
	internal class TextChangedEventArgs : EventArgs
	{
	}

	/// <summary>
	/// Colors of the folding markers.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	internal class ServiceColors
	{
		public Color CollapseMarkerBackColor { get; set; }
		public Color CollapseMarkerBorderColor { get; set; }
		public Color CollapseMarkerForeColor { get; set; }
		public Color ExpandMarkerBackColor { get; set; }
		public Color ExpandMarkerBorderColor { get; set; }
		public Color ExpandMarkerForeColor { get; set; }
	}
}

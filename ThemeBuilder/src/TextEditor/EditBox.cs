using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Wisej.TextEditor
{
	/// <summary>
	/// Code editor: a plain text box with undo/redo, find and replace, zoom and folding of the
	/// blocks that brackets open and close. While a block is folded the text is read-only, so
	/// the folded view and the text never differ.
	/// </summary>
	[ToolboxItem(false)]
	internal class EditBox : UserControl, ISupportInitialize
	{
		private readonly TextBox box;
		private readonly Timer delay;
		private readonly List<string> undoStack = new List<string>();
		private readonly List<string> redoStack = new List<string>();

		private List<string> lines = new List<string> { "" };
		private List<LineInfo> lineInfos = new List<LineInfo> { new LineInfo() };
		private readonly HashSet<int> collapsed = new HashSet<int>();
		private string lastText = "";
		private bool initializing;
		private bool updating;
		private bool textChangedPending;
		private bool selectionChangedPending;
		private int zoom = 100;
		private float baseFontSize;

		public EditBox()
		{
			this.box = new TextBox
			{
				Multiline = true,
				AcceptsTab = true,
				AcceptsReturn = true,
				WordWrap = false,
				ScrollBars = ScrollBars.Both,
				HideSelection = false,
				BorderStyle = BorderStyle.None,
				Dock = DockStyle.Fill,
				Font = new Font(FontFamily.GenericMonospace, 10f)
			};
			this.baseFontSize = this.box.Font.Size;
			this.box.TextChanged += box_TextChanged;
			this.box.KeyUp += (s, e) => SelectionMoved();
			this.box.MouseUp += (s, e) => SelectionMoved();
			this.Controls.Add(this.box);

			this.delay = new Timer { Interval = 100 };
			this.delay.Tick += delay_Tick;

			this.ServiceColors = new ServiceColors();
		}

		#region Settings

		public bool AllowMacroRecording { get; set; }
		public char[] AutoCompleteBracketsList { get; set; }
		public bool AutoIndentChars { get; set; }
		public string AutoIndentCharsPatterns { get; set; }
		public Brush BackBrush { get; set; }
		public BracketsHighlightStrategy BracketsHighlightStrategy { get; set; }
		public int CharHeight { get; set; }
		public int CharWidth { get; set; }
		public Color DisabledColor { get; set; }
		public bool IsReplaceMode { get; set; }
		public char LeftBracket { get; set; }
		public char LeftBracket2 { get; set; }
		public char RightBracket { get; set; }
		public char RightBracket2 { get; set; }
		public int LineInterval { get; set; }
		public Padding Paddings { get; set; }
		public Color SelectionColor { get; set; }
		public bool WordWrapAutoIndent { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ServiceColors ServiceColors { get; private set; }

		/// <summary>
		/// Language of the text; JS folds the blocks that { and [ open.
		/// </summary>
		public Language Language { get; set; }

		/// <summary>
		/// Prefix of a line comment in the edited language; null when it has none.
		/// </summary>
		public string CommentPrefix { get; set; }

		/// <summary>
		/// Font size in percent of the normal size.
		/// </summary>
		public int Zoom
		{
			get { return this.zoom; }
			set
			{
				this.zoom = Math.Max(10, value);
				this.box.Font = new Font(this.box.Font.FontFamily, this.baseFontSize * this.zoom / 100f);
			}
		}

		#endregion

		#region Text and lines

		/// <summary>
		/// The whole text, folded blocks included.
		/// </summary>
		[Browsable(true)]
		public override string Text
		{
			get { return string.Join("\r\n", this.lines); }
			set
			{
				SetLines(value ?? "");
				ShowLines();
				TextModified();
			}
		}

		/// <summary>
		/// Whether the text was changed since it was loaded.
		/// </summary>
		public bool IsChanged { get; set; }

		public int LinesCount => this.lines.Count;

		/// <summary>
		/// The line at the index, with its folding markers.
		/// </summary>
		public Line this[int index]
		{
			get
			{
				var text = this.lines[index];
				var trimmed = text.Trim();
				var folds = this.Language == Language.JS;
				return new Line(
					text,
					folds && (trimmed.EndsWith("{") || trimmed.EndsWith("[")) ? trimmed.Substring(trimmed.Length - 1) : null,
					folds && (trimmed.StartsWith("}") || trimmed.StartsWith("]")) ? trimmed.Substring(0, 1) : null);
			}
		}

		/// <summary>
		/// Folding state of each line.
		/// </summary>
		public IList<LineInfo> LineInfos => this.lineInfos;

		private void SetLines(string text)
		{
			this.lines = text.Replace("\r\n", "\n").Split('\n').ToList();
			this.lineInfos = this.lines.Select(o => new LineInfo()).ToList();
			this.collapsed.Clear();
		}

		/// <summary>
		/// Shows the visible lines in the text box; a folded block shows its first line followed
		/// by "...".
		/// </summary>
		private void ShowLines()
		{
			var folded = this.lineInfos.Any(o => o.VisibleState != VisibleState.Visible);
			var text = folded
				? string.Join("\r\n", this.lines
					.Select((line, i) => this.lineInfos[i].VisibleState == VisibleState.StartOfHiddenBlock ? line + " ..." : line)
					.Where((line, i) => this.lineInfos[i].VisibleState != VisibleState.Hidden))
				: string.Join("\r\n", this.lines);

			this.updating = true;
			this.box.ReadOnly = folded;
			this.box.Text = text;
			this.updating = false;
		}

		private void box_TextChanged(object sender, EventArgs e)
		{
			if (this.updating)
				return;

			SetLines(this.box.Text);
			TextModified();
		}

		/// <summary>
		/// Records the change for undo and schedules the delayed event; changes made while
		/// initializing load the text and clear the history instead.
		/// </summary>
		private void TextModified()
		{
			var text = this.Text;
			if (this.initializing)
			{
				this.undoStack.Clear();
				this.redoStack.Clear();
				this.IsChanged = false;
			}
			else if (text != this.lastText)
			{
				this.undoStack.Add(this.lastText);
				this.redoStack.Clear();
				this.IsChanged = true;
			}
			this.lastText = text;

			this.UndoRedoStateChanged?.Invoke(this, EventArgs.Empty);
			this.textChangedPending = true;
			this.delay.Stop();
			this.delay.Start();
		}

		private void SelectionMoved()
		{
			this.selectionChangedPending = true;
			this.delay.Stop();
			this.delay.Start();
		}

		private void delay_Tick(object sender, EventArgs e)
		{
			this.delay.Stop();
			if (this.textChangedPending)
			{
				this.textChangedPending = false;
				this.TextChangedDelayed?.Invoke(this, new TextChangedEventArgs());
			}
			if (this.selectionChangedPending)
			{
				this.selectionChangedPending = false;
				this.SelectionChangedDelayed?.Invoke(this, EventArgs.Empty);
			}
		}

		#endregion

		#region ISupportInitialize

		public void BeginInit()
		{
			this.initializing = true;
		}

		public void EndInit()
		{
			this.initializing = false;
		}

		#endregion

		#region Selection and clipboard

		public int SelectionLength => this.box.SelectionLength;

		public string SelectedText => this.box.SelectedText;

		/// <summary>
		/// Gets or sets the selected range; selecting a folded line unfolds the text.
		/// </summary>
		public Range Selection
		{
			get { return new Range(this, GetLineOfPosition(this.box.SelectionStart)); }
			set
			{
				if (value == null)
					return;

				if (this.lineInfos[value.Line].VisibleState == VisibleState.Hidden)
					ExpandAllFoldingBlocks();

				var start = GetPositionOfLine(value.Line);
				var length = this.lines[value.Line].Length;
				this.box.Select(start, length);
				SelectionMoved();
			}
		}

		public void DoCaretVisible()
		{
			this.box.ScrollToCaret();
		}

		/// <summary>
		/// Indents each line by one tab per block that the brackets { [ ( open around it.
		/// </summary>
		public void DoAutoIndent()
		{
			var depth = 0;
			var indented = new List<string>(this.lines.Count);
			foreach (var line in this.lines)
			{
				var trimmed = line.Trim();
				var opens = trimmed.Count(c => c == '{' || c == '[' || c == '(');
				var closes = trimmed.Count(c => c == '}' || c == ']' || c == ')');
				var leadingCloses = trimmed.TakeWhile(c => c == '}' || c == ']' || c == ')').Count();
				var level = Math.Max(0, depth - leadingCloses);
				indented.Add(trimmed.Length == 0 ? "" : new string('\t', level) + trimmed);
				depth = Math.Max(0, depth + opens - closes);
			}
			this.Text = string.Join("\r\n", indented);
		}

		public void Cut() => this.box.Cut();

		public void Copy() => this.box.Copy();

		public void Paste() => this.box.Paste();

		/// <summary>
		/// Position in the text box of the start of a visible line.
		/// </summary>
		private int GetPositionOfLine(int line)
		{
			var position = 0;
			for (var i = 0; i < line; i++)
			{
				var state = this.lineInfos[i].VisibleState;
				if (state == VisibleState.Hidden)
					continue;

				position += this.lines[i].Length + (state == VisibleState.StartOfHiddenBlock ? 4 : 0) + 2;
			}
			return position;
		}

		private int GetLineOfPosition(int position)
		{
			for (var i = 0; i < this.lines.Count; i++)
			{
				var state = this.lineInfos[i].VisibleState;
				if (state == VisibleState.Hidden)
					continue;

				var length = this.lines[i].Length + (state == VisibleState.StartOfHiddenBlock ? 4 : 0) + 2;
				if (position < length)
					return i;
				position -= length;
			}
			return Math.Max(0, this.lines.Count - 1);
		}

		#endregion

		#region Undo

		public bool UndoEnabled => this.undoStack.Count > 0 && !this.box.ReadOnly;

		public bool RedoEnabled => this.redoStack.Count > 0 && !this.box.ReadOnly;

		public void Undo()
		{
			if (!this.UndoEnabled)
				return;

			var text = this.undoStack[this.undoStack.Count - 1];
			this.undoStack.RemoveAt(this.undoStack.Count - 1);
			this.redoStack.Add(this.lastText);
			RestoreText(text);
		}

		public void Redo()
		{
			if (!this.RedoEnabled)
				return;

			var text = this.redoStack[this.redoStack.Count - 1];
			this.redoStack.RemoveAt(this.redoStack.Count - 1);
			this.undoStack.Add(this.lastText);
			RestoreText(text);
		}

		private void RestoreText(string text)
		{
			SetLines(text);
			ShowLines();
			this.lastText = text;
			this.IsChanged = true;
			this.UndoRedoStateChanged?.Invoke(this, EventArgs.Empty);
			this.textChangedPending = true;
			this.delay.Stop();
			this.delay.Start();
		}

		#endregion

		#region Folding

		/// <summary>
		/// Index of the line that closes the block opened at the line, or -1.
		/// </summary>
		private int FindBlockEnd(int start)
		{
			var depth = 0;
			for (var i = start; i < this.lines.Count; i++)
			{
				var line = this[i];
				if (line.FoldingEndMarker != null && i > start)
					depth--;
				if (depth == 0 && i > start)
					return i;
				if (line.FoldingStartMarker != null)
					depth++;
			}
			return -1;
		}

		/// <summary>
		/// Folds every block, nested ones included.
		/// </summary>
		public void CollapseAllFoldingBlocks()
		{
			this.collapsed.Clear();
			for (var i = 0; i < this.lines.Count; i++)
			{
				if (this[i].FoldingStartMarker != null && FindBlockEnd(i) > 0)
					this.collapsed.Add(i);
			}

			ApplyFolding();
		}

		public void ExpandAllFoldingBlocks()
		{
			this.collapsed.Clear();
			ApplyFolding();
		}

		/// <summary>
		/// Unfolds the block that starts at the line; the blocks folded inside it stay folded.
		/// </summary>
		public void ExpandFoldedBlock(int line)
		{
			if (this.collapsed.Remove(line))
				ApplyFolding();
		}

		/// <summary>
		/// Hides the lines inside each folded block, from the line after its start to its end.
		/// </summary>
		private void ApplyFolding()
		{
			var hidden = new bool[this.lines.Count];
			foreach (var start in this.collapsed.OrderBy(o => o))
			{
				if (hidden[start])
					continue;

				var end = FindBlockEnd(start);
				for (var j = start + 1; j <= end; j++)
					hidden[j] = true;
			}

			for (var i = 0; i < this.lines.Count; i++)
			{
				this.lineInfos[i].VisibleState =
					hidden[i] ? VisibleState.Hidden :
					this.collapsed.Contains(i) ? VisibleState.StartOfHiddenBlock :
					VisibleState.Visible;
			}

			ShowLines();
			this.UndoRedoStateChanged?.Invoke(this, EventArgs.Empty);
		}

		#endregion

		#region Find and replace

		public void ShowFindDialog(string text)
		{
			ShowSearchDialog(text, false);
		}

		public void ShowReplaceDialog(string text)
		{
			ShowSearchDialog(text, true);
		}

		private void ShowSearchDialog(string text, bool replace)
		{
			if (replace)
				ExpandAllFoldingBlocks();

			using (var dialog = new SearchDialog(this, text, replace))
				dialog.ShowDialog(FindForm());
		}

		/// <summary>
		/// Selects the next occurrence of the text after the selection, starting over at the top.
		/// </summary>
		internal bool FindNext(string text)
		{
			if (string.IsNullOrEmpty(text))
				return false;

			var content = this.box.Text;
			var start = Math.Min(content.Length, this.box.SelectionStart + this.box.SelectionLength);
			var index = content.IndexOf(text, start, StringComparison.OrdinalIgnoreCase);
			if (index < 0)
				index = content.IndexOf(text, 0, StringComparison.OrdinalIgnoreCase);
			if (index < 0)
				return false;

			this.box.Select(index, text.Length);
			this.box.ScrollToCaret();
			SelectionMoved();
			return true;
		}

		/// <summary>
		/// Replaces the selected occurrence, then finds the next one.
		/// </summary>
		internal bool ReplaceNext(string text, string replacement)
		{
			if (string.Equals(this.box.SelectedText, text, StringComparison.OrdinalIgnoreCase) && !this.box.ReadOnly)
				this.box.SelectedText = replacement ?? "";

			return FindNext(text);
		}

		internal int ReplaceAll(string text, string replacement)
		{
			if (string.IsNullOrEmpty(text) || this.box.ReadOnly)
				return 0;

			var count = 0;
			var content = this.box.Text;
			var result = new System.Text.StringBuilder();
			var position = 0;
			for (var index = content.IndexOf(text, StringComparison.OrdinalIgnoreCase); index >= 0; index = content.IndexOf(text, position, StringComparison.OrdinalIgnoreCase))
			{
				result.Append(content, position, index - position).Append(replacement);
				position = index + text.Length;
				count++;
			}
			result.Append(content, position, content.Length - position);

			if (count > 0)
				this.box.Text = result.ToString();
			return count;
		}

		/// <summary>
		/// Find and replace dialog.
		/// </summary>
		private class SearchDialog : Form
		{
			public SearchDialog(EditBox editor, string text, bool replace)
			{
				var find = new TextBox { Text = text ?? "", Location = new Point(90, 12), Width = 220 };
				var replaceWith = new TextBox { Location = new Point(90, 44), Width = 220, Visible = replace };
				var findNext = new Button { Text = "Find Next", Location = new Point(320, 10), Size = new Size(90, 26) };
				var replaceNext = new Button { Text = "Replace", Location = new Point(320, 42), Size = new Size(90, 26), Visible = replace };
				var replaceAll = new Button { Text = "Replace All", Location = new Point(320, 74), Size = new Size(90, 26), Visible = replace };
				var close = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Location = new Point(320, replace ? 106 : 42), Size = new Size(90, 26) };

				findNext.Click += (s, e) => { if (!editor.FindNext(find.Text)) MessageBox.Show(this, "Not found.", this.Text); };
				replaceNext.Click += (s, e) => editor.ReplaceNext(find.Text, replaceWith.Text);
				replaceAll.Click += (s, e) => MessageBox.Show(this, editor.ReplaceAll(find.Text, replaceWith.Text) + " replaced.", this.Text);

				this.Text = replace ? "Replace" : "Find";
				this.ClientSize = new Size(420, replace ? 142 : 78);
				this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
				this.StartPosition = FormStartPosition.CenterParent;
				this.ShowInTaskbar = false;
				this.AcceptButton = findNext;
				this.CancelButton = close;
				this.Controls.AddRange(new Control[] {
					new Label { Text = "Find what:", Location = new Point(8, 15), AutoSize = true },
					new Label { Text = "Replace with:", Location = new Point(8, 47), AutoSize = true, Visible = replace },
					find, replaceWith, findNext, replaceNext, replaceAll, close });
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Fired a moment after the text changes.
		/// </summary>
		public event EventHandler<TextChangedEventArgs> TextChangedDelayed;

		/// <summary>
		/// Fired a moment after the selection moves.
		/// </summary>
		public event EventHandler SelectionChangedDelayed;

		/// <summary>
		/// Fired when undo or redo may have become available or unavailable.
		/// </summary>
		public event EventHandler<EventArgs> UndoRedoStateChanged;

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				this.delay.Dispose();
			base.Dispose(disposing);
		}
	}
}

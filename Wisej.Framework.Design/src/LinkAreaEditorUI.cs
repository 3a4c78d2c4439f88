using System;
using System.Drawing;
using System.Windows.Forms;

namespace Wisej.Design
{
	/// <summary>
	/// Dialog of the <see cref="LinkAreaEditor"/>: the link area is the text selected in the label text.
	/// </summary>
	internal class LinkAreaEditorUI : Form
	{
		private TextBox textBox;
		private Button okButton;
		private Button cancelButton;

		public LinkAreaEditorUI()
		{
			this.Text = "LinkArea Editor";
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ShowInTaskbar = false;
			this.ClientSize = new Size(400, 200);

			this.textBox = new TextBox { Multiline = true, HideSelection = false, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
			this.okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
			this.cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			buttons.Controls.Add(this.cancelButton);
			buttons.Controls.Add(this.okButton);

			this.Controls.Add(this.textBox);
			this.Controls.Add(buttons);
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
		}

		/// <summary>
		/// Gets or sets the text of the label.
		/// </summary>
		public string Label
		{
			get { return this.textBox.Text; }
			set { this.textBox.Text = value ?? string.Empty; }
		}

		/// <summary>
		/// Gets or sets the link area: the selected text.
		/// </summary>
		public LinkArea Value
		{
			get { return new LinkArea(this.textBox.SelectionStart, this.textBox.SelectionLength); }
			set
			{
				var length = this.textBox.TextLength;
				var start = Math.Min(Math.Max(0, value.Start), length);
				// a length of -1 selects to the end of the text.
				var count = value.Length < 0 ? length - start : Math.Min(value.Length, length - start);
				this.textBox.Select(start, count);
			}
		}
	}
}

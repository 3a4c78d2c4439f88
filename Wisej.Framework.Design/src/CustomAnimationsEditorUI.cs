using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Wisej.Design
{
	/// <summary>
	/// Dialog of the <see cref="CustomAnimationsEditor"/>: the names of the custom animations, one per line.
	/// </summary>
	internal class CustomAnimationsEditorUI : Form
	{
		private TextBox namesTextBox;

		public CustomAnimationsEditorUI()
		{
			this.Text = "Custom Animations";
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ShowInTaskbar = false;
			this.ClientSize = new Size(320, 300);

			this.namesTextBox = new TextBox { Multiline = true, AcceptsReturn = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
			var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
			var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			buttons.Controls.Add(cancelButton);
			buttons.Controls.Add(okButton);

			this.Controls.Add(this.namesTextBox);
			this.Controls.Add(buttons);
			this.CancelButton = cancelButton;
		}

		/// <summary>
		/// Gets or sets the names of the custom animations: the trimmed, non empty, distinct lines.
		/// </summary>
		public List<string> Animations
		{
			get
			{
				return this.namesTextBox.Lines
					.Select(o => o.Trim())
					.Where(o => o.Length > 0)
					.Distinct()
					.ToList();
			}
			set
			{
				this.namesTextBox.Lines = value?.ToArray() ?? new string[0];
			}
		}
	}
}

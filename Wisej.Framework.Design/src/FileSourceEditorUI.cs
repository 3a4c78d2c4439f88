using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Wisej.Core;

namespace Wisej.Design
{
	/// <summary>
	/// Dialog of the <see cref="FileSourceEditorBase"/>: picks a file of the project, kept relative to the project folder.
	/// </summary>
	internal class FileSourceEditorUI : Form
	{
		private TextBox fileTextBox;
		private Button browseButton;

		public FileSourceEditorUI()
		{
			this.Text = "File Source";
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterParent;
			this.MinimizeBox = this.MaximizeBox = false;
			this.ShowInTaskbar = false;
			this.ClientSize = new Size(420, 70);

			this.fileTextBox = new TextBox { Location = new Point(8, 10), Width = 320, Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right };
			this.browseButton = new Button { Text = "...", Location = new Point(334, 8), Width = 78 };
			this.browseButton.Click += this.browseButton_Click;
			var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(256, 40) };
			var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(337, 40) };

			this.Controls.AddRange(new Control[] { this.fileTextBox, this.browseButton, okButton, cancelButton });
			this.AcceptButton = okButton;
			this.CancelButton = cancelButton;
		}

		/// <summary>
		/// Gets or sets the file source.
		/// </summary>
		public string FileSource
		{
			get { return this.fileTextBox.Text; }
			set { this.fileTextBox.Text = value ?? string.Empty; }
		}

		/// <summary>
		/// Gets or sets the file extensions offered by the file dialog, e.g. ".js".
		/// </summary>
		public string[] Extensions { get; set; }

		private void browseButton_Click(object sender, EventArgs e)
		{
			var projectPath = WisejConfiguration.ProjectPath;
			using (var dialog = new OpenFileDialog())
			{
				if (this.Extensions != null && this.Extensions.Length > 0)
				{
					var patterns = string.Join(";", this.Extensions.Select(x => "*" + x));
					dialog.Filter = patterns + "|" + patterns + "|*.*|*.*";
				}
				if (!string.IsNullOrEmpty(projectPath) && Directory.Exists(projectPath))
					dialog.InitialDirectory = projectPath;

				if (dialog.ShowDialog(this) == DialogResult.OK)
					this.FileSource = ToProjectRelative(dialog.FileName, projectPath);
			}
		}

		/// <summary>
		/// Returns the path relative to the project folder, with forward slashes, when the file is inside it.
		/// </summary>
		internal static string ToProjectRelative(string fileName, string projectPath)
		{
			if (!string.IsNullOrEmpty(projectPath))
			{
				var root = Path.GetFullPath(projectPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
				var full = Path.GetFullPath(fileName);
				if (full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
					return full.Substring(root.Length).Replace('\\', '/');
			}
			return fileName;
		}
	}
}

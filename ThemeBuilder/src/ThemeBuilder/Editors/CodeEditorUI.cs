/*
 * A dialog hosts an EditBox set to JS folding, with OK and Cancel buttons and a warning label that
 * starts hidden. Value reads and writes the editor's text directly. ShowWarning toggles the label,
 * and with CodeType JSON it makes closing with OK parse the text and ask before keeping text that
 * fails to parse.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Wisej.Core;
using Wisej.TextEditor;

namespace Wisej.ThemeBuilder.Editors
{
	/// <summary>
	/// Dialog that edits a JSON or CSS value in the code editor. With <see cref="ShowWarning"/>,
	/// JSON that doesn't parse is reported before the dialog accepts it.
	/// </summary>
	internal class CodeEditorUI : Form
	{
		private EditBox editBox;
		private Label warning;
		private Button btnOk;
		private Button btnCancel;

		public CodeEditorUI()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The edited text.
		/// </summary>
		public string Value
		{
			get { return this.editBox.Text; }
			set
			{
				this.editBox.BeginInit();
				// A null value is stored as empty text.
				this.editBox.Text = value ?? "";
				this.editBox.EndInit();
			}
		}

		/// <summary>
		/// Whether invalid JSON is reported before the value is accepted.
		/// </summary>
		public bool ShowWarning
		{
			get { return this.warning.Visible; }
			set { this.warning.Visible = value; }
		}

		/// <summary>
		/// Language of the edited text.
		/// </summary>
		public CodeType CodeType { get; set; }

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);

			// Cancel, blank text, CSS, or a hidden warning skip the parse.
			if (this.DialogResult == DialogResult.OK && this.ShowWarning && this.CodeType == CodeType.JSON && !string.IsNullOrWhiteSpace(this.Value))
			{
				try
				{
					WisejSerializer.Parse(this.Value);
				}
				catch (Exception ex)
				{
					// Answering No cancels the close so the text can be corrected. Yes closes with
					// OK and keeps the text as typed.
					if (MessageBox.Show(this, "The value is not valid JSON: " + ex.Message + "\r\n\r\nKeep it anyway?", this.Text,
						MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
						e.Cancel = true;
				}
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			ThemeUtils.SetCaptionColor(this.Handle);
		}

		private void InitializeComponent()
		{
			this.editBox = new EditBox { Name = "editBox", Dock = DockStyle.Fill, Language = Language.JS };
			this.warning = new Label
			{
				Name = "warning",
				Dock = DockStyle.Bottom,
				Height = 22,
				Text = "The value is checked for valid JSON when you press OK.",
				ForeColor = Color.DarkRed,
				TextAlign = ContentAlignment.MiddleLeft,
				Visible = false
			};
			var buttons = new Panel { Dock = DockStyle.Bottom, Height = 40 };
			this.btnOk = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Size = new Size(75, 26), Anchor = AnchorStyles.Top | AnchorStyles.Right };
			this.btnCancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Size = new Size(75, 26), Anchor = AnchorStyles.Top | AnchorStyles.Right };
			this.btnOk.Location = new Point(buttons.Width - 166, 7);
			this.btnCancel.Location = new Point(buttons.Width - 85, 7);
			buttons.Controls.Add(this.btnOk);
			buttons.Controls.Add(this.btnCancel);

			this.Name = "CodeEditorUI";
			this.Text = "Code Editor";
			this.ClientSize = new Size(600, 420);
			this.MinimizeBox = false;
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.editBox);
			this.Controls.Add(this.warning);
			this.Controls.Add(buttons);
		}
	}
}

/*
 * Collects the file name of a new theme and the theme it starts from. The constructor copies the
 * caller's theme entries into the combo box and preselects the entry holding
 * ThemeBuilder.BaseTheme. UpdateButtons runs again on each name or mixin change. After OK the
 * caller reads FileName and BaseTheme, both decided by the mixin check box at that moment.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Wisej.Core;

namespace Wisej.ThemeBuilder
{
	/// <summary>
	/// Asks for the name of a new theme and the theme it starts from, or makes it a mixin,
	/// which starts empty and holds only the entries it changes.
	/// </summary>
	internal class NewThemeDialog : Form
	{
		private Label labelName;
		private TextBox themeName;
		private Label labelBase;
		private ComboBox baseTheme;
		private CheckBox mixin;
		private Button btnOk;
		private Button btnCancel;

		public NewThemeDialog(ComboBox.ObjectCollection themes)
		{
			InitializeComponent();

			foreach (ThemeEntry entry in themes)
				this.baseTheme.Items.Add(entry);

			this.baseTheme.SelectedItem = themes.Cast<ThemeEntry>().FirstOrDefault(o => o.Theme == ThemeBuilder.BaseTheme);
			// When no entry holds the base theme, the index stays -1 and the first entry is taken
			// instead; an empty list leaves nothing selected.
			if (this.baseTheme.SelectedIndex < 0 && this.baseTheme.Items.Count > 0)
				this.baseTheme.SelectedIndex = 0;

			UpdateButtons();
		}

		/// <summary>
		/// File name of the new theme, "name.theme" or "name.mixin.theme".
		/// </summary>
		public string FileName
		{
			get
			{
				return this.themeName.Text.Trim() + (this.mixin.Checked ? ClientTheme.MixinThemeFileExtension : ClientTheme.ThemeFileExtension);
			}
		}

		/// <summary>
		/// The theme whose definitions the new theme copies: the chosen theme, or an empty one for a mixin.
		/// </summary>
		public ClientTheme BaseTheme
		{
			get
			{
				if (this.mixin.Checked)
					return new ClientTheme("", "{}");

				// With nothing selected the cast gives null and the builder's base theme is used.
				return ((ThemeEntry)this.baseTheme.SelectedItem)?.Theme ?? ThemeBuilder.BaseTheme;
			}
		}

		private void UpdateButtons()
		{
			var name = this.themeName.Text.Trim();
			this.baseTheme.Enabled = !this.mixin.Checked;
			// A name such as "dark:blue" is refused because ':' is not allowed in a file name.
			this.btnOk.Enabled = name.Length > 0 && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
		}

		private void InitializeComponent()
		{
			this.labelName = new Label { Text = "Theme name:", Location = new Point(12, 15), AutoSize = true };
			this.themeName = new TextBox { Name = "themeName", Location = new Point(110, 12), Width = 250 };
			this.labelBase = new Label { Text = "Based on:", Location = new Point(12, 47), AutoSize = true };
			this.baseTheme = new ComboBox { Name = "baseTheme", Location = new Point(110, 44), Width = 250, DropDownStyle = ComboBoxStyle.DropDownList };
			this.mixin = new CheckBox { Name = "mixin", Text = "Mixin theme (holds only its changes)", Location = new Point(110, 74), AutoSize = true };
			this.btnOk = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(204, 110), Size = new Size(75, 26) };
			this.btnCancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(285, 110), Size = new Size(75, 26) };

			this.themeName.TextChanged += (s, e) => UpdateButtons();
			this.mixin.CheckedChanged += (s, e) => UpdateButtons();

			this.Text = "New Theme";
			this.Name = "NewThemeDialog";
			this.ClientSize = new Size(374, 148);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.Controls.AddRange(new Control[] { this.labelName, this.themeName, this.labelBase, this.baseTheme, this.mixin, this.btnOk, this.btnCancel });
		}
	}
}

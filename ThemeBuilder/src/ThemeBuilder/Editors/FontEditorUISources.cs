/*
 * Edits one web font face: the caller sets the family name, sources, weight and style, shows this
 * form as a dialog, and reads the properties back after OK. Load copies them into the controls, OK
 * copies them back, and Import swaps the source list for a single base64 data URL.
 */
#region using

using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Directory = System.IO.Directory;
using Wisej.ThemeBuilder.Properties;

#endregion

namespace Wisej.ThemeBuilder.Editors
{
	internal partial class FontEditorUISources : Form
	{
		public FontEditorUISources()
		{
			this.InitializeComponent();
		}

		public string FamilyName { get; set; }
		public string[] Sources { get; set; }

		public string FontWeight { get; set; }
		public string FontStyle { get; set; }
		
		private void FontEditorUISources_Load(object sender, EventArgs e)
		{
			this.familyName.Text = FamilyName ?? "";
			// Sources appear one per line, and a null array shows an empty box.
			this.sourceList.Text = String.Join("\r\n", Sources ?? new[] { "" });

			if (!string.IsNullOrEmpty(FontWeight))
			{
				this.comboBoxFontWeight.Text = FontWeight;
			}

			// Text that matches no item leaves nothing selected, so the first entry is used.
			if (this.comboBoxFontWeight.SelectedIndex == -1)
			{
				this.comboBoxFontWeight.SelectedIndex = 0;
            }

			if (!string.IsNullOrEmpty(FontStyle))
			{
				this.comboBoxFontStyle.Text = FontStyle;
			}

			if (this.comboBoxFontStyle.SelectedIndex == -1)
			{
				this.comboBoxFontStyle.SelectedIndex = 0;
			}
        }

		private void btnOk_Click(object sender, EventArgs e)
		{
			FamilyName = this.familyName.Text;
			// Splitting on both CR and LF and dropping empties gives one source per non-blank
			// line.
			Sources = this.sourceList.Text.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			// The first entry counts as unset and yields null.
			FontStyle = this.comboBoxFontStyle.SelectedIndex > 0 ? this.comboBoxFontStyle.Text : null;
            FontWeight = this.comboBoxFontWeight.SelectedIndex > 0 ? this.comboBoxFontWeight.Text : null;
		}

		private void buttonImport_Click(object sender, EventArgs e)
		{
			using (var dialog = new OpenFileDialog
			{
				Title = Wisej.ThemeBuilder.Properties.Resources.Select_Font_File,
				Filter = "Font Files (*.eot;*.woff;*.woff2;*.ttf;*.svg)|*.eot;*.woff;*.woff2;*.ttf;*.svg",
				FilterIndex = 0,
				RestoreDirectory = false,
				CheckFileExists = true
			})
			{
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					var data = Convert.ToBase64String(File.ReadAllBytes(dialog.FileName));
					// For "a.woff2" this is "woff2", giving "data:font/woff2;base64,...".
					var extension = Path.GetExtension(dialog.FileName).Substring(1);
					var url = $"data:font/{extension};base64,{data}";

					// The URL replaces every existing source rather than adding to them.
					this.sourceList.Text = url;
				}
			}
		}

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            ThemeUtils.SetCaptionColor(this.Handle);
        }
    }
}

/*
 * Dialog for choosing either a web font, given by a family list, size, unit and style, or a named
 * font from the current client theme. SelectedFont is loaded into the controls once the window
 * handle exists, and on close SaveValue writes a new font back into it only when the result is OK.
 * The family text box and the checked font list mirror each other: checking an item adds its name
 * to the comma-separated text, and the list's checks are rebuilt from that text whenever the list
 * is reloaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Core.Design
{
	internal partial class FontEditorUI : Form
	{
		private Font _selectedFont;
		/// <summary>
		/// Families offered by the first list choice, index 0 of fontListType.
		/// </summary>
		private static readonly string[] WebFonts = new string[] {
			"Arial",
			"Arial Black",
            "Helvetica",
            "Times New Roman",
            "Courier New",
            "Verdana",
			"Georgia",
			"Comic Sans MS",
			"Trebuchet MS",
			"Impact"
		};
		/// <summary>
		/// Cache of installed families shared by all dialogs; it is filled once, the first time the
		/// system list is shown.
		/// </summary>
		private static string[] SystemFonts = null;

		public FontEditorUI()
		{
			InitializeComponent();
			this.CurrentTheme = ApplicationBase.Theme;
		}

		public FontEditorUI(ITypeDescriptorContext context)
        {
			InitializeComponent();
			// The theme comes from the edited Wisej control when the context leads to one,
			// otherwise from the application.
			var component = DesignerUtils.FindDesignComponent(context);
			this.CurrentTheme = this.FindCurrentTheme(component as IWisejControl);
        }

		private ClientTheme FindCurrentTheme(IWisejControl control)
		{
			if (control == null)
				return ApplicationBase.Theme;

			return control.Theme;
		}

        internal ClientTheme CurrentTheme { get; private set; }

        public Font SelectedFont
        {
            get { return _selectedFont; }
            set
            {
                if (_selectedFont != value)
                {
                    _selectedFont = value;
                    // Before the handle exists, the Load handler copies the font into the controls
                    // instead.
                    if (this.IsHandleCreated)
                        this.LoadValue(value);
				}
            }
        }

		private void LoadValue(Font font)
		{
			if (font == null)
				return;

			var fontName = font.OriginalFontName ?? font.Name;

			// A theme font's name starts with one prefix character, which is removed before
			// selecting the theme tab.
			if (ClientThemeReader.IsThemeFont(font))
			{
				fontName = fontName.Substring(1);

				this.themeFonts.SelectedFont = fontName;
				this.tabControl.SelectedIndex = 1;
			}

			this.fontFamily.Text = fontName;
			// The cast drops the fraction, so 12.5 becomes 12.
			this.fontSize.Value = (int)font.Size;
			this.bold.Checked = font.Bold;
			this.italic.Checked = font.Italic;
			this.underline.Checked = font.Underline;
			this.strikeout.Checked = font.Strikeout;
			this.unitPixels.Checked = font.Unit == GraphicsUnit.Pixel;
			this.unitPoints.Checked = font.Unit == GraphicsUnit.Point;
			// Setting index 0 raises SelectedIndexChanged, which reloads the web font list and
			// checks the families named in the text.
			this.fontListType.SelectedIndex = 0;
		}

		private void SaveValue()
		{
			if (this.DialogResult == DialogResult.OK)
			{
				// The theme tab wins over the web font fields; with an empty family text on the
				// web tab, SelectedFont keeps its current value.
				if (this.tabControl.SelectedIndex == 1)
				{
					this.SelectedFont = ClientThemeReader.GetThemeFont(this.CurrentTheme, this.themeFonts.SelectedFont);
				}
				else if (!string.IsNullOrEmpty(this.fontFamily.Text))
				{
					this.SelectedFont = new Font(
						this.fontFamily.Text,
						(float)this.fontSize.Value,
						(this.bold.Checked ? FontStyle.Bold : FontStyle.Regular)
						| (this.italic.Checked ? FontStyle.Italic : FontStyle.Regular)
						| (this.underline.Checked ? FontStyle.Underline : FontStyle.Regular)
						| (this.strikeout.Checked ? FontStyle.Strikeout : FontStyle.Regular),
						this.unitPixels.Checked ? GraphicsUnit.Pixel : GraphicsUnit.Point);
				}
			}
		}

		private void FontEditorUI_Load(object sender, EventArgs e)
		{
			this.LoadValue(this.SelectedFont);
		}

		private void LoadWebFonts()
		{
			this.fontList.Items.Clear();
			this.fontList.Items.AddRange(WebFonts);
			this.UpdateCheckedItems();
		}

		private void LoadSystemFonts()
		{
			this.fontList.Items.Clear();
			if (SystemFonts == null)
			{
				List<string> fonts = new List<string>();
				foreach (var font in FontFamily.Families)
				{
					// Only families that support all five styles are listed.
					if (font.IsStyleAvailable(FontStyle.Regular)
						&& font.IsStyleAvailable(FontStyle.Italic)
						&& font.IsStyleAvailable(FontStyle.Bold)
						&& font.IsStyleAvailable(FontStyle.Underline)
						&& font.IsStyleAvailable(FontStyle.Strikeout))
					{
						fonts.Add(font.Name);
					}
				}
				SystemFonts = fonts.ToArray();
			}
			this.fontList.Items.AddRange(SystemFonts);
			this.UpdateCheckedItems();
		}

		private void UpdateCheckedItems()
		{
			// Each trimmed name that exactly matches a list item is checked; the ItemCheck handler
			// then finds it already in the text and leaves the text as it is.
			var families = this.fontFamily.Text.Split(',');
			foreach (var s in families)
			{
				var family = s.Trim();
				if (family.Length > 0)
				{
					var index = this.fontList.FindStringExact(family);
					if (index > -1)
					{
						this.fontList.SetItemChecked(index, true);
					}
				}
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			this.SaveValue();
			base.OnFormClosed(e);
		}

		private void fontListType_SelectedIndexChanged(object sender, EventArgs e)
		{
			switch(this.fontListType.SelectedIndex)
			{
				case 0:
					this.LoadWebFonts();
					break;

				case 1:
					this.LoadSystemFonts();
					break;
			}
		}

		private void fontList_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// NewValue is the state being applied, since ItemCheck fires before the check changes.
			bool check = (e.NewValue == CheckState.Checked);
			string fontName = this.fontList.Items[e.Index].ToString();

			if (check)
			{
				AddFontFamily(fontName);
			}
			else
			{
				RemoveFontFamily(fontName);
			}
		}

		private void AddFontFamily(string name)
		{
			var font = new List<string>();
			font.AddRange(this.fontFamily.Text.Split(','));

			// The match is case-insensitive, so "arial" already counts as "Arial". Adding
			// "Verdana" to "Arial" gives "Arial, Verdana", with empty entries dropped.
			if (!font.Exists((o) => { return string.Equals(name, o.Trim(), StringComparison.InvariantCultureIgnoreCase); }))
			{
				font.Add(name);
				this.fontFamily.Text = string.Join(", ", font
					.Where((o) => { return o.Length > 0; })
					.Select((o) => {return o.Trim(); }));
			}
		}

		private void RemoveFontFamily(string name)
		{
			var font = new List<string>();
			font.AddRange(this.fontFamily.Text.Split(','));

			// All case-insensitive matches are removed, so removing "Verdana" from "Arial,
			// verdana" gives "Arial".
			if (font.RemoveAll((o) => { return string.Equals(name, o.Trim(), StringComparison.InvariantCultureIgnoreCase); }) > 0)
			{
				this.fontFamily.Text = string.Join(", ", font
					.Where((o) => { return o.Length > 0; })
					.Select((o) => { return o.Trim(); }));
			}
		}

		private void buttonClearFamily_Click(object sender, EventArgs e)
		{
			// The text is cleared first, so the ItemCheck handler raised by each uncheck finds
			// nothing left to remove.
			this.fontFamily.Text = "";
			foreach (var index in this.fontList.CheckedIndices)
			{
				this.fontList.SetItemChecked((int)index, false);
			}
		}

		private void themeFonts_DoubleClick(object sender, EventArgs e)
		{
			// Closing with OK makes OnFormClosed save the selected theme font.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void themeFonts_SelectedFontChanged(object sender, EventArgs e)
		{
			this.LoadValue(ClientThemeReader.GetThemeFont(this.CurrentTheme, this.themeFonts.SelectedFont));
		}
	}
}

/*
 * Shows a modal dialog for picking a font in one of two ways: by building one from a family name,
 * size, unit and style flags on the first tab, or by choosing a named font of the client theme on
 * the second tab (index 1). The font given through SelectedFont is pushed into the controls when
 * the form loads, or right away if the handle already exists. OnFormClosed writes the choice back
 * into SelectedFont only when the dialog result is OK. On the first tab, a combo box chooses
 * whether the family list shows a fixed web-safe set or the installed families.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Wisej.Core;

namespace Wisej.Design {

	/// <summary>
	/// Font editor form.
	/// </summary>
	internal partial class FontEditorUI : System.Windows.Forms.Form {

        Font _selectedFont;

        /// <summary>
        /// Names shown in fontList while the list-type combo is at index 0.
        /// </summary>
        private static readonly string[] WebFonts = new string[] {
            "Arial", "Arial Black", "Helvetica", "Times New Roman",
            "Courier New", "Verdana", "Georgia", "Comic Sans MS",
            "Trebuchet MS", "Impact"
        };

        /// <summary>
        /// Installed families that support all five styles; built on first use and then shared by
        /// every instance for the life of the process.
        /// </summary>
        private static string[] SystemFonts = null;

        public FontEditorUI() {

            InitializeComponent();
            // With no design context, the application-wide theme supplies the theme fonts.
            CurrentTheme = Wisej.Web.Application.Theme;
        }

        public FontEditorUI(ITypeDescriptorContext context) {

            InitializeComponent();
            
            var component = DesignerUtils.FindDesignComponent(context);
            // The edited component supplies its own theme; a component that is not an
            // IWisejControl falls back to the application theme in FindCurrentTheme.
            CurrentTheme = FindCurrentTheme(component as IWisejControl);
        }

        private ClientTheme FindCurrentTheme(IWisejControl control) {

            if (control == null)
                return Wisej.Web.Application.Theme;

            return control.Theme;
        }

        internal ClientTheme CurrentTheme { get; private set; }

		public Font SelectedFont {
			get { return _selectedFont; }
			// Before the handle exists, nothing is pushed into the controls; FontEditorUI_Load
			// loads the value later.
			set { 
				if (_selectedFont != value) {
					_selectedFont = value;
					if (IsHandleCreated)
						LoadValue(value);
				}
			}
		}

        private void LoadValue(Font font) {

            var fontName = "";

            if (font != null) {
                // Prefers the family name that was asked for when the font was created, and falls
                // back to the resolved Name.
                fontName = font.OriginalFontName;
                if (string.IsNullOrEmpty(fontName))
                    fontName = font.Name;
            }

            if (ClientThemeReader.IsThemeFont(font)) {
                // remove the stx character.
                fontName = fontName.Substring(1);
                // This name is the key FontList uses to find its tile. Setting the tile that is
                // already selected raises no SelectedFontChanged, so the round trip from
                // themeFonts_SelectedFontChanged does not loop.
                themeFonts.SelectedFont = fontName;
                tabControl.SelectedIndex = 1;
            }

            if (font != null) {
                fontFamily.Text = fontName;
				// The size is rounded to a whole number, e.g. 8.25 becomes 8, so the fractional
				// part is lost if the font is saved back; the value must also fall inside the
				// range the control gets from resources.
				fontSize.Value = (int)Math.Round(font.Size);
                bold.Checked = font.Bold;
                italic.Checked = font.Italic;
                underline.Checked = font.Underline;
                strikeout.Checked = font.Strikeout;
                // A unit other than pixel or point leaves both radio buttons cleared.
                unitPixels.Checked = font.Unit == GraphicsUnit.Pixel;
                unitPoints.Checked = font.Unit == GraphicsUnit.Point;
            }
            else {
                fontFamily.Text = "";
				// With no font, the style page shows the default control font size in points, and
				// the theme tab is opened.
				fontSize.Value = (int)Math.Round(Control.DefaultFont.SizeInPoints);
                bold.Checked = false;
                italic.Checked = false;
                underline.Checked = false;
                strikeout.Checked = false;
                unitPixels.Checked = false;
                unitPoints.Checked = true;
                tabControl.SelectedIndex = 1;
            }

            // Resets the family list to the web fonts; the combo's change handler refills
            // fontList.
            fontListType.SelectedIndex = 0;
        }

		private void SaveValue() {

            // Closing with Cancel or the close box leaves SelectedFont as it was.
            if (DialogResult == DialogResult.OK) { 
                if (tabControl.SelectedIndex == 1) { 
                    this.SelectedFont = ClientThemeReader.GetThemeFont(CurrentTheme, themeFonts.SelectedFont);
                }
                else if (!string.IsNullOrEmpty(fontFamily.Text)) {
                    // Each checked box adds one style bit, e.g. bold plus underline gives Bold |
                    // Underline; the unit is pixels only if that radio button is checked,
                    // otherwise points.
                    this.SelectedFont = new System.Drawing.Font(
                        fontFamily.Text, (float)fontSize.Value,
                        (bold.Checked ? FontStyle.Bold : 0) |
                            (italic.Checked ? FontStyle.Italic : 0) |
                            (underline.Checked ? FontStyle.Underline : 0) |
                            (strikeout.Checked ? FontStyle.Strikeout : 0),
                        unitPixels.Checked ? GraphicsUnit.Pixel : GraphicsUnit.Point);
                }
            }
		}

        private void FontEditorUI_Load(object sender, EventArgs e) {
            LoadValue(this.SelectedFont);
        }

        private void LoadWebFonts() {

            fontList.Items.Clear();
            fontList.Items.AddRange(WebFonts);
        }

        private void LoadSystemFonts() {

            fontList.Items.Clear();

            if (SystemFonts == null) {
                System.Collections.Generic.List<string> fonts = new System.Collections.Generic.List<string>();
                foreach(var fam in System.Drawing.FontFamily.Families) { 
                    // Only families that have every style are listed, so any combination of the
                    // check boxes can be built from the chosen family.
                    if (fam.IsStyleAvailable(FontStyle.Regular) &&
                        fam.IsStyleAvailable(FontStyle.Italic) &&
                        fam.IsStyleAvailable(FontStyle.Bold) &&
                        fam.IsStyleAvailable(FontStyle.Underline) &&
                        fam.IsStyleAvailable(FontStyle.Strikeout)) {
                        fonts.Add(fam.Name);
                    }
                }
                SystemFonts = fonts.ToArray();
            }

            fontList.Items.AddRange(SystemFonts);
        }

        protected override void OnFormClosed(FormClosedEventArgs e) {

            // Saves before the base call, so SelectedFont already holds the result once ShowDialog
            // returns to the caller.
            SaveValue();
            base.OnFormClosed(e);
        }

        private void fontListType_SelectedIndexChanged(object sender, EventArgs e) {
            // The indexes follow the order of the combo items: 0 for web fonts, 1 for system
            // fonts.
            switch (fontListType.SelectedIndex) {
                case 0:
                    LoadWebFonts();
                    break;
                case 1:
                    LoadSystemFonts();
                    break;
            }
        }

        private void fontList_ItemCheck(object sender, ItemCheckEventArgs e) {

            var listBox = sender as CheckedListBox;

            // Keeps at most one item checked. Any nested ItemCheck raised while the other items
            // are unchecked runs before the assignment below, so the name left in fontFamily is
            // the item at e.Index, even when that item is being unchecked.
            if (e.NewValue == CheckState.Checked) {
                for (var i = 0; i < listBox.Items.Count; i++) {
                    if (i != e.Index)
                        listBox.SetItemCheckState(i, CheckState.Unchecked);
                }
            }

            var fontName = fontList.Items[e.Index].ToString();
            fontFamily.Text = fontName;
        }

        
        private void themeFonts_DoubleClick(object sender, EventArgs e) {
            // Accepts the dialog; Close then runs OnFormClosed, which saves the theme font.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void themeFonts_SelectedFontChanged(object sender, EventArgs e) {
            // Selecting a theme tile reloads every control from that font, which also resets the
            // family list to the web fonts.
            LoadValue(ClientThemeReader.GetThemeFont(CurrentTheme, themeFonts.SelectedFont));
        }
    }
}

/*
 * Lays out each font of the enclosing FontEditorUI's current theme as a tile with an icon and a
 * name, and tracks one selected tile. Tiles are created only once the handle exists and
 * ShowThemeFonts is true. A name set through SelectedFont before then is kept and matched against
 * the tiles in OnHandleCreated. Clicking a tile selects it and raises SelectedFontChanged, while
 * double-clicking raises the panel's own DoubleClick. Tiles are found by control name, which is
 * the theme font name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wisej.Core;

namespace Wisej.Design {
    /// <summary>
    /// Client theme font list.
    /// </summary>
    internal class FontList : FlowLayoutPanel {

        /// <summary>
        /// Requested name, read back only while no tile is selected.
        /// </summary>
        string _selectedFont;
        FontItem _selectedItem;
        bool _themeFonts;

        private Size _itemSize = new Size(150, 34);

        public FontList() {
        }

        public string SelectedFont {
            get {
                if (SelectedFontItem != null)
                    return SelectedFontItem.Text;
                return _selectedFont;
            }
            set {
                _selectedFont = value;
                if (IsHandleCreated)
                    SelectedFontItem = (FontItem)this.Controls[value];
            }
        }

        private FontItem SelectedFontItem {
            get {
                return _selectedItem;
            }
            set {
                if (_selectedItem != value) {
                    // The old tile loses its border before the new tile gets one, so at most one
                    // tile shows as selected, and the event fires only after both flags are
                    // updated.
                    if (_selectedItem != null)
                        SelectedFontItem.Selected = false;
                    _selectedItem = value;
                    if (SelectedFontItem != null)
                        SelectedFontItem.Selected = true;

                    if (SelectedFontChanged != null)
                        SelectedFontChanged(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler SelectedFontChanged;

        [DefaultValue(typeof(Size), "150, 34")]
        public Size ItemSize {
            get {
                return _itemSize;
            }
            set {
                // Resizes the existing tiles in a single layout pass; tiles created later take the
                // size in LoadFonts.
                if (_itemSize != value) {
                    _itemSize = value;
                    SuspendLayout();
                    foreach (Control item in this.Controls)
                        item.Size = value;
                    ResumeLayout();
                }
            }
        }

        /// <summary>
        /// Read only when tiles are created, so changing it later does not affect existing tiles.
        /// </summary>
        public Image FontIcon { get; set; }

        public bool ShowThemeFonts {
            get {
                return _themeFonts;
            }
            set {
                if (_themeFonts != value) {
                    _themeFonts = value;
                    // Without a handle, OnHandleCreated performs the load instead.
                    if (this.IsHandleCreated) {
                        if (value)
                            LoadThemeFonts();
                        else
                            this.Controls.Clear();
                    }
                }
            }
        }

        protected override void OnHandleCreated(EventArgs e) {

            base.OnHandleCreated(e);

            if (ShowThemeFonts)
                LoadThemeFonts();

            // Matches the stored name against the new tiles; finding one selects it and raises
            // SelectedFontChanged.
            this.SelectedFontItem = (FontItem)this.Controls[this.SelectedFont];
        }

        public void LoadThemeFonts() {
            // The theme comes from the enclosing editor form; if there is no form yet, no tiles
            // are loaded.
            var form = (FontEditorUI)this.FindForm();
            if (form != null) { 
                ClientTheme theme = form.CurrentTheme;
                if (theme != null)
                    LoadFonts(theme.Fonts);
            }
        }

        private void LoadFonts(DynamicObject fonts) {

            // The tiles are rebuilt from scratch on every call.
            this.Controls.Clear();
            this.SuspendLayout();

            // Adds one tile per member of the theme's Fonts. The member name serves as both
            // control key and label, so SelectedFont lookups by name find it.
            foreach (DynamicObject.Member font in fonts) {
                var name = font.Name;
                var item = new FontItem(font.Name, name, this.FontIcon);
                item.Size = this.ItemSize;
                this.Controls.Add(item);
            }

            this.ResumeLayout();
        }

        protected override void OnMouseEnter(EventArgs e) {
            base.OnMouseEnter(e);
            // Taking focus on hover lets mouse-wheel input scroll the panel.
            this.Focus();
        }

        /// <summary>
        /// Represents a single Theme font item.
        /// </summary>
        private class FontItem : UserControl {
            private PictureBox fontBox;
            private Label fontText;
            private bool _selected;

            public FontItem(string name, string text, Image image) {

                // FontList looks tiles up by this name through Controls[name].
                this.Name = name;

                fontBox = new PictureBox();
                fontText = new Label();

                fontBox.BorderStyle = BorderStyle.None;
                fontText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                fontText.AutoEllipsis = true;
                fontBox.Image = image;
                fontText.Text = text;
                fontBox.Size = new Size(34, 34);
                fontBox.SizeMode = PictureBoxSizeMode.CenterImage;
                fontBox.Dock = DockStyle.Left;
                fontText.Dock = DockStyle.Fill;

                // The Fill label is added before the Left-docked picture. Docking runs in reverse
                // z-order, so the picture takes its 34 pixels first and the label fills the rest.
                this.Controls.Add(fontText);
                this.Controls.Add(fontBox);

                // set only the initial height.
                this.Height = 34;

                // The two children cover the whole tile, so their clicks stand in for clicks on
                // the tile.
                fontBox.Click += font_Click;
                fontText.Click += font_Click;
                fontBox.DoubleClick += font_DoubleClick;
                fontText.DoubleClick += font_DoubleClick;
            }

            void font_Click(object sender, EventArgs e) {
                var owner = (FontList)this.Parent;
                // The tile must sit directly inside a FontList for this cast and selection to
                // work.
                owner.SelectedFontItem = this;
            }

            void font_DoubleClick(object sender, EventArgs e) {
                var owner = (FontList)this.Parent;
                // Forwards the double-click, so subscribers to FontList.DoubleClick, such as the
                // editor, receive it.
                owner.OnDoubleClick(EventArgs.Empty);
            }

            public bool Selected {
                get {
                    return _selected;
                }
                set {
                    if (_selected != value) {
                        _selected = value;
                        // The border is the only visual sign that a tile is selected.
                        this.BorderStyle = value ? BorderStyle.FixedSingle : BorderStyle.None;
                    }
                }
            }

            /// <summary>
            /// Maps to the label, so SelectedFont returns the displayed name.
            /// </summary>
            public override string Text {
                get {
                    return fontText.Text;
                }
                set {
                    fontText.Text = value;
                }
            }
        }
    }
}

/*
 * Lists the current theme's font names as clickable rows, each an icon beside a label, and tracks
 * one selected row. Turning ShowThemeFonts on reads the members of the theme's Fonts from
 * ThemeBuilder.CurrentTheme, or from ThemeUtils.DefaultTheme when that is null, and builds one row
 * per member sized to ItemSize. Turning it off removes every row. A click on a row's icon or label
 * moves the selection border to that row and raises SelectedFontChanged, and a double click raises
 * the panel's own DoubleClick. FontIcon must be set before rows are built, since each row takes
 * the image when it is constructed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wisej.Core;

namespace Wisej.ThemeBuilder.Editors
{
    internal class FontList : FlowLayoutPanel
    {
        /// <summary>
        /// A row's Name is the font member name, and SelectedFont's setter finds rows by that Name
        /// in the panel's Controls.
        /// </summary>
        private class FontItem : UserControl
        {
            private PictureBox fontBox;
            private Label fontText;
            private bool _selected;

            public FontItem(string name, string text, Image image)
            {
                this.Name = name;

                fontBox = new PictureBox();
                fontText = new Label();

                fontBox.BorderStyle = BorderStyle.None;
                fontText.TextAlign = ContentAlignment.MiddleLeft;
                fontText.AutoEllipsis = true;

                fontBox.Image = image;
                fontText.Text = text;

                fontBox.Size = new Size(34, 34);
                fontBox.SizeMode = PictureBoxSizeMode.CenterImage;
                fontBox.Dock = DockStyle.Left;
                fontText.Dock = DockStyle.Fill;

                // The Fill label is added first so it is docked last, after the Left-docked icon
                // has taken its 34 pixels, and it fills only the space left over.
                Controls.Add(fontText);
                Controls.Add(fontBox);

                Cursor = Cursors.Hand;

                Height = 34;

                // Clicks land on the child controls rather than on the row itself, so both
                // children forward them.
                fontBox.Click += new EventHandler(font_Click);
                fontText.Click += new EventHandler(font_Click);

                fontBox.DoubleClick += new EventHandler(font_DoubleClick);
                fontText.DoubleClick += new EventHandler(font_DoubleClick);
            }

            /// <summary>
            /// Selection goes through the parent's setter so the previously selected row loses its
            /// border and SelectedFontChanged is raised.
            /// </summary>
            private void font_Click(object sender, EventArgs e)
            {
                ((FontList)this.Parent).SelectedFontItem = this;
            }
            private void font_DoubleClick(object sender, EventArgs e)
            {
                ((FontList)this.Parent).OnDoubleClick(EventArgs.Empty);
            }

            public bool Selected
            {
                get { return _selected; }
                set
                {
                    // The border changes only when the state actually flips.
                    if (_selected != value)
                    {
                        _selected = value;
                        BorderStyle = value ? BorderStyle.FixedSingle : BorderStyle.None;
                    }
                }
            }

            /// <summary>
            /// Text reads and writes the label, which is what SelectedFont returns for the selected
            /// row.
            /// </summary>
            public override string Text
            {
                get
                {
                    return fontText.Text;
                }
                set
                {
                    fontText.Text = value;
                }
            }
        }

        private FontItem _selectedItem;
        private bool _themeFonts;

        private Size _itemSize = new Size(150, 34);

        public FontList() : base()
		{
		}

        /// <summary>
        /// Gets/Sets the selected font.
        /// </summary>
        public string SelectedFont
        {
            get
            {
                if (this.SelectedFontItem != null)
                    return this.SelectedFontItem.Text;
                // No selection yields an empty string, not null.
                return "";
            }
            set
            {
                // ControlCollection's string indexer matches on Name and returns null when nothing
                // matches, so an unknown font name clears the selection.
                this.SelectedFontItem = (FontItem)this.Controls[value];
            }
        }

        private FontItem SelectedFontItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                // Reassigning the row that is already selected does nothing and raises no event.
                // Selecting row B while A is selected clears A's border, sets B's border and then
                // raises the event once.
                if (_selectedItem != value)
                {
                    if (_selectedItem != null)
                        this.SelectedFontItem.Selected = false;
                    _selectedItem = value;
                    if (this.SelectedFontItem != null)
                        this.SelectedFontItem.Selected = true;

                    if(this.SelectedFontChanged != null)
                        this.SelectedFontChanged(this, EventArgs.Empty);
                }
            }
        }


        [DefaultValue("150, 34")]
        public Size ItemSize
        {
            get
            {
                return _itemSize;
            }
            set
            {
                // A new size is applied to every existing row under one layout pass. Rows built
                // later take it in LoadFonts.
                if (_itemSize != value)
                {
                    _itemSize = value;
                    SuspendLayout();
                    foreach (Control c in Controls)
                    {
                        c.Size = value;
                    }
                    ResumeLayout();
                }
            }
        }

        public Image FontIcon
        {
            get;
            set;
        }

        public bool ShowThemeFonts
        {
            get
            {
                return _themeFonts;
            }
            set
            {
                if (_themeFonts != value)
                {
                    _themeFonts = value;
                    // LoadThemeFonts is public and can also reload the rows while the flag is
                    // already on.
                    if (value)
                        LoadThemeFonts();
                    else
                        Controls.Clear();
                }
            }
        }

        public void LoadThemeFonts()
        {
            var theme = ThemeBuilder.CurrentTheme;
            if (theme == null)
                theme = ThemeUtils.DefaultTheme;

            if (theme != null)
            {
                // Going through dynamic lets the Fonts value reach LoadFonts' DynamicObject
                // parameter without a static cast.
                dynamic themeVariables = theme.Fonts;
                LoadFonts(themeVariables);
            }
        }
        private void LoadFonts(DynamicObject fonts)
        {
            // Existing rows are removed first, so repeated loads rebuild the list instead of
            // appending duplicates.
            this.Controls.Clear();
            this.SuspendLayout();
            foreach (DynamicObject.Member f in fonts)
            {
                // The label shows the same member name that becomes the row's Name.
                string text = f.Name;
                FontItem item = new FontItem(f.Name, text, this.FontIcon);
                item.Size = this.ItemSize;
                this.Controls.Add(item);
            }
            this.ResumeLayout();
        }


        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // The panel takes focus as soon as the pointer enters it.
            this.Focus();
        }

        public event EventHandler SelectedFontChanged;
    }
}

/*
 * Displays a scrollable grid of color swatches for one of three exclusive sources: the static
 * Color properties, the SystemColors properties, or the theme colors of the hosting ColorEditorUI.
 * Items are only loaded once the handle exists. OnHandleCreated then loads the chosen source and
 * selects the item whose name matches SelectedColor. OnLayout resizes every item so whole columns
 * fill the width. Item clicks and double clicks come back through the list as selection changes
 * and as the list's own DoubleClick event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Wisej.Core;
using Wisej.Design;

namespace Wisej.Design
{
    internal class ColorList : FlowLayoutPanel
    {
        /// <summary>
        /// Requested color, kept for when no item matches. The getter prefers the selected item's
        /// color.
        /// </summary>
        private Color _selectedColor = Color.Empty;
        private Size _itemSize = new Size(150, 34);
        /// <summary>
        /// The highlighted item, or null when SelectedColor names no item in the list.
        /// </summary>
        private ColorItem _selectedItem;
        private bool _systemColors = false;
        private bool _namedColors = false;
        private bool _themeColors = false;

        public event EventHandler SelectedColorChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorList"/> class.
        /// </summary>
        public ColorList()
        {
        }

        /// <summary>
        /// Gets/sets the Color to highlight.
        /// </summary>
        public Color SelectedColor
        {
            get
            {
                if (this.SelectedColorItem != null)
                    return this.SelectedColorItem.Color;

                return _selectedColor;
            }
            set
            {
                _selectedColor = value;

                // Items are keyed by Color.Name, so the match is by name: "Red" for Color.Red, or
                // the hexadecimal ARGB name for a color built from values. No match gives null,
                // which clears the highlight.
                if (this.IsHandleCreated)
                    this.SelectedColorItem = (ColorItem)this.Controls[value.Name];
            }
        }

        /// <summary>
        /// Gets/sets the selected color item in the list.
        /// </summary>
        internal ColorItem SelectedColorItem
        {
            get => _selectedItem;
            set
            {
                // Only a real change updates the borders. Scrolling into view and raising
                // SelectedColorChanged happen only when a handler is attached.
                if (_selectedItem != value)
                {
                    if (_selectedItem != null)
                        this.SelectedColorItem.Selected = false;

                    _selectedItem = value;

                    if (this.SelectedColorItem != null)
                        this.SelectedColorItem.Selected = true;

                    if (this.SelectedColorChanged != null)
                    {
                        this.ScrollControlIntoView(value);
                        this.SelectedColorChanged.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets the minimum size of each item.  
        /// </summary>
        [DefaultValue("150, 34")]
        public Size ItemSize
        {
            get => _itemSize;
            set
            {
                // The relayout applies the new size through OnLayout. Before the handle exists the
                // value is just stored.
                if (_itemSize != value)
                {
                    _itemSize = value;

                    if (this.IsHandleCreated)
                        this.PerformLayout();
                }
            }
        }

        /// <summary>
        /// Gets the item size adjusted to fit the width available along with the widest text measured with the current font.
        /// </summary>
        /// <returns></returns>
        private Size GetEffectiveItemSize()
        {
            var itemSize = this.ItemSize;
            var font = this.Font;

            // find the width of the maximum text among the items.
            var measure = 0;
            var mright = 0;
            foreach (Control control in this.Controls)
            {
                // Ends up holding the horizontal margin of the last item, which serves as the gap
                // added per column. With no items both values stay 0.
                mright = control.Margin.Horizontal;
                // An item's Text is its label's text, so this measures the longest displayed name.
                // The width below adds a square swatch of item height and half a font height of
                // padding.
                measure = Math.Max(measure, TextRenderer.MeasureText(control.Text, font).Width);
            }

            // width + height + text padding.
            var width = Math.Max(itemSize.Width, itemSize.Height + measure + font.Height / 2);

            // adjust to the width available, leaving room for the vertical scrollbar.
            var dwidth = this.ClientSize.Width - this.Padding.Horizontal;
            // Reserves the scrollbar width while the bar is hidden, so the computed columns still
            // fit once it appears.
            if (!this.VerticalScroll.Visible)
            {
                dwidth -= SystemInformation.VerticalScrollBarWidth;
            }

            // Example: ItemSize 170x34, widest text 120 and font height 16 give width max(170, 34
            // + 120 + 8) = 170. With 583 pixels free and a 6 pixel margin, 583 / 176 gives 3
            // columns, and each item becomes 583 / 3 - 6 = 188 wide. When not even one item fits,
            // the width is left as computed.
            if (dwidth > width + mright)
            {
                var columns = dwidth / (width + mright);
                width = dwidth / columns - mright;
            }

            return new Size(width, itemSize.Height);
        }

        /// <summary>
        /// Sets the size of all items.
        /// </summary>
        private void ApplyItemSize()
        {
            // With no items there is nothing to measure or size.
            if (this.Controls.Count == 0)
                return;

            var itemSize = this.GetEffectiveItemSize();

            this.SuspendLayout();

            foreach (Control control in this.Controls)
            {
                if (control.Size != itemSize)
                    control.Size = itemSize;
            }

            // ResumeLayout(false) avoids a nested layout pass, because this runs inside OnLayout
            // just before the base arranges the items.
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Gets or sets the system colors.
        /// </summary>
        public bool ShowSystemColors
        {
            get => _systemColors;
            set
            {
                if (_systemColors != value)
                {
                    _systemColors = value;

                    // The three Show flags are exclusive. Turning one on clears the others and,
                    // with a handle, reloads items, which replaces the previous set. Turning it
                    // off empties the list. Without a handle, loading waits for OnHandleCreated.
                    if (value)
                    {
                        _namedColors = false;
                        _themeColors = false;

                        if (this.IsHandleCreated)
                            LoadSystemColors();
                    }
                    else
                        this.Controls.Clear();
                }
            }
        }

        /// <summary>
        /// Gets or sets the named colors.
        /// </summary>
        public bool ShowNamedColors
        {
            get => _namedColors;
            set
            {
                if (_namedColors != value)
                {
                    _namedColors = value;

                    if (value)
                    {
                        _systemColors = false;
                        _themeColors = false;

                        if (this.IsHandleCreated)
                            LoadNamedColors();
                    }
                    else
                        this.Controls.Clear();
                }
            }
        }

        /// <summary>
        /// Gets or sets the theme colors.
        /// </summary>
        public bool ShowThemeColors
        {
            get => _themeColors;
            set
            {
                if (_themeColors != value)
                {
                    _themeColors = value;
                    _systemColors = false;

                    if (value)
                    {
                        _namedColors = false;
                        _systemColors = false;

                        if (this.IsHandleCreated)
                            LoadThemeColors();
                    }
                    else
                        this.Controls.Clear();
                }
            }
        }


        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // Scales the item size along with the DPI scaling of the form, so 170x34 at factor 1.5
            // becomes 255x51. The field is written directly, so no layout is forced here.
            _itemSize = new Size(
                (int)Math.Round(_itemSize.Width * factor.Width),
                (int)Math.Round(_itemSize.Height * factor.Height));

            base.ScaleControl(factor, specified);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            // Items are sized before the base FlowLayoutPanel arranges them, so the wrap into
            // columns uses the new sizes.
            this.ApplyItemSize();

            base.OnLayout(e);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            // A new font changes the measured text width, so the items are resized.
            if (this.IsHandleCreated)
                this.PerformLayout();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            if (this.ShowNamedColors)
                this.LoadNamedColors();

            else if (this.ShowSystemColors)
                this.LoadSystemColors();

            else if (this.ShowThemeColors)
                this.LoadThemeColors();

            // Runs after loading so the stored color can be matched. It may raise
            // SelectedColorChanged, which ColorEditorUI uses to read the color back.
            this.SelectedColorItem = (ColorItem)this.Controls[this.SelectedColor.Name];
        }

        public void LoadThemeColors()
        {
            // The list expects to sit on a ColorEditorUI, whose CurrentTheme supplies the colors.
            // With no form yet, FindForm gives null and nothing loads.
            var parent = (ColorEditorUI)this.FindForm();
            var theme = parent?.CurrentTheme;

            if (theme != null)
            {
                DynamicObject dynamicColors = theme.Colors;

                // Keyed and sorted by the theme's color name, so a repeated name keeps its last
                // value. Each value is read as text and turned into a Color by ClientThemeReader.
                var colors = new SortedDictionary<string, Color>();
                foreach (DynamicObject.Member item in dynamicColors)
                {
                    var name = item.Name;
                    var value = Convert.ToString(item.Value);
                    colors[name] = ClientThemeReader.TranslateColor(value, name);
                }

                this.LoadColors(colors);
            }
        }

        /// <summary>
        /// Loads the named system colors.
        /// </summary>
        public void LoadSystemColors()
        {
            var targetType = typeof(SystemColors);

            var colors = new SortedDictionary<string, Color>();
            // Reflection collects every public static Color property, keyed and sorted by property
            // name.
            foreach (PropertyInfo prop in targetType.GetProperties())
            {
                if (prop.PropertyType == typeof(Color))
                {
                    var methodInfo = prop.GetGetMethod();
                    if (methodInfo != null && methodInfo.IsPublic && methodInfo.IsStatic)
                    {
                        colors[prop.Name] = (Color)prop.GetValue(null);
                    }
                }
            }

            this.LoadColors(colors);
        }

        /// <summary>
        /// Loads the named colors.
        /// </summary>
        public void LoadNamedColors()
        {
            var targetType = typeof(Color);

            var colors = new SortedDictionary<string, Color>();
            // Same scan as LoadSystemColors, but over Color, whose static properties are the named
            // colors such as Red or Transparent.
            foreach (PropertyInfo prop in targetType.GetProperties())
            {
                if (prop.PropertyType == typeof(Color))
                {
                    var methodInfo = prop.GetGetMethod();
                    if (methodInfo != null && methodInfo.IsPublic && methodInfo.IsStatic)
                    {
                        colors[prop.Name] = (Color)prop.GetValue(null);
                    }
                }
            }

            this.LoadColors(colors);
        }

        /// <summary>
        /// Loads a dictionary of default colors.
        /// </summary>
        /// <param name="colors"></param>
        private void LoadColors(IDictionary<string, Color> colors)
        {
            this.Controls.Clear();
            this.SuspendLayout();

            foreach (KeyValuePair<string, Color> item in colors)
            {
                var name = item.Key;
                var color = item.Value;

                // The control Name is the color's Name, which is the key SelectedColor looks up.
                // The shown text is the dictionary key, and for theme colors the two differ. Where
                // several items share a Name, the lookup finds the first.
                var colorItem = new ColorItem(color.Name, name, color); ;

                this.Controls.Add(colorItem);
            }

            this.ResumeLayout();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            this.Focus();
        }

        /// <summary>
        /// Swatch for one color: a bordered box docked left and kept square, plus a label filling
        /// the rest. It must sit directly in a ColorList, since its handlers cast Parent.
        /// </summary>
        internal class ColorItem : UserControl
        {
            private Panel colorBox;
            private Label colorText;
            private bool _selected = false;

            public ColorItem(string name, string text, Color color)
            {
                this.Name = name;

                this.colorBox = new Panel();
                this.colorText = new Label();

                this.colorBox.BorderStyle = BorderStyle.FixedSingle;
                this.colorText.TextAlign = ContentAlignment.MiddleLeft;
                this.colorText.AutoEllipsis = true;

                this.colorBox.BackColor = color;
                this.colorText.Text = text;
                this.colorBox.Dock = DockStyle.Left;
                this.colorText.Dock = DockStyle.Fill;

                this.Controls.Add(this.colorText);
                this.Controls.Add(this.colorBox);

                // Initial height only; ApplyItemSize sets the real size once the list lays out.
                this.Height = 34;

                this.colorBox.Click += color_Click;
                this.colorText.Click += color_Click;

                this.colorBox.DoubleClick += color_DoubleClick;
                this.colorText.DoubleClick += color_DoubleClick;
            }

            /// <summary>
            /// A click on either child selects this item in the parent list, which moves the border
            /// and raises the list's change event.
            /// </summary>
            private void color_Click(object sender, EventArgs e)
            {
                ((ColorList)this.Parent).SelectedColorItem = this;
            }

            /// <summary>
            /// Forwards to the list's DoubleClick event, which ColorEditorUI handles by closing
            /// with OK.
            /// </summary>
            private void color_DoubleClick(object sender, EventArgs e)
            {
                ((ColorList)this.Parent).OnDoubleClick(EventArgs.Empty);
            }

            protected override void OnSizeChanged(EventArgs e)
            {
                var size = this.Height;
                // Keeps the swatch square at the current item height, e.g. 34x34 for the default
                // height.
                this.colorBox.Size = new Size(size, size);

                base.OnSizeChanged(e);
            }

            public bool Selected
            {
                get => _selected;
                set
                {
                    if (_selected != value)
                    {
                        _selected = value;
                        // The border is the only marker of selection.
                        this.BorderStyle = value ? BorderStyle.FixedSingle : BorderStyle.None;
                    }
                }
            }

            /// <summary>
            /// Routes Text to the label, so the list's text measurement sees the displayed name.
            /// </summary>
            public override string Text
            {
                get => this.colorText.Text;
                set => this.colorText.Text = value;
            }

            public Color Color
            {
                get => this.colorBox.BackColor;
                set => this.colorBox.BackColor = value;
            }
        }
    }
}

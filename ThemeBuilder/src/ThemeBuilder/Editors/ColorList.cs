/*
 * Shows a scrollable list of color swatches, each with a name, loaded either from the current
 * theme's colors or from the static Color properties of System.Drawing.Color, and tracks one
 * selected swatch. The two show flags exclude each other, and their setters load items only once
 * the window handle exists. So OnHandleCreated loads whichever flag is set and then turns the
 * stored selected name into an item. Clicking a swatch sets SelectedColorItem on the parent list,
 * which moves the border highlight and raises SelectedColorChanged; double-clicks are passed on as
 * the list's own DoubleClick.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Wisej.Core;

namespace Wisej.ThemeBuilder.Editors;

internal class ColorList : FlowLayoutPanel
{
    public event EventHandler SelectedColorChanged = null;

    /// <summary>
    /// Name kept for the getter's fallback when no item is selected, and for matching an item once
    /// the handle exists.
    /// </summary>
    string _selectedColor = null;
    ColorItem _selectedItem = null;
    bool _themeColors = false;
    bool _namedColors = false;
    Size _itemSize = new Size(150, 34);

    public ColorList()
        : base()
    {

    }

    /// <summary>
    /// Item names and texts are both the dictionary key, so the getter returns the same string the
    /// setter looks up; an unknown name makes the Controls lookup return null and clears the
    /// selection.
    /// </summary>
    public string SelectedColor
    {
        get
        {
            if (this.SelectedColorItem != null)
                return this.SelectedColorItem.Text;

            return _selectedColor ?? string.Empty;
        }
        set
        {
            _selectedColor = value;
            if (this.IsHandleCreated)
                this.SelectedColorItem = this.Controls[value] as ColorItem;
        }
    }

    internal ColorItem SelectedColorItem
    {
        get
        {
            return _selectedItem;
        }
        set
        {
            // Assigning the current item again does nothing, so the event is not raised twice for
            // one selection.
            if (_selectedItem != value)
            {
                if (_selectedItem != null)
                    this.SelectedColorItem.Selected = false;

                _selectedItem = value;

                if (this.SelectedColorItem != null)
                    this.SelectedColorItem.Selected = true;

                // Scrolling and notification both happen only while a handler is attached.
                if (this.SelectedColorChanged != null)
                {
                    this.ScrollControlIntoView((Control)value);
                    this.SelectedColorChanged(this, EventArgs.Empty);
                }
            }
        }
    }

    /// <summary>
    /// Written as a string because an attribute argument cannot be a Size instance.
    /// </summary>
    [DefaultValue("150, 34")]
    public Size ItemSize
    {
        get { return _itemSize; }
        set
        {
            if (_itemSize != value)
            {
                _itemSize = value;
                // Suspending layout makes the flow layout arrange the items once after all of them
                // are resized, rather than once per item.
                this.SuspendLayout();
                foreach (var item in this.Controls)
                    ((Control)item).Size = value;
                this.ResumeLayout();
            }
        }
    }

    public bool ShowThemeColors
    {
        get { return _themeColors; }
        set
        {
            if (_themeColors != value)
            {
                _themeColors = value;
                // Turning one source on clears the other flag without touching the items, because
                // the load that follows clears them anyway; turning a source off empties the list.
                if (value)
                {
                    _namedColors = false;
                    if (this.IsHandleCreated)
                        this.LoadThemeColors();
                }
                else
                    this.Controls.Clear();
            }
        }
    }

    public bool ShowNamedColors
    {
        get { return _namedColors; }
        set
        {
            if (_namedColors != value)
            {
                _namedColors = value;
                if (value)
                {
                    _themeColors = false;
                    if (this.IsHandleCreated)
                        this.LoadNamedColors();
                }
                else
                    this.Controls.Clear();
            }
        }
    }

    protected override void OnHandleCreated(EventArgs e)
    {
        base.OnHandleCreated(e);

        if (this.ShowNamedColors)
            this.LoadNamedColors();
        else if (this.ShowThemeColors)
            this.LoadThemeColors();

        // The name stored before the handle existed becomes the selected item here; the cast of a
        // null lookup result gives null.
        this.SelectedColorItem = (ColorItem)this.Controls[this.SelectedColor];
    }

    public void LoadThemeColors()
    {
        // The result is thrown away, but the cast throws InvalidCastException when the hosting
        // form is another type; a null form passes.
        _ = (ColorEditorUI)this.FindForm();

        var theme = ThemeBuilder.CurrentTheme;
        if (theme != null)
        {
            _ = (DynamicObject)theme.Colors;
            // The sorted dictionary puts swatches in name order, and a repeated name overwrites
            // the earlier entry.
            var list = new SortedDictionary<string, Color>();

            foreach (dynamic entry in theme.Colors)
                list[entry.Name] = ClientThemeReader.TranslateColor(Convert.ToString(entry.Value));

            this.LoadColors(list);
        }
    }

    public void LoadNamedColors()
    {
        var type = typeof(Color);
        var colors = new SortedDictionary<string, Color>();

        // Use reflection to find the known colors.
        foreach (var property in type.GetProperties())
        {
            // Only public static getters returning Color pass this filter, which picks out named
            // members such as Red or Transparent.
            if (property.PropertyType == typeof(Color))
            {
                var method = property.GetGetMethod();
                if (method != null && method.IsPublic && method.IsStatic)
                    colors[property.Name] = (Color)property.GetValue(null);
            }
        }

        this.LoadColors(colors);
    }

    void LoadColors(IDictionary<string, Color> colors)
    {
        // Clearing first makes every load replace the list instead of adding to it.
        this.Controls.Clear();

        this.SuspendLayout();

        foreach (var item in colors)
        {
            var name = item.Key;
            var text = item.Key;
            var color = item.Value;

            var control = new ColorItem(name, text, color);

            control.Size = this.ItemSize;

            this.Controls.Add(control);
        }

        this.ResumeLayout();
    }

    protected override void OnMouseEnter(EventArgs e)
    {
        base.OnMouseEnter(e);
        // Focus on hover lets the panel take mouse-wheel and key input without a click.
        this.Focus();
    }

    /// <summary>
    /// One swatch: a 34-pixel color box docked left beside a label that fills the rest of the row.
    /// </summary>
    internal class ColorItem : UserControl
    {
        Panel colorBox;
        Label colorText;
        bool _selected;

        public ColorItem(string name, string text, Color color)
        {
            this.Name = name;

            colorBox = new Panel();
            colorText = new Label();
            colorBox.BorderStyle = BorderStyle.FixedSingle;
            colorText.TextAlign = ContentAlignment.MiddleLeft;
            colorText.AutoEllipsis = true;

            colorBox.BackColor = color;
            colorText.Text = text;

            colorBox.Size = new Size(34, 34);
            colorBox.Dock = DockStyle.Left;
            colorText.Dock = DockStyle.Fill;

            // Docking runs from the control added last to the one added first, so the box claims
            // its left strip before the label fills what is left.
            this.Controls.Add(colorText);
            this.Controls.Add(colorBox);

            this.Cursor = Cursors.Hand;

            this.Height = 34;

            colorBox.Click += new EventHandler(color_Click);
            colorText.Click += new EventHandler(color_Click);
            colorBox.DoubleClick += new EventHandler(color_DoubleClick);
            colorText.DoubleClick += new EventHandler(color_DoubleClick);
        }

        /// <summary>
        /// Assumes the parent is a ColorList, which holds for items created by LoadColors.
        /// </summary>
        private void color_Click(object sender, EventArgs e)
        {
            ((ColorList)this.Parent).SelectedColorItem = this;
        }

        private void color_DoubleClick(object sender, EventArgs e)
        {
            ((ColorList)this.Parent).OnDoubleClick(EventArgs.Empty);
        }

        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                if (_selected != value)
                {
                    _selected = value;
                    // The border on the item itself is the only visual sign of selection.
                    this.BorderStyle = value ? BorderStyle.FixedSingle : BorderStyle.None;
                }
            }
        }

        /// <summary>
        /// Maps Text to the label, so SelectedColor reads the displayed name.
        /// </summary>
        public override string Text
        {
            get { return colorText.Text; }
            set { colorText.Text = value; }
        }

        public Color Color
        {
            get { return colorBox.BackColor; }
            set { colorBox.BackColor = value; }
        }
    }

}

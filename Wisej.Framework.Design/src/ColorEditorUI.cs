/*
 * Shows a modal color chooser with a free picker tab and three list tabs for named, theme and
 * system colors. One field holds the chosen color. Setting it pushes the value into every tab once
 * the handle exists, and each tab's change event writes its own color back. On load the lists are
 * made to build their items, the stored color is applied, and the first list holding it becomes
 * the visible tab. Double clicking an item accepts with OK.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using Wisej.Core;
using Wisej.Design.ColorPicker;

namespace Wisej.Design
{
    internal partial class ColorEditorUI : Form
    {
        /// <summary>
        /// Shared result of all tabs. It stays Color.Empty until a caller sets it or a tab reports
        /// a change.
        /// </summary>
        private Color _selectedColor = Color.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorEditorUI"/> class.
        /// </summary>
        public ColorEditorUI()
        {
            InitializeComponent();

            this.CurrentTheme = Wisej.Web.Application.Theme;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorEditorUI"/> class.
        /// </summary>
        /// <param name="context"></param>
        public ColorEditorUI(ITypeDescriptorContext context)
        {
            InitializeComponent();

            var control = DesignerUtils.FindDesignComponent(context) as IWisejControl;
            // The component behind the edited property supplies the theme, so theme colors match
            // that control. When it isn't an IWisejControl, the cast yields null and
            // FindCurrentTheme falls back to the application theme.
            this.CurrentTheme = this.FindCurrentTheme(control);
        }

        /// <summary>
        /// Finds the <see cref="ClientTheme"/> to use to pull the theme colors.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        private ClientTheme FindCurrentTheme(IWisejControl control)
        {
            if (control == null)
                return Wisej.Web.Application.Theme;

            return control.Theme;
        }

        /// <summary>
        /// Internal client theme used for theme colors.
        /// </summary>
        internal ClientTheme CurrentTheme { get; private set; }

        /// <summary>
        /// Gets/sets the selected color in any tab.
        /// </summary>
        public Color SelectedColor
        {
            get => _selectedColor;
            set
            {
                if (_selectedColor != value)
                {
                    _selectedColor = value;

                    // Before the handle exists the value is only stored, and ColorEditorUI_Load
                    // applies it later.
                    if (this.IsHandleCreated)
                        LoadValue(value);
                }
            }
        }

        /// <summary>
        /// Loads the current value in all the tabs.
        /// </summary>
        /// <param name="value"></param>
        private void LoadValue(Color value)
        {
            // Each assignment may raise that tab's SelectedColorChanged. The handler writes the
            // tab's color back into _selectedColor: the matched item's color when one is found,
            // otherwise the value just passed.
            this.webColors.SelectedColor = value;
            this.colorPicker.SelectedColor = value;
            this.themeColors.SelectedColor = value;
            this.systemColors.SelectedColor = value;
        }

        private void ColorEditorUI_Load(object sender, EventArgs e)
        {
            // Reading Handle creates the handles of lists on tabs not yet shown. That makes them
            // load their items in OnHandleCreated, so the lookup below can find a matching item.
            var handle = this.webColors.Handle;
            handle = this.themeColors.Handle;
            handle = this.systemColors.Handle;

            this.LoadValue(this.SelectedColor);

            // Priority is theme, then web, then system. When no list holds the color, the picker
            // tab at index 0 stays selected.
            if (this.themeColors.SelectedColorItem != null)
                this.tabControl.SelectedTab = this.tabThemeColors;

            else if (this.webColors.SelectedColorItem != null)
                this.tabControl.SelectedTab = this.tabWebColors;

            else if (this.systemColors.SelectedColorItem != null)
                this.tabControl.SelectedTab = this.tabSystemColors;
        }

        private void webColors_SelectedColorChanged(object sender, EventArgs e)
        {
            // Writes the field rather than the property, so the value is not pushed back into the
            // other tabs.
            _selectedColor = this.webColors.SelectedColor;
        }

        private void themeColors_SelectedColorChanged(object sender, EventArgs e)
        {
            _selectedColor = this.themeColors.SelectedColor;
        }

        private void colorPicker_SelectedColorChanged(object sender, EventArgs e)
        {
            _selectedColor = this.colorPicker.SelectedColor;
        }

        private void webColors_DoubleClick(object sender, EventArgs e)
        {
            // The click that comes before a double click has already selected the item, so closing
            // with OK returns that color.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void themeColors_DoubleClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void systemColors_DoubleClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void systemColors_SelectedColorChanged(object sender, EventArgs e)
        {
            _selectedColor = this.systemColors.SelectedColor;
        }
    }
}

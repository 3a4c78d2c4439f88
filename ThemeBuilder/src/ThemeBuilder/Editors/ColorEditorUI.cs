using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Wisej.ThemeBuilder.Editors
{
	internal partial class ColorEditorUI : Form
	{
		private string _selectedColor = "";

		/// <summary>
		/// Initializes a new instance of the <see cref="ColorEditorUI"/> instance.
		/// Use this instance to disable the ability to pick up a theme color.
		/// </summary>
		public ColorEditorUI()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ColorEditorUI"/> instance.
		/// </summary>
		public ColorEditorUI(ITypeDescriptorContext context) : this()
		{
			// Without a context there is no property to check, so theme colors stay hidden.
			if (context == null)
			{
				this.ShowThemeColors = false;
				return;
			}

			var descriptor = context.PropertyDescriptor as Descriptors.ThemePropertyDescriptor;
			if (descriptor != null)
			{
				// A color property cannot pick a theme color, which would let it refer to itself.
				this.ShowThemeColors = descriptor.Type != ThemePropertyType.Color;
			}
		}

		/// <summary>
		/// Gets or sets the selected color in html format #HH1122 or #HH112233.
		/// </summary>
		public string SelectedColor
		{
			get { return _selectedColor; }
			set
			{
				if (_selectedColor != value)
				{
					_selectedColor = value;

					// Before the handle exists only the field is stored; the Load handler pushes
					// it into the three controls later.
					if (IsHandleCreated)
					{
						LoadValue(value);
					}
				}
			}
		}

		void LoadValue(string value)
		{
			this.webColors.SelectedColor = value;
			this.themeColors.SelectedColor = value;
			this.colorPicker.SelectedColor = ThemeUtils.ColorFromString(value);
		}

		/// <summary>
		/// Gets or sets whether to show the theme colors.
		/// </summary>
		public bool ShowThemeColors { get; set; }

		private void ColorEditorUI_Load(object sender, EventArgs e)
		{
			var h = IntPtr.Zero;
			// Reading Handle forces the web color list to create its window, so LoadValue below
			// reaches a live control; the value in h is never used.
			h = this.webColors.Handle;

			LoadValue(this.SelectedColor);

			if (!ShowThemeColors)
			{
				this.tabControl.TabPages.RemoveByKey("tabThemeColors");
			}
			else
			{
				// The theme color list gets its handle forced only when its tab is kept; a removed
				// tab's list is left without one.
				h = this.themeColors.Handle;
			}

			// Opens on the theme tab first, then the web tab, when the loaded value matches an
			// item there; otherwise the picker tab stays selected.
			if (this.themeColors.SelectedColorItem != null)
				this.tabControl.SelectedTab = this.tabThemeColors;
			else if (this.webColors.SelectedColorItem != null)
				this.tabControl.SelectedTab = this.tabWebColors;
		}

		private void webColors_SelectedColorChanged(object sender, EventArgs e)
		{
			this._selectedColor = this.webColors.SelectedColor;
		}

		private void themeColors_SelectedColorChanged(object sender, EventArgs e)
		{
			this._selectedColor = this.themeColors.SelectedColor;
		}

		private void colorPicker_SelectedColorChanged(object sender, EventArgs e)
		{
			this._selectedColor = ThemeUtils.ColorToString(this.colorPicker.SelectedColor);
		}

		private void webColors_DoubleClick(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void themeColors_DoubleClick(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			ThemeUtils.SetCaptionColor(this.Handle);
		}
	}
}

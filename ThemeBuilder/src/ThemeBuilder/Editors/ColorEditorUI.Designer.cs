namespace Wisej.ThemeBuilder.Editors
{
	internal partial class ColorEditorUI
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabColorPicker;
		private ColorPicker.ColorPickerCtrl colorPicker;
		private System.Windows.Forms.TabPage tabWebColors;
		private System.Windows.Forms.TabPage tabThemeColors;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private ColorList webColors;
		private ColorList themeColors;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorEditorUI));
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabColorPicker = new System.Windows.Forms.TabPage();
			this.colorPicker = new Wisej.ThemeBuilder.ColorPicker.ColorPickerCtrl();
			this.tabWebColors = new System.Windows.Forms.TabPage();
			this.webColors = new Wisej.ThemeBuilder.Editors.ColorList();
			this.tabThemeColors = new System.Windows.Forms.TabPage();
			this.themeColors = new Wisej.ThemeBuilder.Editors.ColorList();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.tabControl.SuspendLayout();
			this.tabColorPicker.SuspendLayout();
			this.tabWebColors.SuspendLayout();
			this.tabThemeColors.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabColorPicker);
			this.tabControl.Controls.Add(this.tabWebColors);
			this.tabControl.Controls.Add(this.tabThemeColors);
			resources.ApplyResources(this.tabControl, "tabControl");
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			// 
			// tabColorPicker
			// 
			this.tabColorPicker.Controls.Add(this.colorPicker);
			resources.ApplyResources(this.tabColorPicker, "tabColorPicker");
			this.tabColorPicker.Name = "tabColorPicker";
			this.tabColorPicker.UseVisualStyleBackColor = true;
			// 
			// colorPicker
			// 
			this.colorPicker.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.colorPicker, "colorPicker");
			this.colorPicker.Name = "colorPicker";
			this.colorPicker.SelectedColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.colorPicker.SelectedColorChanged += new System.EventHandler(this.colorPicker_SelectedColorChanged);
			// 
			// tabWebColors
			// 
			this.tabWebColors.Controls.Add(this.webColors);
			resources.ApplyResources(this.tabWebColors, "tabWebColors");
			this.tabWebColors.Name = "tabWebColors";
			this.tabWebColors.UseVisualStyleBackColor = true;
			// 
			// webColors
			// 
			resources.ApplyResources(this.webColors, "webColors");
			this.webColors.ItemSize = new System.Drawing.Size(170, 34);
			this.webColors.Name = "webColors";
			this.webColors.SelectedColor = "";
			this.webColors.ShowNamedColors = true;
			this.webColors.ShowThemeColors = false;
			this.webColors.SelectedColorChanged += new System.EventHandler(this.webColors_SelectedColorChanged);
			this.webColors.DoubleClick += new System.EventHandler(this.webColors_DoubleClick);
			// 
			// tabThemeColors
			// 
			this.tabThemeColors.Controls.Add(this.themeColors);
			resources.ApplyResources(this.tabThemeColors, "tabThemeColors");
			this.tabThemeColors.Name = "tabThemeColors";
			this.tabThemeColors.UseVisualStyleBackColor = true;
			// 
			// themeColors
			// 
			resources.ApplyResources(this.themeColors, "themeColors");
			this.themeColors.ItemSize = new System.Drawing.Size(170, 34);
			this.themeColors.Name = "themeColors";
			this.themeColors.SelectedColor = "";
			this.themeColors.ShowNamedColors = false;
			this.themeColors.ShowThemeColors = true;
			this.themeColors.SelectedColorChanged += new System.EventHandler(this.themeColors_SelectedColorChanged);
			this.themeColors.DoubleClick += new System.EventHandler(this.themeColors_DoubleClick);
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.Name = "btnOk";
			this.btnOk.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// ColorEditorUI
			// 
			this.AcceptButton = this.btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.tabControl);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ColorEditorUI";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.ColorEditorUI_Load);
			this.tabControl.ResumeLayout(false);
			this.tabColorPicker.ResumeLayout(false);
			this.tabWebColors.ResumeLayout(false);
			this.tabThemeColors.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
	}
}

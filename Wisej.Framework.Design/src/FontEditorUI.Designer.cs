using System.Windows.Forms;

namespace Wisej.Design
{
	partial class FontEditorUI
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (this.components != null)
					this.components.Dispose();

			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FontEditorUI));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.unitPoints = new System.Windows.Forms.RadioButton();
            this.unitPixels = new System.Windows.Forms.RadioButton();
            this.fontSize = new System.Windows.Forms.NumericUpDown();
            this.groupStyle = new System.Windows.Forms.GroupBox();
            this.strikeout = new System.Windows.Forms.CheckBox();
            this.underline = new System.Windows.Forms.CheckBox();
            this.italic = new System.Windows.Forms.CheckBox();
            this.bold = new System.Windows.Forms.CheckBox();
            this.groupFamily = new System.Windows.Forms.GroupBox();
            this.fontFamily = new System.Windows.Forms.TextBox();
            this.fontList = new System.Windows.Forms.CheckedListBox();
            this.fontListType = new System.Windows.Forms.ComboBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabWebFonts = new System.Windows.Forms.TabPage();
            this.tabThemeFonts = new System.Windows.Forms.TabPage();
            this.themeFonts = new Wisej.Design.FontList();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fontSize)).BeginInit();
            this.groupStyle.SuspendLayout();
            this.groupFamily.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabWebFonts.SuspendLayout();
            this.tabThemeFonts.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.unitPoints);
            this.groupBox1.Controls.Add(this.unitPixels);
            this.groupBox1.Controls.Add(this.fontSize);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // unitPoints
            // 
            resources.ApplyResources(this.unitPoints, "unitPoints");
            this.unitPoints.Name = "unitPoints";
            this.unitPoints.UseVisualStyleBackColor = true;
            // 
            // unitPixels
            // 
            resources.ApplyResources(this.unitPixels, "unitPixels");
            this.unitPixels.Checked = true;
            this.unitPixels.Name = "unitPixels";
            this.unitPixels.TabStop = true;
            this.unitPixels.UseVisualStyleBackColor = true;
            // 
            // fontSize
            // 
            resources.ApplyResources(this.fontSize, "fontSize");
            this.fontSize.Name = "fontSize";
            // 
            // groupStyle
            // 
            this.groupStyle.Controls.Add(this.strikeout);
            this.groupStyle.Controls.Add(this.underline);
            this.groupStyle.Controls.Add(this.italic);
            this.groupStyle.Controls.Add(this.bold);
            resources.ApplyResources(this.groupStyle, "groupStyle");
            this.groupStyle.Name = "groupStyle";
            this.groupStyle.TabStop = false;
            // 
            // strikeout
            // 
            resources.ApplyResources(this.strikeout, "strikeout");
            this.strikeout.Name = "strikeout";
            this.strikeout.UseVisualStyleBackColor = true;
            // 
            // underline
            // 
            resources.ApplyResources(this.underline, "underline");
            this.underline.Name = "underline";
            this.underline.UseVisualStyleBackColor = true;
            // 
            // italic
            // 
            resources.ApplyResources(this.italic, "italic");
            this.italic.Name = "italic";
            this.italic.UseVisualStyleBackColor = true;
            // 
            // bold
            // 
            resources.ApplyResources(this.bold, "bold");
            this.bold.Name = "bold";
            this.bold.UseVisualStyleBackColor = true;
            // 
            // groupFamily
            // 
            this.groupFamily.Controls.Add(this.fontFamily);
            this.groupFamily.Controls.Add(this.fontList);
            this.groupFamily.Controls.Add(this.fontListType);
            resources.ApplyResources(this.groupFamily, "groupFamily");
            this.groupFamily.Name = "groupFamily";
            this.groupFamily.TabStop = false;
            // 
            // fontFamily
            // 
            resources.ApplyResources(this.fontFamily, "fontFamily");
            this.fontFamily.Name = "fontFamily";
            // 
            // fontList
            // 
            resources.ApplyResources(this.fontList, "fontList");
            this.fontList.CheckOnClick = true;
            this.fontList.FormattingEnabled = true;
            this.fontList.Name = "fontList";
            this.fontList.Sorted = true;
            this.fontList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.fontList_ItemCheck);
            // 
            // fontListType
            // 
            resources.ApplyResources(this.fontListType, "fontListType");
            this.fontListType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fontListType.FormattingEnabled = true;
            this.fontListType.Items.AddRange(new object[] {
            resources.GetString("fontListType.Items"),
            resources.GetString("fontListType.Items1")});
            this.fontListType.Name = "fontListType";
            this.fontListType.SelectedIndexChanged += new System.EventHandler(this.fontListType_SelectedIndexChanged);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabWebFonts);
            this.tabControl.Controls.Add(this.tabThemeFonts);
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            // 
            // tabWebFonts
            // 
            this.tabWebFonts.Controls.Add(this.groupFamily);
            this.tabWebFonts.Controls.Add(this.groupBox1);
            this.tabWebFonts.Controls.Add(this.groupStyle);
            resources.ApplyResources(this.tabWebFonts, "tabWebFonts");
            this.tabWebFonts.Name = "tabWebFonts";
            this.tabWebFonts.UseVisualStyleBackColor = true;
            // 
            // tabThemeFonts
            // 
            this.tabThemeFonts.Controls.Add(this.themeFonts);
            resources.ApplyResources(this.tabThemeFonts, "tabThemeFonts");
            this.tabThemeFonts.Name = "tabThemeFonts";
            this.tabThemeFonts.UseVisualStyleBackColor = true;
            // 
            // themeFonts
            // 
            resources.ApplyResources(this.themeFonts, "themeFonts");
            this.themeFonts.FontIcon = ((System.Drawing.Image)(resources.GetObject("themeFonts.FontIcon")));
            this.themeFonts.ItemSize = new System.Drawing.Size(150, 34);
            this.themeFonts.Name = "themeFonts";
            this.themeFonts.SelectedFont = "";
            this.themeFonts.ShowThemeFonts = true;
            this.themeFonts.SelectedFontChanged += new System.EventHandler(this.themeFonts_SelectedFontChanged);
            this.themeFonts.DoubleClick += new System.EventHandler(this.themeFonts_DoubleClick);
            // 
            // FontEditorUI
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FontEditorUI";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FontEditorUI_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fontSize)).EndInit();
            this.groupStyle.ResumeLayout(false);
            this.groupFamily.ResumeLayout(false);
            this.groupFamily.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.tabWebFonts.ResumeLayout(false);
            this.tabThemeFonts.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion

		private Button btnOk;
		private Button btnCancel;
        private GroupBox groupBox1;
        private NumericUpDown fontSize;
        private GroupBox groupStyle;
        private CheckBox italic;
        private CheckBox bold;
        private GroupBox groupFamily;
        private TextBox fontFamily;
        private CheckedListBox fontList;
        private ComboBox fontListType;
        private RadioButton unitPoints;
        private RadioButton unitPixels;
        private CheckBox strikeout;
        private CheckBox underline;
        private TabControl tabControl;
        private TabPage tabWebFonts;
        private TabPage tabThemeFonts;
        private FontList themeFonts;

        #endregion
    }
}

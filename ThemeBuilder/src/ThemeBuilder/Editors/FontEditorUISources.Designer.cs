namespace Wisej.ThemeBuilder.Editors
{
	internal partial class FontEditorUISources
    {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FontEditorUISources));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.labelFamilyName = new System.Windows.Forms.Label();
			this.familyName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.sourceList = new System.Windows.Forms.TextBox();
			this.buttonImport = new System.Windows.Forms.Button();
			this.labelFontWeight = new System.Windows.Forms.Label();
			this.labelFontStyle = new System.Windows.Forms.Label();
			this.comboBoxFontWeight = new System.Windows.Forms.ComboBox();
			this.comboBoxFontStyle = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOk
			// 
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Name = "btnOk";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// labelFamilyName
			// 
			resources.ApplyResources(this.labelFamilyName, "labelFamilyName");
			this.labelFamilyName.Name = "labelFamilyName";
			// 
			// familyName
			// 
			resources.ApplyResources(this.familyName, "familyName");
			this.familyName.Name = "familyName";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// sourceList
			// 
			this.sourceList.AcceptsReturn = true;
			resources.ApplyResources(this.sourceList, "sourceList");
			this.sourceList.Name = "sourceList";
			// 
			// buttonImport
			// 
			resources.ApplyResources(this.buttonImport, "buttonImport");
			this.buttonImport.Name = "buttonImport";
			this.buttonImport.UseVisualStyleBackColor = true;
			this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
			// 
			// labelFontWeight
			// 
			resources.ApplyResources(this.labelFontWeight, "labelFontWeight");
			this.labelFontWeight.Name = "labelFontWeight";
			// 
			// labelFontStyle
			// 
			resources.ApplyResources(this.labelFontStyle, "labelFontStyle");
			this.labelFontStyle.Name = "labelFontStyle";
			// 
			// comboBoxFontWeight
			// 
			this.comboBoxFontWeight.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxFontWeight.FormattingEnabled = true;
			this.comboBoxFontWeight.Items.AddRange(new object[] {
            resources.GetString("comboBoxFontWeight.Items"),
            resources.GetString("comboBoxFontWeight.Items1"),
            resources.GetString("comboBoxFontWeight.Items2"),
            resources.GetString("comboBoxFontWeight.Items3"),
            resources.GetString("comboBoxFontWeight.Items4"),
            resources.GetString("comboBoxFontWeight.Items5"),
            resources.GetString("comboBoxFontWeight.Items6"),
            resources.GetString("comboBoxFontWeight.Items7"),
            resources.GetString("comboBoxFontWeight.Items8"),
            resources.GetString("comboBoxFontWeight.Items9"),
            resources.GetString("comboBoxFontWeight.Items10"),
            resources.GetString("comboBoxFontWeight.Items11")});
			resources.ApplyResources(this.comboBoxFontWeight, "comboBoxFontWeight");
			this.comboBoxFontWeight.Name = "comboBoxFontWeight";
			// 
			// comboBoxFontStyle
			// 
			this.comboBoxFontStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxFontStyle.FormattingEnabled = true;
			this.comboBoxFontStyle.Items.AddRange(new object[] {
            resources.GetString("comboBoxFontStyle.Items"),
            resources.GetString("comboBoxFontStyle.Items1"),
            resources.GetString("comboBoxFontStyle.Items2")});
			resources.ApplyResources(this.comboBoxFontStyle, "comboBoxFontStyle");
			this.comboBoxFontStyle.Name = "comboBoxFontStyle";
			// 
			// FontEditorUISources
			// 
			this.AcceptButton = this.btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.comboBoxFontStyle);
			this.Controls.Add(this.comboBoxFontWeight);
			this.Controls.Add(this.labelFontStyle);
			this.Controls.Add(this.labelFontWeight);
			this.Controls.Add(this.buttonImport);
			this.Controls.Add(this.sourceList);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.familyName);
			this.Controls.Add(this.labelFamilyName);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FontEditorUISources";
			this.ShowIcon = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(this.FontEditorUISources_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Label labelFamilyName;
		private System.Windows.Forms.TextBox familyName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox sourceList;
		private System.Windows.Forms.Button buttonImport;
		private System.Windows.Forms.Label labelFontWeight;
		private System.Windows.Forms.Label labelFontStyle;
		private System.Windows.Forms.ComboBox comboBoxFontWeight;
		private System.Windows.Forms.ComboBox comboBoxFontStyle;
	}
}

namespace Wisej.AutoUpdater.View
{
	partial class UpdateForm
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
			this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.listViewBuilds = new System.Windows.Forms.ListView();
			this.columnVersion = new System.Windows.Forms.ColumnHeader();
			this.columnType = new System.Windows.Forms.ColumnHeader();
			this.columnLicense = new System.Windows.Forms.ColumnHeader();
			this.labelNotes = new System.Windows.Forms.Label();
			this.textBoxNotes = new System.Windows.Forms.TextBox();
			this.panelSettings = new System.Windows.Forms.Panel();
			this.labelFrequency = new System.Windows.Forms.Label();
			this.comboFrequency = new System.Windows.Forms.ComboBox();
			this.checkBoxAutoRun = new System.Windows.Forms.CheckBox();
			this.checkBoxAllBuilds = new System.Windows.Forms.CheckBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.labelStatus = new System.Windows.Forms.Label();
			this.buttonDownload = new System.Windows.Forms.Button();
			this.buttonCheck = new System.Windows.Forms.Button();
			this.buttonSettings = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
			this.panelSettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// pictureBoxLogo
			// 
			this.pictureBoxLogo.Image = Wisej.AutoUpdater.Properties.Resources.Wisej_Logo_64x64;
			this.pictureBoxLogo.Location = new System.Drawing.Point(12, 12);
			this.pictureBoxLogo.Name = "pictureBoxLogo";
			this.pictureBoxLogo.Size = new System.Drawing.Size(64, 64);
			this.pictureBoxLogo.TabStop = false;
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Bold);
			this.labelTitle.Location = new System.Drawing.Point(88, 16);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(420, 24);
			// 
			// labelVersion
			// 
			this.labelVersion.AutoEllipsis = true;
			this.labelVersion.Location = new System.Drawing.Point(88, 48);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(420, 20);
			// 
			// listViewBuilds
			// 
			this.listViewBuilds.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnVersion,
				this.columnType,
				this.columnLicense});
			this.listViewBuilds.FullRowSelect = true;
			this.listViewBuilds.HideSelection = false;
			this.listViewBuilds.Location = new System.Drawing.Point(12, 88);
			this.listViewBuilds.MultiSelect = false;
			this.listViewBuilds.Name = "listViewBuilds";
			this.listViewBuilds.Size = new System.Drawing.Size(496, 100);
			this.listViewBuilds.TabIndex = 0;
			this.listViewBuilds.View = System.Windows.Forms.View.Details;
			this.listViewBuilds.SelectedIndexChanged += new System.EventHandler(this.listViewBuilds_SelectedIndexChanged);
			// 
			// columnVersion
			// 
			this.columnVersion.Text = "Version";
			this.columnVersion.Width = 140;
			// 
			// columnType
			// 
			this.columnType.Text = "Type";
			this.columnType.Width = 140;
			// 
			// columnLicense
			// 
			this.columnLicense.Text = "License";
			this.columnLicense.Width = 190;
			// 
			// labelNotes
			// 
			this.labelNotes.Location = new System.Drawing.Point(12, 194);
			this.labelNotes.Name = "labelNotes";
			this.labelNotes.Size = new System.Drawing.Size(496, 20);
			this.labelNotes.Text = Wisej.AutoUpdater.Properties.Resources.ReleaseNotes;
			// 
			// textBoxNotes
			// 
			this.textBoxNotes.Location = new System.Drawing.Point(12, 214);
			this.textBoxNotes.Multiline = true;
			this.textBoxNotes.Name = "textBoxNotes";
			this.textBoxNotes.ReadOnly = true;
			this.textBoxNotes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxNotes.Size = new System.Drawing.Size(496, 64);
			// 
			// panelSettings
			// 
			this.panelSettings.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelSettings.Controls.Add(this.labelFrequency);
			this.panelSettings.Controls.Add(this.comboFrequency);
			this.panelSettings.Controls.Add(this.checkBoxAutoRun);
			this.panelSettings.Controls.Add(this.checkBoxAllBuilds);
			this.panelSettings.Controls.Add(this.buttonOK);
			this.panelSettings.Location = new System.Drawing.Point(12, 88);
			this.panelSettings.Name = "panelSettings";
			this.panelSettings.Size = new System.Drawing.Size(496, 190);
			this.panelSettings.Visible = false;
			// 
			// labelFrequency
			// 
			this.labelFrequency.Location = new System.Drawing.Point(12, 16);
			this.labelFrequency.Name = "labelFrequency";
			this.labelFrequency.Size = new System.Drawing.Size(150, 20);
			this.labelFrequency.Text = "Check for new builds";
			// 
			// comboFrequency
			// 
			this.comboFrequency.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboFrequency.Location = new System.Drawing.Point(170, 12);
			this.comboFrequency.Name = "comboFrequency";
			this.comboFrequency.Size = new System.Drawing.Size(180, 24);
			this.comboFrequency.TabIndex = 0;
			// 
			// checkBoxAutoRun
			// 
			this.checkBoxAutoRun.Location = new System.Drawing.Point(12, 52);
			this.checkBoxAutoRun.Name = "checkBoxAutoRun";
			this.checkBoxAutoRun.Size = new System.Drawing.Size(470, 24);
			this.checkBoxAutoRun.TabIndex = 1;
			this.checkBoxAutoRun.Text = "Check automatically in the tray";
			// 
			// checkBoxAllBuilds
			// 
			this.checkBoxAllBuilds.Location = new System.Drawing.Point(12, 82);
			this.checkBoxAllBuilds.Name = "checkBoxAllBuilds";
			this.checkBoxAllBuilds.Size = new System.Drawing.Size(470, 24);
			this.checkBoxAllBuilds.TabIndex = 2;
			this.checkBoxAllBuilds.Text = "Check all builds (development and beta builds too)";
			// 
			// buttonOK
			// 
			this.buttonOK.Image = Wisej.AutoUpdater.Properties.Resources.OK;
			this.buttonOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonOK.Location = new System.Drawing.Point(394, 150);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(88, 28);
			this.buttonOK.TabIndex = 3;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// labelStatus
			// 
			this.labelStatus.AutoEllipsis = true;
			this.labelStatus.Location = new System.Drawing.Point(12, 286);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(496, 20);
			// 
			// buttonDownload
			// 
			this.buttonDownload.Enabled = false;
			this.buttonDownload.Location = new System.Drawing.Point(12, 316);
			this.buttonDownload.Name = "buttonDownload";
			this.buttonDownload.Size = new System.Drawing.Size(100, 28);
			this.buttonDownload.TabIndex = 1;
			this.buttonDownload.Text = "Download";
			this.buttonDownload.Click += new System.EventHandler(this.buttonDownload_Click);
			// 
			// buttonCheck
			// 
			this.buttonCheck.Image = Wisej.AutoUpdater.Properties.Resources.Synchronize;
			this.buttonCheck.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonCheck.Location = new System.Drawing.Point(200, 316);
			this.buttonCheck.Name = "buttonCheck";
			this.buttonCheck.Size = new System.Drawing.Size(100, 28);
			this.buttonCheck.TabIndex = 2;
			this.buttonCheck.Text = "Check now";
			this.buttonCheck.Click += new System.EventHandler(this.buttonCheck_Click);
			// 
			// buttonSettings
			// 
			this.buttonSettings.Image = Wisej.AutoUpdater.Properties.Resources.Settings;
			this.buttonSettings.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonSettings.Location = new System.Drawing.Point(306, 316);
			this.buttonSettings.Name = "buttonSettings";
			this.buttonSettings.Size = new System.Drawing.Size(100, 28);
			this.buttonSettings.TabIndex = 3;
			this.buttonSettings.Text = "Settings";
			this.buttonSettings.Click += new System.EventHandler(this.buttonSettings_Click);
			// 
			// buttonClose
			// 
			this.buttonClose.Image = Wisej.AutoUpdater.Properties.Resources.close;
			this.buttonClose.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonClose.Location = new System.Drawing.Point(412, 316);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(96, 28);
			this.buttonClose.TabIndex = 4;
			this.buttonClose.Text = "Close";
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// UpdateForm
			// 
			this.ClientSize = new System.Drawing.Size(520, 356);
			this.Controls.Add(this.panelSettings);
			this.Controls.Add(this.pictureBoxLogo);
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.listViewBuilds);
			this.Controls.Add(this.labelNotes);
			this.Controls.Add(this.textBoxNotes);
			this.Controls.Add(this.labelStatus);
			this.Controls.Add(this.buttonDownload);
			this.Controls.Add(this.buttonCheck);
			this.Controls.Add(this.buttonSettings);
			this.Controls.Add(this.buttonClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = Wisej.AutoUpdater.Properties.Resources.Wisej_Black;
			this.MaximizeBox = false;
			this.Name = "UpdateForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Wisej Auto Updater";
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
			this.panelSettings.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.PictureBox pictureBoxLogo;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label labelVersion;
		private System.Windows.Forms.ListView listViewBuilds;
		private System.Windows.Forms.ColumnHeader columnVersion;
		private System.Windows.Forms.ColumnHeader columnType;
		private System.Windows.Forms.ColumnHeader columnLicense;
		private System.Windows.Forms.Label labelNotes;
		private System.Windows.Forms.TextBox textBoxNotes;
		private System.Windows.Forms.Panel panelSettings;
		private System.Windows.Forms.Label labelFrequency;
		private System.Windows.Forms.ComboBox comboFrequency;
		private System.Windows.Forms.CheckBox checkBoxAutoRun;
		private System.Windows.Forms.CheckBox checkBoxAllBuilds;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Label labelStatus;
		private System.Windows.Forms.Button buttonDownload;
		private System.Windows.Forms.Button buttonCheck;
		private System.Windows.Forms.Button buttonSettings;
		private System.Windows.Forms.Button buttonClose;
	}
}

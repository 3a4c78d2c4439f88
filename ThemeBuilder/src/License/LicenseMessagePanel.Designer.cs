namespace Wisej.License
{
    partial class LicenseMessagePanel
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseMessagePanel));
            this.buttonOK = new Wisej.ThemeBuilder.Controls.RoundedButton();
            this.labelActivationSuccessful = new System.Windows.Forms.Label();
            this.pictureBoxOK = new System.Windows.Forms.PictureBox();
            this.pictureBoxError = new System.Windows.Forms.PictureBox();
            this.labelActivationDescription = new System.Windows.Forms.Label();
            this.linkSupport = new System.Windows.Forms.LinkLabel();
            this.labelActivationFailure = new System.Windows.Forms.Label();
            this.labelFailureDescription = new System.Windows.Forms.Label();
            this.labelErrorTitle = new System.Windows.Forms.Label();
            this.labelErrorDescription = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOK)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxError)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.BackColor = System.Drawing.Color.FromArgb(76, 174, 76);
            this.buttonOK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonOK.FlatAppearance.BorderSize = 0;
            this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonOK.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.buttonOK.ForeColor = System.Drawing.Color.White;
            this.buttonOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonOK.Location = new System.Drawing.Point(560, 120);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(125, 45);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "CLOSE";
            this.buttonOK.UseVisualStyleBackColor = false;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // labelActivationSuccessful
            // 
            this.labelActivationSuccessful.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            this.labelActivationSuccessful.ForeColor = System.Drawing.Color.FromArgb(76, 174, 76);
            this.labelActivationSuccessful.Location = new System.Drawing.Point(149, 26);
            this.labelActivationSuccessful.Name = "labelActivationSuccessful";
            this.labelActivationSuccessful.Size = new System.Drawing.Size(377, 41);
            this.labelActivationSuccessful.TabIndex = 5;
            this.labelActivationSuccessful.Text = "License activated successfully!";
            this.labelActivationSuccessful.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pictureBoxOK
            // 
            this.pictureBoxOK.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxOK.Image")));
            this.pictureBoxOK.Location = new System.Drawing.Point(50, 26);
            this.pictureBoxOK.Name = "pictureBoxOK";
            this.pictureBoxOK.Size = new System.Drawing.Size(64, 64);
            this.pictureBoxOK.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxOK.TabIndex = 6;
            this.pictureBoxOK.TabStop = false;
            // 
            // pictureBoxError
            // 
            this.pictureBoxError.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxError.Image")));
            this.pictureBoxError.Location = new System.Drawing.Point(50, 26);
            this.pictureBoxError.Name = "pictureBoxError";
            this.pictureBoxError.Size = new System.Drawing.Size(64, 64);
            this.pictureBoxError.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxError.TabIndex = 7;
            this.pictureBoxError.TabStop = false;
            // 
            // labelActivationDescription
            // 
            this.labelActivationDescription.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.labelActivationDescription.ForeColor = System.Drawing.Color.FromArgb(92, 92, 93);
            this.labelActivationDescription.Location = new System.Drawing.Point(150, 67);
            this.labelActivationDescription.Name = "labelActivationDescription";
            this.labelActivationDescription.Size = new System.Drawing.Size(376, 70);
            this.labelActivationDescription.TabIndex = 8;
            this.labelActivationDescription.Text = "{0}\r\nExpiration: {1}\r\nWe'll send you a renewal reminder.\r\n";
            // 
            // linkSupport
            // 
            this.linkSupport.AutoSize = true;
            this.linkSupport.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.linkSupport.ForeColor = System.Drawing.Color.FromArgb(92, 92, 93);
            this.linkSupport.LinkArea = new System.Windows.Forms.LinkArea(15, 21);
            this.linkSupport.Location = new System.Drawing.Point(154, 140);
            this.linkSupport.Name = "linkSupport";
            this.linkSupport.Size = new System.Drawing.Size(239, 25);
            this.linkSupport.TabIndex = 9;
            this.linkSupport.TabStop = true;
            this.linkSupport.Text = "Please contact support@obbeto.example.";
            this.linkSupport.UseCompatibleTextRendering = true;
            this.linkSupport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSupport_LinkClicked);
            // 
            // labelActivationFailure
            // 
            this.labelActivationFailure.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            this.labelActivationFailure.ForeColor = System.Drawing.Color.FromArgb(255, 128, 0);
            this.labelActivationFailure.Location = new System.Drawing.Point(149, 26);
            this.labelActivationFailure.Name = "labelActivationFailure";
            this.labelActivationFailure.Size = new System.Drawing.Size(377, 41);
            this.labelActivationFailure.TabIndex = 10;
            this.labelActivationFailure.Text = "Invalid license.";
            this.labelActivationFailure.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelFailureDescription
            // 
            this.labelFailureDescription.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.labelFailureDescription.ForeColor = System.Drawing.Color.FromArgb(92, 92, 93);
            this.labelFailureDescription.Location = new System.Drawing.Point(150, 67);
            this.labelFailureDescription.Name = "labelFailureDescription";
            this.labelFailureDescription.Size = new System.Drawing.Size(376, 70);
            this.labelFailureDescription.TabIndex = 11;
            this.labelFailureDescription.Text = "{0}\r\nExpiration: {1}\r\nStatus: {2}";
            // 
            // labelErrorTitle
            // 
            this.labelErrorTitle.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            this.labelErrorTitle.ForeColor = System.Drawing.Color.FromArgb(255, 128, 128);
            this.labelErrorTitle.Location = new System.Drawing.Point(149, 26);
            this.labelErrorTitle.Name = "labelErrorTitle";
            this.labelErrorTitle.Size = new System.Drawing.Size(377, 41);
            this.labelErrorTitle.TabIndex = 12;
            this.labelErrorTitle.Text = "Sorry, we encountered an error!";
            this.labelErrorTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelErrorDescription
            // 
            this.labelErrorDescription.Font = new System.Drawing.Font("Segoe UI", 11F);
            this.labelErrorDescription.ForeColor = System.Drawing.Color.FromArgb(92, 92, 93);
            this.labelErrorDescription.Location = new System.Drawing.Point(150, 67);
            this.labelErrorDescription.Name = "labelErrorDescription";
            this.labelErrorDescription.Size = new System.Drawing.Size(376, 70);
            this.labelErrorDescription.TabIndex = 13;
            this.labelErrorDescription.Text = "Error: {0}\r\nMessage: {1}\r\n";
            // 
            // LicenseMessagePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.linkSupport);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.pictureBoxOK);
            this.Controls.Add(this.pictureBoxError);
            this.Controls.Add(this.labelActivationDescription);
            this.Controls.Add(this.labelFailureDescription);
            this.Controls.Add(this.labelActivationSuccessful);
            this.Controls.Add(this.labelActivationFailure);
            this.Controls.Add(this.labelErrorTitle);
            this.Controls.Add(this.labelErrorDescription);
            this.MaximumSize = new System.Drawing.Size(720, 190);
            this.MinimumSize = new System.Drawing.Size(720, 190);
            this.Name = "LicenseMessagePanel";
            this.Size = new System.Drawing.Size(720, 190);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOK)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxError)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Wisej.ThemeBuilder.Controls.RoundedButton buttonOK;
        private System.Windows.Forms.Label labelActivationSuccessful;
        private System.Windows.Forms.PictureBox pictureBoxOK;
        private System.Windows.Forms.PictureBox pictureBoxError;
        private System.Windows.Forms.Label labelActivationDescription;
        private System.Windows.Forms.LinkLabel linkSupport;
        private System.Windows.Forms.Label labelActivationFailure;
        private System.Windows.Forms.Label labelFailureDescription;
        private System.Windows.Forms.Label labelErrorTitle;
        private System.Windows.Forms.Label labelErrorDescription;
    }
}

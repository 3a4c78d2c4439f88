using System.Windows.Forms;

namespace Wisej.License
{
    partial class LicenseForm
    {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private LicenseInfoPanel licenseInfoPanel;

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
			licenseInfoPanel = new LicenseInfoPanel();

			SuspendLayout();

			// LicenseInfoPanel
			licenseInfoPanel.BackgroundImage = Wisej.Design.Resources.BackgroundImage;
			licenseInfoPanel.BackgroundImageLayout = ImageLayout.Zoom;
			licenseInfoPanel.Dock = DockStyle.Top;
			licenseInfoPanel.Font = new System.Drawing.Font("Segoe UI", 12F);
			licenseInfoPanel.License = null;
			licenseInfoPanel.Location = new System.Drawing.Point(0, 0);
			licenseInfoPanel.Margin = new Padding(3, 4, 3, 4);
			licenseInfoPanel.Name = "licenseInfoPanel";
			licenseInfoPanel.Size = new System.Drawing.Size(718, 315);
			licenseInfoPanel.TabIndex = 0;

			AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			BackColor = System.Drawing.Color.White;
			BackgroundImageLayout = ImageLayout.None;
			ClientSize = new System.Drawing.Size(718, 506);
			ControlBox = false;
			Controls.Add(licenseInfoPanel);
			Font = new System.Drawing.Font("Segoe UI", 12F);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximumSize = new System.Drawing.Size(720, 508);
			MinimumSize = new System.Drawing.Size(720, 508);
			Name = "LicenseForm";
			ShowInTaskbar = false;
			TopMost = true;
			StartPosition = FormStartPosition.CenterScreen;
			FormClosed += LicenseForm_FormClosed;
			Load += LicenseForm_Load;
			ResumeLayout(false);
		}


		#endregion
	}
}

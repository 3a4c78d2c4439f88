using System.Windows.Forms;

namespace Wisej.License
{
	partial class LicenseInfoPanel
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private Label label1;
		private Label label2;
		private Label label3;
		private Label labelKey;
		private Label labelStatus;
		private Label labelExpiration;
		private Label label4;
		private Label labelVersion;
		private Label title;
		private Label labelType;
		private Label label5;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseInfoPanel));
			label1 = new Label();
			label2 = new Label();
			label3 = new Label();
			labelKey = new Label();
			labelStatus = new Label();
			labelExpiration = new Label();
			label4 = new Label();
			labelVersion = new Label();
			title = new Label();
			labelType = new Label();
			label5 = new Label();

			SuspendLayout();

			// label1
			resources.ApplyResources(label1, "label1");
			label1.BackColor = System.Drawing.Color.Transparent;
			label1.ForeColor = System.Drawing.Color.White;
			label1.Name = "label1";

			// label2
			resources.ApplyResources(label2, "label2");
			label2.BackColor = System.Drawing.Color.Transparent;
			label2.ForeColor = System.Drawing.Color.White;
			label2.Name = "label2";

			// label3
			resources.ApplyResources(label3, "label3");
			label3.BackColor = System.Drawing.Color.Transparent;
			label3.ForeColor = System.Drawing.Color.White;
			label3.Name = "label3";

			// labelKey
			labelKey.AutoEllipsis = true;
			labelKey.BackColor = System.Drawing.Color.Transparent;
			labelKey.ForeColor = System.Drawing.Color.White;
			resources.ApplyResources(labelKey, "labelKey");
			labelKey.Name = "labelKey";

			// labelStatus
			resources.ApplyResources(labelStatus, "labelStatus");
			labelStatus.BackColor = System.Drawing.Color.Transparent;
			labelStatus.ForeColor = System.Drawing.Color.White;
			labelStatus.Name = "labelStatus";

			// labelExpiration
			resources.ApplyResources(labelExpiration, "labelExpiration");
			labelExpiration.BackColor = System.Drawing.Color.Transparent;
			labelExpiration.ForeColor = System.Drawing.Color.White;
			labelExpiration.Name = "labelExpiration";

			// label4
			resources.ApplyResources(label4, "label4");
			label4.BackColor = System.Drawing.Color.Transparent;
			label4.ForeColor = System.Drawing.Color.White;
			label4.Name = "label4";

			// labelVersion
			resources.ApplyResources(labelVersion, "labelVersion");
			labelVersion.BackColor = System.Drawing.Color.Transparent;
			labelVersion.ForeColor = System.Drawing.Color.White;
			labelVersion.Name = "labelVersion";

			// title
			resources.ApplyResources(title, "title");
			title.BackColor = System.Drawing.Color.Transparent;
			title.ForeColor = System.Drawing.Color.White;
			title.Name = "title";

			// labelType
			resources.ApplyResources(labelType, "labelType");
			labelType.BackColor = System.Drawing.Color.Transparent;
			labelType.ForeColor = System.Drawing.Color.White;
			labelType.Name = "labelType";

			// label5
			resources.ApplyResources(label5, "label5");
			label5.BackColor = System.Drawing.Color.Transparent;
			label5.ForeColor = System.Drawing.Color.White;
			label5.Name = "label5";

			// LicenseInfoPanel
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Dpi;
			BackgroundImage = Wisej.Design.Resources.BackgroundImage;
			Controls.Add(labelType);
			Controls.Add(label5);
			Controls.Add(title);
			Controls.Add(labelVersion);
			Controls.Add(label4);
			Controls.Add(labelExpiration);
			Controls.Add(labelStatus);
			Controls.Add(labelKey);
			Controls.Add(label3);
			Controls.Add(label2);
			Controls.Add(label1);
			Name = "LicenseInfoPanel";
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
	}
}

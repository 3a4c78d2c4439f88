using System;

namespace Wisej.Web {
	public partial class SessionTimeoutForm {
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Form Designer generated code
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SessionTimeoutForm));
			this.pictureBox = new Wisej.Web.PictureBox();
			this.messageText = new Wisej.Web.Label();
			this.javaScript = new Wisej.Web.JavaScript(this.components);
			this.buttonOK = new Wisej.Web.Button();
			this.expiredText = new Wisej.Web.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox
			// 
			resources.ApplyResources(this.pictureBox, "pictureBox");
			this.pictureBox.ForeColor = System.Drawing.Color.DarkOrange;
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.TabStop = false;
			// 
			// messageText
			// 
			resources.ApplyResources(this.messageText, "messageText");
			this.messageText.AllowHtml = true;
			this.messageText.Name = "messageText";
			this.messageText.Padding = new Wisej.Web.Padding(0, 10, 0, 0);
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// expiredText
			// 
			resources.ApplyResources(this.expiredText, "expiredText");
			this.expiredText.AllowHtml = true;
			this.expiredText.Name = "expiredText";
			this.expiredText.Padding = new Wisej.Web.Padding(0, 10, 0, 0);
			// 
			// SessionTimeoutForm
			// 
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.pictureBox);
			this.Controls.Add(this.messageText);
			this.Controls.Add(this.expiredText);
			this.ShowInTaskbar = false;
			this.StartPosition = Wisej.Web.FormStartPosition.CenterScreen;
			this.FormBorderStyle = Wisej.Web.FormBorderStyle.Fixed;
			this.javaScript.SetJavaScript(this, resources.GetString("$this.JavaScript"));
			this.javaScript.SetJavaScriptSource(this, resources.GetString("$this.JavaScriptSource"));
			this.Name = "SessionTimeoutForm";
			this.TopMost = true;
			this.ShowModalMask = true;
			this.Load += new System.EventHandler(this.SessionTimeoutForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout(false);
		}

		PictureBox pictureBox;
		Label messageText;
		JavaScript javaScript;
		Button buttonOK;
		Label expiredText;
		#endregion
	}
}

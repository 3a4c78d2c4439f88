/*
 * Panel confirming an active license; its only action closes the form that hosts it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Wisej.ThemeBuilder.Controls;

namespace Wisej.License
{
    /// <summary>
    /// Shown with a valid license: greets the user and closes the form.
    /// </summary>
    internal class LicenseWelcomePanel : LicensePanelBase
    {
        private Label labelWelcome;
        private RoundedButton buttonClose;

        public LicenseWelcomePanel()
        {
            this.InitializeComponent();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            // ParentForm is the form holding the panel, so the whole license window closes.
            this.ParentForm.Close();
        }

        private void InitializeComponent()
        {
            this.labelWelcome = new Label { Text = "Welcome! Your license is active.", Location = new Point(50, 26), Size = new Size(620, 41) };
            this.buttonClose = new RoundedButton { Name = "buttonClose", Text = "CLOSE", Location = new Point(545, 120), Size = new Size(125, 45) };
            this.buttonClose.Click += buttonClose_Click;

            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.AddRange(new Control[] { this.labelWelcome, this.buttonClose });
            this.Name = "LicenseWelcomePanel";
            this.Size = new Size(720, 190);
            this.ResumeLayout(false);
        }
    }
}

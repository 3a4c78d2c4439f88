/*
 * Panel that reads a license key, activates it through the license manager and switches the form
 * to the message panel with the license or the error. A progress panel is shown while the check
 * runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Wisej.ThemeBuilder.Controls;

namespace Wisej.License
{
    /// <summary>
    /// Asks for a license key and activates it, then shows the result in the message panel.
    /// </summary>
    internal class LicenseRegistrationPanel : LicensePanelBase
    {
        private Label labelTitle;
        private TextBox licenseKey;
        private RoundedButton buttonActivate;
        private RoundedButton buttonClose;

        public LicenseRegistrationPanel()
        {
            this.InitializeComponent();
        }

        private void buttonActivate_Click(object sender, EventArgs e)
        {
            var key = this.licenseKey.Text.Trim();
            // A blank key, or one of spaces only, does nothing.
            if (key.Length == 0)
                return;

            var form = this.LicenseForm;
            form.ShowPanel<LicenseProgressPanel>();
            // Lets the progress panel paint before CheckLicense blocks the UI thread.
            Application.DoEvents();

            try
            {
                var license = LicenseManager.CheckLicense(key, typeof(LicenseForm).Assembly);
                // A null result is turned into an exception so it reaches the same error panel as
                // a failed check.
                if (license == null)
                    throw new ApplicationException("The license could not be activated.");

                // Stored on the form before the message is shown, so the form holds the activated
                // license.
                form.License = license;
                form.ShowPanel<LicenseMessagePanel>().ShowLicenseMessage(license);
            }
            catch (Exception ex)
            {
                form.ShowPanel<LicenseMessagePanel>().ShowErrorMessage(ex);
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.ParentForm.Close();
        }

        private void InitializeComponent()
        {
            this.labelTitle = new Label { Text = "Enter your license key to activate it.", Location = new Point(50, 26), Size = new Size(620, 30) };
            this.licenseKey = new TextBox { Name = "licenseKey", Location = new Point(50, 66), Size = new Size(620, 30) };
            this.buttonActivate = new RoundedButton { Name = "buttonActivate", Text = "ACTIVATE", Location = new Point(410, 120), Size = new Size(125, 45) };
            this.buttonClose = new RoundedButton { Name = "buttonClose", Text = "CLOSE", Location = new Point(545, 120), Size = new Size(125, 45) };
            this.buttonActivate.Click += buttonActivate_Click;
            this.buttonClose.Click += buttonClose_Click;

            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.AddRange(new Control[] { this.labelTitle, this.licenseKey, this.buttonActivate, this.buttonClose });
            this.Name = "LicenseRegistrationPanel";
            this.Size = new Size(720, 190);
            this.ResumeLayout(false);
        }
    }
}

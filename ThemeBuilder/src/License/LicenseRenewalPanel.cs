/*
 * Panel for an expired license: a link opens the renewal page, NEW KEY switches the same form to
 * the registration panel, and CLOSE closes the form.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Wisej.ThemeBuilder.Controls;

namespace Wisej.License
{
    /// <summary>
    /// Shown for an expired paid license: links to the renewal page or asks for a new key.
    /// </summary>
    internal class LicenseRenewalPanel : LicensePanelBase
    {
        private Label labelExpired;
        private LinkLabel linkRenew;
        private RoundedButton buttonNewKey;
        private RoundedButton buttonClose;

        public LicenseRenewalPanel()
        {
            this.InitializeComponent();
        }

        private void linkRenew_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // UseShellExecute lets the shell open the address in the default browser.
            Process.Start(new ProcessStartInfo
            {
                UseShellExecute = true,
                FileName = "https://wisej.example/renew"
            });
        }

        private void buttonNewKey_Click(object sender, EventArgs e)
        {
            // Replaces this panel inside the same form instead of opening a new window.
            this.LicenseForm.ShowPanel<LicenseRegistrationPanel>();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.ParentForm.Close();
        }

        private void InitializeComponent()
        {
            this.labelExpired = new Label { Text = "Your license has expired.", Location = new Point(50, 26), Size = new Size(620, 41) };
            this.linkRenew = new LinkLabel { Text = "Renew your license.", Location = new Point(50, 72), AutoSize = true };
            this.buttonNewKey = new RoundedButton { Name = "buttonNewKey", Text = "NEW KEY", Location = new Point(410, 120), Size = new Size(125, 45) };
            this.buttonClose = new RoundedButton { Name = "buttonClose", Text = "CLOSE", Location = new Point(545, 120), Size = new Size(125, 45) };
            this.linkRenew.LinkClicked += linkRenew_LinkClicked;
            this.buttonNewKey.Click += buttonNewKey_Click;
            this.buttonClose.Click += buttonClose_Click;

            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.AddRange(new Control[] { this.labelExpired, this.linkRenew, this.buttonNewKey, this.buttonClose });
            this.Name = "LicenseRenewalPanel";
            this.Size = new Size(720, 190);
            this.ResumeLayout(false);
        }
    }
}

/*
 * Shows the outcome of a license activation on one panel by toggling three groups of controls that
 * sit at the same spots: success, invalid license and unexpected error. The designer label texts
 * act as format templates that ShowLicenseMessage and ShowErrorMessage fill with license or
 * exception details. The close button then routes the user by the parent form's current license:
 * it closes the form, moves to the renewal panel or moves to the registration panel.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Wisej.Core;

namespace Wisej.License
{
    /// <summary>
    /// Displays license activation success and error messages.
    /// </summary>
    internal partial class LicenseMessagePanel : LicensePanelBase
    {

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public LicenseMessagePanel()
        {
            this.InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Displays an error message.
        /// </summary>
        public void ShowErrorMessage(Exception exception)
        {
            // Hide the success and invalid-license controls, which share positions with the error
            // controls.
            this.pictureBoxOK.Visible =
            this.labelActivationFailure.Visible =
            this.labelActivationSuccessful.Visible =
            this.labelActivationDescription.Visible =
            this.labelFailureDescription.Visible = false;

            this.pictureBoxError.Visible =
            this.labelErrorTitle.Visible =
            this.labelErrorDescription.Visible = true;

            // The designer text holds the error template with {0} and {1}, and the formatted
            // result replaces it in the label.
            this.labelErrorDescription.Text =
                String.Format(this.labelErrorDescription.Text, exception.GetType().Name, exception.Message);
        }

        /// <summary>
        /// Displays the provided license.
        /// </summary>
        public void ShowLicenseMessage(LicenseInfo license)
        {
            if (license == null)
                throw new ArgumentNullException("license");

            // Both DateTime extremes mean there is no usable expiration and become "-", while a
            // license expiring on any real date shows its short date string.
            var expiration = license.ExpirationDate == DateTime.MaxValue ? "-" :
                (license.ExpirationDate == DateTime.MinValue ? "-" : license.ExpirationDate.ToShortDateString());

            if (license.Valid)
            {
                this.linkSupport.Visible = false;

                this.pictureBoxOK.Visible =
                    this.labelActivationSuccessful.Visible = true;

                // Without a real expiration the description, which reports the expiration date,
                // stays hidden.
                this.labelActivationDescription.Visible = (expiration != "-");

                this.pictureBoxError.Visible =
                this.labelActivationFailure.Visible =
                this.labelErrorTitle.Visible =
                this.labelFailureDescription.Visible =
                this.labelErrorDescription.Visible = false;

                this.labelActivationDescription.Text =
                    String.Format(this.labelActivationDescription.Text,
                    license.ProductName,
                    expiration);
            }
            else
            {
                this.linkSupport.Visible = true;

                this.pictureBoxError.Visible =
                    this.labelActivationFailure.Visible =
                    this.labelFailureDescription.Visible = true;

                this.pictureBoxOK.Visible =
                    this.labelErrorTitle.Visible =
                    this.labelActivationSuccessful.Visible =
                    this.labelActivationDescription.Visible =
                    this.labelErrorDescription.Visible = false;

                // Prefer the last recorded exception text, and with none the product name fills
                // the first line.
                var error = String.IsNullOrEmpty(license.LastException) ? license.ProductName : license.LastException;

                this.labelFailureDescription.Text =
                    String.Format(this.labelFailureDescription.Text,
                    error,
                    expiration,
                    license.Status);

            }
        }

        /// <summary>
        /// Closes the form.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            var license = this.LicenseForm.License;
            if (license != null)
            {
                if (license.Valid)
                {
                    this.ParentForm.Close();
                    return;
                }

                // A non-beta, non-trial license whose status is Expired goes to renewal, while any
                // other invalid license, or none at all, falls through to registration.
                if (license.IsBeta == false && license.IsTrial == false && license.Status == LicenseStatus.Expired)
                {
                    this.LicenseForm.ShowPanel<LicenseRenewalPanel>();
                    return;
                }
            }
            this.LicenseForm.ShowPanel<LicenseRegistrationPanel>();
        }

        /// <summary>
        /// Opens the support page.
        /// </summary>
        private void linkSupport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // UseShellExecute lets the system's default handler open the address.
            Process.Start(new ProcessStartInfo
            {
                UseShellExecute = true,
                FileName = "https://wisej.example/support"
            });
        }
    }
}

using System;
using System.Windows.Forms;

namespace Wisej.License
{
    /// <summary>
    /// UserControl model to show the progress while checking the license file.
    /// </summary>
    internal partial class LicenseProgressPanel : LicensePanelBase
    {
        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public LicenseProgressPanel()
        {
            this.InitializeComponent();
        }

        #endregion

        protected override void UpdatePanel()
        {
        }

        private void LicenseProgressPanel_Load(object sender, EventArgs e)
        {
            // Pending messages are processed so the panel and loader image paint before long work
            // continues on the UI thread.
            Application.DoEvents();
        }
    }
}

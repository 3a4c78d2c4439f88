/*
 * CheckLicense stores both callbacks in static fields and asks LicenseManager for this assembly's
 * license. It shows a LicenseForm when display is requested or the license is missing or invalid.
 * On load, the form disables the designer control and chooses a lower panel based on the license
 * state. On close, it re-enables the control, calls either the fail or the validate callback based
 * on the license at that moment, and then clears the stored callbacks. Because the callbacks are
 * static, a second CheckLicense before the form closes replaces them.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Wisej.License
{
	internal partial class LicenseForm : Form
	{
		private static Action<LicenseInfo> FailCallback;
		private static Action<LicenseInfo> ValidateCallback;
		private UserControl currentPanel;
		

		internal LicenseForm()
		{
			InitializeComponent();
		}

		internal static bool AutoShow
		{
			get
			{
				return false;
			}
		}

		public Control DesignerControl { get; private set; }
		/// <summary>
		/// Sending WM_NCLBUTTONDOWN with HTCAPTION makes Windows treat the press as one on a title
		/// bar, which starts a window move.
		/// </summary>
		private const int HTCAPTION = 0x0002;
		private const int WM_NCLBUTTONDOWN = 0xA1;

		public LicenseInfo License
		{
			get { return licenseInfoPanel.License; }
			set { licenseInfoPanel.License = value; }
		}

		[DllImport("user32.dll")]
		private static extern bool ReleaseCapture();

		[DllImport("user32.dll")]
		private static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

		public T ShowPanel<T>()
			where T : UserControl
		{
			// Only one lower panel exists at a time; the previous one is disposed before its
			// replacement is created.
			if (currentPanel != null)
				currentPanel.Dispose();
			var panel = Activator.CreateInstance<T>();
			// The panel starts under the info panel and takes the remaining height: with the
			// 508-pixel form and the panel's bottom at 315, it gets 193.
			panel.Location = new System.Drawing.Point(0, licenseInfoPanel.Bottom);
			panel.Width = Width;
			panel.Height = Height - panel.Top;
			panel.Parent = this;
			panel.Show();
			currentPanel = panel;
			return panel;
		}

		private void LicenseInfoPanel_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				// A left press within 35 pixels of the top-right corner closes the form; with a
				// 718-wide panel that means X > 683 and Y < 35. A press anywhere else drags the
				// form.
				if (e.Y < 35 && e.X > licenseInfoPanel.Width - 35)
				{
					Close();
				}
				else
				{
					// The press leaves mouse capture on the panel, so it is released before the
					// window move is handed to the system.
					ReleaseCapture();
					SendMessage(Handle, WM_NCLBUTTONDOWN, HTCAPTION, 0);
				}
			}
		}

		private void LicenseForm_Load(object sender, EventArgs e)
		{
			// DesignerControl must be set before Show, because loading reads it; the control is
			// only disabled if its window exists.
			if (DesignerControl.IsHandleCreated)
				DesignerControl.Enabled = false;
			LoadPanel();
			licenseInfoPanel.MouseDown += LicenseInfoPanel_MouseDown;
		}

		private void LoadPanel()
		{
			// No license shows registration, an invalid one shows the message panel with that
			// license, and a valid one shows the welcome panel.
			if (License == null)
				ShowPanel<LicenseRegistrationPanel>();
			else if (!License.Valid)
			{
				var panel = ShowPanel<LicenseMessagePanel>();
				panel.ShowLicenseMessage(License);
			}
			else
				ShowPanel<LicenseWelcomePanel>();
		}

		internal static void CheckLicense(Control designerControl, Action<LicenseInfo> failCallback, Action<LicenseInfo> validateCallback, bool display)
		{
			// Without a designer control the fail callback gets null at once, no form opens and
			// nothing is stored.
			if (designerControl == null)
			{
				if (failCallback != null)
					failCallback(null);
				return;
			}

			FailCallback = failCallback;
			ValidateCallback = validateCallback;
			LicenseInfo licenseInfo = null;
			try
			{
				licenseInfo = LicenseManager.CheckLicense(null, typeof(LicenseForm).Assembly);
				// Validate runs for any non-null license, valid or not, and runs again on close if
				// the license is valid then.
				if (licenseInfo != null && validateCallback != null)
					validateCallback(licenseInfo);

				// Setting display forces the form to open even when the license is valid.
				if (display || licenseInfo == null || licenseInfo.Valid == false)
				{
					new LicenseForm()
					{
						License = licenseInfo,
						DesignerControl = designerControl
					}.Show();
				}
			}
			catch (Exception ex)
			{
				// On any exception the fail callback receives whatever license was obtained, which
				// is null if LicenseManager itself threw.
				MessageBox.Show(string.Format("{0}: {1}", ex.GetType().Name, ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				if (failCallback != null)
					failCallback(licenseInfo);
			}
		}

		private void LicenseForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (DesignerControl.IsHandleCreated)
				DesignerControl.Enabled = true;
			// The statics are read into locals first, so the callbacks that run are the ones
			// stored when the form closes.
			var license = License;
			var failCallback = FailCallback;
			var validateCallback = ValidateCallback;
			if (license == null || license.Valid == false)
			{
				if (failCallback != null)
					failCallback(license);
			}
			else if (license != null && license.Valid == true)
				if (validateCallback != null)
					validateCallback(license);
			// Cleared so a later close does not call them again.
			FailCallback = null;
			ValidateCallback = null;
		}
	}
}

/*
 * Panel that shows a LicenseInfo's key, status, expiration, file version and product name.
 * Assigning License refreshes every label, and null resets them all to "_".
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace Wisej.License
{
	internal partial class LicenseInfoPanel : LicensePanelBase
	{
		private LicenseInfo _license;

		public LicenseInfoPanel()
		{
			InitializeComponent();
		}

		public LicenseInfo License
		{
			get { return _license; }
			set
			{
				_license = value;
				if (_license != null)
				{
					labelKey.Text = _license.Key;
					if (_license.Valid)
					{
						// For a valid license, trial wins over beta, and otherwise the Status name
						// is shown; an invalid license always shows its Status, even if it is a
						// trial.
						if (_license.IsTrial)
							labelStatus.Text = "Trial";
						else if (_license.IsBeta)
							labelStatus.Text = "Beta";
						else
							labelStatus.Text = _license.Status.ToString();
					}
					else
						labelStatus.Text = value.Status.ToString();
					// DateTime.MaxValue reads "Lifetime", DateTime.MinValue reads "-", and any
					// other date uses the current culture's short date.
					labelExpiration.Text = value.ExpirationDate == DateTime.MaxValue ? "Lifetime" :
											value.ExpirationDate == DateTime.MinValue ? "-" :
											value.ExpirationDate.ToShortDateString();
					labelVersion.Text = GetFileVersion();
					labelType.Text = value.ProductName;
				}
				else
				{
					labelKey.Text = "_";
					labelStatus.Text = "_";
					labelVersion.Text = "_";
					labelExpiration.Text = "_";
					labelType.Text = "_";
				}
			}
		}

		private string GetFileVersion()
		{
			var attrs = typeof(LicenseInfoPanel).Assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
			if (attrs != null && attrs.Length > 0)
				return ((AssemblyFileVersionAttribute)attrs[0]).Version;
			return "1.0.0.0";
		}
	}
}

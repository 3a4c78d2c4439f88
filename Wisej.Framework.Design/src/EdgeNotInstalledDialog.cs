#region Using directives.

////////////////////////////////////////////////////////////////////////////////
//
using System.Diagnostics;
using System.Windows.Forms;

////////////////////////////////////////////////////////////////////////////////
#endregion

namespace Wisej.Design
{
	/// <summary>
	/// MS Edge Not Installed
	/// </summary>
	public partial class EdgeNotInstalledDialog : Form
	{
		/// <summary>
		/// Initializes a new instance of the EdgeNotInstalledDialog class.
		/// </summary>
		public EdgeNotInstalledDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Download MS Edge.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			// the edge download page requires that the link be opened in the default browser.
			// open the process directly instead of using the designer to avoid the balloon 
			// messages being displayed everytime a new VS instance is used.
			Process.Start(new ProcessStartInfo()
			{
				UseShellExecute = true,
				FileName = @"https://developer.microsoft.com/en-us/microsoft-edge/webview2/"
			});

			// Closes without waiting; the browser runs as its own process, so the dialog's
			// lifetime does not depend on it.
			this.Close();
		}
	}
}

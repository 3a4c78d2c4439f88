using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Wisej.ThemeBuilder.Preview
{
	/// <summary>
	/// Window that hosts the floating browser preview; closing it docks the preview back into
	/// its tab.
	/// </summary>
	internal class PreviewWindow : Form
	{
		public PreviewWindow()
		{
			this.Name = "PreviewWindow";
			this.Text = "Preview";
			this.ShowIcon = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Size = new Size(1024, 768);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);

			// DockPreview moves the browser back and disposes this window.
			var browser = this.Controls.OfType<PreviewBrowser>().FirstOrDefault();
			if (browser != null && !e.Cancel && e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				BeginInvoke(new MethodInvoker(() => ThemeBuilder.DockPreview(browser)));
			}
		}
	}
}

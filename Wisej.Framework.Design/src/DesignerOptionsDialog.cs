/*
 * Edits the designer's rendering options: engine choice, parallel renderer count, rendering
 * timeout and debug flag. Values are read through DesignerUtils and WebBrowserRendererFactory on
 * Load and written back on OK. Slider and radio changes refresh the labels through UpdateLabels.
 */
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using EnvDTE;

namespace Wisej.Design
{
	public partial class DesignerOptionsDialog : Form
	{
		/// <summary>
		/// Used only to close open designers before renderers are recycled.
		/// </summary>
		private IServiceProvider serviceProvider;
		private string timeoutText;
		private string renderersText;

		public DesignerOptionsDialog() {
			this.InitializeComponent();
		}

		internal DesignerOptionsDialog(IServiceProvider serviceProvider) {
			this.serviceProvider = serviceProvider;
			this.InitializeComponent();
		}

		private void DesignerOptionsDialog_Load(object sender, EventArgs e) {
			this.trackBarTimeout.Maximum = 20;
			this.trackBarRenderers.Maximum = 16;

			this.radioButtonEdge.Checked = WebBrowserRendererFactory.IsUsingEdge();
			this.labelEdgeVersion.Text = WebBrowserRendererFactory.GetEdgeVersion();

			this.checkBoxDebugMode.Checked = DesignerUtils.ReadDebugFlagFromRegistry();
			this.trackBarRenderers.Value = Math.Min(16, DesignerUtils.ReadParallelRenderers());
			// The timeout is stored in milliseconds and shown in seconds, so 5000 becomes 5; both
			// values are capped at the slider maximums set above.
			this.trackBarTimeout.Value = Math.Min(20, DesignerUtils.ReadRenderingTimeout() / 1000);
		}

		/// <summary>
		/// Updates the labels with the right number of rendering engines (IE/Edge)
		/// </summary>
		private void UpdateLabels() {

			// The label texts are format templates, captured once before the first formatting
			// overwrites them.
			if (this.timeoutText == null) {
				this.timeoutText = this.labelTimeout.Text;
				this.renderersText = this.labelRenderers.Text;
			}

			this.labelTimeout.Text = string.Format(this.timeoutText, this.trackBarTimeout.Value, 10);

			// This calculation always returns half of the cores as maximum for Edge and a third for IE.
			var maxEngines = (this.radioButtonEdge.Checked
				? Math.Max(1, Environment.ProcessorCount / 2)
				: Math.Max(1, Environment.ProcessorCount / 3));

			this.labelRenderers.Text = string.Format(this.renderersText, this.trackBarRenderers.Value, maxEngines);
		}

		private void trackBarRenderers_ValueChanged(object sender, EventArgs e) {
			UpdateLabels();
		}

		private void trackBarTimeout_ValueChanged(object sender, EventArgs e) {
			UpdateLabels();
		}

		private void buttonOK_Click(object sender, EventArgs e) {
			DesignerUtils.SaveParallelRenderers(this.trackBarRenderers.Value);
			DesignerUtils.SaveRenderingTimeout(this.trackBarTimeout.Value * 1000);
			DesignerUtils.SaveDebugFlagToRegistry(this.checkBoxDebugMode.Checked);

			// If switching the engine fails, Edge is unchecked so the SaveUseEdge call below
			// stores false. Open designers are closed before the renderers are recycled.
			if (WebBrowserRendererFactory.IsUsingEdge() != this.radioButtonEdge.Checked) {
				// update the registry.
				if (WebBrowserRendererFactory.SetUsingEdge(this.radioButtonEdge.Checked))
					this.labelEdgeVersion.Text = WebBrowserRendererFactory.GetEdgeVersion();
				else
					this.radioButtonEdge.Checked = false;

				// unload all the renderers before recreating a new one.
				DesignerUtils.CloseAllDesigners(this.serviceProvider, false);
				WebBrowserRendererFactory.RecycleAll();
			}

			DesignerUtils.SaveUseEdge(this.radioButtonEdge.Checked);
		}

		private void radioButtonIE_CheckedChanged(object sender, EventArgs e) {
			UpdateLabels();
		}

		private void buttonRecycle_Click(object sender, EventArgs e) {

			// unload all the renderers before recreating a new one.
			DesignerUtils.CloseAllDesigners(this.serviceProvider, false);
			WebBrowserRendererFactory.RecycleAll();
		}
	}
}

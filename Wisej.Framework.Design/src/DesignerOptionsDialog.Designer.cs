namespace Wisej.Design
{
	partial class DesignerOptionsDialog
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DesignerOptionsDialog));
			this.labelRenderers = new System.Windows.Forms.Label();
			this.trackBarRenderers = new System.Windows.Forms.TrackBar();
			this.trackBarTimeout = new System.Windows.Forms.TrackBar();
			this.labelTimeout = new System.Windows.Forms.Label();
			this.labelTimeoutDescr = new System.Windows.Forms.Label();
			this.labelRenderersDescr = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelWarning = new System.Windows.Forms.Label();
			this.labelEngine = new System.Windows.Forms.Label();
			this.radioButtonIE = new System.Windows.Forms.RadioButton();
			this.radioButtonEdge = new System.Windows.Forms.RadioButton();
			this.buttonRecycle = new System.Windows.Forms.Button();
			this.labelEdgeVersion = new System.Windows.Forms.Label();
			this.checkBoxDebugMode = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.trackBarRenderers)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarTimeout)).BeginInit();
			this.SuspendLayout();
			// 
			// labelRenderers
			// 
			resources.ApplyResources(this.labelRenderers, "labelRenderers");
			this.labelRenderers.Name = "labelRenderers";
			// 
			// trackBarRenderers
			// 
			resources.ApplyResources(this.trackBarRenderers, "trackBarRenderers");
			this.trackBarRenderers.Minimum = 1;
			this.trackBarRenderers.Name = "trackBarRenderers";
			this.trackBarRenderers.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
			this.trackBarRenderers.Value = 1;
			this.trackBarRenderers.ValueChanged += new System.EventHandler(this.trackBarRenderers_ValueChanged);
			// 
			// trackBarTimeout
			// 
			resources.ApplyResources(this.trackBarTimeout, "trackBarTimeout");
			this.trackBarTimeout.Maximum = 20;
			this.trackBarTimeout.Minimum = 1;
			this.trackBarTimeout.Name = "trackBarTimeout";
			this.trackBarTimeout.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
			this.trackBarTimeout.Value = 5;
			this.trackBarTimeout.ValueChanged += new System.EventHandler(this.trackBarTimeout_ValueChanged);
			// 
			// labelTimeout
			// 
			resources.ApplyResources(this.labelTimeout, "labelTimeout");
			this.labelTimeout.Name = "labelTimeout";
			// 
			// labelTimeoutDescr
			// 
			resources.ApplyResources(this.labelTimeoutDescr, "labelTimeoutDescr");
			this.labelTimeoutDescr.Name = "labelTimeoutDescr";
			// 
			// labelRenderersDescr
			// 
			resources.ApplyResources(this.labelRenderersDescr, "labelRenderersDescr");
			this.labelRenderersDescr.Name = "labelRenderersDescr";
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// labelWarning
			// 
			resources.ApplyResources(this.labelWarning, "labelWarning");
			this.labelWarning.Name = "labelWarning";
			// 
			// labelEngine
			// 
			resources.ApplyResources(this.labelEngine, "labelEngine");
			this.labelEngine.Name = "labelEngine";
			// 
			// radioButtonIE
			// 
			resources.ApplyResources(this.radioButtonIE, "radioButtonIE");
			this.radioButtonIE.Checked = true;
			this.radioButtonIE.Image = Resources.explorer;
			this.radioButtonIE.Name = "radioButtonIE";
			this.radioButtonIE.TabStop = true;
			this.radioButtonIE.UseVisualStyleBackColor = true;
			this.radioButtonIE.CheckedChanged += new System.EventHandler(this.radioButtonIE_CheckedChanged);
			// 
			// radioButtonEdge
			// 
			resources.ApplyResources(this.radioButtonEdge, "radioButtonEdge");
			this.radioButtonEdge.Image = Resources.edge;
			this.radioButtonEdge.Name = "radioButtonEdge";
			this.radioButtonEdge.UseVisualStyleBackColor = true;
			// 
			// buttonRecycle
			// 
			this.buttonRecycle.Image = Resources.refresh;
			resources.ApplyResources(this.buttonRecycle, "buttonRecycle");
			this.buttonRecycle.Name = "buttonRecycle";
			this.buttonRecycle.UseVisualStyleBackColor = true;
			this.buttonRecycle.Click += new System.EventHandler(this.buttonRecycle_Click);
			// 
			// labelEdgeVersion
			// 
			resources.ApplyResources(this.labelEdgeVersion, "labelEdgeVersion");
			this.labelEdgeVersion.Name = "labelEdgeVersion";
			// 
			// checkBoxDebugMode
			// 
			resources.ApplyResources(this.checkBoxDebugMode, "checkBoxDebugMode");
			this.checkBoxDebugMode.Name = "checkBoxDebugMode";
			this.checkBoxDebugMode.UseVisualStyleBackColor = true;
			// 
			// DesignerOptionsDialog
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.checkBoxDebugMode);
			this.Controls.Add(this.labelEdgeVersion);
			this.Controls.Add(this.buttonRecycle);
			this.Controls.Add(this.radioButtonEdge);
			this.Controls.Add(this.radioButtonIE);
			this.Controls.Add(this.labelEngine);
			this.Controls.Add(this.labelWarning);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.labelRenderersDescr);
			this.Controls.Add(this.labelTimeoutDescr);
			this.Controls.Add(this.trackBarTimeout);
			this.Controls.Add(this.labelTimeout);
			this.Controls.Add(this.trackBarRenderers);
			this.Controls.Add(this.labelRenderers);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DesignerOptionsDialog";
			this.Load += new System.EventHandler(this.DesignerOptionsDialog_Load);
			((System.ComponentModel.ISupportInitialize)(this.trackBarRenderers)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarTimeout)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label labelRenderers;
		private System.Windows.Forms.TrackBar trackBarRenderers;
		private System.Windows.Forms.TrackBar trackBarTimeout;
		private System.Windows.Forms.Label labelTimeout;
		private System.Windows.Forms.Label labelTimeoutDescr;
		private System.Windows.Forms.Label labelRenderersDescr;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label labelWarning;
		private System.Windows.Forms.Label labelEngine;
		private System.Windows.Forms.RadioButton radioButtonIE;
		private System.Windows.Forms.RadioButton radioButtonEdge;
		private System.Windows.Forms.Button buttonRecycle;
		private System.Windows.Forms.Label labelEdgeVersion;
		private System.Windows.Forms.CheckBox checkBoxDebugMode;
	}
}

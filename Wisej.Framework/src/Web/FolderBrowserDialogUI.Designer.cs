using System;

namespace Wisej.Web
{
	partial class FolderBrowserDialogUI
	{
		private System.ComponentModel.IContainer components = null;

		protected Button buttonOpen;
		protected Button buttonCancel;
		protected TreeView treeView;
		protected Panel panelBottom;
		private Label labelDescription;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Web Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderBrowserDialogUI));
			var componentTool = new ComponentTool();
			this.treeView = new TreeView();
			this.buttonOpen = new Button();
			this.buttonCancel = new Button();
			this.panelBottom = new Panel();
			this.labelDescription = new Label();
			this.panelBottom.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeView
			// 
			resources.ApplyResources(this.treeView, "treeView");
			this.treeView.Dock = DockStyle.Fill;
			this.treeView.Name = "treeView";
			this.treeView.BeforeExpand += new TreeViewCancelEventHandler(this.treeView_BeforeExpand);
			// 
			// buttonOpen
			// 
			resources.ApplyResources(this.buttonOpen, "buttonOpen");
			this.buttonOpen.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
			this.buttonOpen.AppearanceKey = "button-ok";
			this.buttonOpen.DialogResult = DialogResult.OK;
			this.buttonOpen.Name = "buttonOpen";			
			this.buttonOpen.Click += new EventHandler(this.buttonOpen_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
			this.buttonOpen.AppearanceKey = "button-ok";
			this.buttonCancel.AppearanceKey = "button-cancel";
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
			// 
			// panelBottom
			// 
			this.panelBottom.BackColor = System.Drawing.Color.FromName("@toolbar");
			this.panelBottom.Controls.Add(this.buttonCancel);
			this.panelBottom.Controls.Add(this.buttonOpen);
			resources.ApplyResources(this.panelBottom, "panelBottom");
			this.panelBottom.Dock = DockStyle.Bottom;
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.TabStop = true;
			// 
			// labelDescription
			// 
			resources.ApplyResources(this.labelDescription, "labelDescription");
			this.labelDescription.Name = "labelDescription";
			this.labelDescription.Padding = new Padding(5);
			this.labelDescription.Dock = DockStyle.Top;
			// 
			// FolderBrowserDialogUI
			//
			this.Accelerators = new Keys[] { Keys.Enter };
			resources.ApplyResources(this, "$this");
			this.StartPosition = FormStartPosition.CenterScreen;
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.treeView);
			this.Controls.Add(this.labelDescription);
			this.Controls.Add(this.panelBottom);
			this.MinimizeBox = false;
			this.Name = "FolderBrowserDialogUI";
			this.ShowInTaskbar = false;
			resources.ApplyResources(componentTool, "componentTool1");
			componentTool.Name = "Help";
			this.Tools.AddRange(new ComponentTool[] { componentTool });
			this.ToolClick += FileDialogUI_ToolClick;
			this.Accelerator += FolderDialogUI_Accelerator;
			this.panelBottom.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}

namespace Wisej.Design
{
	partial class TreeNodeCollectionEditorUI
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TreeNodeCollectionEditorUI));
			this.treeView = new System.Windows.Forms.TreeView();
			this.treeImageList = new System.Windows.Forms.ImageList(this.components);
			this.toolstrip = new Wisej.Design.Controls.ToolStripWithoutBorder();
			this.buttonAddNodeEx = new System.Windows.Forms.ToolStripDropDownButton();
			this.buttonAddChildEx = new System.Windows.Forms.ToolStripDropDownButton();
			this.buttonAddNode = new System.Windows.Forms.ToolStripButton();
			this.buttonAddChild = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.buttonMoveUp = new System.Windows.Forms.ToolStripButton();
			this.buttonMoveDown = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.buttonDelete = new System.Windows.Forms.ToolStripButton();
			this.propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.toolstrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeView
			// 
			resources.ApplyResources(this.treeView, "treeView");
			this.treeView.FullRowSelect = true;
			this.treeView.HideSelection = false;
			this.treeView.ImageList = this.treeImageList;
			this.treeView.Name = "treeView";
			this.treeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("treeView.Nodes"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("treeView.Nodes1"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("treeView.Nodes2"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("treeView.Nodes3"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("treeView.Nodes4"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("treeView.Nodes5")))});
			this.treeView.ShowLines = false;
			this.treeView.ShowRootLines = false;
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			// 
			// treeImageList
			// 
			this.treeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeImageList.ImageStream")));
			this.treeImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.treeImageList.Images.SetKeyName(0, "folder-closed.png");
			this.treeImageList.Images.SetKeyName(1, "folder-open.png");
			// 
			// toolStrip
			// 
			resources.ApplyResources(this.toolstrip, "toolStrip");
			this.toolstrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolstrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonAddNodeEx,
            this.buttonAddChildEx,
            this.buttonAddNode,
            this.buttonAddChild,
            this.toolStripSeparator1,
            this.buttonMoveUp,
            this.buttonMoveDown,
            this.toolStripSeparator2,
            this.buttonDelete});
			this.toolstrip.Name = "toolStrip";
			// 
			// buttonAddNodeEx
			// 
			this.buttonAddNodeEx.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonAddNodeEx.Image = global::Wisej.Design.Resources.add;
			resources.ApplyResources(this.buttonAddNodeEx, "buttonAddNodeEx");
			this.buttonAddNodeEx.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
			this.buttonAddNodeEx.Name = "buttonAddNodeEx";
			this.buttonAddNodeEx.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			// 
			// buttonAddChildEx
			// 
			this.buttonAddChildEx.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonAddChildEx.Image = global::Wisej.Design.Resources.addnode;
			resources.ApplyResources(this.buttonAddChildEx, "buttonAddChildEx");
			this.buttonAddChildEx.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
			this.buttonAddChildEx.Name = "buttonAddChildEx";
			this.buttonAddChildEx.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			// 
			// buttonAddNode
			// 
			this.buttonAddNode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonAddNode.Image = global::Wisej.Design.Resources.add;
			resources.ApplyResources(this.buttonAddNode, "buttonAddNode");
			this.buttonAddNode.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
			this.buttonAddNode.Name = "buttonAddNode";
			this.buttonAddNode.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.buttonAddNode.Click += new System.EventHandler(this.buttonAddNode_Click);
			// 
			// buttonAddChild
			// 
			this.buttonAddChild.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonAddChild.Image = global::Wisej.Design.Resources.addnode;
			resources.ApplyResources(this.buttonAddChild, "buttonAddChild");
			this.buttonAddChild.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
			this.buttonAddChild.Name = "buttonAddChild";
			this.buttonAddChild.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.buttonAddChild.Click += new System.EventHandler(this.buttonAddChild_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// buttonMoveUp
			// 
			this.buttonMoveUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonMoveUp.Image = global::Wisej.Design.Resources.up;
			resources.ApplyResources(this.buttonMoveUp, "buttonMoveUp");
			this.buttonMoveUp.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
			this.buttonMoveUp.Name = "buttonMoveUp";
			this.buttonMoveUp.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.buttonMoveUp.Click += new System.EventHandler(this.buttonMoveUp_Click);
			// 
			// buttonMoveDown
			// 
			this.buttonMoveDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonMoveDown.Image = global::Wisej.Design.Resources.down;
			this.buttonMoveDown.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
			this.buttonMoveDown.Name = "buttonMoveDown";
			this.buttonMoveDown.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			resources.ApplyResources(this.buttonMoveDown, "buttonMoveDown");
			this.buttonMoveDown.Click += new System.EventHandler(this.buttonMoveDown_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// buttonDelete
			// 
			this.buttonDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonDelete.Image = global::Wisej.Design.Resources.delete;
			resources.ApplyResources(this.buttonDelete, "buttonDelete");
			this.buttonDelete.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// propertyGrid
			// 
			resources.ApplyResources(this.propertyGrid, "propertyGrid");
			this.propertyGrid.CategoryForeColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.propertyGrid.CommandsVisibleIfAvailable = false;
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid_PropertyValueChanged);
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// TreeNodeCollectionEditorUI
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.propertyGrid);
			this.Controls.Add(this.treeView);
			this.Controls.Add(this.toolstrip);
			this.Name = "TreeNodeCollectionEditorUI";
			this.MinimizeBox = false;
			this.ShowIcon = false;
			this.HelpButton = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(this.TreeNodeCollectionEditorUI_Load);
			this.toolstrip.ResumeLayout(false);
			this.toolstrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.TreeView treeView;
		private Controls.ToolStripWithoutBorder toolstrip;
		private System.Windows.Forms.PropertyGrid propertyGrid;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.ToolStripDropDownButton buttonAddNodeEx;
		private System.Windows.Forms.ToolStripButton buttonAddNode;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton buttonMoveUp;
		private System.Windows.Forms.ToolStripButton buttonMoveDown;
		private System.Windows.Forms.ToolStripButton buttonDelete;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton buttonAddChild;
		private System.Windows.Forms.ToolStripDropDownButton buttonAddChildEx;
		private System.Windows.Forms.ImageList treeImageList;
	}
}

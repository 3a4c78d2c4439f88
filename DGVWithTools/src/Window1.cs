/*
 * Builds a form whose single data grid hosts child controls: three headed panels docked left, top
 * and bottom, each with one draggable edge, and a tree view docked right that holds a fixed sample
 * node hierarchy.
 */
namespace DGVWithTools
{
    using System.ComponentModel;
    using System.Drawing;
    using Wisej.Web;

    public class Window1 : Form
    {
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn Column0;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        private TreeView treeView1;
        private Panel panel1;
        private Panel panel2;
        private Panel panel3;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The controls exist only after InitializeComponent returns, so any code that uses the
        /// fields belongs after this call.
        /// </summary>
        public Window1()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is released only on managed disposal; base.Dispose then
            // disposes the form and its child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
			this.dataGridView1 = new DataGridView();
			this.Column0 = new DataGridViewTextBoxColumn();
			this.Column1 = new DataGridViewTextBoxColumn();
			this.Column2 = new DataGridViewTextBoxColumn();
			this.panel3 = new Wisej.Web.Panel();
			this.panel2 = new Wisej.Web.Panel();
			this.panel1 = new Wisej.Web.Panel();
			this.treeView1 = new Wisej.Web.TreeView();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
			this.dataGridView1.SuspendLayout();
			this.SuspendLayout();
			// 
			// dataGridView1
			// 
			this.dataGridView1.BackColor = Color.FromName("@buttonText");
			this.dataGridView1.BorderStyle = Wisej.Web.BorderStyle.FixedSingle;
			this.dataGridView1.Columns.AddRange(new Wisej.Web.DataGridViewColumn[] {
			this.Column0,
			this.Column1,
			this.Column2});
			this.dataGridView1.Controls.Add(this.panel3);
			this.dataGridView1.Controls.Add(this.panel2);
			this.dataGridView1.Controls.Add(this.panel1);
			this.dataGridView1.Controls.Add(this.treeView1);
			this.dataGridView1.Location = new Point(22, 24);
			this.dataGridView1.MinimumSize = new Size(500, 200);
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.Size = new Size(889, 451);
			this.dataGridView1.TabIndex = 0;
			this.dataGridView1.Tools.AddRange(new Wisej.Web.ComponentTool[] {
			new Wisej.Web.ComponentTool(Wisej.Web.ToolAlignment.Right, "icon-first", null, null, null, Wisej.Web.ToolTipIcon.None, 0, null, null, false, ""),
			new Wisej.Web.ComponentTool(Wisej.Web.ToolAlignment.Right, "icon-last", null, null, null, Wisej.Web.ToolTipIcon.None, 0, null, null, false, ""),
			new Wisej.Web.ComponentTool(Wisej.Web.ToolAlignment.Right, "window-maximize", null, null, null, Wisej.Web.ToolTipIcon.None, 0, null, null, false, "", Wisej.Web.LeftRightAlignment.Left),
			new Wisej.Web.ComponentTool(Wisej.Web.ToolAlignment.Right, "window-minimize", null, null, null, Wisej.Web.ToolTipIcon.None, 0, null, null, false, "", Wisej.Web.LeftRightAlignment.Left)});
			// 
			// Column0
			// 
			this.Column0.HeaderText = "Column0";
			this.Column0.Name = "Column0";
			// 
			// Column1
			// 
			this.Column1.HeaderText = "Column1";
			this.Column1.Name = "Column1";
			// 
			// Column2
			// 
			this.Column2.HeaderText = "Column2";
			this.Column2.Name = "Column2";
			// 
			// panel3
			// 
			this.panel3.BorderStyle = Wisej.Web.BorderStyle.Solid;
			this.panel3.Dock = Wisej.Web.DockStyle.Top;
			this.panel3.Location = new Point(167, 0);
			this.panel3.Name = "panel3";
			this.panel3.ResizableEdges = Wisej.Web.AnchorStyles.Bottom;
			this.panel3.ShowHeader = true;
			this.panel3.Size = new Size(515, 100);
			this.panel3.TabIndex = 4;
			this.panel3.Text = "Panel";
			// 
			// panel2
			// 
			this.panel2.BorderStyle = Wisej.Web.BorderStyle.Solid;
			this.panel2.Dock = Wisej.Web.DockStyle.Bottom;
			this.panel2.Location = new Point(167, 349);
			this.panel2.Name = "panel2";
			this.panel2.ResizableEdges = Wisej.Web.AnchorStyles.Top;
			this.panel2.ShowHeader = true;
			this.panel2.Size = new Size(515, 100);
			this.panel2.TabIndex = 3;
			this.panel2.Text = "Panel";
			// 
			// panel1
			// 
			this.panel1.BorderStyle = Wisej.Web.BorderStyle.Solid;
			this.panel1.Dock = Wisej.Web.DockStyle.Left;
			this.panel1.Location = new Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.ResizableEdges = Wisej.Web.AnchorStyles.Right;
			this.panel1.ShowHeader = true;
			this.panel1.Size = new Size(167, 449);
			this.panel1.TabIndex = 1;
			this.panel1.Text = "Panel";
			// 
			// treeView1
			// 
			this.treeView1.Dock = Wisej.Web.DockStyle.Right;
			this.treeView1.Location = new Point(682, 0);
			this.treeView1.Name = "treeView1";
			Wisej.Web.TreeNode treeNode1 = new Wisej.Web.TreeNode("Node7");
			Wisej.Web.TreeNode treeNode2 = new Wisej.Web.TreeNode("Node12");
			Wisej.Web.TreeNode treeNode3 = new Wisej.Web.TreeNode("Node13");
			Wisej.Web.TreeNode treeNode4 = new Wisej.Web.TreeNode("Node14");
			Wisej.Web.TreeNode treeNode5 = new Wisej.Web.TreeNode("Node6", new Wisej.Web.TreeNode[] {
				treeNode1,
				treeNode2,
				treeNode3,
				treeNode4});
			Wisej.Web.TreeNode treeNode6 = new Wisej.Web.TreeNode("Node1", new Wisej.Web.TreeNode[] {
				treeNode5});
			Wisej.Web.TreeNode treeNode7 = new Wisej.Web.TreeNode("Node15");
			Wisej.Web.TreeNode treeNode8 = new Wisej.Web.TreeNode("Node16");
			Wisej.Web.TreeNode treeNode9 = new Wisej.Web.TreeNode("Node2", new Wisej.Web.TreeNode[] {
				treeNode7,
				treeNode8});
			Wisej.Web.TreeNode treeNode10 = new Wisej.Web.TreeNode("Node0");
			Wisej.Web.TreeNode treeNode11 = new Wisej.Web.TreeNode("Node3");
			Wisej.Web.TreeNode treeNode12 = new Wisej.Web.TreeNode("Node4");
			Wisej.Web.TreeNode treeNode13 = new Wisej.Web.TreeNode("Node5");
			treeNode1.Name = "Node7";
			treeNode2.Name = "Node12";
			treeNode3.Name = "Node13";
			treeNode4.Name = "Node14";
			treeNode5.Name = "Node6";
			treeNode6.Name = "Node1";
			treeNode7.Name = "Node15";
			treeNode8.Name = "Node16";
			treeNode9.Name = "Node2";
			treeNode10.Name = "Node0";
			treeNode11.Name = "Node3";
			treeNode12.Name = "Node4";
			treeNode13.Name = "Node5";
			this.treeView1.Nodes.AddRange(new Wisej.Web.TreeNode[] {
				treeNode10,
				treeNode6,
				treeNode9,
				treeNode11,
				treeNode12,
				treeNode13});
			this.treeView1.ResizableEdges = Wisej.Web.AnchorStyles.Left;
			this.treeView1.Size = new Size(205, 449);
			this.treeView1.TabIndex = 0;
			this.treeView1.Tools.AddRange(new Wisej.Web.ComponentTool[] {
			new Wisej.Web.ComponentTool(Wisej.Web.ToolAlignment.Right, "icon-comment", null, null, null, Wisej.Web.ToolTipIcon.None, 0, null, null, false, "")});
			// 
			// Window1
			// 
			this.AutoScaleDimensions = new SizeF(7, 16);
			this.AutoScaleMode = Wisej.Web.AutoScaleMode.Font;
			this.ClientSize = new Size(1002, 608);
			this.Controls.Add(this.dataGridView1);
			this.Name = "Window1";
			this.Text = "Window1";
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
			this.dataGridView1.ResumeLayout(false);
			this.ResumeLayout(false);
        }
        #endregion
    }
}

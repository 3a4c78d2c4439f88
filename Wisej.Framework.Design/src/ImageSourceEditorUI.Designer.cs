namespace Wisej.Design
{
	partial class ImageSourceEditorUI
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageSourceEditorUI));
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabFiles = new System.Windows.Forms.TabPage();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.panelFiles = new System.Windows.Forms.Panel();
			this.buttonClearColor = new System.Windows.Forms.Button();
			this.buttonSetColor = new System.Windows.Forms.Button();
			this.buttonClearSearch = new System.Windows.Forms.Button();
			this.textBoxSearch = new System.Windows.Forms.TextBox();
			this.buttonZoomOut = new System.Windows.Forms.Button();
			this.buttonZoomIn = new System.Windows.Forms.Button();
			this.buttonRestoreFiles = new System.Windows.Forms.Button();
			this.buttonMaximizeFiles = new System.Windows.Forms.Button();
			this.files = new System.Windows.Forms.ListView();
			this.fileImageListLarge = new System.Windows.Forms.ImageList(this.components);
			this.fileImageListSmall = new System.Windows.Forms.ImageList(this.components);
			this.treeFolders = new System.Windows.Forms.TreeView();
			this.treeImageList = new System.Windows.Forms.ImageList(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.fileImagePreview = new System.Windows.Forms.PictureBox();
			this.tabTheme = new System.Windows.Forms.TabPage();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.buttonClearColor2 = new System.Windows.Forms.Button();
			this.buttonSetColor2 = new System.Windows.Forms.Button();
			this.buttonZoomOut2 = new System.Windows.Forms.Button();
			this.buttonZoomIn2 = new System.Windows.Forms.Button();
			this.themeImages = new System.Windows.Forms.ListView();
			this.themeImageListLarge = new System.Windows.Forms.ImageList(this.components);
			this.themeImageListSmall = new System.Windows.Forms.ImageList(this.components);
			this.label3 = new System.Windows.Forms.Label();
			this.themeImagePreview = new System.Windows.Forms.PictureBox();
			this.label6 = new System.Windows.Forms.Label();
			this.tabWeb = new System.Windows.Forms.TabPage();
			this.webImagePreview = new System.Windows.Forms.PictureBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.textURL = new System.Windows.Forms.TextBox();
			this.refreshButton = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.labelFileCount = new System.Windows.Forms.Label();
			this.timerSearch = new System.Windows.Forms.Timer(this.components);
			this.tabControl.SuspendLayout();
			this.tabFiles.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.panelFiles.SuspendLayout();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.fileImagePreview)).BeginInit();
			this.tabTheme.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.panel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.themeImagePreview)).BeginInit();
			this.tabWeb.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.webImagePreview)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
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
			// tabControl
			// 
			resources.ApplyResources(this.tabControl, "tabControl");
			this.tabControl.Controls.Add(this.tabFiles);
			this.tabControl.Controls.Add(this.tabTheme);
			this.tabControl.Controls.Add(this.tabWeb);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			// 
			// tabFiles
			// 
			this.tabFiles.Controls.Add(this.tableLayoutPanel1);
			resources.ApplyResources(this.tabFiles, "tabFiles");
			this.tabFiles.Name = "tabFiles";
			this.tabFiles.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.panelFiles, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.treeFolders, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.label5, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this.label2, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.panel2, 2, 1);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// panelFiles
			// 
			this.panelFiles.Controls.Add(this.buttonClearColor);
			this.panelFiles.Controls.Add(this.buttonSetColor);
			this.panelFiles.Controls.Add(this.buttonClearSearch);
			this.panelFiles.Controls.Add(this.textBoxSearch);
			this.panelFiles.Controls.Add(this.buttonZoomOut);
			this.panelFiles.Controls.Add(this.buttonZoomIn);
			this.panelFiles.Controls.Add(this.buttonRestoreFiles);
			this.panelFiles.Controls.Add(this.buttonMaximizeFiles);
			this.panelFiles.Controls.Add(this.files);
			resources.ApplyResources(this.panelFiles, "panelFiles");
			this.panelFiles.Name = "panelFiles";
			// 
			// buttonClearColor
			// 
			this.buttonClearColor.FlatAppearance.BorderSize = 0;
			resources.ApplyResources(this.buttonClearColor, "buttonClearColor");
			this.buttonClearColor.Image = Resources.remove_color;
			this.buttonClearColor.Name = "buttonClearColor";
			this.buttonClearColor.UseVisualStyleBackColor = true;
			this.buttonClearColor.Click += new System.EventHandler(this.buttonClearColor_Click);
			// 
			// buttonSetColor
			// 
			this.buttonSetColor.FlatAppearance.BorderSize = 0;
			resources.ApplyResources(this.buttonSetColor, "buttonSetColor");
			this.buttonSetColor.Image = Resources.color_palette;
			this.buttonSetColor.Name = "buttonSetColor";
			this.buttonSetColor.UseVisualStyleBackColor = true;
			this.buttonSetColor.Click += new System.EventHandler(this.buttonSetColor_Click);
			// 
			// buttonClearSearch
			// 
			resources.ApplyResources(this.buttonClearSearch, "buttonClearSearch");
			this.buttonClearSearch.FlatAppearance.BorderSize = 0;
			this.buttonClearSearch.Image = Resources.clear;
			this.buttonClearSearch.Name = "buttonClearSearch";
			this.buttonClearSearch.UseVisualStyleBackColor = true;
			this.buttonClearSearch.Click += new System.EventHandler(this.buttonClearSearch_Click);
			// 
			// textBoxSearch
			// 
			resources.ApplyResources(this.textBoxSearch, "textBoxSearch");
			this.textBoxSearch.Name = "textBoxSearch";
			this.textBoxSearch.TextChanged += new System.EventHandler(this.textBoxSearch_TextChanged);
			// 
			// buttonZoomOut
			// 
			this.buttonZoomOut.FlatAppearance.BorderSize = 0;
			resources.ApplyResources(this.buttonZoomOut, "buttonZoomOut");
			this.buttonZoomOut.Image = Resources.zoom_out;
			this.buttonZoomOut.Name = "buttonZoomOut";
			this.buttonZoomOut.UseVisualStyleBackColor = true;
			this.buttonZoomOut.Click += new System.EventHandler(this.buttonZoomOut_Click);
			// 
			// buttonZoomIn
			// 
			resources.ApplyResources(this.buttonZoomIn, "buttonZoomIn");
			this.buttonZoomIn.FlatAppearance.BorderSize = 0;
			this.buttonZoomIn.Image = Resources.zoom_in;
			this.buttonZoomIn.Name = "buttonZoomIn";
			this.buttonZoomIn.UseVisualStyleBackColor = true;
			this.buttonZoomIn.Click += new System.EventHandler(this.buttonZoomIn_Click);
			// 
			// buttonRestoreFiles
			// 
			this.buttonRestoreFiles.FlatAppearance.BorderSize = 0;
			resources.ApplyResources(this.buttonRestoreFiles, "buttonRestoreFiles");
			this.buttonRestoreFiles.Image = Resources.right_arrow;
			this.buttonRestoreFiles.Name = "buttonRestoreFiles";
			this.buttonRestoreFiles.UseVisualStyleBackColor = true;
			this.buttonRestoreFiles.Click += new System.EventHandler(this.buttonRestoreFiles_Click);
			// 
			// buttonMaximizeFiles
			// 
			this.buttonMaximizeFiles.FlatAppearance.BorderSize = 0;
			resources.ApplyResources(this.buttonMaximizeFiles, "buttonMaximizeFiles");
			this.buttonMaximizeFiles.Image = Resources.left_arrow;
			this.buttonMaximizeFiles.Name = "buttonMaximizeFiles";
			this.buttonMaximizeFiles.UseVisualStyleBackColor = true;
			this.buttonMaximizeFiles.Click += new System.EventHandler(this.buttonMaximizeFiles_Click);
			// 
			// files
			// 
			resources.ApplyResources(this.files, "files");
			this.files.FullRowSelect = true;
			this.files.HideSelection = false;
			this.files.LargeImageList = this.fileImageListLarge;
			this.files.MultiSelect = false;
			this.files.Name = "files";
			this.files.ShowItemToolTips = true;
			this.files.SmallImageList = this.fileImageListSmall;
			this.files.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.files.TileSize = new System.Drawing.Size(200, 38);
			this.files.UseCompatibleStateImageBehavior = false;
			this.files.View = System.Windows.Forms.View.Tile;
			this.files.SelectedIndexChanged += new System.EventHandler(this.fileImages_SelectedIndexChanged);
			this.files.DoubleClick += new System.EventHandler(this.files_DoubleClick);
			// 
			// fileImageListLarge
			// 
			this.fileImageListLarge.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			resources.ApplyResources(this.fileImageListLarge, "fileImageListLarge");
			this.fileImageListLarge.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// fileImageListSmall
			// 
			this.fileImageListSmall.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			resources.ApplyResources(this.fileImageListSmall, "fileImageListSmall");
			this.fileImageListSmall.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// treeFolders
			// 
			resources.ApplyResources(this.treeFolders, "treeFolders");
			this.treeFolders.FullRowSelect = true;
			this.treeFolders.HideSelection = false;
			this.treeFolders.ImageList = this.treeImageList;
			this.treeFolders.Name = "treeFolders";
			this.treeFolders.ShowLines = false;
			this.treeFolders.ShowRootLines = false;
			this.treeFolders.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeFolders_AfterSelect);
			// 
			// treeImageList
			// 
			this.treeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeImageList.ImageStream")));
			this.treeImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.treeImageList.Images.SetKeyName(0, "closed");
			this.treeImageList.Images.SetKeyName(1, "open");
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// panel2
			// 
			this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel2.Controls.Add(this.fileImagePreview);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// fileImagePreview
			// 
			resources.ApplyResources(this.fileImagePreview, "fileImagePreview");
			this.fileImagePreview.Name = "fileImagePreview";
			this.fileImagePreview.TabStop = false;
			// 
			// tabTheme
			// 
			this.tabTheme.Controls.Add(this.tableLayoutPanel2);
			resources.ApplyResources(this.tabTheme, "tabTheme");
			this.tabTheme.Name = "tabTheme";
			this.tabTheme.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel2
			// 
			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.tableLayoutPanel2.Controls.Add(this.panel3, 0, 1);
			this.tableLayoutPanel2.Controls.Add(this.label3, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.themeImagePreview, 1, 1);
			this.tableLayoutPanel2.Controls.Add(this.label6, 1, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.buttonClearColor2);
			this.panel3.Controls.Add(this.buttonSetColor2);
			this.panel3.Controls.Add(this.buttonZoomOut2);
			this.panel3.Controls.Add(this.buttonZoomIn2);
			this.panel3.Controls.Add(this.themeImages);
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Name = "panel3";
			// 
			// buttonClearColor2
			// 
			this.buttonClearColor2.FlatAppearance.BorderSize = 0;
			resources.ApplyResources(this.buttonClearColor2, "buttonClearColor2");
			this.buttonClearColor2.Image = Resources.remove_color;
			this.buttonClearColor2.Name = "buttonClearColor2";
			this.buttonClearColor2.UseVisualStyleBackColor = true;
			this.buttonClearColor2.Click += new System.EventHandler(this.buttonClearColor_Click);
			// 
			// buttonSetColor2
			// 
			this.buttonSetColor2.FlatAppearance.BorderSize = 0;
			resources.ApplyResources(this.buttonSetColor2, "buttonSetColor2");
			this.buttonSetColor2.Image = Resources.color_palette;
			this.buttonSetColor2.Name = "buttonSetColor2";
			this.buttonSetColor2.UseVisualStyleBackColor = true;
			this.buttonSetColor2.Click += new System.EventHandler(this.buttonSetColor_Click);
			// 
			// buttonZoomOut2
			// 
			this.buttonZoomOut2.FlatAppearance.BorderSize = 0;
			resources.ApplyResources(this.buttonZoomOut2, "buttonZoomOut2");
			this.buttonZoomOut2.Image = Resources.zoom_out;
			this.buttonZoomOut2.Name = "buttonZoomOut2";
			this.buttonZoomOut2.UseVisualStyleBackColor = true;
			this.buttonZoomOut2.Click += new System.EventHandler(this.buttonZoomOut_Click);
			// 
			// buttonZoomIn2
			// 
			resources.ApplyResources(this.buttonZoomIn2, "buttonZoomIn2");
			this.buttonZoomIn2.FlatAppearance.BorderSize = 0;
			this.buttonZoomIn2.Image = Resources.zoom_in;
			this.buttonZoomIn2.Name = "buttonZoomIn2";
			this.buttonZoomIn2.UseVisualStyleBackColor = true;
			this.buttonZoomIn2.Click += new System.EventHandler(this.buttonZoomIn_Click);
			// 
			// themeImages
			// 
			resources.ApplyResources(this.themeImages, "themeImages");
			this.themeImages.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.themeImages.FullRowSelect = true;
			this.themeImages.HideSelection = false;
			this.themeImages.LargeImageList = this.themeImageListLarge;
			this.themeImages.MultiSelect = false;
			this.themeImages.Name = "themeImages";
			this.themeImages.ShowItemToolTips = true;
			this.themeImages.SmallImageList = this.themeImageListSmall;
			this.themeImages.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.themeImages.TileSize = new System.Drawing.Size(200, 38);
			this.themeImages.UseCompatibleStateImageBehavior = false;
			this.themeImages.View = System.Windows.Forms.View.Tile;
			this.themeImages.SelectedIndexChanged += new System.EventHandler(this.themeImages_SelectedIndexChanged);
			this.themeImages.DoubleClick += new System.EventHandler(this.themeImages_DoubleClick);
			// 
			// themeImageListLarge
			// 
			this.themeImageListLarge.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			resources.ApplyResources(this.themeImageListLarge, "themeImageListLarge");
			this.themeImageListLarge.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// themeImageListSmall
			// 
			this.themeImageListSmall.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			resources.ApplyResources(this.themeImageListSmall, "themeImageListSmall");
			this.themeImageListSmall.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// themeImagePreview
			// 
			this.themeImagePreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.themeImagePreview, "themeImagePreview");
			this.themeImagePreview.Name = "themeImagePreview";
			this.themeImagePreview.TabStop = false;
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// tabWeb
			// 
			this.tabWeb.Controls.Add(this.webImagePreview);
			this.tabWeb.Controls.Add(this.panel1);
			this.tabWeb.Controls.Add(this.label4);
			resources.ApplyResources(this.tabWeb, "tabWeb");
			this.tabWeb.Name = "tabWeb";
			this.tabWeb.UseVisualStyleBackColor = true;
			// 
			// webImagePreview
			// 
			resources.ApplyResources(this.webImagePreview, "webImagePreview");
			this.webImagePreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.webImagePreview.Name = "webImagePreview";
			this.webImagePreview.TabStop = false;
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.textURL);
			this.panel1.Controls.Add(this.refreshButton);
			this.panel1.Name = "panel1";
			// 
			// textURL
			// 
			this.textURL.AcceptsReturn = true;
			resources.ApplyResources(this.textURL, "textURL");
			this.textURL.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textURL.Name = "textURL";
			this.textURL.Leave += new System.EventHandler(this.textURL_Leave);
			// 
			// refreshButton
			// 
			resources.ApplyResources(this.refreshButton, "refreshButton");
			this.refreshButton.Cursor = System.Windows.Forms.Cursors.Hand;
			this.refreshButton.FlatAppearance.BorderSize = 0;
			this.refreshButton.Name = "refreshButton";
			this.refreshButton.TabStop = false;
			this.refreshButton.UseVisualStyleBackColor = false;
			this.refreshButton.Click += new System.EventHandler(this.refreshButton_Click);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// progressBar
			// 
			resources.ApplyResources(this.progressBar, "progressBar");
			this.progressBar.Name = "progressBar";
			// 
			// progressBar1
			// 
			resources.ApplyResources(this.progressBar1, "progressBar1");
			this.progressBar1.Name = "progressBar1";
			// 
			// labelFileCount
			// 
			resources.ApplyResources(this.labelFileCount, "labelFileCount");
			this.labelFileCount.Name = "labelFileCount";
			// 
			// timerSearch
			// 
			this.timerSearch.Interval = 200;
			this.timerSearch.Tick += new System.EventHandler(this.timerSearch_Tick);
			// 
			// ImageSourceEditorUI
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.labelFileCount);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.MinimizeBox = false;
			this.Name = "ImageSourceEditorUI";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(this.ImageSourceEditorUI_Load);
			this.tabControl.ResumeLayout(false);
			this.tabFiles.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.panelFiles.ResumeLayout(false);
			this.panelFiles.PerformLayout();
			this.panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.fileImagePreview)).EndInit();
			this.tabTheme.ResumeLayout(false);
			this.tableLayoutPanel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.themeImagePreview)).EndInit();
			this.tabWeb.ResumeLayout(false);
			this.tabWeb.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.webImagePreview)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabFiles;
		private System.Windows.Forms.TabPage tabTheme;
		private System.Windows.Forms.TabPage tabWeb;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TreeView treeFolders;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.PictureBox fileImagePreview;
		private System.Windows.Forms.ImageList treeImageList;
		private System.Windows.Forms.ListView files;
		private System.Windows.Forms.ImageList fileImageListSmall;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.PictureBox themeImagePreview;
		private System.Windows.Forms.ListView themeImages;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TextBox textURL;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.PictureBox webImagePreview;
		private System.Windows.Forms.ImageList themeImageListSmall;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Button refreshButton;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label labelFileCount;
		private System.Windows.Forms.Panel panelFiles;
		private System.Windows.Forms.Button buttonMaximizeFiles;
		private System.Windows.Forms.Button buttonRestoreFiles;
		private System.Windows.Forms.Button buttonZoomOut;
		private System.Windows.Forms.Button buttonZoomIn;
		private System.Windows.Forms.ImageList themeImageListLarge;
		private System.Windows.Forms.ImageList fileImageListLarge;
		private System.Windows.Forms.TextBox textBoxSearch;
		private System.Windows.Forms.Timer timerSearch;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Button buttonZoomOut2;
		private System.Windows.Forms.Button buttonZoomIn2;
		private System.Windows.Forms.Button buttonClearSearch;
		private System.Windows.Forms.Button buttonSetColor;
		private System.Windows.Forms.Button buttonClearColor;
		private System.Windows.Forms.Button buttonClearColor2;
		private System.Windows.Forms.Button buttonSetColor2;
	}
}

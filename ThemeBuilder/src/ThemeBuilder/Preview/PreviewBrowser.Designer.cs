namespace Wisej.ThemeBuilder.Preview
{
	partial class PreviewBrowser
	{
		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreviewBrowser));
			this.browser = new Wisej.ThemeBuilder.Preview.Browser();
			this.toolStrip = new Wisej.ThemeBuilder.Controls.ToolStripWithoutBorder();
			this.browserType = new System.Windows.Forms.ToolStripDropDownButton();
			this.browserEdge = new System.Windows.Forms.ToolStripMenuItem();
			this.browserExplorer = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.goBack = new System.Windows.Forms.ToolStripButton();
			this.goForward = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.url = new Wisej.ThemeBuilder.Controls.ToolStripSpringTextBox();
			this.stop = new System.Windows.Forms.ToolStripButton();
			this.refresh = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.zoom = new System.Windows.Forms.ToolStripComboBox();
			this.expand = new System.Windows.Forms.ToolStripButton();
			this.restore = new System.Windows.Forms.ToolStripButton();
			this.developerTools = new System.Windows.Forms.ToolStripButton();
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// browser
			// 
			this.browser.BrowserType = Wisej.ThemeBuilder.Preview.WebBrowserType.Edge;
			resources.ApplyResources(this.browser, "browser");
			this.browser.Name = "browser";
			this.browser.AppearanceSelected += new AppearanceSelectedHandler(this.browser_AppearanceSelected);
			this.browser.DocumentLoaded += new System.EventHandler(this.browser_DocumentLoaded);
			// 
			// toolStrip
			// 
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.browserType,
			this.toolStripSeparator3,
			this.goBack,
			this.goForward,
			this.toolStripSeparator2,
			this.url,
			this.stop,
			this.refresh,
			this.toolStripSeparator1,
			this.zoom,
			this.expand,
			this.restore,
			this.developerTools});
			resources.ApplyResources(this.toolStrip, "toolStrip");
			this.toolStrip.Name = "toolStrip";
			// 
			// browserType
			// 
			this.browserType.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.browserEdge,
			this.browserExplorer});
			this.browserType.Image = global::Wisej.ThemeBuilder.Properties.Resources.edge;
			this.browserType.Name = "browserType";
			resources.ApplyResources(this.browserType, "browserType");
			// 
			// browserEdge
			// 
			this.browserEdge.Image = global::Wisej.ThemeBuilder.Properties.Resources.edge;
			this.browserEdge.Name = "browserEdge";
			resources.ApplyResources(this.browserEdge, "browserEdge");
			this.browserEdge.Click += new System.EventHandler(this.browserEdge_Click);
			// 
			// browserExplorer
			// 
			this.browserExplorer.Image = global::Wisej.ThemeBuilder.Properties.Resources.explorer;
			this.browserExplorer.Name = "browserExplorer";
			resources.ApplyResources(this.browserExplorer, "browserExplorer");
			this.browserExplorer.Click += new System.EventHandler(this.browserExplorer_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			// 
			// goBack
			// 
			this.goBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.goBack, "goBack");
			this.goBack.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
			this.goBack.Name = "goBack";
			this.goBack.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.goBack.Click += new System.EventHandler(this.goBack_Click);
			// 
			// goForward
			// 
			this.goForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.goForward, "goForward");
			this.goForward.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
			this.goForward.Name = "goForward";
			this.goForward.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.goForward.Click += new System.EventHandler(this.goForward_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// url
			// 
			this.url.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.url.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.AllUrl;
			resources.ApplyResources(this.url, "url");
			this.url.Name = "url";
			this.url.LostFocus += new System.EventHandler(this.url_LostFocus);
			this.url.KeyDown += new System.Windows.Forms.KeyEventHandler(this.url_KeyDown);
			// 
			// stop
			// 
			this.stop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.stop, "stop");
			this.stop.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
			this.stop.Name = "stop";
			this.stop.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.stop.Click += new System.EventHandler(this.stop_Click);
			// 
			// refresh
			// 
			this.refresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.refresh, "refresh");
			this.refresh.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
			this.refresh.Name = "refresh";
			this.refresh.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.refresh.Click += new System.EventHandler(this.refresh_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// zoom
			// 
			this.zoom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.zoom.Items.AddRange(new object[] {
			resources.GetString("zoom.Items"),
			resources.GetString("zoom.Items1"),
			resources.GetString("zoom.Items2"),
			resources.GetString("zoom.Items3"),
			resources.GetString("zoom.Items4"),
			resources.GetString("zoom.Items5"),
			resources.GetString("zoom.Items6"),
			resources.GetString("zoom.Items7")});
			this.zoom.Name = "zoom";
			resources.ApplyResources(this.zoom, "zoom");
			this.zoom.SelectedIndexChanged += new System.EventHandler(this.zoom_SelectedIndexChanged);
			// 
			// expand
			// 
			this.expand.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.expand.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.expand, "expand");
			this.expand.Margin = new System.Windows.Forms.Padding(4, 1, 10, 2);
			this.expand.Name = "expand";
			this.expand.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.expand.Click += new System.EventHandler(this.expand_Click);
			// 
			// restore
			// 
			this.restore.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.restore.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.restore, "restore");
			this.restore.Margin = new System.Windows.Forms.Padding(4, 1, 10, 2);
			this.restore.Name = "restore";
			this.restore.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.restore.Click += new System.EventHandler(this.restore_Click);
			// 
			// developerTools
			// 
			this.developerTools.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.developerTools.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.developerTools, "developerTools");
			this.developerTools.Margin = new System.Windows.Forms.Padding(0, 1, 10, 2);
			this.developerTools.Name = "developerTools";
			this.developerTools.Click += new System.EventHandler(this.developerTools_Click);
			// 
			// PreviewBrowser
			// 
			this.Controls.Add(this.browser);
			this.Controls.Add(this.toolStrip);
			this.Name = "PreviewBrowser";
			resources.ApplyResources(this, "$this");
			this.VisibleChanged += new System.EventHandler(this.PreviewBrowser_VisibleChanged);
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private Browser browser;
		private System.Windows.Forms.ToolStripButton goBack;
		private System.Windows.Forms.ToolStripButton goForward;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private Wisej.ThemeBuilder.Controls.ToolStripSpringTextBox url;
		private System.Windows.Forms.ToolStripButton stop;
		private System.Windows.Forms.ToolStripButton refresh;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripComboBox zoom;
		private System.Windows.Forms.ToolStripDropDownButton browserType;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripMenuItem browserEdge;
		private System.Windows.Forms.ToolStripMenuItem browserExplorer;
		private System.Windows.Forms.ToolStripButton expand;
		private System.Windows.Forms.ToolStripButton restore;
		private Wisej.ThemeBuilder.Controls.ToolStripWithoutBorder toolStrip;
	}
}

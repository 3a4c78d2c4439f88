namespace Wisej.Web.Design
{
    partial class HtmlEditorUI
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private Wisej.TextEditor.EditBox editor;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripButton cut;
		private System.Windows.Forms.ToolStripButton copy;
		private System.Windows.Forms.ToolStripButton paste;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton undo;
		private System.Windows.Forms.ToolStripButton redo;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton search;
		private System.Windows.Forms.ToolStripButton replace;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripComboBox zoom;
		private System.Windows.Forms.ToolStripButton format;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HtmlEditorUI));
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.editor = new Wisej.TextEditor.EditBox();
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.cut = new System.Windows.Forms.ToolStripButton();
			this.copy = new System.Windows.Forms.ToolStripButton();
			this.paste = new System.Windows.Forms.ToolStripButton();
			this.format = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.undo = new System.Windows.Forms.ToolStripButton();
			this.redo = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.search = new System.Windows.Forms.ToolStripButton();
			this.replace = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.zoom = new System.Windows.Forms.ToolStripComboBox();
			((System.ComponentModel.ISupportInitialize)(this.editor)).BeginInit();
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// editor
			// 
			resources.ApplyResources(this.editor, "editor");
			this.editor.AutoCompleteBracketsList = new char[] {
				'(',
				')',
				'{',
				'}',
				'[',
				']',
				'\"',
				'\"',
				'\'',
				'\''};
			this.editor.AutoIndentCharsPatterns = "";
			this.editor.BackBrush = null;
			this.editor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.editor.BracketsHighlightStrategy = Wisej.TextEditor.BracketsHighlightStrategy.Strategy2;
			this.editor.CharHeight = 14;
			this.editor.CharWidth = 8;
			this.editor.CommentPrefix = null;
			this.editor.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.editor.DisabledColor = System.Drawing.Color.FromArgb(100, 180, 180, 180);
			this.editor.IsReplaceMode = false;
			this.editor.Language = Wisej.TextEditor.Language.HTML;
			this.editor.LeftBracket = '<';
			this.editor.LeftBracket2 = '(';
			this.editor.Name = "editor";
			this.editor.Paddings = new System.Windows.Forms.Padding(0);
			this.editor.RightBracket = '>';
			this.editor.RightBracket2 = ')';
			this.editor.SelectionColor = System.Drawing.Color.FromArgb(60, 0, 0, 255);
			this.editor.ServiceColors.CollapseMarkerBackColor = System.Drawing.Color.White;
			this.editor.ServiceColors.CollapseMarkerBorderColor = System.Drawing.Color.Silver;
			this.editor.ServiceColors.CollapseMarkerForeColor = System.Drawing.Color.Silver;
			this.editor.ServiceColors.ExpandMarkerBackColor = System.Drawing.Color.White;
			this.editor.ServiceColors.ExpandMarkerBorderColor = System.Drawing.Color.Silver;
			this.editor.ServiceColors.ExpandMarkerForeColor = System.Drawing.Color.Red;
			this.editor.WordWrapAutoIndent = false;
			this.editor.Zoom = 100;
			this.editor.SelectionChangedDelayed += new System.EventHandler(this.editor_SelectionChangedDelayed);
			this.editor.UndoRedoStateChanged += new System.EventHandler<System.EventArgs>(this.editor_UndoRedoStateChanged);
			// 
			// toolStrip
			// 
			resources.ApplyResources(this.toolStrip, "toolStrip");
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.cut,
				this.copy,
				this.paste,
				this.format,
				this.toolStripSeparator1,
				this.undo,
				this.redo,
				this.toolStripSeparator2,
				this.search,
				this.replace,
				this.toolStripSeparator3,
				this.zoom});
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			// 
			// cut
			// 
			this.cut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cut.Image = Resources.cut;
			resources.ApplyResources(this.cut, "cut");
			this.cut.Name = "cut";
			this.cut.Click += new System.EventHandler(this.cut_Click);
			// 
			// copy
			// 
			this.copy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.copy.Image = Resources.copy;
			resources.ApplyResources(this.copy, "copy");
			this.copy.Name = "copy";
			this.copy.Click += new System.EventHandler(this.copy_Click);
			// 
			// paste
			// 
			this.paste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.paste.Image = Resources.paste;
			resources.ApplyResources(this.paste, "paste");
			this.paste.Name = "paste";
			this.paste.Click += new System.EventHandler(this.paste_Click);
			// 
			// format
			// 
			this.format.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.format.Image = Resources.format;
			resources.ApplyResources(this.format, "format");
			this.format.Name = "format";
			this.format.Click += new System.EventHandler(this.format_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// undo
			// 
			this.undo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.undo.Image = Resources.undo;
			resources.ApplyResources(this.undo, "undo");
			this.undo.Name = "undo";
			this.undo.Click += new System.EventHandler(this.undo_Click);
			// 
			// redo
			// 
			this.redo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.redo.Image = Resources.redo;
			this.redo.Name = "redo";
			resources.ApplyResources(this.redo, "redo");
			this.redo.Click += new System.EventHandler(this.redo_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// search
			// 
			this.search.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.search.Image = Resources.search;
			resources.ApplyResources(this.search, "search");
			this.search.Name = "search";
			this.search.Click += new System.EventHandler(this.search_Click);
			// 
			// replace
			// 
			this.replace.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.replace.Image = Resources.replace;
			resources.ApplyResources(this.replace, "replace");
			this.replace.Name = "replace";
			this.replace.Click += new System.EventHandler(this.replace_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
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
				resources.GetString("zoom.Items7"),
				resources.GetString("zoom.Items8")});
			this.zoom.Name = "zoom";
			resources.ApplyResources(this.zoom, "zoom");
			this.zoom.SelectedIndexChanged += new System.EventHandler(this.zoom_SelectedIndexChanged);
			// 
			// HtmlEditorUI
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.toolStrip);
			this.Controls.Add(this.editor);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.MinimizeBox = false;
			this.Name = "HtmlEditorUI";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(this.CodeEditorUI_Load);
			((System.ComponentModel.ISupportInitialize)(this.editor)).EndInit();
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

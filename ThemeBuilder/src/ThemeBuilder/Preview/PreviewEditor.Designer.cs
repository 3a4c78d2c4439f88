namespace Wisej.ThemeBuilder.Preview
{
    partial class PreviewEditor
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreviewEditor));
            this.toolStrip = new Wisej.ThemeBuilder.Controls.ToolStripWithoutBorder();
            this.cut = new System.Windows.Forms.ToolStripButton();
            this.copy = new System.Windows.Forms.ToolStripButton();
            this.paste = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.collapseAll = new System.Windows.Forms.ToolStripButton();
            this.expandAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.undo = new System.Windows.Forms.ToolStripButton();
            this.redo = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.search = new System.Windows.Forms.ToolStripButton();
            this.searchReplace = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.zoom = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.save = new System.Windows.Forms.ToolStripButton();
            this.textBox = new Wisej.TextEditor.EditBox();
            this.toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBox)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cut,
            this.copy,
            this.paste,
            this.toolStripSeparator5,
            this.collapseAll,
            this.expandAll,
            this.toolStripSeparator3,
            this.undo,
            this.redo,
            this.toolStripSeparator2,
            this.search,
            this.searchReplace,
            this.toolStripSeparator4,
            this.zoom,
            this.toolStripSeparator1,
            this.save});
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.Name = "toolStrip";
            // 
            // cut
            // 
            this.cut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.cut, "cut");
            this.cut.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
            this.cut.Name = "cut";
            this.cut.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
            this.cut.Click += new System.EventHandler(this.cut_Click);
            // 
            // copy
            // 
            this.copy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.copy, "copy");
            this.copy.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
            this.copy.Name = "copy";
            this.copy.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
            this.copy.Click += new System.EventHandler(this.copy_Click);
            // 
            // paste
            // 
            this.paste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.paste, "paste");
            this.paste.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
            this.paste.Name = "paste";
            this.paste.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
            this.paste.Click += new System.EventHandler(this.paste_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // collapseAll
            // 
            this.collapseAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.collapseAll, "collapseAll");
            this.collapseAll.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
            this.collapseAll.Name = "collapseAll";
            this.collapseAll.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
            this.collapseAll.Click += new System.EventHandler(this.collapseAll_Click);
            // 
            // expandAll
            // 
            this.expandAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.expandAll, "expandAll");
            this.expandAll.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
            this.expandAll.Name = "expandAll";
            this.expandAll.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
            this.expandAll.Click += new System.EventHandler(this.expandAll_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // undo
            // 
            this.undo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.undo, "undo");
            this.undo.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
            this.undo.Name = "undo";
            this.undo.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
            this.undo.Click += new System.EventHandler(this.undo_Click);
            // 
            // redo
            // 
            this.redo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.redo, "redo");
            this.redo.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
            this.redo.Name = "redo";
            this.redo.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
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
            resources.ApplyResources(this.search, "search");
            this.search.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
            this.search.Name = "search";
            this.search.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
            this.search.Click += new System.EventHandler(this.search_Click);
            // 
            // searchReplace
            // 
            this.searchReplace.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.searchReplace, "searchReplace");
            this.searchReplace.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
            this.searchReplace.Name = "searchReplace";
            this.searchReplace.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
            this.searchReplace.Click += new System.EventHandler(this.searchReplace_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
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
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // save
            // 
            this.save.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.save, "save");
            this.save.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
            this.save.Name = "save";
            this.save.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
            this.save.Click += new System.EventHandler(this.save_Click);
            // 
            // textBox
            // 
            this.textBox.AllowMacroRecording = false;
            this.textBox.AutoCompleteBracketsList = new char[] {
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
            this.textBox.AutoIndentChars = false;
            this.textBox.AutoIndentCharsPatterns = "\r\n^\\s*[\\w\\.]+(\\s\\w+)?\\s*(?<range>=)\\s*(?<range>[^;]+);\r\n";
            resources.ApplyResources(this.textBox, "textBox");
            this.textBox.BackBrush = null;
            this.textBox.BracketsHighlightStrategy = Wisej.TextEditor.BracketsHighlightStrategy.Strategy2;
            this.textBox.CharHeight = 16;
            this.textBox.CharWidth = 8;
            this.textBox.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.textBox.DisabledColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(180)))), ((int)(((byte)(180)))), ((int)(((byte)(180)))));
            this.textBox.IsReplaceMode = false;
            this.textBox.Language = Wisej.TextEditor.Language.JS;
            this.textBox.LeftBracket = '(';
            this.textBox.LeftBracket2 = '{';
            this.textBox.LineInterval = 2;
            this.textBox.Name = "textBox";
            this.textBox.Paddings = new System.Windows.Forms.Padding(0);
            this.textBox.RightBracket = ')';
            this.textBox.RightBracket2 = '}';
            this.textBox.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(255)))));
            this.textBox.ServiceColors.CollapseMarkerBackColor = System.Drawing.Color.White;
            this.textBox.ServiceColors.CollapseMarkerBorderColor = System.Drawing.Color.Silver;
            this.textBox.ServiceColors.CollapseMarkerForeColor = System.Drawing.Color.Silver;
            this.textBox.ServiceColors.ExpandMarkerBackColor = System.Drawing.Color.White;
            this.textBox.ServiceColors.ExpandMarkerBorderColor = System.Drawing.Color.Silver;
            this.textBox.ServiceColors.ExpandMarkerForeColor = System.Drawing.Color.Red;
            this.textBox.WordWrapAutoIndent = false;
            this.textBox.Zoom = 100;
            this.textBox.TextChangedDelayed += new System.EventHandler<Wisej.TextEditor.TextChangedEventArgs>(this.textBox_TextChangedDelayed);
            this.textBox.SelectionChangedDelayed += new System.EventHandler(this.textBox_SelectionChangedDelayed);
            this.textBox.UndoRedoStateChanged += new System.EventHandler<System.EventArgs>(this.textBox_UndoRedoStateChanged);
            // 
            // PreviewEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.textBox);
            this.Controls.Add(this.toolStrip);
            this.Name = "PreviewEditor";
            resources.ApplyResources(this, "$this");
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private Wisej.ThemeBuilder.Controls.ToolStripWithoutBorder toolStrip;
        private Wisej.TextEditor.EditBox textBox;
        private System.Windows.Forms.ToolStripButton save;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton cut;
        private System.Windows.Forms.ToolStripButton copy;
        private System.Windows.Forms.ToolStripButton paste;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton undo;
        private System.Windows.Forms.ToolStripButton redo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton search;
        private System.Windows.Forms.ToolStripButton searchReplace;
        private System.Windows.Forms.ToolStripComboBox zoom;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton collapseAll;
        private System.Windows.Forms.ToolStripButton expandAll;
    }
}

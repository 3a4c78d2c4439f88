/*
 * Lets the property grid edit a string as HTML in a modal code-editor dialog. EditValue creates an
 * HtmlEditorUI form, loads the current value into it, and shows it through the editor service. The
 * edited text is copied back only when the dialog returns OK. The form keeps its toolbar buttons
 * in step with the edit box through UpdateButtons, which runs when Value is set, when the form
 * loads, when undo/redo state changes and after selection changes. Dialog bounds are restored on
 * load and saved on closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using Wisej.Design;
using Wisej.Base;

namespace Wisej.Design
{
	/// <summary>
	/// Editor for html content, works for String types and shows the ... button
	/// in the property grid. Clicking this button displays a modal dialog containing
	/// an html code editor for editing the string value.
	/// </summary>
	public class HtmlEditor : UITypeEditor
	{
		/// <summary>
		/// Called to find out how much painting and interactivity we do with the default call to EditValue.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// Called when the property wants to display a UI for this object type.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a provider or an editor service, no dialog is shown and the incoming value
			// is returned unchanged.
			if (provider != null)
			{
				IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				IUIService uiService = (IUIService)provider.GetService(typeof(IUIService));

				if (edSvc != null)
				{
					// The using block disposes the form only after Value has been read back, so
					// the result is taken while the edit box still exists.
					using (HtmlEditorUI editor = new HtmlEditorUI())
					{
						// If the UI service has no DialogFont style, the form keeps its own font.
						if (uiService != null)
							editor.Font = (Font)uiService.Styles["DialogFont"] ?? editor.Font;

						// A null value passes the cast, but a non-string value throws
						// InvalidCastException.
						editor.Value = (string)value;

						// buttonOK carries DialogResult.OK and is the AcceptButton, so Enter or OK
						// commits; Cancel, Escape or closing the window leaves value as it was.
						if (edSvc.ShowDialog(editor) == DialogResult.OK)
						{
							value = editor.Value;
						}
					}
				}
			}
			return value;
		}
	}

	internal class HtmlEditorUI : Form
	{
		System.ComponentModel.IContainer components;
		private Button buttonCancel;
		private Button buttonOK;
		private TextEditor.EditBox editor;
		private Controls.ToolStripWithoutBorder toolStrip;
		private ToolStripButton cut;
		private ToolStripButton copy;
		private ToolStripButton paste;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripButton undo;
		private ToolStripButton redo;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripButton search;
		private ToolStripButton replace;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripComboBox zoom;
		private ToolStripButton format;

		/// <summary>
		/// Initializes a new instance of the <see cref="HtmlEditorUI"/> class.
		/// </summary>
		public HtmlEditorUI()
		{
			InitializeComponent();
			this.zoom.Text = "100%";
		}
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			DesignerUtils.RestoreDialogBounds(this);
		}
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			// The saved bounds are what RestoreDialogBounds applies in OnLoad the next time the
			// dialog opens.
			DesignerUtils.SaveDialogBounds(this);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Escape is consumed while the text has unsaved changes, so the CancelButton does not
			// close the dialog and discard edits; with no changes, Escape cancels as usual.
			if (keyData == Keys.Escape && this.editor.IsChanged)
			{
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Gets or sets the string representation of the code being edited.
		/// </summary>
		public string Value
		{
			get { return editor.Text; }
			// Buttons are refreshed after the text is replaced so undo/redo match the new content.
			set { editor.Text = value; UpdateButtons(); }
		}

		private void UpdateButtons()
		{
			this.undo.Enabled = this.editor.UndoEnabled;
			this.redo.Enabled = this.editor.RedoEnabled;
			this.cut.Enabled = this.editor.SelectionLength > 0;
			// The clipboard is checked only when UpdateButtons runs, so Paste can lag behind
			// clipboard changes made elsewhere.
			this.paste.Enabled = Web.Clipboard.ContainsText();
			this.copy.Enabled = this.editor.SelectionLength > 0;
			this.format.Enabled = this.editor.SelectionLength > 0;
		}

		private void CodeEditorUI_Load(object sender, EventArgs e)
		{
			UpdateButtons();
		}

		private void cut_Click(object sender, EventArgs e)
		{
			this.editor.Cut();
		}

		private void copy_Click(object sender, EventArgs e)
		{
			this.editor.Copy();
		}

		private void paste_Click(object sender, EventArgs e)
		{
			this.editor.Paste();
		}

		private void undo_Click(object sender, EventArgs e)
		{
			this.editor.Undo();
		}

		private void redo_Click(object sender, EventArgs e)
		{
			this.editor.Redo();
		}

		private void replace_Click(object sender, EventArgs e)
		{
			this.editor.ShowReplaceDialog(this.editor.SelectedText);
		}

		private void search_Click(object sender, EventArgs e)
		{
			this.editor.ShowFindDialog(this.editor.SelectedText);
		}

		private void zoom_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The percent sign is stripped before parsing, e.g. "100%" becomes 100; text that is
			// not a number after this throws.
			var z = int.Parse(this.zoom.Text.Replace("%", ""));
			this.editor.Zoom = z;
		}

		private void editor_UndoRedoStateChanged(object sender, EventArgs e)
		{
			UpdateButtons();
		}

		private void editor_SelectionChangedDelayed(object sender, EventArgs e)
		{
			UpdateButtons();
		}

		private void format_Click(object sender, EventArgs e)
		{
			this.editor.DoAutoIndent();
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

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
			this.toolStrip = new Wisej.Design.Controls.ToolStripWithoutBorder();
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
			this.editor.DisabledColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(180)))), ((int)(((byte)(180)))), ((int)(((byte)(180)))));
			this.editor.IsReplaceMode = false;
			this.editor.Language = Wisej.TextEditor.Language.HTML;
			this.editor.LeftBracket = '<';
			this.editor.LeftBracket2 = '(';
			this.editor.Name = "editor";
			this.editor.Paddings = new System.Windows.Forms.Padding(0);
			this.editor.RightBracket = '>';
			this.editor.RightBracket2 = ')';
			this.editor.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(255)))));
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
			// 
			// cut
			// 
			this.cut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cut.Image = global::Wisej.Design.Resources.cut;
			resources.ApplyResources(this.cut, "cut");
			this.cut.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
			this.cut.Name = "cut";
			this.cut.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.cut.Click += new System.EventHandler(this.cut_Click);
			// 
			// copy
			// 
			this.copy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.copy.Image = global::Wisej.Design.Resources.copy;
			resources.ApplyResources(this.copy, "copy");
			this.copy.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
			this.copy.Name = "copy";
			this.copy.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.copy.Click += new System.EventHandler(this.copy_Click);
			// 
			// paste
			// 
			this.paste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.paste.Image = global::Wisej.Design.Resources.paste;
			resources.ApplyResources(this.paste, "paste");
			this.paste.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
			this.paste.Name = "paste";
			this.paste.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.paste.Click += new System.EventHandler(this.paste_Click);
			// 
			// format
			// 
			this.format.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.format.Image = global::Wisej.Design.Resources.format;
			resources.ApplyResources(this.format, "format");
			this.format.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
			this.format.Name = "format";
			this.format.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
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
			this.undo.Image = global::Wisej.Design.Resources.undo;
			resources.ApplyResources(this.undo, "undo");
			this.undo.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
			this.undo.Name = "undo";
			this.undo.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.undo.Click += new System.EventHandler(this.undo_Click);
			// 
			// redo
			// 
			this.redo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.redo.Image = global::Wisej.Design.Resources.redo;
			this.redo.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
			this.redo.Name = "redo";
			this.redo.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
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
			this.search.Image = global::Wisej.Design.Resources.search;
			resources.ApplyResources(this.search, "search");
			this.search.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
			this.search.Name = "search";
			this.search.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.search.Click += new System.EventHandler(this.search_Click);
			// 
			// replace
			// 
			this.replace.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.replace.Image = global::Wisej.Design.Resources.replace;
			resources.ApplyResources(this.replace, "replace");
			this.replace.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
			this.replace.Name = "replace";
			this.replace.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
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
		#endregion

	}
}

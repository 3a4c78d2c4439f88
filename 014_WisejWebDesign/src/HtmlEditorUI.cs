/*
 * Hosts an HTML-mode text editor in a modal form whose Value property is read and written by the
 * caller around the dialog. Setting Value loads the text and refreshes the toolbar; the Cut, Copy,
 * Paste, Format, Undo, Redo, Find, Replace and zoom controls then pass straight through to the
 * editor. Toolbar enabled states are recomputed on load, on undo/redo state changes and on delayed
 * selection changes. The dialog's size and position are restored when it opens and saved when it
 * closes.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Wisej.Web;
using Wisej.Core.Design;

namespace Wisej.Web.Design
{
	/// <summary>
	/// UI for the HTML Editor.
	/// </summary>
	internal partial class HtmlEditorUI : System.Windows.Forms.Form
    {
        public HtmlEditorUI()
        {
            InitializeComponent();
            // Shows 100% so the combo box matches the editor's initial Zoom of 100 set during
            // initialization.
            this.zoom.Text = "100%";
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after base.OnLoad, so Load handlers such as the button refresh have already run
            // before the saved bounds are applied.
            Wisej.Core.Design.DesignerUtils.RestoreDialogBounds(this);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            Wisej.Core.Design.DesignerUtils.SaveDialogBounds(this);
        }

        protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
        {
            // Returning true swallows Escape once the text has changed, so the CancelButton does
            // not close the form and drop edits; Escape still cancels an unchanged editor.
            if (keyData == System.Windows.Forms.Keys.Escape && this.editor.IsChanged)
                return true;

            return base.ProcessDialogKey(keyData);
        }

        public string Value
        {
            get
            {
                return this.editor.Text;
            }
            set
            {
                this.editor.Text = value;
				// Refreshes the buttons right away because loading new text changes the undo state
				// and clears the selection.
				this.UpdateButtons();
            }
        }

        private void UpdateButtons()
        {
			undo.Enabled = this.editor.UndoEnabled;
			redo.Enabled = this.editor.RedoEnabled;
			cut.Enabled = this.editor.SelectionLength > 0;
			// Clipboard contents are only checked at refresh points, so text copied elsewhere
			// enables Paste only after the next selection or undo/redo change.
			paste.Enabled = Clipboard.ContainsText();
			copy.Enabled = this.editor.SelectionLength > 0;
			format.Enabled = this.editor.SelectionLength > 0;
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
            // Strips the percent sign and parses the rest, so "150%" sets Zoom to 150; any entry
            // that is not numeric would throw here.
            int percent = int.Parse(this.zoom.Text.Replace("%", ""));
            this.editor.Zoom = percent;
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

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // the toolstrip overflow must be disposed manually
                var overflow = this.toolStrip.OverflowButton.DropDown as ToolStripOverflow;
                if (overflow != null) overflow.Dispose();
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

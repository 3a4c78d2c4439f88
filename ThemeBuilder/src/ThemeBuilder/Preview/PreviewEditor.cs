/*
 * Shows the current theme as formatted JSON in a code editor, keeps that text in step with theme
 * events, and turns edits back into a theme on save. OnCreateControl loads the text and subscribes
 * to ThemeBuilder's ThemeChanged, ThemeModified and ThemeTreeNodeSelected events. A tree selection
 * moves the editor selection to the matching JSON property. The loadTheme flag is shared by
 * LoadTheme and the delayed text-change handler, so text set by a load is not reported as a user
 * edit. Toolbar buttons forward to the editor, and their enabled state is refreshed on the
 * editor's undo, selection and text events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Wisej.Core;
using Wisej.TextEditor;

namespace Wisej.ThemeBuilder.Preview
{
    internal partial class PreviewEditor : UserControl
    {
        /// <summary>
        /// True while the next delayed text change comes from LoadTheme rather than the user;
        /// textBox_TextChangedDelayed clears it after that change, so later changes mark the form
        /// modified.
        /// </summary>
        private bool loadTheme = true;
        public PreviewEditor()
        {
            InitializeComponent();
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // In the designer no theme is loaded and no ThemeBuilder events are subscribed.
            if (this.DesignMode)
                return;

            this.LoadTheme();
            zoom.Text = "100%";

            // Both a theme switch and a theme modification reload the whole text, replacing
            // whatever is in the editor.
            ThemeBuilder.ThemeChanged += ThemeDesigner_ThemeChanged;
            ThemeBuilder.ThemeModified += ThemeDesigner_ThemeChanged;
            ThemeBuilder.ThemeTreeNodeSelected += ThemeBuilder_ThemeTreeNodeSelected;
        }

        private void ThemeBuilder_ThemeTreeNodeSelected(object sender, TreeViewEventArgs e)
        {
            // A hidden editor ignores tree selections.
            if (this.Visible)
                this.SyncLineWithTreeNode((ThemeTreeNode)e.Node);
        }

        private void ThemeDesigner_ThemeChanged(object sender, EventArgs e)
        {
            if (this.DesignMode)
                return;

            // Setting the flag first makes LoadTheme replace the text and keeps the resulting
            // change from marking the form modified.
            loadTheme = true;
            this.LoadTheme();
        }

        private void LoadTheme()
        {
            // Does nothing unless loadTheme is set, which it is at construction and after each
            // theme event.
            if (loadTheme)
            {
                var theme = WisejSerializer.Serialize(ThemeBuilder.CurrentTheme, WisejSerializerOptions.Formatted);
                ((ISupportInitialize)textBox).BeginInit();
                textBox.Text = theme;
                ((ISupportInitialize)textBox).EndInit();
            }
        }

        /// <summary>
        /// Walks the editor lines tracking folding depth, matching one path segment per depth. For
        /// a path ["a","b"], a line at depth 0 starting with "a": moves to index 1, and a later
        /// line at depth 1 starting with "b": is selected.
        /// </summary>
        private void SyncLineWithTreeNode(ThemeTreeNode node)
        {
            var path = new List<string>();

            // build the node path.
            while (node != null)
            {
                // Inserting at the front puts the root first, so root then child gives
                // ["root","child"].
                path.Insert(0, node.Name);
                node = node.Parent;
            }

            // level is the folding depth of the current line, -1 before the first opening marker;
            // levelIndex is both the depth and the path index expected next.
            var level = -1;
            var levelIndex = 0;

            for (int l = 0, count = this.textBox.LinesCount; l < count; l++)
            {
                var line = this.textBox[l];

                // Markers on lines with empty text are counted before the depth test; markers on
                // other lines are counted after it.
                if (string.IsNullOrEmpty(line.Text))
                {
                    if (!string.IsNullOrEmpty(line.FoldingStartMarker))
                        level++;
                    if (!string.IsNullOrEmpty(line.FoldingEndMarker))
                        level--;
                }

                if (level == levelIndex)
                {
                    // Reached only with an empty path, because a full match returns below; the
                    // scan then stops without selecting anything.
                    if (levelIndex >= path.Count)
                        break;

                    var i = line.Text.Trim();
                    // These wrapper keys are not path segments: the depth is lowered by one and
                    // the line's own markers are skipped.
                    if (i == @"""components"":" || i == @"""states"":")
                    {
                        level--;
                        continue;
                    }

                    // The match is case-insensitive and needs the quoted name plus a colon at the
                    // start of the trimmed line.
                    if (line.Text.Trim().IndexOf("\"" + path[levelIndex] + "\":", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        levelIndex++;
                        // On the last segment the matched line is selected and scrolled into view;
                        // if no line matches, the selection is left unchanged.
                        if (levelIndex == path.Count)
                        {
                            // select the line.
                            this.textBox.Selection = new Wisej.TextEditor.Range(this.textBox, l);
                            this.textBox.DoCaretVisible();
                            return;
                        }
                    }
                }

                if (!string.IsNullOrEmpty(line.Text))
                {
                    if (!string.IsNullOrEmpty(line.FoldingStartMarker))
                        level++;
                    if (!string.IsNullOrEmpty(line.FoldingEndMarker))
                        level--;
                }
            }
        }

        internal bool Modified => this.textBox.IsChanged;

        private void UpdateButtons()
        {
            this.save.Enabled = this.textBox.IsChanged;
            this.undo.Enabled = this.textBox.UndoEnabled;
            this.redo.Enabled = this.textBox.RedoEnabled;
            // Cut and copy need a non-empty selection; paste reflects the clipboard at the time of
            // the last refresh.
            this.cut.Enabled = this.textBox.SelectionLength > 0;
            this.paste.Enabled = Clipboard.ContainsText();
            this.copy.Enabled = this.textBox.SelectionLength > 0;
        }

        /// <summary>
        /// Builds a new ClientTheme from the editor text with the same name and file path, keeping
        /// the mixin flag, and makes it ThemeBuilder.CurrentTheme. If anything throws, the error is
        /// shown and false is returned.
        /// </summary>
        internal bool SaveTheme()
        {
            try
            {
                var json = textBox.Text;
                var theme = ThemeBuilder.CurrentTheme;
                var filePath = theme.FilePath;

                if (theme.IsMixin)
                {
                    theme = new ClientTheme(theme.Name, json) { IsMixin = true, FilePath = filePath };
                    ThemeBuilder.CurrentTheme = theme;
                }
                else
                {
                    theme = new Core.ClientTheme(theme.Name, json) { FilePath = filePath };
                    ThemeBuilder.CurrentTheme = theme;
                }

                return true;
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                // A 250-character message becomes its first 200 characters plus "...".
                if (message.Length > 200)
                    message = message.Substring(0, 200) + "...";

                MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }
        }

        private void textBox_UndoRedoStateChanged(object sender, EventArgs e)
        {
            this.UpdateButtons();
        }

        private void textBox_TextChangedDelayed(object sender, TextChangedEventArgs e)
        {
            // we it's manually changed mark the theme as modified.
            if (!this.loadTheme)
                ((ThemeBuilder)FindForm()).Modified = true;

            this.UpdateButtons();
            this.loadTheme = false;
        }

        private void textBox_SelectionChangedDelayed(object sender, EventArgs e)
        {
            this.UpdateButtons();
        }

        private void save_Click(object sender, EventArgs e)
        {
            this.SaveTheme();
        }

        private void cut_Click(object sender, EventArgs e)
        {
            this.textBox.Cut();
        }

        private void copy_Click(object sender, EventArgs e)
        {
            this.textBox.Copy();
        }

        private void paste_Click(object sender, EventArgs e)
        {
            this.textBox.Paste();
        }

        private void collapseAll_Click(object sender, EventArgs e)
        {
            // After every block is collapsed, the first line in order that starts a hidden block
            // is expanded again, so one block stays open.
            this.textBox.CollapseAllFoldingBlocks();
            for (int i = 0, count = this.textBox.LinesCount; i < count; i++)
            {
                if (this.textBox.LineInfos[i].VisibleState == VisibleState.StartOfHiddenBlock)
                {
                    this.textBox.ExpandFoldedBlock(i);
                    break;
                }
            }
        }

        private void expandAll_Click(object sender, EventArgs e)
        {
            this.textBox.ExpandAllFoldingBlocks();
        }

        private void undo_Click(object sender, EventArgs e)
        {
            this.textBox.Undo();
        }

        private void redo_Click(object sender, EventArgs e)
        {
            this.textBox.Redo();
        }

        private void search_Click(object sender, EventArgs e)
        {
            this.textBox.ShowFindDialog(textBox.SelectedText);
        }

        private void searchReplace_Click(object sender, EventArgs e)
        {
            this.textBox.ShowReplaceDialog(textBox.SelectedText);
        }

        private void zoom_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The percent sign is stripped, so "150%" gives 150; text that is not an integer after
            // that throws a FormatException.
            var zoom = int.Parse(this.zoom.Text.Replace("%", ""));
            this.textBox.Zoom = zoom;
        }
    }
}

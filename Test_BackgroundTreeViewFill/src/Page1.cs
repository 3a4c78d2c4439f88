/*
 * Shows a directory tree under a configured root in a tree view and can rebuild it from a
 * background task. On load the page subscribes its completion handler to onFinished, resolves the
 * root folder and fills the tree recursively through BuildTree. Clicking the button starts a task
 * that raises onFinished. The handler shows a message and rebuilds the whole tree, after which
 * Application.Update pushes the changed page to the client.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wisej.Base;
using Wisej.Web;

namespace Test_BackgroundTreeViewFill
{
    public partial class Page1 : Page
    {
        // Event Handle for Event Feedback Received
        public delegate void onFeedbackReceivedEventHandler(object sender, string e);
        public event onFeedbackReceivedEventHandler onFinished;
        
        //========== variable ==========
        private string DocRoot = string.Empty; // To store the root directory
        private string HTTPRoot = string.Empty; // To Store the http root directory

        private enum NodeType { File = 0, Directory = 1 }; // To identify the treenode type
        public Page1() {
            InitializeComponent();
        }

        private void Page1_Load(object sender, EventArgs e)
        {
            try {
                // Subscribing here links the button's background task to
                // BackgroundCompleted_Handler, which is what rebuilds the tree.
                onFinished += BackgroundCompleted_Handler;

                // The "docRoot" setting of Default.json (a path under the app folder) replaces the
                // Windows folder where it is set.
                string docRoot = Application.Configuration?.Settings.docRoot;
                // MapPath turns the configured app-relative path into a physical path; without the
                // setting the fixed folder is used.
                this.DocRoot = docRoot != null ? Application.MapPath(docRoot) : @"C:\temp";
                Init_TreeView();

            } catch (Exception ex) {
                MessageBox.Show("");
            }
        }

        // Initialize tree view
        private void Init_TreeView() {
            try {
                // Layout is suspended while all nodes are cleared and re-added, then resumed once
                // sorting and selection are done.
                this.treeView1.SuspendLayout();
                this.treeView1.Nodes.Clear();
                this.BuildTree(new DirectoryInfo(this.DocRoot), this.treeView1.Nodes);
                this.treeView1.Sort();
                // If BuildTree added no root node, for example because the root is hidden and was
                // skipped, indexing fails here and the catch below shows the alert.
                this.treeView1.Nodes[0].Expand();
                this.treeView1.SelectedNode = this.treeView1.Nodes[0];
                this.treeView1.ResumeLayout();
            } catch(Exception ex) {
                AlertBox.Show("Error in 'Init_TreeView'" + Environment.NewLine + ex.Message, MessageBoxIcon.Error);
            }
        }

        // fill the Treeview from the system's directories/files information
        private void BuildTree(DirectoryInfo directoryInfo, TreeNodeCollection addInMe) {
            try {
                // A hidden directory is skipped together with its whole subtree when the session
                // flag equals false; otherwise it is listed and its files are shaded.
                bool isHidden = false;
                if((directoryInfo.Attributes & FileAttributes.Hidden) != 0) {
                    if(Application.Session["isAuthenticated"] == false)
                        return;

                    // isHidden is local to this call, so files in a visible subdirectory of a
                    // hidden one are not shaded.
                    isHidden = true;
                }

                // Nodes are keyed by full path and labeled with the plain name; file nodes below
                // use the same scheme.
                var subDirectory = addInMe.Add(directoryInfo.FullName, directoryInfo.Name);
                subDirectory.Tag = NodeType.Directory;

                // Errors while listing one directory, such as denied access, are reported here, so
                // its node stays and the caller keeps building the sibling directories.
                try {
                    foreach (var file in directoryInfo.GetFiles())
                    {
                        var e = Path.GetExtension(file.Name).ToUpper();
                        TreeNode caseNode = new TreeNode();
                        caseNode.Name = file.FullName;
                        caseNode.Text = file.Name;
                        caseNode.Tag = NodeType.File;

                        // color the hidden files.
                        if(isHidden)
                            caseNode.BackColor = Color.LightGray;
                        subDirectory.Nodes.Add(caseNode);
                    }
                    // add the subdirectories.
                    foreach (var subsubDirectory in directoryInfo.GetDirectories()) {
                        this.BuildTree(subsubDirectory, subDirectory.Nodes);
                    }

                } catch (Exception ex) {
                    AlertBox.Show("Error occured in 'BuildTree' : " + ex.Message, MessageBoxIcon.Information);
                }
            } catch (Exception ex) {
                AlertBox.Show("Error in 'BuildTree'" + Environment.NewLine + ex.Message, MessageBoxIcon.Error);
            }
        }

        // OK button clicked to process asynchronously...
        private void button1_Click(object sender, EventArgs e) {
            // >>>>> Start Background Processing >>>>>
            Application.StartTask(() => {
                try {
                    // fire the completion event, which refreshes the tree
                    this.onFinished(this, "Background Text");
                    // Pushes the tree rebuilt by the handler to the client, since the task runs
                    // outside a client request.
                    Application.Update(this);
                } catch (System.Exception ex) {
                    AlertBox.Show("Error occured " + Environment.NewLine + ex.Message, MessageBoxIcon.Information);
                }
            });
        }
        // event callback for Completed Background Processing
        private void BackgroundCompleted_Handler(Object sender, string e) {
            try {
                MessageBox.Show("Background Process is Finished");
                Init_TreeView();
            } catch (Exception) {
                MessageBox.Show("Error");
            }
        }
    }
}

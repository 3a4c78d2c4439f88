/*
 * Works as the MDI container: on load it opens a Child1 form inside itself. The Test Click menu
 * item shows a message box through MenuItem2_Click, which the designer's MenuItem2 setter
 * attaches.
 */
using System;
using System.ComponentModel;

using System.Runtime.CompilerServices;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;


using Microsoft.VisualBasic;
using Microsoft.VisualBasic.ApplicationServices;
using Microsoft.VisualBasic.CompilerServices;
using Wisej.Base;
using Wisej.Core;
using Wisej.Web;


namespace testclick
{
    [DesignerGenerated()]
    public partial class Window1 : Form
    {

        public Window1()
        {
            Load += Window1_Load;
            // This call is required by the Wisej Designer.
            InitializeComponent();
        }

        private void MenuItem2_Click(object sender, EventArgs e)
        {
            MessageBox.Show("MenuItem2.Click Fired", "Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void Window1_Load(object sender, EventArgs e)
        {
            var chld = new Child1();
            // MdiParent is set before Show, so the child opens inside this window, which the
            // designer marks as IsMdiContainer.
            chld.MdiParent = this;
            chld.Show();
        }
    }
}

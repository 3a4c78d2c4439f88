/*
 * Main window logic: Button1 opens frmModal and, once Display returns, turns Label1 red if
 * MakeItRed is set; btnReset sets the label back to black.
 */
namespace ModalFormsProblem
{
    using System;
    using System.Drawing;
    using Wisej.Web;

    public partial class Window1
    {

        [System.Diagnostics.DebuggerNonUserCode()]
        public Window1() : base()
        {
            InitializeComponent();
        }
        private void Button1_Click(object sender, EventArgs e)
        {
            var frm = new frmModal();
            frm.Display();
            // A false flag leaves the label's current colour unchanged.
            if (frm.MakeItRed)
                Label1.ForeColor = Color.Red;
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            Label1.ForeColor = Color.Black;
        }
    }
}

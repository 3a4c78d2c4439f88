/*
 * Dialog holding one flag: Button1_Click copies the checkbox state into bMakeItRed and closes the
 * form, and the caller reads it through MakeItRed after Display shows the form as a dialog.
 */
namespace ModalFormsProblem
{
    using System;
    using Wisej.Web;


    public partial class frmModal
    {
        public frmModal()
        {
            // Starts false, so closing the form any other way reports false.
            bMakeItRed = false;
            InitializeComponent();
        }

        public void Display()
        {
            ShowDialog((Action<Form, DialogResult>)null);
        }

        public bool MakeItRed
        {
            get
            {
                return bMakeItRed;
            }
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            // The flag is only ever set to true here; unticking never clears it on the same
            // instance.
            if (chkMakeItRed.Checked)
                bMakeItRed = true;
            Close();
        }

        private bool bMakeItRed;
    }
}

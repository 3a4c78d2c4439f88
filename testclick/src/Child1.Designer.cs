using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;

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
    public partial class Child1 : Form
    {

        private System.ComponentModel.IContainer components;

        //Form overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is object)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // NOTE: The following procedure is required by the Wisej Designer
        // It can be modified using the form designer.  
        // Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            dgv1 = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)dgv1).BeginInit();
            SuspendLayout();
            // 
            // dgv1
            // 
            dgv1.Location = new Point(53, 30);
            dgv1.Name = "dgv1";
            dgv1.Size = new Size(507, 402);
            dgv1.TabIndex = 1;
            // 
            // Child1
            // 
            ClientSize = new Size(972, 493);
            Controls.Add(dgv1);
            Name = "Child1";
            Text = "Child1";
            ((System.ComponentModel.ISupportInitialize)dgv1).EndInit();
            ResumeLayout(false);
        }

        internal virtual DataGridView dgv1
        {
            get
            {
                return _dgv1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                DataGridViewCellPaintEventHandler handler = dgv1_CellPaint;
                if (_dgv1 is object)
                {
                    _dgv1.CellPaint -= handler;
                }

                _dgv1 = value;
                if (_dgv1 is object)
                {
                    _dgv1.CellPaint += handler;
                }
            }
        }

        private DataGridView _dgv1;
    }
}

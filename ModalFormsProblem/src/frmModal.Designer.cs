namespace ModalFormsProblem
{
    using Microsoft.VisualBasic.CompilerServices;
    using Wisej.Web;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;


    [DesignerGenerated()]
    public partial class frmModal : Wisej.Web.Form
    {
        // Form overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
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

        // Required by the Windows Form Designer
        private IContainer components;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            Button1 = new Button();
            chkMakeItRed = new CheckBox();
            SuspendLayout();
            // 
            // Button1
            // 
            Button1.Location = new Point(136, 93);
            Button1.Name = "Button1";
            Button1.Size = new Size(75, 26);
            Button1.TabIndex = 0;
            Button1.Text = "Close";
            // 
            // chkMakeItRed
            // 
            chkMakeItRed.Location = new Point(40, 50);
            chkMakeItRed.Name = "chkMakeItRed";
            chkMakeItRed.Size = new Size(171, 24);
            chkMakeItRed.TabIndex = 1;
            chkMakeItRed.Text = "Please turn the label red";
            // 
            // frmModal
            // 
            ClientSize = new Size(239, 154);
            Controls.Add(chkMakeItRed);
            Controls.Add(Button1);
            Name = "frmModal";
            Text = "Turn it Red?";
            ResumeLayout(false);
            PerformLayout();
        }

        internal virtual Button Button1
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _Button1;
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value_Click = Button1_Click;
                if (_Button1 is object)
                {
                    _Button1.Click -= value_Click;
                }

                _Button1 = value;
                if (_Button1 is object)
                {
                    _Button1.Click += value_Click;
                }
            }
        }

        [AccessedThroughProperty("Button1")]
        private Button _Button1;
        internal virtual CheckBox chkMakeItRed
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _chkMakeItRed;
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _chkMakeItRed = value;
            }
        }

        [AccessedThroughProperty("chkMakeItRed")]
        private CheckBox _chkMakeItRed;
    }
}

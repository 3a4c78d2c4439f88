using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Wisej.Base;
using Wisej.Web;

namespace SessionTest2
{
    /// <summary>
    /// Summary description for Desktop.
    /// </summary>
    [DesignerGenerated()]
    public class MyDesktop : Wisej.Web.Desktop
    {
        private System.ComponentModel.IContainer components;

        public MyDesktop() : base() => this.InitializeComponent();

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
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
        // It can be modified using the Wisej Designer.  
        // Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Desktop
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 17F);
            this.AutoScaleMode = Wisej.Web.AutoScaleMode.Font;
            this.Name = "MyDesktop";
            this.Size = new System.Drawing.Size(1213, 553);
            this.ResumeLayout(false);
        }
    }
} // end of root namespace

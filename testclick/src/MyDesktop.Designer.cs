using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Microsoft.VisualBasic.ApplicationServices;
using Microsoft.VisualBasic.CompilerServices;
using Wisej.Base;
using Wisej.Core;
using Wisej.Web;

namespace testclick
{
    [DesignerGenerated()]
    public partial class MyDesktop : Desktop
    {
        private System.ComponentModel.IContainer components;

        public MyDesktop()
        {           
            InitializeComponent();
        }

        //Desktop overrides dispose to clean up the component list.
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
            this.SuspendLayout();
            // 
            // MyDesktop
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 17F);
            this.AutoScaleMode = Wisej.Web.AutoScaleMode.Font;
            this.Name = "MyDesktop";
            this.Size = new System.Drawing.Size(1213, 553);
            this.ResumeLayout(false);
        }
    }
}

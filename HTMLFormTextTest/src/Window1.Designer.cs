using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Microsoft.VisualBasic.CompilerServices;
using Wisej.Base;
using Wisej.Web;

namespace HTMLFormTextTest
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class Window1 : Form
    {
        private IContainer components;

        public Window1()
        {
            InitializeComponent();
            Text = "<b>TEST Product</b> - Welcome!";
        }

        [DebuggerNonUserCode()]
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

        // NOTE: The following procedure is required by the Web Forms Designer
        // It can be modified using the Web Forms Designer.  
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6.0f, 13.0f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(613, 432);
            Name = "Window1";
            Text = "Window1";
            ResumeLayout(false);
        }

        protected override void OnWebRender(object config)
        {
            base.OnWebRender(config);
            NewLateBinding.LateSet(config, null, "className", new object[] { "my.FormWithHtmlTitle" }, null, null);
        }
    }
}

namespace ModalFormsProblem
{
    using Microsoft.VisualBasic.CompilerServices;
    using Wisej.Web;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;


    [DesignerGenerated()]
    public partial class Window1 : Wisej.Web.Form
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
            Label1 = new Label();
            Button1 = new Button();
            btnReset = new Button();
            SuspendLayout();
            // 
            // Label1
            // 
            Label1.AutoSize = true;
            Label1.Font = new Font("default", 20.0f, FontStyle.Bold, GraphicsUnit.Pixel);
            Label1.Location = new Point(51, 399);
            Label1.Name = "Label1";
            Label1.Size = new Size(276, 25);
            Label1.TabIndex = 0;
            Label1.Text = "This Label Should Turn Red";
            // 
            // Button1
            // 
            Button1.Location = new Point(51, 78);
            Button1.Name = "Button1";
            Button1.Size = new Size(193, 26);
            Button1.TabIndex = 1;
            Button1.Text = "Display Modal Dialog";
            // 
            // btnReset
            // 
            btnReset.Location = new Point(320, 78);
            btnReset.Name = "btnReset";
            btnReset.Size = new Size(193, 26);
            btnReset.TabIndex = 2;
            btnReset.Text = "Reset";
            // 
            // Window1
            // 
            AutoScaleDimensions = new SizeF(7.0f, 16.0f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(613, 539);
            Controls.Add(btnReset);
            Controls.Add(Button1);
            Controls.Add(Label1);
            Name = "Window1";
            Text = "Window1";
            ResumeLayout(false);
            PerformLayout();
        }

        internal virtual Label Label1
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _Label1;
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label1 = value;
            }
        }

        [AccessedThroughProperty("Label1")]
        private Label _Label1;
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
        internal virtual Button btnReset
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _btnReset;
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value_Click = btnReset_Click;
                if (_btnReset is object)
                {
                    _btnReset.Click -= value_Click;
                }

                _btnReset = value;
                if (_btnReset is object)
                {
                    _btnReset.Click += value_Click;
                }
            }
        }

        [AccessedThroughProperty("btnReset")]
        private Button _btnReset;
    }
}

using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;
using Wisej.Base;
using Wisej.Web;
using System;

namespace SessionTest2
{
    /// <summary>
    /// Summary description for Form1.
    /// </summary>
    [DesignerGenerated()]
    public class Window1 : Wisej.Web.Form
    {
        private System.ComponentModel.IContainer components;

        public Window1()
        {
            base.Load += this.Window1_Load;
            this.InitializeComponent();
        }

        private void Window1_Load(object sender, EventArgs e)
        {
            Wisej.Web.Application.Session.UserCode = "admin";
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            string user = Conversions.ToString(Wisej.Web.Application.Session.UserCode);
            string user2 = Conversions.ToString(Wisej.Web.Application.Session["UserCode"]);

        }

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
            Button1 = new Wisej.Web.Button();
            SuspendLayout();
            // 
            // Button1
            // 
            Button1.Location = new System.Drawing.Point(189, 167);
            Button1.Name = "Button1";
            Button1.Size = new System.Drawing.Size(159, 47);
            Button1.TabIndex = 0;
            Button1.Text = "Button1";
            // 
            // Window1
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            AutoScaleMode = Wisej.Web.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(613, 432);
            Controls.Add(Button1);
            Name = "Window1";
            Text = "Window1";
            ResumeLayout(false);
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Button1")]
        private Wisej.Web.Button _Button1;

        internal virtual Wisej.Web.Button Button1
        {
            get
            {
                return this._Button1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var value_EventHandler = new System.EventHandler(this.Button1_Click);
                if (this._Button1 != null)
                {
                    this._Button1.Click -= value_EventHandler;
                }

                this._Button1 = value;
                if (this._Button1 != null)
                {
                    this._Button1.Click += value_EventHandler;
                }
            }
        }
    }
} // end of root namespace

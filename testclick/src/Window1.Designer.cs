using System;
using System.Collections.Generic;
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
    public partial class Window1 : Form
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
            MenuBar1 = new MenuBar();
            MenuItem1 = new MenuItem();
            StatusBar1 = new StatusBar();
            MenuItem2 = new MenuItem();
            SuspendLayout();
            // 
            // MenuBar1
            // 
            MenuBar1.Dock = DockStyle.Top;
            MenuBar1.Location = new Point(0, 0);
            MenuBar1.MenuItems.AddRange(new MenuItem[] { MenuItem1 });
            MenuBar1.Name = "MenuBar1";
            MenuBar1.Size = new Size(793, 28);
            MenuBar1.TabIndex = 1;
            MenuBar1.TabStop = false;
            // 
            // MenuItem1
            // 
            MenuItem1.Index = 0;
            MenuItem1.MenuItems.AddRange(new MenuItem[] { MenuItem2 });
            MenuItem1.Name = "MenuItem1";
            MenuItem1.Text = "MenuItem1";
            // 
            // StatusBar1
            // 
            StatusBar1.Location = new Point(0, 522);
            StatusBar1.Name = "StatusBar1";
            StatusBar1.Size = new Size(793, 22);
            StatusBar1.TabIndex = 2;
            StatusBar1.Text = "StatusBar1";
            // 
            // MenuItem2
            // 
            MenuItem2.Index = 0;
            MenuItem2.Name = "MenuItem2";
            MenuItem2.Text = "Test Click";
            // 
            // Window1
            // 
            AutoScaleDimensions = new SizeF(7F, 16F);
            AutoScaleMode = Wisej.Web.AutoScaleMode.Font;
            ClientSize = new Size(793, 544);
            Controls.Add(StatusBar1);
            Controls.Add(MenuBar1);
            IsMdiContainer = true;
            Name = "Window1";
            Text = "Window1";
            ResumeLayout(false);
            PerformLayout();
        }

        internal virtual MenuBar MenuBar1
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _MenuBar1 = value;
            }

            get
            {
                return _MenuBar1;
            }
        }

        internal virtual MenuItem MenuItem1
        {
            get
            {
                return _MenuItem1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _MenuItem1 = value;
            }
        }

        internal virtual StatusBar StatusBar1
        {
            get
            {
                return _StatusBar1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _StatusBar1 = value;
            }
        }

        internal virtual MenuItem MenuItem2
        {
            get
            {
                return _MenuItem2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = MenuItem2_Click;
                if (_MenuItem2 is object)
                {
                    _MenuItem2.Click -= handler;
                }

                _MenuItem2 = value;
                if (_MenuItem2 is object)
                {
                    _MenuItem2.Click += handler;
                }
            }
        }

        private MenuBar _MenuBar1;
        private MenuItem _MenuItem1;
        private StatusBar _StatusBar1;
        private MenuItem _MenuItem2;
    }
}

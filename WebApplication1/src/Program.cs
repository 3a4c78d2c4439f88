/*
 * Defines a Wisej form holding two movable buttons whose positions snap to a 14-pixel grid, and a
 * Main that creates and shows that form. The Button1 and Button2 property setters wire
 * Buttons_LocationChanged to whichever button is assigned, and InitializeComponent assigns and
 * places both buttons. The Started flag is set only in the Load handler, which keeps snapping off
 * during that initial layout.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Wisej.Web;
using Application = Wisej.Web.Application;

namespace WebApplication1
{
    [DesignerGenerated()]
    public class Window1 : Form
    {
        public Window1()
        {
            Load += new EventHandler(Window1_Load);

            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        bool Started = false;
        void Window1_Load(object sender, EventArgs e)
        {
            Started = true;
        }

        const int GridSize = 14;

        void Buttons_LocationChanged(object sender, EventArgs e)
        {
            // Until Load has run, positions set by InitializeComponent stay as placed.
            if (Started)
            {
                // Top, and Left on the next line, are read and written late-bound on sender, and
                // each is cut down to a multiple of GridSize by subtracting its remainder. For
                // example, Top 30 gives 30 - 30 mod 14 = 30 - 2 = 28, and Left 160 gives 160 - 6 =
                // 154. A negative value such as -5 keeps the sign of its remainder, so it becomes
                // 0, rounding toward zero. If setting Top re-enters this handler, the value is
                // already a multiple, so the remainder is zero and the button does not move again.
                NewLateBinding.LateSet(sender, null, "Top", new object[] { Operators.SubtractObject(RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(sender, null, "Top", new object[] { }, null, null, null)), Operators.ModObject(RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(sender, null, "Top", new object[] { }, null, null, null)), RuntimeHelpers.GetObjectValue(GridSize))) }, null, null);
                NewLateBinding.LateSet(sender, null, "Left", new object[] { Operators.SubtractObject(RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(sender, null, "Left", new object[] { }, null, null, null)), Operators.ModObject(RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(sender, null, "Left", new object[] { }, null, null, null)), RuntimeHelpers.GetObjectValue(GridSize))) }, null, null);
            }
        }

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private IContainer components;

        internal virtual Button Button1
        {
            get
            {
                return _Button1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The setter detaches the shared handler from the previous button before storing
                // the new one and attaching the handler to it. A replaced button therefore stops
                // snapping, and reassigning the same button leaves it wired once. A null on either
                // side is skipped.
                EventHandler handler = Buttons_LocationChanged;
                Button temp = _Button1;
                if (temp != null)
                    temp.LocationChanged -= handler;
                _Button1 = value;
                temp = _Button1;
                if (temp != null)
                    temp.LocationChanged += handler;
            }
        }

        internal virtual Button Button2
        {
            get
            {
                return _Button2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = Buttons_LocationChanged;
                Button temp = _Button2;
                if (temp != null)
                    temp.LocationChanged -= handler;
                _Button2 = value;
                temp = _Button2;
                if (temp != null)
                    temp.LocationChanged += handler;
            }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Button1")]
        Button _Button1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Button2")]
        Button _Button2;

        [DebuggerStepThrough()]
        void InitializeComponent()
        {
            Button1 = new Button();
            Button2 = new Button();
            SuspendLayout();
            // 
            // Button1
            // 
            Button1.Location = new Point(0, 0);
            Button1.Movable = true;
            Button1.Name = "Button1";
            Button1.Size = new Size(160, 72);
            Button1.TabIndex = 0;
            Button1.Text = "Button1";
            // 
            // Button2
            // 
            Button2.Location = new Point(160, 0);
            Button2.Movable = true;
            Button2.Name = "Button2";
            Button2.Size = new Size(160, 72);
            Button2.TabIndex = 1;
            Button2.Text = "Button2";
            // 
            // Window1
            // 
            AutoScaleDimensions = new SizeF(7, 16);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(613, 432);
            Controls.Add(Button2);
            Controls.Add(Button1);
            Name = "Window1";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Window1";
            ResumeLayout(false);
        }

    }

    [StandardModule()]
    sealed class Program
    {
        public static void Main()
        {
            var instance = new Window1();
            instance.Show();
        }
    }
}

/*
 * Form whose designer method sets font-based scaling and a 613 by 432 client area; Dispose
 * releases the components container when one exists.
 */
using System.ComponentModel;
using System.Drawing;
using Wisej.Web;

namespace TestBinding {
    public class Window1 : Form {
        private IContainer components = null;

        public Window1() {
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // Window1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 16F);
            this.AutoScaleMode = Wisej.Web.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(613, 432);
            this.Name = "Window1";
            this.Text = "Window1";
            this.ResumeLayout(false);

        }
    }
}

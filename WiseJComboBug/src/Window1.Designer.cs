using Wisej.Web;

namespace WiseJComboBug
{
    partial class Window1 : Form
    {
        private Wisej.Web.RadioButton rbLang1;
        private Wisej.Web.RadioButton rbLang2;
        private Wisej.Web.ComboBox comboBox1;
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this.rbLang1 = new Wisej.Web.RadioButton();
            this.rbLang2 = new Wisej.Web.RadioButton();
            this.comboBox1 = new Wisej.Web.ComboBox();
            this.SuspendLayout();
            // 
            // rbLang1
            // 
            this.rbLang1.Checked = true;
            this.rbLang1.Location = new System.Drawing.Point(60, 36);
            this.rbLang1.Name = "rbLang1";
            this.rbLang1.Size = new System.Drawing.Size(97, 27);
            this.rbLang1.TabIndex = 0;
            this.rbLang1.Text = "Language 1";
            this.rbLang1.CheckedChanged += new System.EventHandler(this.rbLang1_CheckedChanged);
            // 
            // rbLang2
            // 
            this.rbLang2.Location = new System.Drawing.Point(60, 69);
            this.rbLang2.Name = "rbLang2";
            this.rbLang2.Size = new System.Drawing.Size(97, 27);
            this.rbLang2.TabIndex = 1;
            this.rbLang2.TabStop = false;
            this.rbLang2.Text = "Language 2";
            this.rbLang2.CheckedChanged += new System.EventHandler(this.rbLang2_CheckedChanged);
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = Wisej.Web.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(201, 57);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(166, 22);
            this.comboBox1.TabIndex = 2;
            // 
            // Window1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.ClientSize = new System.Drawing.Size(613, 335);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.rbLang2);
            this.Controls.Add(this.rbLang1);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "Window1";
            this.Text = "Window1";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}

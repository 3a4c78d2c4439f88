namespace BindingSourceFilter
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class Window1 : Wisej.Web.Form
    {

        //Form overrides dispose to clean up the component list.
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

        private System.ComponentModel.IContainer components;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            Button1 = new Wisej.Web.Button();
            DataGridView1 = new Wisej.Web.DataGridView();
            ((System.ComponentModel.ISupportInitialize)DataGridView1).BeginInit();
            SuspendLayout();
            // 
            // Button1
            // 
            Button1.Location = new System.Drawing.Point(30, 290);
            Button1.Name = "Button1";
            Button1.Size = new System.Drawing.Size(78, 35);
            Button1.TabIndex = 3;
            Button1.Text = "Set Filter";
            // 
            // DataGridView1
            // 
            DataGridView1.Location = new System.Drawing.Point(13, 15);
            DataGridView1.Name = "DataGridView1";
            DataGridView1.Size = new System.Drawing.Size(475, 258);
            DataGridView1.TabIndex = 2;
            // 
            // Window1
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            AutoScaleMode = Wisej.Web.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(542, 349);
            Controls.Add(Button1);
            Controls.Add(DataGridView1);
            Name = "Window1";
            Text = "Window1";
            ((System.ComponentModel.ISupportInitialize)DataGridView1).EndInit();
            ResumeLayout(false);
        }

        private Wisej.Web.Button _Button1;
        internal virtual Wisej.Web.Button Button1
        {
            get
            {
                return _Button1;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler value_Click = new System.EventHandler(Button1_Click);
                var value_1 = _Button1;
                if (value_1 != null)
                {
                    value_1.Click -= value_Click;
                }

                _Button1 = value;
                value_1 = _Button1;
                if (value_1 != null)
                {
                    value_1.Click += value_Click;
                }
            }
        }

        private Wisej.Web.DataGridView _DataGridView1;
        internal virtual Wisej.Web.DataGridView DataGridView1
        {
            get
            {
                return _DataGridView1;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                Wisej.Web.DataGridViewCellFormattingEventHandler value_CellFormatting = new Wisej.Web.DataGridViewCellFormattingEventHandler(DataGridView1_CellFormatting);
                var value_1 = _DataGridView1;
                if (value_1 != null)
                {
                    value_1.CellFormatting -= value_CellFormatting;
                }

                _DataGridView1 = value;
                value_1 = _DataGridView1;
                if (value_1 != null)
                {
                    value_1.CellFormatting += value_CellFormatting;
                }
            }
        }
    }
}

/*
 * Builds a page split horizontally, with two text boxes in the top panel and a two-tab control in
 * the bottom panel holding one box per tab. All four boxes bind their Text to ID or Name on one
 * shared BindingSource, so a top box and its tab counterpart show and write the same Customer
 * value. The constructor's order matters: the source and controls must exist before bindings are
 * added, and data is assigned last.
 */
using System.ComponentModel;
using System.Drawing;
using Wisej.Web;

namespace TestBinding {
    public class Page1 : Page {
        SplitContainer sc;
        private IContainer components = null;

        public Page1() {
            InitializeComponent();

            // Must run before BindForm, which passes _bindingSource to each Binding.
            CreateBindingSource();

            CreateForm();

            // Needs CreateForm done first, since it adds bindings to the text box fields.
            BindForm();

            FillForm();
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
            // Page1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 17F);
            this.AutoScaleMode = Wisej.Web.AutoScaleMode.Font;
            this.Name = "Page1";
            this.Size = new System.Drawing.Size(1052, 576);
            this.ResumeLayout(false);

        }

        TabControl tabPages;
        TextBox txtID;
        private void CreateForm() {
            sc = new SplitContainer();
            sc.Orientation = Orientation.Horizontal;
            sc.Dock = DockStyle.Fill;
            this.Controls.Add(sc);

            tabPages = new TabControl();
            TabPage tab1 = new TabPage("Tab 1");
            TabPage tab2 = new TabPage("Tab 2");
            tabPages.TabPages.Add(tab1);
            tabPages.TabPages.Add(tab2);
            txtID = new TextBox();
            txtID.Left = 30;
            txtID.Top = 40;
            tabtxtID = new TextBox();
            tabtxtID.Left = 30;
            tabtxtID.Top = 40;

            txtName = new TextBox();
            txtName.Left = 130;
            txtName.Top = 40;
            tabtxtName = new TextBox();
            tabtxtName.Left = 90;
            tabtxtName.Top = 40;

            sc.Panel1.Controls.Add(txtID);
            sc.Panel1.Controls.Add(txtName);
            sc.Panel2.Controls.Add(tabPages);
            tab1.Controls.Add(tabtxtID);
            tab2.Controls.Add(tabtxtName);
        }

        BindingSource _bindingSource;
        TextBox tabtxtID;
        TextBox txtName;
        TextBox tabtxtName;
        private void CreateBindingSource() {
            _bindingSource = new BindingSource();
            // Setting a type rather than an object gives the source the Customer property list, so
            // bindings to ID and Name can be created before any data exists.
            _bindingSource.DataSource = typeof(Customer);
        }

        private void BindForm() {
            // Formatting is enabled so typed text is converted to the int ID; OnPropertyChanged
            // writes each edit to the current Customer as it changes.
            txtID.DataBindings.Add(new Binding("Text", _bindingSource, "ID", true, DataSourceUpdateMode.OnPropertyChanged));
            txtName.DataBindings.Add(new Binding("Text", _bindingSource, "Name", true, DataSourceUpdateMode.OnPropertyChanged));
            tabtxtID.DataBindings.Add(new Binding("Text", _bindingSource, "ID", true, DataSourceUpdateMode.OnPropertyChanged));
            tabtxtName.DataBindings.Add(new Binding("Text", _bindingSource, "Name", true, DataSourceUpdateMode.OnPropertyChanged));
        }
        private void FillForm()
        {
            // Replacing the type with one instance leaves a single current item, so all four boxes
            // then show 1 and anna.
            _bindingSource.DataSource = new Customer() { ID = 1, Name = "anna" };
        }
    }

    /// <summary>
    /// Plain data object whose ID and Name are the property names bound in BindForm.
    /// </summary>
    public class Customer
    {
        public int ID { get; set; }

        public string Name { get; set; }
    }
}

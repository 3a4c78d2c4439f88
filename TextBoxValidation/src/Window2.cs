using Wisej.Base;
using Wisej.Web;
using System;
using System.ComponentModel;

namespace TextBoxValidation {
	public class Window2 : Wisej.Web.Form {

		public Window2() {
			InitializeComponent();

			btnLoad.Click += btnLoad_Click;
			// Only the Customer ID column is checked, so every other column accepts empty input.
			dgv.CellValidating += dgv_CellValidating;
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			//*******************************************
			// Define Columns for the DataGridView
			//*******************************************
			dgv.AutoGenerateColumns = false;
			// set up columns to fill the available width
			dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			// display row hearder
			dgv.RowHeadersVisible = true;
			// This repeats the 25 set in InitializeComponent.
			dgv.RowHeadersWidth = 25;
			// column header height
			dgv.ColumnHeadersHeight = 30;
			// center a column header's text
			dgv.ColumnHeadersDefaultCellStyle.Alignment =
				DataGridViewContentAlignment.MiddleCenter;
			// let the user resize the column header height
			dgv.ColumnHeadersHeightSizeMode =
				DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
			// set row heights to same as column headers
			dgv.RowTemplate.Height = dgv.ColumnHeadersHeight;
			// select individual cells
			dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
			// allow user to delete rows (non-virtual only)
			dgv.AllowUserToDeleteRows = true;
			// allow user to add rows
			dgv.AllowUserToAddRows = true;
			// allow user to resize columns
			dgv.AllowUserToResizeColumns = true;
			// allow changes to cell data by the user
			dgv.ReadOnly = false;
			// use VirtualMode so we can set 'dirty' flag on row in part
			// of our logic
			dgv.VirtualMode = true;

			// column using automatic edit control for text entry
			DataGridViewTextBoxColumn dgvtbcColumn1 = new DataGridViewTextBoxColumn();
			// The Name string is the key dgv_CellValidating uses to find this column, so renaming
			// it breaks that lookup.
			dgvtbcColumn1.Name = "CustomerID";
			dgvtbcColumn1.HeaderText = "Customer ID";
			dgvtbcColumn1.DataPropertyName = "CustomerID";
			// None stops the grid's Fill mode from resizing this column, so it stays 75 wide.
			dgvtbcColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			dgvtbcColumn1.DefaultCellStyle.Alignment =
				DataGridViewContentAlignment.MiddleCenter;
			dgvtbcColumn1.Width = 75;

			// column using automatic edit control for text entry
			DataGridViewTextBoxColumn dgvtbcColumn2 = new DataGridViewTextBoxColumn();
			dgvtbcColumn2.Name = "CompanyName";
			dgvtbcColumn2.HeaderText = "Company Name";
			dgvtbcColumn2.DataPropertyName = "CompanyName";
			dgvtbcColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

			// column using automatic edit control for text entry
			DataGridViewTextBoxColumn dgvtbcColumn3 = new DataGridViewTextBoxColumn();
			dgvtbcColumn3.Name = "ContactName";
			dgvtbcColumn3.HeaderText = "Contact Name";
			dgvtbcColumn3.DataPropertyName = "ContactName";
			// The minimum width keeps this column at 150 or more when Fill shares the width.
			dgvtbcColumn3.MinimumWidth = 150;
			dgvtbcColumn3.DefaultCellStyle.Alignment =
				DataGridViewContentAlignment.MiddleRight;

			// column using automatic edit control for text entry
			DataGridViewTextBoxColumn dgvtbcColumn4 = new DataGridViewTextBoxColumn();
			dgvtbcColumn4.Name = "ContactTitle";
			dgvtbcColumn4.HeaderText = "Contact Title";
			dgvtbcColumn4.DataPropertyName = "ContactTitle";
			dgvtbcColumn4.MinimumWidth = 150;

			// column using automatic edit control for text entry
			DataGridViewTextBoxColumn dgvtbcColumn5 = new DataGridViewTextBoxColumn();
			dgvtbcColumn5.Name = "Address";
			dgvtbcColumn5.HeaderText = "Address";
			dgvtbcColumn5.DataPropertyName = "Address";
			dgvtbcColumn5.MinimumWidth = 100;
			// Address takes whatever width is left after the other columns, but never less than
			// 100.
			dgvtbcColumn5.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

			// bind columns to data
			dgv.Columns.AddRange(new DataGridViewColumn[] { 
				dgvtbcColumn1, 
				dgvtbcColumn2, 
				dgvtbcColumn3, 
				dgvtbcColumn4,
				dgvtbcColumn5});

			//*******************************************
			// Create Data to be used by the DataGridView
			//*******************************************
			PopulateGrid();

		}

		/// <summary>
		/// A reload replaces every edit, added row and deleted row with a fresh list.
		/// </summary>
		private void btnLoad_Click(object sender, EventArgs e) {
			// populate grid	
			PopulateGrid();
		}

		/// <summary>
		/// DataSource is cleared first so the grid drops its bindings to the old list before the
		/// new one is bound.
		/// </summary>
		private void PopulateGrid() {
			// clear data
			dgv.DataSource = null;

			// populate grid	
			dgv.DataSource = CreateDummyData();
		}

		#region DataGridView events

		/// <summary>
		/// FormattedValue is the text as typed, and this runs before it is written to the Customer.
		/// </summary>
		private void dgv_CellValidating(object sender, DataGridViewCellValidatingEventArgs e) {
			// validate Customer ID is not null/empty
			if (e.ColumnIndex == dgv.Columns["CustomerID"].Index && string.IsNullOrEmpty(e.FormattedValue as string)) {
				// reset
				e.Cancel = true;
			}
		}
		#endregion

		#region Helper Code

		/// <summary>
		/// A new list is built on each call, so grid edits never carry over between loads.
		/// </summary>
		private BindingList<Customer> CreateDummyData() {
			// create customer
			var customer1 = new Customer() {
				CustomerID = "CUST1",
				CompanyName = "Company 1",
				ContactName = "Contact 1",
				ContactTitle = "Title 1",
				Address = "Address 1"
			};
			// create customer
			var customer2 = new Customer() {
				CustomerID = "CUST2",
				CompanyName = "Company 2",
				ContactName = "Contact 2",
				ContactTitle = "Title 2",
				Address = "Address 2"
			};
			// create customer
			var customer3 = new Customer() {
				CustomerID = "CUST3",
				CompanyName = "Company 3",
				ContactName = "Contact 3",
				ContactTitle = "Title 3",
				Address = "Address 3"
			};
			// create customer
			var customer4 = new Customer() {
				CustomerID = "CUST4",
				CompanyName = "Company 4",
				ContactName = "Contact 4",
				ContactTitle = "Title 4",
				Address = "Address 4"
			};
			// create customer
			var customer5 = new Customer() {
				CustomerID = "CUST5",
				CompanyName = "Company 5",
				ContactName = "Contact 5",
				ContactTitle = "Title 5",
				Address = "Address 5"
			};

			// create customer
			var customer6 = new Customer() {
				CustomerID = "CUST6",
				CompanyName = "Company 6",
				ContactName = "Contact 6",
				ContactTitle = "Title 6",
				Address = "Address 6"
			};

			// create customer
			var customer7 = new Customer() {
				CustomerID = "CUST7",
				CompanyName = "Company 7",
				ContactName = "Contact 7",
				ContactTitle = "Title 7",
				Address = "Address 7"
			};

			// create customer
			var customer8 = new Customer() {
				CustomerID = "CUST8",
				CompanyName = "Company 8",
				ContactName = "Contact 8",
				ContactTitle = "Title 8",
				Address = "Address 8"
			};

			// create customer
			var customer9 = new Customer() {
				CustomerID = "CUST9",
				CompanyName = "Company 9",
				ContactName = "Contact 9",
				ContactTitle = "Title 9",
				Address = "Address 9"
			};

			// create customer
			var customer10 = new Customer() {
				CustomerID = "CUST10",
				CompanyName = "Company 10",
				ContactName = "Contact 10",
				ContactTitle = "Title 10",
				Address = "Address 10"
			};

			//*******************************************
			// Create Data to be used by the DataGridView
			//*******************************************
			BindingList<Customer> customers = new BindingList<Customer>()
			{
				customer1,
				customer2,
				customer3,
				customer4,
				customer5
			};

			return customers;
		}

		#endregion

		#region UserControl Implementation

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);

		}

		/// <summary>
		/// BeginInit and EndInit bracket the grid setup so its properties are applied together.
		/// </summary>
		private void InitializeComponent() {
			this.dgv = new Wisej.Web.DataGridView();
			this.btnLoad = new Wisej.Web.Button();
			((System.ComponentModel.ISupportInitialize)(this.dgv)).BeginInit();
			this.SuspendLayout();
			// 
			// dgv
			// 
			this.dgv.Location = new System.Drawing.Point(44, 94);
			this.dgv.Name = "dgv";
			this.dgv.RowHeadersWidth = 25;
			this.dgv.Size = new System.Drawing.Size(844, 342);
			this.dgv.TabIndex = 4;
			// 
			// btnLoad
			// 
			this.btnLoad.Location = new System.Drawing.Point(44, 44);
			this.btnLoad.Name = "btnLoad";
			this.btnLoad.Size = new System.Drawing.Size(75, 26);
			this.btnLoad.TabIndex = 3;
			this.btnLoad.Text = "Load";
			// 
			// Window2
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 17F);
			this.AutoScaleMode = Wisej.Web.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(933, 480);
			this.Controls.Add(this.dgv);
			this.Controls.Add(this.btnLoad);
			this.Name = "Window2";
			this.Text = "Window";
			((System.ComponentModel.ISupportInitialize)(this.dgv)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#region Class Variables

		private System.ComponentModel.IContainer components = null;
		private DataGridView dgv;
		private Button btnLoad;

		#endregion
	}

	/// <summary>
	/// The property names here must match the column DataPropertyName values for binding.
	/// </summary>
	public class Customer {
		#region Properties

		public string CustomerID { get; set; }
		public string CompanyName { get; set; }
		public string ContactName { get; set; }
		public string ContactTitle { get; set; }
		public string Address { get; set; }

		#endregion
	}
}

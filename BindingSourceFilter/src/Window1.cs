/*
 * Builds a one-column table of three dates and shows it in a grid through a BindingSource.
 * Clicking the button narrows the rows to one date. The Load handler must run before
 * Button1_Click, because the filter acts on the view that Load binds.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;

using Wisej.Web;
using System.Data;

namespace BindingSourceFilter
{
    public partial class Window1 : Form
    {
        private BindingSource dgvBindingSource;

        public Window1() {
            dgvBindingSource = new BindingSource();
            InitializeComponent();
            Load += Window1_Load;
        }

        private void Window1_Load(Object sender, EventArgs e)
        {
            DataTable myTable = new DataTable("My Table");
            DataRow dr;

            DataColumn dateColumn = new DataColumn("DateTimeCol");
            dateColumn.DataType = Type.GetType("System.DateTime");
            myTable.Columns.Add(dateColumn);

            dr = myTable.NewRow();
            // The text is converted using the current culture's date rules before it is stored.
            dr["DateTimeCol"] = Conversions.ToDate("11/08/17");
            myTable.Rows.Add(dr);

            dr = myTable.NewRow();
            dr["DateTimeCol"] = Conversions.ToDate("24/07/17");
            myTable.Rows.Add(dr);

            dr = myTable.NewRow();
            dr["DateTimeCol"] = Conversions.ToDate("19/07/17");
            myTable.Rows.Add(dr);

            var dtView = myTable.DefaultView;
            dgvBindingSource.DataSource = dtView;

            DataGridView1.DataSource = dgvBindingSource;

           
            // Display only: a value of 24 July 2017 shows as 24-07-17, and the stored DateTime is
            // unchanged.
            DataGridView1.Columns["DateTimeCol"].DefaultCellStyle.Format = "dd-MM-yy";

        }

        private void Button1_Click(Object sender, EventArgs e)
        {
            // Row-filter syntax with a #-delimited date literal; only rows whose value equals that
            // date at midnight stay visible.
            dgvBindingSource.Filter = "[DateTimeCol]=#2017-07-24#";
        }

        private void DataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
        }
    }
}

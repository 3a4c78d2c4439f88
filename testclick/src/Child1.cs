/*
 * Fills the child form's grid with four generated rows when the form loads, and paints the boolean
 * column as a green or red image. The CellPaint handler is attached by the dgv1 property setter
 * when InitializeComponent assigns the grid.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;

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
    [DesignerGenerated()]
    public partial class Child1 : Form
    {

        public Child1()
        {
            // Load is subscribed before InitializeComponent, but the handler only runs when the
            // form loads, after dgv1 has been created.
            this.Load += new System.EventHandler(Child1_Load);

            // This call is required by the Wisej Designer.
            InitializeComponent();
        }

        private void Child1_Load(object sender, System.EventArgs e)
        {
            var tblTest = new DataTable();
            var colid = new DataColumn("ID", typeof(int));
            var coltest = new DataColumn("test", typeof(bool));
            tblTest.Columns.Add(colid);
            tblTest.Columns.Add(coltest);
            // The loop covers i = 1 to 4, and i % 2 stores 1 in the test column for rows 1 and 3
            // and 0 for rows 2 and 4.
            int i = 1;
            do
            {
                tblTest.Rows.Add(new object[] { i, i % 2 });
                i = checked(i + 1);
            }
            while (i <= 4);
            var gdvclmID = new DataGridViewMaskedTextBoxColumn();
            gdvclmID.DataPropertyName = "ID";
            gdvclmID.HeaderText = "ID";
            dgv1.Columns.Add(gdvclmID);
            var gdvclmtst = new DataGridViewImageColumn();
            gdvclmtst.CellImage = My.Resources.Resources.Check_Green02;
            gdvclmtst.HeaderText = "BOOL VALUE";
            gdvclmtst.UserPaint = true;
            gdvclmtst.DataPropertyName = "test";
            dgv1.Columns.Add(gdvclmtst);
            var bindingSource1 = new BindingSource();
            bindingSource1.DataSource = tblTest.DefaultView;
            // With auto generation off, the grid shows only the two columns added above, each
            // bound through its DataPropertyName.
            dgv1.AutoGenerateColumns = false;
            dgv1.DataSource = bindingSource1;
        }

        private void dgv1_CellPaint(object sender, DataGridViewCellPaintEventArgs e)
        {
            // Both sides are upper-cased, so the type-name match ignores case and only cells of
            // DataGridViewImageColumn columns are painted here.
            if (Operators.CompareString(dgv1.Columns[e.ColumnIndex].GetType().Name.ToUpper(), "DataGridViewImageColumn".ToUpper(), false) == 0)
            {
                DataGridViewImageColumn img = new DataGridViewImageColumn();
                img = (DataGridViewImageColumn)dgv1.Columns[e.ColumnIndex];
                Point ptImg;
                // A value equal to true draws the green image, and any other value draws the red
                // one, at point (0, 0) of e.Graphics.
                if (Operators .ConditionalCompareObjectEqual(dgv1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value,true,false))
                {
                    ptImg = new Point(0, 0);
                    e.Graphics.DrawImage(My.Resources.Resources.Check_Green02, ptImg);
                }
                else
                {
                    ptImg = new Point(0, 0);
                    e.Graphics.DrawImage(My.Resources.Resources.Check_Red02, ptImg);
                }

            }
        }
    }
}

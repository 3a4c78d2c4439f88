/*
 * Fills the grid with one row and embeds a line-free bar-style ChartJS chart in each row's second
 * cell; Program calls LoadData after construction and before Show.
 */
using System.ComponentModel;
using Wisej.Web;
using Wisej.Web.Ext.ChartJS;

namespace testDGVChart
{
	public partial class Window1
	{
		public Window1()
		{
			mServerList = new BindingList<Test>();
			InitializeComponent();
		}

		public void LoadData()
		{
			Test item = new Test();
			item.Name = "Test 1";
			mServerList.Add(item);
			// Binds straight to the list, replacing the designer's TestBindingSource, so the row
			// added above appears.
			DataGridView1.DataSource = mServerList;
			DataGridView1.Columns["column0"].Width = 400;

			int rowIndex = 0;
			foreach (DataGridViewRow row in DataGridView1.Rows)
			{
				ChartJS chart = new ChartJS();
				chart.Dock = DockStyle.Fill;
				// Index 1 is Column0, the second column added in InitializeComponent.
				DataGridView1[1, rowIndex].Control = chart;

				chart.Options.Legend.Display = false;
				chart.DataSets.Add("TestData").Data = new int[] { 2, 4, 6, 25, 22 };
				chart.Labels = new string[] { "2", "4", "6", "25", "22" };
				((OptionScalesAxes)chart.Options.Scales.yAxes[0]).ScaleLabel.LabelString = "TestData";
				chart.Options.Scales.xAxes[0].Type = ScaleType.Category;

				rowIndex++;
			}
		}
	}
}

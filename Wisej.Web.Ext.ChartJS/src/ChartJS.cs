using System;
using System.ComponentModel;
using Wisej.Core;

namespace Wisej.Web.Ext.ChartJS
{
	/// <summary>
	/// A chart control: its labels, data sets and options are sent to the client, which draws the chart.
	/// </summary>
	public class ChartJS : Control
	{
		private string[] _labels;

		/// <summary>
		/// Creates a chart with one x axis and one y axis and no data.
		/// </summary>
		public ChartJS()
		{
			this.Options = new Options();
			this.DataSets = new DataSetCollection(this);
		}

		/// <summary>
		/// Gets the chart options (legend and scales).
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Options Options { get; }

		/// <summary>
		/// Gets the data sets drawn by the chart.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DataSetCollection DataSets { get; }

		/// <summary>
		/// Gets or sets the labels of the data points, one for each value of a data set.
		/// </summary>
		public string[] Labels
		{
			get { return _labels ?? new string[0]; }
			set
			{
				_labels = value;
				Update();
			}
		}

		/// <summary>
		/// Serializes the chart when rendering to the client.
		/// </summary>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);
			config.className = "wisej.web.ext.ChartJS";
			config.labels = this.Labels;
			config.dataSets = this.DataSets.ToArray();
			config.options = this.Options;
		}
	}
}

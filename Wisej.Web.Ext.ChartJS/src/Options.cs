namespace Wisej.Web.Ext.ChartJS
{
	/// <summary>
	/// The options of a <see cref="ChartJS"/> chart.
	/// </summary>
	public class Options
	{
		/// <summary>
		/// Gets the legend options.
		/// </summary>
		public OptionLegend Legend { get; } = new OptionLegend();

		/// <summary>
		/// Gets the axes of the chart.
		/// </summary>
		public OptionScales Scales { get; } = new OptionScales();
	}

	/// <summary>
	/// The legend of a chart.
	/// </summary>
	public class OptionLegend
	{
		/// <summary>
		/// Gets or sets whether the legend is shown.
		/// </summary>
		public bool Display { get; set; } = true;
	}

	/// <summary>
	/// The axes of a chart: one x axis (categories) and one y axis (values) to start with.
	/// </summary>
	public class OptionScales
	{
		/// <summary>
		/// Gets or sets the x axes.
		/// </summary>
		public Scale[] xAxes { get; set; } = new Scale[] { new OptionScalesAxes { Type = ScaleType.Category } };

		/// <summary>
		/// Gets or sets the y axes.
		/// </summary>
		public Scale[] yAxes { get; set; } = new Scale[] { new OptionScalesAxes { Type = ScaleType.Linear } };
	}

	/// <summary>
	/// An axis of a chart, with its title.
	/// </summary>
	public class OptionScalesAxes : Scale
	{
		/// <summary>
		/// Gets the title of the axis.
		/// </summary>
		public OptionScaleLabel ScaleLabel { get; } = new OptionScaleLabel();
	}

	/// <summary>
	/// The title of an axis.
	/// </summary>
	public class OptionScaleLabel
	{
		/// <summary>
		/// Gets or sets the text of the title.
		/// </summary>
		public string LabelString { get; set; }
	}
}

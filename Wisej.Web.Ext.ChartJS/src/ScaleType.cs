namespace Wisej.Web.Ext.ChartJS
{
	/// <summary>
	/// How an axis places its values.
	/// </summary>
	public enum ScaleType
	{
		/// <summary>Numeric values on an evenly divided axis.</summary>
		Linear,
		/// <summary>One place for each label of the chart.</summary>
		Category,
	}
}

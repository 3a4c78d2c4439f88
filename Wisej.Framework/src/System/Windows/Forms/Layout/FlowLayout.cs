namespace System.Windows.Forms.Layout
{
	/// <summary>
	/// Gives access to the flow layout engine of System.Windows.Forms, which the toolkit keeps
	/// internal.
	/// </summary>
	internal static class FlowLayout
	{
		/// <summary>
		/// The toolkit's shared FlowLayout instance.
		/// </summary>
		internal static readonly LayoutEngine Instance = ToolkitLayout.GetInstance("System.Windows.Forms.Layout.FlowLayout");
	}
}

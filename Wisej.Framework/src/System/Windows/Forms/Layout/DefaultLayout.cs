namespace System.Windows.Forms.Layout
{
	/// <summary>
	/// Gives access to the dock and anchor layout engine of System.Windows.Forms, which the
	/// toolkit keeps internal.
	/// </summary>
	internal static class DefaultLayout
	{
		/// <summary>
		/// The toolkit's shared DefaultLayout instance.
		/// </summary>
		internal static readonly LayoutEngine Instance = ToolkitLayout.GetInstance("System.Windows.Forms.Layout.DefaultLayout");
	}
}

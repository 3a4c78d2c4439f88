namespace System.Windows.Forms.Layout
{
	/// <summary>
	/// Names of the properties that WinForms passes as <see cref="LayoutEventArgs.AffectedProperty"/>
	/// (its own table is internal to System.Windows.Forms): each value is the property name.
	/// </summary>
	internal static class PropertyNames
	{
		public static readonly string Text = "Text";
		public static readonly string Size = "Size";
		public static readonly string Image = "Image";
		public static readonly string Parent = "Parent";
		public static readonly string Bounds = "Bounds";
		public static readonly string Visible = "Visible";
		public static readonly string AutoSize = "AutoSize";
		public static readonly string Appearance = "Appearance";
		public static readonly string CheckAlign = "CheckAlign";
		public static readonly string BorderStyle = "BorderStyle";
		public static readonly string TextAlign = "TextAlign";
		public static readonly string RightToLeft = "RightToLeft";
		public static readonly string MaximumSize = "MaximumSize";
		public static readonly string MinimumSize = "MinimumSize";
		public static readonly string PreferredSize = "PreferredSize";
		public static readonly string DisplayRectangle = "DisplayRectangle";
		public static readonly string TextImageRelation = "TextImageRelation";
	}
}

namespace System.ComponentModel
{

	/// <summary>
	/// Names of the API categories used with <see cref="ApiCategoryAttribute"/>.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class ApiCategory
	{
		public const string General = "General";

		public const string Content = "Content";
	}
}

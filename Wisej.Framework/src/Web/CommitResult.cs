namespace Wisej.Web
{
	/// <summary>
	/// Result of committing the edited value of a cell.
	/// </summary>
	internal enum CommitResult
	{
		/// <summary>
		/// The value was committed.
		/// </summary>
		Ok = 0,

		/// <summary>
		/// The value was refused by a CellValidating handler.
		/// </summary>
		Cancelled = 1,

		/// <summary>
		/// The value could not be parsed or stored.
		/// </summary>
		Failed = 2
	}
}

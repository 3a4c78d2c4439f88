namespace Wisej.Web {
	/// <summary>
	///  Provides data for the DataGridView.RowErrorTextNeeded event.
	/// </summary>
	public class DataGridViewRowErrorTextNeededEventArgs : DataGridViewRowEventArgs {
		/// <summary>
		/// The initial text is passed in by the grid; a handler may replace it through ErrorText.
		/// </summary>
		internal DataGridViewRowErrorTextNeededEventArgs(DataGridViewRow row, string errorText)
			: base(row) {
			this.ErrorText = errorText;
		}

		/// <summary>
		///  Gets or sets the error text of the DataGridViewRow.
		/// </summary>
		public string ErrorText { get; set; }
	}

}

namespace Wisej.Web {

	/// <summary>
	/// Provides a context for the DataGridView.ToolClick event.
	/// </summary>
	public class DataGridViewToolClickEventArgs : DataGridViewCellEventArgs {

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewToolClickEventArgs"/> class.
		/// </summary>
		/// <param name="item">The tool that was clicked.</param>
		/// <param name="columnIndex">The zero-based index of the column containing the cell that was clicked.</param>
		/// <param name="rowIndex">The zero-based index of the row containing the cell that was clicked.</param>
		public DataGridViewToolClickEventArgs(ComponentTool item, int columnIndex, int rowIndex)
			: base(columnIndex, rowIndex) {
				// The tool is fixed at construction; the private setter keeps handlers from
				// swapping it.
				this.Tool = item;
				}
		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewToolClickEventArgs"/> class.
		/// </summary>
		/// <param name="item">The tool that was clicked.</param>
		/// <param name="cellAddress">The cell address.</param>
		public DataGridViewToolClickEventArgs(ComponentTool item, System.Drawing.Point cellAddress) : base(cellAddress) {
				// The Point overload passes the cell address to the base constructor in place of
				// separate column and row indexes.
				this.Tool = item;
				}
		#endregion

		#region Public properties

		/// <summary>
		/// Gets the tool that requires handling.
		/// </summary>
		public ComponentTool Tool {
			get;
            private set;
        }
		#endregion
		}
}

using System.ComponentModel;

namespace Wisej.Web {

	/// <summary>
	/// Represents the method that will handle the cell events of a <see cref="DataGridView"/>.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public delegate void DataGridViewCellEventHandler(object sender, DataGridViewCellEventArgs e);

	/// <summary>
	/// Represents the method that will handle the cell mouse events of a <see cref="DataGridView"/>.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public delegate void DataGridViewCellMouseEventHandler(object sender, DataGridViewCellMouseEventArgs e);

	/// <summary>
	/// Represents the method that will handle the CellBeginEdit event of a <see cref="DataGridView"/>.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public delegate void DataGridViewCellCancelEventHandler(object sender, DataGridViewCellCancelEventArgs e);

	/// <summary>
	/// Represents the method that will handle the CellValidating event of a <see cref="DataGridView"/>.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public delegate void DataGridViewCellValidatingEventHandler(object sender, DataGridViewCellValidatingEventArgs e);

	/// <summary>
	/// Represents the method that will handle the CellFormatting event of a <see cref="DataGridView"/>.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public delegate void DataGridViewCellFormattingEventHandler(object sender, DataGridViewCellFormattingEventArgs e);

	/// <summary>
	/// Represents the method that will handle the CellPaint event of a <see cref="DataGridView"/>.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public delegate void DataGridViewCellPaintEventHandler(object sender, DataGridViewCellPaintEventArgs e);

	/// <summary>
	/// Represents the method that will handle the row events of a <see cref="DataGridView"/>.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public delegate void DataGridViewRowEventHandler(object sender, DataGridViewRowEventArgs e);

	/// <summary>
	/// Represents the method that will handle the UserDeletingRow event of a <see cref="DataGridView"/>.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public delegate void DataGridViewRowCancelEventHandler(object sender, DataGridViewRowCancelEventArgs e);

	/// <summary>
	/// Represents the method that will handle the RowErrorTextNeeded event of a <see cref="DataGridView"/>.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public delegate void DataGridViewRowErrorTextNeededEventHandler(object sender, DataGridViewRowErrorTextNeededEventArgs e);

	/// <summary>
	/// Represents the method that will handle the column events of a <see cref="DataGridView"/>.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public delegate void DataGridViewColumnEventHandler(object sender, DataGridViewColumnEventArgs e);

	/// <summary>
	/// Represents the method that will handle the DataError event of a <see cref="DataGridView"/>.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public delegate void DataGridViewDataErrorEventHandler(object sender, DataGridViewDataErrorEventArgs e);

	/// <summary>
	/// Represents the method that will handle the CellToolClick event of a <see cref="DataGridView"/>.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public delegate void DataGridViewToolClickEventHandler(object sender, DataGridViewToolClickEventArgs e);

	/// <summary>
	/// Represents the method that will handle the SortCompare event of a <see cref="DataGridView"/>.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public delegate void DataGridViewSortCompareEventHandler(object sender, DataGridViewSortCompareEventArgs e);
}

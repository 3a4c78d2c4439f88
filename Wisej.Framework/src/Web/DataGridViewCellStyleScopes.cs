using System;
using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Specifies the owner of a <see cref="DataGridViewCellStyle"/>.
	/// </summary>
	[Flags]
	[ApiCategory("Lists & Grids/DataGridView")]
	public enum DataGridViewCellStyleScopes {
		None = 0x00,
		Cell = 0x01,
		Column = 0x02,
		ColumnHeaders = 0x04,
		DataGridView = 0x08,
		Row = 0x10,
		RowHeader = 0x20,
	}
}

using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Defines constants that indicate the alignment of content within a <see cref="DataGridView"/> cell.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public enum DataGridViewContentAlignment {
		NotSet = 0x000,
		TopLeft = 0x001,
		TopCenter = 0x002,
		TopRight = 0x004,
		MiddleLeft = 0x010,
		MiddleCenter = 0x020,
		MiddleRight = 0x040,
		BottomLeft = 0x100,
		BottomCenter = 0x200,
		BottomRight = 0x400,
	}
}

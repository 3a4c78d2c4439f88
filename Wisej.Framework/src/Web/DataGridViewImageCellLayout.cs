using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Specifies the layout for an image contained in a <see cref="DataGridViewImageCell"/>.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public enum DataGridViewImageCellLayout {
		NotSet = 0,
		Normal = 1,
		Stretch = 2,
		Zoom = 3,
	}
}

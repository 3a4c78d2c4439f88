/*
 * Column header whose constructor assigns a client-side image cell renderer name.
 */
namespace Wisej.Web
{
	[ApiCategory("Lists & Grids/ListView")]
	public class ImageColumnHeader : ColumnHeader
	{
		public ImageColumnHeader() {
			CellRenderer = "wisej.web.listview.ImageCellRenderer";
		}
	}
}

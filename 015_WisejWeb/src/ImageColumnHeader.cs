/*
 * Column header that selects an image cell renderer when constructed.
 */
namespace Wisej.Web
{
	public class ImageColumnHeader : ColumnHeader
	{

        public ImageColumnHeader() : base()
        {
            this.CellRenderer = "wisej.web.listview.ImageCellRenderer";
        }

    }
}

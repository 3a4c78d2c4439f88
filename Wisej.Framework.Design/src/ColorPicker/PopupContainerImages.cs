using System.Windows.Forms;
using System.Drawing;

namespace Wisej.Design.ColorPicker
{
	// A common class of static functions to access images required small by PopupContainerControl.
	internal class PopupContainerImages
	{
		/// <summary>
		/// Built on the first ImageList() call and then shared by every caller.
		/// </summary>
		static ImageList m_imageList;

		/// <summary>
		/// Values are positions in the 16-pixel image strip, counted from the left.
		/// </summary>
		internal enum eIndexes
		{
			Close,
			Check,
		}

		public static ImageList ImageList()
		{
			if (m_imageList == null)
				m_imageList = ImagesUtil.GetToolbarImageList("popupcontainerbuttons.bmp", new Size(16, 16), Color.Magenta);
			return m_imageList;
		}


		public static Image Image(eIndexes index)
		{
			return ImageList().Images[(int)index];
		}
	}
}

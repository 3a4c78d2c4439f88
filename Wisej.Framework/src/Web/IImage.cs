using System.Drawing;

namespace Wisej.Web
{
	/// <summary>
	/// Implemented by the objects that display an image.
	/// </summary>
	public interface IImage
	{
		/// <summary>
		/// The image.
		/// </summary>
		Image Image { get; set; }

		/// <summary>
		/// The source (name or URL) of the image.
		/// </summary>
		string ImageSource { get; set; }

		/// <summary>
		/// The alignment of the image.
		/// </summary>
		ContentAlignment ImageAlign { get; set; }

		/// <summary>
		/// The list that holds the image.
		/// </summary>
		ImageList ImageList { get; set; }

		/// <summary>
		/// The index of the image in the <see cref="ImageList"/>.
		/// </summary>
		int ImageIndex { get; set; }

		/// <summary>
		/// The key of the image in the <see cref="ImageList"/>.
		/// </summary>
		string ImageKey { get; set; }
	}
}

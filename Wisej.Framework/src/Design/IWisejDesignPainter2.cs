using System.Drawing;

namespace Wisej.Design
{
	/// <summary>
	/// Designer painter that can also paint what lies under a control in the design view.
	/// </summary>
	internal interface IWisejDesignPainter2 : Wisej.Core.Design.IWisejDesignPainter
	{
		/// <summary>
		/// Returns the image of the area that the control overlaps, or null when there is none.
		/// </summary>
		Image GetOverlappedBackground();
	}
}

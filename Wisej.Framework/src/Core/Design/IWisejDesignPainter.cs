/*
 * Design-time painter contract that receives window messages and exposes an image.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Wisej.Core.Design {
	internal interface IWisejDesignPainter {

		void WndProc(ref Message m);

		Image Image { get; }

	}
}

using System.ComponentModel;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the <see cref="SplitContainer.SplitterMoving"/> event.
	/// </summary>
	[ApiCategory("Containers/SplitContainer")]
	public class SplitterCancelEventArgs : CancelEventArgs
	{
		//*********************************************************************/
		/// <summary>Use this constructor internally to create a new object.</summary>
		public SplitterCancelEventArgs(int splitX, int splitY)
			: base(false)
		{
			// The base is constructed with Cancel false, so the move proceeds unless a handler
			// cancels it.
			this.SplitX = splitX;
			this.SplitY = splitY;
		}

		//*********************************************************************/
		/// <summary>
		/// Gets or sets the distance the splitter has moved since the mouse button was pressed.
		/// </summary>
		public int SplitX { get; set; }

		//*********************************************************************/
		/// <summary>
		/// Gets or sets the distance the splitter has moved since the mouse button was pressed.
		/// </summary>
		public int SplitY { get; set; }
	}
}

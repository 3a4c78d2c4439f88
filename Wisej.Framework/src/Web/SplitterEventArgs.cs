namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the <see cref="SplitContainer.SplitterMoved"/> event.
	/// </summary>
	[ApiCategory("Containers/SplitContainer")]
	public class SplitterEventArgs : System.EventArgs
	{
		//*********************************************************************/
		/// <summary>
		/// Initializes a new instance of the <see cref="SplitterEventArgs"/> class. 
		/// </summary>
		public SplitterEventArgs(int x, int y, int splitX, int splitY)
		{
			// X and Y are fixed after construction, but handlers may change SplitX and SplitY.
			this.X = x;
			this.Y = y;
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

		//*********************************************************************/
		/// <summary>
		/// Gets the x-coordinate of the splitter.
		/// </summary>
		public int X { get; private set; }

		//*********************************************************************/
		/// <summary>
		/// Gets the y-coordinate of the splitter.
		/// </summary>
		public int Y { get; private set; }
	}
}

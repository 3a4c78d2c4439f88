using System;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the <see cref="Control.Pinch"/> event.
	/// </summary>
	[ApiCategory("General/Control")]
	public class PinchEventArgs : System.EventArgs
	{
		//*********************************************************************/
		/// <summary>
		/// Initializes a new instance of the <see cref="PinchEventArgs"/> class.
		/// </summary>
		internal PinchEventArgs(WisejEventArgs e)
		{
			// A missing scale defaults to 1.0, meaning no zoom, so handlers can multiply by it
			// safely.
			this.Scale = e.Parameters.Scale ?? 1.0;
		}

		//*********************************************************************/
		/// <summary>
		/// Gets the scale factor of the pinch gesture.
		/// </summary>
		public double Scale { get; private set; }

		#region Methods

		//*********************************************************************/
		/// <include file='doc\MouseEventArgs.uex' path='docs/doc[@for="MouseEventArgs.ToString"]/*' />
		public override String ToString()
		{
			// Appends the scale to the base description for logging.
			return base.ToString() + ", Scale: " + this.Scale;
		}
		#endregion
	}
}

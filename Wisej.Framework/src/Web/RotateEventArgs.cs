using System;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the <see cref="Control.Rotate"/> event.
	/// </summary>
	[ApiCategory("General/Control")]
	public class RotateEventArgs : System.EventArgs
	{
		//*********************************************************************/
		/// <summary>
		/// Initializes a new instance of the <see cref="RotateEventArgs"/> class.
		/// </summary>
		internal RotateEventArgs(WisejEventArgs e)
		{
			// A missing angle defaults to 0.0, meaning no rotation.
			this.Angle = e.Parameters.Angle ?? 0.0;
		}

		//*********************************************************************/
		/// <summary>
		/// Gets the angle of rotation in degrees.
		/// </summary>
		public double Angle { get; private set; }

		#region Methods

		//*********************************************************************/
		/// <include file='doc\MouseEventArgs.uex' path='docs/doc[@for="MouseEventArgs.ToString"]/*' />
		public override String ToString()
		{
			return base.ToString() + ", Angle: " + this.Angle;
		}
		#endregion
	}
}

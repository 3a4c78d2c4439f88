using System;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the rotate gesture event.
	/// </summary>
	public class RotateEventArgs : EventArgs
	{
		internal RotateEventArgs(WisejEventArgs e)
		{
			// An angle missing from the client defaults to 0, meaning no rotation.
			this.Angle = e.Parameters.Angle ?? 0d;
		}

		/// <summary>
		/// Gets the rotation angle.
		/// </summary>
		public double Angle { get; private set; }


		public override string ToString()
		{
			string str = base.ToString();
			return str + ", Angle: " + this.Angle.ToString();
		}
	}
}

using System;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the pinch gesture event.
	/// </summary>
	public class PinchEventArgs : EventArgs
	{
		internal PinchEventArgs(WisejEventArgs e)
		{
			// A scale missing from the client defaults to 1, meaning no zoom.
			this.Scale = e.Parameters.Scale ?? 1d;
		}

		/// <summary>
		/// Gets the scale factor.
		/// </summary>
		public double Scale { get; private set; }

		public override string ToString()
		{
			string str = base.ToString();
			return str + ", Scale: " + this.Scale.ToString();
		}
	}
}

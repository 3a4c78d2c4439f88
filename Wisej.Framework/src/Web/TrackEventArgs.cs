using System;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the track gesture event.
	/// </summary>
	public class TrackEventArgs : EventArgs
	{
		internal TrackEventArgs(WisejEventArgs e)
		{
			// Delta is read dynamically from the client payload, and each missing member falls
			// back to a default.
			dynamic dp = e.Parameters.Delta;

			// The cast truncates any fractional movement toward zero.
			this.X = (int)(dp.x ?? 0);
			this.Y = (int)(dp.y ?? 0);
			this.Location = new System.Drawing.Point(this.X, this.Y);
			// Any axis value other than "x" is treated as vertical, and a missing axis counts as
			// horizontal.
			this.Axis = (dp.axis ?? "x") == "x" ? SwipeAxis.X : SwipeAxis.Y;
		}

		/// <summary>
		/// Gets the horizontal movement.
		/// </summary>
		public int X { get; private set; }

		/// <summary>
		/// Gets the vertical movement.
		/// </summary>
		public int Y { get; private set; }

		/// <summary>
		/// Gets the horizontal and vertical movement as a point.
		/// </summary>
		public System.Drawing.Point Location { get; internal set; }

		/// <summary>
		/// Gets the movement direction track performed.
		/// </summary>
		public SwipeAxis Axis { get; private set; }

		public override string ToString()
		{
			string str = base.ToString();
			return str + ", X: " + this.X + ", Y: " + this.Y + ", Axis: " + this.Axis;
		}
	}
}

using System;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the swipe event.
	/// </summary>
	public class SwipeEventArgs : EventArgs
	{
		internal SwipeEventArgs(WisejEventArgs e)
		{
			// Values arrive from the client as dynamic data, so each field is read by name and any
			// missing one is replaced by a default below.
			dynamic data = e.Parameters.Data;
			Velocity = data.velocity ?? 0.0;
			StartTime = data.startTime ?? 0L;
			Duration = (int)(data.duration ?? 0);
			Distance = (int)(data.distance ?? 0);
			// Any axis value other than "x" is treated as vertical, so a missing axis gives X but
			// an unknown string gives Y.
			Axis = (data.axis ?? "x") == "x" ? SwipeAxis.X : SwipeAxis.Y;

			// Direction is read against the axis: horizontal swipes default to Right, vertical
			// ones to Down, and any other string gives Left or Up.
			if (Axis == SwipeAxis.X)
				Direction = (data.direction ?? "right") == "right" ? SwipeDirection.Right : SwipeDirection.Left;
			else
				Direction = (data.direction ?? "down") == "down" ? SwipeDirection.Down : SwipeDirection.Up;
		}

		/// <summary>
		/// Gets the timestamp of the moment when the gesture was initiated.
		/// </summary>
		public long StartTime { get; private set; }

		/// <summary>
		/// Gets the duration of the gesture in milliseconds.
		/// </summary>
		public int Duration { get; private set; }

		/// <summary>
		/// Gets the <see cref="SwipeAxis"/> axis of the gesture.
		/// </summary>
		public SwipeAxis Axis { get; private set; }

		/// <summary>
		/// Gets the <see cref="SwipeDirection"/> direction of the gesture.
		/// </summary>
		public SwipeDirection Direction { get; private set; }

		/// <summary>
		/// Gets the velocity of the gesture.
		/// </summary>
		public double Velocity { get; private set; }

		/// <summary>
		/// Gets the distance of the gesture in pixels.
		/// </summary>
		public int Distance { get; private set; }

		/// <summary>
		/// Returns a string representation of the event data. 
		/// </summary>
		public override string ToString()
		{
			// StartTime is left out of the summary.
			return base.ToString() + ", Duration: " + this.Duration + ", Direction: " + this.Direction + ", Distance: " + this.Distance + ", Velocity: " + this.Velocity + ", Axis: " + this.Axis;
		}
	}
}

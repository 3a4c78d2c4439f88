using System;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Contains data for the <see cref="Control.Swipe"/> event.
	/// </summary>
	[ApiCategory("General/Control")]
	public class SwipeEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SwipeEventArgs"/>
		/// with the specified client-event arguments.
		/// </summary>
		/// <param name="e"></param>
		internal SwipeEventArgs(WisejEventArgs e)
		{
			// Each missing field in the client data falls back to a default, so a partial payload
			// never throws here: numbers become 0 and the axis becomes "x".
			var data = e.Parameters.Data;
			Velocity = (double)(data.velocity ?? 0);
			StartTime= (long)(data.startTime ?? 0);
			Duration = (int)(data.duration ?? 0);
			Distance = (int)(data.distance ?? 0);
			// Any axis value other than "x", such as "y" or an unexpected string, maps to
			// SwipeAxis.Y.
			Axis = ((string)(data.axis ?? "x")) == "x" ? SwipeAxis.X : SwipeAxis.Y;
			if (Axis == SwipeAxis.X)
			{
				// On the X axis only "right" yields Right; every other value, including "left" or
				// a typo, yields Left.
				Direction = ((string)(data.direction ?? "right")) == "right" ? SwipeDirection.Right : SwipeDirection.Left;
			}
			else
			{
				// On the Y axis only "down" yields Down; anything else yields Up, so Direction
				// always matches Axis.
				Direction = ((string)(data.direction ?? "down")) == "down" ? SwipeDirection.Down : SwipeDirection.Up;
			}
		}
		/// <summary>
		/// Returns the start time of the gesture.
		/// </summary>
		public long StartTime { get; private set; }

		/// <summary>
		/// Returns the duration of the gesture in ms.
		/// </summary>
		public int Duration { get; private set; }
		/// <summary>
		/// Returns the swipe axis.
		/// </summary>
		public SwipeAxis Axis { get; private set; }
		/// <summary>
		/// Returns the swipe direction.
		/// </summary>
		public SwipeDirection Direction { get; private set; }
		/// <summary>
		/// Returns the current velocity of the gesture in px/ms.
		/// </summary>
		public double Velocity { get; private set; }

		/// <summary>
		/// Returns the travel distance in pixels.
		/// </summary>
		public int Distance { get; private set; }
		/// <summary>
		/// Returns a <see cref="string"/> representation of the
		/// current <see cref="SwipeEventArgs"/>.
		/// </summary>
		/// <returns></returns>
		public override string ToString() {
			// StartTime is left out of the text even though it is set.
			return $"{base.ToString()}, Duration: {Duration}, Direction: {Direction}, Distance: {Distance}, " +
				$"Velocity: {Velocity}, Axis: {Axis}";
		}
	}
}

/*
 * Turns the client's touch event data into a read-only snapshot: scale, rotation, a multi-touch
 * flag, and one identifier and screen location per touch point.
 */
namespace Wisej.Web
{
	using System;
	using Wisej.Core;

	public class TouchEventArgs : EventArgs
	{
		internal TouchEventArgs(WisejEventArgs e)
		{
			var parameters = e.Parameters.Data;

			Scale = parameters.scale ?? 0d;
			Rotation = parameters.rotation ?? 0d;
			IsMultiTouch = parameters.multiTouch ?? false;

			var touches = parameters.touches;

			// When touches is missing, both arrays get a single zero entry, so index 0 exists for
			// ToString.
			if (touches != null)
			{
				var length = touches.Length;

				Identifiers = new long[length];
				Locations = new System.Drawing.Point[length];

				for (int i = 0; i < length; i++)
				{
					// A missing id or screen coordinate falls back to zero instead of failing.
					Identifiers[i] = touches[i].id ?? 0L;
					Locations[i] = new System.Drawing.Point(
						touches[i].screenX ?? 0,
						touches[i].screenY ?? 0);
				}
			}
			else
			{
				Identifiers = new long[1];
				Locations = new System.Drawing.Point[] { System.Drawing.Point.Empty };
			}
		}

		public double Scale { get; private set; }

		public double Rotation { get; private set; }

		public bool IsMultiTouch { get; private set; }

		public long[] Identifiers { get; private set; }

		public System.Drawing.Point[] Locations { get; private set; }

		public override string ToString()
		{
			return base.ToString() + ", Scale: " + Scale + ", Rotation: " + Rotation + ", Location[0]: " + Locations[0];
		}
	}
}

using System;
using System.Drawing;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Provides information about a <see cref="Control.MouseUp"/>, 
	/// <see cref="Control.MouseDown"/>, <see cref="Control.MouseMove"/>, 
	/// <see cref="Control.Click"/> or <see cref="Control.DoubleClick"/> 
	/// event.
	/// </summary>
	/// <include file='doc\MouseEventArgs.uex' path='docs/doc[@for="MouseEventArgs"]/*' />
	[ApiCategory("General/Control")]
	public class MouseEventArgs : System.EventArgs
	{
		#region Constructors

		//*********************************************************************/
		/// <include file='doc\MouseEventArgs.uex' path='docs/doc[@for="MouseEventArgs.MouseEventArgs"]/*' />
		public MouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta)
		{
			this.Button = button;
			this.Clicks = clicks;
			this.X = x;
			this.Y = y;
			this.Delta = delta;
			// Location is built from the same x and y, so it always agrees with X and Y.
			this.Location = new Point(x, y);
		}

		//*********************************************************************/
		/// <include file='doc\MouseEventArgs.uex' path='docs/doc[@for="MouseEventArgs.MouseEventArgs"]/*' />
		public MouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta, string role)
		{
			this.Button = button;
			this.Clicks = clicks;
			this.X = x;
			this.Y = y;
			this.Role = role;
			this.Delta = delta;
			this.Location = new Point(x, y);
		}

		//*********************************************************************/
		/// <include file='doc\MouseEventArgs.uex' path='docs/doc[@for="MouseEventArgs.MouseEventArgs"]/*' />
		internal MouseEventArgs(WisejEventArgs args)
			: this(args, 1)
		{
		}

		//*********************************************************************/
		/// <include file='doc\MouseEventArgs.uex' path='docs/doc[@for="MouseEventArgs.MouseEventArgs"]/*' />
		internal MouseEventArgs(WisejEventArgs args, int clicks)
		{
			if (args == null)
				throw new ArgumentNullException("args");

			// When the pointer is empty every property keeps its default: zero location, no
			// button, null role and target.
			var pointer = args.Pointer;
			if (!pointer.IsEmpty)
			{
				// The location is used as sent, not converted to client coordinates, unlike the
				// constructor that takes a target control.
				var location = pointer.Location;
				this.Clicks = clicks;
				this.Location = location;
				this.X = location.X;
				this.Y = location.Y;
				this.Role = args.Role;
				this.Button = pointer.Button;
				// The cast yields null when the original target is not a Control.
				this.OriginalTarget = args.OriginalTarget as Control;
			}
		}

		//*********************************************************************/
		/// <include file='doc\MouseEventArgs.uex' path='docs/doc[@for="MouseEventArgs.MouseEventArgs"]/*' />
		internal MouseEventArgs(Control target, WisejEventArgs args, int clicks = 1)
		{
			if (target == null)
				throw new ArgumentNullException("target");

			if (args == null)
				throw new ArgumentNullException("args");

			// Delta is read from the pointer only in this overload; the other constructor built
			// from event args leaves it at zero.
			var pointer = args.Pointer;
			if (!pointer.IsEmpty)
			{
				// Pointer coordinates are translated into the target's client space, so X and Y
				// are relative to the target, not the page.
				var location = target.PointToClient(pointer.Location);
				this.Location = location;
				this.X = location.X;
				this.Y = location.Y;
				this.Clicks = clicks;
				this.Delta = pointer.WheelDelta;
				this.Button = pointer.Button;
				this.OriginalTarget = args.OriginalTarget as Control;
			}
			// Role is assigned outside the pointer check, so it is set even when the pointer is
			// empty.
			this.Role = args.Role;
		}

		#endregion

		#region Properties

		//*********************************************************************/
		/// <include file='doc\MouseEventArgs.uex' path='docs/doc[@for="MouseEventArgs.Button"]/*' />
		public MouseButtons Button { get; private set; }

		//*********************************************************************/
		/// <include file='doc\MouseEventArgs.uex' path='docs/doc[@for="MouseEventArgs.Clicks"]/*' />
		public int Clicks { get; private set; }

		//*********************************************************************/
		/// <include file='doc\MouseEventArgs.uex' path='docs/doc[@for="MouseEventArgs.X"]/*' />
		public int X { get; private set; }

		//*********************************************************************/
		/// <include file='doc\MouseEventArgs.uex' path='docs/doc[@for="MouseEventArgs.Y"]/*' />
		public int Y { get; private set; }

		//*********************************************************************/
		/// <summary>
		/// Gets the number of detents the mouse wheel has rotated.
		/// </summary>
		public int Delta { get; private set; }

		//*********************************************************************/
		/// <include file='doc\MouseEventArgs.uex' path='docs/doc[@for="MouseEventArgs.Location"]/*' />
		public Point Location { get; private set; }

		//*********************************************************************/
		/// <summary>
		/// Returns a value indicating the command role or null when 
		/// the mouse click is not from a command button.
		/// </summary>
		public string Role { get; private set; }
		
		//*********************************************************************/
		/// <summary>
		/// Returns the control onto which the event is dispatched to.
		/// </summary>
		public Control OriginalTarget { get; private set; }

		#endregion

		#region Methods

		//*********************************************************************/
		/// <include file='doc\MouseEventArgs.uex' path='docs/doc[@for="MouseEventArgs.ToString"]/*' />
		public override String ToString()
		{
			return String.Concat(base.ToString(), ", Location: ", this.Location, ", Button: ", this.Button, ", Clicks: ", this.Clicks);
		}

		#endregion
	}
}

using System;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for a <see cref="ScrollBar.Scroll"/> event.
	/// </summary>
	[ApiCategory("Content/ScrollBar")]
	[ApiCategory("Lists & Grids/DataGridView")]
	[ApiCategory("Containers/ScrollableControl")]
	public class ScrollEventArgs : System.EventArgs
	{
		//*********************************************************************/
		/// <summary>
		/// Initializes a new instance of the <see cref="ScrollEventArgs"/> class.
		/// </summary>
		public ScrollEventArgs(WisejEventArgs args)
		{
			var parameters = args.Parameters;
			var value = parameters.Data;
			// A missing type is treated as a plain step.
			var type = (string)(value.type ?? "step");
			// Convert.ToInt32 returns zero for a missing old value, so OldValue becomes 0.
			var oldValue = Convert.ToInt32(value.old);
			var value1 = value.scrollX;
			var value2 = value.scrollY;
			// A horizontal value takes precedence; when scrollX is absent, scrollY is used and the
			// orientation is vertical.
			this.NewValue = (value1 != null ? Convert.ToInt32(value1) : Convert.ToInt32(value2));
			this.OldValue = oldValue;
			this.ScrollOrientation = value1 != null ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll;

			// An unknown type string matches no case, so Type keeps the enum's default value.
			switch (type)
			{
				case "first":
					this.Type = ScrollEventType.First;
					break;
				case "last":
					this.Type = ScrollEventType.Last;
					break;
				case "step":
					// An equal value counts as an increment; only a strictly smaller value is a
					// decrement.
					this.Type = (this.NewValue < this.OldValue) ? ScrollEventType.Decrement : ScrollEventType.Increment;
					break;
			}
		}

		//*********************************************************************/
		/// <include file='doc\ScrollEventArgs.uex' path='docs/doc[@for="ScrollEventArgs.ScrollEventArgs1"]/*' />
		public ScrollEventArgs(ScrollEventType type, int newValue)
		{
			// OldValue and orientation are not set here and keep their defaults.
			this.Type = type;
			this.NewValue = newValue;
		}

		//*********************************************************************/
		/// <include file='doc\ScrollEventArgs.uex' path='docs/doc[@for="ScrollEventArgs.ScrollEventArgs2"]/*' />
		public ScrollEventArgs(ScrollEventType type, int newValue, ScrollOrientation scroll)
		{
			this.Type = type;
			this.NewValue = newValue;
			this.ScrollOrientation = scroll;
		}

		//*********************************************************************/
		/// <include file='doc\ScrollEventArgs.uex' path='docs/doc[@for="ScrollEventArgs.ScrollEventArgs3"]/*' />
		public ScrollEventArgs(ScrollEventType type, int oldValue, int newValue)
		{
			// The orientation is not set here and keeps its default.
			this.Type = type;
			this.NewValue = newValue;
			this.OldValue = oldValue;
		}

		//*********************************************************************/
		/// <include file='doc\ScrollEventArgs.uex' path='docs/doc[@for="ScrollEventArgs.ScrollEventArgs4"]/*' />
		public ScrollEventArgs(ScrollEventType type, int oldValue, int newValue, ScrollOrientation scroll)
		{
			this.Type = type;
			this.NewValue = newValue;
			this.OldValue = oldValue;
			this.ScrollOrientation = scroll;
		}

		//*********************************************************************/
		/// <summary>
		/// Gets or sets the new value of the scroll box.
		/// </summary>
		public int NewValue { get; set; }

		//*********************************************************************/
		/// <summary>
		/// Gets the previous value of the scroll box.
		/// </summary>
		public int OldValue { get; internal set; }

		//*********************************************************************/
		/// <summary>
		/// Gets value indicating the orientation of the scroll bar that raised the event.
		/// </summary>
		public ScrollOrientation ScrollOrientation { get; private set; }

		//*********************************************************************/
		/// <summary>
		/// Gets the type of scroll event being performed.
		/// </summary>
		public ScrollEventType Type { get; private set; }

		//*********************************************************************/
		/// <include file='doc\MouseEventArgs.uex' path='docs/doc[@for="MouseEventArgs.ToString"]/*' />
		public override String ToString()
		{
			return String.Concat(base.ToString(), ", Orientation: ", this.ScrollOrientation, ", Type: ", this.Type, ", New: ", this.NewValue, ", Old: ", this.OldValue);
		}
	}
}

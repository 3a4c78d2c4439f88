using Wisej.Core;

namespace Wisej.Web
{
    /// <summary>
    /// Provides data for the Scroll event.
    /// </summary>
    public class ScrollEventArgs : System.EventArgs
    {
        public ScrollEventArgs(WisejEventArgs args)
        {
            dynamic data = args.Parameters.Data;
            int? scrollX = data.scrollX;
            int? scrollY = data.scrollY;
            // A horizontal position wins when both are sent; with neither, the value is 0.
            // Example: scrollX 40 and scrollY 90 give NewValue 40.
            this.NewValue = scrollX ?? scrollY ?? 0;
            this.OldValue = data.old ?? 0;

            // Orientation follows only from scrollX being absent, so a payload with just scrollY
            // or with neither reads as vertical.
            this.ScrollOrientation = scrollX == null ? ScrollOrientation.VerticalScroll : ScrollOrientation.HorizontalScroll;
            // A missing type is read as a step; a type other than first, last or step leaves Type
            // at its default.
            string type = data.type ?? "step";
            switch (type)
            {
                case "first":
                    this.Type = ScrollEventType.First;
                    break;
                case "last":
                    this.Type = ScrollEventType.Last;
                    break;
                case "step":
                    // Direction is taken from comparing the two positions, so equal values count
                    // as an increment. Example: old 50, new 30 gives SmallDecrement.
                    this.Type = this.NewValue < this.OldValue ? ScrollEventType.SmallDecrement : ScrollEventType.SmallIncrement;
                    break;
            }
        }

        /// <summary>
        /// OldValue and ScrollOrientation keep their defaults in this overload.
        /// </summary>
        public ScrollEventArgs(ScrollEventType type, int newValue)
        {
            this.Type = type;
            this.NewValue = newValue;
        }

        public ScrollEventArgs(ScrollEventType type, int newValue, ScrollOrientation scroll)
        {
            this.Type = type;
            this.NewValue = newValue;
            this.ScrollOrientation = scroll;
        }

        public ScrollEventArgs(ScrollEventType type, int oldValue, int newValue)
        {
            this.Type = type;
            this.NewValue = newValue;
            this.OldValue = oldValue;
        }

        public ScrollEventArgs(ScrollEventType type, int oldValue, int newValue, ScrollOrientation scroll)
        {
            this.Type = type;
            this.NewValue = newValue;
            this.OldValue = oldValue;
            this.ScrollOrientation = scroll;
        }

        /// <summary>
        /// Gets the value that the underlying scroll bar is set to.
        /// </summary>
        public int NewValue { get; set; }

        /// <summary>
        /// Gets the old value.
        /// </summary>
        public int OldValue { get; internal set; }

        /// <summary>
        /// Gets the scroll orientation.
        /// </summary>
        public ScrollOrientation ScrollOrientation { get; private set; }

        /// <summary>
        /// Gets the scroll event type.
        /// </summary>
        public ScrollEventType Type { get; private set; }

        /// <summary>
        /// Returns a String representing the state of this instance.
        /// </summary>
        /// <returns>A String representing this instance.</returns>
        public override string ToString()
        {
            return base.ToString()
                + ", Orientation: " + this.ScrollOrientation
                + ", Type: " + this.Type
                + ", New: " + this.NewValue
                + ", Old: " + this.OldValue;
        }
    }
}

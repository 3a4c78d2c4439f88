/*
 * Marks a fixed rectangle of a split container as a drag area. Inside it the glyph returns the
 * cursor given at construction, outside it returns null, and it paints nothing. Hits on it are
 * routed to the behavior passed to the constructor.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;

namespace Wisej.Design.Behavior
{

    internal class SplitContainerResizeGlyph : Glyph
    {

        Rectangle bounds;
        Cursor hitTestCursor;

        internal SplitContainerResizeGlyph(Rectangle controlBounds, Cursor hitTestCursor, System.Windows.Forms.Design.Behavior.Behavior behavior)
            : base(behavior)
        {
            this.bounds = controlBounds;
            this.hitTestCursor = hitTestCursor;
        }

        public override Rectangle Bounds { get { return this.bounds; } }

        public override Cursor GetHitTest(Point location)
        {
            if (!this.bounds.Contains(location))
                return null;
            return this.hitTestCursor;
        }

        public override void Paint(PaintEventArgs pe) { }
    }
}

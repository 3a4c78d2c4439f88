/*
 * Turns designer mouse presses on a ruler into a MouseDown event, and defines the ruler glyph that
 * receives those presses. RulerBehavior raises MouseDown with the button, a click count of 1 and
 * the glyph-space location, then passes the press on to the base behavior. RulerGlyph keeps a
 * fixed rectangle and paints nothing. It returns a split cursor only for points inside its bounds,
 * so the behavior service sends presses there to the RulerBehavior given to its constructor.
 */
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;


namespace Wisej.Design.Behavior
{
    internal class RulerBehavior : System.Windows.Forms.Design.Behavior.Behavior
    {
        System.ComponentModel.Design.IDesignerHost designerHost;

        internal RulerBehavior(System.ComponentModel.Design.IDesignerHost host)
        {
            this.designerHost = host;
        }
        public event MouseEventHandler MouseDown;

        public override bool OnMouseDown(System.Windows.Forms.Design.Behavior.Glyph g, System.Windows.Forms.MouseButtons button, System.Drawing.Point mouseLoc)
        {
            if (this.MouseDown != null)
            {
                // Subscribers get the location in behavior-service coordinates with a wheel delta
                // of 0. With no subscribers, only the base call runs.
                this.MouseDown(this, new MouseEventArgs(button, 1, mouseLoc.X, mouseLoc.Y, 0));
            }

            return base.OnMouseDown(g, button, mouseLoc);
        }
    }

    internal class RulerGlyph : System.Windows.Forms.Design.Behavior.Glyph
    {
        System.Drawing.Rectangle bounds;
        RulerBehavior behavior;

        internal RulerGlyph(System.Drawing.Rectangle bounds, RulerBehavior behavior) : base(behavior)
        {

            this.bounds = bounds;
            this.behavior = behavior;
        }

        /// <summary>
        /// True when the bounds are taller than wide. IsVertical is the reverse, and a square
        /// rectangle leaves both false.
        /// </summary>
        public bool IsHorizontal { get { return this.bounds.Width < this.bounds.Height; } }

        public bool IsVertical { get { return this.bounds.Width > this.bounds.Height; } }

        public override System.Drawing.Rectangle Bounds { get { return this.bounds; } }

        public override System.Windows.Forms.Cursor GetHitTest(System.Drawing.Point point)
        {
            if (bounds.Contains((point)))
            {
                if (IsVertical)
                {
                    // For a wide glyph, a Y past the ruler width less 5 gets no cursor; for a tall
                    // glyph the same limit applies to X. For example, with a ruler 20 wide, any
                    // coordinate above 15 gives null, so this glyph reports no hit there.
                    if (point.Y > DesignSurfaceDecorator.RulerSize.Width - 5)
                        return null;
                    return System.Windows.Forms.Cursors.VSplit;
                }
                if (point.X > DesignSurfaceDecorator.RulerSize.Width - 5)
                    return null;
                return System.Windows.Forms.Cursors.HSplit;
            }
            return null;
        }

        public override void Paint(System.Windows.Forms.PaintEventArgs pe) { }
    }
}

/*
 * Drags a ruler snap line across the design surface with the left mouse button. A press on a
 * RulerSnapLineGlyph records the glyph and its starting bounds, then pushes this behavior as the
 * capture behavior so later moves arrive here wherever the pointer goes. Each move repaints the
 * strip around the line and moves the glyph to the pointer, but only if the pointer is right of
 * and below the rulers and inside the surface; the new strip is then repainted. When capture ends,
 * the old and new positions are repainted and, if the line moved, a change on the root component
 * is reported. The drag state is cleared before the behavior is popped.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;

namespace Wisej.Design.Behavior
{
    // This class handles dragging of the ruler snap lines within the designer
    internal class RulerSnapLineBehavior : System.Windows.Forms.Design.Behavior.Behavior
    {
        // These variables indicate what's going on with the cursor
        private bool moved;                 // Has the mouse cursor been moved after mouse down?
        private bool pushed;                // Is this behavior pushed?
        private Rectangle startBounds;		// The original bounds of the snap line

        private System.Windows.Forms.Control surface;
        private System.ComponentModel.Design.IDesignerHost designerHost;
        private RulerSnapLineGlyph moveGlyph;
        private BehaviorService behaviorService;
        IComponentChangeService changeService;

        internal RulerSnapLineBehavior(System.ComponentModel.Design.IDesignerHost host)
        {
            this.designerHost = host;
            // The surface is the root control's parent. When the root is not a Control this stays
            // null, and presses fall through to the base behavior.
            this.surface = (host.RootComponent as System.Windows.Forms.Control)?.Parent;
            behaviorService = (BehaviorService)host.GetService(typeof(BehaviorService));
            changeService = (System.ComponentModel.Design.IComponentChangeService)host.GetService(typeof(IComponentChangeService));
        }

        public override bool OnMouseDown(System.Windows.Forms.Design.Behavior.Glyph g, System.Windows.Forms.MouseButtons button, System.Drawing.Point mouseLoc)
        {
            // Other buttons never start a drag; the return value only reports whether a drag is
            // already under way.
            if (button != System.Windows.Forms.MouseButtons.Left)
                return this.pushed;

            if (surface == null)
                return base.OnMouseDown(g, button, mouseLoc);

            this.pushed = true;
            this.moved = false;
            // The glyph must be a RulerSnapLineGlyph, otherwise this cast throws.
            this.moveGlyph = (RulerSnapLineGlyph)g;
            // The start bounds are kept so UpdateMoveGlyph can repaint the original position once
            // the drag ends.
            this.startBounds = this.moveGlyph.Bounds;
            InvalidateMoveGlyph(this.moveGlyph.Bounds);
            behaviorService.PushCaptureBehavior(this);
            return false;
        }

        public override bool OnMouseMove(System.Windows.Forms.Design.Behavior.Glyph g, System.Windows.Forms.MouseButtons button, System.Drawing.Point mouseLoc)
        {
            if (!this.pushed)
                return base.OnMouseMove(g, button, mouseLoc);

            if (moveGlyph == null)
                return base.OnMouseMove(g, button, mouseLoc);

            moved = true;

            // Move only if the new location is inside the designer frame
            if (mouseLoc.X > DesignSurfaceDecorator.RulerSize.Width)
            {
                if (mouseLoc.Y > DesignSurfaceDecorator.RulerSize.Height)
                {
                    // Example: with a 20 by 20 ruler on an 800 by 600 surface, a move to (10, 300)
                    // leaves the line where it is. It still sets moved and still returns true.
                    if (mouseLoc.X < surface.Width && mouseLoc.Y < surface.Height)
                    {
                        InvalidateMoveGlyph(this.moveGlyph.Bounds);

                        this.moveGlyph.MoveTo(mouseLoc);
                        this.InvalidateMoveGlyph(this.moveGlyph.Bounds);
                    }
                }
            }

            // Returning true marks every move as handled while a drag is active.
            return true;
        }

        public override void OnLoseCapture(System.Windows.Forms.Design.Behavior.Glyph g, System.EventArgs e)
        {
            if (moveGlyph != null)
            {
                InvalidateMoveGlyph(this.moveGlyph.Bounds);
            }
            // A press with no move skips this step, so a plain click raises no ComponentChanged.
            if (moved)
            {
                UpdateMoveGlyph();
                // Passing a null member and null values reports a general change to the root
                // component rather than a change to one property.
                changeService.OnComponentChanged(designerHost.RootComponent, null, null, null);
            }

            moved = false;
            pushed = false;
            this.moveGlyph = null;
            // Pairs with the PushCaptureBehavior call in OnMouseDown.
            behaviorService.PopBehavior(this);
        }

        /// <summary>
        /// Invalidates the original and the new area of the moved snap line.
        /// </summary>
        private void UpdateMoveGlyph()
        {
            if (this.moveGlyph == null)
                return;

            if (this.surface == null)
                return;

            Rectangle r = this.startBounds;

            // Invalidate the old and the new area
            int tolerance = 5;
            // Orientation comes from the start bounds. An X of 0 means a horizontal line, so a
            // strip 5 pixels above and below it is repainted; otherwise a strip 5 pixels left and
            // right of the vertical line is repainted.
            if (r.X == 0)
            {
                behaviorService.Invalidate(new Rectangle(r.X, r.Y - tolerance, r.Width, tolerance * 2));
                r = moveGlyph.Bounds;

                behaviorService.Invalidate(new Rectangle(r.X, r.Y - tolerance, r.Width, tolerance * 2));
            }
            else
            {
                behaviorService.Invalidate(new Rectangle(r.X - tolerance, r.Y, tolerance * 2, r.Height));
                r = moveGlyph.Bounds;

                behaviorService.Invalidate(new Rectangle(r.X - tolerance, r.Y, tolerance * 2, r.Height));
            }

        }

        private void InvalidateMoveGlyph(Rectangle bounds)
        {
            if (this.behaviorService == null)
                return;

            // Invalidate the old area
            int tolerance = 5;
            if (bounds.X == 0)
            {
                // Example: a horizontal line at Y 100 gives (0, 95, 10000, 11). Inflating by 2
                // makes it (-2, 93, 10004, 15), which also covers the 5-pixel arrow head.
                var rect = new Rectangle(bounds.X, bounds.Y - tolerance, bounds.Width, tolerance * 2 + 1);
                rect.Inflate(2, 2);
                this.behaviorService.Invalidate(rect);
            }
            else
            {
                var rect = new Rectangle(bounds.X - tolerance, bounds.Y, tolerance * 2 + 1, bounds.Height);
                rect.Inflate(2, 2);
                this.behaviorService.Invalidate(rect);
            }
        }
    }
}

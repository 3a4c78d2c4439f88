/*
 * Drags a split container's splitter in the designer. A left press on a SplitContainerResizeGlyph
 * pushes this behavior as capture, records the press location and the current SplitterDistance,
 * and opens a designer transaction. Each move adds the pointer offset along the split axis to the
 * start value. The result is written through the property descriptor only if both panels keep
 * their minimum sizes. Mouse up pops the behavior, reports the SplitterDistance change and commits
 * the transaction.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;

namespace Wisej.Design.Behavior
{
    internal class SplitContainerResizeBehavior : System.Windows.Forms.Design.Behavior.Behavior
    {
        private bool pushedBehavior;
        private BehaviorService behaviorService;
        private IServiceProvider serviceProvider;
        private Wisej.Web.SplitContainer splitContainer;
        private DesignerTransaction resizeTransaction;
        private PropertyDescriptor splitterDistance;
        private Point lastMouseLoc;
        private int splitPosition;

        internal SplitContainerResizeBehavior(Wisej.Web.SplitContainer panel,
                                             SplitContainerDesigner designer,
                                             IServiceProvider serviceProvider)
        {
            this.splitContainer = panel;
            this.serviceProvider = serviceProvider;

            this.behaviorService = serviceProvider.GetService(typeof(BehaviorService)) as BehaviorService;

            // Without a BehaviorService the constructor stops here, leaving splitterDistance null.
            if (behaviorService == null)
                return;

            pushedBehavior = false;

            splitterDistance = TypeDescriptor.GetProperties(this.splitContainer)["SplitterDistance"];
        }

        /// <summary>
        /// Losing capture does nothing; the drag ends only in OnMouseUp.
        /// </summary>
        public override void OnLoseCapture(Glyph g, System.EventArgs e) { }

        public override bool OnMouseDown(Glyph g, MouseButtons button, Point mouseLoc)
        {
            if (button == MouseButtons.Left && g is SplitContainerResizeGlyph)
            {
                // Push so we get events no matter where the mouse moves
                this.pushedBehavior = true;
                behaviorService.PushCaptureBehavior(this);

                // Remember stuff in case we get a drag
                lastMouseLoc = mouseLoc;
                // Every move is measured against this start value and the press location, not
                // against the previous move, so rejected positions never add up.
                this.splitPosition = (int)this.splitterDistance.GetValue(this.splitContainer);

                IDesignerHost designerHost = this.serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
                // With no designer host no transaction is opened, and FinishResize then only
                // reports the change.
                if (designerHost != null)
                    resizeTransaction = designerHost.CreateTransaction(Wisej.Base.SR.GetString("SplitContainerSplitterDistanceChanged"));
            }
            return false;
        }

        public override bool OnMouseMove(Glyph g, MouseButtons button, Point mouseLoc)
        {
            if (this.pushedBehavior)
            {
                if (splitContainer.Orientation == Wisej.Web.Orientation.Vertical)
                {
                    int splitDistance = this.splitPosition;

                    // adjust the drag coordinates if the control is RightToLeft
                    if (splitContainer.RightToLeft == Wisej.Web.RightToLeft.Yes)
                        splitDistance -= (mouseLoc.X - lastMouseLoc.X);
                    else
                        splitDistance += (mouseLoc.X - lastMouseLoc.X);

                    // Example: with a width of 500, SplitterWidth 4 and Panel2MinSize 25, a
                    // distance of 240 is accepted because 500 - 244 = 256 >= 25. A rejected value
                    // leaves the last accepted distance in place.
                    if (splitDistance >= splitContainer.Panel1MinSize &&
                        (splitContainer.Width - (splitDistance + splitContainer.SplitterWidth) >= splitContainer.Panel2MinSize))
                    {
                        splitterDistance.SetValue(splitContainer, splitDistance);
                    }
                }
                else
                {
                    // Horizontal splits use the Y offset and ignore RightToLeft.
                    int adjust = this.splitPosition + mouseLoc.Y - lastMouseLoc.Y;
                    if (adjust >= splitContainer.Panel1MinSize &&
                        (splitContainer.Height - (adjust + splitContainer.SplitterWidth) >= splitContainer.Panel2MinSize))
                    {
                        splitterDistance.SetValue(splitContainer, adjust);
                    }
                }
            }
            return false;
        }

        public override bool OnMouseUp(Glyph g, MouseButtons button)
        {
            if (this.pushedBehavior)
            {
                FinishResize();
            }
            return false;
        }

        private void FinishResize()
        {
            this.pushedBehavior = false;
            behaviorService.PopBehavior(this);

            IComponentChangeService changeService = this.serviceProvider.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (changeService != null && splitterDistance != null)
            {
                // The change is reported with the SplitterDistance member, so listeners see a
                // property-level change on the container.
                changeService.OnComponentChanged(splitContainer, splitterDistance, null, null);
            }

            if (resizeTransaction != null)
            {
                using (resizeTransaction)
                {
                    // Commit closes the transaction opened in OnMouseDown and the using block
                    // disposes it. Clearing the field lets the next drag open a new one.
                    resizeTransaction.Commit();
                }
                resizeTransaction = null;
            }
        }
    }
}

/*
 * Adjusts design-time behaviour for a panel control. It opts out of snap-line alignment while the
 * panel is dragged. It removes padding guides from the snap lines it reports, and refreshes the
 * selection after a drop. Initialize caches the designer host, and OnDragDrop later uses it, so
 * Initialize must run before any drop is handled.
 */
namespace Wisej.Design
{
    using Wisej.Web;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design.Behavior;
    using System.Windows.Forms.ComponentModel;
    using System.Windows.Forms.Design;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Xml.Linq;
    using System.Windows.Forms.PropertyGridInternal;

    internal class FlowPanelDesigner : PanelDesigner
    {
        /// <summary>
        /// Designer host read from the service provider in Initialize; it stays null until then.
        /// </summary>
        private System.ComponentModel.Design.IDesignerHost host;

        #region .: Overrides :.

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            host = (System.ComponentModel.Design.IDesignerHost)GetService(typeof(System.ComponentModel.Design.IDesignerHost));
        }

        public override bool ParticipatesWithSnapLines
        {
            // Returning false tells the designer not to use snap-line alignment when this control
            // is dragged.
            get { return false; }
        }

        public override IList SnapLines
        {
            get
            {
                var lines = (ArrayList)base.SnapLines;
                // Padding lines are gathered here and removed in a second loop because removing
                // items from an ArrayList while a foreach enumerates it throws.
                var tempLines = new ArrayList(4);

                // remove the padding guidelines
                foreach (SnapLine snapline in lines)
                    if (snapline.Filter != null && snapline.Filter.Contains("Padding"))
                        tempLines.Add(snapline);

                foreach (SnapLine snapline in tempLines)
                    lines.Remove(snapline);

                // The base list is changed in place and returned with only the non-padding lines
                // left.
                return lines;
            }
        }


        /// <summary>
        ///  Processes the drop and refreshes the current selection.
        /// </summary>
        /// <param name="de">TheDragEventArgs used in this drag event.</param>
        protected override void OnDragDrop(System.Windows.Forms.DragEventArgs de)
        {
            base.OnDragDrop(de);
            // Runs after the base drop has placed the controls, passing the host cached in
            // Initialize.
            DesignerUtils.RefreshSelection(host);
        }
        #endregion


    }
}

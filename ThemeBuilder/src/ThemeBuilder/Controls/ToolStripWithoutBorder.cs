/*
 * A tool strip whose renderer draws everything the system renderer draws except the outer border.
 * Its Dispose also disposes the overflow drop-down.
 */
using System.Windows.Forms;

namespace Wisej.ThemeBuilder.Controls
{
    internal class ToolStripWithoutBorder : ToolStrip
    {
        public ToolStripWithoutBorder()
        {
            Renderer = new CustomRenderer();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The drop-down is disposed only when it is a ToolStripOverflow; other drop-down
                // types are left alone.
                var dropDown = this.OverflowButton.DropDown as ToolStripOverflow;
                if (dropDown != null)
                    dropDown.Dispose();
            }

            base.Dispose(disposing);
        }

        internal class CustomRenderer : ToolStripSystemRenderer
        {
            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
            {
                // Don't render border
            }
        }
    }
}

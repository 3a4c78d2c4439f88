using System.Drawing;
using System.Windows.Forms;

namespace Wisej.ThemeBuilder.Controls
{
    /// <summary>
    /// Toolbar text box that fills leftover toolbar width, shared equally with the other such
    /// boxes.
    /// </summary>
    class ToolStripSpringTextBox : ToolStripTextBox
    {
        public override Size GetPreferredSize(Size constrainingSize)
        {
            // Use the default size if the text box is on the overflow menu
            // or is on a vertical ToolStrip.
            if (IsOnOverflow || Owner.Orientation == Orientation.Vertical)
                return DefaultSize;

            // Find the width of the Owner minus the width of
            // the overflow button when it is visible.
            var fillWidth = Owner.DisplayRectangle.Width;
            if (Owner.OverflowButton.Visible)
            {
                fillWidth -= Owner.OverflowButton.Width;
                fillWidth -= Owner.OverflowButton.Margin.Horizontal;
            }

            int springBoxCount = 0;      // Number of spingTextBoxes.
            foreach (ToolStripItem item in Owner.Items)
            {
                // Ignore items on the overflow menu.
                if (item.IsOnOverflow)
                    continue;

                if (item is ToolStripSpringTextBox)
                {
                    // Count the springBoxes because available space has to be
                    // split equally between them.
                    springBoxCount++;
                    // Other spring boxes take away only their margins, since their widths are
                    // being worked out here.
                    fillWidth -= item.Margin.Horizontal;
                }
                else
                    fillWidth -= item.Width + item.Margin.Horizontal;
            }

            // Calculate the width based on splitting the remaining space
            // between the springBoxes.
            if (springBoxCount > 1)
                fillWidth /= springBoxCount;

            // If there is not enough remaining space then use the default size.
            if (fillWidth < DefaultSize.Width)
                fillWidth = DefaultSize.Width;

            // Get preferred size for the current font
            Size size = base.GetPreferredSize(constrainingSize);

            // Replace the width.
            size.Width = fillWidth;

            // Return result.
            return size;
        }
    }
}

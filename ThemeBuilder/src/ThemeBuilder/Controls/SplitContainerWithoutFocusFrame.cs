/*
 * Makes a split container unselectable and makes Focused always return false.
 */
using System.Windows.Forms;

namespace Wisej.ThemeBuilder.Controls
{
    class SplitContainerWithoutFocusFrame : SplitContainer
    {
        public SplitContainerWithoutFocusFrame()
        {
            SetStyle(ControlStyles.Selectable, false);
        }

        public override bool Focused => false;
    }
}

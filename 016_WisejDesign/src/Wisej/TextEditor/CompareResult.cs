/*
 * Declares an internal enum with three values: Hidden, Visible and VisibleAndSelected.
 */
using System.Drawing;
using Wisej.Base;
using Wisej.Design;
using Rectangle = System.Drawing.Rectangle;

namespace Wisej.TextEditor
{
    internal enum CompareResult
    {
        Hidden,
        Visible,
        VisibleAndSelected
    }
}

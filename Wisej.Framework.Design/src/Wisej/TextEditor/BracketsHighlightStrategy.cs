/*
 * Declares an internal enum with two values, Strategy1 and Strategy2.
 */
using System.Drawing;
using Wisej.Base;
using Wisej.Design;
using Rectangle = System.Drawing.Rectangle;

namespace Wisej.TextEditor
{
    internal enum BracketsHighlightStrategy
    {
        Strategy1,
        Strategy2
    };
}

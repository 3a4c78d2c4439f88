/*
 * Provides a layout engine that either forwards InitLayout, Layout and GetPreferredSize to a
 * wrapped System.Windows.Forms layout engine or, when built through the protected constructor,
 * leaves them for subclasses to override. Static helpers answer geometry questions during layout:
 * which axis a docked or anchored control stretches on, which edge a ContentAlignment touches, how
 * much of a parent docked children take up, how to inset a rectangle, and how to split a length
 * among children by flex weights. The wrapped engine is set once in the constructor, and one
 * static instance wrapping the table engine is created on first use and then shared.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WindowsLayoutEngine = System.Windows.Forms.Layout.LayoutEngine;

namespace Wisej.Web.Layout
{
    /// <summary>
    /// Wisej.Net compatible layout engine that allows wrapping the Windows.Forms.LayoutEngine in order to modify its behavior. 
    /// </summary>
    public class LayoutEngine : System.Windows.Forms.Layout.LayoutEngine
    {
        /// <summary>
        /// Wrapped engine that the virtual methods forward to; it is null only for instances made
        /// through the protected constructor, in which case Layout returns false, GetPreferredSize
        /// returns Size.Empty and InitLayout does nothing.
        /// </summary>
        private WindowsLayoutEngine @base;

        /// <summary>
        /// Constructor.
        /// </summary>
        protected LayoutEngine()
        {
        }

        internal LayoutEngine(WindowsLayoutEngine layoutEngine)
        {
            // Rejecting null here means every wrapper built by this constructor has an engine to
            // forward to.
            if (layoutEngine == null)
                throw new ArgumentNullException(nameof(layoutEngine));

            this.@base = layoutEngine;
        }

        /// <summary>
        /// Static, so every LayoutEngine instance returns the same cached table wrapper through
        /// TableLayout.
        /// </summary>
        static LayoutEngine _tableLayout;
        internal WindowsLayoutEngine TableLayout
        {
            get
            {
                if (_tableLayout == null)
                {
                    // Built lazily on the first read and reused afterwards.
                    _tableLayout = new LayoutEngine(TableLayoutEngine.Default);
                }
                return _tableLayout;
            }
        }

        /// <summary>
        /// Returns true if the Grid engine cannot expand/shrink children automatically in the width axis, when a child is Stretch-ed.
        /// </summary>
        /// <devdoc>Use it to enforce a given minwidth to siblings for consistent results.</devdoc>
        internal static bool IsWidthDynamic(Control control)
        {
            switch (control.Dock)
            {
                case DockStyle.Top:
                case DockStyle.Bottom:
                case DockStyle.Fill:
                    return true;
            }
            // HasFlag with the combined value needs both Left and Right set, so Left|Top returns
            // false and Left|Right|Top returns true.
            if (control.Anchor.HasFlag(AnchorStyles.Left | AnchorStyles.Right))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true if the Grid engine cannot expand/shrink children automatically in the height axis, when a child is Stretch-ed.
        /// </summary>
        /// <devdoc>Use it to enforce a given minheight to siblings for consistent results.</devdoc>
        internal static bool IsHeightDynamic(Control control)
        {
            switch (control.Dock)
            {
                case DockStyle.Left:
                case DockStyle.Right:
                case DockStyle.Fill:
                    return true;
            }
            // As in IsWidthDynamic, both Top and Bottom must be set for the anchor to count.
            if (control.Anchor.HasFlag(AnchorStyles.Top | AnchorStyles.Bottom))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The four alignment helpers each test one edge, so Middle and Center values match neither
        /// opposite edge and MiddleCenter is false for all four.
        /// </summary>
        internal static bool IsAlignedTop(ContentAlignment alignment)
        {
            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    return true;
            }
            return false;
        }

        internal static bool IsAlignedLeft(ContentAlignment alignment)
        {
            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    return true;
            }
            return false;
        }

        internal static bool IsAlignedRight(ContentAlignment alignment)
        {
            switch (alignment)
            {
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    return true;
            }
            return false;
        }

        internal static bool IsAlignedBottom(ContentAlignment alignment)
        {
            switch (alignment)
            {
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Computes the remaining Padding of the Parent taking into account the existing docked controls.
        /// </summary>
        internal static Padding CalcDockedPadding(Control parent)
        {
            Padding padding = Padding.Empty;
            if (!parent.HasChildren)
            {
                return padding;
            }

            // Use the ClientArea instead, if available. This will account for things like menus and scrollbars that have been docked.
            // Not all controls support it yet (see Form.cs)
            Rectangle clientBounds = parent.ClientArea;
            // An empty ClientArea falls back to the display rectangle, which supplies the width
            // and height for the Right and Bottom cases.
            if (clientBounds.IsEmpty)
            {
                clientBounds = ((System.Windows.Forms.Control)parent).DisplayRectangle;
            }

            // Hidden children, and children docked Fill or None, add nothing; Max keeps the
            // farthest edge when several children share a side.
            foreach (Control child in parent.Controls)
            {
                if (child.Visible)
                {
                    switch (child.Dock)
                    {
                        case DockStyle.Top:
                            // Top and Left use the child's far edge from the parent's origin: a
                            // Top-docked child ending at Bottom 30 gives Top padding 30.
                            padding.Top = Math.Max(padding.Top, child.Bottom);
                            break;

                        case DockStyle.Left:
                            padding.Left = Math.Max(padding.Left, child.Right);
                            break;

                        case DockStyle.Right:
                            // Right and Bottom are measured back from the client size: with width
                            // 300 and a Right-docked child at Left 260, Right padding is 40.
                            padding.Right = Math.Max(padding.Right, clientBounds.Width - child.Left);
                            break;

                        case DockStyle.Bottom:
                            padding.Bottom = Math.Max(padding.Bottom, clientBounds.Height - child.Top);
                            break;
                    }
                }
            }

            return padding;
        }

        /// <summary>
        /// Adjust the <paramref name="rect"/> by subtracting the given <paramref name="padding"/> creating a rectangle inside it.
        /// </summary>
        internal static Rectangle AdjustRect(Rectangle rect, Padding padding)
        {
            rect.X += padding.Left;
            rect.Y += padding.Top;
            // Width and height are clamped at 0, so a 100x50 rect inset by 10 on every side
            // becomes (10,10,80,30), and an inset of 60 gives width 0.
            rect.Width = Math.Max(rect.Width - padding.Horizontal, 0);
            rect.Height = Math.Max(rect.Height - padding.Vertical, 0);
            return rect;
        }

        /// <summary>
        /// Computes the size of the child controls that have been fixed by the flexible sizes provided.
        /// </summary>
        internal static int[] ComuputeFlexSizes(Control[] children, int[] flexs, int available, bool vertical)
        {
            int len = children.Length;
            int[] sizes = new int[len];
            if (len == 0)
            {
                return sizes;
            }

            float total = flexs.Sum();
            float[] ratio = new float[len];
            int[] maxDim = new int[len];
            int[] minDim = new int[len];

            // Only flex children (weight above 0) draw on available; the others keep their current
            // size and are not subtracted.
            int remaining = available;
            for (int i = 0; i < len; i++)
            {
                var child = children[i];
                sizes[i] = vertical ? child.Height : child.Width;

                if (flexs[i] > 0)
                {
                    // A MaximumSize of 0 or less on the axis means no limit; non-flex children
                    // keep maxDim 0, so the grow pass skips them.
                    maxDim[i] = vertical ? (child.MaximumSize.Height <= 0 ? int.MaxValue : child.MaximumSize.Height)
                        : (child.MaximumSize.Width <= 0 ? int.MaxValue : child.MaximumSize.Width);
                    minDim[i] = vertical ? child.MinimumSize.Height : child.MinimumSize.Width;

                    ratio[i] = flexs[i] / total;
                    // Example: flexs [1,3] over 200 gives ratios 0.25 and 0.75 and sizes 50 and
                    // 150; if the first child's maximum is 40, it is clamped and 10 is left over.
                    sizes[i] = (int)Math.Round(available * ratio[i]);
                    sizes[i] = Math.Max(Math.Min(sizes[i], maxDim[i]), minDim[i]);
                    remaining -= sizes[i];
                }
            }

            // grow pass...
            while (remaining > 0)
            {
                var assigned = false;
                for (int i = 0; i < len; i++)
                {
                    if (maxDim[i] == int.MaxValue)
                    {
                        // Each unbounded child takes its ratio of what remains, capped at the
                        // remainder. Continuing the example: Round(7.5) gives 8, then Round(1.5)
                        // gives 2, for final sizes 40 and 160.
                        var elementSize = (int)Math.Min(remaining, Math.Round(remaining * ratio[i]));
                        sizes[i] += elementSize;
                        remaining -= elementSize;

                        assigned |= elementSize > 0;
                        if (remaining <= 0)
                        {
                            break;
                        }
                    }
                }

                // A pass that hands out nothing ends the loop, because a small ratio can round to
                // 0 (remaining 1 times 0.25 rounds to 0). Some space may then stay unassigned.
                if (!assigned)
                {
                    break;
                }
            }

            // shrink pass...
            while (remaining < 0)
            {
                var assigned = false;
                for (int i = 0; i < len; i++)
                {
                    // Only children with no minimum on the axis shrink. Non-flex children also
                    // pass this test, but their ratio 0 makes their step 0.
                    if (minDim[i] == 0)
                    {
                        // minDim is not set.
                        var elementSize = (int)Math.Max(Math.Max(remaining, Math.Round(remaining * ratio[i])), -sizes[i]);
                        sizes[i] += elementSize;
                        remaining -= elementSize;

                        assigned |= elementSize < 0;
                        if (remaining >= 0)
                        {
                            break;
                        }
                    }
                }

                if (!assigned)
                {
                    break;
                }
            }

            return sizes;
        }

        /// <summary>
        /// Performs the layout engine initialization.
        /// </summary>
        /// <param name="child">The child component to be layed out.</param>
        /// <param name="specified">Specifies which dimensions need to be layed out.</param>
        public virtual void InitLayout(object child, BoundsSpecified specified)
        {
            if (@base != null)
            {
                // The value is cast to the System.Windows.Forms BoundsSpecified type that the
                // wrapped engine expects.
                @base.InitLayout(child, (System.Windows.Forms.BoundsSpecified)specified);
            }
        }

        /// <summary>
        /// Actually performs the layout.
        /// </summary>
        public virtual bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {
            // New System.Windows.Forms event args are built from the affected component and
            // property, so the wrapped engine gets its own argument type.
            return @base != null
                && @base.Layout(container, new System.Windows.Forms.LayoutEventArgs(layoutEventArgs.AffectedComponent,
                    layoutEventArgs.AffectedProperty));
        }

        public virtual System.Drawing.Size GetPreferredSize(System.ComponentModel.IComponent component, System.Drawing.Size proposedSize)
        {
            if (@base != null)
            {
                // Forwards through the static helper below, which reaches the wrapped engine's
                // GetPreferredSize by reflection.
                return GetPreferredSize(@base, component, proposedSize);
            }

            return System.Drawing.Size.Empty;
        }

        static Delegate _getPreferredSize;
        internal static System.Drawing.Size GetPreferredSize(System.Windows.Forms.Layout.LayoutEngine layout, System.ComponentModel.IComponent component, System.Drawing.Size proposedSize)
        {
            // The invoker is built once and cached in a static field. Its IArrangedElement
            // parameter type is looked up by name in the System.Windows.Forms assembly rather than
            // referenced directly.
            if (_getPreferredSize == null)
            {
                _getPreferredSize = Core.LambdaUtils.GetFunctionInvoker(typeof(System.Windows.Forms.Layout.LayoutEngine), "GetPreferredSize",
                    new[] { typeof(System.Windows.Forms.Control).Assembly.GetType("System.Windows.Forms.Layout.IArrangedElement"), typeof(System.Drawing.Size) });
            }

            // The engine is passed as the first argument, followed by the component and the
            // proposed size; the result is unboxed to a Size.
            return (System.Drawing.Size)_getPreferredSize.DynamicInvoke(layout, component, proposedSize);
        }
    }
}

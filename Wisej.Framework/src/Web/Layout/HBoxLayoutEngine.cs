/*
 * Arranges a container's visible children in one left-to-right row, using the container's Spacing,
 * HorizontalAlign and VerticalAlign properties and each child's "Panel.FillWeight" and
 * "Panel.AlignY" user data. Layout first stretches each child to the display height within its
 * MinimumSize and MaximumSize. It then subtracts fixed widths, margins and gaps from the display
 * width and passes the remainder, with the fill weights, to ComuputeFlexSizes to get the widths.
 * Next it places the children by a running X offset, shifts the whole row for right or centre
 * alignment and shifts each child vertically. Only at the end does it write all bounds back, and
 * GetPreferredSize measures the same row without placing anything.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace Wisej.Web.Layout
{
    /// <summary>
    /// HBox Layout engine.
    /// </summary>
    internal class HBoxLayoutEngine : LayoutEngine
    {
        #region Private members

        // Instance of the layout object
        private static HBoxLayoutEngine _instance;
        #endregion

        #region Constructors

        // Static thread safe constructor
        static HBoxLayoutEngine()
        {
            _instance = new HBoxLayoutEngine();
        }

        // Private constructor enforces singleton usage
        private HBoxLayoutEngine()
            : base(null)
        {
        }
        #endregion

        #region Public members

        /// <summary>
        /// The one shared engine; it keeps no per-container state, since Layout and
        /// GetPreferredSize work only on locals, so every container can use the same instance.
        /// </summary>
        internal static HBoxLayoutEngine Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Preferred width adds up each visible child's current width, both horizontal margins and
        /// one spacing between neighbours; preferred height is the tallest auto-sized child plus
        /// its vertical margins. Two children 40 and 60 wide with zero margins and spacing 5 give a
        /// width of 105.
        /// </summary>
        public override Size GetPreferredSize(IComponent component, Size proposedSize)
        {
            var container = (Control)component;
            int spacing = GetSpacing(component);
            if (container.HasChildren)
            {
                int maxHeight = 0;
                int width = 0;

                Control[] children = container.Controls.Where(c => c.VisibleInternal).ToArray();
                if (children.Length > 0)
                {
                    for (int i = 0; i < children.Length; i++)
                    {
                        Control child = children[i];

                        Size size = child.Size;
                        var margin = child.Margin;

                        if (child.AutoSize)
                        {
                            // Only auto-sized children report a height; the rest count as 0, so a
                            // fixed child adds only its vertical margins to the height.
                            size.Height = child.GetPreferredSize(size).Height;
                        }
                        else
                        {
                            size.Height = 0;
                        }
                        width += size.Width + margin.Left + margin.Right;
                        // Spacing goes between children only, never after the last one.
                        if (i < children.Length - 1)
                        {
                            width += spacing;
                        }
                        maxHeight = Math.Max(maxHeight, size.Height + margin.Top + margin.Bottom);
                    }

                    proposedSize.Height = maxHeight;
                    proposedSize.Width = width;
                    return proposedSize;
                }
            }

            // With no visible children the base engine decides the size.
            return base.GetPreferredSize(component, proposedSize);
        }

        /// <summary>
        /// Returns the container's AutoSize flag on every path, including when there is nothing to
        /// lay out. Positions are staged in newBounds, so no child moves until the final loop.
        /// </summary>
        public override bool Layout(object component, System.Windows.Forms.LayoutEventArgs layoutEventArgs)
        {
            var container = (Control)component;
            var autoSize = container.AutoSize;
            int spacing = GetSpacing(component);
            var verticalAlign = GetVerticalAlign(container);
            var horizontalAlign = GetHorizontalAlign(component);

            if (!container.HasChildren)
                return autoSize;

            Control[] children = container.Controls.Where(c => c.VisibleInternal).ToArray();

            if (children.Length == 0)
                return autoSize;

            Rectangle displayRectangle = container.DisplayRectangle;

            var offset = new Point(0, 0);

            offset.Y = displayRectangle.Top;
            offset.X = displayRectangle.Left;

            var availableWidth = displayRectangle.Width;
            var availableHeight = displayRectangle.Height;

            float totalFillWeight = 0;
            var spaces = spacing;

            var fillWeights = GetFillWeights(children, out totalFillWeight);
            var newBounds = new Rectangle[children.Length];

            for (int i = 0; i < children.Length; i++)
            {
                var child = children[i];
                var margin = child.Margin;
                newBounds[i] = child.Bounds;

                if (child.AutoSize)
                {
                    // An auto-sized child is measured with a proposed width of 1 and the full
                    // display height, and its Width is set on the control at once, before the
                    // final Bounds assignment.
                    child.Width = child.GetPreferredSize(new Size(1, availableHeight)).Width;
                    newBounds[i].Width = child.Width;
                }

                var minimumSize = child.MinimumSize.Height;
                var maximumSize = child.MaximumSize.Height;

                // Each child is stretched to the display height minus its vertical margins. A
                // non-zero MaximumSize caps it first and a non-zero MinimumSize is applied last,
                // so the minimum wins when the two conflict.
                newBounds[i].Height = availableHeight - margin.Top - margin.Bottom;

                if (maximumSize > 0)
                {
                    newBounds[i].Height = Math.Min(maximumSize, newBounds[i].Height);
                }

                if (minimumSize > 0)
                {
                    newBounds[i].Height = Math.Max(minimumSize, newBounds[i].Height);
                }

                var weight = fillWeights[i];
                // Each pass removes one spacing and both horizontal margins. A child with weight 0
                // also gives up its current width, while weighted children leave theirs in the
                // remainder to be shared.
                availableWidth -= spaces;
                availableWidth -= margin.Left;
                availableWidth -= margin.Right;

                if (weight == 0)
                {
                    availableWidth -= newBounds[i].Width;
                }
            }

            // The loop took one spacing per child, but there is one gap fewer than there are
            // children, so one is added back. Display width 300, three children, spacing 10, no
            // margins and one fixed child 80 wide gives 300 - 30 - 80 + 10 = 200.
            availableWidth += spaces;

            // The last argument false selects the horizontal direction; the vertical engine passes
            // true here.
            int[] computedFlex = ComuputeFlexSizes(children, fillWeights, availableWidth, false);

            // Every child's width, weighted or not, is taken from the returned array.
            for (int i = 0; i < children.Length; i++)
            {
                newBounds[i].Width = computedFlex[i];
            }

            for (int i = 0; i < children.Length; i++)
            {
                var margin = children[i].Margin;
                // X accumulates left margin, width, right margin and spacing, while Y goes back to
                // the display top after each child. With left 0, margins 2, widths 50 and spacing
                // 4, the first child sits at X 2 and the second at X 60.
                offset.Y += margin.Top;
                offset.X += margin.Left;

                newBounds[i].Location = offset;

                offset.Y -= margin.Top;
                offset.X += newBounds[i].Width; // left to right:
                offset.X += margin.Right;
                offset.X += spacing;
            }

            // Right and Center move the whole row by the gap after the last child's right edge
            // and margin. With a display right edge of 300 and a last right edge plus margin of
            // 240, the row moves 60, or 30 when centred; integer division drops an odd pixel.
            if (horizontalAlign != HorizontalAlignment.Left)
            {
                var right = newBounds[children.Length - 1].Right;
                int space = displayRectangle.Right - right - children[children.Length - 1].Margin.Right;

                if (horizontalAlign == HorizontalAlignment.Center)
                {
                    space /= 2;
                }

                for (int i = 0; i < children.Length; i++)
                {
                    newBounds[i].X += space;
                }
            }

            for (int i = 0; i < children.Length; i++)
            {
                var child = children[i];

                // A child's "Panel.AlignY" user data overrides the container's VerticalAlign.
                // Bottom shifts the child by the free height left after its height and margins,
                // and Middle by half of it. Display height 100, child height 60, margins 5 and 5:
                // Bottom moves it 30 and Middle moves it 15.
                VerticalAlignment childVerticalAlign = child.UserData["Panel.AlignY"] ?? verticalAlign;
                if (childVerticalAlign != VerticalAlignment.Top)
                {
                    var margin = child.Margin;
                    int space = displayRectangle.Height - newBounds[i].Height - margin.Top - margin.Bottom;

                    if (childVerticalAlign == VerticalAlignment.Middle)
                    {
                        space /= 2;
                    }

                    newBounds[i].Y += space;
                }
            }

            for (int i = 0; i < children.Length; i++)
            {
                // Bounds are applied only now, after widths, offsets and both alignments are
                // final.
                children[i].Bounds = newBounds[i];
            }

            return autoSize;
        }

        /// <summary>
        /// Returns the spacing value from the component's properties.
        /// </summary>
        private int GetSpacing(object component)
        {
            // The property is looked up by name through TypeDescriptor, so any container exposing
            // Spacing works. A missing property gives 0, while a value that is not an int fails
            // the unboxing cast.
            var pd = TypeDescriptor.GetProperties(component)["Spacing"];
            if (pd != null)
                return (int)pd.GetValue(component);

            return 0;
        }

        /// <summary>
        /// Returns the horizontal alignment of the component's controls. 
        /// The component must implement a HorizontalAlign property.
        /// </summary>
        private HorizontalAlignment GetHorizontalAlign(object component)
        {
            // Without a HorizontalAlign property the row stays left-aligned and is not shifted.
            var pd = TypeDescriptor.GetProperties(component)["HorizontalAlign"];
            if (pd != null)
                return (HorizontalAlignment)pd.GetValue(component);

            return HorizontalAlignment.Left;
        }

        /// <summary>
        /// Returns the vertical alignment of the component's controls.
        /// The component must implement a VerticalAlign property.
        /// </summary>
        private VerticalAlignment GetVerticalAlign(object component)
        {
            // Without a VerticalAlign property children default to Top unless their own
            // "Panel.AlignY" says otherwise.
            var pd = TypeDescriptor.GetProperties(component)["VerticalAlign"];
            if (pd != null)
                return (VerticalAlignment)pd.GetValue(component);

            return VerticalAlignment.Top;
        }

        /// <summary>
        /// Returns the FillWeights from all the children.
        /// </summary>
        private int[] GetFillWeights(Control[] children, out float totalFillWeight)
        {
            totalFillWeight = 0f;
            var weights = new int[children.Length];
            int i = 0;

            foreach (var child in children)
            {
                // get the fillWeight.
                int fillWeight = child.UserData["Panel.FillWeight"] ?? 0;

                // A child without "Panel.FillWeight" user data gets 0, so Layout subtracts its
                // width as fixed instead of sharing the remainder with it.
                weights[i++] = fillWeight;
                totalFillWeight += fillWeight;
            }

            return weights;
        }

        #endregion
    }
}

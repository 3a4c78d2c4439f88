/*
 * Arranges a container's visible children in one top-to-bottom column, using the container's
 * Spacing, HorizontalAlign and VerticalAlign properties and each child's "Panel.FillWeight" and
 * "Panel.AlignX" user data. Layout first stretches each child to the display width within its
 * MinimumSize and MaximumSize. It then subtracts fixed heights, margins and gaps from the display
 * height and passes the remainder, with the weights, to ComuputeFlexSizes to get the heights. Next
 * it stacks the children by a running Y offset, shifts the whole column for bottom or middle
 * alignment and shifts each child horizontally. Only at the end does it write all bounds back, and
 * GetPreferredSize measures the same column without placing anything.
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
    /// VBox Layout engine.
    /// </summary>
    internal class VBoxLayoutEngine : LayoutEngine
    {
        #region Private members

        // Instance of the layout object
        private static VBoxLayoutEngine _instance;
        #endregion

        #region Constructors

        // Static thread safe constructor
        static VBoxLayoutEngine()
        {
            _instance = new VBoxLayoutEngine();
        }

        // Private constructor enforces singleton usage
        private VBoxLayoutEngine()
            : base(null)
        {
        }
        #endregion

        #region Public members

        /// <summary>
        /// The one shared engine; all layout state lives in locals of each call, so every container
        /// can use this instance.
        /// </summary>
        internal static VBoxLayoutEngine Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Only an auto-sized container with visible children is measured here; otherwise the base
        /// engine answers. Preferred height adds up each child's current height, both vertical
        /// margins and one spacing between neighbours, and preferred width is the widest auto-sized
        /// child plus its horizontal margins. Three children 30 high with no margins and spacing 6
        /// give 102.
        /// </summary>
        public override Size GetPreferredSize(IComponent component, Size proposedSize)
        {
            var container = (Control)component;
            int spacing = GetSpacing(container);
            if (container.HasChildren && container.AutoSize)
            {
                int maxWidth = 0;
                int height = 0;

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
                            size.Width = child.GetPreferredSize(size).Width;
                        }
                        else
                        {
                            // A fixed-size child's width counts as 0, so only its horizontal
                            // margins reach maxWidth.
                            size.Width = 0;
                        }
                        height += size.Height + margin.Top + margin.Bottom;

                        // Spacing is added only between neighbours, not after the last child.
                        if (i < children.Length - 1)
                        {
                            height += spacing;
                        }

                        maxWidth = Math.Max(maxWidth, size.Width + margin.Left + margin.Right);
                    }

                    proposedSize.Width = maxWidth;
                    proposedSize.Height = height;

                    return proposedSize;
                }
            }

            return base.GetPreferredSize(component, proposedSize);
        }

        /// <summary>
        /// Returns the container's AutoSize flag on every path. New bounds are staged in an array,
        /// so children keep their old bounds until the final loop.
        /// </summary>
        public override bool Layout(object component, System.Windows.Forms.LayoutEventArgs layoutEventArgs)
        {
            var container = (Control)component;
            var autoSize = container.AutoSize;
            int spacing = GetSpacing(container);
            var verticalAlign = GetVerticalAlign(container);
            var horizontalAlign = GetHorizontalAlign(container);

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
                    // An auto-sized child is measured against the display width with a proposed
                    // height of 1, and its Height is set on the control immediately.
                    child.Height = child.GetPreferredSize(new Size(availableWidth, 1)).Height;
                    newBounds[i].Height = child.Height;
                }

                var minimumSize = child.MinimumSize.Width;
                var maximumSize = child.MaximumSize.Width;

                // Each child is stretched to the display width minus its horizontal margins. A
                // non-zero MinimumSize is applied first and a non-zero MaximumSize last, so here
                // the maximum wins when the two conflict, the reverse of the horizontal engine.
                newBounds[i].Width = availableWidth - margin.Left - margin.Right;

                if (minimumSize > 0)
                {
                    newBounds[i].Width = Math.Max(minimumSize, newBounds[i].Width);
                }

                if (maximumSize > 0)
                {
                    newBounds[i].Width = Math.Min(maximumSize, newBounds[i].Width);
                }

                var weight = fillWeights[i];
                // Each pass removes one spacing and both vertical margins, and only children with
                // weight 0 also give up their current height.
                availableHeight -= spaces;
                availableHeight -= margin.Top;
                availableHeight -= margin.Bottom;

                if (weight == 0)
                {
                    availableHeight -= newBounds[i].Height;
                }
            }

            // One spacing too many was removed, since n children have n - 1 gaps. Display height
            // 400, four children, spacing 8, no margins and two fixed children 50 high each gives
            // 400 - 32 - 100 + 8 = 276.
            availableHeight += spaces;

            // The last argument true selects the vertical direction.
            int[] computedFlex = ComuputeFlexSizes(children, fillWeights, availableHeight, true);
            // Every child's height, fixed or weighted, is taken from the returned array.
            for (int i = 0; i < children.Length; i++)
            {
                newBounds[i].Height = computedFlex[i];
            }

            for (int i = 0; i < children.Length; i++)
            {
                var margin = children[i].Margin;
                // Y accumulates top margin, height, bottom margin and spacing, while X returns to
                // the display left after each child. With top 10, margins 3, heights 40 and
                // spacing 5, the first child sits at Y 13 and the second at Y 64.
                offset.Y += margin.Top;
                offset.X += margin.Left;

                newBounds[i].Location = offset;

                offset.X -= margin.Left;
                offset.Y += newBounds[i].Height; // top to bottom:
                offset.Y += margin.Bottom;
                offset.Y += spacing;
            }

            // Bottom and Middle move the whole column by the gap below the last child's bottom
            // edge and margin. With a display bottom edge of 400 and a last bottom edge plus margin
            // of 310, the column moves 90, or 45 when centred; integer division drops an odd pixel.
            if (verticalAlign != VerticalAlignment.Top)
            {
                var bottom = newBounds[children.Length - 1].Bottom;
                int space = displayRectangle.Bottom - bottom - children[children.Length - 1].Margin.Bottom;

                if (verticalAlign == VerticalAlignment.Middle)
                {
                    space /= 2;
                }

                for (int i = 0; i < children.Length; i++)
                {
                    newBounds[i].Y += space;
                }
            }

            for (int i = 0; i < children.Length; i++)
            {
                var child = children[i];

                // A child's "Panel.AlignX" user data overrides the container's HorizontalAlign.
                // Right shifts the child by the free width left after its width and margins, and
                // Center by half of it. Display width 200, child 150, margins 4 and 6: Right moves
                // it 40 and Center moves it 20.
                HorizontalAlignment childHorizontalAlign = child.UserData["Panel.AlignX"] ?? horizontalAlign;
                if (childHorizontalAlign != HorizontalAlignment.Left)
                {
                    var margin = child.Margin;
                    int space = displayRectangle.Width - newBounds[i].Width - margin.Left - margin.Right;

                    if (childHorizontalAlign == HorizontalAlignment.Center)
                    {
                        space /= 2;
                    }

                    newBounds[i].X += space;
                }
            }

            for (int i = 0; i < children.Length; i++)
            {
                // Bounds are applied only after every position and alignment is settled.
                children[i].Bounds = newBounds[i];
            }

            return autoSize;
        }

        /// <summary>
        /// Returns the spacing value from the component's properties.
        /// </summary>
        private int GetSpacing(object component)
        {
            // The Spacing property is found by name through TypeDescriptor and defaults to 0 when
            // absent; a value that is not an int fails the unboxing cast.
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
            // Without a HorizontalAlign property children default to Left unless their own
            // "Panel.AlignX" says otherwise.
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
            // Without a VerticalAlign property the column stays at the top and is not shifted.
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

                // Missing "Panel.FillWeight" user data means 0, and Layout then treats that
                // child's height as fixed.
                weights[i++] = fillWeight;
                totalFillWeight += fillWeight;
            }

            return weights;
        }
        #endregion
    }
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace Wisej.Web.Layout
{
	/// <summary>
	/// Defines the base layout engine implementation.
	/// </summary>
	[ApiCategory("Containers/LayoutEngine")]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public class LayoutEngine : System.Windows.Forms.Layout.LayoutEngine
	{
		/// <summary>
		/// The base layout engine implementation.
		/// </summary>
		private System.Windows.Forms.Layout.LayoutEngine @base;

		/// <summary>
		/// Retrieves the size of a rectangular area into which a control can be fitted.
		/// </summary>
		internal static Size GetPreferredSize(System.Windows.Forms.Layout.LayoutEngine layout, IComponent component, System.Drawing.Size proposedSize)
		{
			// The component must be one the toolkit can arrange (a control), otherwise the call
			// throws.
			return ToolkitLayout.GetPreferredSize(layout, component, proposedSize);
		}

		/// <summary>
		/// Returns the DefaultLayout instance used by the control.
		/// </summary>
		internal static System.Windows.Forms.Layout.LayoutEngine GetDefaultLayoutEngine()
		{
			return DefaultLayout.Instance;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LayoutEngine"/> class.
		/// </summary>
		protected LayoutEngine() : this(null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LayoutEngine"/> class.
		/// </summary>
		internal LayoutEngine(System.Windows.Forms.Layout.LayoutEngine layoutEngine)
		{
			// With no engine given, the default WinForms layout is used as the base.
			@base = layoutEngine ?? GetDefaultLayoutEngine();
		}

		/// <summary>
		/// Returns whether the control width can be stretched or doesn't vary.
		/// </summary>
		internal static bool IsWidthDynamic(Control control)
		{
			var dock = control.Dock;
			if (dock == DockStyle.Top || dock == DockStyle.Bottom || dock == DockStyle.Fill)
				return true;

			var anchor = control.Anchor;
			// HasFlag with the combined value requires both Left and Right. One side alone is not
			// stretching.
			return anchor.HasFlag(AnchorStyles.Left | AnchorStyles.Right);
		}

		/// <summary>
		/// Returns whether the control height can be stretched or doesn't vary.
		/// </summary>
		internal static bool IsHeightDynamic(Control control)
		{
			var dock = control.Dock;
			if (dock == DockStyle.Left || dock == DockStyle.Right || dock == DockStyle.Fill)
				return true;

			var anchor = control.Anchor;
			// Both Top and Bottom must be set for the height to stretch.
			return anchor.HasFlag(AnchorStyles.Top | AnchorStyles.Bottom);
		}

		/// <summary>
		/// Determines whether the specified alignment is aligned top.
		/// </summary>
		internal static bool IsAlignedTop(ContentAlignment alignment)
		{
			return
				alignment == ContentAlignment.TopLeft ||
				alignment == ContentAlignment.TopCenter ||
				alignment == ContentAlignment.TopRight;
		}

		/// <summary>
		/// Determines whether the specified alignment is aligned left.
		/// </summary>
		internal static bool IsAlignedLeft(ContentAlignment alignment)
		{
			return
				alignment == ContentAlignment.TopLeft ||
				alignment == ContentAlignment.MiddleLeft ||
				alignment == ContentAlignment.BottomLeft;
		}

		/// <summary>
		/// Determines whether the specified alignment is aligned right.
		/// </summary>
		internal static bool IsAlignedRight(ContentAlignment alignment)
		{
			return
				alignment == ContentAlignment.TopRight ||
				alignment == ContentAlignment.MiddleRight ||
				alignment == ContentAlignment.BottomRight;
		}

		/// <summary>
		/// Determines whether the specified alignment is aligned bottom.
		/// </summary>
		internal static bool IsAlignedBottom(ContentAlignment alignment)
		{
			return
				alignment == ContentAlignment.BottomLeft ||
				alignment == ContentAlignment.BottomCenter ||
				alignment == ContentAlignment.BottomRight;
		}
		/// <summary>
		/// Determines whether the specified alignment is aligned center.
		/// </summary>
		internal static bool IsAlignedCenter(ContentAlignment alignment)
		{
			return
				alignment == ContentAlignment.TopCenter ||
				alignment == ContentAlignment.MiddleCenter ||
				alignment == ContentAlignment.BottomCenter;
		}

		/// <summary>
		/// Determines whether the specified alignment is aligned middle.
		/// </summary>
		internal static bool IsAlignedMiddle(ContentAlignment alignment)
		{
			return
				alignment == ContentAlignment.MiddleLeft ||
				alignment == ContentAlignment.MiddleCenter ||
				alignment == ContentAlignment.MiddleRight;
		}

		/// <summary>
		/// Computes the padding to reserve as free space based on the docked children.
		/// </summary>
		internal static Padding CalcDockedPadding(Control parent)
		{
			var mergedPadding = Padding.Empty;
			if (!parent.HasChildren)
				return mergedPadding;

			var displayRectangle = parent.ClientArea;

			// ClientArea will be Empty if the parent control has HandleCreated == false.
			if (displayRectangle.IsEmpty)
			{
				displayRectangle = parent.DisplayRectangle;
			}

			foreach (Control child in parent.Controls)
			{
				// Hidden and embedded children reserve no space.
				if (child.Visible && !child.GetStyle(ControlStyles.Embedded))
				{
					switch (child.Dock)
					{
						case DockStyle.Top:
							// The top reserve is the lowest bottom edge among the top-docked
							// children.
							mergedPadding.Top = Math.Max(mergedPadding.Top, child.Bottom);
							break;

						case DockStyle.Left:
							mergedPadding.Left = Math.Max(mergedPadding.Left, child.Right);
							break;

						case DockStyle.Right:
							// Right and bottom reserves are measured from the far edge of the
							// display area to the docked child's near edge.
							mergedPadding.Right = Math.Max(mergedPadding.Right, displayRectangle.Width - child.Left);
							break;

						case DockStyle.Bottom:
							mergedPadding.Bottom = Math.Max(mergedPadding.Bottom, displayRectangle.Height - child.Top);
							break;
					}
				}
			}

			return mergedPadding;
		}

		/// <summary>
		/// Returns a new rectangle with the padding excluded or zero bounds.
		/// </summary>
		internal static Rectangle AdjustRect(Rectangle rect, Padding padding)
		{
			rect.X += padding.Left;
			rect.Y += padding.Top;
			// Width and height are clamped at 0 when the padding exceeds the rectangle.
			rect.Width = Math.Max(rect.Width - padding.Horizontal, 0);
			rect.Height = Math.Max(rect.Height - padding.Vertical, 0);
			return rect;
		}

		/// <summary>
		/// Computes the size of each child based on the weight of the flex.
		/// </summary>
		internal static int[] ComuputeFlexSizes(Control[] children, int[] flexs, int available, bool vertical)
		{
			var count = children.Length;
			var sizes = new int[count]; // returned value

			if (count == 0)
				return sizes;

			// compute the total flex
			float totalFlex = flexs.Sum();
			var remaining = available;

			// fill the result with the results sizes
			var bm = new float[count]; // benchmarks
			var max = new int[count]; // maximum sizes
			var min = new int[count]; // minimum sizes
			for (int i = 0; i < count; i++)
			{
				var child = children[i];

				// Unweighted children keep their current size and do not draw from remaining,
				// because the caller has already subtracted them from available.
				sizes[i] =
					vertical ?
						child.Height :
						child.Width;

				if (flexs[i] > 0)
				{
					max[i] =
						vertical ?
							(child.MaximumSize.Height > 0 ? child.MaximumSize.Height : int.MaxValue) :
							(child.MaximumSize.Width > 0 ? child.MaximumSize.Width : int.MaxValue);
					min[i] =
						vertical ?
							child.MinimumSize.Height :
							child.MinimumSize.Width;

					// Each weighted child first gets its proportional share. Example: 100 pixels
					// with weights 1 and 3 give 25 and 75. Weight-0 children never reach this
					// division.
					bm[i] = flexs[i] / totalFlex;
					sizes[i] = (int)Math.Round((double)(available * bm[i]));
					// The minimum is applied last, so it wins over a smaller maximum.
					sizes[i] = Math.Max(Math.Min(sizes[i], max[i]), min[i]);

					remaining -= sizes[i];
				}
			}

			// Rounding and clamping can leave pixels unassigned. They are handed out, at least one
			// pixel per weighted child, until none remain or every child is at its maximum.
			while (remaining > 0)
			{
				bool changes = false;
				for (int i = 0; i < count; i++)
				{
					if (flexs[i] > 0)
					{
						// we need at least one pixel.
						var share = (int)Math.Max(1, Math.Min(remaining, Math.Round((double)(remaining * bm[i]))));
						if (sizes[i] < max[i])
						{
							share = Math.Min(share, max[i] - sizes[i]);
							sizes[i] += share;
							remaining -= share;
							changes |= share > 0;
							if (remaining <= 0)
								break;
						}
					}
				}

				// With no progress in a pass, every weighted child is capped, so the loop stops
				// instead of spinning.
				if (!changes)
					break;
			}

			// Minimum sizes can overspend the available space. The excess is taken back from
			// children that are above their minimum.
			while (remaining < 0)
			{
				bool changes = false;
				for (int i = 0; i < count; i++)
				{
					if (flexs[i] > 0)
					{
						// we need at least one pixel.
						var share = (int)Math.Min(-1, Math.Max(remaining, Math.Round((double)(remaining * bm[i]))));
						if (sizes[i] > min[i])
						{
							share = Math.Max(share, min[i] - sizes[i]);
							sizes[i] += share;
							remaining -= share;
							changes |= share < 0;
							if (remaining >= 0)
								break;
						}
					}
				}

				// This stops when every weighted child is at its minimum. The total may then still
				// exceed available.
				if (!changes)
					break;
			}

			return sizes;
		}

		/// <summary>
		/// Scales the size by the specified horizontal and vertical ratios.
		/// </summary>
		internal static Size ScaleSize(Size size, float dx, float dy)
		{
			size.Width = (int)Math.Round((double)(size.Width * dx));
			size.Height = (int)Math.Round((double)(size.Height * dy));

			return size;
		}

		/// <summary>
		/// Returns the union of the two sizes.
		/// </summary>
		internal static Size UnionSizes(Size a, Size b)
		{
			return new Size(
				Math.Max(a.Width, b.Width),
				Math.Max(a.Height, b.Height));
		}

		/// <summary>
		/// Returns intersecting size of the two sizes.
		/// </summary>
		internal static Size IntersectSizes(Size a, Size b)
		{
			return new Size(
				Math.Min(a.Width, b.Width),
				Math.Min(a.Height, b.Height)
			);
		}

		/// <summary>
		/// Initializes the layout behavior of the specified child control.
		/// </summary>
		public virtual void InitLayout(object child, BoundsSpecified specified)
		{
			if (@base != null)
				@base.InitLayout(child, (System.Windows.Forms.BoundsSpecified)specified);
		}

		/// <summary>
		/// Initializes the layout behavior of the specified child control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void InitLayout(object child, System.Windows.Forms.BoundsSpecified specified)
		{
			// This override forwards to the virtual overload so that subclasses only override the
			// Wisej signature.
			InitLayout(child, (BoundsSpecified)specified);
		}

		/// <summary>
		/// Performs the layout of the specified container control.
		/// </summary>
		public virtual bool Layout(object container, LayoutEventArgs layoutEventArgs)
		{
			return @base != null &&
				@base.Layout(
					container,
					new System.Windows.Forms.LayoutEventArgs(layoutEventArgs.AffectedComponent, layoutEventArgs.AffectedProperty));
		}

		/// <summary>
		/// Performs the layout of the specified container control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override bool Layout(object container, System.Windows.Forms.LayoutEventArgs layoutEventArgs)
		{
			// Calls from WinForms are routed into the virtual Layout, so an override in a subclass
			// sees both entry points.
			return this.Layout(container,
				new LayoutEventArgs(layoutEventArgs.AffectedComponent, layoutEventArgs.AffectedProperty));
		}

		/// <summary>
		/// Retrieves the size of a rectangular area into which a control component can be fitted.
		/// </summary>
		public virtual Size GetPreferredSize(IComponent container, Size proposedSize)
		{
			// Without a base engine there is no preferred size, and Empty is returned.
			return @base != null ? GetPreferredSize(@base, container, proposedSize) : Size.Empty;
		}
	}
}

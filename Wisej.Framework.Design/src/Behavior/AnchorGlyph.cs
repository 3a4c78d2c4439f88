/*
 * Draws one of four clickable arrow glyphs that the designer places around a selected Wisej
 * control, one for each anchor edge. Each glyph keeps its bounds, the single edge it stands for,
 * and the AnchorsBehavior that built it. Paint asks that behavior whether the edge is set on the
 * control, and picks the "on" or plain image. Hit testing shows the hand cursor inside the bounds
 * so the behavior's mouse handling can toggle the edge.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.Drawing;
using System.Drawing.Drawing2D;
using AnchorStyles = Wisej.Web.AnchorStyles;
using Wisej.Web.Design;

namespace Wisej.Design.Behavior
{
	internal class AnchorGlyph : System.Windows.Forms.Design.Behavior.Glyph
	{
		/// <summary>
		/// Used for the left and right arrows (7 wide, 11 high); GLYPH_SIZEV is the same size
		/// turned for the top and bottom arrows.
		/// </summary>
		internal static readonly System.Drawing.Size GLYPH_SIZEH = new System.Drawing.Size(7, 11);
		internal static readonly System.Drawing.Size GLYPH_SIZEV = new System.Drawing.Size(11, 7);
		/// <summary>
		/// Gap in pixels that CreateGlyphs leaves between the control's edge and the glyphs.
		/// </summary>
		internal const int GLYPH_DISTANCE = 6; 
		
		private Rectangle bounds;
		private AnchorStyles anchor;
		private AnchorsBehavior behavior;

		internal AnchorGlyph(Rectangle bounds, AnchorStyles anchor, AnchorsBehavior behavior) : base(behavior)
		{
			this.bounds = bounds;
			this.anchor = anchor;
			this.behavior = behavior;
		}

		public AnchorStyles AnchorStyle => this.anchor;

        public override Rectangle Bounds => this.bounds;

        public override Cursor GetHitTest(Point point) => 
			this.bounds.Contains(point) ? Cursors.Hand : null;

		public override void Paint(PaintEventArgs pe)
		{
			Image image = null;
			Graphics graphics = pe.Graphics;
			// The state is read from the control on every paint, so the image changes after
			// ToggleAnchor invalidates.
			if (behavior.HasAnchorStyle(anchor))
			{
				switch (anchor)
				{
					case AnchorStyles.Top:
						image = Resources.anchorUpOnGlyph;
						break;
					case AnchorStyles.Right:
						image = Resources.anchorRightOnGlyph;
						break;
					case AnchorStyles.Bottom: 
						image = Resources.anchorDownOnGlyph;
						break;
					case AnchorStyles.Left: 
						image = Resources.anchorLeftOnGlyph;
						break;
				}
			}
			else
			{
				switch (anchor)
				{
					case AnchorStyles.Top:
						image = Resources.anchorUpGlyph;
						break;
					case AnchorStyles.Right:
						image = Resources.anchorRightGlyph;
						break;
					case AnchorStyles.Bottom: 
						image = Resources.anchorDownGlyph;
						break;
					case AnchorStyles.Left: 
						image = Resources.anchorLeftGlyph;
						break;
				}
			}
			// Stays null for any anchor that is not a single edge, such as a combined value, so
			// nothing is drawn.
			if (image != null)
			{
				graphics.DrawImageUnscaled(image, Bounds);
			}
		}
	}
}

/*
 * Lets the user turn a control's Anchor edges on and off by clicking glyphs in the designer.
 * CreateGlyphs builds four AnchorGlyph objects around a rectangle, and each one points back to
 * this behavior. A left click on one of them makes OnMouseDown toggle that glyph's edge through
 * DesignerUtils.WriteProperty. It then invalidates the behavior service so the glyphs repaint,
 * reading the new state through HasAnchorStyle. The control's Anchor value is the state that
 * painting and toggling both share.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.Windows.Forms;
using AnchorStyles = Wisej.Web.AnchorStyles;
using Wisej.Web.Design;

namespace Wisej.Design.Behavior
{
	internal class AnchorsBehavior : System.Windows.Forms.Design.Behavior.Behavior
	{
		private Wisej.Web.Control control;
		private BehaviorService behaviorService;
		private IServiceProvider serviceProvider;

		internal AnchorsBehavior(Wisej.Web.Control control, IServiceProvider serviceProvider)
		{
			this.control = control;
			this.serviceProvider = serviceProvider;
			this.behaviorService = serviceProvider.GetService(typeof(BehaviorService)) as BehaviorService;
		}

		internal bool HasAnchorStyle(AnchorStyles anchor)
		{
			// True only when every bit of the given value is set; for a single edge, this tells
			// whether that edge is on.
			return (control.Anchor & anchor) == anchor;
		}

		public override bool OnMouseDown(Glyph g, MouseButtons button, Point mouseLoc)
		{
			if (button == MouseButtons.Left)
			{
				AnchorGlyph anchorGlyph = g as AnchorGlyph;
				if (anchorGlyph != null)
				{
					this.ToggleAnchor(anchorGlyph.AnchorStyle);
				}
			}
			// The base handling still runs after the toggle.
			return base.OnMouseDown(g, button, mouseLoc);
		}

		private void ToggleAnchor(AnchorStyles anchor)
		{
			if ((control.Anchor & anchor) == anchor)
			{
				// Clears only the clicked bit: with Top|Left set, clicking Top leaves Left.
				DesignerUtils.WriteProperty<AnchorStyles>(control, "Anchor", control.Anchor & ~anchor);
			}
			else
			{
				DesignerUtils.WriteProperty<AnchorStyles>(control, "Anchor", control.Anchor | anchor);
			}
			this.behaviorService.Invalidate();
		}

		internal Glyph[] CreateGlyphs(Rectangle rect)
		{
			Size GLYPH_SIZEH = AnchorGlyph.GLYPH_SIZEH;
			Size GLYPH_SIZEV = AnchorGlyph.GLYPH_SIZEV;
			List<Glyph> result = new List<Glyph>(4);

			Rectangle rect2 = Rectangle.Empty;

			//top
			rect2 = new Rectangle(rect.Location, GLYPH_SIZEV);
			// Top glyph ends up above the rect: for a rect at (100,50) that is 80 wide, Y =
			// 50-6-3-7 = 34 and X = Math.Round(100+34.5) = 134, since .5 rounds to the even
			// number.
			rect2.Y -= AnchorGlyph.GLYPH_DISTANCE;
			rect2.Y -= GLYPH_SIZEV.Height / 2;
			rect2.Y -= GLYPH_SIZEV.Height;
			rect2.X = (int)Math.Round((double)rect2.X + ((double)(rect.Width - rect2.Width) / 2.0));
			result.Add(new AnchorGlyph(rect2, AnchorStyles.Top, this));

			//bottom
			rect2 = new Rectangle(rect.Location, GLYPH_SIZEV);
			rect2.X = (int)Math.Round((double)rect2.X + ((double)(rect.Width - rect2.Width) / 2.0));
			// Starts flush with the bottom edge, then moves down by 6+3+7, so its top sits 9
			// pixels below rect.Bottom.
			rect2.Y = rect.Bottom - rect2.Height;
			rect2.Y += AnchorGlyph.GLYPH_DISTANCE;
			rect2.Y += GLYPH_SIZEV.Height / 2;
			rect2.Y += GLYPH_SIZEV.Height;
			result.Add(new AnchorGlyph(rect2, AnchorStyles.Bottom, this));

			//right
			rect2 = new Rectangle(rect.Location, GLYPH_SIZEH);
			// X = Right-7+6+11 = Right+10; the extra offset uses the vertical glyph's width of 11.
			rect2.X = rect.Right - rect2.Width;
			rect2.X += AnchorGlyph.GLYPH_DISTANCE;
			rect2.X += GLYPH_SIZEV.Width;
			rect2.Y = (int)Math.Round((double)rect2.Y + ((double)(rect.Height - rect2.Height) / 2.0));
			result.Add(new AnchorGlyph(rect2, AnchorStyles.Right, this));

			//left
			rect2 = new Rectangle(rect.Location, GLYPH_SIZEH);
			// Left glyph spans from X-17 to X-10; with a height of 40 at Y=50, it is centered at Y
			// = Math.Round(64.5) = 64.
			rect2.X -= AnchorGlyph.GLYPH_DISTANCE;
			rect2.X -= GLYPH_SIZEV.Width;
			rect2.Y = (int)Math.Round((double)rect2.Y + ((double)(rect.Height - rect2.Height) / 2.0));
			result.Add(new AnchorGlyph(rect2, AnchorStyles.Left, this));

			return result.ToArray();
		}
	}
}

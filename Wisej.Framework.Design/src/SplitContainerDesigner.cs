using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;
using Wisej.Design.Behavior;

namespace Wisej.Design
{
	/// <summary>
	/// Designer for the SplitContainer: lets the splitter be dragged on the design surface.
	/// </summary>
	internal class SplitContainerDesigner : ParentControlDesigner
	{
		private SplitContainerResizeBehavior resizeBehavior;

		/// <summary>
		/// Adds the splitter's drag glyph to the base glyphs.
		/// </summary>
		public override GlyphCollection GetGlyphs(GlyphSelectionType selectionType)
		{
			var glyphs = base.GetGlyphs(selectionType);

			var splitContainer = this.Control as Wisej.Web.SplitContainer;
			var behaviorService = this.BehaviorService;
			if (splitContainer == null || behaviorService == null || this.IsLocked)
				return glyphs;

			if (this.resizeBehavior == null)
				this.resizeBehavior = new SplitContainerResizeBehavior(splitContainer, this, this.Component.Site);

			// the splitter's rectangle in adorner window coordinates.
			var origin = behaviorService.ControlToAdornerWindow(this.Control);
			var vertical = splitContainer.Orientation == Wisej.Web.Orientation.Vertical;
			var bounds = vertical
				? new Rectangle(origin.X + splitContainer.SplitterDistance, origin.Y, splitContainer.SplitterWidth, splitContainer.Height)
				: new Rectangle(origin.X, origin.Y + splitContainer.SplitterDistance, splitContainer.Width, splitContainer.SplitterWidth);

			glyphs.Add(new SplitContainerResizeGlyph(bounds, vertical ? Cursors.VSplit : Cursors.HSplit, this.resizeBehavior));
			return glyphs;
		}
	}
}

/*
 * Represents one ruler snap line as a glyph whose orientation is fixed at construction by whether
 * the location's X is 0. It hit-tests against a one-pixel band around its location. It paints the
 * line from the ruler edge to the clip edge, with a filled triangle on the ruler side, using a pen
 * and brush shared by all instances. RulerSnapLineBehavior moves it through MoveTo while dragging.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;

namespace Wisej.Design.Behavior
{
    /// <summary>
	/// This glyph draws a horizontal or vertical snap line starting at the ruler,
	/// with a small arrow head on the ruler side, and provides the resize cursors
	/// used to drag the line.
	/// </summary>
	internal class RulerSnapLineGlyph : Glyph
    {
        private const int TOLERANCE = 2;
        public const int HEADER_SIZE = 5;
        private Rectangle bounds;
        private RulerSnapLineBehavior behavior;

        internal RulerSnapLineGlyph(Point location, RulerSnapLineBehavior behavior)
            : base(behavior)
        {
            this.behavior = behavior;

            if (location.X == 0)
                this.bounds = new Rectangle(location, new Size(10000, 1));
            else
                this.bounds = new Rectangle(location, new Size(1, 10000));
        }

        /// <summary>
        /// Shared by every instance; the getters below create the brush and the pen once, on first
        /// use.
        /// </summary>
        private static Color lineColor = ColorTranslator.FromHtml("#4169E1");
        private static Brush _lineBrush;
        private static Brush LineBrush
        {
            get
            {
                if (_lineBrush == null)
                    _lineBrush = new SolidBrush(lineColor);
                return _lineBrush;
            }
        }

        private static Pen _linePen;
        private static Pen LinePen
        {
            get
            {
                if (_linePen == null)
                    _linePen = new Pen(lineColor);
                return _linePen;
            }
        }

        public override Rectangle Bounds { get { return this.bounds; } }

        public override Cursor GetHitTest(Point point)
        {
            Point baseLoc = this.bounds.Location;
            if (point.X > DesignSurfaceDecorator.RulerSize.Width)
            {
                if (point.Y > DesignSurfaceDecorator.RulerSize.Height)
                {
                    // TOLERANCE 2 with a strict comparison matches only points within 1 pixel of
                    // the location. Y is tested first, so SizeNS wins where both tests match.
                    if (Math.Abs(baseLoc.Y - point.Y) < TOLERANCE)
                        return Cursors.SizeNS;
                    if (Math.Abs(baseLoc.X - point.X) < TOLERANCE)
                        return Cursors.SizeWE;
                }
            }

            return null;
        }

        internal void MoveTo(Point point)
        {
            // Only the coordinate across the line changes: a horizontal line keeps X 0 and a
            // vertical line keeps its Y. Paint therefore keeps taking the same branch.
            if (bounds.X == 0)
                this.bounds.Y = point.Y;
            else
                this.bounds.X = point.X;
        }

        #region Rendering
        public override void Paint(PaintEventArgs pe)
        {
            Graphics g = pe.Graphics;
            Point baseLoc = this.bounds.Location;
            if (bounds.X == 0)
            {
                var xStart = DesignSurfaceDecorator.RulerSize.Width;
                g.DrawLine(LinePen, xStart, baseLoc.Y, pe.ClipRectangle.Right, baseLoc.Y);

                int tolerance = HEADER_SIZE;
                var points = new PointF[4];
                // Example: with a ruler 20 wide and the line at Y 100, the triangle is (20,100),
                // (15,105), (15,95), so its tip sits at the ruler edge.
                points[0] = new PointF(xStart, baseLoc.Y);
                points[1] = new PointF(xStart - tolerance, baseLoc.Y + tolerance);
                points[2] = new PointF(xStart - tolerance, baseLoc.Y - tolerance);
                points[3] = new PointF(xStart, baseLoc.Y);
                g.FillPolygon(LineBrush, points);
            }
            else if (bounds.Y == 0)
            {
                var height = DesignSurfaceDecorator.RulerSize.Height;
                g.DrawLine(LinePen, baseLoc.X, height, baseLoc.X, pe.ClipRectangle.Bottom);

                int tolerance = HEADER_SIZE;
                var points = new PointF[4];
                points[0] = new PointF(baseLoc.X, height);
                points[1] = new PointF(baseLoc.X - tolerance, height - tolerance);
                points[2] = new PointF(baseLoc.X + tolerance, height - tolerance);
                points[3] = new PointF(baseLoc.X, height);
                g.FillPolygon(LineBrush, points);
            }
        }
        #endregion
    }
}

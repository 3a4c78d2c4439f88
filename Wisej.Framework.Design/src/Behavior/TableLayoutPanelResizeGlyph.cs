/*
 * Marks a fixed rectangle as a resize area for a table layout row or column. Hit tests inside it
 * return the cursor supplied at construction, and nothing is painted. The glyph also exposes the
 * style it was built for and whether that style is a column or a row.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;

namespace Wisej.Design.Behavior
{

    internal class TableLayoutPanelResizeGlyph : Glyph
    {
        public enum TableLayoutResizeType
        {
            Column,
            Row
        }

        Rectangle bounds;
        Cursor hitTestCursor;
        Wisej.Web.TableLayoutStyle style;
        TableLayoutResizeType type;

        internal TableLayoutPanelResizeGlyph(Rectangle controlBounds,
                                            Wisej.Web.TableLayoutStyle style,
                                             Cursor hitTestCursor,
                                             System.Windows.Forms.Design.Behavior.Behavior behavior)
            : base(behavior)
        {
            this.style = style;
            this.bounds = controlBounds;
            this.hitTestCursor = hitTestCursor;
            // A ColumnStyle gives Column; any other style, including null, gives Row.
            this.type = (style is Wisej.Web.ColumnStyle) ? TableLayoutResizeType.Column : TableLayoutResizeType.Row;
        }

        public override Rectangle Bounds { get { return this.bounds; } }

        public Wisej.Web.TableLayoutStyle Style { get { return style; } }

        public TableLayoutResizeType Type { get { return type; } }

        public override Cursor GetHitTest(Point location)
        {
            if (!this.bounds.Contains(location))
                return null;
            return this.hitTestCursor;
        }

        public override void Paint(PaintEventArgs pe) { }
    }
}

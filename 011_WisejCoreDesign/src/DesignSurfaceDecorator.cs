using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

namespace Wisej.Core.Design {
	internal class DesignSurfaceDecorator {

		#region Fields

		/// <summary>
		/// Ruler resources are static and created on first paint, so all surfaces share one set and
		/// it is never freed.
		/// </summary>
		private static Font RulerFont = null;
		private static Brush RulerBrush = null;
		public static readonly Size RulerSize = new Size(25, 25);
		private ScrollableControl surface;
		private static Image[] RulerBlocks = new Image[2];
		private static Brush RulerBackgroundBrush;
		private static Dictionary<int, Image> GridBlocks = new Dictionary<int, Image>();

		// grid size for the design surface grid.
		private int _gridSize = 25;

		// show or hide the design surface grid.
		private bool _showGrid = true;

		#endregion

		#region Constructors

		public DesignSurfaceDecorator(Control surface) {

			// allow usage also in unit tests by using Control to build the surface.
			this.surface = (ScrollableControl)surface;
			// The cast throws unless the control is a ScrollableControl, since scrolling offsets
			// are needed for painting.
			this.surface.BackColor = GetGridBackgroundColor();

			AttachEventHandlers();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets/Sets the size of the design surface grid.
		/// </summary>
		public int GridSize {
			get {
				return _gridSize;
			}
			set {
				if (_gridSize != value) {
					_gridSize = value;
					this.surface.Refresh();
				}
			}
		}

		/// <summary>
		/// Gets/Sets whether to show or hide the design surface grid.
		/// </summary>
		public bool ShowGrid {
			get {
				return _showGrid;
			}
			set {
				if (_showGrid != value) {
					_showGrid = value;
					this.surface.Refresh();
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Attaches the event handlers.
		/// </summary>
		private void AttachEventHandlers() {
			surface.Paint += new PaintEventHandler(Surface_Paint);
		}

		private void Surface_Paint(object sender, PaintEventArgs e) {
			// draw the design size grid.
			if (ShowGrid)
				DrawGrid(e.Graphics);

			// draw ruler.
			DrawRuler(e.Graphics);
			DrawRulerNumbers(e.Graphics);
		}

		/// <summary>
		/// Draws the design surface grid.
		/// </summary>
		private void DrawGrid(Graphics g) {
			Image block = null;
			// Blocks are cached per grid size and never evicted, so every distinct GridSize keeps
			// a bitmap 10x its size per side.
			if (!GridBlocks.TryGetValue(GridSize, out block))
				block = CreateGridBlock(GridSize);

			// shift the graphics origins depending on the surface scrolling position.
			var scroll = surface.AutoScrollPosition;
			g.TranslateTransform(scroll.X, scroll.Y);

			try {
				var increment = block.Width;
				// AutoScrollPosition is zero or negative, so subtracting it extends the drawn area
				// over the scrolled-away part: width 800 and scroll -300 gives 1100.
				var cx = surface.Width - scroll.X;
				var cy = surface.Height - scroll.Y;

				// Drawing starts after the ruler so the grid never paints under it.
				for (var x = RulerSize.Width; x < cx; x += increment) {
					for (int y = RulerSize.Height; y < cy; y += increment) {
						g.DrawImageUnscaled(block, x, y);
					}
				}

			} finally {
				g.ResetTransform();
			}
		}

		/// <summary>
		/// Draws the horizontal and vertical ruler.
		/// </summary>
		private void DrawRuler(Graphics g) {
			if (RulerBlocks[0] == null)
				CreateRulerBlocks();

			if (RulerBackgroundBrush == null) {
				RulerBackgroundBrush = new SolidBrush(GetRulerBackgroundColor());
			}

			var scroll = surface.AutoScrollPosition;
			g.TranslateTransform(scroll.X, scroll.Y);
			try {
				// draw background, to keep it fixed in the same position.
				g.FillRectangle(RulerBackgroundBrush, new Rectangle(Point.Empty, RulerSize));

				// horizontal ruler.
				var block = RulerBlocks[0];
				var increment = block.Width;
				var cx = surface.Width - scroll.X;
				for (var x = RulerSize.Width; x <= cx; x += increment) {
					g.DrawImageUnscaled(block, x, 0);
				}

				// vertical ruler.
				block = RulerBlocks[1];
				increment = block.Height;
				var cy = surface.Height - scroll.Y;
				for (int y = RulerSize.Height; y <= cy; y += increment) {
					g.DrawImageUnscaled(block, 0, y);
				}
			} finally {
				g.ResetTransform();
			}
		}

		/// <summary>
		/// Draws the values on both ruler.
		/// </summary>
		private void DrawRulerNumbers(Graphics g) {
			if (RulerBlocks[0] == null)
				CreateRulerBlocks();

			if (RulerFont == null)
				RulerFont = GetRulerTextFont();
			if (RulerBrush == null)
				RulerBrush = new SolidBrush(GetRulerTextColor());

			var scroll = surface.AutoScrollPosition;
			g.TranslateTransform(scroll.X, scroll.Y);
			try {
				var cx = surface.Width - scroll.X;

				// Labels every 100 pixels, which matches the long ticks every 20*5 pixels in the
				// ruler blocks.
				for (var x = 0; x <= cx; x += 100) {
					var text = x.ToString();
					g.DrawString(text, RulerFont, RulerBrush, x + RulerSize.Width, 0);
				}
			} finally {
				g.ResetTransform();
			}

			var cy = surface.Height - scroll.Y;
			for (var y = 0; y <= cy; y += 100) {
				// offset origin to have drawing grow downward.
				var text = y.ToString();
				var size = g.MeasureString(text, RulerFont);

				g.TranslateTransform(0, size.Height);
				// Rotating 270 degrees swaps the axes, so the x argument below moves the text
				// vertically (negated) and the y argument moves it horizontally; the scroll
				// offsets are applied by hand because the transform is reset for each label.
				g.RotateTransform(270); // negative y

				g.DrawString(text, RulerFont, RulerBrush,
					-y + 15 - RulerSize.Height - scroll.Y,
					RulerSize.Width - 21 + scroll.X);
				g.ResetTransform();
			}
		}

		/// <summary>
		/// Returns the ruler background color.
		/// </summary>
		private static Color GetRulerBackgroundColor() {
			return Color.Black;
		}

		/// <summary>
		/// Returns the ruler text font.
		/// </summary>
		private static Font GetRulerTextFont() {
			return new Font("Arial", 8.5F, FontStyle.Regular, GraphicsUnit.Point);
		}

		/// <summary>
		/// Returns the ruler lines color.
		/// </summary>
		private static Color GetRulerLinesColor() {
			return ColorTranslator.FromHtml("#7D7D7D");
		}

		/// <summary>
		/// Returns the ruler text color.
		/// </summary>
		private static Color GetRulerTextColor() {
			return ColorTranslator.FromHtml("#C0C0C0");
		}

		/// <summary>
		/// Returns the grid background color.
		/// </summary>
		private static Color GetGridBackgroundColor() {
			return ColorTranslator.FromHtml("#656565");
		}

		/// <summary>
		/// Returns the grid small lines color.
		/// </summary>
		private static Color GetGridSmallLinesColor() {
			return ColorTranslator.FromHtml("#727272");
		}

		/// <summary>
		/// Returns the grid main lines color.
		/// </summary>
		private static Color GetGridMainLinesColor() {
			return ColorTranslator.FromHtml("#848484");
		}

		/// <summary>
		/// Creates the blocks for both rulers.
		/// </summary>
		private static void CreateRulerBlocks() {
			var zeroLine = 0;
			// 500 is a multiple of the 100-pixel major tick, so the tiled blocks line up with the
			// numbers.
			var length = 500;
			var offset = 5;

			// horizontal ruler.
			Image result;

			result = new Bitmap(length, RulerSize.Height);

			using (var g = Graphics.FromImage(result))
			using (var pen = new Pen(GetRulerLinesColor())) {
				var tickLength = RulerSize.Height - 1;
				g.Clear(GetRulerBackgroundColor());

				for (var x = zeroLine; x <= length; x += offset) {
					g.DrawLine(pen, x, tickLength, x, tickLength - 5);
				}

				for (var x = zeroLine; x <= length; x += offset * 5) {
					g.DrawLine(pen, x, tickLength, x, tickLength - 11);
				}

				for (var x = zeroLine; x <= length; x += offset * 20) {
					g.DrawLine(pen, x, tickLength, x, 0);
				}
			}

			RulerBlocks[0] = result;


			// vertical ruler.
			result = new Bitmap(RulerSize.Width, length);

			using (var g = Graphics.FromImage(result))
			using (var pen = new Pen(GetRulerLinesColor())) {
				var tickLength = RulerSize.Width - 1;
				g.Clear(GetRulerBackgroundColor());

				for (var y = zeroLine; y <= length; y += offset) {
					g.DrawLine(pen, tickLength, y, tickLength - 6, y);
				}

				for (var y = zeroLine; y <= length; y += offset * 5) {
					g.DrawLine(pen, tickLength, y, tickLength - 13, y);
				}

				for (var y = zeroLine; y <= length; y += offset * 20) {
					g.DrawLine(pen, tickLength, y, 0, y);
				}
			}

			RulerBlocks[1] = result;
		}


		/// <summary>
		/// Creates the block used to draw the design surface grid.
		/// </summary>
		private static Image CreateGridBlock(int size) {
			var blocksPerSize = 10;
			Image result;

			// A block holds 10x10 grid cells: size 25 gives a 250x250 bitmap, tiled by DrawGrid.
			result = new Bitmap(size * blocksPerSize, size * blocksPerSize);

			// Fine lines every 5 pixels when the size divides by 5, else every 10; size 25 has
			// five fine lines per cell.
			var offset = size % 5 == 0 ? 5 : 10;

			using (var g = Graphics.FromImage(result))
			using (var penMain = new Pen(GetGridMainLinesColor()))
			using (var penSmall = new Pen(GetGridSmallLinesColor())) {
				g.Clear(GetGridBackgroundColor());

				for (int i = 0; i < result.Width; i += offset) {
					// vertical grid.
					g.DrawLine(penSmall, i, 0, i, result.Height);
					// horizontal grid.
					g.DrawLine(penSmall, 0, i, result.Width, i);
				}

				// draw main grid according to the size.
				for (int i = 0; i < blocksPerSize; i++) {
					for (int j = 0; j < blocksPerSize; j++) {
						g.DrawRectangle(penMain, i * size, j * size, size, size);
					}
				}
			}

			GridBlocks[size] = result;

			return result;
		}
		#endregion

	}
}

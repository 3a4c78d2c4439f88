#region Using directives.
///////////////////////////////////////////////////////////////////////////////
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Reflection;
using System.Collections.Generic;
///////////////////////////////////////////////////////////////////////////////
#endregion

namespace Wisej.Design
{
	/// <summary>
	/// Paints a grid over a control.
	/// </summary>
	internal class DesignSurfaceDecorator
	{
		/// <summary>
		/// Font and brushes are shared by every decorator and created on first paint.
		/// </summary>
		private static Font RulerFont = null;
		private static Brush RulerBrush = null;
		private static Brush RulerBackgroundBrush = null;
		public static readonly Size RulerSize = new Size(25, 25);
		/// <summary>
		/// Index 0 holds the horizontal ruler strip and index 1 the vertical one. CreateRulerBlocks
		/// always fills both together.
		/// </summary>
		private static Image[] RulerBlocks = new Image[2];
		/// <summary>
		/// Grid tiles keyed by grid size. Each distinct GridSize value keeps its bitmap for the
		/// rest of the process.
		/// </summary>
		private static Dictionary<int, Image> GridBlocks = new Dictionary<int, System.Drawing.Image>();

		private ScrollableControl surface;

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public DesignSurfaceDecorator(Control surface)
		{
			// The cast throws unless the surface is a ScrollableControl. AutoScrollPosition is
			// needed to line up the grid and rulers with scrolled content.
			this.surface = (ScrollableControl)surface;

			this.surface.BackColor = GetGridBackgroundColor();
			// DoubleBuffered is protected on Control, so it is set through reflection. This avoids
			// flicker when the whole surface repaints.
			SetDoubleBuffered(this.surface, true);

			AttachEventHandlers();
		}

		/// <summary>
		/// Gets or sets the size of the grid blocks.
		/// </summary>
		public int GridSize
		{
			get { return _gridSize; }
			set
			{
				if (_gridSize != value)
				{
					_gridSize = value;
					this.surface.Refresh();
				}
			}
		}
		private int _gridSize = 25;

		/// <summary>
		/// Gets or sets whether to show the grid.
		/// </summary>
		public bool ShowGrid
		{
			get { return _showGrid; }
			set
			{
				if (_showGrid != value)
				{
					_showGrid = value;
					this.surface.Refresh();
				}
			}
		}
		private bool _showGrid = true;

		/// <summary>
		/// Attaches the event handlers.
		/// </summary>
		private void AttachEventHandlers()
		{
			this.surface.Paint += Surface_Paint;
		}

		/// <summary>
		/// Paints the grid.
		/// </summary>
		private void Surface_Paint(object sender, PaintEventArgs e)
		{
			// Numbers are painted after the ruler strips so the text sits on top of them.
			if (ShowGrid)
				DrawGrid(e.Graphics);

			DrawRuler(e.Graphics);
			DrawRulerNumbers(e.Graphics);
		}

		/// <summary>
		/// Set Double buffering
		/// </summary>
		private void SetDoubleBuffered(Control surface, bool value)
		{
			// Reflection failures are swallowed and the surface stays single-buffered.
			try
			{
				if (setDoubleBuffered == null)
				{
					// cache the property info.
					setDoubleBuffered = typeof(Control).GetProperty("DoubleBuffered",
						BindingFlags.Instance | BindingFlags.NonPublic);
				}
				if (setDoubleBuffered != null)
					setDoubleBuffered.SetValue(surface, value);
			}
			catch
			{ }
		}
		private static PropertyInfo setDoubleBuffered;

		/// <summary>
		/// Draws the grid lines in the clip area or the entire surface.
		/// </summary>
		/// <param name="g"></param>
		private void DrawGrid(Graphics g)
		{
			// Tile the surface with a background block.
			Image block = null;
			// On a miss, CreateGridBlock also stores the new tile in GridBlocks.
			if (!GridBlocks.TryGetValue(GridSize, out block))
				block = CreateGridBlock(GridSize);

			var scroll = this.surface.AutoScrollPosition;
			// AutoScrollPosition is negative when scrolled. For example, scrolled 200 px right
			// gives X = -200, so tiles shift left and the loop bound grows to Width + 200 to still
			// cover the visible edge.
			g.TranslateTransform(scroll.X, scroll.Y);

			try
			{
				int width = block.Width;
				int rendererWidth = this.surface.Width - scroll.X;
				int rendererHeight = this.surface.Height - scroll.Y;

				// Tiling starts at RulerSize to leave the 25 px ruler band free. The block is
				// square, so its width is the step on both axes.
				for (int x = RulerSize.Width; x < rendererWidth; x += width)
					for (int y = RulerSize.Height; y < rendererHeight; y += width)
					{
						g.DrawImageUnscaled(block, x, y);
					}
			}
			finally
			{
				// Reset so the next drawing step starts from untransformed coordinates.
				g.ResetTransform();
			}
		}

		/// <summary>
		/// Draws the ruler around the surface.
		/// </summary>
		/// <param name="g"></param>
		private void DrawRuler(Graphics g)
		{
			// Tile the surface with a background block.
			if (RulerBlocks[0] == null)
				CreateRulerBlocks();
			if (RulerBackgroundBrush == null)
				RulerBackgroundBrush = new SolidBrush(GetRulerBackgroundColor());

			var scroll = this.surface.AutoScrollPosition;
			g.TranslateTransform(scroll.X, scroll.Y);

			try
			{
				// Fills the corner square where the two rulers meet.
				g.FillRectangle(RulerBackgroundBrush, new Rectangle(Point.Empty, RulerSize));

				var hblock = RulerBlocks[0];
				var rendererWidth = this.surface.Width - scroll.X;
				for (int x = RulerSize.Width; x <= rendererWidth; x += hblock.Width)
					g.DrawImageUnscaled(hblock, x, 0);
				
				var vblock = RulerBlocks[1];
				var rendererHeight = this.surface.Height - scroll.Y;
				for (int y = RulerSize.Height; y <= rendererHeight; y += vblock.Height)
					g.DrawImageUnscaled(vblock, 0, y);
			}
			finally
			{
				g.ResetTransform();
			}
		}

		/// <summary>
		/// Draws the ruler's numbers on top of the surface and moves them around
		/// according to the ScrollableControl's AutoScrollPosition so that the are
		/// over the Grid in the correct position.
		/// </summary>
		/// <param name="g"></param>
		private void DrawRulerNumbers(Graphics g)
		{
			if (RulerBlocks[0] == null)
				CreateRulerBlocks();

			if (RulerFont == null)
				RulerFont = GetRulerTextFont();

			if (RulerBrush == null)
				RulerBrush = new SolidBrush(GetRulerTextColor());

			var scroll = this.surface.AutoScrollPosition;
			g.TranslateTransform(scroll.X, scroll.Y);

			try
			{
				var rendererWidth = this.surface.Width - scroll.X;
				// One label every 100 px, matching the full-height ticks. The label is shifted by
				// RulerSize.Width because the strip starts after the corner.
				for (int x = 0; x <= rendererWidth; x += 100)
					g.DrawString(x.ToString(), RulerFont, RulerBrush, x + RulerSize.Width, 0);
			}
			finally
			{
				g.ResetTransform();
			}

			{
				var rendererHeight = this.surface.Height - scroll.Y;
				for (int y = 0; y <= rendererHeight; y += 100)
				{
					string text = y.ToString();
					var fsize = g.MeasureString(text, RulerFont);

					// After RotateTransform(270), a drawing point (a, b) lands at screen (b, -a)
					// before the translation. So y = 100 with no scroll puts the label at screen Y
					// = 110 + text height and X = 4. Scroll is added by hand because the earlier
					// transform was reset.
					g.TranslateTransform(0, fsize.Height);
					g.RotateTransform(270);
					g.DrawString(text, RulerFont, RulerBrush, -y + 15 - RulerSize.Height - scroll.Y, RulerSize.Width - 21 + scroll.X);
					// Reset on every pass because translate and rotate accumulate.
					g.ResetTransform();
				}
			}
		}

		#region Drawing And Colors

		private static Color GetRulerBackgroundColor()
		{
			return Color.Black;
		}

		private static Font GetRulerTextFont()
		{
			return new Font("Arial", 8.5f, FontStyle.Regular, GraphicsUnit.Point);
		}

		/// <summary>
		/// Get the color of the ruler's tick lines.
		/// </summary>
		/// <returns></returns>
		private static Color GetRulerLinesColor()
		{
			return ColorTranslator.FromHtml("#7D7D7D");
		}

		private static Color GetRulerTextColor()
		{
			return ColorTranslator.FromHtml("#C0C0C0");
		}

		/// <summary>
		/// Get the background color of the grid.
		/// </summary>
		/// <returns></returns>
		private static Color GetGridBackgroundColor()
		{
			return ColorTranslator.FromHtml("#656565");
		}

		/// <summary>
		/// Get the color of the small grid lines.
		/// </summary>
		/// <returns></returns>
		private static Color GetGridSmallLinesColor()
		{
			return ColorTranslator.FromHtml("#727272");
		}

		/// <summary>
		/// Get the color of the main grid lines.
		/// </summary>
		/// <returns></returns>
		private static Color GetGridMainLinesColor()
		{
			return ColorTranslator.FromHtml("#848484");
		}

		/// <summary>
		/// Creates the cached horizontal and vertical ruler blocks.
		/// </summary>
		private static void CreateRulerBlocks()
		{
			// 500 is a multiple of 5, 25 and 100, so ticks stay aligned across tile seams.
			const int RulerLenght = 500;

			Image blockHorizontal = new Bitmap(RulerLenght, RulerSize.Height);
			using (Graphics g = Graphics.FromImage(blockHorizontal))
			using (Pen linesPen = new Pen(GetRulerLinesColor()))
			{
				int offset = RulerSize.Height - 1;

				g.Clear(GetRulerBackgroundColor());

				// Short ticks every 5 px, medium every 25 and full-height every 100. The offset is
				// the edge facing the grid.
				for (int x = 0; x <= RulerLenght; x += 5)
					g.DrawLine(linesPen, x, offset, x, offset - 5);
				for (int x = 0; x <= RulerLenght; x += 25)
					g.DrawLine(linesPen, x, offset, x, offset - 11);
				for (int x = 0; x <= RulerLenght; x += 100)
					g.DrawLine(linesPen, x, offset, x, 0);
			}

			RulerBlocks[0] = blockHorizontal;

			Image blockVertical = new Bitmap(RulerSize.Width, RulerLenght);
			using (Graphics g = Graphics.FromImage(blockVertical))
			using (Pen linesPen = new Pen(GetRulerLinesColor()))
			{
				int offset = RulerSize.Width - 1;

				g.Clear(GetRulerBackgroundColor());

				for (int y = 0; y <= RulerLenght; y += 5)
					g.DrawLine(linesPen, offset, y, offset - 6, y);
				for (int y = 0; y <= RulerLenght; y += 25)
					g.DrawLine(linesPen, offset, y, offset - 13, y);
				for (int y = 0; y <= RulerLenght; y += 100)
					g.DrawLine(linesPen, offset, y, 0, y);
			}

			RulerBlocks[1] = blockVertical;

		}

		/// <summary>
		/// Creates and caches the block used to tile the grid for the specified size.
		/// </summary>
		private static Image CreateGridBlock(int size)
		{
			const int TessellationSize = 10;

			// The tile holds 10 x 10 cells, so size 25 gives a 250 x 250 bitmap.
			Image block = new Bitmap(size * TessellationSize, size * TessellationSize);

			// Sub-lines are 5 px apart when size is a multiple of 5, otherwise 10. For example,
			// size 25 gives four sub-lines per cell.
			int interpolationSize = size % 5 == 0 ? 5 : 10;

			using (Graphics g = Graphics.FromImage(block))
			using (Pen mainGridLines = new Pen(GetGridMainLinesColor()))
			using (Pen smallGridLines = new Pen(GetGridSmallLinesColor()))
			{
				g.Clear(GetGridBackgroundColor());

				// The block is square, so one loop draws both vertical and horizontal lines.
				for (int x = 0; x < block.Width; x += interpolationSize)
				{
					g.DrawLine(smallGridLines, x, 0, x, block.Height);
					g.DrawLine(smallGridLines, 0, x, block.Width, x);
				}

				// Cell borders are drawn last so they cover the small lines.
				for (int x = 0; x < TessellationSize; x++)
					for (int y = 0; y < TessellationSize; y++)
						g.DrawRectangle(mainGridLines, x * size, y * size, size, size);
			}

			GridBlocks[size] = block;

			return block;
		}

		#endregion
	}
}

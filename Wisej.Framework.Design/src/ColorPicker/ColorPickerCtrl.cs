using System;
using System.Drawing;
using System.Windows.Forms;

namespace Wisej.Design.ColorPicker
{
	/// <summary>
	/// Color picker: a field of hues (left to right) and lightness (top to bottom); a click or a
	/// drag picks the color under the mouse.
	/// </summary>
	internal class ColorPickerCtrl : UserControl
	{
		private Color selectedColor = Color.White;

		public ColorPickerCtrl()
		{
			this.DoubleBuffered = true;
			this.ResizeRedraw = true;
		}

		/// <summary>
		/// Fired when <see cref="SelectedColor"/> changes.
		/// </summary>
		public event EventHandler SelectedColorChanged;

		/// <summary>
		/// The picked color.
		/// </summary>
		public Color SelectedColor
		{
			get { return this.selectedColor; }
			set
			{
				if (this.selectedColor != value)
				{
					this.selectedColor = value;
					Invalidate();
					SelectedColorChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Returns the color at the point of the field.
		/// </summary>
		internal Color ColorAt(Point p)
		{
			var rect = this.ClientRectangle;
			if (rect.Width < 2 || rect.Height < 2)
				return this.selectedColor;

			double hue = 360.0 * Math.Min(Math.Max(p.X, 0), rect.Width - 1) / (rect.Width - 1);
			double lightness = 1.0 - (double)Math.Min(Math.Max(p.Y, 0), rect.Height - 1) / (rect.Height - 1);
			return FromHsl(hue, 1.0, lightness);
		}

		private static Color FromHsl(double h, double s, double l)
		{
			double c = (1 - Math.Abs(2 * l - 1)) * s;
			double x = c * (1 - Math.Abs((h / 60) % 2 - 1));
			double m = l - c / 2;
			double r = 0, g = 0, b = 0;
			if (h < 60) { r = c; g = x; }
			else if (h < 120) { r = x; g = c; }
			else if (h < 180) { g = c; b = x; }
			else if (h < 240) { g = x; b = c; }
			else if (h < 300) { r = x; b = c; }
			else { r = c; b = x; }
			return Color.FromArgb((int)Math.Round((r + m) * 255), (int)Math.Round((g + m) * 255), (int)Math.Round((b + m) * 255));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			var rect = this.ClientRectangle;
			if (rect.Width < 2 || rect.Height < 2)
				return;

			// paints in 4x4 cells, enough for a picker.
			for (int y = 0; y < rect.Height; y += 4)
				for (int x = 0; x < rect.Width; x += 4)
					using (var brush = new SolidBrush(ColorAt(new Point(x, y))))
						e.Graphics.FillRectangle(brush, x, y, 4, 4);

			using (var pen = new Pen(this.selectedColor.GetBrightness() < 0.5 ? Color.White : Color.Black))
				e.Graphics.DrawRectangle(pen, 0, 0, rect.Width - 1, rect.Height - 1);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left)
				this.SelectedColor = ColorAt(e.Location);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (e.Button == MouseButtons.Left)
				this.SelectedColor = ColorAt(e.Location);
		}
	}
}

/*
 * Four sliders (red, green, blue, alpha, each 0–255) and a swatch edit one color. Moving a slider
 * builds a new color from all four sliders and assigns it to SelectedColor, which stores it,
 * writes it back to the sliders and number labels through ShowColor, and raises
 * SelectedColorChanged. The updating flag is on while ShowColor writes the sliders, so the
 * ValueChanged events it causes are ignored.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Wisej.ThemeBuilder.ColorPicker
{
	/// <summary>
	/// Picks a color with red, green, blue and alpha sliders, showing it in a swatch.
	/// </summary>
	internal class ColorPickerCtrl : UserControl
	{
		private readonly TrackBar[] channels = new TrackBar[4];
		private readonly Label[] values = new Label[4];
		private readonly Panel swatch;
		private Color _selectedColor = Color.Black;
		/// <summary>
		/// Without this flag, ShowColor setting red first would fire channel_ValueChanged. That
		/// would build a color from the new red and the old green, blue and alpha, and overwrite
		/// the color being shown.
		/// </summary>
		private bool updating;

		public ColorPickerCtrl()
		{
			var names = new[] { "Red", "Green", "Blue", "Alpha" };
			for (var i = 0; i < 4; i++)
			{
				this.Controls.Add(new Label { Text = names[i], Location = new Point(8, 14 + i * 44), AutoSize = true, BackColor = Color.Transparent });
				this.channels[i] = new TrackBar { Minimum = 0, Maximum = 255, TickFrequency = 16, Location = new Point(60, 8 + i * 44), Width = 200 };
				this.channels[i].ValueChanged += channel_ValueChanged;
				this.values[i] = new Label { Location = new Point(264, 14 + i * 44), AutoSize = true, BackColor = Color.Transparent };
				this.Controls.Add(this.channels[i]);
				this.Controls.Add(this.values[i]);
			}

			this.swatch = new Panel { Location = new Point(8, 190), Size = new Size(290, 40), BorderStyle = BorderStyle.FixedSingle };
			this.swatch.Paint += swatch_Paint;
			this.Controls.Add(this.swatch);
			this.Size = new Size(310, 240);

			ShowColor();
		}

		/// <summary>
		/// Gets or sets the color shown by the sliders.
		/// </summary>
		public Color SelectedColor
		{
			get { return _selectedColor; }
			set
			{
				// An unchanged color returns here, so no repaint or event happens for it.
				if (_selectedColor != value)
				{
					_selectedColor = value;
					ShowColor();
					SelectedColorChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Fired when the color changes.
		/// </summary>
		public event EventHandler SelectedColorChanged;

		private void ShowColor()
		{
			this.updating = true;
			// An empty color shows as opaque black on the sliders (alpha 255). The stored value
			// stays empty.
			var color = _selectedColor.IsEmpty ? Color.Black : _selectedColor;
			var parts = new int[] { color.R, color.G, color.B, color.A };
			for (var i = 0; i < 4; i++)
			{
				this.channels[i].Value = parts[i];
				this.values[i].Text = parts[i].ToString();
			}
			this.updating = false;
			this.swatch.Invalidate();
		}

		private void channel_ValueChanged(object sender, EventArgs e)
		{
			if (this.updating)
				return;

			// FromArgb takes alpha first, so channel 3 (Alpha) comes before channels 0–2 (red,
			// green, blue).
			this.SelectedColor = Color.FromArgb(this.channels[3].Value, this.channels[0].Value, this.channels[1].Value, this.channels[2].Value);
		}

		private void swatch_Paint(object sender, PaintEventArgs e)
		{
			// a checkerboard behind the color shows its transparency.
			var rect = this.swatch.ClientRectangle;
			// Cells are 8 pixels, and a cell is filled when its column plus row index is even. For
			// example, x=8, y=0 gives 1 and stays blank, while x=8, y=8 gives 2 and is filled.
			for (var x = 0; x < rect.Width; x += 8)
				for (var y = 0; y < rect.Height; y += 8)
					if (((x + y) / 8) % 2 == 0)
						e.Graphics.FillRectangle(Brushes.LightGray, x, y, 8, 8);

			// The color is painted over the whole swatch after the squares, so a partly
			// transparent alpha lets the checkerboard show through.
			using (var brush = new SolidBrush(_selectedColor))
				e.Graphics.FillRectangle(brush, rect);
		}
	}
}

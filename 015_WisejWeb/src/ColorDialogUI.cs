/*
 * Edits one color in a form whose saturation pane holds the current value. The constructor copies
 * the owning dialog's title, color and any custom colors into the controls. When the pane's value
 * changes, its handler rewrites the RGB, HSB and hex fields and the new-color preview. The preset
 * pane and each field's Leave handler write their color back into the pane. OK copies the pane's
 * color into the dialog's Color, while Cancel only closes, so the dialog keeps its previous color.
 */
using System;
using Wisej.Web.ColorPicker;

namespace Wisej.Web
{
	/// <summary>
	/// Default user interface of the <see cref="ColorDialog"/>.
	/// </summary>
	internal class ColorDialogUI : Form
	{
		#region Fields

		private ColorDialog colorDialog;
		private System.ComponentModel.IContainer components;
		private SaturationPane saturationPane;
		private GroupBox colorGroupBox;
		private MaskedTextBox brightnessField;
		private MaskedTextBox saturationField;
		private MaskedTextBox hueField;
		private MaskedTextBox blueField;
		private MaskedTextBox greenField;
		private MaskedTextBox redField;
		private MaskedTextBox hexField;
		private Label label3;
		private Label label2;
		private Label label1;
		private GroupBox previewGroupBox;
		private GroupBox presetColorsGroupBox;
		private GroupBox visualGroupBox;
		private Label newPreviewPanel;
		private Label oldPreviewPanel;
		private Button buttonOK;
		private Button buttonCancel;

		internal PresetPane presetColorsPane;

		#endregion

		#region Constructors

		public ColorDialogUI()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Chains to the parameterless constructor so the controls exist before Value and
		/// PresetColors are assigned. A null CustomColors leaves the preset pane's own colors in
		/// place.
		/// </summary>
		public ColorDialogUI(ColorDialog colorDialog) : this()
		{
			this.colorDialog = colorDialog;
			this.Text = colorDialog.Title;
			this.Value = colorDialog.Color;
			if (colorDialog.CustomColors != null)
				this.presetColorsPane.PresetColors = colorDialog.CustomColors;
		}

		#endregion

		/// <summary>
		/// No separate field backs this: the saturation pane is the only store of the current
		/// color.
		/// </summary>
		internal System.Drawing.Color Value
		{
			get { return this.saturationPane.Value; }
			set { this.saturationPane.Value = value; }
		}

		private void saturationPane_ValueChanged(object sender, System.EventArgs e)
		{
			System.Drawing.Color color = this.Value;
			this.redField.Text = color.R.ToString();
			this.greenField.Text = color.G.ToString();
			this.blueField.Text = color.B.ToString();
			int[] hsb = RGBToHSB(color.R, color.G, color.B);
			this.hueField.Text = hsb[0].ToString();
			this.saturationField.Text = hsb[1].ToString();
			this.brightnessField.Text = hsb[2].ToString();
			this.hexField.Text = System.Drawing.ColorTranslator.ToHtml(color);
			this.newPreviewPanel.BackColor = color;
		}

		private void presetColorsPane_ValueChanged(object sender, System.EventArgs e)
		{
			this.saturationPane.Value = this.presetColorsPane.Value;
		}

		/// <summary>
		/// Captures the color at show time, so the old preview stays fixed while the new preview
		/// follows edits.
		/// </summary>
		private void ColorDialogUI_Load(object sender, System.EventArgs e)
		{
			this.oldPreviewPanel.BackColor = this.Value;
		}

		/// <summary>
		/// Fields the user only tabbed through are skipped via Modified. A value such as 300 is
		/// clamped to 255 and written back. Text that does not parse clears the field and leaves
		/// the color unchanged. Only the sender's channel is replaced, and FromArgb(r, g, b) makes
		/// the result opaque.
		/// </summary>
		private void rgbField_Leave(object sender, System.EventArgs e)
		{
			int newValue = 0;
			MaskedTextBox field = (MaskedTextBox)sender;
			if (!field.Modified)
				return;
			if (int.TryParse(field.Text, out newValue))
			{
				newValue = System.Math.Max(0, System.Math.Min(255, newValue));
				field.Text = newValue.ToString();
				System.Drawing.Color color = this.Value;
				byte r = color.R;
				byte g = color.G;
				byte b = color.B;
				if (field == this.redField)
					r = (byte)newValue;
				else if (field == this.greenField)
					g = (byte)newValue;
				else if (field == this.blueField)
					b = (byte)newValue;
				color = System.Drawing.Color.FromArgb(r, g, b);
				this.Value = color;
			}
			else
				field.Text = "";
		}

		/// <summary>
		/// The other two HSB components come from rounding the current color, so a round trip can
		/// shift it slightly. For example, (255,128,0) reads as 30/100/100, and rebuilding gives
		/// (255,127,0). A hue of 360 wraps to red inside HSBToRGB.
		/// </summary>
		private void hsbField_Leave(object sender, System.EventArgs e)
		{
			int newValue = 0;
			MaskedTextBox field = (MaskedTextBox)sender;
			if (!field.Modified)
				return;

			if (int.TryParse(field.Text, out newValue))
			{
				System.Drawing.Color color = this.Value;
				int[] hsb = RGBToHSB(color.R, color.G, color.B);
				if (field == this.hueField)
				{
					hsb[0] = System.Math.Max(0, System.Math.Min(360, newValue));
					field.Text = hsb[0].ToString();
				}
				else if (field == this.saturationField)
				{
					hsb[1] = System.Math.Max(0, System.Math.Min(100, newValue));
					field.Text = hsb[1].ToString();
				}
				else if (field == this.brightnessField)
				{
					hsb[2] = System.Math.Max(0, System.Math.Min(100, newValue));
					field.Text = hsb[2].ToString();
				}
				// HSBToRGB returns 0xRRGGBB with no alpha byte, so the alpha is set to 255 to
				// keep the color opaque.
				color = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(HSBToRGB(hsb[0], hsb[1], hsb[2])));
				this.Value = color;
			}
			else
				field.Text = "";
		}

		/// <summary>
		/// The mask supplies the six characters without '#', so it is prefixed before parsing. Any
		/// parse exception is swallowed, leaving Value unchanged and the typed text in place.
		/// </summary>
		private void hexField_Leave(object sender, System.EventArgs e)
		{
			MaskedTextBox field = (MaskedTextBox)sender;
			if (!field.Modified)
				return;
			try
			{
				this.Value = System.Drawing.ColorTranslator.FromHtml("#" + field.Text);
			}
			catch { }
		}

		/// <summary>
		/// Returns hue 0-360, saturation 0-100 and brightness 0-100 as rounded integers. Grays get
		/// saturation 0, which forces hue 0. For (255,128,0), max is 255 and min is 0, so
		/// brightness and saturation are 100. Red is the maximum, so h = 1 - 0.498 = 0.502, and
		/// 0.502/6*360 rounds to 30.
		/// </summary>
		private static int[] RGBToHSB(int r, int g, int b)
		{
			/*
			 *	0-360
			 *	0-100
			 *	0-100
			 */
			double h, s, v;

			double fR = (double)r;
			double fG = (double)g;
			double fB = (double)b;

			double maximum = (fR > fG ? fR : fG);
			if (fB > maximum)
				maximum = fB;

			double minimum = (fR < fG ? fR : fG);
			if (fB < minimum)
				minimum = fB;

			// brightness (or value)
			v = maximum / 255.0;

			// saturation
			if (maximum != 0)
				s = (maximum - minimum) / maximum;
			else
				s = 0.0;

			// hue
			if (s == 0.0)
				h = 0.0;
			else
			{
				double fDelta = (maximum - fR) / (maximum - minimum);
				double fGamma = (maximum - fG) / (maximum - minimum);
				double fBeta = (maximum - fB) / (maximum - minimum);
				if (fR == maximum) h = fBeta - fGamma;
				else if (fG == maximum) h = 2.0 + fDelta - fBeta;
				else h = 4.0 + fGamma - fDelta;
				h /= 6.0;
				if (h < 0) h += 1.0;
			}

			return new int[] { (int)System.Math.Round(h * 360.0), (int)System.Math.Round(s * 100.0), (int)System.Math.Round(v * 100.0) };
		}
		/// <summary>
		/// Packs the result as 0xRRGGBB with no alpha. Hue at or above 360 wraps by modulo, and
		/// saturation or brightness above 100 is capped. Negative inputs are not clamped here; the
		/// callers clamp them. For (30,100,100), fH*6 = 0.5 picks sector 0 with f = 0.5, so t =
		/// floor(255*0.5) = 127, giving (255,127,0).
		/// </summary>
		private static int HSBToRGB(double h, double s, double b)
		{
			// Notes: All hsb values are expected to be within certain ranges
			// h : 0.0 to 360.0 (Technically 359.999...)
			// s : 0.0 to 100.0
			// b : 0.0 to 100.0

			// if h == 1.0 then make it 0.0

			double fH = (h / 360.0);
			double fS = (s / 100.0);
			double fV = (b / 100.0);

			if (fH >= 1.0) fH %= 1.0;
			if (fS > 1.0) fS = 1.0;
			if (fV > 1.0) fV = 1.0;

			double fR = 0.0;
			double fG = 0.0;
			double fB = 0.0;

			// Each channel is floored rather than rounded, so results can fall one step below the
			// RGB that produced the HSB values.
			double fMax = Math.Floor(255.0 * fV);

			if (fS == 0.0)
			{
				fR = fMax;
				fG = fMax;
				fB = fMax;
			}
			else
			{
				fH *= 6.0;

				double i = Math.Floor(fH);
				double f = fH - i;

				double fp = Math.Floor(fMax * (1.0 - fS));
				double fq = Math.Floor(fMax * (1.0 - (fS * f)));
				double ft = Math.Floor(fMax * (1.0 - (fS * (1.0 - f))));

				switch ((int)i)
				{
					case 0:
						fR = fMax;
						fG = ft;
						fB = fp;
						break;
					case 1:
						fR = fq;
						fG = fMax;
						fB = fp;
						break;
					case 2:
						fR = fp;
						fG = fMax;
						fB = ft;
						break;
					case 3:
						fR = fp;
						fG = fq;
						fB = fMax;
						break;
					case 4:
						fR = ft;
						fG = fp;
						fB = fMax;
						break;
					case 5:
						fR = fMax;
						fG = fp;
						fB = fq;
						break;
				}
			}

			return ((int)fR << 16) | ((int)fG << 8) | (int)fB;
		}

		/// <summary>
		/// The button's DialogResult is OK, so this assignment is what commits the edited color
		/// back to the dialog.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			this.colorDialog.Color = this.Value;
			this.Close();
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.colorGroupBox = new Wisej.Web.GroupBox();
			this.brightnessField = new Wisej.Web.MaskedTextBox();
			this.saturationField = new Wisej.Web.MaskedTextBox();
			this.hueField = new Wisej.Web.MaskedTextBox();
			this.blueField = new Wisej.Web.MaskedTextBox();
			this.greenField = new Wisej.Web.MaskedTextBox();
			this.redField = new Wisej.Web.MaskedTextBox();
			this.hexField = new Wisej.Web.MaskedTextBox();
			this.label3 = new Wisej.Web.Label();
			this.label2 = new Wisej.Web.Label();
			this.label1 = new Wisej.Web.Label();
			this.previewGroupBox = new Wisej.Web.GroupBox();
			this.newPreviewPanel = new Wisej.Web.Label();
			this.oldPreviewPanel = new Wisej.Web.Label();
			this.presetColorsGroupBox = new Wisej.Web.GroupBox();
			this.presetColorsPane = new Wisej.Web.ColorPicker.PresetPane();
			this.visualGroupBox = new Wisej.Web.GroupBox();
			this.saturationPane = new Wisej.Web.ColorPicker.SaturationPane();
			this.buttonOK = new Wisej.Web.Button();
			this.buttonCancel = new Wisej.Web.Button();
			this.colorGroupBox.SuspendLayout();
			this.previewGroupBox.SuspendLayout();
			this.presetColorsGroupBox.SuspendLayout();
			this.visualGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// colorGroupBox
			// 
			this.colorGroupBox.Controls.Add(this.brightnessField);
			this.colorGroupBox.Controls.Add(this.saturationField);
			this.colorGroupBox.Controls.Add(this.hueField);
			this.colorGroupBox.Controls.Add(this.blueField);
			this.colorGroupBox.Controls.Add(this.greenField);
			this.colorGroupBox.Controls.Add(this.redField);
			this.colorGroupBox.Controls.Add(this.hexField);
			this.colorGroupBox.Controls.Add(this.label3);
			this.colorGroupBox.Controls.Add(this.label2);
			this.colorGroupBox.Controls.Add(this.label1);
			this.colorGroupBox.Location = new System.Drawing.Point(20, 94);
			this.colorGroupBox.Name = "colorGroupBox";
			this.colorGroupBox.Size = new System.Drawing.Size(224, 133);
			this.colorGroupBox.TabIndex = 1;
			this.colorGroupBox.Text = "Details";
			// 
			// brightnessField
			// 
			this.brightnessField.HidePromptOnLeave = true;
			this.brightnessField.Location = new System.Drawing.Point(158, 91);
			this.brightnessField.Mask = "999";
			this.brightnessField.Name = "brightnessField";
			this.brightnessField.Size = new System.Drawing.Size(35, 22);
			this.brightnessField.TabIndex = 9;
			this.brightnessField.TextMaskFormat = Wisej.Web.MaskFormat.ExcludePromptAndLiterals;
			this.brightnessField.Leave += new System.EventHandler(this.hsbField_Leave);
			// 
			// saturationField
			// 
			this.saturationField.HidePromptOnLeave = true;
			this.saturationField.Location = new System.Drawing.Point(117, 91);
			this.saturationField.Mask = "999";
			this.saturationField.Name = "saturationField";
			this.saturationField.Size = new System.Drawing.Size(35, 22);
			this.saturationField.TabIndex = 8;
			this.saturationField.TextMaskFormat = Wisej.Web.MaskFormat.ExcludePromptAndLiterals;
			this.saturationField.Leave += new System.EventHandler(this.hsbField_Leave);
			// 
			// hueField
			// 
			this.hueField.HidePromptOnLeave = true;
			this.hueField.Location = new System.Drawing.Point(76, 91);
			this.hueField.Mask = "999";
			this.hueField.Name = "hueField";
			this.hueField.Size = new System.Drawing.Size(35, 22);
			this.hueField.TabIndex = 7;
			this.hueField.TextMaskFormat = Wisej.Web.MaskFormat.ExcludePromptAndLiterals;
			this.hueField.Leave += new System.EventHandler(this.hsbField_Leave);
			// 
			// blueField
			// 
			this.blueField.HidePromptOnLeave = true;
			this.blueField.Location = new System.Drawing.Point(158, 63);
			this.blueField.Mask = "999";
			this.blueField.Name = "blueField";
			this.blueField.Size = new System.Drawing.Size(35, 22);
			this.blueField.TabIndex = 5;
			this.blueField.TextMaskFormat = Wisej.Web.MaskFormat.ExcludePromptAndLiterals;
			this.blueField.Leave += new System.EventHandler(this.rgbField_Leave);
			// 
			// greenField
			// 
			this.greenField.HidePromptOnLeave = true;
			this.greenField.Location = new System.Drawing.Point(117, 63);
			this.greenField.Mask = "999";
			this.greenField.Name = "greenField";
			this.greenField.Size = new System.Drawing.Size(35, 22);
			this.greenField.TabIndex = 4;
			this.greenField.TextMaskFormat = Wisej.Web.MaskFormat.ExcludePromptAndLiterals;
			this.greenField.Leave += new System.EventHandler(this.rgbField_Leave);
			// 
			// redField
			// 
			this.redField.HidePromptOnLeave = true;
			this.redField.Location = new System.Drawing.Point(76, 63);
			this.redField.Mask = "999";
			this.redField.Name = "redField";
			this.redField.Size = new System.Drawing.Size(35, 22);
			this.redField.TabIndex = 3;
			this.redField.TextMaskFormat = Wisej.Web.MaskFormat.ExcludePromptAndLiterals;
			this.redField.Leave += new System.EventHandler(this.rgbField_Leave);
			// 
			// hexField
			// 
			this.hexField.HidePromptOnLeave = true;
			this.hexField.Location = new System.Drawing.Point(76, 31);
			this.hexField.Mask = ">AAAAAA";
			this.hexField.Name = "hexField";
			this.hexField.Size = new System.Drawing.Size(117, 22);
			this.hexField.TabIndex = 1;
			this.hexField.TextAlign = Wisej.Web.HorizontalAlignment.Center;
			this.hexField.TextMaskFormat = Wisej.Web.MaskFormat.ExcludePromptAndLiterals;
			this.hexField.Leave += new System.EventHandler(this.hexField_Leave);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(19, 97);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(35, 17);
			this.label3.TabIndex = 6;
			this.label3.Text = "HSB";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(19, 65);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(37, 17);
			this.label2.TabIndex = 2;
			this.label2.Text = "RGB";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(19, 33);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(43, 17);
			this.label1.TabIndex = 0;
			this.label1.Text = "Hex #";
			// 
			// previewGroupBox
			// 
			this.previewGroupBox.Controls.Add(this.newPreviewPanel);
			this.previewGroupBox.Controls.Add(this.oldPreviewPanel);
			this.previewGroupBox.Location = new System.Drawing.Point(20, 233);
			this.previewGroupBox.Name = "previewGroupBox";
			this.previewGroupBox.Size = new System.Drawing.Size(224, 85);
			this.previewGroupBox.TabIndex = 2;
			this.previewGroupBox.Text = "Preview (Old/New)";
			// 
			// newPreviewPanel
			// 
			this.newPreviewPanel.BorderStyle = Wisej.Web.BorderStyle.Solid;
			this.newPreviewPanel.Location = new System.Drawing.Point(113, 32);
			this.newPreviewPanel.Name = "newPreviewPanel";
			this.newPreviewPanel.Size = new System.Drawing.Size(80, 38);
			this.newPreviewPanel.TabIndex = 1;
			// 
			// oldPreviewPanel
			// 
			this.oldPreviewPanel.BorderStyle = Wisej.Web.BorderStyle.Solid;
			this.oldPreviewPanel.Location = new System.Drawing.Point(19, 32);
			this.oldPreviewPanel.Name = "oldPreviewPanel";
			this.oldPreviewPanel.Size = new System.Drawing.Size(80, 38);
			this.oldPreviewPanel.TabIndex = 0;
			// 
			// presetColorsGroupBox
			// 
			this.presetColorsGroupBox.Controls.Add(this.presetColorsPane);
			this.presetColorsGroupBox.Location = new System.Drawing.Point(20, 16);
			this.presetColorsGroupBox.Name = "presetColorsGroupBox";
			this.presetColorsGroupBox.Size = new System.Drawing.Size(224, 72);
			this.presetColorsGroupBox.TabIndex = 0;
			this.presetColorsGroupBox.Text = "Preset Colors";
			// 
			// presetColorsPane
			// 
			this.presetColorsPane.Location = new System.Drawing.Point(19, 23);
			this.presetColorsPane.Name = "presetColorsPane";
			this.presetColorsPane.TabIndex = 0;
			this.presetColorsPane.ValueChanged += new System.EventHandler(this.presetColorsPane_ValueChanged);
			// 
			// visualGroupBox
			// 
			this.visualGroupBox.Controls.Add(this.saturationPane);
			this.visualGroupBox.Location = new System.Drawing.Point(266, 16);
			this.visualGroupBox.Name = "visualGroupBox";
			this.visualGroupBox.Size = new System.Drawing.Size(339, 302);
			this.visualGroupBox.TabIndex = 3;
			this.visualGroupBox.Text = "Visual Picker";
			// 
			// saturationPane
			// 
			this.saturationPane.Location = new System.Drawing.Point(16, 21);
			this.saturationPane.Name = "saturationPane";
			this.saturationPane.TabIndex = 0;
			this.saturationPane.ValueChanged += new System.EventHandler(this.saturationPane_ValueChanged);
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = Wisej.Web.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(417, 334);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(91, 31);
			this.buttonOK.TabIndex = 4;
			this.buttonOK.Text = "&OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = Wisej.Web.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(514, 334);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(91, 31);
			this.buttonCancel.TabIndex = 5;
			this.buttonCancel.Text = "&Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// ColorDialogUI
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
			this.AutoScaleMode = Wisej.Web.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(624, 384);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.visualGroupBox);
			this.Controls.Add(this.presetColorsGroupBox);
			this.Controls.Add(this.previewGroupBox);
			this.Controls.Add(this.colorGroupBox);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ColorDialogUI";
			this.ShowInTaskbar = false;
			this.Text = "Color Dialog";
			this.Load += new System.EventHandler(this.ColorDialogUI_Load);
			this.colorGroupBox.ResumeLayout(false);
			this.colorGroupBox.PerformLayout();
			this.previewGroupBox.ResumeLayout(false);
			this.presetColorsGroupBox.ResumeLayout(false);
			this.presetColorsGroupBox.PerformLayout();
			this.visualGroupBox.ResumeLayout(false);
			this.visualGroupBox.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}

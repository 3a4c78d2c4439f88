/*
 * Lets the user pick a color with a saturation pane, preset swatches and RGB, HSB and hex text
 * fields, and shows the starting color next to the new one. The saturation pane's Value holds the
 * current color. Field Leave handlers and preset changes write to it, and its ValueChanged handler
 * rewrites every field and the new preview. The ColorDialog constructor copies the title, color
 * and custom colors in. OK copies Value back to the dialog's Color, while Cancel just closes.
 */
namespace Wisej.Web;

using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;
using Wisej.Web.ColorPicker;

[ApiCategory("Common Dialogs")]
internal class ColorDialogUI : Form {

	private ColorDialog colorDialog;

	private System.ComponentModel.IContainer components = null;

	private ColorPicker.SaturationPane saturationPane;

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

	public ColorDialogUI() {
		InitializeComponent();
	}

	/// <summary>
	/// Chains to this() so every control exists before Value and the preset colors are assigned.
	/// </summary>
	public ColorDialogUI(ColorDialog colorDialog) : this() {
		this.colorDialog = colorDialog;

		// set the form properties.
		this.Text = colorDialog.Title;

		// Set before the form loads, so the Load handler records this starting color as the old
		// preview.
		this.Value = colorDialog.Color;
		if (colorDialog.CustomColors != null) {
			this.presetColorsPane.PresetColors = colorDialog.CustomColors;
		}
	}

	internal System.Drawing.Color Value {
		get { return this.saturationPane.Value; }
		set { this.saturationPane.Value = value; this.newPreviewPanel.BackColor = value; }
	}

	private void saturationPane_ValueChanged(object sender, System.EventArgs e) {
		System.Drawing.Color temp = Value;

		redField.Text = temp.R.ToString();
		greenField.Text = temp.G.ToString();
		blueField.Text = temp.B.ToString();

		int[] hsb = RGBToHSB(temp.R, temp.G, temp.B);
		hueField.Text = hsb[0].ToString();
		saturationField.Text = hsb[1].ToString();
		brightnessField.Text = hsb[2].ToString();

		hexField.Text = System.Drawing.ColorTranslator.ToHtml(temp);
		this.newPreviewPanel.BackColor = temp;
	}

	private void presetColorsPane_ValueChanged(object sender, System.EventArgs e) {
		this.saturationPane.Value = this.presetColorsPane.Value;
	}

	private void ColorDialogUI_Load(object sender, System.EventArgs e) {
		// Fixes the old preview at the color held when the form loads; later edits only recolor
		// the new preview.
		oldPreviewPanel.BackColor = Value;
	}

	private void rgbField_Leave(object sender, System.EventArgs e) {
		int value = 0;
		TextBoxBase tb = (TextBoxBase)sender;

		// Leaving a field the user did not edit does nothing, so no value is parsed and written
		// back.
		if (!tb.Modified)
			return;

		if (Int32.TryParse(tb.Text, out value)) {
			// Out-of-range input is clamped and shown as clamped, so 300 becomes 255 and -5
			// becomes 0.
			value = Math.Max(0, Math.Min(255, value));
			tb.Text = value.ToString();

			System.Drawing.Color temp = Value;
			byte r = temp.R;
			byte g = temp.G;
			byte b = temp.B;

			if (tb == redField) r = (byte)value;
			else if (tb == greenField) g = (byte)value;
			else if (tb == blueField) b = (byte)value;

			temp = System.Drawing.Color.FromArgb(r, g, b);
			Value = temp;
		}
		else {
			// Unparsable text empties the field and leaves the color unchanged.
			tb.Text = "";
		}
	}

	private void hsbField_Leave(object sender, System.EventArgs e) {
		int value = 0;
		TextBoxBase tb = (TextBoxBase)sender;

		if (!tb.Modified)
			return;

		if (Int32.TryParse(tb.Text, out value)) {

			System.Drawing.Color temp = Value;
			// The two components not being edited are recomputed from the current color as rounded
			// integers.
			int[] hsb = RGBToHSB(temp.R, temp.G, temp.B);

			if (tb == hueField) {
				hsb[0] = Math.Max(0, Math.Min(360, value));
				tb.Text = hsb[0].ToString();
			}
			else if (tb == saturationField) {
				hsb[1] = Math.Max(0, Math.Min(100, value));
				tb.Text = hsb[1].ToString();
			}
			else if (tb == brightnessField) {
				hsb[2] = Math.Max(0, Math.Min(100, value));
				tb.Text = hsb[2].ToString();
			}

			// HSBToRGB returns a packed 0xRRGGBB value with alpha zero, so the outer FromArgb
			// makes the color opaque.
			temp = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(HSBToRGB(hsb[0], hsb[1], hsb[2])));
			Value = temp;
		}
		else {
			tb.Text = "";
		}
	}

	private void hexField_Leave(object sender, System.EventArgs e) {
		TextBoxBase tb = (TextBoxBase)sender;

		if (!tb.Modified)
			return;

		try {
			// The '#' is prepended because the mask format strips literals from Text. Text
			// FromHtml rejects is ignored and keeps the current color.
			Value = System.Drawing.ColorTranslator.FromHtml("#" + tb.Text);
		}
		catch {
			return;
		}
	}

	/// <summary>
	/// Returns hue in degrees 0–360 and saturation and brightness in 0–100. Example: (255,128,0)
	/// gives brightness 100 and saturation 100; red is the maximum, so hue = (1 − 0.498)/6 ≈
	/// 0.0837, which becomes 30.
	/// </summary>
	private static int[] RGBToHSB(int r, int g, int b) {
		double hue, saturation, brightness;
		double var_Min;
		double R = (double)r;
		double G = (double)g;
		double B = (double)b;

		double var_Max = (R > G) ? R : G;
		if (B > var_Max) var_Max = B;

		var_Min = (R < G) ? R : G;
		if (B < var_Min) var_Min = B;

		brightness = var_Max / 255.0;
		// Black has a maximum of zero, so saturation is set to zero to avoid dividing by it. Every
		// gray then gets hue 0.
		if (var_Max != 0.0) {
			saturation = (var_Max - var_Min) / var_Max;
		}
		else {
			saturation = 0.0;
		}
		if (saturation == 0.0) {
			hue = 0;
		}
		else {
			double delMax = (var_Max - R) / (var_Max - var_Min);
			double delG = (var_Max - G) / (var_Max - var_Min);
			double delB = (var_Max - B) / (var_Max - var_Min);
			if (R == var_Max) {
				hue = delB - delG;
			}
			else if (G == var_Max) {
				hue = 2.0 + delMax - delB;
			}
			else {
				hue = 4.0 + delG - delMax;
			}
			hue /= 6.0;
			// Hue goes negative when red is the maximum and blue exceeds green, so it wraps into
			// 0–1.
			if (hue < 0) {
				hue += 1;
			}
		}

		return new int[] { (int)Math.Round(hue * 360.0), (int)Math.Round(saturation * 100.0), (int)Math.Round(brightness * 100.0) };
	}

	private static int HSBToRGB(double h, double s, double b) {
		double R = 0d;
		double G = 0d;
		double B = 0d;
		double hue = h / 360.0;
		double saturation = s / 100.0;
		double brightness = b / 100.0;

		// A hue of 360 wraps to 0 and so falls in the red sector.
		if (hue >= 1) hue %= 1;
		if (saturation > 1) saturation = 1;
		if (brightness > 1) brightness = 1;

		if (saturation == 0) {
			// HSB values = From 0 to 1
			// RGB results = From 0 to 255                
			double grayscale = Math.Floor(255.0 * brightness);
			R = G = B = grayscale;
		}
		else {
			hue = hue * 6.0;

			// i selects one of six 60° sectors, and f is the position within it. Example: h=30,
			// s=100, b=100 gives i=0 and f=0.5, so R=255, G=floor(255·0.5)=127 and B=0. This
			// differs by one from the 128 that produced hue 30.
			double i = Math.Floor(hue);
			double f = hue - i;
			double aa = Math.Floor(Math.Floor(255.0 * brightness) * (1.0 - saturation));
			double bb = Math.Floor(Math.Floor(255.0 * brightness) * (1.0 - (saturation * f)));
			double cc = Math.Floor(Math.Floor(255.0 * brightness) * (1.0 - (saturation * (1.0 - f))));

			switch ((int)i) {
				case 0:
					R = Math.Floor(255.0 * brightness);
					G = cc;
					B = aa;
					break;
				case 1:
					R = bb;
					G = Math.Floor(255.0 * brightness);
					B = aa;
					break;
				case 2:
					R = aa;
					G = Math.Floor(255.0 * brightness);
					B = cc;
					break;
				case 3:
					R = aa;
					G = bb;
					B = Math.Floor(255.0 * brightness);
					break;
				case 4:
					R = cc;
					G = aa;
					B = Math.Floor(255.0 * brightness);
					break;
				case 5:
					R = Math.Floor(255.0 * brightness);
					G = aa;
					B = bb;
					break;
			}
		}

		// RGB range between 0 - 255
		return (int)R << 16 | (int)G << 8 | (int)B;
	}

	private void buttonOK_Click(object sender, System.EventArgs e) {
		// Only OK copies the color back; Cancel leaves the dialog's Color as it was.
		this.colorDialog.Color = Value;
		this.Close();
	}

	private void buttonCancel_Click(object sender, System.EventArgs e) {
		this.Close();
	}

	protected override void Dispose(bool disposing) {
		if (disposing && components != null) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds the controls with layout from resources. The RGB, HSB and hex fields each share a
	/// Leave handler by group.
	/// </summary>
	private void InitializeComponent() {
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorDialogUI));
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
		this.presetColorsPane = new PresetPane();
		this.visualGroupBox = new Wisej.Web.GroupBox();
		this.saturationPane = new SaturationPane();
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
		resources.ApplyResources(this.colorGroupBox, "colorGroupBox");
		this.colorGroupBox.Name = "colorGroupBox";
		// 
		// brightnessField
		// 
		this.brightnessField.HidePromptOnLeave = true;
		resources.ApplyResources(this.brightnessField, "brightnessField");
		this.brightnessField.Name = "brightnessField";
		this.brightnessField.TextMaskFormat = Wisej.Web.MaskFormat.ExcludePromptAndLiterals;
		this.brightnessField.Leave += new System.EventHandler(this.hsbField_Leave);
		// 
		// saturationField
		// 
		this.saturationField.HidePromptOnLeave = true;
		resources.ApplyResources(this.saturationField, "saturationField");
		this.saturationField.Name = "saturationField";
		this.saturationField.TextMaskFormat = Wisej.Web.MaskFormat.ExcludePromptAndLiterals;
		this.saturationField.Leave += new System.EventHandler(this.hsbField_Leave);
		// 
		// hueField
		// 
		this.hueField.HidePromptOnLeave = true;
		resources.ApplyResources(this.hueField, "hueField");
		this.hueField.Name = "hueField";
		this.hueField.TextMaskFormat = Wisej.Web.MaskFormat.ExcludePromptAndLiterals;
		this.hueField.Leave += new System.EventHandler(this.hsbField_Leave);
		// 
		// blueField
		// 
		this.blueField.HidePromptOnLeave = true;
		resources.ApplyResources(this.blueField, "blueField");
		this.blueField.Name = "blueField";
		this.blueField.TextMaskFormat = Wisej.Web.MaskFormat.ExcludePromptAndLiterals;
		this.blueField.Leave += new System.EventHandler(this.rgbField_Leave);
		// 
		// greenField
		// 
		this.greenField.HidePromptOnLeave = true;
		resources.ApplyResources(this.greenField, "greenField");
		this.greenField.Name = "greenField";
		this.greenField.TextMaskFormat = Wisej.Web.MaskFormat.ExcludePromptAndLiterals;
		this.greenField.Leave += new System.EventHandler(this.rgbField_Leave);
		// 
		// redField
		// 
		this.redField.HidePromptOnLeave = true;
		resources.ApplyResources(this.redField, "redField");
		this.redField.Name = "redField";
		this.redField.TextMaskFormat = Wisej.Web.MaskFormat.ExcludePromptAndLiterals;
		this.redField.Leave += new System.EventHandler(this.rgbField_Leave);
		// 
		// hexField
		// 
		this.hexField.HidePromptOnLeave = true;
		resources.ApplyResources(this.hexField, "hexField");
		this.hexField.Name = "hexField";
		this.hexField.TextAlign = Wisej.Web.HorizontalAlignment.Center;
		this.hexField.TextMaskFormat = Wisej.Web.MaskFormat.ExcludePromptAndLiterals;
		this.hexField.Leave += new System.EventHandler(this.hexField_Leave);
		// 
		// label3
		// 
		resources.ApplyResources(this.label3, "label3");
		this.label3.Name = "label3";
		// 
		// label2
		// 
		resources.ApplyResources(this.label2, "label2");
		this.label2.Name = "label2";
		// 
		// label1
		// 
		resources.ApplyResources(this.label1, "label1");
		this.label1.Name = "label1";
		// 
		// previewGroupBox
		// 
		this.previewGroupBox.Controls.Add(this.newPreviewPanel);
		this.previewGroupBox.Controls.Add(this.oldPreviewPanel);
		resources.ApplyResources(this.previewGroupBox, "previewGroupBox");
		this.previewGroupBox.Name = "previewGroupBox";
		// 
		// newPreviewPanel
		// 
		this.newPreviewPanel.BorderStyle = Wisej.Web.BorderStyle.Solid;
		resources.ApplyResources(this.newPreviewPanel, "newPreviewPanel");
		this.newPreviewPanel.Name = "newPreviewPanel";
		// 
		// oldPreviewPanel
		// 
		this.oldPreviewPanel.BorderStyle = Wisej.Web.BorderStyle.Solid;
		resources.ApplyResources(this.oldPreviewPanel, "oldPreviewPanel");
		this.oldPreviewPanel.Name = "oldPreviewPanel";
		// 
		// presetColorsGroupBox
		// 
		this.presetColorsGroupBox.Controls.Add(this.presetColorsPane);
		resources.ApplyResources(this.presetColorsGroupBox, "presetColorsGroupBox");
		this.presetColorsGroupBox.Name = "presetColorsGroupBox";
		// 
		// presetColorsPane
		// 
		resources.ApplyResources(this.presetColorsPane, "presetColorsPane");
		this.presetColorsPane.Name = "presetColorsPane";
		this.presetColorsPane.ValueChanged += new System.EventHandler(this.presetColorsPane_ValueChanged);
		// 
		// visualGroupBox
		// 
		this.visualGroupBox.Controls.Add(this.saturationPane);
		resources.ApplyResources(this.visualGroupBox, "visualGroupBox");
		this.visualGroupBox.Name = "visualGroupBox";
		// 
		// saturationPane
		// 
		resources.ApplyResources(this.saturationPane, "saturationPane");
		this.saturationPane.Name = "saturationPane";
		this.saturationPane.ValueChanged += new System.EventHandler(this.saturationPane_ValueChanged);
		// 
		// buttonOK
		// 
		this.buttonOK.DialogResult = Wisej.Web.DialogResult.OK;
		resources.ApplyResources(this.buttonOK, "buttonOK");
		this.buttonOK.Name = "buttonOK";
		this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
		// 
		// buttonCancel
		// 
		this.buttonCancel.DialogResult = Wisej.Web.DialogResult.Cancel;
		resources.ApplyResources(this.buttonCancel, "buttonCancel");
		this.buttonCancel.Name = "buttonCancel";
		this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
		// 
		// ColorDialogUI
		// 
		this.AcceptButton = this.buttonOK;
		resources.ApplyResources(this, "$this");
		this.AutoScaleMode = Wisej.Web.AutoScaleMode.Font;
		this.CancelButton = this.buttonCancel;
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
		this.Load += new System.EventHandler(this.ColorDialogUI_Load);
		this.colorGroupBox.ResumeLayout(false);
		this.colorGroupBox.PerformLayout();
		this.previewGroupBox.ResumeLayout(false);
		this.presetColorsGroupBox.ResumeLayout(false);
		this.visualGroupBox.ResumeLayout(false);
		this.ResumeLayout(false);

	}
}

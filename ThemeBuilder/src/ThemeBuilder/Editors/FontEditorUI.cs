/*
 * Edits a font value in one of two modes: a definition panel (family, size, bold, italic,
 * decoration, live preview) or a list of the theme's fonts. The context constructor chooses the
 * list for properties whose type isn't Font, and Load switches back to the panel whenever the
 * value is a DynamicObject. SelectedFont gives back the input unchanged unless the dialog closed
 * with OK. With OK it gives the picked name or a definition rebuilt by BuildDefinition. Web font
 * sources and weight live in fields, are edited through FontEditorUISources, and reach the value
 * only through BuildDefinition.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Wisej.Core;

namespace Wisej.ThemeBuilder.Editors
{
	/// <summary>
	/// Edits a font: a font definition of the theme (family, size, bold, italic, decoration and
	/// web font sources), or, for a style or property that names a theme font, the choice of
	/// one of the theme's fonts.
	/// </summary>
	internal class FontEditorUI : Form
	{
		private object _selectedFont;
		/// <summary>
		/// True shows the theme font list instead of the definition panel. The parameterless
		/// constructor leaves it false.
		/// </summary>
		private bool _pickThemeFont;

		private Panel definitionPanel;
		private TextBox family;
		private NumericUpDown size;
		private CheckBox bold;
		private CheckBox italic;
		private ComboBox decoration;
		private Button buttonSources;
		private Label preview;
		private FontList themeFonts;
		private Button btnOk;
		private Button btnCancel;

		// web font values edited in FontEditorUISources.
		private string[] sources;
		private object weight;

		public FontEditorUI()
		{
			InitializeComponent();
		}

		public FontEditorUI(ITypeDescriptorContext context) : this()
		{
			// a font entry of the theme is a definition; any other property refers to a theme font.
			var descriptor = context?.PropertyDescriptor as Descriptors.ThemePropertyDescriptor;
			// A null context or a descriptor of another class also gives false, meaning definition
			// mode.
			_pickThemeFont = descriptor != null && descriptor.Type != ThemePropertyType.Font;
		}

		/// <summary>
		/// Gets or sets the font: a definition object, or the name of a theme font.
		/// </summary>
		public object SelectedFont
		{
			get
			{
				// Any result other than OK returns the value exactly as it was given.
				if (this.DialogResult != DialogResult.OK)
					return _selectedFont;

				if (_pickThemeFont)
					return string.IsNullOrEmpty(this.themeFonts.SelectedFont) ? _selectedFont : this.themeFonts.SelectedFont;

				return BuildDefinition();
			}
			set { _selectedFont = value; }
		}

		private void FontEditorUI_Load(object sender, EventArgs e)
		{
			// a definition object is always edited as a definition.
			if (_selectedFont is DynamicObject)
				_pickThemeFont = false;

			// Exactly one of the two views is visible.
			this.definitionPanel.Visible = !_pickThemeFont;
			this.themeFonts.Visible = _pickThemeFont;

			if (_pickThemeFont)
			{
				this.themeFonts.ShowThemeFonts = true;
				this.themeFonts.SelectedFont = _selectedFont as string;
			}
			else
			{
				LoadDefinition(_selectedFont as DynamicObject);
			}

			ThemeBuilder.RestoreDialogBounds(this);
		}

		private void FontEditorUI_FormClosing(object sender, FormClosingEventArgs e)
		{
			ThemeBuilder.SaveDialogBounds(this);
		}

		private void LoadDefinition(DynamicObject font)
		{
			font = font ?? new DynamicObject();

			var families = font["family"] as Array;
			// An array such as ["Arial", "sans-serif"] becomes "Arial, sans-serif". A single value
			// is converted as is, and a missing one becomes empty text.
			this.family.Text = families == null ? Convert.ToString(font["family"]) : string.Join(", ", families.Cast<object>());
			// A missing size defaults to 13. The size is clamped to the control's 1–400 range,
			// because NumericUpDown throws on an out-of-range Value; for example, 500 becomes 400.
			this.size.Value = Math.Max(this.size.Minimum, Math.Min(this.size.Maximum, Convert.ToDecimal(font["size"] ?? 13, CultureInfo.InvariantCulture)));
			this.bold.Checked = Equals(font["bold"], true);
			this.italic.Checked = Equals(font["italic"], true);
			this.decoration.SelectedItem = font["decoration"] as string ?? "none";
			// A decoration that isn't one of the three items leaves nothing selected, so "none" is
			// selected instead.
			if (this.decoration.SelectedIndex < 0)
				this.decoration.SelectedIndex = 0;

			this.sources = font["sources"] as string[];
			this.weight = font["weight"];
			UpdatePreview();
		}

		/// <summary>
		/// Builds the edited definition on a copy of the original, so keys this dialog doesn't
		/// show are kept.
		/// </summary>
		private DynamicObject BuildDefinition()
		{
			var font = (_selectedFont as DynamicObject)?.Clone() ?? new DynamicObject();

			// "Arial, , sans-serif" becomes ["Arial", "sans-serif"]. Empty text gives an empty
			// array, not null, so the key is kept.
			font["family"] = this.family.Text.Split(',').Select(o => o.Trim()).Where(o => o.Length > 0).ToArray();
			font["size"] = (int)this.size.Value;
			// Unchecked or "none" values become null so the cleanup below removes the key rather
			// than storing false.
			font["bold"] = this.bold.Checked ? (object)true : null;
			font["italic"] = this.italic.Checked ? (object)true : null;
			font["decoration"] = (string)this.decoration.SelectedItem == "none" ? null : this.decoration.SelectedItem;
			font["sources"] = this.sources != null && this.sources.Length > 0 ? this.sources : null;
			font["weight"] = this.weight;

			// ToArray takes the names first, so deleting doesn't change the sequence being
			// enumerated.
			foreach (var name in font.Where(o => o.Value == null).Select(o => o.Name).ToArray())
				font.Delete(name);

			return font;
		}

		private void UpdatePreview()
		{
			try
			{
				// Only the first family is previewed. Empty text falls back to the dialog's own
				// font name.
				var name = this.family.Text.Split(',')[0].Trim();
				var style = (this.bold.Checked ? FontStyle.Bold : FontStyle.Regular)
					| (this.italic.Checked ? FontStyle.Italic : FontStyle.Regular)
					| ((string)this.decoration.SelectedItem == "underline" ? FontStyle.Underline : FontStyle.Regular)
					| ((string)this.decoration.SelectedItem == "line-through" ? FontStyle.Strikeout : FontStyle.Regular);

				// Pixel units match the "Size (px)" label.
				this.preview.Font = new Font(name.Length > 0 ? name : this.Font.Name, (float)this.size.Value, style, GraphicsUnit.Pixel);
			}
			catch
			{
				// If the font can't be created, the preview shows the dialog's own font.
				this.preview.Font = this.Font;
			}
		}

		private void buttonSources_Click(object sender, EventArgs e)
		{
			using (var dialog = new FontEditorUISources())
			{
				dialog.FamilyName = this.family.Text.Split(',')[0].Trim();
				dialog.Sources = this.sources;
				dialog.FontWeight = this.weight == null ? null : Convert.ToString(this.weight, CultureInfo.InvariantCulture);
				dialog.FontStyle = this.italic.Checked ? "italic" : null;

				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					// the family named for the sources leads the list.
					var rest = this.family.Text.Split(',').Skip(1).Select(o => o.Trim()).Where(o => o.Length > 0);
					this.family.Text = string.Join(", ", new[] { dialog.FamilyName }.Concat(rest));
					this.sources = dialog.Sources;
					// "bold" from the dialog is stored as 700.
					this.weight = ParseWeight(dialog.FontWeight);
					this.italic.Checked = dialog.FontStyle == "italic";
					UpdatePreview();
				}
			}
		}

		/// <summary>
		/// "normal" is 400 and "bold" 700, as in CSS; numbers are kept.
		/// </summary>
		private static object ParseWeight(string weight)
		{
			if (string.IsNullOrEmpty(weight))
				return null;
			if (weight == "normal")
				return 400;
			if (weight == "bold")
				return 700;
			// "600" becomes the number 600. Any other text stays a string.
			if (int.TryParse(weight, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value))
				return value;
			return weight;
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			ThemeUtils.SetCaptionColor(this.Handle);
		}

		private void InitializeComponent()
		{
			this.definitionPanel = new Panel { Name = "definitionPanel", Dock = DockStyle.Fill };
			this.family = new TextBox { Name = "family", Location = new Point(100, 12), Width = 250 };
			this.size = new NumericUpDown { Name = "size", Location = new Point(100, 44), Width = 80, Minimum = 1, Maximum = 400, Value = 13 };
			this.bold = new CheckBox { Name = "bold", Text = "Bold", Location = new Point(100, 76), AutoSize = true };
			this.italic = new CheckBox { Name = "italic", Text = "Italic", Location = new Point(180, 76), AutoSize = true };
			this.decoration = new ComboBox { Name = "decoration", Location = new Point(100, 104), Width = 150, DropDownStyle = ComboBoxStyle.DropDownList };
			this.decoration.Items.AddRange(new object[] { "none", "underline", "line-through" });
			this.buttonSources = new Button { Name = "buttonSources", Text = "Web Font Sources...", Location = new Point(100, 136), Size = new Size(150, 26) };
			this.preview = new Label { Name = "preview", Text = "AaBbCc 0123", Location = new Point(12, 172), Size = new Size(338, 60), BorderStyle = BorderStyle.FixedSingle, TextAlign = ContentAlignment.MiddleCenter };
			this.definitionPanel.Controls.AddRange(new Control[] {
				new Label { Text = "Family:", Location = new Point(12, 15), AutoSize = true },
				new Label { Text = "Size (px):", Location = new Point(12, 47), AutoSize = true },
				new Label { Text = "Decoration:", Location = new Point(12, 107), AutoSize = true },
				this.family, this.size, this.bold, this.italic, this.decoration, this.buttonSources, this.preview });

			this.themeFonts = new FontList { Name = "themeFonts", Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false, Visible = false };

			var buttons = new Panel { Dock = DockStyle.Bottom, Height = 40 };
			this.btnOk = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Size = new Size(75, 26), Location = new Point(194, 7) };
			this.btnCancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Size = new Size(75, 26), Location = new Point(275, 7) };
			buttons.Controls.Add(this.btnOk);
			buttons.Controls.Add(this.btnCancel);

			this.family.TextChanged += (s, e) => UpdatePreview();
			this.size.ValueChanged += (s, e) => UpdatePreview();
			this.bold.CheckedChanged += (s, e) => UpdatePreview();
			this.italic.CheckedChanged += (s, e) => UpdatePreview();
			this.decoration.SelectedIndexChanged += (s, e) => UpdatePreview();
			this.buttonSources.Click += buttonSources_Click;
			this.themeFonts.DoubleClick += (s, e) => { this.DialogResult = DialogResult.OK; this.Close(); };

			this.Name = "FontEditorUI";
			this.Text = "Font Editor";
			this.ClientSize = new Size(364, 288);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.definitionPanel);
			this.Controls.Add(this.themeFonts);
			this.Controls.Add(buttons);
			this.Load += FontEditorUI_Load;
			this.FormClosing += FontEditorUI_FormClosing;
		}
	}
}

using System.Drawing;
using System.Windows.Forms;

namespace Wisej.ThemeBuilder
{
	/// <summary>
	/// Asks for the name and kind of a new element of the selected tree node: a color, image or
	/// font in their sections, an appearance, or a state or component of an appearance.
	/// </summary>
	internal class NewElementDialog : Form
	{
		private Label labelType;
		private ComboBox elementType;
		private Label labelName;
		private TextBox elementName;
		private Button btnOk;
		private Button btnCancel;

		public NewElementDialog(ThemePropertyType nodeType)
		{
			InitializeComponent();

			foreach (var type in GetElementTypes(nodeType))
				this.elementType.Items.Add(type);

			if (this.elementType.Items.Count > 0)
				this.elementType.SelectedIndex = 0;

			// a single choice needs no picking.
			this.elementType.Enabled = this.elementType.Items.Count > 1;
			this.Text = "New " + this.elementType.SelectedItem;

			UpdateButtons();
		}

		/// <summary>
		/// Name typed for the new element.
		/// </summary>
		public string ElementName => this.elementName.Text.Trim();

		/// <summary>
		/// Kind of the new element.
		/// </summary>
		public ThemePropertyType ElementType => (ThemePropertyType)(this.elementType.SelectedItem ?? ThemePropertyType.None);

		/// <summary>
		/// The elements that can be added to a node of the given type.
		/// </summary>
		private static ThemePropertyType[] GetElementTypes(ThemePropertyType nodeType)
		{
			switch (nodeType)
			{
				case ThemePropertyType.Colors:
				case ThemePropertyType.Color:
					return new[] { ThemePropertyType.Color };

				case ThemePropertyType.Images:
				case ThemePropertyType.Image:
					return new[] { ThemePropertyType.Image };

				case ThemePropertyType.Fonts:
				case ThemePropertyType.Font:
					return new[] { ThemePropertyType.Font };

				case ThemePropertyType.Appearances:
					return new[] { ThemePropertyType.Appearance };

				case ThemePropertyType.Appearance:
					return new[] { ThemePropertyType.State, ThemePropertyType.Component, ThemePropertyType.Appearance };

				case ThemePropertyType.Component:
					return new[] { ThemePropertyType.State, ThemePropertyType.Component };

				case ThemePropertyType.State:
					return new[] { ThemePropertyType.State };
			}
			return new ThemePropertyType[0];
		}

		private void UpdateButtons()
		{
			this.btnOk.Enabled = this.ElementName.Length > 0 && this.ElementType != ThemePropertyType.None;
		}

		private void InitializeComponent()
		{
			this.labelType = new Label { Text = "Type:", Location = new Point(12, 15), AutoSize = true };
			this.elementType = new ComboBox { Name = "elementType", Location = new Point(80, 12), Width = 220, DropDownStyle = ComboBoxStyle.DropDownList };
			this.labelName = new Label { Text = "Name:", Location = new Point(12, 47), AutoSize = true };
			this.elementName = new TextBox { Name = "elementName", Location = new Point(80, 44), Width = 220 };
			this.btnOk = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(144, 82), Size = new Size(75, 26) };
			this.btnCancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(225, 82), Size = new Size(75, 26) };

			this.elementName.TextChanged += (s, e) => UpdateButtons();
			this.elementType.SelectedIndexChanged += (s, e) => UpdateButtons();

			this.Name = "NewElementDialog";
			this.ClientSize = new Size(314, 120);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.Controls.AddRange(new Control[] { this.labelType, this.elementType, this.labelName, this.elementName, this.btnOk, this.btnCancel });
		}
	}
}

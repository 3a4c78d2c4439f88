using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Wisej.Core;

namespace Wisej.ThemeBuilder
{
	/// <summary>
	/// Asks for a new style or property of a state: its kind, its name (the known names of
	/// Properties.json are offered) and its value as typed text.
	/// </summary>
	internal class NewPropertyDialog : Form
	{
		private Label labelType;
		private ComboBox propertyType;
		private Label labelName;
		private ComboBox propertyName;
		private Label labelValue;
		private TextBox propertyValue;
		private Button btnOk;
		private Button btnCancel;

		public NewPropertyDialog(ThemePropertyType type)
		{
			InitializeComponent();

			// A collection and its item kind both allow only that kind; any other type offers both
			// Style and Property.
			switch (type)
			{
				case ThemePropertyType.Styles:
				case ThemePropertyType.Style:
					this.propertyType.Items.Add(ThemePropertyType.Style);
					break;

				case ThemePropertyType.Properties:
				case ThemePropertyType.Property:
					this.propertyType.Items.Add(ThemePropertyType.Property);
					break;

				default:
					this.propertyType.Items.Add(ThemePropertyType.Style);
					this.propertyType.Items.Add(ThemePropertyType.Property);
					break;
			}

			this.propertyType.SelectedIndex = 0;
			// With a single kind, the choice is locked.
			this.propertyType.Enabled = this.propertyType.Items.Count > 1;
			LoadNames();
			UpdateButtons();
		}

		/// <summary>
		/// Style or Property.
		/// </summary>
		public ThemePropertyType PropertyType => (ThemePropertyType)this.propertyType.SelectedItem;

		/// <summary>
		/// Name of the new style or property.
		/// </summary>
		public string PropertyName => this.propertyName.Text.Trim();

		/// <summary>
		/// Value as typed; the caller works out its type.
		/// </summary>
		public string PropertyValue => this.propertyValue.Text;

		/// <summary>
		/// Offers the known names of the chosen kind.
		/// </summary>
		private void LoadNames()
		{
			// The typed name is kept across refilling the list.
			var text = this.propertyName.Text;
			DynamicObject names = this.PropertyType == ThemePropertyType.Style ? ThemeUtils.Styles : ThemeUtils.Properties;

			this.propertyName.Items.Clear();
			if (names != null)
				this.propertyName.Items.AddRange(names.Select(o => (object)o.Name).OrderBy(o => o).ToArray());

			this.propertyName.Text = text;
		}

		private void UpdateButtons()
		{
			// PropertyName is trimmed, so a blank or whitespace name keeps OK disabled.
			this.btnOk.Enabled = this.PropertyName.Length > 0;
		}

		private void InitializeComponent()
		{
			this.labelType = new Label { Text = "Type:", Location = new Point(12, 15), AutoSize = true };
			this.propertyType = new ComboBox { Name = "propertyType", Location = new Point(80, 12), Width = 260, DropDownStyle = ComboBoxStyle.DropDownList };
			this.labelName = new Label { Text = "Name:", Location = new Point(12, 47), AutoSize = true };
			this.propertyName = new ComboBox { Name = "propertyName", Location = new Point(80, 44), Width = 260, DropDownStyle = ComboBoxStyle.DropDown };
			this.labelValue = new Label { Text = "Value:", Location = new Point(12, 79), AutoSize = true };
			this.propertyValue = new TextBox { Name = "propertyValue", Location = new Point(80, 76), Width = 260 };
			this.btnOk = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(184, 114), Size = new Size(75, 26) };
			this.btnCancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(265, 114), Size = new Size(75, 26) };

			this.propertyType.SelectedIndexChanged += (s, e) => LoadNames();
			this.propertyName.TextChanged += (s, e) => UpdateButtons();

			this.Text = "New Style or Property";
			this.Name = "NewPropertyDialog";
			this.ClientSize = new Size(354, 152);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.Controls.AddRange(new Control[] { this.labelType, this.propertyType, this.labelName, this.propertyName, this.labelValue, this.propertyValue, this.btnOk, this.btnCancel });
		}
	}
}

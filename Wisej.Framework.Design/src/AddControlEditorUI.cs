using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Wisej.Design
{
	/// <summary>
	/// Dialog that picks the type of the control to add to a container on the design surface.
	/// </summary>
	internal class AddControlEditorUI : Form
	{
		private ListBox typesListBox;

		public AddControlEditorUI()
		{
			this.Text = "Add Control";
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ShowInTaskbar = false;
			this.ClientSize = new Size(320, 400);

			this.typesListBox = new ListBox { Dock = DockStyle.Fill, Sorted = true, IntegralHeight = false };
			this.typesListBox.DoubleClick += (s, e) => { if (this.typesListBox.SelectedItem != null) this.DialogResult = DialogResult.OK; };
			var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
			var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			buttons.Controls.Add(cancelButton);
			buttons.Controls.Add(okButton);

			this.Controls.Add(this.typesListBox);
			this.Controls.Add(buttons);
			this.AcceptButton = okButton;
			this.CancelButton = cancelButton;
		}

		/// <summary>
		/// Gets the assembly-qualified name of the selected control type.
		/// </summary>
		public string SelectedTypeFullName
		{
			get { return (this.typesListBox.SelectedItem as TypeItem)?.Type.AssemblyQualifiedName; }
		}

		/// <summary>
		/// Lists the control types the designer host knows (or the framework's) and shows the dialog.
		/// </summary>
		public DialogResult ShowDialog(IServiceProvider provider)
		{
			var types = DesignerUtils.GetTypes(provider, typeof(Wisej.Web.Control))
				?? typeof(Wisej.Web.Control).Assembly.GetExportedTypes().Where(t => typeof(Wisej.Web.Control).IsAssignableFrom(t)).ToArray();

			this.typesListBox.Items.Clear();
			foreach (var type in GetToolboxTypes(types))
				this.typesListBox.Items.Add(new TypeItem(type));

			return base.ShowDialog();
		}

		/// <summary>
		/// Keeps the public, non abstract types with a public default constructor that are not hidden from the toolbox.
		/// </summary>
		internal static Type[] GetToolboxTypes(ICollection types)
		{
			return types.OfType<Type>().Where(t =>
				t.IsPublic && !t.IsAbstract && !t.IsGenericTypeDefinition && t.GetConstructor(Type.EmptyTypes) != null
				&& !(TypeDescriptor.GetAttributes(t)[typeof(ToolboxItemAttribute)] is ToolboxItemAttribute attr && attr.ToolboxItemType == null)
			).ToArray();
		}

		private class TypeItem
		{
			public TypeItem(Type type) { this.Type = type; }
			public Type Type { get; }
			public override string ToString() { return this.Type.Name; }
		}
	}
}

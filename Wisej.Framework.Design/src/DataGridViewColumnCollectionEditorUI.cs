/*
 * Edits a grid's column collection directly: setting EditColumns fills the type combo box and the
 * column list, selecting a list item puts that column in the property grid, and Add and Remove
 * change the live collection at once, not when OK is pressed. Each add or remove is wrapped in
 * changing/changed notifications on the collection's owner for its Columns property, so the
 * designer records it. Any property edit in the grid rebuilds the list so changed column text
 * shows up.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataGridViewColumn = Wisej.Web.DataGridViewColumn;
using DataGridViewColumnCollection = Wisej.Web.DataGridViewColumnCollection;
using DataGridViewTextBoxColumn = Wisej.Web.DataGridViewTextBoxColumn;

namespace Wisej.Design
{
	/// <summary>
	/// Dialog of the <see cref="DataGridViewColumnCollectionEditor"/>: adds, removes and edits the columns
	/// of a grid in place; the editor's designer transaction commits or undoes the changes.
	/// </summary>
	internal class DataGridViewColumnCollectionEditorUI : Form
	{
		private readonly ITypeDescriptorContext context;
		/// <summary>
		/// Source of the designer host and the component change service; with a null provider,
		/// columns are created with Activator and no change notifications are sent.
		/// </summary>
		private readonly IServiceProvider provider;
		/// <summary>
		/// The live collection, not a copy; AddColumn and RemoveColumn do nothing while it is null.
		/// </summary>
		private DataGridViewColumnCollection columns;

		private System.Windows.Forms.ListBox columnsListBox;
		private System.Windows.Forms.ComboBox typeComboBox;
		private PropertyGrid propertyGrid;

		public DataGridViewColumnCollectionEditorUI(ITypeDescriptorContext context, IServiceProvider provider)
		{
			this.context = context;
			this.provider = provider;

			this.Text = "Edit Columns";
			this.FormBorderStyle = FormBorderStyle.Sizable;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ShowInTaskbar = false;
			this.ClientSize = new Size(640, 420);

			this.columnsListBox = new System.Windows.Forms.ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
			// The grid is handed the column object itself, so every edit in it changes the column
			// directly.
			this.columnsListBox.SelectedIndexChanged += (s, e) => this.propertyGrid.SelectedObject = this.columnsListBox.SelectedItem;
			this.typeComboBox = new System.Windows.Forms.ComboBox { DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
			var addButton = new System.Windows.Forms.Button { Text = "Add", Dock = DockStyle.Top };
			addButton.Click += (s, e) => AddColumn((Type)this.typeComboBox.SelectedItem);
			var removeButton = new System.Windows.Forms.Button { Text = "Remove", Dock = DockStyle.Bottom };
			removeButton.Click += (s, e) => RemoveColumn(this.columnsListBox.SelectedItem as DataGridViewColumn);

			// WinForms docks the last added control first, so Remove takes the bottom, the combo
			// box the top edge with Add under it, and the list fills the rest; changing the add
			// order moves them.
			var left = new System.Windows.Forms.Panel { Dock = DockStyle.Left, Width = 240 };
			left.Controls.Add(this.columnsListBox);
			left.Controls.Add(addButton);
			left.Controls.Add(this.typeComboBox);
			left.Controls.Add(removeButton);

			this.propertyGrid = new PropertyGrid { Dock = DockStyle.Fill };
			// Rebuilding the list refreshes the text each column shows after a property such as
			// its name changes; RefreshList keeps the selection.
			this.propertyGrid.PropertyValueChanged += (s, e) => RefreshList();

			var okButton = new System.Windows.Forms.Button { Text = "OK", DialogResult = DialogResult.OK };
			var cancelButton = new System.Windows.Forms.Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			buttons.Controls.Add(cancelButton);
			buttons.Controls.Add(okButton);

			this.Controls.Add(this.propertyGrid);
			this.Controls.Add(left);
			this.Controls.Add(buttons);
			this.AcceptButton = okButton;
			this.CancelButton = cancelButton;
		}

		/// <summary>
		/// Gets or sets the edited columns.
		/// </summary>
		public DataGridViewColumnCollection EditColumns
		{
			get { return this.columns; }
			set
			{
				this.columns = value;
				LoadColumnTypes();
				RefreshList();
			}
		}

		private IDesignerHost Host
		{
			get { return (IDesignerHost)this.provider?.GetService(typeof(IDesignerHost)); }
		}

		/// <summary>
		/// Fills the column types: the ones the designer host knows, else the framework's.
		/// </summary>
		private void LoadColumnTypes()
		{
			// Falls back to the framework assembly's exported column types when the host gives
			// none; only public, concrete types with a parameterless constructor are kept, since
			// both CreateComponent and Activator.CreateInstance build them that way.
			var types = (DesignerUtils.GetTypes(this.provider, typeof(DataGridViewColumn))
				?? typeof(DataGridViewColumn).Assembly.GetExportedTypes().Where(t => typeof(DataGridViewColumn).IsAssignableFrom(t)).ToArray())
				.OfType<Type>()
				.Where(t => t.IsPublic && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
				.OrderBy(t => t.Name)
				.ToArray();

			this.typeComboBox.Items.Clear();
			this.typeComboBox.Items.AddRange(types);
			// With no usable types the selection is null, and Add then does nothing.
			this.typeComboBox.SelectedItem = types.Contains(typeof(DataGridViewTextBoxColumn)) ? typeof(DataGridViewTextBoxColumn) : types.FirstOrDefault();
		}

		private void RefreshList()
		{
			// Items.Clear drops the selection, so it is saved and restored only if the column is
			// still listed; after a removal nothing stays selected.
			var selected = this.columnsListBox.SelectedItem;
			this.columnsListBox.BeginUpdate();
			this.columnsListBox.Items.Clear();
			if (this.columns != null)
			{
				foreach (DataGridViewColumn column in this.columns)
					this.columnsListBox.Items.Add(column);
			}
			this.columnsListBox.EndUpdate();
			if (selected != null && this.columnsListBox.Items.Contains(selected))
				this.columnsListBox.SelectedItem = selected;
		}

		/// <summary>
		/// Creates a column of the type through the designer host (so it is sited and serialized) and adds it.
		/// </summary>
		internal DataGridViewColumn AddColumn(Type type)
		{
			if (type == null || this.columns == null)
				return null;

			var host = this.Host;
			// Without a host the column is created unsited, and the column collection serializer
			// leaves unsited columns out of the generated code.
			var column = host != null
				? (DataGridViewColumn)host.CreateComponent(type)
				: (DataGridViewColumn)Activator.CreateInstance(type);

			// Changing must come before Add and Changed after, so the change service sees the
			// collection before and after the edit.
			OnColumnsChanging();
			this.columns.Add(column);
			OnColumnsChanged();

			RefreshList();
			// Selecting the new column raises SelectedIndexChanged, which shows it in the property
			// grid.
			this.columnsListBox.SelectedItem = column;
			return column;
		}

		/// <summary>
		/// Removes the column and destroys its component.
		/// </summary>
		internal void RemoveColumn(DataGridViewColumn column)
		{
			if (column == null || this.columns == null)
				return;

			OnColumnsChanging();
			this.columns.Remove(column);
			OnColumnsChanged();

			// The column is removed from the collection before its component is destroyed; unsited
			// columns have nothing to destroy.
			if (column.Site != null)
				this.Host?.DestroyComponent(column);

			RefreshList();
		}

		private void OnColumnsChanging()
		{
			var changeService = (IComponentChangeService)this.provider?.GetService(typeof(IComponentChangeService));
			// A collection with no owner sends no notification, so the designer does not learn of
			// the change.
			var owner = this.columns.Owner;
			if (changeService != null && owner != null)
				changeService.OnComponentChanging(owner, TypeDescriptor.GetProperties(owner)["Columns"]);
		}

		private void OnColumnsChanged()
		{
			var changeService = (IComponentChangeService)this.provider?.GetService(typeof(IComponentChangeService));
			var owner = this.columns.Owner;
			// Old and new values are passed as null, so listeners learn only that Columns changed.
			if (changeService != null && owner != null)
				changeService.OnComponentChanged(owner, TypeDescriptor.GetProperties(owner)["Columns"], null, null);
		}
	}
}

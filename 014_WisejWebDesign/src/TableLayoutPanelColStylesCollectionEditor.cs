using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Reflection;
using Wisej.Core.Design;

namespace Wisej.Web.Design
{
	/// <summary>
	/// Notifies the designer about the new ColumnCount.
	/// </summary>
	/// <remarks>
	/// Wisej wouldn't notify the designer about the correct ColumnCount value when the
	/// collection is updated.
	/// </remarks>
	internal class TableLayoutPanelColStylesCollectionEditor : CollectionEditorBase<ColumnStyle, TableLayoutColumnStyleCollection>
	{
		private System.Windows.Forms.ListBox listbox;

		/// <summary>
		/// Creates the collection form and retrieves its list box.
		/// </summary>
		/// <returns></returns>
		protected override CollectionEditor.CollectionForm CreateCollectionForm()
		{
			var baseForm = base.CreateCollectionForm();

			// Finds the list box by its control name inside the base form's first child; if it is
			// not found, the field stays null and removal falls back to the base rule.
			this.listbox = baseForm.Controls[0].Controls["listbox"] as System.Windows.Forms.ListBox;

			return baseForm;
		}

		protected override object SetItems(object editValue, object[] value)
		{
			var table = Context?.Instance as TableLayoutPanel;
			if (table != null)
				TypeDescriptor.GetProperties(table)["ColumnCount"]?.SetValue(table, value.Length);

			return base.SetItems(editValue, value);
		}

		protected override bool CanRemoveInstance(object value)
		{
			// The last remaining column style can never be removed.
			if (listbox != null)
				return listbox.Items.Count > 1;

			return base.CanRemoveInstance(value);
		}
	}
}

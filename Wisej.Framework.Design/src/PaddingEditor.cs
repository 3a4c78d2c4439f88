using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Wisej.Design
{
	/// <summary>
	/// Drop-down editor of a <see cref="Wisej.Web.Padding"/>: a property grid with All, Left, Top,
	/// Right and Bottom.
	/// </summary>
	internal class PaddingEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var editorService = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (editorService == null || !(value is Wisej.Web.Padding))
				return value;

			// the grid edits the boxed copy; the edited copy is the new value.
			using (var grid = new PropertyGrid { SelectedObject = value, HelpVisible = false, ToolbarVisible = false, Width = 220, Height = 160 })
			{
				editorService.DropDownControl(grid);
				return grid.SelectedObject;
			}
		}
	}
}

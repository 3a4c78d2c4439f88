using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using Wisej.Core;

namespace Wisej.Design {
	using Wisej.Web;

	/// <summary>
	/// Reused the standard WinForms data source list editor.
	///</summary>
	public class DataSourceListEditor : UITypeEditor {

		private UITypeEditor editor;

		/// <summary>
		/// Initializes the new instance.
		///</summary>
		public DataSourceListEditor() {
			// The editor type is internal to the WinForms design assembly, so its constructor is
			// resolved by name once and cached in a static field shared by all instances.
			if (_dataSourceListEditorCtor == null)
				_dataSourceListEditorCtor = LambdaUtils.GetConstructor(typeof(System.Windows.Forms.Design.ControlDesigner).Assembly.GetType("System.Windows.Forms.Design.DataSourceListEditor"));

			editor = (UITypeEditor)_dataSourceListEditorCtor.DynamicInvoke(); 
		}

		static Delegate _dataSourceListEditorCtor;

		/// <summary>
		/// Edits the value.
		///</summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			// If the editor was not created, the value is returned unchanged.
			if (editor == null)
				return value;

			value = editor.EditValue(context, provider, value);
			// The WinForms editor can return its own BindingSource; in that case the sited
			// component is returned instead. This throws if that source has no site.
			if (!(value is BindingSource) && value is System.Windows.Forms.BindingSource)
				value = ((System.Windows.Forms.BindingSource)value).Site.Component;

			return value;
		}

		/// <summary>
		/// Gets the edit style.
		///</summary>
		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			return System.Drawing.Design.UITypeEditorEditStyle.DropDown; 
		}
	}

	/// <summary>
	/// Defines an editor for the DataGridViewColumn.ColumnType property.
	/// </summary>
	public class DataGridViewColumnTypeEditor : UITypeEditor {

		/// <summary>
		/// Edits the given object value.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			return base.EditValue(context, provider, value);
		}

		/// <summary>
		/// Indicates whether the specified context supports painting.
		/// </summary>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context) {
			return true;
		}

		/// <summary>
		/// Paints the toolbox image of the column type.
		/// </summary>
		public override void PaintValue(PaintValueEventArgs e) {
			try {
				System.Type value = e.Value as System.Type;

				if (value != null) {
					// Any failure while loading or drawing the image is ignored so the property
					// grid keeps painting.
					System.Drawing.Image img = GetToolboxBitmap(value);
					if (img != null) {

						// draw the toolbox image.
						e.Graphics.DrawImageUnscaled(img, e.Bounds.X + 2, e.Bounds.Y);
					}
				}
			}
			catch { /* skip */ }
		}

		private System.Drawing.Image GetToolboxBitmap(System.Type type) {
			ToolboxItem item = new ToolboxItem(type);
			return item.Bitmap;
		}
	}
}

using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Wisej.ThemeBuilder.Editors
{
	/// <summary>
	/// Edits a theme color in the <see cref="ColorEditorUI"/> dialog and paints a swatch beside
	/// the value.
	/// </summary>
	internal class ColorEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			// names of theme colors and css values are resolved the same way the preview does.
			var color = e.Value == null ? Color.Empty : ThemeUtils.ColorFromString(e.Value.ToString());
			if (!color.IsEmpty)
			{
				using (var brush = new SolidBrush(color))
					e.Graphics.FillRectangle(brush, e.Bounds);
			}
		}

		public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
		{
			if (provider != null)
			{
				var service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (service != null)
				{
					using (var ui = new ColorEditorUI(context))
					{
						ui.SelectedColor = value == null ? "" : value.ToString();

						// only OK replaces the value.
						if (service.ShowDialog(ui) == DialogResult.OK)
							value = ui.SelectedColor;
					}
				}
			}
			return value;
		}
	}
}

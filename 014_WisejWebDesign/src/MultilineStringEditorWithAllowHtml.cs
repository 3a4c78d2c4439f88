/*
 * Chooses between two string editors based on the edited component's AllowHtml property. When it
 * reads true, the property gets a modal HTML editor dialog. Otherwise it gets the standard
 * multiline text drop-down. The grid cell also shows an icon for the current mode, painted with
 * the context remembered when painting support was queried.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace Wisej.Web.Design {
	/// <summary>
	/// Summary description for MultilineStringEditorWithAllowHtml.
	/// </summary>
	class MultilineStringEditorWithAllowHtml : UITypeEditor {

		/// <summary>
		/// Context captured in GetPaintValueSupported. PaintValue uses it when its event args carry
		/// no context.
		/// </summary>
		private ITypeDescriptorContext savedContext;

		/// <summary>
		/// Returns the edit style.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			// AllowHtml is read with false as the fallback. A missing context or instance
			// therefore gives the drop-down style.
			if (context != null && context.Instance != null && Core.Design.DesignerUtils.ReadProperty<bool>(context.Instance, "AllowHtml", false))
				return UITypeEditorEditStyle.Modal;

			return UITypeEditorEditStyle.DropDown;
		}

		/// <summary>
		/// Always return true.
		/// </summary>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context) {
			savedContext = context;
			return true;
		}

		/// <summary>
		/// Paints the icon.
		/// </summary>
		public override void PaintValue(PaintValueEventArgs e) {
			try {
				var image = Core.Design.DesignerUtils.ReadProperty<bool>((e.Context ?? savedContext).Instance, "AllowHtml", false) ? Resources.html : Resources.text;

				// paint border
				var rc = e.Bounds;
				// Shrinking by one pixel keeps the right and bottom edges inside the bounds,
				// because DrawRectangle draws one pixel wider and taller than the given size.
				rc.Width--;
				rc.Height--;
				e.Graphics.DrawRectangle(SystemPens.WindowFrame, rc);

				e.Graphics.DrawImage(image, Core.Design.DesignerUtils.GetScaledImageBounds(image, e.Bounds));
			}
			catch { /* skip */ }
		}

		/// <summary>
		/// Edits the value.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {

			if (provider != null) {

				// provide a rich text editor UI.
				if (Core.Design.DesignerUtils.ReadProperty<bool>(context.Instance, "AllowHtml", false)) {
					IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
					IUIService uiSrv = (IUIService)provider.GetService(typeof(IUIService));

					if (editorService != null) {
						using (HtmlEditorUI ui = new HtmlEditorUI()) {

							if (uiSrv != null)
								ui.Font = (System.Drawing.Font)uiSrv.Styles["DialogFont"] ?? ui.Font;

							ui.Value = (string)value;

							// Only OK replaces the value. Any other result returns the original
							// string unchanged.
							if (editorService.ShowDialog(ui) == System.Windows.Forms.DialogResult.OK) {
								value = ui.Value;
							}
						}
					}
				}
				
				// or the normal multiline editor.
				else
					value = new MultilineStringEditor().EditValue(context, provider, value);

			}

			return value;
		}
	}
}

/*
 * Edits an image-source string in the property grid and paints a preview of it. EditValue splits
 * the current string into a source and a color, shows them in a modal dialog, and on OK rebuilds
 * the string from the dialog's values. PaintValue draws a framed, scaled thumbnail of the image in
 * the grid cell. GetPaintValueSupported stores the context it receives so that PaintValue can fall
 * back on it when its arguments carry none.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using Wisej.Core.Design;

namespace Wisej.Web.Design
{
	public class ImageSourceEditor : UITypeEditor
	{
		/// <summary>
		/// Written by GetPaintValueSupported and read by PaintValue; it holds whichever context was
		/// passed last.
		/// </summary>
		ITypeDescriptorContext savedContext;

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (provider != null)
			{
				IWindowsFormsEditorService svc =
					(IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

				IUIService uiSvc = (IUIService)provider.GetService(typeof(IUIService));

				if (svc != null)
				{
					using (var editor = new ImageSourceEditorUI(context))
					{
						if (uiSvc != null)
							editor.Font = (Font)uiSvc.Styles["DialogFont"] ?? editor.Font;

						var value2 = value as string;

						editor.ImageSource = DesignerUtils.GetImageSource(value2);
						editor.ImageColor = DesignerUtils.GetImageColor(value2);

						// On cancel, value is returned as it came in. On OK with source "icon.svg"
						// and color "red", the result is "icon.svg?color=red"; with an empty color
						// it is just "icon.svg".
						if (svc.ShowDialog(editor) == System.Windows.Forms.DialogResult.OK)
						{
							value2 = editor.ImageSource;

							if (!string.IsNullOrEmpty(editor.ImageColor))
								value2 = value2 + "?color=" + editor.ImageColor;

							value = value2;
						}
					}
				}
			}

			return value;
		}


		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			savedContext = context;
			return true;
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			// Any exception thrown while resolving or drawing the image is swallowed, so the cell
			// is left without a preview.
			try
			{
				var value = e.Value as string;

				if (!string.IsNullOrEmpty(value))
				{
					// the context may be missing here. Use the savedContext that we set
					// when GetPaintValueSupported is called.
					var context = e.Context ?? this.savedContext;

					var image = DesignerUtils.GetImage(RelatedImageSettingsAttribute.GetImageSettings(context), context, value);
					if (image != null)
					{
						var r = e.Bounds;
						// DrawRectangle covers Width+1 by Height+1 pixels, so shrinking by one
						// keeps the frame inside the bounds.
						r.Width--;
						r.Height--;
						e.Graphics.DrawRectangle(SystemPens.WindowFrame, r);

						e.Graphics.DrawImage(image, Wisej.Core.Design.DesignerUtils.GetScaledImageBounds(image, e.Bounds));
					}
				}
			}
			catch { }
		}
	}
}

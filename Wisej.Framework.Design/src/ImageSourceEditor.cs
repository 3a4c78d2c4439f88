using Wisej.Base;
using Wisej.Web;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Wisej.Design
{
	/// <summary>
	/// Editor for image source strings. Shows the ... button in the property grid,
	/// paints a preview of the image and, when clicked, displays a modal dialog
	/// for picking the image source and its optional color.
	/// </summary>
	public class ImageSourceEditor : UITypeEditor
	{
		private ITypeDescriptorContext savedContext;

		/// <summary>
		/// Called when the property wants to display a UI for this object type.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (provider != null)
			{
				IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				IUIService uiService = (IUIService)provider.GetService(typeof(IUIService));

				if (edSvc != null)
				{
					using (ImageSourceEditorUI editor = new ImageSourceEditorUI(context))
					{
						if (uiService != null)
							editor.Font = (Font)uiService.Styles["DialogFont"] ?? editor.Font;

						// A non-string value becomes null here. The stored string carries both the
						// source and an optional color, and the two are split before the dialog
						// shows them.
						string img = value as string;
						editor.ImageColor = DesignerUtils.GetImageColor(img);
						editor.ImageSource = DesignerUtils.GetImageSource(img);

						if (edSvc.ShowDialog(editor) == System.Windows.Forms.DialogResult.OK)
						{
							img = editor.ImageSource;
							// The color is appended only when set. For example, "icon.svg" with
							// color "Red" is stored as "icon.svg?color=Red".
							if(!string.IsNullOrEmpty(editor.ImageColor))
								img += "?color=" + editor.ImageColor;

							value = img;
						}
					}
				}
			}
			return value;
		}

		/// <summary>
		/// Called to find out how much painting and interactivity we do with the default call to EditValue.
		/// </summary>
		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return System.Drawing.Design.UITypeEditorEditStyle.Modal;
		}

		public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
		{
			// The context is saved for PaintValue calls that arrive without one.
			this.savedContext = context;
			return true;
		}

		public override void PaintValue(System.Drawing.Design.PaintValueEventArgs e)
		{
			try
			{
				// A non-string value throws here and is swallowed below. A null or empty source
				// paints nothing.
				string source = (string)e.Value;
				if (!string.IsNullOrEmpty(source))
				{
					var context = e.Context ?? this.savedContext;
					if (context == null)
						return;

					var image = DesignerUtils.GetImage(RelatedImageSettingsAttribute.GetImageSettings(context), context, source);
					if (image != null)
					{
						var bounds = e.Bounds;
						bounds.Width -= 1;
						bounds.Height -= 1;
						e.Graphics.DrawRectangle(SystemPens.WindowFrame, bounds);
						// Unlike the index editor, the image is fitted through scaled bounds
						// rather than stretched to the cell.
						e.Graphics.DrawImage(image, DesignerUtils.GetScaledImageBounds(image, e.Bounds));
					}
				}
			}
			catch
			{
			}

		}
	}
}

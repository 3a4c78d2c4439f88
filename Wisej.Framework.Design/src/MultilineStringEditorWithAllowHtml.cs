using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Wisej.Design;

namespace Wisej.Design
{

	/// <summary>
	/// String editor that opens the HTML editor when the instance allows HTML or markdown.
	/// </summary>
	internal class MultilineStringEditorWithAllowHtml : UITypeEditor
	{
		/// <summary>
		/// Context captured while painting. GetEditStyle and PaintValue fall back to it when the
		/// grid calls them without one.
		/// </summary>
		private ITypeDescriptorContext savedContext;
		private static Image _propertyTextIcon;
		private static Color _propertyTextIconColor;
		private static Image _propertyHtmlIcon;
		private static Color _propertyHtmlIconColor;

		/// <summary>
		/// HTML or markdown opens the modal HTML dialog. Plain text, or a missing context or
		/// instance, keeps the drop-down editor.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			context = context ?? savedContext;
			if (context == null || context.Instance == null ||
				(!DesignerUtils.ReadProperty<bool>(context.Instance, "AllowHtml", false) &&
				!DesignerUtils.ReadProperty<bool>(context.Instance, "AllowMarkdown", false)))
			{
				return UITypeEditorEditStyle.DropDown;
			}

			return UITypeEditorEditStyle.Modal;
		}
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			// The grid asks this before painting, so this is where the current context is
			// captured.
			savedContext = context;
			return true;
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			// Painting errors are swallowed so one bad instance cannot break drawing of the
			// property grid.
			try
			{
				var context = e.Context ?? savedContext;
				if (context == null)
					return;

				var image = (DesignerUtils.ReadProperty<bool>(context.Instance, "AllowHtml", false) ||
						DesignerUtils.ReadProperty<bool>(context.Instance, "AllowMarkdown", false)) ? PropertyHtmlIcon : PropertyTextIcon;
				var bounds = e.Bounds;
				// DrawRectangle paints one pixel past the width and height. Shrinking by one keeps
				// the frame inside the cell.
				bounds.Width--;
				bounds.Height--;
				e.Graphics.DrawRectangle(SystemPens.WindowFrame, bounds);
				e.Graphics.DrawImage(image, DesignerUtils.GetScaledImageBounds(image, e.Bounds));
			}
			catch { }
		}

		private static Image PropertyTextIcon
		{
			get
			{
				// The bitmap is rebuilt only when the toolbox background color changes, e.g. after
				// switching theme.
				var color = VisualStudioUtils.GetVisualStudioToolboxBackgroundColor();
				if (_propertyTextIcon == null || _propertyTextIconColor != color)
				{
					_propertyTextIconColor = color;
					_propertyTextIcon = VisualStudioUtils.GetThemedBitmap(Resources.text, color);
				}

				return _propertyTextIcon;
			}
		}
		private static Image PropertyHtmlIcon
		{
			get
			{
				var color = VisualStudioUtils.GetVisualStudioToolboxBackgroundColor();
				if (_propertyHtmlIcon == null || _propertyHtmlIconColor != color)
				{
					_propertyHtmlIconColor = color;
					_propertyHtmlIcon = VisualStudioUtils.GetThemedBitmap(Resources.html, color);
				}

				return _propertyHtmlIcon;
			}
		}
		/// <summary>
		/// Edits the specified value using the editor style indicated by the M:System.Drawing.Design.UITypeEditor.GetEditStyle method.
		/// </summary>
		/// <param name="provider">An System.IServiceProvider that this editor can use to obtain services; otherwise, null if no additional context is available.</param>
		/// <param name="context">An System.ComponentModel.ITypeDescriptorContext that can be used to gain additional context information.</param>
		/// <param name="value">The object to edit.</param>
		/// <returns>The new value of the object. If the value of the object has not changed, this should return the same object it was passed.</returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (provider != null)
			{
				if (DesignerUtils.ReadProperty<bool>(context.Instance, "AllowHtml", false) ||
					DesignerUtils.ReadProperty<bool>(context.Instance, "AllowMarkdown", false))
				{
					var service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
					if (service != null)
					{
						using (var dlg = new HtmlEditorUI())
						{
							var uiService = (IUIService)provider.GetService(typeof(IUIService));
							if (uiService != null)
							{
								// Use the IDE dialog font when the host provides one.
								dlg.Font = (Font)uiService.Styles["DialogFont"] ?? dlg.Font;
							}
							dlg.Value = (string)value;
							if (service.ShowDialog(dlg) == DialogResult.OK)
							{
								value = dlg.Value;
							}
						}
					}
				}
				else
				{
					// fallback to the default string editor.
					value = new MultilineStringEditor().EditValue(context, provider, value);
				}
			}

			// The value comes back unchanged when there is no provider or editor service, or when
			// the dialog is cancelled.
			return value;
		}
	}
}

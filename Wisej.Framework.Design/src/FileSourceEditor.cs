/*
 * Provides modal property-grid editors for file-path string properties. EditValue opens a
 * FileSourceEditorUI dialog and seeds it with the current value and the extensions the concrete
 * subclass reports. It returns the dialog's FileSource only when the dialog closes with OK. The
 * subclasses differ only in the extension list they return.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Wisej.Design
{
	/// <summary>
	/// Concrete editors override only FileExtensions, and EditValue hands that list to the dialog.
	/// </summary>
	public abstract class FileSourceEditorBase : UITypeEditor
	{
		public abstract string[] FileExtensions { get; }

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// Returns the incoming value unchanged when there is no provider or editor service, or
		/// when the dialog is not confirmed. The dialog is disposed by the using block on every
		/// path.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (provider != null)
			{
				IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

				if (editorService != null)
				{
					using (FileSourceEditorUI ui = new FileSourceEditorUI())
					{
						IUIService uiService = provider.GetService(typeof(IUIService)) as IUIService;
						if (uiService != null)
						{
							// Uses the host's "DialogFont" style when the UI service provides it,
							// and otherwise keeps the dialog's own font.
							ui.Font = (Font)(uiService.Styles["DialogFont"] ?? ui.Font);
						}

						// The value must be a string or null, because any other type throws
						// InvalidCastException at this cast.
						ui.FileSource = (string)value;
						ui.Extensions = this.FileExtensions;
						if (editorService.ShowDialog(ui) == DialogResult.OK)
						{
							value = ui.FileSource;
						}
					}
				}
			}
			return value;
		}
	}

	public class JsFileSourceEditor : FileSourceEditorBase
	{
		public override string[] FileExtensions
		{
			get { return new string[] { ".js" }; }
		}
	}

	public class CssFileSourceEditor : FileSourceEditorBase
	{
		public override string[] FileExtensions
		{
			get { return new string[] { ".css" }; }
		}
	}

	public class HtmlFileSourceEditor : FileSourceEditorBase
	{
		public override string[] FileExtensions
		{
			// HTML files accept two extensions, so the dialog receives both ".html" and ".htm".
			get { return new string[] { ".html", ".htm" }; }
		}
	}

	public class AspNetFileSourceEditor : FileSourceEditorBase
	{
		public override string[] FileExtensions
		{
			get { return new string[] { ".aspx", ".cshtml" }; }
		}
	}

	public class PdfFileSourceEditor : FileSourceEditorBase
	{
		public override string[] FileExtensions
		{
			get { return new string[] { ".pdf" }; }
		}
	}
	public class SwfFileSourceEditor : FileSourceEditorBase
	{
		public override string[] FileExtensions
		{
			get { return new string[] { ".swf" }; }
		}
	}
	public class SvgFileSourceEditor : FileSourceEditorBase
	{
		public override string[] FileExtensions
		{
			get { return new string[] { ".svg" }; }
		}
	}
}

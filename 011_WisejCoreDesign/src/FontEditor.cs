/*
 * Opens the font dialog as a modal property editor and returns the chosen font after OK, or the
 * incoming value otherwise. A context seen in GetPaintValueSupported is kept and passed to the
 * dialog when EditValue receives none, so the dialog can still look up the edited component's
 * theme.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing;

namespace Wisej.Core.Design
{
	class FontEditor : UITypeEditor
	{
		private static Font NullFont = new Font("", 1f);
		private ITypeDescriptorContext savedContext;

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			// Remembers the context for a later EditValue call that arrives without one.
			this.savedContext = context;
			return false;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (provider != null)
			{
				IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (edSvc != null)
				{
					using (FontEditorUI ui = new FontEditorUI(context ?? this.savedContext))
					{
						ui.SelectedFont = (Font)value;

						// Only OK replaces the value; closing any other way returns the original
						// font.
						if (edSvc.ShowDialog(ui) == DialogResult.OK)
						{
							value = ui.SelectedFont;
						}
					}
				}
			}
			return value;
		}
	}
}

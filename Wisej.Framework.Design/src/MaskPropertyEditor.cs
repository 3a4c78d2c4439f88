/*
 * Edits a mask string in a modal dialog shown through the property grid's editor service: a combo
 * box starts with the current value and offers a fixed list of common masks. OK returns whatever
 * text the combo box holds; Cancel, closing the dialog or a missing editor service returns the
 * value unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Wisej.Design
{
	/// <summary>
	/// Editor of the Mask property: a dialog to type a mask or pick a common one.
	/// </summary>
	internal class MaskPropertyEditor : UITypeEditor
	{
		/// <summary>
		/// Picking one only fills the text; any other mask can be typed.
		/// </summary>
		private static readonly string[] CommonMasks = { "00000", "00000-9999", "(999) 000-0000", "000-00-0000", "00/00/0000", "90:00", "00/00/0000 90:00" };

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var editorService = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (editorService == null)
				return value;

			using (var form = new Form { Text = "Input Mask", FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ClientSize = new System.Drawing.Size(300, 90), StartPosition = FormStartPosition.CenterParent })
			{
				// A null or non-string value starts with empty text.
				var mask = new ComboBox { Left = 10, Top = 10, Width = 280, Text = value as string ?? "" };
				mask.Items.AddRange(CommonMasks);
				var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 130, Top = 50 };
				var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 215, Top = 50 };
				form.Controls.AddRange(new Control[] { mask, ok, cancel });
				form.AcceptButton = ok;
				form.CancelButton = cancel;

				if (editorService.ShowDialog(form) == DialogResult.OK)
					return mask.Text;
			}
			return value;
		}
	}
}

/*
 * Edits image values that are stored as strings in a property grid: it paints a thumbnail of the
 * value in the grid cell and opens ImageEditorUI as a modal dialog to pick a new one. PaintValue
 * turns the string into an image with ThemeUtils.ImageFromString and draws it over a light gray
 * fill. EditValue seeds the dialog with the current value and returns the dialog's SelectedImage
 * only when the dialog closes with OK; otherwise it returns the original value.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Wisej.ThemeBuilder.Editors
{
    internal class ImageEditor : UITypeEditor
    {
        #region UITypeEditor

        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            if (e.Value != null)
            {
                var image = ThemeUtils.ImageFromString(e.Value.ToString());
                if (image != null)
                {
                    var rect = e.Bounds;
                    var size = image.Size;

                    // An image larger than the cell in either dimension is scaled by the smaller
                    // ratio, keeping its aspect. For bounds of 20x14 and an image of 40x20, wr is
                    // 0.5 and hr is 0.7, so the ratio is 0.5. The image is drawn at 20x10, 2
                    // pixels down from the top.
                    if (image.Width > rect.Width || image.Height > rect.Height)
                    {
                        var wr = (double)rect.Width / (double)size.Width;
                        var hr = (double)rect.Height / (double)size.Height;
                        var ratio = System.Math.Min(wr, hr);
                        rect.Size = new Size(
                            (int)System.Math.Round(size.Width * ratio),
                            (int)System.Math.Round(size.Height * ratio)
                            );
                        // Position is centred within the bounds, offset by e.Bounds.X/Y.
                        rect.Y = e.Bounds.Y + (e.Bounds.Height - rect.Height) / 2;
                        rect.X = e.Bounds.X + (e.Bounds.Width - rect.Width) / 2;
                    }
                    else
                    {
                        rect.Size = size;
                        // An image that fits is drawn at its natural size, centred with one extra
                        // pixel of offset. A 10x10 image in a 20x14 cell lands 6 pixels from the
                        // left and 3 from the top.
                        rect.Y = e.Bounds.Y + 1 + (e.Bounds.Height - rect.Height) / 2;
                        rect.X = e.Bounds.X + 1 + (e.Bounds.Width - rect.Width) / 2;
                    }
                    // The whole cell is filled before drawing, so any area the image does not
                    // cover shows gray.
                    e.Graphics.FillRectangle(Brushes.LightGray, e.Bounds);
                    e.Graphics.DrawImage(image, rect);
                }
            }
        }

        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            // Without a provider or an editor service, no dialog opens and the value is returned
            // unchanged.
            if (provider != null)
            {
                var service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (service != null)
                {
                    using (var ui = new ImageEditorUI(context))
                    {
                        // A null value reaches the dialog as an empty string.
                        ui.SelectedImage = value == null ? "" : value.ToString();
                        if (service.ShowDialog(ui) == System.Windows.Forms.DialogResult.OK)
                        {
                            value = ui.SelectedImage;
                        }
                    }
                }
            }
            return value;
        }

        #endregion
    }
}

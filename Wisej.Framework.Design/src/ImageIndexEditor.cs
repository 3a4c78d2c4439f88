using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.ComponentModel;
using System.Drawing.Design;
using Wisej.Web;

namespace Wisej.Design
{
	/// <summary>
	/// Property editor for Image Indexes associated with a Wisej.Web.ImageList.
	/// </summary>
	public class ImageIndexEditor : UITypeEditor
	{
		private ITypeDescriptorContext savedContext;

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			return base.EditValue(context, provider, value);
		}

		public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
		{
			// PaintValue can receive a null context, so the last context seen here is used as a
			// fallback.
			this.savedContext = context;
			return true;
		}

		public override void PaintValue(System.Drawing.Design.PaintValueEventArgs e)
		{
			// Any failure while resolving or drawing leaves the preview blank instead of breaking
			// the property grid.
			try
			{
				Image image = null;
				var context = e.Context ?? this.savedContext;
				if (context == null)
					return;

				// An int is looked up by index and a string by key. Any other value paints
				// nothing.
				if (e.Value is System.Int32)
				{
					image = DesignerUtils.GetImage(this.GetImageSettings(context, (int)e.Value), context, null);
				}
				else if (e.Value is String)
				{
					image = DesignerUtils.GetImage(this.GetImageSettings(context, (string)e.Value), context, null);
				}

				if (image != null)
				{
					var bounds = e.Bounds;
					// DrawRectangle covers width + 1 pixels, so 20x16 bounds give a 19x15
					// rectangle that ends inside the cell.
					bounds.Width -= 1;
					bounds.Height -= 1;
					e.Graphics.DrawRectangle(SystemPens.WindowFrame, bounds);
					// The image is stretched to the full bounds without keeping its aspect ratio.
					e.Graphics.DrawImage(image, e.Bounds);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Returns the <see cref="Wisej.Web.ImagePropertySettings"/> for the specified 
		/// index in the related <see cref="Wisej.Web.ImageList"/>.
		/// </summary>
		protected Wisej.Web.ImagePropertySettings GetImageSettings(ITypeDescriptorContext context, int index)
		{
			if (context == null)
				return null;

			// editing the whole collection.
			if (context.Instance is object[])
				return null;

			// With no related image list there is nothing to preview, so null is returned.
			var imageList = Wisej.Web.RelatedImageListAttribute.GetImageList(context);
			if (imageList != null)
			{
				return imageList.GetImageSettings(index);
			}
			return null;
		}

		/// <summary>
		/// Returns the <see cref="Wisej.Web.ImagePropertySettings"/> for the specified 
		/// key in the related <see cref="Wisej.Web.ImageList"/>.
		/// </summary>
		private Wisej.Web.ImagePropertySettings GetImageSettings(ITypeDescriptorContext context, string key)
		{
			if (context == null)
				return null;

			// editing the whole collection.
			if (context.Instance is object[])
				return null;

			var imageList = Wisej.Web.RelatedImageListAttribute.GetImageList(context);
			if (imageList != null)
			{
				return imageList.GetImageSettings(key);
			}
			return null;
		}

	}

}

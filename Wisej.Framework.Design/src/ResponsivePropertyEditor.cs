using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using Wisej.Web;

namespace Wisej.Design {

	/// <summary>
	/// Wraps another editor and marks responsive properties with an icon.
	/// </summary>
	public class ResponsivePropertyEditor : UITypeEditor {

		/// <summary>
		/// May be null; every member falls back to a default when it is.
		/// </summary>
		UITypeEditor editor;

		// Static caches.
		static Brush _backgroundBrush;
		/// <summary>
		/// Each cached color records the theme color its image or brush was built for, and is
		/// compared on every access.
		/// </summary>
		static Color _backgroundColor;
		static Image _propertyIcon;
		static Color _propertyIconColor;
		static Image _propertyIconOverlay;
		static Color _propertyIconOverlayColor;

		#region Constructors

		/// <summary>
		/// Constructor; accepts the base editor we'll utilize from our class.
		/// </summary>
		/// <param name="editor"></param>
		public ResponsivePropertyEditor(UITypeEditor editor) {
			this.editor = editor;
		}

		#endregion

		#region Properties
		/// <summary>
		/// Returns whether this object supports an editor drop down that is resizeable by the user.
		/// </summary>
		public override bool IsDropDownResizable {
			// With no wrapped editor, the defaults stand for plain behavior: no resizing, no edit
			// style, and the value returned unchanged.
			get { return editor?.IsDropDownResizable ?? false; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns the edit style of the base editor.
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			return editor?.GetEditStyle(context) ?? System.Drawing.Design.UITypeEditorEditStyle.None;
		}

		/// <summary>
		/// Calls our base editor's editor method.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="provider"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			return editor?.EditValue(context, provider, value) ?? value;
		}

		/// <summary>
		/// Always supports painting.
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context) {
			// Always true so responsive properties get the icon even when the wrapped editor
			// paints nothing.
			return true;
		}

		/// <summary>
		/// Our override wraps whether our type supports painting, and will paint with our image.
		/// </summary>
		/// <param name="e"></param>
		public override void PaintValue(PaintValueEventArgs e) {

			// Both branches read the toolbox background color on every paint, so a theme switch
			// re-creates the cached brush and icons on the next paint.
			if (editor?.GetPaintValueSupported(e.Context) ?? false) {

				// The wrapped editor paints the value first so the overlay icon is drawn on top of
				// it at the top-left corner of the bounds.
				editor.PaintValue(e);

				var image = PropertyIconOverlay;

				// Overlay an image.
				e.Graphics.DrawImage(image, e.Bounds.X, e.Bounds.Y);
			}
			else {

				var bounds = e.Bounds;
				var image = PropertyIcon;
				e.Graphics.FillRectangle(ImageBackgroundBrush, e.Bounds);
				// Centers the icon in the bounds, then moves it down one pixel; with 20x16 bounds
				// and a 16x16 icon, it sits 2 pixels right of and 1 pixel below the bounds' origin.
				e.Graphics.DrawImage(image, bounds.X + (bounds.Width - image.Width) / 2, bounds.Y + (bounds.Height - image.Height) / 2 + 1);
			}
		}
		#endregion
		#region Static Properties
		/// <summary>
		/// Return our image background brush, cached by the toolbox background color.
		/// </summary>
		static Brush ImageBackgroundBrush {
			get {
				var color = VisualStudioUtils.GetVisualStudioToolboxBackgroundColor();
				// The old brush is disposed only when the color changes, so callers must not keep
				// the returned brush across a theme change.
				if (_backgroundBrush == null || _backgroundColor != color) {
					// Store so we can cache our color and brush separately
					_backgroundColor = color;
					_backgroundBrush?.Dispose();
					_backgroundBrush = new SolidBrush(color);
				}
				return _backgroundBrush;
			}
		} // eof ImageBackgroundBrush

		/// <summary>
		/// Provide our property icon, cached by the toolbox background color.
		/// </summary>
		static Image PropertyIcon {
			get {
				var color = VisualStudioUtils.GetVisualStudioToolboxBackgroundColor();
				// Rebuilt when the color changes; the old bitmap is replaced and not disposed
				// here.
				if (_propertyIcon == null || _propertyIconColor != color) {
					_propertyIconColor = color;
					_propertyIcon = VisualStudioUtils.GetThemedBitmap(Resources.responsiveProperty, color);
				}
				return _propertyIcon;
			}
		} // eof PropertyIcon

		/// <summary>
		/// Provide our overlay icon, cached by the toolbox background color.
		/// </summary>
		static Image PropertyIconOverlay {
			get {
				var color = VisualStudioUtils.GetVisualStudioToolboxBackgroundColor();
				if (_propertyIconOverlay == null || _propertyIconOverlayColor != color) {
					_propertyIconOverlayColor = color;
					_propertyIconOverlay = VisualStudioUtils.GetThemedBitmap(Resources.responsivePropertyOverlay, color);
				}

				return _propertyIconOverlay;
			}
		} // eof PropertyIconOverlay
		#endregion
	} // eof class

} // eof  namespace

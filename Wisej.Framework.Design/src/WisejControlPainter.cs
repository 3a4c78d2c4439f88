using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel.Design;
using Wisej.Core;
using Microsoft.VisualStudio.Shell.Interop;
using Wisej.Base;
using Wisej.Core.Design;

namespace Wisej.Design
{
	/// <summary>
	/// Class that handles the WndProc calls and draws the control.
	/// </summary>
	internal class WisejControlPainter : IWisejDesignPainter, IWisejDesignPainter2
	{
		/// <summary>
		/// Storage for the last image sent to the designer.
		/// </summary>
		private Image LastImage;

		/// <summary>
		/// Storage for the IsUserPaint flag.
		/// </summary>
		private bool IsUserPaint;

		/// <summary>
		/// Storage for the Control reference
		/// </summary>
		private Control Control;

		/// <summary>
		/// Instance of the HtmlRenderingService.
		/// </summary>
		private IHtmlRenderingService RendererService;

		/// <summary>
		/// Helper lock object.
		/// </summary>
		private static object _locker = new object();

		/// <summary>
		/// Creates a new WisejControlPainter forthe given control.
		/// </summary>
		/// <param name="control"></param>
		public WisejControlPainter(ControlBase control)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			this.Control = control;
			this.IsUserPaint = control.IsUserPaint;

			// notify the renderer of the disposing control.
			this.Control.Disposed += this.OnControlDisposed;
		}

		/// <summary>
		/// Disposes the LastImage.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnControlDisposed(object sender, EventArgs e)
		{
			// clean up.
			if (this.LastImage != null)
				this.LastImage.Dispose();
			this.LastImage = null;
		}

		/// <summary>
		/// Returns the last image sent to the designer.
		/// </summary>
		public Image Image
		{
			get
			{
				return this.LastImage;
			}
		}

		/// <summary>
		/// Required to fill the dark corner of a scrollable control.
		/// </summary>
		/// <param name="clientArea"></param>
		/// <returns></returns>
		private Rectangle GetScrollBarGripRect(Rectangle clientArea)
		{
			Rectangle rect = Rectangle.Empty;

			// just use the control ScrollBarGripRect.
			if (!clientArea.IsEmpty && clientArea.Width > 0 && clientArea.Height > 0)
			{
				if (this.Control is ScrollableControl scrollable)
				{
					if (scrollable.HorizontalScroll.Visible && scrollable.VerticalScroll.Visible)
					{
						rect.Width = SystemInformation.VerticalScrollBarWidth;
						rect.Height = SystemInformation.HorizontalScrollBarHeight;
						rect.X = clientArea.Right - rect.Width;
						rect.Y = clientArea.Bottom - rect.Height;

						// if scrollbar is on the left.
						if ((WinSDK.GetWindowLong(scrollable.Handle, WinSDK.GWL_EXSTYLE) & 0x400000) == 0x400000)
							rect.X = clientArea.X - 1;
					}
				}
			}
			return rect;
		}

		#region Render/SetDesignMetrics

		/// <summary>
		/// Sets the rendering service to the control.
		/// </summary>
		/// <param name="control"></param>
		private void EnsureRendererService(IWisejControl control)
		{
			if (control == null)
				return;

			if (this.RendererService != null && !this.RendererService.IsDisposed)
				return;

			lock (_locker)
			{
				// Checked again inside the lock because another painter may have registered the
				// service while this one waited.
				if (this.RendererService != null && !this.RendererService.IsDisposed)
					return;

				var host = ((IComponent)control).GetDesignerHost();
				if (host == null)
					return;

				var service = (IHtmlRenderingService)host.GetService(typeof(IHtmlRenderingService));

				// create a new rendering service everytime the form is created.
				if (service == null || service.IsDisposed)
				{
					// clean up older registrations.
					host.RemoveService(typeof(IHtmlRenderingService));

					// create and register the service.
					service = new HtmlRenderingService(control);
					host.AddService(typeof(IHtmlRenderingService), service);
				}

				// assign the service to the control.
				this.RendererService = service;
			}
		}
		/// <summary>
		/// Handles the paint operation when the control is dirty and redraws it when the html returns.
		/// </summary>
		/// <param name="m"></param>
		private void OnPaint(ref Message m, bool ncpaint)
		{
			if (this.Control.Disposing || this.Control.IsDisposed)
				return;

			// renders the control and its children.
			var metrics = this.RenderControl();

			// if the configuration has more than one entry
			// then we must ask for a render from the designer engine.
			if (metrics != null && metrics.Count > 1)
			{
				var control = (IWisejControl)this.Control;
				this.EnsureRendererService(control);

				this.RendererService.Render(control, metrics, (image, designMetrics) =>
				{
					if (image != null)
					{
						// clean up the previous image.
						if (this.LastImage != null)
							this.LastImage.Dispose();

						// save the last image.
						this.LastImage = image;
					}

					// load the new document size into the control instance.
					if (designMetrics != null)
						this.SetDesignMetrics(control, (DynamicObject)designMetrics);

					// force a repaint of this control's frame.
					WinSDK.RedrawWindow(this.Control.Handle, IntPtr.Zero, IntPtr.Zero,
						WinSDK.RedrawWindowOptions.RDW_FRAME |
						WinSDK.RedrawWindowOptions.RDW_UPDATENOW |
						WinSDK.RedrawWindowOptions.RDW_NOCHILDREN |
						WinSDK.RedrawWindowOptions.RDW_NOERASE |
						WinSDK.RedrawWindowOptions.RDW_INVALIDATE);
				});
				// Drawing waits for the render callback; painting now would show the stale image.
				return;
			}

			if (ncpaint)
				this.DrawControlNC();
			else
				this.DrawControl(null);
		}

		/// <summary>
		/// Applies the given design metrics to the control and its children.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="metrics"></param>
		private void SetDesignMetrics(IWisejControl control, DynamicObject metrics)
		{
			var itemMetrics = metrics[control.Id];
			if (itemMetrics != null)
				control.SetDesignMetrics(itemMetrics);

			var children = control.Children;
			if (children != null)
			{
				foreach (IWisejControl child in children)
				{
					// recurse...
					this.SetDesignMetrics(child, metrics);
				}
			}
		}
		#endregion

		#region Draw Control

		/// <summary>
		/// Draws the control using the LastImage.
		/// If the control does not have a last image
		/// it draws it from scratch. also if UserPaint
		/// the rest is built by the code that uses the 
		/// control and draws itself via OnUserPaint.
		/// </summary>
		/// <param name="g">Graphics to use for the non-background painting.</param>
		private void DrawControl(Graphics g = null)
		{
			var control = this.Control;
			var hwnd = control.Handle;
			var autoDispose = (g == null);
			WinSDK.PAINTSTRUCT ps = new WinSDK.PAINTSTRUCT();

			try
			{
				// let the window know that we're going to paint it.
				if (autoDispose)
				{
					// prepare the graphics canvas.
					WinSDK.BeginPaint(hwnd, out ps);
					g = Graphics.FromHdc(ps.hdc);
				}

				var image = this.LastImage;
				if (image != null)
				{
					//
					// draws the last image of the control 
					// within the control's client area.
					//
					var controlSize = control.Size;
					var clientArea = ((ControlBase)control).ClientArea;
					var destArea = (clientArea.IsEmpty ?
						new Rectangle(Point.Empty, controlSize) :
						new Rectangle(Point.Empty, clientArea.Size));

					var visibleArea = g.VisibleClipBounds;
					// Shifts the destination by the horizontal scroll offset of the clip, so the
					// image stays aligned when the surface is scrolled.
					destArea.X += (int)visibleArea.X;

					var sourceRect = new Rectangle(Point.Empty, image.Size);
					if (!clientArea.IsEmpty)
					{
						// Crops the image to the client area: a 200x100 control with a
						// 10,30,180,60 client area takes source 10,30 sized 180x60.
						sourceRect.X = clientArea.X;
						sourceRect.Y = clientArea.Y;
						sourceRect.Width -= (controlSize.Width - clientArea.Width);
						sourceRect.Height -= (controlSize.Height - clientArea.Height);
					}

					g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;
					g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
					g.DrawImage(image, destArea, sourceRect, GraphicsUnit.Pixel);

					// User paint runs after the image is drawn, so what it draws shows over it.
					if (this.IsUserPaint)
						((ControlBase)control).OnUserPaint(g);
				}
				else
				{
					//
					// draws using the control colors
					// to "clear" the window aor for empty but visible client areas.
					//
					g.Clear(SystemColors.Control);
					if (this.IsUserPaint)
						((ControlBase)control).OnUserPaint(g);
				}
			}
			finally
			{
				// Only a Graphics made here from BeginPaint is disposed; a caller's Graphics stays
				// open.
				if (autoDispose)
				{
					g.Dispose();
					WinSDK.EndPaint(hwnd, ref ps);
				}
			}
		}

		/// <summary>
		/// Draws the control's non client area using the designer's image.
		/// </summary>
		private void DrawControlNC()
		{
			var control = this.Control;
			var clientArea = ((ControlBase)control).ClientArea;
			if (clientArea.IsEmpty)
				return;

			var hwnd = control.Handle;
			// The window DC covers the whole window, frame included, unlike the client-only DC
			// used for WM_PAINT.
			var hdc = WinSDK.GetWindowDC(hwnd);
			var g = Graphics.FromHdc(hdc);
			try
			{
				// fill the top corner if the control is scrollable
				// and has 2 scrollbars visible.
				var gripRect = this.GetScrollBarGripRect(clientArea);
				if (!gripRect.IsEmpty)
					g.FillRectangle(SystemBrushes.Window, gripRect);

				var image = this.LastImage;
				if (image != null)
				{
					//
					// draws the last image along the NC area of the control.
					//
					var controlSize = control.Size;
					var visibleArea = g.VisibleClipBounds;

					g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;
					g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;

					// offset the clientarea when visible area is scrolled horizontally,
					// vertical scrolling is already accounted for.
					clientArea.X += (int)visibleArea.X;

					// make sure we are not overwriting a child control's client area.
					g.ExcludeClip(clientArea);

					g.DrawImage(image, visibleArea.X, 0, controlSize.Width, controlSize.Height);
				}
				else
				{
					g.ExcludeClip(clientArea);
					g.Clear(SystemColors.Control);
				}
			}
			finally
			{
				g.Dispose();
				WinSDK.ReleaseDC(hwnd, hdc);
			}
		}

		/// <summary>
		/// Produces the image for the control or its dirty children to be rendered.
		/// </summary>
		/// <returns></returns>
		private DynamicObject RenderControl()
		{
			var control = (IWisejComponent)this.Control;

			//
			// gets the rendering metrics only when dirty
			// This recurses down all children to 
			// only those that are dirty.
			// Control.Render() also updates the control configuration.
			//
			if (control.IsDirty)
			{
				// Rendering clears the dirty flag, so a control is rendered once per change, and
				// only a configuration that differs from the stored one is returned.
				var configuration = new DynamicObject(32);

				control.Render(configuration);
				control.IsDirty = false;

				// Updates the designer when the configuration object has changed.
				if (!configuration.IsEqual(control.Configuration))
				{
					// we return the new configuration if it has changed.
					return control.Configuration = configuration;
				}
			}
			return null;
		}
		#endregion

		#region Overlapped background

		/// <summary>
		/// Returns the part of the parent's last design image that lies under the control, or null
		/// when the parent has no image yet.
		/// </summary>
		Image IWisejDesignPainter2.GetOverlappedBackground()
		{
			var parentImage = ((this.Control.Parent as ControlBase)?.Painter as WisejControlPainter)?.LastImage;
			if (parentImage == null)
				return null;

			var bounds = Rectangle.Intersect(this.Control.Bounds, new Rectangle(Point.Empty, parentImage.Size));
			if (bounds.Width <= 0 || bounds.Height <= 0)
				return null;

			var image = new Bitmap(bounds.Width, bounds.Height);
			using (var g = Graphics.FromImage(image))
			{
				g.DrawImage(parentImage, new Rectangle(Point.Empty, bounds.Size), bounds, GraphicsUnit.Pixel);
			}
			return image;
		}

		#endregion

		#region WndProc

		/// <summary>
		/// WndProc
		/// </summary>
		/// <param name="m"></param>
		void IWisejDesignPainter.WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case WinSDK.WM_NCPAINT:
					this.WmNcPaint(ref m);
					break;
				case WinSDK.WM_PAINT:
					this.WmPaint(ref m);
					break;
				case WinSDK.WM_ERASEBKGND:
					this.WmEraseBkgnd(ref m);
					break;
				case WinSDK.WM_NCCALCSIZE:
					this.WmNcCalcSize(ref m);
					break;
			}
		}

		/// <summary>
		/// Intercept the client paint message
		/// to render via HTML/CSS.
		/// </summary>
		/// <param name="m"></param>
		private void WmPaint(ref Message m)
		{
			try
			{
				if (!this.Control.Disposing && !this.Control.IsDisposed)
					this.OnPaint(ref m, false);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Intercept the non client paint message
		/// to render via HTML/CSS.
		/// </summary>
		/// <param name="m"></param>
		private void WmNcPaint(ref Message m)
		{
			try
			{
				if (!this.Control.Disposing && !this.Control.IsDisposed)
					this.OnPaint(ref m, true);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Draws the client and non client areas when 
		/// the host window asks for it.
		/// </summary>
		/// <param name="m"></param>
		private void WmEraseBkgnd(ref Message m)
		{
			try
			{
				if (!this.Control.Disposing && !this.Control.IsDisposed)
				{
					using (var g = Graphics.FromHdc(m.WParam))
					{
						this.DrawControl(g);
						this.DrawControlNC();
					}
				}
			}
			catch
			{
			}
			// Returning 1 reports the background as erased, so Windows does not clear it again
			// over the drawn image.
			m.Result = (IntPtr)1;
		}

		/// <summary>
		/// Shrinks the system client area to match 
		/// our client area rectangle.
		/// </summary>
		/// <param name="m"></param>
		private void WmNcCalcSize(ref Message m)
		{
			try
			{
				if (!this.Control.Disposing && !this.Control.IsDisposed)
				{
					var control = (ControlBase)this.Control;
					WinSDK.RECT rect = new WinSDK.RECT();
					WinSDK.NCCALCSIZE_PARAMS size_params = new WinSDK.NCCALCSIZE_PARAMS();

					// A zero WParam means LParam points to a plain RECT; otherwise it points to
					// NCCALCSIZE_PARAMS.
					if (m.WParam == IntPtr.Zero)
						rect = (WinSDK.RECT)Marshal.PtrToStructure(m.LParam, typeof(WinSDK.RECT));
					else
					{
						size_params = (WinSDK.NCCALCSIZE_PARAMS)Marshal.PtrToStructure(m.LParam, typeof(WinSDK.NCCALCSIZE_PARAMS));
						rect = size_params.rcNewWindow;
					}

					var size = control.Size;
					var area = control.ClientArea;

					if (!area.IsEmpty)
					{
						// Each edge moves in by the gap between the control bounds and ClientArea,
						// e.g. width 200 with area Right 190 shrinks Right by 10.
						rect.Top += area.Y;
						rect.Left += area.X;
						rect.Right -= (size.Width - area.Right);
						rect.Bottom -= (size.Height - area.Bottom);

						if (m.WParam == IntPtr.Zero)
							Marshal.StructureToPtr(rect, m.LParam, false);
						else
						{
							size_params.rcNewWindow = rect;
							Marshal.StructureToPtr(size_params, m.LParam, false);
						}
					}

					// Zero is returned even when ClientArea is empty, leaving the rectangle read
					// from LParam unchanged.
					m.Result = IntPtr.Zero;
				}
			}
			catch
			{
			}
		}
		#endregion
	}
}

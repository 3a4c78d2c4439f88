/*
 * Designs a page shown as the root document, sized to follow the surface that holds it rather than
 * by the user. Initialize subscribes to the host's LoadComplete and caches the change service and
 * the Size descriptor. Once loading ends, the handler turns off scrolling on the parent, sizes the
 * page to the parent minus the page's own offset on each resize, and reports the change. Dispose
 * removes the LoadComplete subscription. PreFilterProperties reroutes AutoScroll to a
 * designer-held value, so editing it in the grid does not change the control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Web.Design;
using Wisej.Core.Design;
using Wisej.Design;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Windows.Forms.Design.Behavior;

namespace Wisej.Web.Design
{
	/// <include file='doc\PageDocumentDesigner.uex' path='docs/doc[@for="PageDocumentDesigner"]/*' />
	internal class PageDocumentDesigner : UserControlDocumentDesigner
	{
		/// <summary>
		/// Both fields stay null when no designer host is available at Initialize; the resize
		/// handler copes with either being null.
		/// </summary>
		private IComponentChangeService componentChangeService;
		private MemberDescriptor sizeMember;

		/// <include file='doc\PageDocumentDesigner.uex' path='docs/doc[@for="PageDocumentDesigner.Initialize"]/*' />
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);

			var host = (IDesignerHost)GetService(typeof(IDesignerHost));
			if (host != null)
			{
				// Removed again in Dispose; the sizing below waits for loading to end, so the
				// parent and Location it reads are those after loading.
				host.LoadComplete += Host_LoadComplete;
				componentChangeService = (IComponentChangeService)host.GetService(typeof(IComponentChangeService));
				sizeMember = TypeDescriptor.GetProperties(component)["Size"];
			}
		}

		/// <include file='doc\PageDocumentDesigner.uex' path='docs/doc[@for="PageDocumentDesigner.Dispose"]/*' />
		protected override void Dispose(bool disposing)
		{
			var host = (IDesignerHost)GetService(typeof(IDesignerHost));
			if (host != null)
				host.LoadComplete -= Host_LoadComplete;

			base.Dispose(disposing);
		}

		private void Host_LoadComplete(object sender, EventArgs e)
		{
			// The parent is cast to ScrollableControl; with AutoScroll off there, the page is
			// fitted to it instead of scrolled inside it.
			var overlay = (ScrollableControl)this.Control.Parent;
			overlay.AutoScroll = false;

			// Location is captured once when loading ends. Example: parent 1000x800 with offset
			// (10,20) gives a page of 990x780 on every later resize.
			var offset = Control.Location;
			overlay.SizeChanged += (s, a) =>
			{
				var size = overlay.Size;
				size.Width -= offset.X;
				size.Height -= offset.Y;
				Control.Size = size;

				// Reports the Size change with null old and new values; any exception from
				// listeners is swallowed so the resize still finishes and the selection is
				// refreshed.
				if (sizeMember != null)
				{
					try
					{
						componentChangeService?.OnComponentChanged(Control, sizeMember, null, null);
					}
					catch { }
				}

				DesignerUtils.RefreshSelection(Component);
			};
		}

		/// <include file='doc\PageDocumentDesigner.uex' path='docs/doc[@for="PageDocumentDesigner.SelectionRules"]/*' />
		public override SelectionRules SelectionRules
		{
			get
			{
				// No handles and no dragging: the page size comes only from the resize handler
				// above.
				return SelectionRules.None;
			}
		}

		/// <include file='doc\PageDocumentDesigner.uex' path='docs/doc[@for="PageDocumentDesigner.CanBeParentedTo"]/*' />
		public override bool CanBeParentedTo(System.ComponentModel.Design.IDesigner parentDesigner)
		{
			// Refuses to be dropped into any other designer's container.
			return false;
		}

		/// <include file='doc\PageDocumentDesigner.uex' path='docs/doc[@for="PageDocumentDesigner.PreFilterProperties"]/*' />
		protected override void PreFilterProperties(IDictionary properties)
		{
			base.PreFilterProperties(properties);

			// The new descriptor is bound to this designer's AutoScroll below, keeping the
			// original's attributes plus Visible serialization so the value is still written out.
			var descriptor = (PropertyDescriptor)properties["AutoScroll"];
			properties["AutoScroll"] = TypeDescriptor.CreateProperty(typeof(PageDocumentDesigner), descriptor, new Attribute[]
				{
						DesignerSerializationVisibilityAttribute.Visible
				});
		}

		/// <summary>
		/// Backs the rerouted AutoScroll; nothing in this class passes it to the control.
		/// </summary>
		bool _autoScroll = false;

		/// <include file='doc\PageDocumentDesigner.uex' path='docs/doc[@for="PageDocumentDesigner.AutoScroll"]/*' />
		bool AutoScroll
		{
			get { return _autoScroll; }
			set { _autoScroll = value; }
		}
	}
}

using System;
using System.CodeDom;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms.Design.Behavior;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace Wisej.Web.Design {
	/// <summary>
	/// This designer is the core of the Pages editor in the web even though the DocumentDesigner takes over user events and Page renders differently.
	/// </summary>
	class DesktopDocumentDesigner : DocumentDesigner {
		IComponentChangeService componentChangeService;
		MemberDescriptor sizeMember;

		/// <summary>
		/// The Size descriptor is cached so later size notifications can name the changed member.
		/// </summary>
		public override void Initialize(System.ComponentModel.IComponent component) {
			base.Initialize(component);

			IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
			if (host != null) {
				// Hooked here and unhooked in Dispose so the host does not keep this designer
				// alive.
				host.LoadComplete += Host_LoadComplete;
				this.componentChangeService = (IComponentChangeService)host.GetService(typeof(IComponentChangeService));
				sizeMember = TypeDescriptor.GetProperties(component)["Size"];
			}
		}

		protected override void Dispose(bool disposing) {
			
			IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
			if (host != null) {
				host.LoadComplete -= Host_LoadComplete;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// After loading, the page is made to fill its hosting overlay, keeping the offset it was
		/// loaded at.
		/// </summary>
		private void Host_LoadComplete(object sender, EventArgs e) {

			// Assumes the designed control's parent is a ScrollableControl; scrolling is turned
			// off because the page follows the overlay size.
			var overlay = (System.Windows.Forms.ScrollableControl)this.Control.Parent;
			overlay.AutoScroll = false;

			var offset = this.Control.Location;

			// resize with the parent control.
			overlay.SizeChanged += (s,a) => {
				// Example: a 1000x800 overlay with the page at (10,20) gives a 990x780 page.
				var size = overlay.Size;
				size.Width -= offset.X;
				size.Height -= offset.Y;
				this.Control.Size = size;

				// notify the designer that the page size has changed.
				if (sizeMember != null) {
					try {
						// Raised so the host marks the document changed and serializes the new
						// Size.
						componentChangeService?.OnComponentChanged(this.Control, sizeMember, null, null);
					}
					catch {
						// happen if the parent control doesn't support resizing like TabPage.
					}
				}

				Core.Design.DesignerUtils.RefreshSelection(this.Component);
			};
				
		}

		/// <summary>
		/// The page cannot be moved or resized by hand; its size follows the overlay.
		/// </summary>
		public override SelectionRules SelectionRules {
			get {
				return SelectionRules.None;
			}
		}
		public override bool CanBeParentedTo(IDesigner parentDesigner) {
			return false;
		}

		protected override void PreFilterProperties(IDictionary properties) {
			base.PreFilterProperties(properties);
			// Layout properties are hidden because the page is always the root and sized by its
			// host.
			properties.Remove("Dock");
			properties.Remove("Location");
			properties.Remove("Margin");
			properties.Remove("MinimumSize");
			properties.Remove("MaximumSize");
		}

	}
}

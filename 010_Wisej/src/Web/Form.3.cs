using System;
using Wisej.Base;
using Wisej.Core;
using System.Collections;
using System.Drawing;

namespace Wisej.Web {
	public partial class Form : IWisejWindow, IHasResponsiveProfiles {

		void IWisejComponent.UpdateWidget() {
			Update();
			state[0x10000000000UL] = true;
			UpdateSize();
		}

		string IWisejControl.AppearanceKey => AppearanceKey ?? "window";

		protected override void OnAddReferences(IList items) {

			// A closed form registers no references, not even the base ones.
			if (formState[FORMSTATE_CLOSED]) {
				return;
			}

			base.OnAddReferences(items);

			if (IsMdiChild) {
				// An MDI child registers its own menu only when merging is off or tabs show child
				// menus; otherwise the merged menu is registered instead.
				if (this.MdiParent.DisableMergedMenu || this.MdiParent.MdiTabProperties.ShowMdiChildMenu) {
					if (this.Menu != null)
						items.Add(this.Menu);
				}
				else if (this.MergedMenu != null)
					items.Add(this.MergedMenu);
			}
			else if (this.Menu != null)
				items.Add(this.Menu);

			if (TopLevel && this.Owner != null)
				items.Add(Owner);
		}
		/// <summary>
		/// Position and size are dropped from client updates; the window's own move and sizeChanged
		/// events are the only path that changes Location and Size.
		/// </summary>
		protected override void OnWebUpdate(object state) {

			dynamic sd = state;
			sd.Delete("x");
			sd.Delete("y");
			sd.Delete("width");
			sd.Delete("height");

			base.OnWebUpdate(state);
		}
		protected override void OnWebEvent(WisejEventArgs e) {
			switch (e.Type) {
				case "close":
				case "beforeClose":
					ProcessCloseWebEvent(e);
					break;
				case "maximize":
					this.WindowState = FormWindowState.Maximized;
					break;
				case "minimize":
					this.WindowState = FormWindowState.Minimized;
					break;
				case "restore":
					this.WindowState = FormWindowState.Normal;
					break;
				case "move":
					ProcessMoveWebEvent(e);
					break;
				case "sizeChanged":
					ProcessSizeChangedWebEvent(e);
					break;
				case "toolClick":
					ProcessToolClickWebEvent(e);
					break;
				default:
					base.OnWebEvent(e);
					break;
			}
		}

		private void ProcessCloseWebEvent(WisejEventArgs e) {
			if (!IsClosed) {
				// A close from the client always sets the result to Cancel before closing as
				// UserClosing.
				this.DialogResult = DialogResult.Cancel;
				Close(CloseReason.UserClosing);
			}
		}

		private void ProcessMoveWebEvent(WisejEventArgs e) {
			var location = e.Parameters.Location;
			if (location != null) {
				this.Location = new Point(Convert.ToInt32(location.left), Convert.ToInt32(location.top));
			}
		}

		private void ProcessSizeChangedWebEvent(WisejEventArgs e) {
			var size = e.Parameters.Size;
			// A size reported while the client thinks it is maximized is ignored unless the server
			// state is also Maximized, so the normal bounds are not overwritten.
			if (((bool?)size.maximized ?? false) && this.WindowState != FormWindowState.Maximized)
				return;

			this.Size = new Size(Convert.ToInt32(size.width), Convert.ToInt32(size.height));
		}
	}
}

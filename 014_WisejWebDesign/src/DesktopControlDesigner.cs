/*
 * Designer that lets its control accept only a Page as parent.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Design;

namespace Wisej.Web.Design {
	class DesktopControlDesigner : Core.Design.ControlDesigner {
		public override void Initialize(IComponent component) {
			base.Initialize(component);
		}
		/// <summary>
		/// A null parent designer is refused before its Component is read.
		/// </summary>
		public override bool CanBeParentedTo(IDesigner parentDesigner) {
			return parentDesigner != null && parentDesigner.Component is Page;
		}
	}
}

/*
 * Designer whose control never accepts any designer as its parent; initialization just defers to
 * the base.
 */
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms.Design.Behavior;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace Wisej.Design {
	using Wisej.Web;
	class PageControlDesigner : ControlDesigner {
		public override void Initialize(IComponent component) {
			base.Initialize(component);
		}
		public override bool CanBeParentedTo(IDesigner parentDesigner) {
			return false;
		}
	}
}

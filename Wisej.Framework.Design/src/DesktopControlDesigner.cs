/*
 * Designs a container control that may be placed only on a Page; Initialize adds nothing beyond
 * the base.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using Wisej.Web;

namespace Wisej.Design
{
	internal class DesktopControlDesigner : ParentControlDesigner
	{
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
		}

		/// <summary>
		/// A null parent designer, or one whose component is not a Page, refuses the placement.
		/// </summary>
		public override bool CanBeParentedTo(IDesigner parentDesigner)
		{
			return parentDesigner != null && parentDesigner.Component is Wisej.Web.Page;
		}
	}
}

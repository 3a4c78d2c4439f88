/*
 * Acts as a full-screen root document designer that cannot be moved, sized or placed inside
 * another designer, and hides the layout properties that do not apply to a root.
 */
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Wisej.Web;

namespace Wisej.Design
{
	internal class DesktopDocumentDesigner : DocumentDesigner
	{
		public override SelectionRules SelectionRules
		{
			get
			{
				return SelectionRules.None;
			}
		}
		public override bool IsFullScreen
		{
			get
			{
				return true;
			}
		}
		public override bool CanBeParentedTo(IDesigner parentDesigner)
		{
			return false;
		}
		/// <summary>
		/// Entries are removed after the base filter runs, so Dock, position, margin and size
		/// limits never show in the property grid.
		/// </summary>
		protected override void PreFilterProperties(System.Collections.IDictionary properties)
		{
			base.PreFilterProperties(properties);
			properties.Remove("Dock");
			properties.Remove("Location");
			properties.Remove("Margin");
			properties.Remove("MinimumSize");
			properties.Remove("MaximumSize");
		}
	}
}

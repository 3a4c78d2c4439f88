using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using Wisej.Base;
using Wisej.Web;

namespace Wisej.Design
{
	/// <summary>
	/// Provides a customized designer for the UserControl controls.
	/// </summary>
	internal class UserControlDesigner : ControlDesigner
	{
		protected override bool ShouldDrawBorder()
		{
			// The designer draws its own dashed border only when the control has none, so the
			// outline does not show twice. The default FixedSingle means no designer border when
			// the property is missing.
			return DesignerUtils.ReadProperty(this.Component, "BorderStyle", BorderStyle.FixedSingle) == BorderStyle.None;
		}
	}

}

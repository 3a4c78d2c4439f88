using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using Wisej.Base;
using Wisej.Web;

namespace Wisej.Design
{
	/// <summary>
	/// Provides a customized designer for the viewer controls.
	/// </summary>
	internal class ViewerControlDesigner : ControlDesigner
	{
		protected override bool ShouldDrawBorder()
		{
			// The designer draws its own border only when the control has none, so the outline
			// does not show twice.
			return DesignerUtils.ReadProperty(this.Component, "BorderStyle", BorderStyle.FixedSingle) == BorderStyle.None;
		}
	}

}

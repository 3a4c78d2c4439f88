/*
 * Designer that draws a design-time border only when the control has no border of its own.
 */
using System.ComponentModel.Design;
using Wisej.Core.Design;

namespace Wisej.Web.Design
{
	/// <summary>
	/// Designer for the <see cref="ViewerControl"/> control.
	/// </summary>
	internal class ViewerControlDesigner : ControlDesigner
	{

		/// <summary>
		/// A missing BorderStyle property reads as None, so a border is drawn.
		/// </summary>
		protected override bool ShouldDrawBorder()
		{
			return Wisej.Core.Design.DesignerUtils.ReadProperty<Wisej.Web.BorderStyle>(this.Component, "BorderStyle", Wisej.Web.BorderStyle.None) == Wisej.Web.BorderStyle.None;
		}
	}
}

using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	/// Specifies the data a vertical scroll bar uses to display a vertical scroll area (also called a scroll range).
	/// </summary>
	[ApiCategory("Content/ScrollBar")]
	public class VScrollProperties : ScrollProperties
	{
		/// <summary>
		/// Visible reads Owner.VScroll, so it needs a non-null owner, even though the Value setter
		/// tolerates a null one.
		/// </summary>
		public VScrollProperties(Control owner) : base(owner) { }

		/// <summary>
		/// Remarks Hidden: This property is not applicable to this control.
		/// </summary>
		public override ScrollOrientation Orientation => ScrollOrientation.VerticalScroll;

		/// <summary>
		/// Remarks Hidden: This property is not applicable to this control.
		/// </summary>
		public override bool Visible => Owner.VScroll;
	}
}

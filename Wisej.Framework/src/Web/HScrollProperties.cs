using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	/// Specifies the data a horizontal scroll bar uses to display a horizontal scroll area (also called a scroll range).
	/// </summary>
	[ApiCategory("Content/ScrollBar")]
	public class HScrollProperties : ScrollProperties
	{
		/// <summary>
		/// Visible reads Owner.HScroll, so it needs a non-null owner, even though the Value setter
		/// tolerates a null one.
		/// </summary>
		public HScrollProperties(Control owner) : base(owner) { }

		/// <summary>
		/// Remarks Hidden: This property is not applicable to this control.
		/// </summary>
		public override ScrollOrientation Orientation => ScrollOrientation.HorizontalScroll;

		/// <summary>
		/// Remarks Hidden: This property is not applicable to this control.
		/// </summary>
		public override bool Visible => Owner.HScroll;

	}
}

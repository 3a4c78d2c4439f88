using System.Windows.Forms;

namespace System.Windows.Forms {
	/// <summary>
	/// Represents a ColumnStyle that is linked to a style in Wisej.
	/// Any change to the properties set by the developer are forwarded to the Wisej counterpart.
	/// </summary>
	public class ColumnStyleProxy : ColumnStyle {
		/// <summary>
		/// Initializes a new instance of the ColumnStyleProxy class, with SizeType set 
		/// to AbsoluteSize and Width set to 0 pixels.
		/// </summary>
		public ColumnStyleProxy() : base() { }

		/// <summary>
		/// Initializes a new instance of the ColumnStyleProxy class with the given property values.
		/// </summary>
		/// <param name="sizeType">One of the SizeType values.</param>
		public ColumnStyleProxy(SizeType sizeType) : base(sizeType) { }

		/// <summary>
		/// Initializes a new instance of the ColumnStyleProxy class with the given property values.
		/// </summary>
		/// <param name="sizeType">One of the SizeType values.</param>
		/// <param name="width">The width, in either pixels or percent, of the column.</param>
		public ColumnStyleProxy(SizeType sizeType, float width) : base(sizeType, width) { }

		/// <summary>
		/// Gets or sets the Wisej counterpart.
		/// </summary>
		internal Wisej.Web.ColumnStyle Style { get; set; }
	}
}

using System.Windows.Forms;

namespace System.Windows.Forms {
	/// <summary>
	/// Represents a RowStyle that is linked to a style in Wisej.
	/// Any change to the properties set by the developer are forwarded to the Wisej counterpart.
	/// </summary>
	public class RowStyleProxy : RowStyle {
		/// <summary>
		/// Initializes a new instance of the RowStyleProxy class, with SizeType set 
		/// to AbsoluteSize and Height set to 0 pixels.
		/// </summary>
		public RowStyleProxy() : base() { }

		/// <summary>
		/// Initializes a new instance of the RowStyleProxy class with the given property values.
		/// </summary>
		/// <param name="sizeType">One of the SizeType values.</param>
		public RowStyleProxy(SizeType sizeType) : base(sizeType) { }

		/// <summary>
		/// Initializes a new instance of the RowStyleProxy class with the given property values.
		/// </summary>
		/// <param name="sizeType">One of the SizeType values.</param>
		/// <param name="height">The height, in either pixels or percent, of the row.</param>
		public RowStyleProxy(SizeType sizeType, float height) : base(sizeType, height) { }

		/// <summary>
		/// Gets or sets the Wisej counterpart.
		/// </summary>
		internal Wisej.Web.RowStyle Style { get; set; }
	}
}

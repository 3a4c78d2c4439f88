namespace Wisej.Web;

#region System.Drawing.Design

/// <summary>
/// Placement modes for a background image within a control; the numeric values 0 to 4 must stay
/// fixed for code that stores or compares them as integers.
/// </summary>
public enum ImageLayout {
	/// <summary>
	/// Specifies the image is positioned at the upper-left corner of the control.
	/// </summary>
	None = 0,

	/// <summary>
	/// Specifies the image is repeated to form the control's background.
	/// </summary>
	Tile = 1,

	/// <summary>
	/// Specifies the image is positioned in the center of the control.
	/// </summary>
	Center = 2,

	/// <summary>
	/// Specifies the image is stretched to stretch to span the control.
	/// </summary>
	Stretch = 3,

	/// <summary>
	/// Specifies the image is stretched to fit the control while maintaining its aspect ratio.
	/// </summary>
	Zoom = 4,

	/// <summary>
	/// Specifies the image is positioned at the upper-left corner of the control in its original size.
	/// </summary>
	OriginalSize = 5
}
#endregion // System.Drawing.Design

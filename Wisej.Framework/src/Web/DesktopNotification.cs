using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Represents a desktop notification.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class DesktopNotification : Base.Component {
		/// <summary>
		/// Adds no members or state; all behavior comes from Base.Component, which always receives
		/// true here.
		/// </summary>
		public DesktopNotification() : base(true) { }
	} //DesktopNotification
} //namespace

using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// Represents an desktop shortcut icon.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class DesktopShortcut : Base.Component  {
		/// <summary>
		/// Adds no members or state; all behavior comes from Base.Component, which always receives
		/// true here.
		/// </summary>
		public DesktopShortcut() : base(true) { }
	} //DesktopShortcut
} //namespace

namespace Wisej.Web {
	/// <summary>
	/// Specifies how and if a drag-and-drop operation should continue.
	/// </summary>
	public enum DragAction {
		Continue = 0,
	}
}

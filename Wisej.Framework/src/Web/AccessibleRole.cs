namespace Wisej.Web {
	/// <summary>
	/// Specifies values representing possible roles for an accessible object.
	/// </summary>
	public enum AccessibleRole {
		Default = -1,
	}
}

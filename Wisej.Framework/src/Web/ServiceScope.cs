namespace Wisej.Web;

/// <summary>
/// Specifies the lifetime of a service instance.
/// </summary>
[ApiCategory("General")]
public enum ServiceScope {
	/// <summary>
	/// The service instance is shared by the whole application.
	/// </summary>
	Global = 0,

	/// <summary>
	/// The service instance is kept for one session.
	/// </summary>
	Session = 1,

	/// <summary>
	/// The service instance is released at the end of the request.
	/// </summary>
	Transient = 2
}

namespace Wisej.Services
{
	/// <summary>
	/// Lifetime of the service instances held by a <see cref="ServiceScope"/>.
	/// </summary>
	public enum ServiceLifetime
	{
		/// <summary>
		/// The instances are kept for the duration of the session.
		/// </summary>
		Session
	}
}

using System;

namespace Wisej.Web
{
	/// <summary>
	/// Components that needs to create a weak-reference to objects in the session.
	/// </summary>
	/// <typeparam name="T">Type of the object referenced in the Session.</typeparam>
	[ApiCategory( "General" )]
	public sealed class SessionReference<T> where T : class
	{
		/// <summary>
		/// Gets the id of the instance inside the session object dictionary.
		/// </summary>
		public string Id { get; internal set; }

		/// <summary>
		/// Gets the weak-reference to the instance of <typeparamref name="T"/> stored in the session.
		/// </summary>
		public WeakReference<T> Instance { get; internal set; }
	}
}

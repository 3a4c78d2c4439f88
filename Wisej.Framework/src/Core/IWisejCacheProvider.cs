using System;

namespace Wisej.Core
{
	/// <summary>
	/// Stores the <see cref="Session"/> objects by id.
	/// </summary>
	internal interface IWisejCacheProvider
	{
		/// <summary>
		/// Returns the object stored with the key, or null.
		/// </summary>
		object Get(string key);

		/// <summary>
		/// Stores the object with the key; it expires after <paramref name="slidingExpiration"/> without access
		/// and <paramref name="itemRemovedCallback"/> is called with the removed object.
		/// </summary>
		void Set(string key, object value, TimeSpan slidingExpiration, Action<object> itemRemovedCallback);

		/// <summary>
		/// Removes the object stored with the key.
		/// </summary>
		void Remove(string key);

		/// <summary>
		/// Called when a request for the object stored with the key completes.
		/// </summary>
		void Update(string key);

		/// <summary>
		/// Returns a new unique id.
		/// </summary>
		string CreateNewID();
	}
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using Wisej.Base;

namespace Wisej.Core
{
	/// <summary>
	/// Provides access and controlled of the application storage. 
	/// </summary>
	[ApiCategory("General")]
	public abstract class BrowserStorage : IWisejSynchronized
	{
		/// <summary>
		/// Storage kind sent to the client with every call: 0 local, 1 session, 2 cookie, set by
		/// the sealed subclasses.
		/// </summary>
		private int storageType;
		private ClientBrowser browser;
		/// <summary>
		/// Pending callbacks keyed by storage key, with "*" for a key listing; one entry can
		/// combine several delegates for the same key.
		/// </summary>
		private Dictionary<string, Delegate> callbacks = new Dictionary<string, Delegate>();
		private object _syncLock = new object();

		internal BrowserStorage(ClientBrowser browser, int type)
		{
			this.browser = browser;
			this.storageType = type;
		}

		/// <summary>
		/// Stores the <paramref name="value"/> for the specified <paramref name="key"/> in the application cache for the current browser and application.
		/// </summary>
		/// <typeparam name="T">Type of the value.</typeparam>
		/// <param name="key">Name of the value that will be saved in the cache.</param>
		/// <param name="value">Value to store in the cache.</param>
		/// <remarks>
		/// The value is persisted in the storage and can be accessed from any other client requests serving the application, for this browser, until it is removed or the application expires.
		/// </remarks>
		public void SetValue<T>(string key, T value)
		{
			// Throws before any argument check when the browser does not report storage support,
			// so the feature check wins over a bad key.
			EnsureSupported();

			if (string.IsNullOrEmpty(key))
				throw new ArgumentNullException("key");

			// obfuscate the session id key.
			if (key == "Wisej.SessionId")
				key = "@" + key;

			// only serialize the value if it's not a primitive.
			object valueObject = value;
			// A null value is passed unchanged; primitives, strings, DateTime and Guid go as they
			// are and anything else is serialized first.
			if (value != null)
			{
				var type = value.GetType();
				if (!type.IsPrimitive && type != typeof(string) && type != typeof(DateTime) && type != typeof(Guid))
					valueObject = WisejSerializer.Serialize(value, WisejSerializerOptions.None);
			}

			Wisej.Web.Application.Call("setStorageValue", this.storageType, key, valueObject);
		}

		/// <summary>
		/// Gets the value of the specified <paramref name="key"/> from the application cache for the current browser and application.
		/// </summary>
		/// <typeparam name="T">Type of the value.</typeparam>
		/// <param name="key">Name of the value.</param>
		/// <param name="callback">Callback called when the value is available.</param>
		public void GetValue<T>(string key, Action<T> callback)
		{
			EnsureSupported();

			if (string.IsNullOrEmpty(key))
				throw new ArgumentNullException("key");
			if (callback == null)
				throw new ArgumentNullException("callback");

			// design time, return default(T).
			if (Wisej.Web.Application.RuntimeMode == false)
			{
				// Outside runtime mode the callback fires at once with default(T), e.g. 0 for int
				// or null for a string.
				callback(default);
				return;
			}

			if (key == "Wisej.SessionId")
				key = "@" + key;

			// check if we have any pending requests even 
			// if the keys don't exist on the client anymore, to at least return null or an empty string.
			bool pending = HasPendingRequest(key);
			// The callback is queued even when a request is already pending, so one client reply
			// serves every caller waiting on that key.
			PushCallback(key, callback);
			// Only the first caller for a key sends the request; later callers just join the
			// pending entry.
			if (!pending)
				Wisej.Web.Application.Call("getStorageValue", this.storageType, key);
		}

		/// <summary>
		/// Gets the value of the specified <paramref name="key"/> from the application cache for the current browser and application.
		/// </summary>
		/// <typeparam name="T">Type of the value.</typeparam>
		/// <param name="key">Name of the value.</param>
		/// <returns>A task that can be awaited to get the value.</returns>
		public Task<T> GetValueAsync<T>(string key)
		{
			var tcs = new TaskCompletionSource<T>();
			// The task completes only when the client reply reaches ProcessResponse; with no reply
			// it never completes.
			GetValue<T>(key, (value) => tcs.SetResult(value));
			return tcs.Task;
		}

		/// <summary>
		/// Gets the keys of all the values that are stored for the current browser and application.
		/// </summary>
		/// <param name="callback">Callback called when the keys are available.</param>
		public void GetKeys(Action<string[]> callback)
		{
			EnsureSupported();

			if (callback == null)
				throw new ArgumentNullException("callback");

			// design time, nothing to do.
			if (Wisej.Web.Application.RuntimeMode == false)
				return;

			// check if we have any pending requests even 
			// if the keys don't exist on the client anymore, to at least return null or an empty string.
			bool pending = HasPendingRequest("*");
			// Keys requests share the reserved "*" entry, so a stored key named "*" would collide
			// with them.
			PushCallback("*", callback);
			if (!pending)
				Wisej.Web.Application.Call("getStorageKeys", this.storageType);
		}

		/// <summary>
		/// Gets the keys of all the values that are stored for the current browser and application.
		/// </summary>
		/// <returns>A task that can be awaited to get the array of keys.</returns>
		public Task<string[]> GetKeysAsync()
		{
			var tcs = new TaskCompletionSource<string[]>();
			// Unlike GetValueAsync, outside runtime mode GetKeys never calls back, so this task
			// never completes there.
			GetKeys((value) => tcs.SetResult(value));
			return tcs.Task;
		}

		/// <summary>
		/// Removes the specified <paramref name="key"/> and its associated value from the application cache for the current browser and application.
		/// </summary>
		/// <param name="key">Name of the value to remove.</param>
		public void RemoveValue(string key)
		{
			EnsureSupported();

			if (string.IsNullOrEmpty(key))
				throw new ArgumentNullException("key");

			// obfuscate the session id key.
			if (key == "Wisej.SessionId")
				key = "@" + key;

			Wisej.Web.Application.Call("removeStorageValue", storageType, key);
		}

		/// <summary>
		/// Removes all the values for the current browser and application.
		/// </summary>
		public void Clear()
		{
			EnsureSupported();
			Wisej.Web.Application.Call("clearStorage", this.storageType);
		}

		// check if we have pending requests.
		private bool HasPendingRequest(string key)
		{
			bool exists = false;

			((IWisejSynchronized)this).Lock(() =>
			{
				// A key with a queued callback counts as pending until ProcessResponse removes it.
				exists = callbacks.ContainsKey(key);
			});

			return exists;
		}

		// add the callback for the specified key.
		private void PushCallback(string key, Delegate callback)
		{
			((IWisejSynchronized)this).Lock(() =>
			{
				Delegate del = null;
				// A second caller for the same key is chained with Delegate.Combine, so every
				// waiting callback is invoked in order.
				if (!callbacks.TryGetValue(key, out del))
					callbacks[key] = callback;
				else
					callbacks[key] = Delegate.Combine(del, callback);
			});
		}

		// Processes the response from the client.
		internal void ProcessResponse(dynamic data)
		{
			((IWisejSynchronized)this).Lock(() =>
			{
				// A reply without a key is taken as the answer to a keys request.
				string key = data.key ?? "*";
				Delegate callback = null;
				if (callbacks.TryGetValue(key, out callback))
				{
					// The entry is removed before invoking, so a callback that asks again for the
					// same key sends a new request.
					callbacks.Remove(key);

					if (key == "*")
					{
						// A missing or empty list still reaches the callback as an empty string
						// array, never as null.
						object keys = data.keys;
						if (keys == null)
							keys = new string[0];
						else if (keys is Array && (keys as Array).Length == 0)
							keys = new string[0];
						callback.DynamicInvoke(new object[] { keys });
					}
					else
					{
						object value = null;

						// only parse primitives.
						string valueInString = Convert.ToString(data.value);

						// For GetValue, Get the target type from the callback.
						var valueType = callback.Method.GetParameters()[0].ParameterType;

						// try to convert to the desired type.
						if (string.IsNullOrEmpty(valueInString) || valueType.IsArray && valueInString == "[]")
						{
							// An empty reply gives the type's default, e.g. 0 for int, an empty
							// array for array types and null for other reference types.
							if (valueType.IsPrimitive || valueType.IsValueType)
								value = Activator.CreateInstance(valueType);
							else if (valueType.IsArray)
								value = Activator.CreateInstance(valueType, 0);
						}
						else
						{
							// Text starting with '{', '[' or a quote, at least two characters
							// long, is parsed as serialized data; other text stays a string.
							if (valueInString.Length >= 2 &&
								(valueInString[0] == '{' || valueInString[0] == '[' || valueInString[0] == '\"'))
							{
								value = WisejSerializer.Parse(valueInString);
							}
							else
							{
								value = valueInString;
							}

							// for string based types, construct it directly.
							if (value is string)
							{
								if (valueType == typeof(Guid))
								{
									// An unparsable Guid becomes Guid.Empty rather than throwing.
									Guid.TryParse(value as string, out Guid guid);
									value = guid;
								}
								else if (valueType == typeof(DateTime))
								{
									// DateTime is parsed with the current culture; unparsable text
									// gives DateTime.MinValue.
									DateTime.TryParse(value as string, null, System.Globalization.DateTimeStyles.None, out DateTime date);
									value = date;
								}
								else if (valueType.IsEnum)
								{
									try
									{
										value = Enum.Parse(valueType, value as string);
									}
									catch
									{
										// An unknown enum name falls back to the first declared
										// value.
										value = valueType.GetEnumValues().GetValue(0);
									}
								}
							}

							// if the parsed value is still not of the desired type
							// then try a conversion.
							if (value.GetType() != valueType)
								value = Convert.ChangeType(value, Nullable.GetUnderlyingType(valueType) ?? valueType, CultureInfo.InvariantCulture);
						}

						// invoke the callback.
						callback.DynamicInvoke(new object[] { value });
					}
				}
			});
		}

		// raises an exception if the device doesn't support the browser storage.
		private void EnsureSupported()
		{
			// A missing feature flag counts as not supported.
			if (!(browser.Features.browserStorage ?? false))
				throw new ApplicationException(SR.GetString("BrowserStorageIsNotSupported"));
		}

		#region IWisejSynchronized

		object IWisejSynchronized.SyncLock => _syncLock;

		bool IWisejSynchronized.IsDisposed => Wisej.Web.Application.IsTerminated;

		/// <summary>
		/// Lock timeout of zero for this object's lock.
		/// </summary>
		int IWisejSynchronized.LockTimeout => 0;

		#endregion

	}
}

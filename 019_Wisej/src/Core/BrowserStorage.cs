using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Wisej.Base;

namespace Wisej.Core
{
	/// <summary>
	/// Defines a wrapper around a browser's storage objects.
	/// </summary>
	public abstract class BrowserStorage : IWisejSynchronized
	{
		/// <summary>
		/// Index of the browser storage this instance talks to: 0 local, 1 session, 2 cookie, as
		/// passed by the sealed subclasses below.
		/// </summary>
		int storageType;
		ClientBrowser browser;

		/// <summary>
		/// Pending callbacks keyed by storage key, or "*" for a keys request; several callers of
		/// the same key share one multicast delegate.
		/// </summary>
		private Dictionary<string, Delegate> callbacks = new Dictionary<string, Delegate>();
		private object _syncLock = new object();

		internal BrowserStorage(ClientBrowser browser, int type)
		{
			this.browser = browser;
			this.storageType = type;
		}

		/// <summary>
		/// Sets the value for a specified key in the browser's local storage.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="key">The key whose value to set.</param>
		/// <param name="value">The new value or null to remove the value for the specified key.</param>
		public void SetValue<T>(string key, T value)
		{
			EnsureSupported();

			if (string.IsNullOrEmpty(key))
				throw new ArgumentNullException("key");

			// the Wisej.SessionId cookie has to be prefixed with '@'.
			if (key == "Wisej.SessionId")
				key = "@" + key;

			// A null value is sent as is, which the browser treats the same as RemoveValue.
			object data = value;
			if (value != null)
			{
				var type = value.GetType();

				// do not serialize primitive types.
				if (!type.IsPrimitive && type != typeof(string) && type != typeof(DateTime) && type != typeof(Guid))
					data = WisejSerializer.Serialize(value, WisejSerializerOptions.None);
			}

			// Primitives, strings, DateTime and Guid go raw; everything else goes as serialized
			// text that ProcessResponse parses back when it starts with '{', '[' or '"'.
			ApplicationBase.Call("setStorageValue", storageType, key, data);
		}

		/// <summary>
		/// Gets the value of the specified key from the local storage.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="key">The key whose value to return.</param>
		/// <param name="callback">The callback that will be called with the result.</param>
		public void GetValue<T>(string key, Action<T> callback)
		{
			EnsureSupported();

			if (string.IsNullOrEmpty(key))
				throw new ArgumentNullException("key");

			if (callback == null)
				throw new ArgumentNullException("callback");

			// Outside runtime mode (for example in the designer) there is no browser, so the
			// callback gets the default value at once.
			if (ApplicationBase.RuntimeMode == false)
			{
				callback(default(T));
				return;
			}

			// to read the value of the Wisej.SessionId cookie it has to be prefixed with '@'.
			if (key == "Wisej.SessionId")
				key = "@" + key;

			// Checked before pushing: if a request for this key is already in flight, the new
			// callback joins it and no second message is sent, since one response answers all of
			// them.
			var sendRequest = !HasPendingRequest(key);

			// register the callback.
			PushCallback(key, callback);

			// send the msg.
			if (sendRequest)
				ApplicationBase.Call("getStorageValue", storageType, key);
		}

		/// <summary>
		/// Gets the value of the specified key from the local storage.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="key">The key whose value to return.</param>
		public Task<T> GetValueAsync<T>(string key)
		{
			var tcs = new TaskCompletionSource<T>();
			// The task never completes if the browser does not answer, and SetResult would throw
			// if the same lambda ran twice.
			GetValue<T>(key, (value) =>
			{
				tcs.SetResult(value);
			});

			return tcs.Task;
		}

		/// <summary>
		/// Gets the keys for all the local storage values in the browser.
		/// </summary>
		/// <param name="callback">The callback that will be called with the result.</param>
		public void GetKeys(Action<string[]> callback)
		{
			EnsureSupported();

			if (callback == null)
				throw new ArgumentNullException("callback");

			// Unlike GetValue, the callback is never invoked at design time, so a task from
			// GetKeysAsync stays pending there.
			if (ApplicationBase.RuntimeMode == false)
				return;

			// "*" is the reserved key for the keys request and cannot collide with a value key
			// because ProcessResponse maps a null key to it.
			var sendRequest = !HasPendingRequest("*");

			// register the callback.
			PushCallback("*", callback);

			// send the msg.
			if (sendRequest)
				ApplicationBase.Call("getStorageKeys", storageType);
		}

		/// <summary>
		/// Gets the keys for all the local storage values in the browser.
		/// </summary>
		public Task<string[]> GetKeysAsync()
		{
			var tcs = new TaskCompletionSource<string[]>();
			GetKeys((value) =>
			{
				tcs.SetResult(value);
			});

			return tcs.Task;
		}

		/// <summary>
		/// Removes the value of the specified key from the local storage.
		/// </summary>
		/// <param name="key">The key whose value to remove.</param>
		public void RemoveValue(string key)
		{
			EnsureSupported();

			if (string.IsNullOrEmpty(key))
				throw new ArgumentNullException("key");

			// the Wisej.SessionId cookie has to be prefixed with '@'.
			if (key == "Wisej.SessionId")
				key = "@" + key;

			ApplicationBase.Call("setStorageValue", storageType, key, null);
		}

		/// <summary>
		/// Clears the entire browser storage.  All data is removed forever.
		/// </summary>
		public void Clear()
		{
			EnsureSupported();
			ApplicationBase.Call("clearStorage", storageType);
		}

		/// <summary>
		/// Checks whether there are getStorageValue pending.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		bool HasPendingRequest(string key)
		{
			bool exists = false;

			this.Lock(() =>
			{
				exists = callbacks.ContainsKey(key);
			});

			return exists;
		}

		/// <summary>
		/// Saves the callback waiting for the response form the browser.
		/// </summary>
		/// <param name="callback"></param>
		void PushCallback(string key, Delegate callback)
		{
			this.Lock(() =>
			{
				// push back the callback into the component
				// until we get the response from the browser.
				Delegate target = null;
				if (!callbacks.TryGetValue(key, out target))
				{
					callbacks[key] = callback;
				}
				else
				{
					// Combine keeps invocation order, so callbacks run in the order they were
					// registered.
					callbacks[key] = Delegate.Combine(target, callback);
				}
			});
		}

		/// <summary>
		/// Receives the data from the browser and calls the corresponding callback.
		/// </summary>
		/// <param name="data"></param>
		internal void ProcessResponse(dynamic data)
		{
			this.Lock(() =>
			{
				// get the key this response refers to.
				string key = data.key ?? "*";

				// get the callbacks waiting.
				Delegate target;
				if (callbacks.TryGetValue((string)key, out target))
				{
					// remove the callback as it was pushed back by the component.
					callbacks.Remove((string)key);

					if ((string)key == "*")
					{
						// get the list of keys in the local storage.
						var list = data.keys;
						// Callers always get an array: a null or empty keys list becomes an empty
						// string array.
						if (list == null)
							list = new string[0];
						else if (list is System.Array && ((System.Array)list).Length == 0)
							list = new string[0];

						// call the user callback.
						target.DynamicInvoke(new object[] { list });
					}
					else
					{
						// get the value.
						object value = null;

						// if the value is a primitive type (including string) we receive it
						// raw from the browser, otherwise it's sent as a JSON object.
						string json = Convert.ToString(data.value);
						// The target type comes from the first registered callback's parameter;
						// all callbacks combined under one key must share that parameter type or
						// DynamicInvoke throws.
						var type = target.Method.GetParameters()[0].ParameterType;
						if (string.IsNullOrEmpty(json) == true || type.IsArray && json == "[]")
						{
							// An empty value yields default for value types (0, false, Guid.Empty)
							// and null for reference types; "[]" yields an empty array.
							if (type.IsPrimitive || type.IsValueType)
							{
								value = Activator.CreateInstance(type);
							}
							else if (json == "[]")
							{
								value = Activator.CreateInstance(type, 0);
							}
						}
						else
						{
							// Needs at least two characters, so "[]" or "{}" is parsed too;
							// shorter text stays a plain string and is then converted to the target type.
							if (json.Length > 1 && (json[0] == '{' || json[0] == '[' || json[0] == '"'))
							{
								value = WisejSerializer.Parse(json);
							}
							else
							{
								value = json;
							}

							// fix the value differences from the result coming from a deserializer and the
							// actual type of the callback delegate's parameter.
							if (value is string)
							{
								if (type == typeof(Guid))
									value = Guid.Parse((string)value);
								else if (type == typeof(DateTime))
								{
									DateTime datetime;
									// An unparsable date leaves DateTime.MinValue instead of
									// throwing.
									DateTime.TryParse((string)value, null, System.Globalization.DateTimeStyles.None, out datetime);
									value = datetime;
								}
								else if (type.IsEnum)
								{
									value = Enum.Parse(type, (string)value);
								}
							}

							// Invariant culture keeps "1.5" parsing as one and a half regardless
							// of the server culture.
							if (value.GetType() != type)
								value = Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, System.Globalization.CultureInfo.InvariantCulture);
						}

						// invoke the callback.
						target.DynamicInvoke(new object[] { value });
					}
				}
			});
		}

		/// <summary>
		/// Ensures that the current browser supports local storage.
		/// </summary>
		void EnsureSupported()
		{
			// A missing feature flag counts as unsupported.
			if (!(browser.Features.browserStorage ?? false))
			{
				throw new System.ApplicationException(SR.GetString("BrowserStorageIsNotSupported"));
			}
		}

		object IWisejSynchronized.SyncLock
		{
			get
			{
				return _syncLock;
			}
		}

		bool IWisejSynchronized.IsDisposed
		{
			get
			{
				// Once the application has terminated, Lock(action) skips every storage action.
				return ApplicationBase.IsTerminated;
			}
		}
	}

	/// <summary>
	/// Provides access to the browser's local storage.
	/// </summary>
	public sealed class LocalStorage : BrowserStorage
	{
		internal LocalStorage(ClientBrowser browser) : base(browser, 0) { }
	}

	/// <summary>
	/// Provides access to the browser's session storage.
	/// </summary>
	public sealed class SessionStorage : BrowserStorage
	{
		internal SessionStorage(ClientBrowser browser) : base(browser, 1) { }
	}

	/// <summary>
	/// Provides access to the browser's cookie storage.
	/// </summary>
	public sealed class CookieStorage : BrowserStorage
	{
		internal CookieStorage(ClientBrowser browser) : base(browser, 2) { }
	}
}

using System;

namespace Wisej.Web
{
	/// <summary>
	/// Stores values of the enabled properties.
	/// </summary>
	internal class PropertyStore : IDisposable
	{

		#region Constants

		/// <summary>
		/// Initial capacity for the PropertyStore if specified with the constructor.
		/// </summary>
		const int INITIAL_CAPACITY = 1;

		/// <summary>
		/// Capacity increment.
		/// </summary>
		const int INCREASE_CAPACITY = 2;

		/// <summary>
		/// Counter used to generate new keys.
		/// </summary>
		private static int keyCounter = 0;

		/// <summary>
		/// Special undefined object.
		/// </summary>
		static readonly object UNDEFINED = new object();

		#endregion

		#region Fields

		/// <summary>
		/// Stores the entries.
		/// </summary>
		Entry[] values = null;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes an instance of the PropertyStore.
		/// </summary>
		public PropertyStore(int capacity = 0)
		{
			// A capacity of zero or less leaves the array unallocated; it is created on the first
			// SetValue that stores something.
			if (capacity > 0)
				values = new Entry[capacity];
		}

		#endregion

		#region Properties

		/// <summary>
		/// Returns the length of the store array or 0 if not initialized.
		/// </summary>
		int Length
		{
			get
			{
				return values != null ? values.Length : 0;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns true if the store contains the specified key.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public bool HasValue(int key)
		{
			// Key 0 marks a free slot, so only positive keys can be present.
			return values != null && key > 0 && IndexOf(key) > -1;
		}

		/// <summary>
		/// Returns the value of a property.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="key"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public T GetValue<T>(int key, T defaultValue = default)
		{
			lock (this)
			{
				if (values != null)
				{
					var index = IndexOf(key);
					// The stored object is cast to T, so a stored value of another type throws
					// InvalidCastException.
					if (index > -1)
						return (T)values[index].Value;
				}
			}

			// Returned only when the key is absent; a stored null is returned as null, not
			// replaced by the default.
			return defaultValue;
		}

		/// <summary>
		/// Returns the value of a property.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="key"></param>
		/// <param name="defaultCallback"></param>
		/// <returns></returns>
		public T GetValue<T>(int key, Func<T> defaultCallback)
		{
			lock (this)
			{
				if (values != null)
				{
					var index = IndexOf(key);
					if (index > -1)
						return (T)values[index].Value;
				}
			}

			// The callback runs outside the lock and only when the key is absent, so it can call
			// back into this store.
			if (defaultCallback == null)
				return default;

			return defaultCallback();
		}

		/// <summary>
		/// Sets a new value to the property, returns true if the new value is different from the current one.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="key"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public bool SetValue<T>(int key, T value)
		{
			// UNDEFINED means "no default": the value is always stored, even when it equals
			// default(T).
			return SetValue(key, value, UNDEFINED);
		}

		/// <summary>
		/// Sets a new value to the property, returns true if the new value is different from the current one.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="key"></param>
		/// <param name="value"></param>
		/// <param name="defaultValue">Defines a default value which removes the property from the store if the new value is equal to it.</param>
		/// <returns></returns>
		public bool SetValue<T>(int key, T value, object defaultValue)
		{
			lock (this)
			{
				if (values == null)
				{
					// Nothing is stored yet and the value equals the default, so nothing changes
					// and no array is allocated.
					if (defaultValue != UNDEFINED && Equals(value, defaultValue))
						return false;

					values = new Entry[INITIAL_CAPACITY];
					values[0].Key = key;
					values[0].Value = value;
					return true;
				}

				// Setting the default value removes the entry; the result then tells whether an
				// entry was actually removed.
				if (defaultValue != UNDEFINED && Equals(value, defaultValue))
					return RemoveValue(key);

				var index = IndexOf(key);

				// existing value.
				if (index > -1)
				{
					// object.Equals compares boxed values by value, so setting an equal value
					// reports no change.
					if (Equals(values[index].Value, value))
						return false;

					values[index].Value = value;
				}
				else
				{
					// find an empty slot.
					index = Array.FindIndex<Entry>(values, o => o.Key == 0);

					// no empty slots, grow the array.
					if (index < 0)
					{
						// When no free slot is left, the array grows by INCREASE_CAPACITY. For
						// example, 1 slot becomes 3: the new key goes into slot 1 and slot 2 stays
						// free with key 0.
						int olength = values.Length;
						int nlength = olength + INCREASE_CAPACITY;
						var temp = new Entry[nlength];

						Array.Copy(values, temp, values.Length);

						values = temp;
						index = olength;
					}

					values[index].Key = key;
					values[index].Value = value;
				}
			}

			return true;
		}

		/// <summary>
		/// Removes the value of a property.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public bool RemoveValue(int key)
		{
			// Checked before taking the lock; IndexOf repeats the null check under the lock.
			if (values == null)
				return false;

			lock (this)
			{
				var index = IndexOf(key);
				if (index < 0)
					return false;

				// Removal shrinks the array by one. Removing index 1 of 3 copies slot 0, then slot
				// 2 into index 1, leaving 2 slots. Free slots are kept.
				var length = values.Length;

				// empty properties store.
				if (length <= 1)
				{
					// With a single slot left, the store goes back to the unallocated state of a
					// new instance.
					values = null;
					return true;
				}

				// shrink the array while removing the entry.
				var temp = new Entry[length - 1];

				// copy the part before the index (0 entries skipped).
				if (index > 0)
					Array.Copy(values, 0, temp, 0, index);

				// copy the rest of the array after the index (1 entry skipped).
				if (index < length - 1)
					Array.Copy(values, index + 1, temp, index, length - index - 1);

				values = temp;
				return true;
			}
		}

		/// <summary>
		/// Clones a property by cloning its values.
		/// </summary>
		/// <param name="source"></param>
		public void Clone(PropertyStore source, params int[] keys)
		{
			// The current values are dropped without being disposed, and they are replaced rather
			// than merged.
			values = null;

			if (source != null)
			{
				int length = source.Length;

				if (length > 0)
				{
					// Only the source is locked while it is read.
					lock (source)
					{
						// The copy keeps the source's length and slot positions. Slots filtered
						// out by keys remain free, with key 0.
						var newvalues = new Entry[length];

						for (int i = 0, l = source.Length; i < l; i++)
						{
							var item = source.values[i];
							var value = item.Value;

							// when keys is specified the property key must match one entry.
							if (keys == null || keys.Length == 0 || Array.IndexOf<int>(keys, item.Key) != -1)
							{
								if (value != null)
								{
									// Strings and Font instances are shared rather than cloned.
									// Other ICloneable values get their own copy, and values that
									// are not cloneable are shared by reference.
									if (value is ICloneable cloneable && !(value is string) && value is not System.Drawing.Font)
										value = cloneable.Clone();

									newvalues[i].Key = item.Key;
									newvalues[i].Value = value;
								}
								else
								{
									newvalues[i].Key = item.Key;
									newvalues[i].Value = null;
								}
							}
						}

						values = newvalues;
					}
				}
			}
		}

		/// <summary>
		/// Invokes the client method for the specified value.
		/// </summary>
		/// <param name="config"></param>
		/// <param name="name"></param>
		/// <param name="key"></param>
		/// <param name="filter"></param>
		/// <param name="transform"></param>
		internal bool Render<T>(dynamic config, string name, int key, Func<T, bool> filter = null, Func<T, object> transform = null)
		{
			if (values == null)
				return false;

			object value = null;
			lock (this)
			{
				var index = IndexOf(key);
				if (index < 0)
					return false;

				// The value is read under the lock. The filter and transform then run outside it.
				value = values[index].Value;
				// A stored null renders nothing, the same as a missing key.
				if (value == null)
					return false;
			}

			if (filter != null && !filter((T)value))
				return false;

			if (transform != null)
				value = transform((T)value);

			config[name] = value;
			return true;
		}

		/// <summary>
		/// Returns the index of the specified property key.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		int IndexOf(int key)
		{
			if (values == null)
				return -1;

			// Monitor locks are reentrant, so callers that already hold the lock can call IndexOf.
			lock (this)
			{
				for (int i = 0, l = values.Length; i < l; i++)
					if (values[i].Key == key)
						return i;
			}

			return -1;
		}

		/// <summary>
		/// Returns true if the properties store is empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				lock (this)
				{
					if (Length == 0)
						return true;

					// Free slots (key 0) do not count as values.
					for (int i = 0, l = values.Length; i < l; i++)
						if (values[i].Key > 0)
							return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Enumerates all the property stores.
		/// </summary>
		/// <param name="callback"></param>
		public void ForEach(Func<int, object, bool> callback)
		{
			if (callback == null)
				throw new ArgumentNullException("callback");

			lock (this)
			{
				if (Length == 0)
					return;

				// The callback runs inside the lock and also receives free slots with key 0 and a
				// null value. Returning false stops the loop.
				for (int i = 0, l = values.Length; i < l; i++)
					if (!callback(values[i].Key, values[i].Value))
						break;
			}
		}

		/// <summary>
		/// Returns true if two property stores have the same values.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if (obj is not PropertyStore store)
				return false;

			lock (this)
			{
				if (Length == 0 && store.Length == 0)
					return true;

				if (Length == 0 || store.Length == 0)
					return false;

				// Free slots are skipped, and keys are looked up by key, so slot order does not
				// affect equality.
				for (int i = 0, l = Length; i < l; i++)
				{
					var key = values[i].Key;
					if (key != 0)
					{
						if (!store.HasValue(key))
							return false;

						if (!Equals(values[i].Value, store.GetValue<object>(key)))
							return false;
					}
				}

				// The second pass catches keys present only in the other store.
				for (int i = 0, l = store.Length; i < l; i++)
				{
					var key = store.values[i].Key;
					if (key != 0)
					{
						if (!HasValue(key))
							return false;

						if (!Equals(store.values[i].Value, GetValue<object>(key)))
							return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Serves as the static default hash function.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Returns a new key for a property.
		/// </summary>
		/// <returns></returns>
		public static int NewKey
		{
			// Starts at 1, so generated keys never equal the free-slot marker 0.
			get { return System.Threading.Interlocked.Increment(ref keyCounter); }
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Disposes all the values that implement IDisposable.
		/// </summary>
		public void Dispose()
		{
			Dispose(null);
		}

		/// <summary>
		/// Disposes all the values that implement IDisposable skipping the properties specified in the exclude list.
		/// </summary>
		/// <param name="exclude"></param>
		public void Dispose(int[] exclude)
		{
			// for performance reasons Length is not checked within the lock.
			if (Length == 0)
				return;

			lock (this)
			{
				// The array is detached first, so the store is empty afterwards. Excluded values
				// are dropped without being disposed.
				var store = values;
				values = null;

				for (int i = 0, l = store.Length; i < l; i++)
				{
					if (exclude == null || Array.IndexOf<int>(exclude, store[i].Key) == -1)
						if (store[i].Value is IDisposable disposable)
							disposable.Dispose();
				}
			}
		}

		#endregion

		#region Entry
		// PropertyStore entry.
		struct Entry
		{
			/// <summary>
			/// 0 marks an unused slot.
			/// </summary>
			public int Key;
			public object Value;
		}

		#endregion
	}
}

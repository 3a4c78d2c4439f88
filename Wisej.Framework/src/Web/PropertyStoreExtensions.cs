using System;
using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	/// ControlExtension methods for the IHasPropertyStore class.
	/// </summary>
	internal static class PropertyStoreExtensions
	{
		/// <summary>
		/// Deterines whether the object has the specified property.
		/// </summary>
		/// <param name="o"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public static bool HasProperty(this IHasPropertyStore o, int key)
		{
			// A null store counts as not having the key.
			return o.Properties?.HasValue(key) ?? false;
		}

		/// <summary>
		/// Removes a property from the IHasPropertyStore instance.
		/// </summary>
		/// <param name="o"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public static void RemoveProperty(this IHasPropertyStore o, int key)
		{
			o.Properties?.RemoveValue(key);
		}

		/// <summary>
		/// Determines whether the object has one or more properties.
		/// </summary>
		/// <param name="o"></param>
		/// <returns></returns>
		public static bool HasProperties(this IHasPropertyStore o)
		{
			// A null store yields false, since null == false is false.
			return o.Properties?.IsEmpty == false;
		}

		/// <summary>
		/// Sets a property on the IHasPropertyStore instance.
		/// </summary>
		/// <param name="o"></param>
		/// <param name="key"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public static bool SetProperty<T>(this IHasPropertyStore o, int key, T value)
		{
			var properties = o.Properties;
			// The store is created on the first write.
			if (properties == null)
				o.Properties = properties = new PropertyStore();

			return properties.SetValue(key, value);
		}

		/// <summary>
		/// Sets a property on the ISupportsProperties instance.
		/// </summary>
		/// <param name="o"></param>
		/// <param name="key"></param>
		/// <param name="value"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public static bool SetProperty<T>(this IHasPropertyStore o, int key, T value, object defaultValue)
		{
			var properties = o.Properties;
			// No store exists and the value is the default, so nothing is allocated and no change
			// is reported.
			if (properties == null && Equals(value, defaultValue))
				return false;

			if (properties == null)
				o.Properties = properties = new PropertyStore();

			return properties.SetValue(key, value, defaultValue);
		}

		/// <summary>
		/// Returns the value of a property on the IHasPropertyStore instance.
		/// </summary>
		/// <param name="o"></param>
		/// <param name="key"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public static T GetProperty<T>(this IHasPropertyStore o, int key, T defaultValue = default)
		{
			var properties = o.Properties;
			if (properties == null)
				return defaultValue;

			return properties.GetValue<T>(key, defaultValue);
		}

		/// <summary>
		/// Returns the value of a property on the IHasPropertyStore instance.
		/// </summary>
		/// <param name="o"></param>
		/// <param name="key"></param>
		/// <param name="defaultCallback"></param>
		/// <returns></returns>
		public static T GetProperty<T>(this IHasPropertyStore o, int key, Func<T> defaultCallback)
		{
			var properties = o.Properties;
			if (properties == null)
			{
				// The callback runs only when there is no value to return.
				if (defaultCallback == null)
					return default;

				return defaultCallback();
			}

			return properties.GetValue(key, defaultCallback);
		}

		/// <summary>
		/// Sets a property on the IHasPropertyStore instance by cloning the property 
		/// from another IHasPropertyStore instance.
		/// </summary>
		/// <param name="o"></param>
		/// <param name="source"></param>
		/// <param name="keys"></param>
		/// <returns></returns>
		public static void CloneProperties(this IHasPropertyStore o, IHasPropertyStore source, params int[] keys)
		{
			// An empty or missing source leaves the target untouched. Otherwise Clone replaces
			// every value in the target.
			if (source.Properties == null || source.Properties.IsEmpty)
				return;

			var properties = o.Properties;
			if (properties == null)
				o.Properties = properties = new PropertyStore();

			properties.Clone(source.Properties, keys);
		}

		/// <summary>
		/// Returns the number of properties in the IHasPropertyStore instance.
		/// </summary>
		/// <param name="o"></param>
		/// <returns></returns>
		public static int Count(this IHasPropertyStore o)
		{
			var source = o.Properties;
			if (source == null)
				return 0;

			int count = 0;
			// Only positive keys are counted, which skips free slots.
			source.ForEach((k, v) => { count += k > 0 ? 1 : 0; return true; });
			return count;
		}

		/// <summary>
		/// Returns true if two objects have equal properties.
		/// No object can be null.
		/// </summary>
		/// <param name="o1"></param>
		/// <param name="o2"></param>
		/// <returns></returns>
		public static bool PropertiesAreEqual(this IHasPropertyStore o1, IHasPropertyStore o2)
		{
			var source1 = o1.Properties;
			var source2 = o2.Properties;

			// Two missing stores are equal. A missing store and an allocated one are not, even
			// when the allocated one is empty.
			if (source1 == null && source2 == null)
				return true;

			if (source1 == null || source2 == null)
				return false;

			return source1.Equals(source2);
		}

		/// <summary>
		/// Enumerates all the properties in the IHasPropertyStore instance.
		/// Returns false if the callback returns false, true if all the properties were enumerated.
		/// </summary>
		/// <param name="o"></param>
		/// <param name="compare"></param>
		/// <returns></returns>
		public static bool PropertiesAreEqual(this IHasPropertyStore o, Func<int, object, bool> compare)
		{
			if (compare == null)
				throw new ArgumentNullException("compare");

			var source = o.Properties;
			// Without a store the callback is never invoked and the result is false.
			if (source == null)
				return false;

			bool equals = true;
			// The callback also receives free slots with key 0.
			source.ForEach((key, value) => { equals = compare(key, value); return equals; });
			return equals;
		}

		/// <summary>
		/// Merges specific properties from sources to the target when they are not set in the target.
		/// </summary>
		/// <param name="target"></param>
		/// <param name="sources"></param>
		public static void MergeProperties(this IHasPropertyStore target, int[] properties, params IHasPropertyStore[] sources)
		{
			if (properties == null || properties.Length == 0)
				return;

			if (sources == null || sources.Length == 0)
				return;

			var knownProperties = target.Properties;

			for (int i = 0; i < properties.Length; i++)
			{
				var key = properties[i];
				if (knownProperties != null && knownProperties.HasValue(key))
					continue;

				// Sources are searched in argument order, and the first one that has the key
				// supplies its value.
				foreach (var source in sources)
				{
					if (source == null)
						continue;

					var knownValues = source.Properties;
					if (knownValues != null && knownValues.HasValue(key))
					{
						if (knownProperties == null)
							target.Properties = knownProperties = new PropertyStore();

						// The stored reference is copied as is, not cloned, so both stores share
						// the same object.
						knownProperties.SetValue(key, knownValues.GetValue<object>(key, null));
						break;
					}
				}
			}
		}

		/// <summary>
		/// Disposes all the values in the store that implement the IDisposable interface.
		/// Skips the properties in the exclude list.
		/// </summary>
		public static void DisposeProperties(this IHasPropertyStore o, params int[] exclude)
		{
			// Values in the exclude list are not disposed, but they are still removed from the
			// store.
			o.Properties?.Dispose(exclude);
		}
	}
}

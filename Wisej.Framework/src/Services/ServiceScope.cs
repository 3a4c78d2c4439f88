/*
 * Maps service types to instances for one ServiceLifetime, wrapping an inner Dictionary and
 * locking on the scope itself for writes and most lookups. The indexer getter, Keys, Values, Count
 * and enumeration read the inner dictionary without taking that lock. Dispose walks the stored
 * instances and disposes each IDisposable one that is not also an IServiceProvider; entries stay
 * in the dictionary afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Wisej.Core;

namespace Wisej.Services
{
	internal class ServiceScope : IDictionary<Type, object>, IDisposable
	{
		Dictionary<Type, object> _serviceInstances = new Dictionary<Type, object>();

		internal ServiceScope(ServiceLifetime lifetime)
		{
			this.Lifetime = lifetime;
		}

		public ServiceLifetime Lifetime { get; private set; }

		public object this[Type key]
		{
			get
			{
				// Throws KeyNotFoundException for a type that was never stored; TryGetValue is the
				// non-throwing lookup.
				return _serviceInstances[key];
			}
			set
			{
				lock (this)
				{
					// Adds a new entry or replaces an existing one, unlike Add, which throws
					// ArgumentException on a duplicate type.
					_serviceInstances[key] = value;
				}
			}
		}

		public ICollection<Type> Keys { get { return _serviceInstances.Keys; } }

		public ICollection<object> Values { get { return _serviceInstances.Values; } }

		public int Count { get { return _serviceInstances.Count; } }

		public void Add(Type key, object value)
		{
			lock (this)
			{
				_serviceInstances.Add(key, value);
			}
		}

		public void Clear()
		{
			lock (this)
			{
				_serviceInstances.Clear();
			}
		}

		public bool ContainsKey(Type key)
		{
			lock (this)
			{
				return _serviceInstances.ContainsKey(key);
			}
		}

		public bool Remove(Type key)
		{
			lock (this)
			{
				return _serviceInstances.Remove(key);
			}
		}

		public bool TryGetValue(Type key, out object value)
		{
			lock (this)
			{
				return _serviceInstances.TryGetValue(key, out value);
			}
		}

		public void Dispose()
		{
			lock (this)
			{
				foreach (var item in _serviceInstances.Values)
				{
					// Instances implementing IServiceProvider are passed over even when they also
					// implement IDisposable.
					if (item is IServiceProvider)
						continue;

					var disposable = item as IDisposable;
					if (disposable != null)
					{
						LogManager.Log($"Disposing service {item}");
						// Catching per item lets one failing Dispose be logged without stopping
						// disposal of the remaining services.
						try
						{
							disposable.Dispose();
						}
						catch(Exception ex)
						{
							LogManager.Log(ex);
						}
					}
				}
			}
		}

		#region IEnumerable<KeyValuePair<Type, object>> Members

		public bool IsReadOnly
		{
			get
			{
				// A plain Dictionary reports false here, so the pair-based Add and Remove below
				// modify the scope.
				return (this._serviceInstances as ICollection<KeyValuePair<Type, object>>).IsReadOnly;
			}
		}

		public void Add(KeyValuePair<Type, object> item)
		{
			lock (this)
			{
				(this._serviceInstances as ICollection<KeyValuePair<Type, object>>).Add(item);
			}
		}

		public bool Contains(KeyValuePair<Type, object> item)
		{
			lock (this)
			{
				return (this._serviceInstances as ICollection<KeyValuePair<Type, object>>).Contains(item);
			}
		}

		public void CopyTo(KeyValuePair<Type, object>[] array, int arrayIndex)
		{
			lock (this)
			{
				(this._serviceInstances as ICollection<KeyValuePair<Type, object>>).CopyTo(array, arrayIndex);
			}
		}

		public IEnumerator<KeyValuePair<Type, object>> GetEnumerator()
		{
			// The enumerator is returned outside the lock, so a concurrent write while it is in
			// use makes the next MoveNext throw.
			return (this._serviceInstances as IEnumerable<KeyValuePair<Type, object>>).GetEnumerator();
		}

		public bool Remove(KeyValuePair<Type, object> item)
		{
			lock (this)
			{
				return (this._serviceInstances as ICollection<KeyValuePair<Type, object>>).Remove(item);
			}
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this._serviceInstances.GetEnumerator();
		}

		#endregion
	}
}

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web;

/// <summary>
/// A container class that holds service instances.
/// </summary>
internal class ServiceContainer : IDisposable {

	/// <summary>
	/// Holds service instances mapped to their service types.
	/// </summary>
	private Dictionary<Type, ServiceEntry> _services = new();

	/// <summary>
	/// Holds either a fixed instance or a factory callback; a null instance is created lazily by
	/// GetService.
	/// </summary>
	private class ServiceEntry {
		public ServiceScope Scope;
		public object ServiceInstance;
		public Func<Type, ServiceScope, object> Callback;
	}

	/// <summary>
	/// Adds an instance of a service type to the list of available services.
	/// </summary>
	/// <param name="serviceType">Type of the service.</param>
	/// <param name="serviceInstance">Object that represents the instance of the service.</param>
	/// <param name="scope">The scope of the service instance.</param>
	/// <exception cref="System.ArgumentNullException">serviceType</exception>
	/// <exception cref="System.ArgumentException">
	/// The serviceType parameter describes a type that is already in the list of available services.
	/// </exception>
	public void AddService(Type serviceType, object serviceInstance, ServiceScope scope = ServiceScope.Session) {
		if (serviceType == null) {
			throw new ArgumentNullException(nameof(serviceType));
		}

		// Registering the same type twice throws instead of replacing; call RemoveService first to
		// swap an entry.
		if (_services.TryGetValue(serviceType, out _)) {
			throw new ArgumentException(SR.GetString("ServiceAlreadyExists", serviceType.FullName), nameof(serviceType));
		}

		_services[serviceType] = new ServiceEntry {
			Scope = scope,
			ServiceInstance = serviceInstance
		};
	}

	/// <summary>
	/// Adds an instance of a service generator to the list of available services.
	/// </summary>
	/// <param name="serviceType">The type of the service.</param>
	/// <param name="callback">The service generator factory callback.</param>
	/// <param name="scope">The scope of the service instance.</param>
	/// <exception cref="System.ArgumentNullException">serviceType</exception>
	/// <exception cref="System.ArgumentException">
	/// The serviceType parameter describes a type that is already in the list of available services.
	/// </exception>
	public void AddService(Type serviceType, Func<Type, ServiceScope, object> callback, ServiceScope scope = ServiceScope.Session) {
		if (serviceType == null) {
			throw new ArgumentNullException(nameof(serviceType));
		}

		if (_services.TryGetValue(serviceType, out var se)) {
			throw new ArgumentException(SR.GetString("ServiceAlreadyExists", serviceType.FullName), nameof(serviceType));
		}

		_services[serviceType] = new ServiceEntry {
			Scope = scope,
			Callback = callback
		};
	}

	/// <summary>
	/// Gets the instance of the specified service type.
	/// </summary>
	/// <param name="serviceType">The type of service to retrieve.</param>
	/// <returns>A service object of type <see cref="object"/>.
	/// -or-
	/// null if there is no service object of type serviceType.</returns>
	/// <exception cref="System.ArgumentNullException">serviceType</exception>
	public object GetService(Type serviceType) {
		if (serviceType == null) {
			throw new ArgumentNullException(nameof(serviceType));
		}

		// Reads and writes of the dictionary here are under the same lock used by OnEndRequest and
		// Dispose.
		lock (this) {
			_services.TryGetValue(serviceType, out var se);
			if (se == null) {
				return null;
			}

			// A callback runs only when no instance is cached, so its result is kept for the
			// service's scope.
			if (se.ServiceInstance == null && se.Callback != null) {
				se.ServiceInstance = se.Callback(serviceType, se.Scope);
			}

			// When neither an instance nor a callback yields a value, the type needs a public
			// parameterless constructor or Activator throws.
			if (se.ServiceInstance == null) {
				se.ServiceInstance = Activator.CreateInstance(serviceType);
			}

			return se.ServiceInstance;
		}
	}

	/// <summary>
	/// Removes the specified service type from the list of available services.
	/// </summary>
	/// <param name="serviceType">The type of service to remove.</param>
	/// <exception cref="System.ArgumentNullException">serviceType</exception>
	public void RemoveService(Type serviceType) {
		if (serviceType == null) {
			throw new ArgumentNullException(nameof(serviceType));
		}

		// Removing an entry does not dispose its instance; the caller keeps that responsibility.
		_services.Remove(serviceType);
	}

	/// <summary>
	/// Called when the request handling is terminated to release Transient scoped objects.
	/// </summary>
	public void OnEndRequest() {
		lock (this) {
			if (_services.Count > 0) {
				// releases all the services in the transient scope.
				var services = _services.Values.Where(s => s.Scope == ServiceScope.Transient);
				foreach (var se in services) {
					if (se.ServiceInstance is IDisposable di) {
						di.Dispose();
					}
					// Clearing the instance makes the next GetService rebuild it through the
					// callback or Activator.
					se.ServiceInstance = null;
				}
			}
		}
	}

	/// <summary>
	/// Performs application-defined tasks associated with freeing, releasing, or
	/// resetting unmanaged resources.
	/// </summary>
	public void Dispose() {

		// Entries are copied and cleared under the lock, then disposed outside it, so a Dispose
		// that calls back into this container cannot deadlock or modify the collection during
		// enumeration.
		ServiceEntry[] entries = null;
		lock (this) {
			if (_services.Count > 0) {
				entries = _services.Values.ToArray();
				_services.Clear();
			}
		}

		if (entries != null && entries.Length > 0) {
			foreach (var se in entries) {
				if (se.ServiceInstance is IDisposable di) {
					di.Dispose();
				}
			}
		}
	}
}

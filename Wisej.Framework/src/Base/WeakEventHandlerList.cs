namespace Wisej.Base;


using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

/// <summary>
/// Defines a wrapper for <see cref="EventHandlerList"/> that's able to automatically unsubscribe the event
/// for objects that are no longer in use.
/// </summary>
/// <remarks>
/// When objects that we want to handle events for go out of scope, the garbage collector won't entirely free their memory
/// because of the global event handler referencing them. To work around this we proxy the event, and reference the
/// user's handler weakly. When the user's object is no longer referenced, we unhook from the inner event.
///
/// Our proxy handler still must be a member function to guarantee the event is released.
/// </remarks>
internal class WeakEventHandlerList {

	EventHandlerList Events = new EventHandlerList();
	List<WeakHandler> Handlers = new List<WeakHandler>();

	public void AddHandler(object key, Delegate value) {
		if (key == null || value == null) return;

		var weakHandler = new WeakHandler(value);

		// The proxy captures only the WeakHandler, never the subscriber, so the event list does
		// not keep the subscriber alive. The first call that finds a dead target removes every
		// stale entry.
		Action<object, EventArgs> proxy = (s, e) => {
			if (!weakHandler.Invoke(s, e)) {
				lock (Handlers) {

					// Remove stale handlers.

					foreach (var staleHandler in Handlers.Where(h => !h.IsAlive).ToArray()) {
						Handlers.Remove(staleHandler);
						// Stale entries are removed under the current key, even if they were
						// registered under another key.
						Events.RemoveHandler(key, staleHandler.Handler);
					}
				}

			}
		};

		// The proxy is stored on the WeakHandler so that this exact delegate can later be removed
		// from Events.
		weakHandler.Handler = proxy;

		lock (Handlers) {
			Events.AddHandler(key, proxy);
			Handlers.Add(weakHandler);
		}
	}

	public void RemoveHandler(object key, Delegate value) {
		if (key == null || value == null) return;

		lock (Handlers) {

			// Remove handler for the target.

			var keyHandlers = Events[key]?.GetInvocationList();
			foreach (var handler in Handlers.Where(h => h.Target == value.Target && h.Method == value.Method && keyHandlers != null && keyHandlers.Contains(h.Handler)).Take(1).ToArray()) {
				Handlers.Remove(handler);
				Events.RemoveHandler(key, handler.Handler);
			}

			// Remove stale handlers.

			foreach (var staleHandler in Handlers.Where(h => !h.IsAlive).ToArray()) {
				Handlers.Remove(staleHandler);
				Events.RemoveHandler(key, staleHandler.Handler);
			}

			Handlers.TrimExcess();
		}
	}

	public bool HasHandler(object key) {
		if (key == null) return false;
		return Events[key] != null;
	}

	internal bool Raise(object key, object sender, EventArgs args) {
		Delegate eventHandler = null;

		lock (Handlers) {
			// The delegate is read under the lock but invoked outside it, so handlers can add or
			// remove subscriptions without deadlocking.
			eventHandler = Events[key];
		}

		if (eventHandler == null) return false;

		try {
			eventHandler.DynamicInvoke(new object[] { sender, args });
		}
		catch (TargetInvocationException ex) {
			// The handler's own exception is rethrown with its original stack trace, not as the
			// reflection wrapper.
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
		}

		return true;
	}

	private class WeakHandler {

		private WeakReference target;
		private MethodInfo methodInfo;

		public WeakHandler(Delegate handler) {
			this.methodInfo = handler.Method;
			// Static handlers have no target, so IsAlive is always true for them and they are
			// never treated as stale.
			if (!methodInfo.IsStatic)
				target = new WeakReference(handler.Target);
		}

		public bool IsAlive => target?.IsAlive ?? true;

		public object Target => this.target?.Target;

		public MethodInfo Method => this.methodInfo;

		public Action<object, EventArgs> Handler { get; set; }

		internal bool Invoke(object s, EventArgs e) {
			try {
				if (this.methodInfo.IsStatic) {
					this.methodInfo.Invoke(null, new object[] { s, e });
				}
				else {
					// The target is read into a local first so that it stays referenced during the
					// call. It cannot be collected between the alive check and the invoke.
					var target = this.Target;
					if (!this.IsAlive) {
						return false;
					}
					this.methodInfo.Invoke(target, new object[] { s, e });
				}
			}
			catch (TargetInvocationException ex) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
			}

			return true;
		}
	}
}

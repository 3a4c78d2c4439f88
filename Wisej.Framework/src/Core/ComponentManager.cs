using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Wisej.Core
{
	/// <summary>
	/// Keeps track of components.
	/// </summary>
	/// <remarks>
	/// ComponentManager is an internal class that creates instances of components,
	/// automatically assigns Ids and handles for each instance, allows finding components
	/// by Id, by Handle or custom Predicate and generates the output for all the components 
	/// that have been created or changed.
	/// </remarks>
	internal class ComponentManager : IDisposable, IWisejSynchronized
	{
		internal const string ID_PREFIX = "id_";
		
		private int LastComponentId = 0;
		private int LastCallbackId = 0;
		private List<object> References;

		private SynchronizedList<IWisejComponent> Dirty;
		private SynchronizedList<IWisejComponent> Disposed;
		private Dictionary<int, WeakReference<IWisejComponent>> ComponentsByHandle;
		private SynchronizedList<Action> ResponseCallbacks;
		private SynchronizedList<ClientScriptEntry> ClientScripts;
		private Dictionary<int, Action<object>> ClientCallbacks;

		private int InitialCapacity = 32; // initializer for new DynamicObject(), will be adjusted.

		internal ComponentManager()
		{
			this.References = new List<object>();
			this.Dirty = new SynchronizedList<IWisejComponent>();
			this.Disposed = new SynchronizedList<IWisejComponent>();
			this.ResponseCallbacks = new SynchronizedList<Action>();
			this.ClientScripts = new SynchronizedList<ClientScriptEntry>();
			this.ClientCallbacks = new Dictionary<int, Action<object>>();

			// weak references.
			this.ComponentsByHandle = new Dictionary<int, WeakReference<IWisejComponent>>();
		}

		/// <summary>
		/// Returns a new id for a component.
		/// The id can be any value as long as it's unique and non zero.
		/// </summary>
		/// <remarks>return LastId++ reaches int.MaxValue and causes the app to crash. We can ignore the problem when validating the id =>
		/// new component created after int.MaxValue will get the same handle if there are no more active components with the same handle => breaking
		/// existing client proxies after all the components are killed. Even worst case if all handles are taken, with the LastComponentId, we
		/// can just try them all in a sequence, although performance-wise it doesn't make any sense.</remarks>
		private int GetNewComponentId()
		{
			// Stays 0 when the dictionary is null after Dispose, and callers read 0 as "no
			// handle".
			int id = 0;
			int lastId = this.LastComponentId;
			var components = this.ComponentsByHandle;
			if (components != null)
				do
				{
					id = lastId = lastId + 1;

					// Wraps to 1 before int.MaxValue, so an id is never zero or negative. The
					// ContainsKey loop then skips handles still in use, for example after the wrap
					// 1, 2 and 3 are taken, so the next id becomes 4.
					if (id == int.MaxValue)
					{
						id = 1;
						lastId = 1;
					}
				} while (components.ContainsKey(id));

			this.LastComponentId = lastId;

			return id;
		}

		/// <summary>
		/// Registers a component with a session.
		/// </summary>
		/// <param name="component"></param>
		/// <returns>The handle of the new component.</returns>
		internal static int Register(IWisejComponent component)
		{
			return InitializeAndRegister(component);
		}

		/// <summary>
		/// Initializes the component and assigns a new id and handle, returning the handle.
		/// </summary>
		/// <param name="component">The component to initialize.</param>
		/// <returns>The component handle.</returns>
		private static int InitializeAndRegister(IWisejComponent component)
		{
			ComponentManager manager;
			int handle;

			// get new component handle.
			handle = component.Handle;
			if (handle != 0)
				return handle; // already initialized.

			var session = (Session)component.Session ?? Session.Current;
			if (session != null)
			{
				manager = session.ComponentManager;
				if (manager != null)
				{
					((IWisejSynchronized)manager).Lock(() =>
					{
						// this needs to run exclusively.
						// we could have received another call from the client to create the same component
						// that's why we need to check the handle again.
						handle = component.Handle;
						// Checked again inside the lock: another request may have registered the
						// same component between the first check and acquiring the lock, and
						// registering again would give it a second handle.
						if (handle != 0)
							return;

						handle = manager.GetNewComponentId();

						component.Id = ID_PREFIX + handle.ToString();
						component.Handle = handle;
						component.Session = session;

						var components = manager.ComponentsByHandle;
						if (components != null)
							components[component.Handle] = new WeakReference<IWisejComponent>(component);
					});
				}
			}
			else
			{
				// With no session the hash code serves as the handle and nothing is stored in
				// ComponentsByHandle, so GetComponent cannot find such a component by handle.
				handle = component.GetHashCode();

				component.Id = ID_PREFIX + handle.ToString();
				component.Handle = handle;
			}

			return handle;
		}

		/// <summary>
		/// Unregisters a component without queuing a destroy for the client (for internal components).
		/// 
		/// Called by the component's dispose method only.
		/// </summary>
		/// <param name="component"></param>
		internal static void Unregister(IWisejComponent component)
		{
			if (component == null || component.Handle == 0)
				return;

			var session = (Session)component.Session ?? Session.Current;

			if (session != null)
			{
				var manager = session.ComponentManager;
				if (manager != null)
				{
					((IWisejSynchronized)manager).Lock(() =>
					{
						// The flags are cleared so a component still sitting in the dirty list is
						// not rendered after it is unregistered.
						component.IsNew = false;
						component.IsDirty = false;

						manager.RemoveComponent(component);
					});
				}
			}
		}

		/// <summary>
		/// Unregisters a group of components without queuing a destroy for the client (for internal components).
		/// 
		/// Called by the Controls.Clear method only.
		/// </summary>
		/// <param name="components"></param>
		internal static void Unregister(IList components)
		{
			if (components == null || components.Count == 0)
				return;

			var session = Session.Current;

			if (session == null)
			{
				foreach (IWisejComponent item in components)
				{
					session = (Session)item.Session;
					if (session != null)
						break;
				}
			}

			if (session != null)
			{
				var manager = session.ComponentManager;
				if (manager != null)
				{
					((IWisejSynchronized)manager).Lock(() =>
					{
						foreach (IWisejComponent component in components)
						{
							// Every component is removed, rendered or not. No destroy is queued:
							// the client destroys these internal components with their owner.
							component.IsNew = false;
							component.IsDirty = false;
							manager.RemoveComponent(component);
						}
					});
				}
			}
		}

		/// <summary>
		/// Returns true when a component has been rendered.
		/// </summary>
		/// <param name="component"></param>
		/// <returns></returns>
		private static bool IsRendered(IWisejComponent component)
		{
			var control = component as IWisejControl;
			if (control != null)
			{
				// check that the control and its parent have been created.
				if (!control.Created ||
					control.Parent == null || !control.Parent.Created)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Marks a component as dirty and associates it to its session.
		/// </summary>
		/// <param name="component"></param>
		internal static void SetDirty(IWisejComponent component)
		{
			// Components without a handle or id are not tracked yet and are ignored. The same
			// component may be added many times; RenderComponents handles the duplicates.
			if (component == null || component.IsDisposed || component.Handle == 0 || component.Id == null)
				return;

			var session = (Session)component.Session ?? Session.Current;
			if (session != null)
			{
				var manager = session.ComponentManager;
				if (manager != null && !manager.IsDisposed)
				{
					// unordered collection for better performance.
					manager.Dirty?.Add(component);
				}
			}
		}

		/// <summary>
		/// Marks a component as disposed and associates it to its session.
		/// </summary>
		/// <param name="component"></param>
		internal static void SetDisposed(IWisejComponent component)
		{
			if (component == null || component.Handle == 0 || component.Id == null)
				return;

			var session = (Session)component.Session ?? Session.Current;
			if (session != null)
			{
				var manager = session.ComponentManager;
				if (manager != null && !manager.IsDisposed)
				{
					manager.Disposed?.Add(component);
				}
			}
		}

		/// <summary>
		/// Removes a weak reference from the global cache and removes all
		/// the queued client scripts for the component.
		/// </summary>
		/// <param name="component"></param>
		private void RemoveComponent(IWisejComponent component)
		{
			if (component == null || component.Handle == 0)
				return;

			// remove the weak reference.
			this.Lock(() => ComponentsByHandle?.Remove(component.Handle));

			// remove any client scripts that was added with UpdateWidget
			this.RemoveClientScripts(component);

			component.Id = null;
			component.Handle = 0;
			component.IsNew = false;
			component.IsDirty = false;
			component.Session = null;
		}

		/// <summary>
		/// Removes all the pending client scripts for the given component.
		/// </summary>
		/// <param name="component"></param>
		private void RemoveClientScripts(IWisejComponent component)
		{
			// this function is called from Dispose method so it must handle exceptions.
			try
			{
				// The Id is read before RemoveComponent sets it to null; afterwards no entry could
				// be matched.
				var id = component.Id;
				var clientScripts = this.ClientScripts;
				// remove all the client scripts created by this component.
				if (clientScripts?.Count == 0)
					return;

				// Iterates backwards so RemoveAt does not shift entries that are still to be
				// visited.
				for (int i = clientScripts.Count - 1; i >= 0; i--)
				{
					var entry = clientScripts[i];
					if (entry.id == id)
					{
						clientScripts.RemoveAt(i);

						if (entry.callback != 0)
						{
							// remove any client callbacks created for the client script entry.
							var callbacks = this.ClientCallbacks;
							if (callbacks != null && callbacks.Count > 0)
								lock (callbacks)
									callbacks.Remove(entry.callback);
						}
					}
				}
			}
			catch { }
		}

		/// <summary>
		/// Gets an WisejComponent by id.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		internal static IWisejComponent GetComponent(String id)
		{
			if (string.IsNullOrEmpty(id))
				return null;

			// parse from the "id_xxx" format.
			if (id.Length > ID_PREFIX.Length && int.TryParse(id.Substring(ID_PREFIX.Length), System.Globalization.NumberStyles.None, System.Globalization.NumberFormatInfo.InvariantInfo, out int handle))
				return GetComponent(handle);

			// convert the application id into the global component.
			if (id == Wisej.Web.Application.ID)
				return Wisej.Web.Application.TheApp;

			return null;
		}

		/// <summary>
		/// Gets an WisejComponent by handle.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		internal static IWisejComponent GetComponent(int key)
		{
			// Handles are always positive when issued through a session, so zero or negative keys
			// are rejected right away.
			if (key <= 0)
				return null;

			var session = Session.Current;
			if (session != null)
			{
				var manager = session.ComponentManager;
				if (manager != null)
				{
					WeakReference<IWisejComponent> item = null;
					var components = manager.ComponentsByHandle;
					if (components != null)
						if (components.TryGetValue(key, out item))
							if (item.TryGetTarget(out var target))
								return target;
				}
			}

			return null;
		}

		/// <summary>
		/// Find all the component that match the predicate and creates a list.
		/// </summary>
		/// <param name="match">Predicate to test each component.</param>
		/// <returns></returns>
		internal static IList<IWisejComponent> FindComponents(Predicate<IWisejComponent> match)
		{
			ComponentManager manager;
			if (match == null)
				throw new ArgumentNullException("match");

			var list = new List<IWisejComponent>();

			var session = Session.Current;
			if (session != null)
			{
				manager = session.ComponentManager;
				if (manager != null)
				{
					((IWisejSynchronized)manager).Lock(() =>
					{
						IWisejComponent target = null;
						var components = manager.ComponentsByHandle;
						if (components != null && components.Count > 0)
						{
							foreach (KeyValuePair<int, WeakReference<IWisejComponent>> pair in components)
							{
								if (pair.Value.TryGetTarget(out target) &&
									target != null &&
									match(target))
									list.Add(target);
							}
						}
					});
				}
			}
			return list;
		}

		/// <summary>
		/// Find the first component that match the predicate.
		/// </summary>
		/// <param name="match">Predicate to test each component.</param>
		/// <returns></returns>
		internal static IWisejComponent FindComponent(Predicate<IWisejComponent> match)
		{
			ComponentManager manager;
			if (match == null)
				throw new ArgumentNullException("match");

			IWisejComponent result = null;

			var session = Session.Current;
			if (session != null)
			{
				manager = session.ComponentManager;
				if (manager != null)
				{
					((IWisejSynchronized)manager).Lock(() =>
					{
						IWisejComponent target = null;
						var components = manager.ComponentsByHandle;
						if (components != null && components.Count > 0)
						{
							foreach (KeyValuePair<int, WeakReference<IWisejComponent>> pair in components)
							{
								if (pair.Value.TryGetTarget(out target) &&
									target != null &&
									match(target))
								{
									result = target;
									break;
								}
							}
						}
					});
				}
			}
			return result;
		}

		/// <summary>
		/// Creates a new instance of a component by name.
		/// </summary>
		/// <param name="data">JSON data object.</param>
		/// <returns></returns>
		internal static IWisejComponent CreateComponent(dynamic data)
		{
			Type type = null;

			// the data object uniquely defines the type of the component as type name or assembly qualified type name.
			string className = data.className;
			if (String.IsNullOrEmpty(className))
				return null;

			// find type in the main assembly first.
			if (!className.Contains(','))
				type = Wisej.Web.Application.GetMainAssembly().GetType(className);
			else
				type = System.Type.GetType(className);

			if (type == null)
				throw new System.TypeLoadException(Base.SR.GetString("TypeNotFound", className));

			if (!typeof(IWisejComponent).IsAssignableFrom(type))
				throw new InvalidCastException(Base.SR.GetString("NotIWisejComponent", className));

			// use the constructor that accepts the options object, when arguments are present.
			if (data.args != null)
			{
				foreach (ConstructorInfo constructor in type.GetConstructors())
				{
					ParameterInfo[] paramList = constructor.GetParameters();
					// Only a constructor taking a single object parameter receives the parsed
					// options. Otherwise the parameterless constructor is used, and Activator
					// throws if the type has none.
					if (paramList != null && paramList.Length == 1 && paramList[0].ParameterType == typeof(object))
					{
						var options = WisejSerializer.Parse(data.args);
						return (IWisejComponent)constructor.Invoke(new object[] { options });
					}
				}
			}

			// create the component instance using an empty constructor.
			return (IWisejComponent)Activator.CreateInstance(type);
		}

		#region Response Rendering

		/// <summary>
		/// Registers a callback for EndResponse
		/// </summary>
		/// <param name="callback"></param>
		internal static void RegisterEndResponseCallback(Action callback)
		{
			var session = Session.Current;
			if (session != null)
			{
				var manager = session.ComponentManager;
				if (manager != null)
				{
					manager.ResponseCallbacks?.Add(callback);
				}
			}
			else if (Wisej.Web.Application.RuntimeMode)
			{
				throw new ApplicationException(Wisej.Base.SR.GetString("InvalidSession"));
			}
		}

		/// <summary>
		/// Invokes all the registered EndResponse callbacks.
		/// </summary>
		/// <param name="response">The current response rendering.</param>
		internal static void InvokeEndResponseCallbacks(ResponseManager response)
		{
			if (response == null)
				return;

			Session session = Session.Current;
			if (session == null)
				return;

			ComponentManager manager = session.ComponentManager;
			if (manager == null)
				return;

			Action[] callbacks = null;
			var responseCallbacks = manager.ResponseCallbacks;
			if (responseCallbacks != null)
			{
				// continuously loop until the size is 0 because each callback might add more callbacks.
				while (responseCallbacks.Count > 0)
				{
					if (responseCallbacks.Count > 0)
					{
						callbacks = responseCallbacks.ToArray();
						responseCallbacks.Clear();
						responseCallbacks.TrimExcess();
					}

					if (callbacks != null && callbacks.Length > 0)
						foreach (var callback in callbacks)
							callback();
				}
			}
		}

		#endregion
		#region Client Scripts

		/// <summary>
		/// Unregisters all the previously registered client scripts for the given component.
		/// </summary>
		/// <param name="component"></param>
		internal static void UnregisterClientScripts(IWisejComponent component)
		{
			if (component == null)
				return;

			var session = (Session)component.Session ?? Session.Current;
			if (session != null)
			{
				var manager = session.ComponentManager;
				if (manager != null)
				{
					manager.RemoveClientScripts(component);
				}
			}
		}

		/// <summary>
		/// Registers a client script to be execute when the component is updated on the client.
		/// </summary>
		/// <param name="component"></param>
		/// <param name="script"></param>
		internal static void RegisterClientScript(IWisejComponent component, string script)
		{
			RegisterClientScript(component, script, null);
		}

		/// <summary>
		/// Registers a client script to be execute when the component is updated on the client.
		/// </summary>
		/// <param name="component"></param>
		/// <param name="script"></param>
		/// <param name="callback"></param>
		internal static void RegisterClientScript(IWisejComponent component, string script, Action<object> callback)
		{
			if (component == null)
				return;
			
			if (string.IsNullOrEmpty(script))
				return;

			var session = (Session)component.Session ?? Session.Current;
			if (session != null)
			{
				var manager = session.ComponentManager;
				if (manager != null)
				{
					var id = component.Id;
					if (id != null)
					{
						int callbackId = 0;
						if (callback != null)
						{
							callbackId = manager.RegisterClientCallback(callback);
						}

						manager.ClientScripts?.Add(new ClientScriptEntry
						{
							id = id,
							script = script,
							callback = callbackId
						});
					}
				}
			}
			else if (Wisej.Web.Application.RuntimeMode)
			{
				throw new ApplicationException(Wisej.Base.SR.GetString("InvalidSession"));
			}
		}

		private int RegisterClientCallback(Action<object> callback)
		{
			lock (ClientCallbacks)
			{
				var callbackId = this.GetNewClientCallbackId();
				this.ClientCallbacks?.Add(callbackId, callback);
				return callbackId;
			}
		}

		public static Action<object> GetClientCallback(int callbackId)
		{
			// Zero passes this check but never matches, because GetNewClientCallbackId never
			// issues 0.
			if (callbackId < 0)
				return null;

			Session session = Session.Current;
			Action<object> callback = null;

			if (session != null)
			{
				var manager = session.ComponentManager;
				if (manager != null)
				{
					var callbacks = manager.ClientCallbacks;
					if (callbacks != null && callbacks.Count > 0)
					{
						try
						{
							if (callbacks.TryGetValue(callbackId, out callback))
								callbacks.Remove(callbackId);
						}
						catch
						{ }
					}
				}
			}

			return callback;
		}

		/// <summary>
		/// Returns a new id for a client callback.
		/// The id can be any value as long as it's unique and non zero.
		/// </summary>
		private int GetNewClientCallbackId()
		{
			int id = 0;
			int lastId = this.LastCallbackId;
			var callbacks = ClientCallbacks;
			if (callbacks != null)
				do
				{
					id = lastId = lastId + 1;

					// Same wrap rule as component ids: callback ids stay between 1 and
					// int.MaxValue - 1, and ids still in the dictionary are skipped.
					if (id == int.MaxValue)
					{
						id = 1;
						lastId = 1;
					}

				} while (callbacks.ContainsKey(id));

			this.LastCallbackId = lastId;

			return id;

		}

		/// <summary>
		/// Registers a client javascript function for the given component.
		/// </summary>
		/// <param name="component"></param>
		/// <param name="name"></param>
		/// <param name="args"></param>
		/// <param name="first"></param>
		internal static void RegisterClientFunction(IWisejComponent component, string name, object[] args, bool first = false)
		{
			RegisterClientFunction(component, name, null, args, first);
		}

		/// <summary>
		/// Registers a client javascript function for the given component.
		/// </summary>
		/// <param name="component"></param>
		/// <param name="name"></param>
		/// <param name="callback"></param>
		/// <param name="args"></param>
		/// <param name="first"></param>
		internal static void RegisterClientFunction(IWisejComponent component, string name, Action<object> callback, object[] args, bool first = false)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");

			var session = (Session)component?.Session ?? Session.Current;
			if (session != null)
			{
				var manager = session.ComponentManager;
				if (manager != null)
				{
					var id = component?.Id;
					if (id != null)
					{
						int callbackId = 0;
						if (callback != null)
						{
							callbackId = manager.RegisterClientCallback(callback);
						}

						// prepend or append to the array.
						if (first)
							manager.ClientScripts?.Insert(0, new ClientScriptEntry { id = id, name = name, args = args, callback = callbackId });
						else
							manager.ClientScripts?.Add(new ClientScriptEntry { id = id, name = name, args = args, callback = callbackId });
					}
				}
			}
			else if (Wisej.Web.Application.RuntimeMode && !Wisej.Web.Application.Terminated)
			{
				throw new ApplicationException(Wisej.Base.SR.GetString("InvalidSession"));
			}
		}

		#endregion

		#region Rendering

		/// <summary>
		/// Renders all the components into the response object.
		/// </summary>
		internal static void Render(ResponseManager response)
		{
			ComponentManager manager;

			var session = Session.Current;
			if (session != null && response != null)
			{
				manager = session.ComponentManager;
				if (manager != null)
				{
					((IWisejSynchronized)manager).Lock(() =>
					{
						// Destroys come first: RemoveComponent clears Id and Handle, so a
						// component disposed and marked dirty in the same round is skipped by
						// RenderComponent, which returns on Handle 0.
						manager.DestroyComponents(response);
						manager.RenderComponents(response);
						manager.RenderAppState(response);
						// Client scripts are emitted after the destroy, render and app-state
						// actions, so every Create and Update they depend on is already in the
						// response when a script runs on the client.
						manager.RenderClientScripts(response); // must be last.
					});
				}
			}
		}

		/// <summary>
		/// Renders all the pending client scripts.
		/// </summary>
		/// <param name="response">The response that will contain the output.</param>
		private void RenderClientScripts(ResponseManager response)
		{
			if (response == null)
				return;

			this.Lock(() =>
			{
				var clientScripts = this.ClientScripts;
				if (clientScripts?.Count > 0)
				{
					var scripts = clientScripts.ToArray();
					clientScripts.Clear();
					clientScripts.TrimExcess();

					foreach (var script in scripts)
						response.AddAction(ResponseManager.ActionType.Eval, script);
				}
			});
		}

		/// <summary>
		/// Renders the state of the global Application component.
		/// </summary>
		/// <param name="response"></param>
		private void RenderAppState(ResponseManager response)
		{
			if (response == null)
				return;

			IWisejComponent app = Wisej.Web.Application.TheApp;
			if (app != null && app.IsDirty)
			{
				var config = new DynamicObject(4);
				app.Render(config);

				if (config.Count > 0)
					response.AddAction(ResponseManager.ActionType.Update, config);

				app.IsDirty = false;
			}
		}

		/// <summary>
		/// Gets a list of components that have been marked for disposal and
		/// queues the delete code in the response object.
		/// </summary>
		/// <param name="response">The response that will contain the output.</param>
		private void DestroyComponents(ResponseManager response)
		{
			if (response == null)
				return;

			IWisejComponent[] destroying = null;
			var disposed = this.Disposed;
			// single threaded. it's ok to get and clear the list.
			if (disposed != null)
				lock (disposed)
				{
					destroying = disposed.ToArray();
					disposed.Clear();
				}

			var size = (destroying != null) ? destroying.Length : 0;
			if (size > 0)
			{
				for (var i = 0; i < size; i++)
				{
					var component = destroying[i];
					if (component != null)
					{
						if (component.Id != null)
							response.AddAction(ResponseManager.ActionType.Destroy, new Boxed<string>(component.Id));

						RemoveComponent(component);
					}
				}
			}
		}

		/// <summary>
		/// Renders all dirty components.
		/// </summary>
		/// <param name="response">The response that will contain the output.</param>
		private void RenderComponents(ResponseManager response)
		{
			if (response == null)
				return;

			var dirty = this.Dirty;
			if (dirty?.Count > 0)
			{
				IWisejComponent[] changing = null;
				lock (dirty)
				{
					changing = dirty.ToArray();
					dirty.Clear();
				}

				var size = changing.Length;
				if (size > 0)
				{
					List<IWisejComponent> extenders = null;
					IWisejComponent changed;

					// first process all the normal components.
					for (var i = 0; i < size; i++)
					{
						changed = changing[i];

						if (!changed.Locked && !changed.IsDisposed)
						{
							// Extender providers are deferred and rendered after all other
							// components, so the components they extend are already created or
							// updated in this response. They are rendered even when their IsDirty
							// flag is already false.
							if (changed is IExtenderProvider)
							{
								// process last.
								if (extenders == null)
									extenders = new List<IWisejComponent>();

								extenders.Add(changed);
							}
							else if (changed.IsDirty)
							{
								RenderComponent(response, changed);
							}
						}

						// Cleared for every dequeued entry, including locked or disposed ones, so
						// a component added twice to the unordered dirty list renders only once.
						changed.IsDirty = false;
					}

					if (extenders != null)
					{
						// process extenders after all the other components.
						foreach (var extender in extenders)
							RenderComponent(response, extender);

						extenders.Clear();
					}
				}
			}
		}

		/// <summary>
		/// Renders all the dirty components that are referenced by a component.
		/// </summary>
		/// <param name="response">The response that will contain the output.</param>
		/// <param name="component">The component that contains the children to refresh.</param>
		private void RenderReferenced(ResponseManager response, IWisejComponent component)
		{
			if (response == null || component == null)
				return;

			IList referenced = null;

			lock (this)
			{
				// References is shared scratch space, reused between calls under lock(this), and
				// the components it names are copied out before rendering, because RenderComponent
				// re-enters this method.
				var references = this.References;
				component.Reference(references);

				if (references.Count > 0)
				{
					referenced = references.ToArray();
					// clear but don't trim to avoid having to resize on each update.
					this.References?.Clear();
				}
			}

			// render referenced components that were left out because
			// they are not in the component's Children collection.
			if (referenced != null && referenced.Count > 0)
			{
				foreach (var child in referenced)
				{
					// A referenced entry can be a list of components, and each item in it is
					// rendered on its own.
					IList items = child as IList;
					if (items != null)
					{
						if (items.Count > 0)
						{
							for (int i = 0; i < items.Count; i++)
							{
								try
								{
									var item = (IWisejComponent)items[i];
									if (item.IsDirty && !item.Locked)
										RenderComponent(response, item);
								}
								catch (Exception ex)
								{
									LogManager.Log(ex);
								}
							}
						}
					}
					else
					{
						var item = child as IWisejComponent;
						if (item != null && item.IsDirty && !item.Locked)
							RenderComponent(response, item);
					}
				}
			}
		}

		/// <summary>
		/// Renders a component to the response object.
		/// </summary>
		/// <param name="response">The response that will contain the output.</param>
		/// <param name="component">The component to render.</param>
		private void RenderComponent(ResponseManager response, IWisejComponent component)
		{
			if (response == null || component == null)
				return;

			if (component.Handle == 0)
				return;

			var isNew = component.IsNew;

			try
			{
				// don't render components that do not need  to be created.
				if (component is IWisejControl control && !control.Created)
					return;

				// A disposed component that is still registered gets a Destroy action so the
				// browser drops its widget. It is then removed below.
				if (component.IsDisposed)
				{
					LogManager.Log("Detected zombie: {0}", component.ToString());

					if (component.Id != null)
						response.AddAction(ResponseManager.ActionType.Destroy, new Boxed<string>(component.Id));
				}
				else
				{
					// recursively render referenced components.
					RenderReferenced(response, component);

					if (isNew)
					{
						// set the capacity to the average size of the new components.
						var config = new DynamicObject(InitialCapacity);
						// we don't need to call GC for new components because new components do not contain any cached configuration
						// and the client has no cached data that needs to be cleared.
						component.Render(config);
						component.Configuration = config;
						// Grows only, never shrinks: later configurations start at the largest
						// count seen so far. For example, after configurations of 12, 40 and 20
						// members it stays at 40.
						InitialCapacity = Math.Max(InitialCapacity, config.Count);

						// don't send empty objects.
						if (config.Count > 1)
						{
							config.TrimExcess();
							response.AddAction(ResponseManager.ActionType.Create, config);
						}
					}
					else
					{
						DynamicObject changes = null;
						var config = new DynamicObject(InitialCapacity);
						component.Render(config);
						InitialCapacity = Math.Max(InitialCapacity, config.Count);

						DynamicObject previous = component.Configuration;
						// A previous configuration with fewer than two members holds at most the
						// id, as after RefreshAll(false) clears it, so the whole new configuration
						// is sent instead of a diff.
						if (previous.Count < 2)
							changes = config;
						else
							changes = ((DynamicObject)config.Diff(previous));

						component.Configuration = config;
						if (changes != null)
						{
							// The diff may omit the id when it did not change, and the client
							// needs it to find the widget to update.
							changes["id"] = component.Id;
							changes.TrimExcess();
							response.AddAction(ResponseManager.ActionType.Update, changes);
						}
					}
				}

				// remove it if disposed.
				if (component.IsDisposed)
					RemoveComponent(component);
			}
			finally
			{
				// Always cleared, even if Render throws, so a failing component is not retried
				// forever in every response.
				component.IsDirty = false;
			}
		}

		#endregion

		#region Refresh

		/// <summary>
		/// Marks all components as dirty.
		/// </summary>
		/// <param name="create">New state on the client (true = new component).</param>
		internal static void RefreshAll(bool create)
		{
			ComponentManager manager;

			var session = Session.Current;
			if (session != null)
			{
				manager = session.ComponentManager;
				if (manager != null)
				{
					((IWisejSynchronized)manager).Lock(() =>
					{
						var components = manager.ComponentsByHandle;

						if (components?.Count > 0)
						{
							List<int> removed = null;
							IWisejComponent component = null;

							// A snapshot is used because dead entries are removed from the
							// dictionary after the loop, and UpdateWidget may register components
							// while it runs.
							foreach (var pair in components.ToArray())
							{
								if (pair.Value.TryGetTarget(out component) && component != null && !component.IsDisposed)
								{
									// if this method is invoked from Session.Create, the create flag will be set to true and the 
									// client will receive the full configuration for all components.
									// We still need to enqueue all the components so that we can render Client scripts even if 
									// the component has no configuration attribute.
									// Also, if the component is a new one, it will not appear in the Dirty or Disposed queues.
									component.IsDirty = true;
									component.IsNew = create;
									// clear the cache.
									if (!create)
										((DynamicObject)component.Configuration)?.Clear();

									component.UpdateWidget();
								}
								else
								{
									if (removed == null)
										removed = new List<int>();

									removed.Add(pair.Key);
								}
							}

							if (removed != null)
							{
								removed.ForEach(key => manager.ComponentsByHandle.Remove(key));
								LogManager.Log("RefreshAll:", "Removed ", removed.Count, " dead references.");
							}
						}

						var app = Wisej.Web.Application.TheApp;
						if (app != null)
						{
							app.Update();
						}
						else
						{
							LogManager.Log("RefreshAll:", "Invalid Session.");
						}
					});
				}
			}
		}

		#endregion

		#region State

		/// <summary>
		/// Applies a previously saved state (from Application.State) to the global components.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="state"></param>
		internal void ApplyState(Session session, dynamic state)
		{
			if (state == null)
				return;

			session = session ?? Session.Current;
			if (session != null)
			{
				foreach (dynamic item in state)
				{
					var component = GetComponent((string)item.id);
					if (component != null)
					{
						MergeState(component, item);
						component.UpdateComponent(item);
					}
				}
			}
		}

		/// <summary>
		/// Dispatches a series of events to the components.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="events"></param>
		internal void DispatchEvents(Session session, ICollection events)
		{
			if (events == null || events.Count == 0)
				return;

			session = session ?? Session.Current;

			IWisejComponent appInstance = Wisej.Web.Application.TheApp;
			if (appInstance != null)
			{
				foreach (dynamic e in events)
				{
					appInstance.Event(new WisejEventArgs(e));

					// Events stop as soon as the manager is disposed or the application is
					// terminated, because later events would run against a torn-down session.
					if (this.IsDisposed)
						return; // when the session is terminated we need to exit immediately.

					if (Wisej.Web.Application.IsTerminated)
						return;

				}
			}
			else
			{
				LogManager.Log("ProcessEvents:", "Invalid Session.");
			}
		}

		/// <summary>
		/// Merges the configuration of the component into the given JSON object.
		/// </summary>
		/// <param name="component"></param>
		/// <param name="newConfig"></param>
		private static void MergeState(IWisejComponent component, DynamicObject newConfig)
		{
			DynamicObject config;

			var filter = component.Filter;
			if (filter != null)
				config = (DynamicObject)filter(component, component.Configuration, "GetConfiguration");
			else
				config = (DynamicObject)component.Configuration;

			if (config == null)
				return; // the component does not get rendered.

			// merge all the state props into the component configuration.
			// this doesn't merge child objects that might be a merge of multiple properties.
			lock (config)
			{
				foreach (DynamicObject.Member member in newConfig)
				{
					config[member.Name] = member.Value;
				}
			}
		}

		#endregion

		#region IDisposable

		private bool _disposed;

		public virtual void Dispose()
		{
			if (_disposed)
				return;

			_disposed = true;

			// Fields are set to null instead of cleared, which is why every member checks for
			// null; static entry points also check IsDisposed.
			Dirty = null;
			Disposed = null;
			References = null;
			ClientScripts = null;
			ClientCallbacks = null;
			ResponseCallbacks = null;
			ComponentsByHandle = null;
		}

		public bool IsDisposed { get { return _disposed; } }

		#endregion
		#region Locking

		private object _syncLock = new object();

		object IWisejSynchronized.SyncLock { get { return _syncLock; } }
		/// <summary>
		/// The value 0 is passed to IWisejSynchronized as the lock timeout for this manager.
		/// </summary>
		int IWisejSynchronized.LockTimeout { get { return 0; } }

		#endregion
		#region Entities

		private class ClientScriptEntry
		{
			public string id;
			public string name;
			public string script;
			public object[] args;
			public int callback;
		}

		#endregion
	}
}

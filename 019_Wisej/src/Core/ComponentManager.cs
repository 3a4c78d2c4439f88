using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Web.UI;
using Wisej.Base;
using System.IO;
using System.Security.Cryptography;
using System.ComponentModel;
namespace Wisej.Core
{
	/// <summary>
	/// Handles component serialization and the communication from-to the client.
	/// </summary>
	internal class ComponentManager : IDisposable, IWisejSynchronized
	{
		internal const string ID_PREFIX = "id_";

		private object _syncLock = new object();
		private int LastComponentId;
		private List<object> ReferencesTemplate;
		private List<IWisejComponent> Dirty;
		private List<IWisejComponent> Disposed;
		private Dictionary<int, WeakReference<IWisejComponent>> ComponentsByHandle;
		private List<Action> ResponseCallbacks;
		private List<ClientScriptEntry> ClientScripts;
		private List<GCHandle> ClientCallbacks;

		internal ComponentManager()
		{
			this.Dirty = new List<IWisejComponent>();
			this.ClientCallbacks = new List<GCHandle>();
			this.ResponseCallbacks = new List<Action>();
			this.Disposed = new List<IWisejComponent>();
			this.ReferencesTemplate = new List<object>();
			this.ClientScripts = new List<ClientScriptEntry>();
			this.ComponentsByHandle = new Dictionary<int, WeakReference<IWisejComponent>>();
		}

		/// <summary>
		/// Gets a new handle for the given component.
		/// </summary>
		/// <returns></returns>
		private int GetNewHandle()
		{
			// Handles are never 0, because 0 marks a component with no handle. The search starts
			// after the last issued value and skips any handle still in the map. For example, with
			// LastComponentId 5 and handle 6 in use, it returns 7 and stores 7.
			var handle = 0;
			var lastId = this.LastComponentId;
			do
			{
				handle = lastId += 1;
				// When the counter reaches int.MaxValue it wraps back to 1, and the loop keeps
				// going until it finds a free handle.
				if (handle == int.MaxValue)
				{
					handle = 1;
					lastId = 1;
				}
			}
			while (this.ComponentsByHandle.ContainsKey(handle));
			this.LastComponentId = lastId;

			return handle;
		}

		#region Component Lifecycle

		/// <summary>
		/// Registers the component with the ComponentManager and assigns a component id.
		/// </summary>
		/// <param name="component"></param>
		internal static int Register(IWisejComponent component)
		{
			return InitializeAndRegister(component);
		}
		/// <summary>
		/// Initializes the internal id and optionally registers the component with the ComponentManager.
		/// </summary>
		/// <param name="component"></param>
		/// <returns></returns>
		private static int InitializeAndRegister(IWisejComponent component)
		{
			// This first check outside the lock is a fast path for components that already have a
			// handle.
			var handle = component.Handle;
			if (handle != 0)
				return handle;

			var session = Session.Current;
			if (session != null)
			{
				var manager = session.ComponentManager;
				if (manager != null)
				{
					manager.Lock(() =>
					{
						// Check again under the lock, because another thread may have registered
						// the component between the first check and taking the lock.
						handle = component.Handle;
						if (handle != 0)
							return;

						handle = manager.GetNewHandle();
						component.Id = ID_PREFIX + handle;
						component.Handle = handle;
						component.Session = session;
						// The map holds only a weak reference, so registering a component does not
						// keep it alive. Entries whose targets were collected are pruned in
						// RefreshAll.
						manager.ComponentsByHandle[component.Handle] = new WeakReference<IWisejComponent>(component);
					});
				}
			}
			else
			{
				// Without a session the hash code becomes the handle. The component is never added
				// to any map, so GetComponent(int) will not find it.
				handle = component.GetHashCode();
				component.Id = ID_PREFIX + handle;
				component.Handle = handle;
			}

			return handle;
		}

		/// <summary>
		/// Unregisters and removes a component without sending the destroy command to the client (for internal components).
		/// </summary>
		/// <param name="component"></param>
		internal static void Unregister(IWisejComponent component)
		{
			if (component == null || component.Handle == 0)
				return;

			// The session the component was registered with takes precedence over the current one,
			// so removal reaches the manager that owns the handle.
			var session = (Session)component.Session ?? Session.Current;
			if (session != null)
			{
				var manager = session.ComponentManager;
				if (manager != null)
				{
					manager.Lock(() =>
					{
						// Clearing the flags first means a later render pass treats the component
						// as neither new nor dirty.
						component.IsNew = false;
						component.IsDirty = false;

						manager.RemoveComponent(component);
					});
				}
			}
		}

		/// <summary>
		/// Unregisters and removes a component without sending the destroy command to the client (for internal components).
		/// </summary>
		/// <param name="components"></param>
		internal static void Unregister(IList components)
		{
			if (components.Count == 0)
				return;

			var session = Session.Current;
			if (session != null)
			{
				var manager = session.ComponentManager;
				if (manager != null)
				{
					manager.Lock(() =>
					{
						foreach (IWisejComponent component in components)
						{
							component.IsNew = false;
							component.IsDirty = false;

							manager.RemoveComponent(component);
						}
					});
				}
			}
		}
		/// <summary>
		/// Adds a component to the dirty list.
		/// </summary>
		/// <param name="component"></param>
		internal static void SetDirty(IWisejComponent component)
		{
			// Components that are disposed or were never registered are ignored, so the dirty list
			// only holds live registered components. The same component may be added more than
			// once.
			if (component == null || component.IsDisposed || component.Handle == 0 || component.Id == null)
				return;

			var session = (Session)component.Session ?? Session.Current;
			if (session != null)
			{
				var manager = session.ComponentManager;
				if (manager != null)
				{
					manager.Lock(() =>
					{
						manager.Dirty.Add(component);
					});
				}
			}
		}

		/// <summary>
		/// Adds a component to the disposed list.
		/// </summary>
		/// <param name="component"></param>
		internal static void SetDisposed(IWisejComponent component)
		{
			// There is no IsDisposed check here, unlike SetDirty, because this method is called
			// for components being disposed.
			if (component == null || component.Handle == 0 || component.Id == null)
				return;

			var session = (Session)component.Session ?? Session.Current;
			if (session != null)
			{
				var manager = session.ComponentManager;
				if (manager != null)
				{
					manager.Lock(() =>
					{
						manager.Disposed.Add(component);
					});
				}
			}
		}

		/// <summary>
		/// Removes the component from the ComponentManager.
		/// </summary>
		/// <param name="component"></param>
		private void RemoveComponent(IWisejComponent component)
		{
			if (component == null || component.Handle == 0)
				return;

			// RemoveClientScripts matches on component.Id, so it must run before the Id is cleared
			// below.
			this.ComponentsByHandle.Remove(component.Handle);

			this.RemoveClientScripts(component);

			// reset the component.
			component.Id = null;
			component.Handle = 0;
			component.IsNew = false;
			component.IsDirty = false;
			component.Session = null;
		}

		/// <summary>
		/// Remove any entries that were associated with the given component id defined by a client function and not executed yet.
		/// Free the callbacks for those methods too.
		/// </summary>
		private void RemoveClientScripts(IWisejComponent component)
		{
			try
			{
				var id = component.Id;
				var clientScripts = this.ClientScripts;
				if (clientScripts.Count == 0)
					return;

				// The loop runs backwards so that RemoveAt does not shift entries that have not
				// been visited yet.
				for (var i = clientScripts.Count - 1; i >= 0; i--)
				{
					var script = clientScripts[i];
					if (script.id == id)
					{
						clientScripts.RemoveAt(i);

						if (script.callback != 0L)
						{
							// The callback value is the GCHandle stored as a long, and 0 means
							// there is no callback. Freeing it here releases a delegate the client
							// will now never call back.
							var gHandle = GCHandle.FromIntPtr((IntPtr)script.callback);
							this.ClientCallbacks.Remove(gHandle);
							if (gHandle.IsAllocated)
								gHandle.Free();
						}
					}
				}
			}
			catch
			{
			}
		}

		#endregion

		#region Find Components


		/// <summary>
		/// Returns the widget with the given id.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		internal static IWisejComponent GetComponent(string id)
		{
			if (string.IsNullOrEmpty(id))
				return null;

			// An id such as "id_42" parses to handle 42. Ids that are not numeric after the prefix
			// fall through to the application id check.
			if (id.Length > ID_PREFIX.Length)
			{
				var handle = 0;
				if (int.TryParse(id.Substring(ID_PREFIX.Length), out handle))
					return GetComponent(handle);
			}

			if (id == ApplicationBase.ID)
				return ApplicationBase.TheApp;

			return null;
		}

		/// <summary>
		/// Returns the widget with the given handle.
		/// </summary>
		/// <param name="handle"></param>
		/// <returns></returns>
		internal static IWisejComponent GetComponent(int handle)
		{
			if (handle == 0)
				return null;

			var session = Session.Current;
			if (session != null)
			{
				var manager = session.ComponentManager;
				if (manager != null)
				{
					WeakReference<IWisejComponent> reference = null;
					if (manager.ComponentsByHandle.TryGetValue(handle, out reference))
					{
						IWisejComponent component = null;
						if (reference.TryGetTarget(out component))
							return component;
					}
				}
			}

			return null;
		}
		/// <summary>
		/// Returns the widgets that match the specified predicate.
		/// </summary>
		/// <param name="match"></param>
		/// <returns></returns>
		internal static IList<IWisejComponent> FindComponents(Predicate<IWisejComponent> match)
		{
			if (match == null)
				throw new ArgumentNullException("match");

			var results = new List<IWisejComponent>();

			var session = Session.Current;
			if (session != null)
			{
				var manager = session.ComponentManager;
				if (manager != null)
				{
					IWisejComponent component = null;
					foreach (var kvp in manager.ComponentsByHandle)
					{
						if (kvp.Value.TryGetTarget(out component) && component != null && match(component))
						{
							results.Add(component);
						}
					}
				}
			}

			return results;
		}

		/// <summary>
		/// Returns the first widget that match the specified predicate.
		/// </summary>
		/// <param name="match"></param>
		/// <returns></returns>
		internal static IWisejComponent FindComponent(Predicate<IWisejComponent> match)
		{
			if (match == null)
				throw new ArgumentNullException("match");

			var session = Session.Current;
			if (session != null)
			{
				var manager = session.ComponentManager;
				if (manager != null)
				{
					IWisejComponent component = null;
					foreach (var kvp in manager.ComponentsByHandle)
					{
						if (kvp.Value.TryGetTarget(out component) && component != null && match(component))
						{
							return component;
						}
					}
				}
			}

			return null;
		}

		#endregion

		#region Serialization (Create)

		/// <summary>
		/// Create a new component from the given data.
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		internal static IWisejComponent CreateComponent(dynamic data)
		{
			// the data object defines the type of the component to create.
			Type type = null;
			string className = data.className;
			if (string.IsNullOrEmpty(className))
				return null;

			// check if we have en explicit assembly reference:
			// <full name of type>,<assembly name>
			if (className.Contains(','))
				type = Type.GetType(className);
			else
				type = ApplicationBase.GetMainAssembly().GetType(className);

			if (type == null)
				throw new TypeLoadException(SR.GetString("TypeNotFound", className));

			if (typeof(IWisejComponent).IsAssignableFrom(type) == false)
				throw new InvalidCastException(SR.GetString("NotIWisejComponent", className));

			// if the data has arguments, create the component using the one-parameter constructor
			if (data.args != null)
			{
				var constructors = type.GetConstructors();
				if (constructors != null && constructors.Length > 0)
				{
					foreach (var constructor in constructors)
					{
						var parameters = constructor.GetParameters();
						// Only a public constructor taking exactly one object parameter qualifies.
						// Without one, the arguments are ignored and the parameterless constructor
						// is used.
						if (parameters != null && parameters.Length == 1 && parameters[0].ParameterType == typeof(object))
						{
							var value = WisejSerializer.Parse(data.args);
							return (IWisejComponent)constructor.Invoke(new object[] { value });
						}
					}
				}
			}

			// create the component from a parameterless constructor.
			return (IWisejComponent)Activator.CreateInstance(type);
		}

		#endregion

		#region Response Pass-thru

		/// <summary>
		/// Registers a callback that will be invoked once at the end of the response process.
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
					manager.Lock(() =>
					{
						manager.ResponseCallbacks.Add(callback);
					});
				}
			}
			else if (ApplicationBase.RuntimeMode)
				throw new ApplicationException(SR.GetString("InvalidSession"));
		}

		/// <summary>
		/// Invokes the response callbacks registered by the directive processors during the rendering of the components.
		/// </summary>
		internal static void InvokeEndResponseCallbacks()
		{
			var session = Session.Current;
			if (session != null)
			{
				var manager = session.ComponentManager;
				if (manager != null)
				{
					Action[] callbacks = null;
					// Callbacks can register further callbacks while they run, so the loop repeats
					// until the list stays empty.
					while (manager.ResponseCallbacks.Count > 0)
					{
						// clone the callbacks into a temporary array
						// so that in nested response processing the
						// same callbacks will not be invoked more than once.
						manager.Lock(() =>
						{
							if (manager.ResponseCallbacks.Count > 0)
							{
								// The list is taken and cleared under the lock, but the callbacks
								// run outside it.
								callbacks = manager.ResponseCallbacks.ToArray();
								manager.ResponseCallbacks.Clear();
								manager.ResponseCallbacks.TrimExcess();
							}
						});

						var response = ResponseManager.Current;
						if (response != null && callbacks != null && callbacks.Count() > 0)
						{
							foreach (var cb in callbacks)
								cb();

							// reset the modal panel status and stop.
							if (response.Modal != null)
							{
								response.Modal.State = Session.ModalState.None;
								return;
							}
						}
					}
				}
			}
		}
		#endregion

		#region Client Scripts

		/// <summary>
		/// Registers an execute block of code on the client. 
		/// </summary>
		/// <param name="component"></param>
		/// <param name="script"></param>
		internal static void RegisterClientScript(IWisejComponent component, string script)
		{
			RegisterClientScript(component, script, null);
		}

		/// <summary>
		/// Registers an execute block of code on the client.
		/// </summary>
		/// <param name="script"></param>
		/// <param name="callback"></param>
		internal static void RegisterClientScript(IWisejComponent component, string script, Action<object> callback)
		{
			if (string.IsNullOrEmpty(script))
				throw new ArgumentNullException("script");

			var session = (Session)(component != null ? component.Session : null) ?? Session.Current;
			if (session != null)
			{
				var manager = session.ComponentManager;
				if (manager != null)
				{
					manager.Lock(() =>
					{
						var id = component != null ? component.Id : null;
						if (id != null)
						{
							var cbid = 0L;
							if (callback != null)
							{
								cbid = manager.RegisterClientCallback(callback);
							}
							manager.ClientScripts.Add(new ClientScriptEntry { id = id, script = script, callback = cbid });
						}
					});
				}
			}
			else if (ApplicationBase.RuntimeMode)
				throw new ApplicationException(SR.GetString("InvalidSession"));
		}

		/// <summary>
		/// Registered a client callback using a GCHandle.
		/// </summary>
		/// <param name="callback"></param>
		/// <returns></returns>
		private long RegisterClientCallback(Action<object> callback)
		{
			// allocate a strong handle.
			var gcHandle = GCHandle.Alloc(callback);
			// The handle is kept in ClientCallbacks so that Dispose can free any handle the client
			// never used.
			this.ClientCallbacks.Add(gcHandle);

			// The GCHandle's IntPtr value, widened to a long, is the id the client sends back to
			// GetClientCallback.
			return (long)(IntPtr)gcHandle;
		}

		/// <summary>
		/// Frees all the handles.
		/// </summary>
		private void FreeClientCallbacks()
		{
			try
			{
				foreach (var gcHandle in this.ClientCallbacks)
				{
					try
					{
						gcHandle.Free();
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Gets the client callback an frees the handle associated with it.
		/// </summary>
		/// <param name="callbackId"></param>
		/// <returns></returns>
		public static Action<object> GetClientCallback(long callbackId)
		{
			if (callbackId == 0)
				return null;


			var session = Session.Current;
			Action<object> callback = null;
			if (session != null)
			{
				var manager = session.ComponentManager;
				if (manager != null)
				{
					manager.Lock(() =>
					{
						try
						{
							// The handle is freed once it is resolved, so each callback id can be
							// resolved only once. A second call yields null or is swallowed by the
							// catch.
							var gcHandle = (GCHandle)(IntPtr)callbackId;

							manager.ClientCallbacks.Remove(gcHandle);

							if (gcHandle.IsAllocated)
							{
								callback = (Action<object>)gcHandle.Target;
								// free the callback.
								gcHandle.Free();
							}
						}
						catch
						{
						}
					});
				}
			}

			return callback;
		}


		/// <summary>
		/// Registers a call to a global javascript function defined by the client.
		/// </summary>
		/// <param name="component"></param>
		/// <param name="name"></param>
		/// <param name="args"></param>
		internal static void RegisterClientFunction(IWisejComponent component, string name, object[] args, bool first = false)
		{
			RegisterClientFunction(component, name, null, args, first);
		}


		/// <summary>
		/// Registers a call to a global javascript function defined by the client.
		/// </summary>
		/// <param name="component"></param>
		/// <param name="name"></param>
		/// <param name="args"></param>
		/// <param name="first">Inserts the function as the first one in the list.</param>
		internal static void RegisterClientFunction(IWisejComponent component, string name, Action<object> callback, object[] args, bool first = false)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");

			var session = (Session)(component != null ? component.Session : null) ?? Session.Current;
			if (session != null)
			{
				var manager = session.ComponentManager;
				if (manager != null)
				{
					manager.Lock(() =>
					{
						var id = component != null ? component.Id : null;
						if (id != null)
						{
							var cb = 0L;
							if (callback != null)
							{
								// Use a weak GCHandle for methods registered 
								// on the server but run on the client as they can't be 
								// executed beyond the life of the component.
								cb = ((IntPtr)GCHandle.Alloc(callback, GCHandleType.Weak)).ToInt64();
							}

							// inserting the function at the top of the list to ensure
							// that it runs before other scripts.
							if (first)
								manager.ClientScripts.Insert(0, new ClientScriptEntry { id = id, name = name, args = args, callback = cb });
							else
								manager.ClientScripts.Add(new ClientScriptEntry { id = id, name = name, args = args, callback = cb });
						}
					});
				}
			}
			else if (ApplicationBase.RuntimeMode && !ApplicationBase.Terminated)
				throw new ApplicationException(SR.GetString("InvalidSession"));
		}

		#endregion

		#region Render (Update)

		/// <summary>
		/// Renders the application state and all dirty components.
		/// </summary>
		internal static void Render(ResponseManager response)
		{
			var session = Session.Current;
			if (session != null && response != null)
			{
				var manager = session.ComponentManager;
				if (manager != null)
				{
					manager.Lock(() =>
					{
						// Destroy commands go first, then creates and updates, then application
						// state. Scripts go last so that they run against widgets that already
						// exist on the client.
						manager.DestroyComponents(response);
						manager.RenderComponents(response);
						manager.RenderAppState(response);
						manager.RenderClientScripts(response);
					});
				}
			}
		}

		/// <summary>
		/// Renders all client eval scripts.
		/// </summary>
		/// <param name="response"></param>
		private void RenderClientScripts(ResponseManager response)
		{
			if (response != null)
			{
				this.Lock(() =>
				{
					if (this.ClientScripts.Count > 0)
					{
						// The list is copied and cleared before the actions are added, so the same
						// scripts are not sent in a later response.
						var copy = this.ClientScripts.ToArray();
						this.ClientScripts.Clear();
						this.ClientScripts.TrimExcess();

						foreach (var script in copy)
							response.AddAction(ResponseManager.ActionType.Eval, script);
					}
				});
			}
		}
		/// <summary>
		/// Renders the ApplicationState to the client.
		/// </summary>
		private void RenderAppState(ResponseManager response)
		{
			if (response != null)
			{
				var app = ApplicationBase.TheApp as IWisejComponent;
				if (app != null && app.IsDirty)
				{
					var model = new DynamicObject(4);
					app.Render(model);
					if (model.Count > 0)
						response.AddAction(ResponseManager.ActionType.Update, model);

					// The application is marked clean even when the model is empty, so it is not
					// rendered again until it changes.
					app.IsDirty = false;
				}
			}
		}

		/// <summary>
		/// Instruct the client to destroy the disposed components.
		/// </summary>
		/// <param name="response"></param>
		private void DestroyComponents(ResponseManager response)
		{
			if (response != null)
			{
				var disposed = this.Disposed;
				if (disposed.Count > 0)
				{
					var count = disposed.Count;
					for (var i = 0; i < count; i++)
					{
						var component = disposed[i];
						if (component != null)
						{
							// the component may still have an id if was created
							// and disposed before it was serialized.
							if (component.Id != null)
							{
								response.AddAction(ResponseManager.ActionType.Destroy, new Boxed<string>(component.Id));
							}

							RemoveComponent(component);
						}
					}
					// Every entry was handled above, so the list is emptied.
					disposed.Clear();
					disposed.TrimExcess();
				}
			}
		}
		/// <summary>
		/// Renders all the dirty components.
		/// </summary>
		private void RenderComponents(ResponseManager response)
		{
			if (response != null)
			{
				var dirty = this.Dirty;
				if (dirty.Count > 0)
				{
					// Components appended to the list while this loop runs are also rendered in
					// this loop.
					List<IWisejComponent> deferredComponents = null;
					for (var i = 0; i < dirty.Count; i++)
					{
						// read the count on every pass in case new
						// components get added while we render.
						var component = dirty[i];
						// Entries that are no longer dirty are skipped. This covers duplicates and
						// components already rendered as references of another component.
						if (component.IsDirty)
						{
							// postpone rendering IExtenderProviders (like ToolTip) that were
							// also dirty to the end of the list because they must be
							// rendered AFTER all ExtendedControls.
							if (component is IExtenderProvider)
							{
								if (deferredComponents == null)
									deferredComponents = new List<IWisejComponent>();

								deferredComponents.Add(component);
							}
							else
								this.RenderComponent(response, component);
						}
					}

					// clear the list of dirty components and
					// allow the component to set itself as dirty 
					// again from inside the Render() method.
					dirty.Clear();
					dirty.TrimExcess();

					// render the postponed ExtenderProviders last.
					if (deferredComponents != null)
					{
						foreach (var component in deferredComponents)
							this.RenderComponent(response, component);

						deferredComponents.Clear();
					}
				}
			}
		}

		/// <summary>
		/// Renders all references declared by the component.
		/// </summary>
		/// <param name="component"></param>
		/// <returns></returns>
		private void RenderReferenced(ResponseManager response, IWisejComponent component)
		{
			if (response != null && component != null)
			{
				// The shared list is reused to avoid allocating one per component. It is replaced
				// when it gets filled, because rendering a reference calls back into this method
				// while this list is being iterated.
				var references = ReferencesTemplate;
				component.Reference(references);
				if (references.Count > 0)
					this.ReferencesTemplate = new List<object>();

				if (references.Count > 0)
				{
					foreach (var r in references)
					{
						var components = r as ICollection;
						if (components != null)
						{
							// references can be a container of components.
							if (components.Count > 0)
							{
								// Elements of a referenced collection are cast to IWisejComponent,
								// so every element must implement it.
								foreach (IWisejComponent c in components)
								{
									if (c.IsDirty)
										this.RenderComponent(response, c);
								}
							}
						}
						else
						{
							var c = r as IWisejComponent;
							if (c != null && c.IsDirty)
								this.RenderComponent(response, c);
						}
					}
					references.Clear();
				}
			}
		}

		/// <summary>
		/// Renderes the component state.
		/// </summary>
		/// <param name="response"></param>
		/// <param name="component"></param>
		private void RenderComponent(ResponseManager response, IWisejComponent component)
		{
			if (response != null && component != null)
			{
				// if the component has handle 0 was disposed without ever making it into the page.
				// skip rendering.
				if (component.Handle == 0)
					return;

				// check if the component was created and then set to new = false; 
				var create = component.IsNew;
				try
				{
					var control = component as IWisejControl;
					// Controls whose Created flag is false are not sent yet. The finally block
					// still clears IsDirty, so a later SetDirty is needed to send them.
					if (control != null && control.Created == false)
						return;

					// is the component already disposed?
					// It might have been disposed after it was created.
					if (component.IsDisposed)
					{
						LogManager.Log("Detected zombie: {0}", component.ToString());
						if (component.Id != null)
						{
							// instruct the client to destroy the component if previously rendered.
							response.AddAction(ResponseManager.ActionType.Destroy, new Boxed<string>(component.Id));
						}
					}
					else
					{
						// render referenced components first (menus, contextmenus, tooltips...)
						this.RenderReferenced(response, component);

						// if the component is new send the whole state of the component,
						// which is also stored in the Model property.
						if (create)
						{
							var model = new DynamicObject(32);
							component.Render(model);

							// save the model for the next render pass.
							component.Configuration = model;

							// The model always holds at least the id, so a count of 1 means there
							// is nothing to create.
							if (model.Count > 1) // has to be more than id
							{
								model.TrimExcess();
								response.AddAction(ResponseManager.ActionType.Create, model);
							}
						}
						else
						{
							var model = new DynamicObject(32);
							component.Render(model);
							model.TrimExcess();

							// get the difference between the new model and the last one.
							DynamicObject diff = model.Diff(component.Configuration);

							// save the model for the next render pass.
							component.Configuration = model;

							if (diff != null)
							{
								// set the id of the component.
								diff["id"] = component.Id;

								// clear unused slots.
								diff.TrimExcess();

								response.AddAction(ResponseManager.ActionType.Update, diff);
							}
						}
					}

					// remove the component from the ComponentManager registry.
					if (component.IsDisposed)
						this.RemoveComponent(component);
				}
				finally
				{
					// after the render pass the component
					// is not dirty anymore
					component.IsDirty = false;
				}
			}
		}


		#endregion

		#region Refresh

		/// <summary>
		/// Refreshes all the widgets.
		/// </summary>
		/// <param name="create">True to send the create command for all widgets, false to send an update with the diff.</param>
		internal static void RefreshAll(bool create)
		{
			var session = Session.Current;
			if (session != null)
			{
				var manager = session.ComponentManager;
				if (manager != null)
				{
					manager.Lock(() =>
					{
						if (manager.ComponentsByHandle.Count > 0)
						{
							List<int> garbage = null;
							IWisejComponent component = null;
							// The loop walks a snapshot, because UpdateWidget may register or
							// remove components while it runs.
							foreach (var kvp in manager.ComponentsByHandle.ToArray())
							{
								if (kvp.Value.TryGetTarget(out component) && component != null && !component.IsDisposed)
								{
									// mark the component for re-rendering.
									component.IsDirty = true;
									// if refreshing with an update reset the old configuration.
									component.IsNew = create;
									if (!create && component.Configuration != null)
									{
										component.Configuration.Clear();
									}

									// update the component with the current state so that
									// it can call update. The call to Update is synchronous
									// so that properties like Visible update the state immediately.
									// Recursive components like Menus, ToolTips and ContextMenus
									// will call Update on themselves.
									component.UpdateWidget();
								}
								else
								{
									if (garbage == null)
										garbage = new List<int>();

									// Handles whose weak target was collected or disposed are
									// gathered and removed after the loop, so the map is not
									// changed during enumeration.
									garbage.Add(kvp.Key);
								}
							}

							// remove orphan components.
							if (garbage != null)
							{
								garbage.ForEach(h => manager.ComponentsByHandle.Remove(h));
								LogManager.Log("RefreshAll:", "Removed ", garbage.Count, " dead references.");
							}
						}

						// update the application state.
						if (ApplicationBase.TheApp != null)
							ApplicationBase.TheApp.Update();
						else
							LogManager.Log("RefreshAll:", "Invalid Session.");
					});
				}
			}
		}

		#endregion

		#region Update State

		/// <summary>
		/// Applies a new configuration pass to all passed components preserving values that were not passed.
		/// </summary>
		/// <param name="state"></param>
		internal void ApplyState(Session session, dynamic state)
		{
			if (state == null)
				return;

			session = session ?? Session.Current;
			if (session != null)
			{
				foreach (var value in state)
				{
					string id = value.id;
					// Ids that do not resolve to a live component are ignored.
					var component = GetComponent(id);
					if (component != null)
					{
						// merge the new state with the old configuration.
						component.Configuration = MergeState(component.Configuration, value);
						component.UpdateComponent(value);
					}
				}
			}
		}


		/// <summary>
		/// Dispatches the events in the events collection to the respective widget.
		/// </summary>
		/// <param name="events"></param>
		internal void DispatchEvents(Session session, ICollection events)
		{
			if (events == null || events.Count == 0)
				return;

			session = session ?? Session.Current;
			IWisejComponent app = ApplicationBase.TheApp;
			if (app != null)
			{
				bool dropDuplicateClicks = session.Configuration.DropDuplicateClicks;
				foreach (dynamic value in events)
				{
					WisejEventArgs e = new WisejEventArgs(value);

					// if 2 execute events are received back to back, only process one.
					// With fast servers this should not matter, but with slow servers 
					// or entensive processing in the middle of execute events, this will
					// block the processing of multiple events that are usually the result
					// of multiple clicks on the client from the user.
					if (dropDuplicateClicks && e.Type == "execute")
					{
						// Only the first execute event in a batch registers onExecuteDone. The
						// flag is cleared here, so later execute events are still dispatched but
						// register nothing.
						dropDuplicateClicks = false;
						RegisterClientFunction(app, "onExecuteDone", null);
					}

					app.Event(e);

					// An event handler can dispose this manager or terminate the application.
					// Either one stops the remaining events.
					if (this.IsDisposed)
						break;

					// stop dispatching and breakout if the app was terminated.
					if (ApplicationBase.IsTerminated)
						break;
				}
			}
			else
				LogManager.Log("ProcessEvents:", "Invalid Session.");
		}

		/// <summary>
		/// Merges the new state with the old one replacing all the members that exist in both
		/// and adding the ones that are only in the new one.
		/// </summary>
		/// <param name="oldConfig"></param>
		/// <param name="newConfig"></param>
		/// <returns></returns>
		private static DynamicObject MergeState(DynamicObject oldConfig, DynamicObject newConfig)
		{
			// save the configuration for the next differential.
			if (oldConfig == null)
				return newConfig;

			// The lock on the configuration object keeps this merge from interleaving with other
			// code that locks the same object.
			lock (oldConfig)
			{
				// update all the members with the values from the state object.
				foreach (var member in newConfig)
				{
					oldConfig[member.Name] = member.Value;
				}
				return oldConfig;
			}
		}

		#endregion

		#region IDisposable

		/// <summary>
		/// Dispose all the objects.
		/// </summary>
		public virtual void Dispose()
		{
			if (_disposed)
				return;

			// Dispose runs only once. Any later call returns at the check above.
			_disposed = true;

			// Handles are freed before the list is dropped, because a GCHandle that is never freed
			// keeps its delegate alive.
			this.FreeClientCallbacks();

			this.Dirty = null;
			this.Disposed = null;
			this.ClientScripts = null;
			this.ClientCallbacks = null;
			this.ResponseCallbacks = null;
			this.ReferencesTemplate = null;
			this.ComponentsByHandle = null;
		}

		private bool _disposed = false;
		public bool IsDisposed
		{
			get { return _disposed; }
		}
		#endregion
		#region Class ClientScriptEntry

		/// <summary>
		/// An entry carries either a raw script or a function name with args. A callback of 0 means
		/// there is no callback. Otherwise it holds the GCHandle value as a long.
		/// </summary>
		private class ClientScriptEntry
		{
			public string id;
			public string name;
			public string script;
			public object[] args;
			public long callback;
		}
		#endregion

		#region IWisejSynchronized

		object IWisejSynchronized.SyncLock
		{
			get { return this._syncLock; }
		}

		#endregion
	}
}

using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Runtime.ExceptionServices;
using System.Runtime.Versioning;

using Wisej.Base;
using Wisej.Core;
using ResourceManager = System.Resources.ResourceManager;

namespace Wisej.Web
{
	public sealed partial class Application : IWisejComponent, IDisposable, IWisejSynchronized
	{
		#region Fields

		internal static string ID = "app";

		static Application _sharedApp = null;
		static ClientCollection _clients = new ClientCollection();

		/// <summary>
		/// The full path to the application executable file.
		/// </summary>
		static string _startupPath = null;

		#endregion

		#region XML Properties

		// Impersonation
		static bool? _impersonationEnabled = null;

		#endregion

		#region Private Classes

		/// <summary>
		/// Keeps track of open Windows.
		/// </summary>
		internal class WindowCollection : ReadOnlyCollection<IWisejWindow>
		{

			public WindowCollection() : base(new SynchronizedList<IWisejWindow>(-1, null, null))
			{
			}

			public IWisejWindow this[string name]
			{
				get
				{
					// A null name never matches and returns null instead of throwing.
					if (name != null)
					{
						foreach (var window in this.Items)
						{
							if (window == null)
								continue;

							if (string.Equals(window.Name, name, StringComparison.OrdinalIgnoreCase))
								return window;

							// A window matches either by its Name or by its full type name, both
							// ignoring case; the first match in list order wins, so a window whose
							// Name equals another window's type name can shadow it.
							if (string.Equals(window.GetType().FullName, name, StringComparison.OrdinalIgnoreCase))
								return window;
						}
					}
					return null;
				}
			}

			internal void Add(IWisejWindow item)
			{
				// The check and the add share one lock so two threads adding the same window
				// cannot both pass the Contains test; each window is stored at most once.
				lock (this.Items)
				{
					if (!this.Contains(item))
						this.Items.Add(item);
				}
			}

			internal void Remove(IWisejWindow item)
			{
				this.Items.Remove(item);
			}

			internal void Clear()
			{
				this.Items.Clear();
			}
		}

		/// <summary>
		/// Strongly typed collection for Form Windows.
		/// </summary>
		[ApiCategory("General/Application")]
		public class FormCollection : System.Collections.ICollection
		{
			WindowCollection target;

			internal FormCollection(WindowCollection target)
			{
				this.target = target;
			}

			/// <summary>
			/// Returns the number of Windows in the collection.
			/// </summary>
			public int Count
			{
				get
				{
					// Count walks the whole shared window list on every call, so it costs time in
					// proportion to all open windows, not just forms.
					return target.Count(o => o is Form);
				}
			}

			internal void Add(Form form)
			{
				target.Add(form);
			}

			internal void Remove(Form form)
			{
				target.Remove(form);
			}

			internal bool Contains(Form form)
			{
				return target.Contains(form);
			}

			/// <summary>
			/// Gets the typed Window at the specified array index position.
			/// </summary>
			/// <param name="index">Index of the Window to retrieve from the collection.</param>
			/// <returns>Returns the Window at the specified index.</returns>
			public Form this[int index]
			{
				get
				{
					// The index counts only Form entries, skipping other windows. Example: with
					// windows [Page, Form, Form], index 1 returns the third item. A negative index
					// or one past the last Form throws IndexOutOfRangeException.
					if (index > -1)
					{
						foreach (var window in target)
						{
							if (window is Form)
							{
								if (index == 0)
									return (Form)window;
								index--;
							}
						}
					}
					throw new IndexOutOfRangeException();
				}
			}

			/// <summary>
			/// Gets the Form with the specified name.
			/// </summary>
			/// <param name="name">The name of the Form to find.</param>
			/// <returns>The Form with the specified Name. If Form is not found, null.</returns>
			public Form this[string name]
			{
				get
				{
					return target[name] as Form;
				}
			}

			/// <summary>
			/// Returns an enumerator of the typed Windows in the collection.
			/// </summary>
			/// <returns>Returns an enumerator of the Windows contained in the collection.</returns>
			public IEnumerator GetEnumerator()
			{
				return target.Where(o => o is Form).GetEnumerator();
			}

			void System.Collections.ICollection.CopyTo(System.Array array, int index)
			{
				target.Where(o => o is Form).ToArray().CopyTo(array, index);
			}

			bool System.Collections.ICollection.IsSynchronized
			{
				get { return false; }
			}

			object System.Collections.ICollection.SyncRoot
			{
				get { return this; }
			}
		}

		/// <summary>
		/// Strongly typed collection for Pages.
		/// </summary>
		[ApiCategory("General/Application")]
		public class PageCollection : System.Collections.ICollection
		{
			WindowCollection target;

			internal PageCollection(WindowCollection target)
			{
				this.target = target;
			}

			/// <summary>
			/// Returns the number of Windows in the collection.
			/// </summary>
			public int Count
			{
				get
				{
					// Count walks the whole shared window list on every call, so it costs time in
					// proportion to all open windows, not just pages.
					return target.Count(o => o is Page);
				}
			}

			internal void Add(Page page)
			{
				target.Add(page);
			}

			internal void Remove(Page page)
			{
				target.Remove(page);
			}

			internal bool Contains(Page page)
			{
				return target.Contains(page);
			}

			/// <summary>
			/// Gets the typed Window at the specified array index position.
			/// </summary>
			/// <param name="index">Index of the Window to retrieve from the collection.</param>
			/// <returns>Returns the Window at the specified index.</returns>
			public Page this[int index]
			{
				get
				{
					// The index counts only Page entries, skipping other windows. Example: with
					// windows [Form, Page], index 0 returns the second item. A negative index or
					// one past the last Page throws IndexOutOfRangeException.
					if (index > -1)
					{
						foreach (var window in target)
						{
							if (window is Page)
							{
								if (index == 0)
									return (Page)window;
								index--;
							}
						}
					}
					throw new IndexOutOfRangeException();
				}
			}

			/// <summary>
			/// Gets the Page with the specified name.
			/// </summary>
			/// <param name="name">The name of the Page to find.</param>
			/// <returns>The Page with the specified Name. If Page is not found, null.</returns>
			public Page this[string name]
			{
				get
				{
					return target[name] as Page;
				}
			}

			/// <summary>
			/// Returns an enumerator of the Pageed Windows in the collection.
			/// </summary>
			/// <returns>Returns an enumerator of the Windows contained in the collection.</returns>
			public IEnumerator GetEnumerator()
			{
				return target.Where(o => o is Page).GetEnumerator();
			}

			void System.Collections.ICollection.CopyTo(System.Array array, int index)
			{
				target.Where(o => o is Page).ToArray().CopyTo(array, index);
			}

			bool System.Collections.ICollection.IsSynchronized
			{
				get { return false; }
			}

			object System.Collections.ICollection.SyncRoot
			{
				get { return this; }
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Each changed value is written into the config once, and its flag is then cleared, so it
		/// is not sent again on the next render until it changes.
		/// </summary>
		private void OnWebRender(dynamic config)
		{
			config.id = ID;

			// global.
			config.version = this._stateVersion;

			// The client event is raised before the flag is cleared and the id is written, so the
			// active window is reported together with its change.
			if (_activeWindowChanged)
			{
				// trigger the activeWindowChanged event on the client.
				RaiseActiveWindowChanged(_activeWindow as Control);
				_activeWindowChanged = false;
				// A null active window sends a null id.
				config.activeWindow = _activeWindow?.Id;
			}

			if (_focusedControlChanged)
			{
				// trigger the focusedControlChanged event on the client.
				RaiseFocusedControlChanged(_focusedControl as Control);
				_focusedControlChanged = false;
				config.focusedControl = _focusedControl?.Id;
			}

			// A changed flag with a null theme is left set, so the theme is sent on the first
			// render after one is assigned.
			if (_theme != null && _themeChanged)
			{
				_themeChanged = false;
				config.theme = _theme;
			}

			if (_hashChanged)
			{
				config.hash = _hash;
				_hashChanged = false;
			}

			if (_unloadConfirmationChanged)
			{
				_unloadConfirmationChanged = false;
				config.unloadConfirmation = _unloadConfirmation;
			}

			if (this._translationsChanged)
			{
				this._translationsChanged = false;
				config.translations = _translations;
			}
		}

		/// <summary>
		/// Disposes the shared instance of the application.
		/// </summary>
		public void Dispose()
		{
			// Terminated is set first, so code that runs during the exit event and the window
			// closing below can see that the session is ending.
			_terminated = true;
			_dragDrop.Dispose();
			_commandManager?.Dispose();

			// remove the web application instance from the collection.
			_clients.Remove(_clientId, _browser);

			// raise the exit event.
			RaiseApplicationExit();

			// close the app and fire the unload events.
			CloseAllWindows(CloseReason.ApplicationExit);
		}

		/// <summary>
		/// Returns true when the session is no longer available.
		/// </summary>
		public bool IsDisposed
		{
			// With no session attached this reports disposed. The setter ignores any value.
			get { return _session?.IsDisposed ?? true; }
			set { }
		}

		/// <summary>
		/// Gets or sets the client id of the web application.
		/// </summary>
		string IWisejComponent.Id { get => ID; set { } }

		/// <summary>
		/// Gets or sets a value indicating whether the state of the object
		/// has been modified since it was last serialized.
		/// </summary>
		bool IWisejComponent.IsDirty
		{
			get => IsDirty;
			set
			{
				IsDirty = value;
			}

		}

		/// <summary>
		/// Gets or sets a value indicating whether the object can be updated during
		/// asynchronous updates.
		/// </summary>
		bool IWisejComponent.Locked { get => false; set { } }

		/// <summary>
		/// Gets or sets the native handle of the object used for early binding.
		/// </summary>
		int IWisejComponent.Handle { get => 0; set { } }

		/// <summary>
		/// Determines whether this instance was instantiated by the application code
		/// or by the deserializer.
		/// </summary>
		bool IWisejComponent.IsNew { get => false; set { } }

		/// <summary>
		/// True when this instance of Control was instantiated in design-mode or is being
		/// used by the visual designer.
		/// </summary>
		bool IWisejComponent.DesignMode { get => false; set { } }

		/// <summary>
		/// When <see cref="IWisejComponent.DesignMode" /> is true, this property holds the rectangle 
		/// of the control on the designer surface.
		/// </summary>
		Rectangle IWisejComponent.DesignRect { get => Rectangle.Empty; set { } }

		/// <summary>
		/// Returns true if the component has no container and needs to serialize as a top-level component.
		/// </summary>
		bool IWisejComponent.IsTopLevel => true;

		/// <summary>
		/// The session that the service is using.
		/// </summary>
		object IWisejComponent.Session { get => _session; set => _session = (Session)value; }

		/// <summary>
		/// The configuration response to send to the client.
		/// </summary>
		object IWisejComponent.Configuration
		{
			get => null;
			set
			{

			}
		}

		/// <summary>
		/// The custom filter to use when writing updates to clients.
		/// </summary>
		Func<IWisejComponent, object, string, object> IWisejComponent.Filter
		{
			get
			{
				return null;
			}
			set
			{

			}
		}

		/// <summary>
		/// Adds the object properties to the client response list.
		/// </summary>
		/// <param name="list">The request/response changed property list.</param>
		void IWisejComponent.Reference(IList list)
		{

		}

		/// <summary>
		/// Updates the object properties on the client.
		/// </summary>
		void IWisejComponent.UpdateWidget()
		{

		}

		/// <summary>
		/// Occurs when the object is ready to be updated.
		/// </summary>
		event EventHandler IWisejComponent.Updated { add { } remove { } }

		void IWisejComponent.UpdateComponent(dynamic state)
		{
			OnWebUpdate(state);
		}

		void IWisejComponent.Render(dynamic config)
		{
			// IsDirty is left unchanged after rendering, so controls disposed while an event is
			// handled can still be updated on the client.
			OnWebRender(config);

			// do not set IsDirty=false here anymore.
			// we need to update client controls when 
			// a control calls Dispose while an event is being processed.
			// Some controls get Dispose() called during the initial
			// handling of an event, before being updated.
		}

		/// <summary>
		/// Processes an event fired by the client.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		void IWisejComponent.Event(WisejEventArgs e)
		{
			// CurrentEvent is set only while the event is being processed. The finally block
			// clears it even when the handler throws.
			Application.CurrentEvent = e;
			try
			{
				OnWebEvent(e);
			}
			finally
			{
				Application.CurrentEvent = null;
			}
		}

		#endregion
		/// <summary>
		/// Resource base names, tried in this order, with and without the Properties prefix.
		/// </summary>
		static readonly string[] RES_NAMES =
		{
			"Resource",
			"Resources",
			"Properties.Resource",
			"Properties.Resources"
		};

		static string[] KnownLabels =
		{
			"$Next year",
			"$Next month",
			"$Last year",
			"$Last month",
			"$Offline"
		};

		/// <summary>
		/// Set once a resource lookup fails, so the lookup is not repeated.
		/// </summary>
		static private bool _resManagerNotFound = false;
		static ResourceManager _resManager = null;

		/// <summary>
		/// Locks this object to enable synchronized access to the client session.
		/// </summary>
		object IWisejSynchronized.SyncLock { get { return this._syncLock; } }

		/// <summary>
		/// A timeout of zero is returned for the synchronized lock.
		/// </summary>
		int IWisejSynchronized.LockTimeout { get { return 0; } }
	}
}

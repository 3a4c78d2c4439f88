using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Threading;
using Wisej.Web;
using Wisej.Services;
using Wisej.Base;
using ServiceScope = Wisej.Services.ServiceScope;

namespace Wisej.Core
{
	/// <summary>
	/// Handles client sessions.
	/// </summary>
	internal class Session : MarshalByRefObject, IDisposable, IWisejSynchronized
	{
		/// <summary>
		/// Each thread sees its own current session, so a session set on one request thread is not
		/// visible on another until Current is assigned there.
		/// </summary>
		[ThreadStatic]
		private static Session _current = null;

		private ResponseManager _responseManager = null;
		private ComponentManager _componentManager = null;
		private object _syncLock = new QueuedLocker();

		private List<ModalFrame> ModalFrames;
		private ServiceScope _serviceScope;
		private bool _disposed = false;

		/// <summary>
		/// Return the session id.
		/// </summary>
		internal string Id
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the current client ID.
		/// </summary>
		internal string ClientId
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the expiration of the client session.
		/// </summary>
		internal TimeSpan Expiration
		{
			get;
			set;
		}

		/// <summary>
		/// Return the session namespace prefix.
		/// </summary>
		internal string ResourceId
		{
			get;
			private set;
		}

		/// <summary>
		/// Retrieves the uri of the application that started the session.
		/// </summary>
		internal Uri ApplicationUri
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the reference to the application instance.
		/// </summary>
		internal Application TheApp
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets the session timeout in minutes.
		/// </summary>
		internal int Timeout
		{
			get; set;
		}

		/// <summary>
		/// Gets the configuration for this session.
		/// </summary>
		internal Configuration Configuration
		{
			get; private set;
		}

		/// <summary>
		/// Finalizer
		/// </summary>
		~Session()
		{
			// The finalizer only marks the session as disposed; it releases nothing, so cleanup
			// depends on Dispose being called.
			_disposed = true;
		}

        /// <summary>
        /// Gets or sets the page id.
        /// </summary>
        internal int PageId { get; set; } = 1;

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="Session"/> class with the specified context.
		/// </summary>
		/// <param name="response"></param>
		/// <param name="clientId">The client ID.</param>
		internal Session(ResponseManager response, string clientId)
		{
			var context = response?.Context;
			if (context == null)
				throw new ApplicationException(SR.GetString("NullContext"));

			// A missing client ID is rejected only when the configuration asks for client
			// validation.
			if (context.Configuration.ValidateClient && string.IsNullOrEmpty(clientId))
				throw new Exception(SR.GetString("NullClientId"));

			Id = SessionManager.GetNewSessionId();
			ResourceId = SessionManager.GetNewResourceId(Id);
			ClientId = clientId;
			ApplicationUri = context.Uri;
			ModalFrames = new List<ModalFrame>();
			this.Configuration = context.Configuration;
			this.ComponentManager = new ComponentManager();

			this.Timeout = this.Configuration.SessionTimeout;

			// set the current session while we are in the constructor.
			_current = this;

			// Only a web socket response manager is kept; for other responses ResponseManager
			// stays null.
			if (response is ResponseManager.WebSocket)
			{
				this.ResponseManager = response;
			}
		}

		#endregion

		#region Current Session and Context

		/// <summary>
		/// Gets or sets the current session.
		/// </summary>
		internal static Session Current
		{
			get
			{
				return _current;
			}
			set
			{
				// Clearing with null never updates the culture; a new non-null session updates the
				// thread culture only when it differs from the current one.
				if (value == null)
                {
					_current = value;
                }
				else if (_current != value)
				{
					_current = value;

					// update the thread culture of the new current session.
					_current?.TheApp?.UpdateThreadCulture();
				}
			}
		}

		/// <summary>
		/// Gets or sets the current response manager instance.
		/// </summary>
		/// <remarks>
		/// This value can be null when serving http requests over the web socket.
		/// </remarks>
		internal ResponseManager ResponseManager 
		{
			get
			{
				// This shouldn't happen, but let's avoid any chance of memory leaks.
				if (_responseManager != null && _responseManager.IsDisposed)
					_responseManager = null;

				return _responseManager;
			}
			set
			{
				// Assigning a disposed response manager is ignored and leaves the previous value
				// in place.
				if (value == null || !value.IsDisposed)
					_responseManager = value;
			}
		}

		internal ComponentManager ComponentManager
		{
			get
			{
				return _componentManager;
			}
			private set
			{
				_componentManager = value;
			}
		}

		/// <summary>
		/// Return a service scope for the servicess to use with the <see cref="Wisej.Services.ServiceLifetime.Session"/> lifetime.
		/// </summary>
		internal ServiceScope ServiceScope
        {
            get
            {
                // Created lazily on first access; the check and assignment are not under a lock.
                return _serviceScope ?? (_serviceScope = new ServiceScope(ServiceLifetime.Session));
            }
        }

		/// <summary>
		/// Retruns true if this session belongs to the specified client ID.
		/// </summary>
		internal bool IsValidClient(WisejContext context, string clientId)
		{
			if (this.IsDisposed)
				return false;

			// Verify the client ID.
			if (string.IsNullOrEmpty(clientId) || clientId != this.ClientId)
			{
				LogManager.Log("Client ID validation failed.");
				return false;
			}

			return true;
		}

		#endregion

		#region Modals

		internal class ModalFrame
		{
			private ModalState _state = ModalState.None;

			public object StateLock
			{
				get;
				private set;
			} = new object();

			public ModalFrame(IWisejComponent component)
			{
				this.Component = component;
			}

			public bool IsHttp
			{
				get;
				set;
			}

			public object ReturnValue
			{
				get;
				set;
			}

			public WisejContext Context
			{
				get;
				set;
			}

			public IWisejComponent Component
			{
				get;
				private set;
			}

			public DialogResult DialogResult
			{
				get;
				set;
			}

			public ModalState State
			{
				get
				{
					return _state;
				}
				set
				{
					// Pulse wakes a thread waiting on StateLock, so any change of state must go
					// through this setter to release a waiting modal loop.
					lock (this.StateLock)
					{
						_state = value;
						Monitor.Pulse(this.StateLock);
					}
				}
			}
		}

		internal enum ModalState
		{
			None,
			Aborted,
			Terminated,
			WaitingForClient,
			WaitingForServer
		}

		internal int FindModalFrameIndex(IWisejWindow component)
		{
			lock (this.ModalFrames)
			{
				for (int i = 0; i < this.ModalFrames.Count; i++)
				{
					if (this.ModalFrames[i].Component == component)
						return i;
				}
			}
			return -1;
		}

		internal ModalFrame PushModalFrame(IWisejComponent component)
		{
			// The limit check reads Count before taking the lock; the exception reports the depth
			// that would have been reached, e.g. Count + 1.
			if (this.Configuration.MaxModalStack <= this.ModalFrames.Count)
				throw new ApplicationException(SR.GetString("TooManyNestedModalWindow", this.ModalFrames.Count + 1));

			lock (this.ModalFrames)
			{
				var frame = new ModalFrame(component);
				this.ModalFrames.Add(frame);
				return frame;
			}
		}

		internal ModalFrame PopModalFrame(IWisejComponent component)
		{
			lock (this.ModalFrames)
			{
				if (this.ModalFrames.Count == 0)
					return null;

				var frameIndex = this.ModalFrames.Count - 1;
				var frame = this.ModalFrames[frameIndex];

				// The expected case pops the top frame; otherwise the first matching frame
				// anywhere in the stack is removed and the out of order end is logged.
				if (frame.Component != component)
				{
					frameIndex = -1;
					for (int i = 0; i < this.ModalFrames.Count; i++)
					{
						frame = this.ModalFrames[i];
						if (frame.Component == component)
						{
							LogManager.Log(new ApplicationException(SR.GetString("EndingModalOutOfOrder")));
							frameIndex = i;
							break;
						}
					}

					// Returns null when the component has no frame, leaving the stack unchanged.
					if (frameIndex == -1)
						return null;
				}

				this.ModalFrames.RemoveAt(frameIndex);
				return frame;
			}
		}

		#endregion

		#region IDisposable

		/// <summary>
		/// Gets the flag that determines if the session has been disposed.
		/// </summary>
		public bool IsDisposed
		{
			get
			{
				return _disposed;
			}
		}

		public void Dispose()
		{
			if (_disposed)
				return;

			// Suppressing the finalizer first and setting _disposed early makes repeated Dispose
			// calls return at the top.
			GC.SuppressFinalize(this);

			_disposed = true;

			try
			{
				// Set the current session to this one.
				Current = this;

				// make sure we pump all the messages in the queue.
				if (!Application.Terminated)
				{
					// sets the response and context as terminated.
					Application.Expire();
					this.ResponseManager?.ProcessResponse(true);
				}

				SessionManager.Remove(this);

				this.ResponseManager?.Dispose();
				this.ComponentManager?.Dispose();
				_serviceScope?.Dispose();

				this.Disposed?.Invoke(this, EventArgs.Empty);
			}
			catch (Exception ex)
			{
				LogManager.Log(ex);
			}
			finally
			{
				// Aborting every remaining frame pulses its StateLock so threads waiting on a
				// modal frame are released even when cleanup above threw.
				foreach (var frame in this.ModalFrames)
					frame.State = ModalState.Aborted;

				Current = null;
				this.TheApp = null;
				// ModalFrames is null after disposal, so the modal methods throw if called
				// afterwards.
				this.ModalFrames = null;
				this.Configuration = null;
				this.ResponseManager = null;
				this.ComponentManager = null;
			}
		}

		public event EventHandler Disposed;

		#endregion

		#region IWisejSynchronized

		object IWisejSynchronized.SyncLock
		{
			get
			{
				return _syncLock;
			}
		}

		int IWisejSynchronized.LockTimeout
		{
			get
			{
				// A lock timeout of 0 is returned for every session.
				return 0;
			}
		}

		#endregion
	}

}

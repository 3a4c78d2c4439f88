using Wisej.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace Wisej.Core {
	/// <summary>
	/// Provides an interface to SessionState.
	/// </summary>
	internal class Session : MarshalByRefObject, IDisposable, IWisejSynchronized {

		#region Private members

		/// <summary>
		/// Lock object
		/// </summary>
		private object _syncLock = new QueuedLocker();

		/// <summary>
		/// These values are concatenated in this order with the IP values below and hashed; adding,
		/// removing or reordering entries changes every fingerprint and invalidates all live
		/// sessions.
		/// </summary>
		private static string[] __fingerPrintVars = new string[]{
			"REMOTE_USER", "HTTP_USER_AGENT"
		};

		/// <summary>
		/// A client whose address changes between requests, for example behind rotating proxies,
		/// will fail validation because these values feed the same hash.
		/// </summary>
		private static string[] __fingerPrintIPVars = new string[]{
			"REMOTE_HOST", "REMOTE_ADDR", "HTTP_CLIENT_IP"
		};

		/// <summary>
		/// Stores a unique client fingerprint to prevent session hijacking.
		/// </summary>
		internal uint ClientFingerprint { get; private set; }

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of Session.
		/// </summary>
		internal Session(ResponseManager response) {
			var context = response.Context;

			this.Id = SessionManager.NewId;
			this.ModalFrames = new List<ModalFrame>();
			this.Configuration = context.Configuration;
			this.ComponentManager = new ComponentManager();
			this.ApplicationUri = ReadApplicationUri(context);
			// The fingerprint is taken once from the first request; every later request is
			// compared against it by IsValidClient.
			this.ClientFingerprint = ReadClientFingerPrint(context);
			// The constructing thread becomes bound to this session directly, bypassing the
			// Current setter, so the culture update does not run here.
			_current = this;
			this.ResponseManager = response;
		}

		#endregion

		#region Session properties

		/// <summary>
		/// Gets the session id.
		/// </summary>
		internal string Id { get; private set; }

		/// <summary>
		/// Gets the origin of the initial request.
		/// </summary>
		internal Uri ApplicationUri { get; private set; }

		/// <summary>
		/// Gets a reference to the <see cref="Wisej.Base.ApplicationBase"/> object.
		/// </summary>
		internal ApplicationBase TheApp { get; set; }

		/// <summary>
		/// Gets a reference to the <see cref="Configuration"/> object.
		/// </summary>
		internal Configuration Configuration { get; private set; }

		/// <summary>
		/// Gets a reference to the current <see cref="Wisej.Core.Session"/> object.
		/// </summary>
		[ThreadStatic]
		private static Session _current;
		internal static Session Current {
			get {
				return _current;
			}
			set {

				// if null, just reset it.
				if (value == null) {
					// Clearing skips the culture refresh; the thread keeps whatever culture it
					// last had.
					_current = value;
					return;
				}

				// don't reset the current thread culture if the session
				// is the same.
				if (_current != value) {

					// set the new current session for this thread.
					_current = value;

					// refresh the current thread culture.
					// this needs to happen on every thread the mutex is locked.
					_current?.TheApp?.UpdateThreadCulture();
				}
			}
		}

		/// <summary>
		/// Gets the instance of the response manager.
		/// </summary>
		private ResponseManager _responseManager;
		internal ResponseManager ResponseManager {
			get {
				// ensure to return null if the response manager has been disposed.
				if (_responseManager != null && _responseManager.IsDisposed)
					_responseManager = null;

				return _responseManager;
			}
			set {
				// if it happens that the response manager is disposed, the client already received onDie.
				// discard the new response.
				if (value == null || !value.IsDisposed)
					_responseManager = value;
			}
		}

		/// <summary>
		/// Gets the instance of the component manager.
		/// </summary>
		private ComponentManager _componentManager;
		internal ComponentManager ComponentManager {
			get {
				return _componentManager;
			}
			private set {
				_componentManager = value;
			}
		}

		#endregion

		#region Session Security

		/// <summary>
		/// Extracts the application uri from the referrer of the request.
		/// </summary>
		/// <param name="context">WisejRequest context.</param>
		/// <returns></returns>
		private static Uri ReadApplicationUri(WisejContext context) {

			var url = default(string);
			var referrer = context.UrlReferrer;

			// check the referrer.
			if (referrer != null)
				url = referrer.OriginalString;

			if (!string.IsNullOrEmpty(url)) {
				var uri = default(Uri);
				// RelativeOrAbsolute accepts relative referrers too, so the stored uri may be
				// relative.
				if (Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out uri))
					return uri;
			}

			return null;
		}

		/// <summary>
		/// Validates the client for session hijacking.
		/// </summary>
		/// <param name="context">WisejRequest context.</param>
		/// <returns></returns>
		internal bool IsValidClient(WisejContext context) {
			if (this.IsDisposed)
				return false;

			// compute the new fingerprint and compare it
			// against the existing one.
			var fingerprint = ReadClientFingerPrint(context);

			// if it doesn't match, it could be a session hijack attempt.
			if (this.ClientFingerprint != fingerprint) {

				LogManager.Log("Client fingerprint validation failed. Expected: {0}, Received: {1}", this.ClientFingerprint, fingerprint);
				return false;

			}

			return true;
		}

		/// <summary>
		/// Checks whether the referrer of the request matches the application uri.
		/// </summary>
		/// <param name="context">WisejRequest context.</param>
		/// <returns></returns>
		internal bool IsApplicationUrl(WisejContext context) {
			var uri = ReadApplicationUri(context);

			// if it matches the original request url it's fine.
			if (uri != null && uri != this.ApplicationUri && System.IO.Path.GetExtension(uri.LocalPath) != ".js")
				return false;

			return true;
		}

		/// <summary>
		/// Generates a unique client's fingerprint.
		/// </summary>
		/// <param name="context">WisejRequest context.</param>
		/// <returns></returns>
		private static uint ReadClientFingerPrint(WisejContext context) {
			var value = default(string);
			var stringBuilder = new StringBuilder();
			var serverVariables = context.ServerVariables;

			int i = 0, count = __fingerPrintVars.Length;
			while (i < count) {
				value = serverVariables[__fingerPrintVars[i]];
				stringBuilder.Append(value);

				i++;
			}

			// Add ip related server variables.
			count = __fingerPrintIPVars.Length;
			for (i = 0; i < count; i++) {
				value = serverVariables[__fingerPrintIPVars[i]];
				// The IPv6 loopback is mapped to the IPv4 form so a local client yields the same
				// fingerprint whichever protocol it connects over.
				if (value == "::1")
					value = "127.0.0.1";

				stringBuilder.Append(value);
			}

			return ToHashCode(stringBuilder);
		}

		/// <summary>
		/// Computes the hashcode from a StringBuilder.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private static uint ToHashCode(StringBuilder value) {
			uint hash = 0;
			char char1;

			// An empty fingerprint source hashes to 0, so two clients with no server variables at
			// all compare equal.
			if (value == null || value.Length == 0)
				return hash;

			int i = 0, count = value.Length;
			while (i < count) {
				char1 = value[i];
				// This is hash * 31 + char in unsigned arithmetic, wrapping silently on overflow.
				// For "ab", 0*31+97 = 97, then 97*31+98 = 3105.
				hash = ((hash << 5) - hash) + char1;
				// ANDing a value with itself leaves it unchanged; the step has no effect on the
				// result.
				hash &= hash;
				i++;
			}

			return hash;
		}

		#endregion

		#region Modal Frame

		#region ModalFrame Class

		/// <summary>
		/// Represents a modal frame.
		/// </summary>
		internal class ModalFrame {
			/// <summary>
			/// Lock object for the state.
			/// </summary>
			public object StateLock { get; private set; } = new object();

			/// <summary>
			/// Gets the component that owns the modal frame.
			/// </summary>
			public IWisejComponent Component { get; private set; }

			/// <summary>
			/// Holds the state of the modal frame.
			/// </summary>
			private ModalState _state;
			public ModalState State {
				get {
					return _state;
				}
				set {
					lock (this.StateLock) {
						_state = value;
						// Pulsing under the lock wakes one thread waiting on StateLock, so a
						// dialog waiting for a client or server answer sees the new state.
						Monitor.Pulse(this.StateLock);
					}
				}
			}

			/// <summary>
			/// Boolean to indicate whether this is a HTTP Modal Frame.
			/// </summary>
			public bool IsHttp { get; set; }

			/// <summary>
			/// Holds the return value used by the Control.ShowDialog() method.
			/// </summary>
			public object ReturnValue { get; set; }

			/// <summary>
			/// The modal request context used by Control.Invoke(boolean background = false).
			/// </summary>
			public WisejContext Context { get; set; }

			/// <summary>
			/// Holds the DialogResult of the current ModalFrame.
			/// </summary>
			public ModalResult DialogResult { get; set; }

			/// <summary>
			/// Initializes a new instance of ModalFrame.
			/// </summary>
			public ModalFrame(IWisejComponent component) {
				this.Component = component;
			}
		}
		#endregion

		#region ModalState Enum

		/// <summary>
		/// Modal states.
		/// </summary>
		internal enum ModalState {
			None = 0,
			Aborted = 1,
			WaitingForClient = 2,// waiting for client answer
			WaitingForServer = 3 // waiting for server answer
		}
		#endregion

		/// <summary>
		/// Holds the current stack of ModalFrames.
		/// </summary>
		private List<ModalFrame> ModalFrames;

		/// <summary>
		/// Pushes a new modal Frame.
		/// </summary>
		/// <param name="component"></param>
		internal ModalFrame PushModalFrame(IWisejComponent component) {

			// The depth check runs outside the lock, so two threads pushing at once may both pass
			// it and exceed MaxModalStack by one.
			if (this.Configuration.MaxModalStack <= this.ModalFrames.Count)
				throw new ApplicationException(SR.GetString("TooManyNestedModalWindow", this.ModalFrames.Count + 1));

			lock (this.ModalFrames) {
				var frame = new ModalFrame(component);
				this.ModalFrames.Add(frame);
				return frame;
			}
		}

		/// <summary>
		/// Pops the top most modal Frame. Doesn't allow out of order or removal if it's empty.
		/// </summary>
		/// <param name="component"></param>
		internal ModalFrame PopModalFrame(IWisejComponent component) {

			lock (this.ModalFrames) {
				if (this.ModalFrames.Count == 0)
					return null;

				// Normally only the topmost frame is removed; a frame deeper in the stack is
				// removed only after logging an out-of-order warning, and the frames above it
				// stay.
				var index = this.ModalFrames.Count - 1;
				var frame = this.ModalFrames[index];

				if (frame.Component != component) {

					index = -1;

					// check to see whether the component calling EndDialog is 
					// contained in some other frame.
					for (int i = 0, count = this.ModalFrames.Count; i < count; i++) {
						frame = this.ModalFrames[i];
						if (frame.Component == component) {
							LogManager.Log(new ApplicationException(SR.GetString("EndingModalOutOfOrder")));
							index = i;
							break;
						}
					}

					// the component calling End dialog is not the top most modal frame.
					if (index == -1) {

						// Returns null when the component owns no frame, leaving the stack
						// unchanged.
						return null;
					}
				}

				this.ModalFrames.RemoveAt(index);

				return frame;
			}
		}

		#endregion

		#region Session Disposal
		/// <summary>
		/// Whether the object has been disposed.
		/// </summary>
		private bool _disposed;

		/// <summary>
		/// Returns whether the Control has been disposed already.
		/// </summary>
		public bool IsDisposed {
			get {
				return _disposed;
			}
		}

		/// <summary>
		/// Disposes the session, the response handler and removes itself from the session list.
		/// </summary>
		public void Dispose() {
			// Dispose is idempotent, but the flag is set before any cleanup, so a second call
			// during disposal returns immediately.
			if (_disposed)
				return;

			_disposed = true;

			try {
				// need to set it because disposing the app will trigger events that
				// acquire a lock (Application.Terminated) and before releasing it they will
				// want to make sure the right Session is on the current thread.
				Session.Current = this;

				// only exit the application here if the application didn't initiate the dispose.
				if (!ApplicationBase.Terminated) {
					ApplicationBase.Exit();

					// exits can trigger component disposal which will generate DisposedEvents.
					// need to make sure that the events are processed before the session
					// and its context disappears.
					this.ResponseManager?.ProcessResponse();
				}

				// remove the session from the sessions collection.
				SessionManager.Remove(this);

				this.ResponseManager?.Dispose();
				this.ComponentManager?.Dispose();

				// if someone is actually listening.
				this.Disposed?.Invoke(this, EventArgs.Empty);
			} catch (Exception ex) {
				LogManager.Log(ex);
			} finally {

				// abort all modal frames, in case a thread is still waiting on one.
				foreach (var frame in this.ModalFrames) {
					frame.State = ModalState.Aborted;
				}
				Current = null;
				this.TheApp = null;
				// After disposal ModalFrames is null, so Push and Pop on a disposed session throw.
				this.ModalFrames = null;
				this.Configuration = null;
				this.ResponseManager = null;
				this.ComponentManager = null;
			}
		}
		#endregion

		#region IWisejSynchronized

		/// <summary>
		/// Raised after all the session's resources have been disposed and removed. 
		/// If you add unmanaged resources you should hook this event to release them.
		/// </summary>
		public event EventHandler Disposed;

		/// <summary>
		/// Gets the Lock object used to serialize the access between the session's threads.
		/// </summary>
		object IWisejSynchronized.SyncLock {
			get {
				return _syncLock;
			}
		}
		#endregion
	}
}

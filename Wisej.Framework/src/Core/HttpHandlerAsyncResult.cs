using System;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace Wisej.Core {

	//
	// IAsyncResult implementation.
	//
	internal class HttpHandlerAsyncResult : IAsyncResult {

		private object _state;
		private bool _isCompleted;
		private ManualResetEvent _evt;
		private AsyncCallback _cbMethod;
		private Microsoft.AspNetCore.Http.HttpContext _context;
		private readonly object _locker = new object();

		//
		// Constructor
		//
		public HttpHandlerAsyncResult(Action<Microsoft.AspNetCore.Http.HttpContext> handler, Microsoft.AspNetCore.Http.HttpContext context, AsyncCallback cb, object state) {

			this._state = state;
			this._cbMethod = cb;
			this._context = context;

			if (handler != null) {
				Task.Factory.StartNew(() => {

					try {
						// Stores this result under its own type so the handler can reach it
						// through the context and complete the request itself.
						context.Items[typeof(HttpHandlerAsyncResult)] = this;
						// invoke the handler asynchronously.
						handler(context);
					}
					finally {
						// Skips completion when the handler already completed the request itself.
						if (!this.IsCompleted) {
							this.CompleteRequest();
						}
					}

				}, TaskCreationOptions.DenyChildAttach);
			}
			else {
				// A null handler completes at once, so the callback runs before the constructor
				// returns.
				this.CompleteRequest();
			}
		}

		//
		// The state passed on the constructor.
		//
		public object AsyncState {
			get { return this._state; }
		}

		//
		// The wait handle waits for the complete event.
		//
		public WaitHandle AsyncWaitHandle {
			get { return this.GetWaitHandle(); }
		}

		//
		// Creates the complete event.
		//
		private ManualResetEvent GetWaitHandle() {

			// The event is created lazily; if completion happened first, it is set here so a late
			// waiter doesn't block.
			lock (_locker) {
				if (this._evt == null)
					this._evt = new ManualResetEvent(false);

				if (this._isCompleted) {
					this._evt.Set();
				}
			}

			return this._evt;
		}

		//
		// Always false.
		//
		public bool CompletedSynchronously {
			get { return false; }
		}

		//
		// If completed.
		//
		public bool IsCompleted {
			get { return this._isCompleted; }
		}

		//
		// Completes the request by calling the IAsyncResult delegate and signals that the request was finished.
		//
		internal void CompleteRequest() {

			// Set before the callback so the callback already sees IsCompleted as true.
			this._isCompleted = true;
			try {
				if (this._cbMethod != null) {
					this._cbMethod(this);
				}
			}
			finally {
				lock (_locker) {
					if (this._evt != null) {
						this._evt.Set();
					}
				}
			}
		}
	}
}

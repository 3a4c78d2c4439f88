using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Web;

namespace Wisej.Core
{
	/// <summary>
	/// Asynchronous result object used to conduct asynchronous operations 
	/// over HTTP on a server. 
	/// </summary>
	internal class HttpHandlerAsyncResult : IAsyncResult
	{
		// Object user passes in constructor
		private object _state;
		// flag whether thread is completed
		private bool _isCompleted;
		// provides locking for wait handle
		private readonly object _locker = new object();
		// stores a waithanlde
		private ManualResetEvent _evt;
		// callback invoked when the request completes
		private AsyncCallback _cbMethod;
		// HttpContext stored here
		private HttpContext _context;

		/// <summary>
		/// Constructor of AsyncResult
		/// </summary>
		/// <param name="handler"></param>
		/// <param name="context"></param>
		/// <param name="cb"></param>
		/// <param name="state"></param>
		public HttpHandlerAsyncResult(Action<HttpContext> handler, HttpContext context, AsyncCallback cb, object state)
		{
			_state = state;
			_cbMethod = cb;
			_context = context;

			if (handler != null)
			{
				Task.Run(() =>
				{
					try
					{
						// Stored so code running inside the handler can find this result through
						// the context and complete it early.
						context.Items[typeof(HttpHandlerAsyncResult)] = this;
						handler(context);
					}
					finally
					{
						// Completes only if the handler did not already, so the callback runs once
						// even when the handler throws.
						if (!IsCompleted)
						{
							CompleteRequest();
						}
					}
				});
			}
			else
			{
				// With no handler the request completes at once, before the constructor returns.
				CompleteRequest();
			}
		}

		/// <summary>
		/// Implementation of IAsyncResult. Object passed in constructor
		/// </summary>
		public object AsyncState
		{
			get { return _state; }
		}

		/// <summary>
		/// Waithandle allocation
		/// </summary>
		public WaitHandle AsyncWaitHandle
		{
			get { return GetWaitHandle(); }
		}

		/// <summary>
		/// No CompletedSynchronously
		/// </summary>
		public bool CompletedSynchronously
		{
			get { return false; }
		}

		/// <summary>
		/// Completed Property
		/// </summary>
		public bool IsCompleted
		{
			get { return _isCompleted; }
		}

		/// <summary>
		/// CompleteRequest method to notify when the job has finished.
		/// </summary>
		internal void CompleteRequest()
		{
			// Set before the callback so the callback sees the result as complete.
			_isCompleted = true;
			try
			{
				// receive a callback where callback argument is IAsyncResult
				if (_cbMethod != null)
					_cbMethod(this);
			}
			finally
			{
				// Under the lock, so a handle created concurrently by GetWaitHandle is either set
				// here or sees the completed flag there.
				lock (_locker)
				{
					if (_evt != null)
					{
						// wati handle is activated
						_evt.Set();
					}
				}
			}
		}

		/// <summary>
		/// Creates wait handle
		/// </summary>
		/// <returns></returns>
		private ManualResetEvent GetWaitHandle()
		{
			lock (_locker)
			{
				// The event is created lazily, only when a caller waits.
				if (_evt == null)
				{
					_evt = new ManualResetEvent(false);
				}
				// IsCompleted is probably accessed frequently so by setting 
				// waithandle value once we prevent waithandle
				// from being accessed every time when user
				// checks IsCompleted property.
				// Waithandle is only allocated when user
				// needs it
				if (_isCompleted)
				{
					_evt.Set();
				}
			}
			return _evt;
		}
	}
}

using System;
using System.Threading;

namespace Wisej.Core
{
	/// <summary>
	/// Custom synchronization context for Wisej sessions.
	/// </summary>
	internal class WisejSynchronizationContext : SynchronizationContext
	{
		private readonly Session session;

		/// <summary>
		/// The session is fixed for the lifetime of this context. Every Post or Send makes it the
		/// current session while the callback runs.
		/// </summary>
		public WisejSynchronizationContext(Session session)
		{
			this.session = session;
		}

		/// <summary>
		/// Dispatches a message within the session context.
		/// </summary>
		/// <param name="callback">Delegate to be called in the correct synchronization context.</param>
		/// <param name="state">Objects to be passed to the delegate.</param>
		public override void Post(SendOrPostCallback callback, object state)
		{
			// Registers this context with AsyncOperationManager, so async operations created
			// inside the callback capture it and return to the same session.
			System.ComponentModel.AsyncOperationManager.SynchronizationContext = this;

			// The Session.Current must be set for wrapped delegates
			// to execute in the session thread.
			var current = Session.Current;
			// The previous session is saved first and restored in the finally, so the thread never
			// stays bound to this session after the callback, even when it throws.
			Session.Current = session;
			try
			{
				callback(state);
			}
			catch (Exception e)
			{
				// Exceptions are logged and never rethrown, so the caller of Post or Send never
				// sees a callback failure.
				LogManager.Log(e);

				var rm = ResponseManager.Current;
				// ResponseManager.Current is null outside a request; the error is then only
				// logged, not raised to the application.
				if (rm != null)
				{
					rm.RaiseApplicationException(e);
				}
			}
			finally
			{
				Session.Current = current;
			}
		}

		/// <summary>
		/// Synchronously dispatches a message within the session context.
		/// </summary>
		/// <param name="callback">Delegate to be called in the correct synchronization context.</param>
		/// <param name="state">Objects to be passed to the delegate.</param>
		public override void Send(SendOrPostCallback callback, object state)
		{
			// Same handling as Post: register the context, swap the session, and restore it in the
			// finally.
			System.ComponentModel.AsyncOperationManager.SynchronizationContext = this;

			// The Session.Current must be set for wrapped delegates
			// to execute in the session thread.
			var current = Session.Current;
			Session.Current = session;
			try
			{
				callback(state);
			}
			catch (Exception e)
			{
				LogManager.Log(e);

				var rm = ResponseManager.Current;
				if (rm != null)
				{
					rm.RaiseApplicationException(e);
				}
			}
			finally
			{
				Session.Current = current;
			}
		}

		/// <summary>
		/// Creates a copy of the this WisejSynchronizationContext.
		/// </summary>
		/// <returns>A new WisejSynchronizationContext.</returns>
		public override SynchronizationContext CreateCopy()
		{
			// The copy shares the same session, so work dispatched through it still runs in that
			// session.
			return new WisejSynchronizationContext(this.session);
		}
	}
}

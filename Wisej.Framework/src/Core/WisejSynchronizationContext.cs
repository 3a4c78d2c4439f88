using System;
using System.ComponentModel;
using System.Threading;

namespace Wisej.Core
{
    /// <summary>
    /// <see cref="SynchronizationContext"/> that runs the callbacks in the context of the session.
    /// Any exception thrown by a posted callback is logged and raised as an application exception.
    /// </summary>
    internal class WisejSynchronizationContext
        : SynchronizationContext
    {
        readonly Session session;

        /// <summary>
        /// Creates a new instance of WisejSynchronizationContext.
        /// </summary>
        public WisejSynchronizationContext(Session session)
        {
            this.session = session;
        }

        /// <summary>
        /// Handles POST operation.
        /// </summary>
        public override void Post(SendOrPostCallback callback, object state)
        {
            // Makes async operations started from the callback post back to this context.
            AsyncOperationManager.SynchronizationContext = this;

            var prior = Session.Current;
            Session.Current = session;
            // Post runs the callback synchronously on the caller's thread, not queued. Exceptions
            // are logged and not rethrown.
            try
            {
                callback(state);
            }
			catch (Exception exc)
			{
				LogManager.Log(exc);

				// Only raised when there is a current response; otherwise the exception is just
				// logged.
				ResponseManager.Current?.RaiseApplicationException(exc);
			}
			finally
            {
                // Restores the caller's session even when the callback throws.
                Session.Current = prior;
            }
        }

        /// <summary>
        /// Handles SEND operations.
        /// </summary>
        public override void Send(SendOrPostCallback callback, object state)
        {
            AsyncOperationManager.SynchronizationContext = this;

            var prior = Session.Current;
            Session.Current = session;

            // Unlike Post, exceptions from Send reach the caller.
            try
            {
                callback(state);
            }
            finally
            {
                Session.Current = prior;
            }
        }

        public override SynchronizationContext CreateCopy()
        {
            // The copy shares the same session.
            return new WisejSynchronizationContext(session);
        }
    }
}

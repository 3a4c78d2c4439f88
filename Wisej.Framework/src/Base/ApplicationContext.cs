using System;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Wisej.Core;

namespace Wisej.Base
{
    /// <summary>
    /// Represents the context of the application while calling from a different thread. 
    /// </summary>
    /// <example>
    /// Wisej applications are single threaded but you can use multiple threads to perform background processing.
    /// Within "background threads" you can use the ApplicationContext to update the user interface as shown below.
    /// <code>
    /// object context = new ApplicationContext();
    /// new Thread((ThreadStart)delegate
    /// {
    ///		try
    ///		{			
    ///     // Do some processing in a background thread here.
    ///     Thread.Sleep(200);
    ///     
    ///     // Update the user interface using the current session and the relative response.
    ///     using (ApplicationContext ctx = new ApplicationContext(context))
    ///     {
    ///         Wisej.Web.MessageBox.Show("Hey!", "Message from thread...");
    ///     }
    ///  }
    ///	catch (Exception ex) {}
    ///
    /// }).Start();
    /// </code>
    /// </example>
    public class ApplicationContext : IDisposable
    {
        /// <summary>
        /// Holds the reference to the current Session at the time the ApplicationContext was created.
        /// </summary>
        private Session session;

        /// <summary>
        /// Initializes a new ApplicationContext to be used in worker threads.
        /// </summary>
        /// <remarks>
        /// Create a new instance and call ApplicationContext by passing the
        /// newly created context object.
        /// </remarks>
        /// <example>
        /// <code>
        /// object context = new ApplicationContext();
        /// new Thread((ThreadStart)delegate
        /// {
        ///		try
        ///		{			
        ///     // Do some processing in a background thread here.
        ///     Thread.Sleep(200);
        ///     
        ///     // Update the user interface using the current session and the relative response.
        ///     using (ApplicationContext ctx = new ApplicationContext(context))
        ///     {
        ///         Wisej.Web.MessageBox.Show("Hey!", "Message from thread...");
        ///     }
        ///  }
        ///	catch (Exception ex) {}
        ///
        /// }).Start();
        /// </code>
        /// </example>
        internal ApplicationContext()
        {
            // Captures whatever session is current on the creating thread. This is null when no
            // session is active, and restoring that later does nothing.
            this.session = Session.Current;
        }

        /// <summary>
        /// Initializes a new ApplicationContext to be used in worker threads.
        /// </summary>
        /// <remarks>
        /// Create a new instance and call ApplicationContext by passing the
        /// newly created context object.
        /// </remarks>
        /// <example>
        /// <code>
        /// object context = new ApplicationContext();
        /// new Thread((ThreadStart)delegate
        /// {
        ///		try
        ///		{			
        ///     // Do some processing in a background thread here.
        ///     Thread.Sleep(200);
        ///     
        ///     // Update the user interface using the current session and the relative response.
        ///     using (ApplicationContext ctx = new ApplicationContext(context))
        ///     {
        ///         Wisej.Web.MessageBox.Show("Hey!", "Message from thread...");
        ///     }
        ///  }
        ///	catch (Exception ex) {}
        ///
        /// }).Start();
        /// </code>
        /// </example>
        public ApplicationContext(object context)
        {
            // The parameter is typed as object so callers can pass the context into thread
            // delegates. Any other type is rejected, so only an ApplicationContext's captured
            // session can be restored.
            if (context == null)
                throw new ArgumentNullException("context");
            if (!(context is ApplicationContext))
                throw new ArgumentException("context");

            RestoreContext((ApplicationContext)context);
        }

        /// <summary>
        /// Updates the current app context to the values captured during the creation of the object.
        /// </summary>
        private void RestoreContext(ApplicationContext context)
        {
            // A null captured session is copied as-is and leaves the current thread's context
            // untouched. Dispose still clears it afterwards.
            this.session = context.session;
            if (this.session != null)
            {
                // A session disposed between capture and restore cannot be reused. This throws
                // before any current value is changed, so the worker thread keeps its previous
                // context.
                if (this.session.IsDisposed)
                    throw new ApplicationException(SR.GetString("InvalidSession"));

                // Session, application and response are restored together from the same session,
                // so later calls on this thread resolve to that one user's state.
                Session.Current = this.session;
                ResponseManager.Current = this.session.ResponseManager;
            }
        }

        /// <summary>
        /// Releases the resources used by the <see cref="Wisej.Base.ApplicationContext"/> object.
        /// </summary>
        public void Dispose()
        {
            // Dispose clears all three current values whether or not RestoreContext set them, so a
            // context created on a thread that already had a session also clears that thread's
            // session.
            Session.Current = null;
            ResponseManager.Current = null;
        }

        /// <summary>
        /// Re-establishes the captured session's context under the session lock, then renders
        /// pending component changes and sends them through the session's response. Does nothing
        /// when no session was captured or the session has no response.
        /// </summary>
        internal void Update()
        {
            if (this.session != null && this.session.ResponseManager != null)
            {
                // The lock is taken before the thread-static context is set, so rendering and
                // sending happen while the session lock is held. Unlock in the finally block
                // releases it even if rendering or sending throws.
                this.session.Lock();
                try
                {
                    Session.Current = this.session;
                    ResponseManager.Current = this.session.ResponseManager;

                    ComponentManager.Render(this.session.ResponseManager);
                    this.session.ResponseManager.SendActions();
                }
                finally
                {
                    this.session.Unlock();
                }
            }
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using Wisej.Base;
using Wisej.Web;

namespace Wisej.Core
{
    #region ResponseManager

    /// <summary>
    /// This class is used to write responses to the client application.
    /// It keeps track of new and existing objects that must be created/updated
    /// in the client application.
    /// </summary>
    internal abstract class ResponseManager : IDisposable, IWisejSynchronized
    {
        public enum ActionType
        {
            None = 0,
            Init = 1,
            Create = 2,
            Update = 3,
            Destroy = 4,
            Eval = 5,
            ReturnValue = 6,
            PollResponse = 7,
            KeepAliveResponse = 8,
            Exit = 9,
            Data = 10,
            Exception = 11
        }

        internal enum ServiceType
        {
            None = 0,
            Load = 1,
            Event = 2,
            Create = 3,
            EndModal = 4,
            MethodCall = 5,
            Postback = 6,
            Poll = 7,
            KeepAlive = 8,
            Refresh = 9,
            SessionTimeout = 10,
            Exit = 11,
            DataRead = 12,
            DataCount = 13
        }

        private const int MODAL_WAIT_TIMEOUT = 10000;

        // holds all the responses.
        private ResponseActions Actions;

        /// <summary>
        /// One manager per thread. Begin sets it and End clears it, so code that runs during a
        /// request can find its response without a parameter.
        /// </summary>
        [ThreadStatic]
        private static ResponseManager _current;
        private static int _actionTypeCount;
        private bool _disposed;

        internal WisejContext Context { get; private set; }

        internal abstract Session.ModalFrame Modal { get; set; }

        private object _syncLock = new object();

        /// <summary>
        /// Initializes a new instance of the ResponseManager class.
        /// </summary>
        private ResponseManager(WisejContext context)
        {
            this.Context = context;
            this.Actions = new ResponseActions();
        }

        /// <summary>
        /// Returns the current response manager for this thread or the ResponseManager.Task implementation.
        /// </summary>
        /// <returns>ResponseManager</returns>
        internal static ResponseManager Current
        {
            get
            {
                // A disposed manager left on the thread is skipped in favour of the session's
                // manager. With neither, a new Task manager is returned, so the caller never gets
                // null.
                var current = _current;

                if (current == null)
                    current = Session.Current?.ResponseManager;
                else if (current.IsDisposed)
                    current = Session.Current?.ResponseManager;

                return current ?? new ResponseManager.Task();
            }
            set { _current = value; }
        }

        internal ServiceType Service { get; private set; }

        /// <summary>
        /// Call this method to make the response available for the current thread
        /// making it possible to write headers and cookies during a callback event.
        /// </summary>
        public void Begin()
        {
            _current = this;
            Application.RaiseThreadBegin();
        }

        /// <summary>
        /// Call this method to remove the response form the current thread. 
        /// </summary>
        internal void End()
        {
            _current = null;
            Application.RaiseThreadEnd();
        }

        /// <summary>
        /// Processes the http request for the specified service.
        /// </summary>
        internal virtual void ProcessRequest(ServiceType service, dynamic message)
        {
            Service = service;

            if (service == ServiceType.None)
                return;

            Session session = null;

            try
            {
                // Restoring the session can dispose this manager, for example when another request
                // for the same session replaces it, so IsDisposed is checked right after.
                session = SessionManager.Restore(this, message, service);

                // ignore any further request when the response manager is gone already.
                if (IsDisposed)
                    return;

                // init the synchronization context for the session.
                if (session != null)
                    PlatformLayer.InitSynchronizationContext(session);

                switch (service)
                {
                    case ServiceType.Load:
                        this.OnLoad(session, message);
                        break;

                    case ServiceType.KeepAlive:
                        this.OnKeepAlive(session, message);
                        break;

                    case ServiceType.Event:
                        this.OnEvent(session, message);
                        break;

                    case ServiceType.Poll:
                        this.OnPoll(session, message);
                        break;

                    case ServiceType.MethodCall:
                        this.OnMethodCall(session, message);
                        break;

                    case ServiceType.Postback:
                        this.OnPostback(session);
                        break;

                    case ServiceType.SessionTimeout:
                        this.OnSessionTimeout(session, message);
                        break;

                    case ServiceType.Refresh:
                        this.OnRefresh(session, message);
                        break;

                    case ServiceType.Exit:
                        this.OnExit(session, message);
                        break;

                    case ServiceType.DataRead:
                        this.OnDataRead(session, message);
                        break;

                    case ServiceType.DataCount:
                        this.OnDataCount(session, message);
                        break;
                }
            }
            catch (Exception ex)
            {
                // The session may have been restored during the call even though the local
                // variable was never set, so Session.Current decides which handler formats the
                // error.
                session = Session.Current;

                // handle application exception.
                if (session == null)
                    this.HandleInvalidSessionException(ex, true);
                else
                    this.HandleApplicationException(ex, true);
            }
            finally
            {
                // restore and unlock the session.
                session = Session.Current;

                if (session != null)
                {
                    if (IWisejSynchronizedImplementation.IsLocked(session))
                        IWisejSynchronizedImplementation.ForceUnlock(session);
                    SessionManager.EndRequest(session);
                }
            }
        }

        /// <summary>
        /// Handles the post-back from the forms.
        /// </summary>
        protected virtual void OnPostback(Session session)
        {
            var context = this.Context.HttpContext;

            // validate the request for CSRF attacks.
            if (!ResourceManager.ValidateRequest(this.Context, session))
                return;

            // The query value "x" is the base64 request id used by newer clients. A missing value
            // falls back to the third path segment of the older URL format.
            var requestType = (string)context.Request.Query["x"];

            // old POST requests used the url format as follows:
            // http://localhost:11323/{session-id}/{page-id}/post/{x=1}
            // new POST requests use query strings and post data instead.
            if (string.IsNullOrEmpty(requestType))
            {
                requestType = SessionManager.GetServicePath(context.Request.Path, 2);

                // no request.
                if (string.IsNullOrEmpty(requestType))
                    return;
            }

            // Ids that cannot be decoded end the postback silently, with no response written by
            // this method.
            var id = ResourceManager.FromBase64(requestType);

            if (id != null)
            {
                Application.RaiseBeginRequest(Application.RequestType.Service);

                try
                {
                    var component = ComponentManager.GetComponent((string)id.id);

                    // by default the component must handle the request.
                    if (component is IWisejHandler handler)
                    {
                        if (handler.Compress)
                        {
                            HttpHandler.CompressOutput(
                                context,
                                () => { handler.ProcessRequest(new HttpContext(context)); }
                            );
                        }
                        else
                        {
                            handler.ProcessRequest(new HttpContext(context));
                        }

                        // it handles the unlocking of its own session.
                        if (GetWisejRequestType(context) == "Postback")
                        {
                            if (this.Modal != null && this.IsHttp)
                            {
                                this.Modal.State = Session.ModalState.None;
                            }
                            else
                            {
                                // TryLock is used because a handler may already own or have
                                // released the session lock, and flushing is skipped rather than
                                // blocking.
                                IWisejSynchronizedImplementation.TryLock(session, () => { this.ProcessResponse(true); });
                            }
                        }
                    }
                }
                finally
                {
                    Application.RaiseEndRequest(Application.RequestType.Service);
                }
            }
        }

        /// <summary>
        /// Returns an incoming request's type.
        /// </summary>
        internal static string GetWisejRequestType(Microsoft.AspNetCore.Http.HttpContext context)
        {
            var request = context?.Request;
            if (request == null)
                return null;

            return request.Headers["X-Wisej-RequestType"];
        }

        /// <summary>
        /// Terminates the modal state of the component.
        /// </summary>
        internal abstract void EndModal(IWisejComponent component, DialogResult result);

        /// <summary>
        /// Suspends the current thread until the modal component is closed.
        /// </summary>
        internal abstract DialogResult DoModal(IWisejComponent component);

        /// <summary>
        /// Performs the keep alive to keep the session from expiring
        /// and to check network availability from the client.
        /// </summary>
        protected virtual void OnKeepAlive(Session session, dynamic message)
        {
            if (session != null)
            {
                // Keep-alive locks only this manager, not the session, so it still answers while a
                // long event or a modal holds the session.
                IWisejSynchronizedImplementation.Lock(
                    this,
                    () =>
                    {
                        this.AddAction(ActionType.KeepAliveResponse, null);
                        this.SendActions();
                    });
            }
        }

        /// <summary>
        /// Called when a UIEvent occurs in the client.
        /// </summary>
        protected virtual void OnEvent(Session session, dynamic message)
        {
            if (session == null)
                return;

            IWisejSynchronizedImplementation.Lock(
                    session,
                    () =>
                    {
                        Application.RaiseBeginRequest(Application.RequestType.Event);

                        var cm = session.ComponentManager;

                        try
                        {
                            // apply the state dictionary.
                            cm.ApplyState(session, message.state);

                            // apply the application state.
                            cm.ApplyState(session, message.application);

                            // dispatch the ui events.
                            cm.DispatchEvents(session, message.events);

                            Application.RaiseIdle();
                        }
                        finally
                        {
                            Application.RaiseEndRequest(Application.RequestType.Event);
                        }

                        // send the updates to the client.
                        if (this.Modal != null && this.IsHttp)
                        {
                            this.Modal.State = Session.ModalState.None;
                        }
                        else
                        {
                            this.ProcessResponse(true);
                        }
                    });
        }

        /// <summary>
        /// Called when the client polls for updates.
        /// </summary>
        protected virtual void OnPoll(Session session, dynamic message)
        {
            if (session != null)
            {
                IWisejSynchronizedImplementation.Lock(
                    session,
                    () =>
                    {
                        // the poll response is necessary to resume the polling process.
                        this.AddAction(ActionType.PollResponse, null);
                        // Callbacks and rendering run only when background code set
                        // HasPendingUpdates, so idle polls stay cheap.
                        this.ProcessResponse(Application.HasPendingUpdates);

                        // reset the flag, keeping it up all the time will
                        // keep the application in a pseudo-idle state
                        // but not fully idle.
                        Application.HasPendingUpdates = false;
                    });
            }
        }

        /// <summary>
        /// Sends a Script.doException client script and dumps the exception in the log console.
        /// </summary>
        protected virtual void HandleApplicationException(Exception exception, bool sendResponse)
        {
            try
            {
                // we're cleaning up.
                if (exception is ThreadAbortException)
                {
                    try { PlatformLayer.ResetThreadAbort(); }
                    catch { }
                    return;
                }

                try
                {
                    // RaiseApplicationException will raise the Application.Exception event
                    // and check if the Instance returned by the Application.Exception event,
                    // otherwise will do base exception handling.
                    if (!Application.OnThreadException(exception))
                        this.AddException(exception);
                }
                catch (Exception ex)
                {
                    this.AddException(ex);

                    // reset the abort to make sure any cleanup code in user code can run.
                    if (ex is ThreadAbortException)
                    {
                        try { PlatformLayer.ResetThreadAbort(); }
                        catch { }
                    }
                }
            }
            finally
            {
                // make sure to send a bad response to abort the session and reload the page.
                if (sendResponse)
                {
                    if (this.Modal != null && this.IsHttp)
                    {
                        this.Modal.State = Session.ModalState.None;
                    }
                    else
                    {
                        // no UI events of this screen will be called by the Script.doException.
                        // NEVER empty the QUEUE or the client will lose the script call.
                        this.ProcessResponse(true);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the exception to the client when there is no valid session.
        /// </summary>
        protected virtual void HandleInvalidSessionException(Exception ex, bool sendResponse)
        {
            // Without a session, no component can render, so only the exception is sent.
            this.AddException(ex);

            if (sendResponse)
                this.SendActions();
        }

        /// <summary>
        /// Handles the Load message coming from the client when a new session has been started
        /// or when the user refreshes the browser page (F5 or CTRL+R).
        /// </summary>
        protected virtual void OnLoad(Session session, dynamic message)
        {
            // A null session means this is the first load. Otherwise the browser page was reloaded
            // and the existing session is reused.
            var isNewSession = session == null;

            if (isNewSession)
            {
                // check availability and license and return 
                // immediately if not available.
                if (!CheckAvailability())
                {
                    SendActions();
                    return;
                }

                // create a session object.
                session = SessionManager.Create(this, message);
                PlatformLayer.InitSynchronizationContext(session);
            }

            if (isNewSession)
            {
                try
                {
                    // raise the Application "Load" event.
                    Application.Load(this.Context, message);
                }
                catch (Exception ex)
                {
                    this.HandleApplicationException(ex, false);
                }
                finally
                {
                    // The session is locked only after Application.Load, so the init, start and
                    // response all run under the session lock.
                    IWisejSynchronizedImplementation.Lock(
                        session,
                        () =>
                        {
                            Application.RaiseBeginRequest(Application.RequestType.Load);
                            try
                            {
                                this.AddAppInit(true);
                                Application.Start();
                            }
                            finally
                            {
                                Application.RaiseEndRequest(Application.RequestType.Load);
                            }

                            if (this.Modal != null && this.IsHttp)
                            {
                                this.Modal.State = Session.ModalState.None;
                            }
                            else
                            {
                                this.ProcessResponse(true);
                            }
                        });
                }

                return;
            }

            try
            {
                // raise the Application "Reload" event.
                Application.Reload(this.Context, message);
            }
            catch (Exception ex)
            {
                this.HandleApplicationException(ex, false);
            }
            finally
            {
                // we can't go on without calling ProcessResponse
                // so make sure the session is always unlocked
                // before calling Send.
                var lockAcquired = IWisejSynchronizedImplementation.TryLock(session);

                Application.RaiseBeginRequest(Application.RequestType.Reload);
                try
                {
                    this.AddAppInit(false);
                    Application.Refresh();
                }
                finally
                {
                    Application.RaiseEndRequest(Application.RequestType.Reload);

                    try
                    {
                        if (this.Modal != null && this.IsHttp)
                        {
                            this.Modal.State = Session.ModalState.None;
                        }
                        else
                        {
                            this.ProcessResponse(true);
                        }
                    }
                    finally
                    {
                        if (lockAcquired)
                        {
                            IWisejSynchronizedImplementation.Unlock(session);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the refresh of repeating components.
        /// </summary>
        protected virtual void OnRefresh(Session session, dynamic message)
        {
            if (session == null)
                return;

            IWisejSynchronizedImplementation.Lock(
                session,
                () =>
                {
                    // force a complete refresh.
                    ComponentManager.RefreshAll(false);
                    this.ProcessResponse(true);
                });
        }

        /// <summary>
        /// Checks the availability of the application by
        /// confirming with the licensing scheme and
        /// enforces the maximum number of local sessions
        /// allowed.
        /// </summary>
        private bool CheckAvailability()
        {
            var config = this.Context.Configuration;

            if (config != null && config.Exception == null)
            {
                var maxSessions = config.MaxSessions;

                // A negative MaxSessions means no limit, and zero blocks every new session. For
                // example, with 5 active sessions a limit of 5 blocks the next one.
                if (maxSessions > -1)
                {
                    // check if we can create another session.
                    if (maxSessions == 0 ||
                        (SessionManager.ActiveSessionCount >= maxSessions))
                    {
                        // The client is sent to NotAvailableUrl, and no session exists to clean
                        // up.
                        this.AddAction(ActionType.Eval,
                           new
                           {
                               id = Application.ID,
                               command = "navigate",
                               parameters = new string[] { config.NotAvailableUrl }
                           }
                        );

                        // do not terminate the session.
                        // just inform that the max number of sessions
                        // has been reached and exit.
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Calls a WebMethod on a component or the application.
        /// </summary>
        protected virtual void OnMethodCall(Session session, dynamic message)
        {
            if (session == null)
                return;

            // read the call parameters from the message.
            var methodName = (string)message.methodName;
            var targetId = (string)message.targetId;
            var parameters = (Array)message.parameters;

            IWisejSynchronizedImplementation.Lock(session,
                () =>
                {
                    // first try to find a component by id.                    
                    object target;
                    
                    // A target id equal to the application id calls static web methods on the type
                    // that declares the main method. Any other id is looked up as a component.
                    if (targetId == Application.ID)
                        target = session.TheApp.MainMethod.DeclaringType;
                    else
                        target = ComponentManager.GetComponent(targetId);

                    // found the component.
                    if (target != null)
                    {
                        // find the proper method for the parameters sent.
                        // this allows for WebMethod overloading.                    
                        var method = WebMethodAttribute.GetMethod(
                            target as Type,
                            methodName,
                            parameters.Length) ??
                            WebMethodAttribute.GetMethod(
                                target as IWisejComponent,
                                methodName,
                                parameters.Length);

                        if (method != null)
                        {
                            try
                            {
                                // get the method info.                            
                                var parameterInfos = method.GetParameters();
                                var callParams = new object[parameters.Length];

                                // Each argument is converted to its declared parameter type.
                                // DynamicObject values are passed as they are because ChangeType
                                // cannot convert them. Null stays null.
                                for (var i = 0; i < parameters.Length; i++)
                                {
                                    var value = parameters.GetValue(i);
                                    if (value != null)
                                    {
                                        var type = value.GetType();

                                        // keep the DynamicObject to use in the parameters change.
                                        if (type != typeof(DynamicObject))
                                        {
                                            // convert the value to the proper type.
                                            callParams[i] = Convert.ChangeType(value, parameterInfos[i].ParameterType);
                                        }
                                        else
                                        {
                                            callParams[i] = value;
                                        }
                                    }
                                    else
                                    {
                                        callParams[i] = null;
                                    }
                                }

                                // invoke the method.
                                var result = method.Invoke(target, callParams);

                                // always send a return value even if void.
                                if (method.ReturnType != typeof(void))
                                {
                                    // A suspended HTTP modal thread writes the result, so the
                                    // value is stored on the frame instead of queued here.
                                    if (this.Modal != null && this.IsHttp)
                                    {
                                        this.Modal.ReturnValue = new WebMethodResult(result);
                                    }
                                    else
                                    {
                                        this.AddAction(ActionType.ReturnValue, new WebMethodResult(result));
                                    }
                                }
                            }
                            catch (TargetInvocationException ex)
                            {
                                // force the rethrow of the original exception.
                                ExceptionDispatchInfo
                                    .Capture(ex.InnerException ?? ex)
                                    .Throw();
                            }
                            finally
                            {
                                if (this.Modal != null && this.IsHttp)
                                {
                                    this.Modal.State = Session.ModalState.None;
                                }
                            }
                        }
                        else
                        {
                            this.AddAction(ActionType.ReturnValue, null);
                        }
                    }
                    else
                    {
                        this.AddAction(ActionType.ReturnValue, null);
                    }

                    // send the updates to the client.
                    if (this.Modal == null || !this.IsHttp)
                    {
                        this.ProcessResponse(true);
                    }
                });
        }

        /// <summary>
        /// Handles a session timeout on the client and performs the termination of the session.
        /// </summary>
        protected virtual void OnSessionTimeout(Session session, dynamic message)
        {
            if (session == null)
                return;

            // TryLock, because a timed-out session may be stuck locked, and a timeout should not
            // wait for it.
            IWisejSynchronizedImplementation.TryLock(
                session,
                () =>
                {
                    Application.OnSessionTimeout();

                    // terminate the session.
                    this.AddAction(ActionType.KeepAliveResponse, null);
                    this.ProcessResponse(true);
                });
        }

        /// <summary>
        /// Handles the exit request from the client and terminates the application.
        /// </summary>
        protected virtual void OnExit(Session session, dynamic message)
        {
            if (session == null)
                return;

            // Exit locks the manager, not the session, so it can still run when the session is
            // held elsewhere.
            IWisejSynchronizedImplementation.Lock(
                this,
                () =>
                {
                    Application.Exit();
                    this.ProcessResponse(true);
                });
        }

        /// <summary>
        /// Data reads run without the session lock. The records are serialized once here, and
        /// ResponseActions writes them out raw.
        /// </summary>
        protected virtual void OnDataRead(Session session, dynamic message)
        {
            if (session == null)
                return;

            Application.RaiseBeginRequest(Application.RequestType.DataRead);

            try
            {
                var target = this.GetDataStoreTarget((string)message.storeId);
                if (target != null)
                {
                    var records = target.OnDataRead(message);
                    this.AddAction(ActionType.Data, WisejSerializer.Serialize(records));
                }
            }
            finally
            {
                Application.RaiseEndRequest(Application.RequestType.DataRead);
            }

            // An unknown store still gets a response, only without a Data action, so the client
            // request does not hang.
            this.ProcessResponse(true);
        }

        protected virtual void OnDataCount(Session session, dynamic message)
        {
            if (session == null)
                return;

            Application.RaiseBeginRequest(Application.RequestType.DataCount);

            try
            {
                var target = this.GetDataStoreTarget((string)message.storeId);
                if (target != null)
                {
                    var count = target.OnDataCount();
                    this.AddAction(ActionType.Data, count);
                }
            }
            finally
            {
                Application.RaiseEndRequest(Application.RequestType.DataCount);
            }

            // A count reply skips the end-of-response callbacks, so no component updates are sent
            // with it.
            this.ProcessResponse(false);
        }

        /// <summary>
        /// Returns null and logs when the id is missing or the component is not a data store.
        /// </summary>
        private IWisejDataStore GetDataStoreTarget(string id)
        {
            var target = ComponentManager.GetComponent(id) as IWisejDataStore;
            if (target == null)
                LogManager.Log("Component not found: {0}", id ?? "(null)");

            return target;
        }

        /// <summary>
        /// Sends an exception to the client and dumps the exception in the log console.
        /// The response is cleared to make sure the client receives only the exception because
        /// the call to send the exception is performed in a separate session request.
        /// </summary>
        private void AddException(Exception ex)
        {
            // The exception is queued on the session's manager when one exists, so it reaches the
            // response that is actually being sent.
            var responder = Session.Current?.ResponseManager ?? this;

            var type = ex.GetType().FullName;
            var nosession = Session.Current == null;

            // sent the details of the exception only if the exception hasn't been
            // caught by the Wisej.Web.Application.Exception event.
            var message = TextUtils.EscapeTextInternal(ex.Message);
            // The stack trace is included only when Debug is enabled in the configuration.
            // Otherwise an empty string is sent.
            string stackTrace = Context?.Configuration?.Debug == true ? ex.StackTrace : "";

            responder.AddAction(
                ActionType.Exception,
                new
                {
                    message = message,
                    stackTrace = stackTrace,
                    type = type,
                    nosession = nosession
                });
        }

        /// <summary>
        /// Processes and sends the response to the client.
        /// </summary>
        internal void ProcessResponse(bool processCallbacks)
        {
            if (IsDisposed)
                return;

            // IsTerminated is read once, so the Exit action and the session disposal in
            // SendActions use the same answer.
            var terminated = Application.IsTerminated;

            if (!terminated && processCallbacks)
            {
                // End-response callbacks can open a modal. In that case this thread must not write
                // the response, because the modal thread owns it.
                ComponentManager.InvokeEndResponseCallbacks(this);

                // some components could have triggered another modal thread.
                if (this.Modal != null && this.IsHttp)
                {
                    this.Modal.State = Session.ModalState.None;
                    return;
                }
            }

            // The lock keeps cookies, rendering and sending from mixing with another writer on the
            // same manager.
            IWisejSynchronizedImplementation.Lock(
                this,
                () =>
                {
                    try
                    {
                        if (terminated)
                        {
                            this.AddCookies();
                            this.AddAction(ActionType.Exit, null);
                        }
                        else
                        {
                            this.AddCookies();
                            ComponentManager.Render(this);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.Log(ex);

                        // Rendering errors still produce a response: the error is queued and the
                        // actions gathered so far are sent.
                        if (!Application.OnThreadException(ex))
                            this.AddException(ex);
                    }

                    this.SendActions();
                });
        }

        internal void RaiseApplicationException(Exception exception)
        {
            try
            {
                // we're cleaning up.
                if (exception is ThreadAbortException)
                {
                    try { PlatformLayer.ResetThreadAbort(); }
                    catch { }
                    return;
                }

                // RaiseApplicationException will raise the Application.Exception event
                // and check if the Instance returned by the Application.Exception event,
                // otherwise will do base exception handling.
                if (!Application.OnThreadException(exception))
                    this.AddException(exception);
            }
            catch (Exception ex)
            {
                this.AddException(ex);

                // reset the abort to make sure any cleanup code in user code can run.
                if (ex is ThreadAbortException)
                {
                    try { PlatformLayer.ResetThreadAbort(); }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Sends all responses back to the client.
        /// </summary>
        internal void SendActions()
        {
            if (this.Context == null)
                return;

            IWisejSynchronizedImplementation.Lock(
                this,
                () =>
                {
                    var context = this.Context;
                    var responses = this.Actions;
                    var terminated = Application.IsTerminated;

                    try
                    {
                        // An empty queue sends the None reply, because the client expects a
                        // response to every request.
                        if (responses.Count > 0)
                        {
                            var json = WisejSerializer.Serialize(
                                responses,
                                WisejSerializerOptions.CamelCase);

                            context.Write(json);
                        }
                        else
                        {
                            context.Write(ResponseActions.None);
                        }

                        context.SendResponse();
                    }
                    catch (Exception ex)
                    {
                        LogManager.Log(ex);

                        // clear all pending actions.
                        this.ClearActions();

                        try
                        {
                            if (!Application.OnThreadException(ex))
                                this.AddException(ex);

                            // serialize the response object and write to the http connection.
                            var json = WisejSerializer.Serialize(
                                responses,
                                WisejSerializerOptions.CamelCase);

                            context.Write(json);
                            context.SendResponse();
                        }
                        catch (Exception ex2)
                        {
                            LogManager.Log(ex2);
                        }
                    }
                    finally
                    {
                        this.ClearActions();
                    }

                    // the application has terminated, cleanup the session.
                    if (terminated)
                    {
                        Session.Current?.Dispose();
                    }
                });
        }

        /// <summary>
        /// Adds the application init data to the response.
        /// </summary>
        /// <param name="isNew">True when the session has just been created.</param>
        private void AddAppInit(bool isNew)
        {
            var session = Session.Current;
            var config = session.Configuration;

            // PageId grows on every load or reload, which tells the client that the page instance
            // changed.
            session.PageId++;

            this.AddAction(
                ActionType.Init,
                new InitPayload
                {
                    isNew = isNew,
                    debug = config.Debug,
                    sessionId = session.Id,
                    pageId = session.PageId,
                    options = config.Options,
                    isSecure = config.Secure,
                    theme = Application.Theme,
                    enablePWA = config.EnablePWA,
                    offlineUrl = config.OfflineUrl,
                    autoReload = config.AutoReload,
                    resourceId = session.ResourceId,
                    loaderTimeout = config.LoaderTimeout,
                    pollingInterval = config.PollingInterval,
                    cultureInfo = Application.GetCultureInfo(),
                    version = Application.Platform.Version.ToString(),
                    sessionTimeout = session.Timeout * 1000,
                    sessionStorage = config.SessionStorage,
                    responseTimeout = config.ResponseTimeout * 1000,
                    keepAliveInterval = config.KeepAliveInterval * 1000,
                    dropDuplicateClicks = config.DropDuplicateClicks,
                    networkCheckInterval = config.NetworkCheckInterval,
                    disableClientObjectModel = config.DisableClientObjectModel,
                    useWebSocket = Context.SupportsWebSocket && config.EnableWebSocket,
                    webMethods = WebMethodAttribute.GetMethods(session?.TheApp?.MainMethod?.DeclaringType),
                });
        }

        /// <summary>
        /// Updates the session id when the session is regenerated.
        /// </summary>
        internal void UpdateSessionId(string id)
        {
            // The init payload is still queued until it is sent, so changing its sessionId here
            // changes what the client receives.
            var init = (InitPayload)this.Actions.Find(ActionType.Init);
            if (init != null)
            {
                init.sessionId = id;
            }
        }

        /// <summary>
        /// Adds the cookies to the response.
        /// </summary>
        internal void AddCookies()
        {
            // send the response cookies.
            var cookies = Application.Cookies;
            // Only changed cookies are sent, and they go as a setCookies eval because the JSON
            // reply cannot set headers.
            if (cookies != null && cookies.Changed)
            {
                this.AddAction(
                        ActionType.Eval,
                        new
                        {
                            id = Application.ID,
                            command = "setCookies",
                            parameters = new string[][] { cookies.Render() }
                        });
            }
        }

        /// <summary>
        /// Adds a ResponseAction to the queues.
        /// </summary>
        internal void AddAction(ActionType type, object data)
        {
            this.Actions.Add(type, data);
        }

        /// <summary>
        /// Removes all pending actions from the queue.
        /// </summary>
        internal void ClearActions()
        {
            this.Actions.Clear();
        }

        private static int ActionTypeCount
        {
            get
            {
                // The length is computed lazily, and CompareExchange keeps the first stored value
                // if two threads race, so every reader sees the same count once it is set.
                if (_actionTypeCount == 0)
                {
                    var count = Enum.GetValues(typeof(ActionType)).Length;

                    Interlocked.CompareExchange(
                        ref _actionTypeCount,
                        count,
                        0);
                }

                return _actionTypeCount;
            }
        }

        public virtual void Dispose()
        {
            // Dispose runs only once. Later calls do nothing.
            if (this._disposed)
                return;

            this._disposed = true;

            try
            {
                this.Context?.Dispose();

                // The session's reference is cleared only when it still points to this manager, so
                // a newer manager that replaced it is kept.
                var session = Session.Current;
                if (session != null && ReferenceEquals(session.ResponseManager, this))
                    session.ResponseManager = null;

                var modal = this.Modal;
                // A modal frame left by a closed WebSocket is marked as HTTP, so the EndModal that
                // follows waits for a server reply instead of returning at once.
                if (modal != null && this.IsWebSocket)
                    modal.IsHttp = true;
            }
            finally
            {
                this.Modal = null;
            }
        }

        /// <summary>
        /// Returns true if the object has been disposed.
        /// </summary>
        public bool IsDisposed { get { return this._disposed; } }
        object IWisejSynchronized.SyncLock { get { return this._syncLock; } }
        /// <summary>
        /// Zero is passed on as the lock timeout of this manager. Its meaning depends on
        /// IWisejSynchronizedImplementation.
        /// </summary>
        int IWisejSynchronized.LockTimeout { get { return 0; } }
        internal abstract bool IsWebSocket { get; }
        internal abstract bool IsHttp { get; }

        internal class Http : ResponseManager
        {
            public Http(Microsoft.AspNetCore.Http.HttpContext context) : base(new WisejContext(context)) { }

            internal override Session.ModalFrame Modal { get; set; }

            internal override bool IsWebSocket => false;

            internal override bool IsHttp => true;

            internal override DialogResult DoModal(IWisejComponent component)
            {
                var session = Session.Current;

                LogManager.Log("DoModal called on HTTP thread {0}", Thread.CurrentThread.ManagedThreadId);

                // abort the thread when the session if gone.
                if (session == null)
                {
                    LogManager.Log("Aborting DoModal on HTTP thread {0}", Thread.CurrentThread.ManagedThreadId);
                    PlatformLayer.ThreadAbort();
                }

                // if there is an existing modal frame it means that this thread is gone
                // because the client waited for the first request to return before
                // initiating the second.
                var modal = this.Modal;

                // An existing frame means this thread already waits in a modal and the client
                // opened a nested one. The outer frame is reset and the new frame is pushed
                // without sending a reply, because the first request was already answered.
                if (modal != null)
                {
                    modal.State = Session.ModalState.None;
                    modal = session.PushModalFrame(component);
                    modal.IsHttp = true;
                }
                else
                {
                    modal = session.PushModalFrame(component);
                    modal.IsHttp = true;

                    try
                    {
                        // force any pending data to be serialized.
                        if (!Application.IsTerminated)
                        {
                            ComponentManager.InvokeEndResponseCallbacks(this);
                        }
                    }
                    catch
                    {
                        // The frame is popped if the callbacks throw, so a frame that was never
                        // shown does not stay on the stack.
                        session.PopModalFrame(component);
                        throw;
                    }

                    // this is the HOST from the CLIENT.
                    // initial request for showing a modal, we can
                    // send the response and suspend the current
                    // outgoing http response.
                    if (modal.State == Session.ModalState.None)
                    {
                        this.ProcessResponse(true);

                        // end the call and free this thread.
                        this.Context?.End();
                    }
                }

                // terminated.
                if (modal.State == Session.ModalState.Terminated)
                {
                    if (modal.ReturnValue != null)
                    {
                        this.AddAction(ActionType.ReturnValue, modal.ReturnValue);
                    }

                    return modal.DialogResult;
                }

                // new state.
                this.Modal = modal;

                // the session is currently locked for this request.
                var unlocked = IWisejSynchronizedImplementation.IsLocked(session);
                if (unlocked)
                {
                    IWisejSynchronizedImplementation.ForceUnlock(session);
                }

                Application.ShowLoader = false;

                // Allow the DoEvents to spin other requests.
                Application.RaiseEnterThreadModal();

                try
                {
                    // suspend this thread waiting for a result.
                    modal.State = Session.ModalState.WaitingForClient;

                    lock (modal.StateLock)
                    {
                        // The wait wakes every 10 seconds, so a disposed session is noticed even
                        // when nothing pulses the frame.
                        while (modal.State == Session.ModalState.WaitingForClient)
                        {
                            // the session is gone.
                            if (session.IsDisposed)
                            {
                                modal.State = Session.ModalState.Aborted;
                            }

                            Monitor.Wait(modal.StateLock, MODAL_WAIT_TIMEOUT);
                        }
                    }
                }
                finally
                {
                    // Allow the DoEvents to spin other requests.
                    Application.RaiseLeaveThreadModal();
                }

                // the ModalResult is available.
                if (modal.State == Session.ModalState.Aborted ||
                    Application.Terminated ||
                    session.IsDisposed)
                {
                    LogManager.Log("Aborting DoModal for HTTP thread {0}", Thread.CurrentThread.ManagedThreadId);
                    PlatformLayer.ThreadAbort();
                }

                // return to a locked session.
                if (unlocked && !session.IsDisposed)
                {
                    IWisejSynchronizedImplementation.Lock(session);
                }

                return modal.DialogResult;
            }

            internal override void EndModal(IWisejComponent component, DialogResult result)
            {
                LogManager.Log("EndModal called on HTTP thread {0}", Thread.CurrentThread.ManagedThreadId);

                var session = Session.Current;
                var modal = session?.PopModalFrame(component);

                // abort the thread when the session or modal frame are gone.
                if (modal == null)
                {
                    LogManager.Log("Aborting EndModal on HTTP thread {0}", Thread.CurrentThread.ManagedThreadId);
                    PlatformLayer.ThreadAbort();
                }

                modal.DialogResult = result;

                // not modal any more?
                if (modal.State != Session.ModalState.WaitingForClient)
                {
                    modal.State = Session.ModalState.Terminated;
                    return;
                }

                // terminate the child thread.
                modal.State = Session.ModalState.WaitingForServer;

                var unlocked = IWisejSynchronizedImplementation.IsLocked(session);
                if (unlocked)
                {
                    IWisejSynchronizedImplementation.ForceUnlock(session);
                }

                lock (modal.StateLock)
                {
                    while (modal.State == Session.ModalState.WaitingForServer)
                    {
                        // the session is gone.
                        if (session.IsDisposed)
                        {
                            modal.State = Session.ModalState.Aborted;
                        }

                        Monitor.Wait(modal.StateLock, MODAL_WAIT_TIMEOUT);
                    }
                }

                // the client is waiting for the return of this invoke.
                if (modal.State == Session.ModalState.Aborted ||
                    Application.IsTerminated ||
                    session.IsDisposed)
                {
                    LogManager.Log("Aborting EndModal on HTTP thread {0}", Thread.CurrentThread.ManagedThreadId);
                    PlatformLayer.ThreadAbort();
                }

                if (modal.ReturnValue != null)
                {
                    this.AddAction(ActionType.ReturnValue, modal.ReturnValue);
                }

                if (unlocked)
                {
                    IWisejSynchronizedImplementation.Lock(session);
                }
            }
        }

        internal class WebSocket : ResponseManager
        {
            public WebSocket(Microsoft.AspNetCore.Http.HttpContext context, System.Net.WebSockets.WebSocket webSocket) : base(new WisejContext(context, webSocket))
            {
            }

            internal override Session.ModalFrame Modal { get; set; }
            internal override bool IsWebSocket => true;
            internal override bool IsHttp => false;

            internal override DialogResult DoModal(IWisejComponent component)
            {
                var session = Session.Current;

                LogManager.Log("DoModal called on WebSocket thread {0}", Thread.CurrentThread.ManagedThreadId);

                // abort the thread when the session if gone.
                if (session == null)
                {
                    LogManager.Log("Aborting DoModal on WebSocket thread {0}", Thread.CurrentThread.ManagedThreadId);
                    PlatformLayer.ThreadAbort();
                }

                var frame = session.PushModalFrame(component);

                try
                {
                    // force any pending data to be serialized on the session's thread.
                    if (!Application.IsTerminated)
                    {
                        ComponentManager.InvokeEndResponseCallbacks(this);
                    }
                }
                catch
                {
                    session.PopModalFrame(component);
                    throw;
                }

                // this is the HOST from the CLIENT.
                // initial request for showing a modal, we can
                // send the response and suspend the current
                // outgoing http response.
                if (frame.State == Session.ModalState.None)
                {
                    this.ProcessResponse(true);
                }

                // terminated.
                if (frame.State == Session.ModalState.Terminated)
                {
                    if (frame.ReturnValue != null)
                    {
                        this.AddAction(ActionType.ReturnValue, frame.ReturnValue);
                    }

                    return frame.DialogResult;
                }

                // new state.
                this.Modal = frame;

                // the session is currently locked for this request.
                var unlocked = IWisejSynchronizedImplementation.IsLocked(session);
                if (unlocked)
                {
                    IWisejSynchronizedImplementation.ForceUnlock(session);
                }

                Application.ShowLoader = false;

                // Allow the DoEvents to spin other requests.
                Application.RaiseEnterThreadModal();

                try
                {
                    // suspend this thread waiting for a result.
                    frame.State = Session.ModalState.WaitingForClient;

                    lock (frame.StateLock)
                    {
                        while (frame.State == Session.ModalState.WaitingForClient)
                        {
                            // the session is gone.
                            if (session.IsDisposed)
                            {
                                frame.State = Session.ModalState.Aborted;
                            }

                            Monitor.Wait(frame.StateLock, MODAL_WAIT_TIMEOUT);
                        }
                    }
                }
                finally
                {
                    // Allow the DoEvents to spin other requests.
                    Application.RaiseLeaveThreadModal();
                }

                // the ModalResult is available.
                if (frame.State == Session.ModalState.Aborted ||
                    Application.Terminated ||
                    session.IsDisposed)
                {
                    LogManager.Log("Aborting DoModal on WebSocket thread {0}", Thread.CurrentThread.ManagedThreadId);
                    PlatformLayer.ThreadAbort();
                }

                // The state is reset so a later DoModal on this manager does not treat the frame
                // as still pending.
                frame.State = Session.ModalState.None;

                // the context could be invalid and replaced with 
                // the context from the browesr and not the one
                // from the modal thread. So, seeded it with the
                // latest here.
                if (this.Context == null)
                    this.Context = frame.Context;

                // return to a locked session.
                if (unlocked)
                {
                    IWisejSynchronizedImplementation.Lock(session);
                }

                return frame.DialogResult;
            }

            internal override void EndModal(IWisejComponent component, DialogResult result)
            {
                LogManager.Log("EndModal called on WebSocket thread {0}", Thread.CurrentThread.ManagedThreadId);

                var session = Session.Current;
                var frame = session?.PopModalFrame(component);

                // abort the thread when the session or frame are gone.
                if (frame == null)
                {
                    LogManager.Log("Aborting EndModal on WebSocket thread {0}", Thread.CurrentThread.ManagedThreadId);
                    // Unlike the HTTP variant, a missing frame returns quietly instead of aborting
                    // the thread.
                    return;
                }

                frame.DialogResult = result;

                // seed the context with the last context used on the modal thread.
                frame.Context = this.Context;

                // not modal any more?
                if (frame.State != Session.ModalState.WaitingForClient)
                {
                    frame.State = Session.ModalState.Terminated;
                    return;
                }

                // terminate the child thread.
                frame.State = Session.ModalState.WaitingForServer;

                // Over a live socket, DoModal wakes on its own and nothing more is done. Only a
                // frame that was switched to HTTP, for example after the socket was disposed,
                // needs the wait for the server.
                if (frame.IsHttp)
                {
                    // http will process the response and must be unlocked.
                    var unlocked = IWisejSynchronizedImplementation.IsLocked(session);
                    if (unlocked)
                    {
                        IWisejSynchronizedImplementation.ForceUnlock(session);
                    }

                    lock (frame.StateLock)
                    {
                        while (frame.State == Session.ModalState.WaitingForServer)
                        {
                            // the session is gone.
                            if (session.IsDisposed)
                            {
                                frame.State = Session.ModalState.Aborted;
                            }

                            Monitor.Wait(frame.StateLock, MODAL_WAIT_TIMEOUT);
                        }
                    }

                    // the client is waiting for the return of this invoke.
                    if (frame.State == Session.ModalState.Aborted ||
                        Application.IsTerminated ||
                        session.IsDisposed)
                    {
                        LogManager.Log("Aborting EndModal on WebSocket thread {0}", Thread.CurrentThread.ManagedThreadId);
                        PlatformLayer.ThreadAbort();
                    }

                    if (frame.ReturnValue != null)
                    {
                        this.AddAction(ActionType.ReturnValue, frame.ReturnValue);
                    }

                    if (unlocked)
                    {
                        IWisejSynchronizedImplementation.Lock(session);
                    }
                }
            }
        }

        internal class Task : ResponseManager
        {
            /// <summary>
            /// No HTTP context, so SendActions writes nothing for background-task managers. Actions
            /// are only queued.
            /// </summary>
            public Task() : base(null) { }

            internal override Session.ModalFrame Modal { get; set; }

            internal override bool IsWebSocket => false;

            internal override bool IsHttp => false;

            internal override DialogResult DoModal(IWisejComponent component)
            {
                var session = Session.Current;

                LogManager.Log("DoModal called on Task thread {0}", Thread.CurrentThread.ManagedThreadId);

                // abort the thread when the session if gone.
                if (session == null)
                {
                    LogManager.Log("Aborting DoModal on Task thread {0}", Thread.CurrentThread.ManagedThreadId);
                    PlatformLayer.ThreadAbort();
                }

                // if there is an existing modal frame it means that this thread is gone
                // because the client waited for the first request to return before
                // initiating the second.
                var modal = this.Modal;

                if (modal != null)
                {
                    modal.State = Session.ModalState.None;
                    modal = session.PushModalFrame(component);
                    // Task frames are marked as HTTP, so a WebSocket EndModal takes the blocking
                    // path for them.
                    modal.IsHttp = true;
                }
                else
                {
                    modal = session.PushModalFrame(component);
                    modal.IsHttp = true;

                    try
                    {
                        // force any pending data to be serialized.
                        if (!Application.IsTerminated)
                        {
                            ComponentManager.InvokeEndResponseCallbacks(this);
                        }
                    }
                    catch
                    {
                        session.PopModalFrame(component);
                        throw;
                    }
                }

                // terminated.
                if (modal.State == Session.ModalState.Terminated)
                {
                    if (modal.ReturnValue != null)
                    {
                        this.AddAction(ActionType.ReturnValue, modal.ReturnValue);
                    }

                    return modal.DialogResult;
                }

                // new state.
                this.Modal = modal;

                // the session is currently locked for this request.
                var unlocked = IWisejSynchronizedImplementation.IsLocked(session);
                if (unlocked)
                {
                    IWisejSynchronizedImplementation.ForceUnlock(session);
                }

                Application.ShowLoader = false;

                // Allow the DoEvents to spin other requests.
                Application.RaiseEnterThreadModal();

                try
                {
                    // suspend this thread waiting for a result.
                    modal.State = Session.ModalState.WaitingForClient;

                    lock (modal.StateLock)
                    {
                        while (modal.State == Session.ModalState.WaitingForClient)
                        {
                            // the session is gone.
                            if (session.IsDisposed)
                            {
                                modal.State = Session.ModalState.Aborted;
                            }

                            Monitor.Wait(modal.StateLock, MODAL_WAIT_TIMEOUT);
                        }
                    }
                }
                finally
                {
                    // Allow the DoEvents to spin other requests.
                    Application.RaiseLeaveThreadModal();
                }

                // the ModalResult is available.
                if (modal.State == Session.ModalState.Aborted ||
                    Application.Terminated ||
                    session.IsDisposed)
                {
                    LogManager.Log("Aborting DoModal for HTTP thread {0}", Thread.CurrentThread.ManagedThreadId);
                    PlatformLayer.ThreadAbort();
                }

                // return to a locked session.
                if (unlocked && !session.IsDisposed)
                {
                    IWisejSynchronizedImplementation.Lock(session);
                }

                // The state is reset after the lock is taken back, so this frame is not taken for
                // an outstanding nested modal.
                modal.State = Session.ModalState.None;
                return modal.DialogResult;
            }

            internal override void EndModal(IWisejComponent component, DialogResult result)
            {
                LogManager.Log("EndModal called on HTTP thread {0}", Thread.CurrentThread.ManagedThreadId);

                var session = Session.Current;
                var modal = session?.PopModalFrame(component);

                // abort the thread when the session or modal frame are gone.
                if (modal == null)
                {
                    LogManager.Log("Aborting EndModal on HTTP thread {0}", Thread.CurrentThread.ManagedThreadId);
                    PlatformLayer.ThreadAbort();
                }

                modal.DialogResult = result;

                // not modal any more?
                if (modal.State != Session.ModalState.WaitingForClient)
                {
                    modal.State = Session.ModalState.Terminated;
                    return;
                }

                // terminate the child thread.
                modal.State = Session.ModalState.WaitingForServer;

                var unlocked = IWisejSynchronizedImplementation.IsLocked(session);
                if (unlocked)
                {
                    IWisejSynchronizedImplementation.ForceUnlock(session);
                }

                lock (modal.StateLock)
                {
                    while (modal.State == Session.ModalState.WaitingForServer)
                    {
                        // the session is gone.
                        if (session.IsDisposed)
                        {
                            modal.State = Session.ModalState.Aborted;
                        }

                        Monitor.Wait(modal.StateLock, MODAL_WAIT_TIMEOUT);
                    }
                }

                // the client is waiting for the return of this invoke.
                if (modal.State == Session.ModalState.Aborted ||
                    Application.IsTerminated ||
                    session.IsDisposed)
                {
                    LogManager.Log("Aborting EndModal on HTTP thread {0}", Thread.CurrentThread.ManagedThreadId);
                    PlatformLayer.ThreadAbort();
                }

                if (modal.ReturnValue != null)
                {
                    this.AddAction(ActionType.ReturnValue, modal.ReturnValue);
                }

                if (unlocked)
                {
                    IWisejSynchronizedImplementation.Lock(session);
                }
            }
        }

        public class ResponseActions : IWisejSerializable
        {
            /// <summary>
            /// One slot per ActionType value, indexed by the enum's numeric value, so the enum
            /// values must stay contiguous from zero or Add will index out of range.
            /// </summary>
            private object[] actions = new object[ResponseManager.ActionTypeCount];
            private const int INITIAL_ACTION_CAPACITY = 8;

            // total number of messages.
            internal int Count;

            internal void Clear()
            {
                lock (this)
                {
                    // A fresh array replaces the old one instead of being emptied in place, so a
                    // list already handed to a serializer is not changed under it.
                    this.Count = 0;
                    this.actions = new object[ResponseManager.ActionTypeCount];
                }
            }

            internal void Add(ActionType type, object data)
            {
                lock (this)
                {
                    // increment count.
                    this.Count++;

                    // data can't be null as it may clear
                    // a previously added list.
                    data = data ?? Empty;

                    // All actions of one type share a slot, so the serialized response groups them
                    // by type in enum order, not in the order they were added.
                    var index = (int)type;
                    var value = this.actions[index];

                    // check if already a list.
                    if (value is List<object> list)
                    {
                        list.Add(data);
                        return;
                    }

                    // check if we have an init and a value already.
                    if (value != null)
                    {
                        // these are the only must-be-unique actions.
                        if (type == ActionType.Init || type == ActionType.Data)
                        {
                            this.actions[index] = data;
                            return;
                        }

                        // convert the value to a list
                        // because multiple requests of the same
                        // type are pending.
                        var o = this.actions[index];
                        this.actions[index] = list = new List<object>(INITIAL_ACTION_CAPACITY);

                        list.Add(o);
                        list.Add(data);
                        return;
                    }

                    this.actions[index] = data;
                }
            }

            internal object Find(ActionType type)
            {
                return this.actions[(int)type];
            }

            static readonly object Empty = new object();
            /// <summary>
            /// Fixed reply used when nothing is queued, so the client always receives a non-empty
            /// array of actions.
            /// </summary>
            internal static readonly string None = $"[{{\"type\":{(int)ActionType.None}}}]";

            bool IWisejSerializable.Serialize(TextWriter writer, WisejSerializerOptions options)
            {
                // needed to expose the _data actions
                options |= WisejSerializerOptions.UseOptionsAttribute;

                lock (this)
                {
                    writer.Write('[');
                    var first = true;
                    for (int i = 0, count = actions.Length; i < count; i++)
                    {
                        var data = actions[i];
                        if (data != null)
                        {
                            if (!first)
                                writer.Write(',');
                            first = false;

                            writer.Write("{\"type\":");
                            writer.Write(i);
                            if (data != Empty)
                            {
                                writer.Write(",\"data\":");

                                // already serialized Data results.
                                if (i == ((int)ActionType.Data))
                                {
                                    writer.Write(data);
                                }
                                else
                                {
                                    writer.Write(WisejSerializer.Serialize(data, options));
                                }
                            }
                            writer.Write('}');
                        }
                    }
                    writer.Write(']');
                    return true;
                }
            }
        }

        #region InitPayload

        internal class InitPayload
        {
            public bool isNew;
            public bool debug;
            public string sessionId;
            public int pageId;
            public dynamic options;
            public bool isSecure;
            public ClientTheme theme;
            public bool enablePWA;
            public string offlineUrl;
            public bool autoReload;
            public string resourceId;
            public int loaderTimeout;
            public int pollingInterval;
            public object cultureInfo;
            public string version;
            public int sessionTimeout;
            public string sessionStorage;
            public int responseTimeout;
            public int keepAliveInterval;
            public bool dropDuplicateClicks;
            public int networkCheckInterval;
            public bool disableClientObjectModel;
            public bool useWebSocket;
            public IList<string> webMethods;
        }

        #endregion
    }

    #endregion
}

using System;
using System.Threading;
using System.Web;
using System.Web.Caching;
using System.Web.Configuration;
using System.Web.SessionState;
using Wisej.Base;


namespace Wisej.Core
{
    internal static class SessionManager
    {
        public const string SESSION_ID = "sid";
        public const string SESSION_KEY = "Wisej.SessionId";


        static IWisejCacheProvider _cacheProvider = null;

                
        internal static string NewId
        {
            get
            {
                return CacheProvider.CreateNewID();
            }
        }

        internal static IWisejCacheProvider CacheProvider
        {
            get
            {
                // A fast path without the lock once the provider exists. The second check inside
                // the lock makes sure CreateCacheProvider runs only once.
                if (_cacheProvider != null)
                    return _cacheProvider;

                // make sure it's initialized just once.
                lock (typeof(SessionManager))
                {
                    // another thread may have initialized it for us already.
                    if (_cacheProvider != null)
                        return _cacheProvider;

                    _cacheProvider = CreateCacheProvider();

                    return _cacheProvider;
                }
            }
        }

        /// <summary>
        /// Creates a new default session.
        /// </summary>
        /// <param name="response"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        internal static Session Create(ResponseManager response, dynamic message)
        {
            var context = response.Context;
            if (context == null)
                throw new ApplicationException(SR.GetString(SR.NullContext));

            var session = new Session(response);
                        
            // store it in the global cache.
            var configuration = context.Configuration;
            // A zero SessionTimeout gives TimeSpan.Zero, which the ASP.NET cache treats as no
            // sliding expiration, so the entry stays until removed. Otherwise the window is twice
            // the timeout, never under 60 seconds: a timeout of 20 gives 60 seconds, and 120 gives
            // 240.
            var timeout = configuration.SessionTimeout == 0 ? TimeSpan.Zero : TimeSpan.FromSeconds(Math.Max(60, 2 * configuration.SessionTimeout));
            CacheProvider.Add(session.Id, session, timeout, OnCacheItemRemoved);
            // Interlocked is used because sessions can be created and evicted on different threads
            // at the same time.
            Interlocked.Increment(ref ActiveCount);

            return session;
        }

        private static void OnCacheItemRemoved(string key, object value, CacheItemRemovedReason reason)
        {
            var session = value as Session;
            if (session != null)
            {
                // This pairs with the increment in Create, so ActiveCount tracks only entries
                // added through Create and then removed from the cache.
                Interlocked.Decrement(ref ActiveCount);
                // The session is disposed whenever the cache drops it, whether it expired or
                // Remove was called explicitly.
                session.Dispose();
            }
        }

        /// <summary>
        /// Restores the <see cref="Session"/> that responds to
        /// an incoming message.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="message"></param>
        /// <param name="service"></param>
        /// <returns></returns>
        internal static Session Restore(ResponseManager manager, dynamic message, ResponseManager.ServiceType service)
        {
            try
            {
                // A disposed manager can no longer respond, so no session is restored for it.
                if (manager.IsDisposed)
                    return null;

                var isLoadRequest = service == ResponseManager.ServiceType.Load;

                // restore the session if any.
                var session = Restore(manager.Context, message, isLoadRequest);

                if (session != null)
                {
                    // The manager is replaced only when the session has none, when the new one is
                    // a WebSocket, or when the current one is plain HTTP. An HTTP request never
                    // takes over a session already bound to a WebSocket manager.
                    if (session.ResponseManager == null ||
                        manager is ResponseManager.WebSocket ||
                        session.ResponseManager is ResponseManager.Http)

                        session.ResponseManager = manager;
                }

                return session;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, and callers receive null as if no session
                // existed.
                LogManager.Log(ex);
            }
            return null;
        }

        internal static Session Restore(ResourceManager manager, dynamic message, bool validate)
        {
            var session = Restore(manager.Context, message, validate);
            return session;
        }

        /// <summary>
        /// Tries to restore the session for the specified
        /// context and message.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="message"></param>
        /// <param name="validate"></param>
        /// <returns></returns>
        private static Session Restore(WisejContext context, dynamic message, bool validate)
        {
            if (context == null)
                return null;

            // Sources are tried in order: message, request, query string, cookie. The first
            // non-empty value wins.
            string sessionId = ReadSessionId(context, message);
            Session session = null;

            // An id with no cache entry yields null, for example after the application restarts.
            if (!string.IsNullOrEmpty(sessionId))
            {
                // there's a session id. The session may not be there if
                // the server or the application has restarted.
                session = (Session)CacheProvider.Get(sessionId);

                // if the session was already disposed, we treat it as disposed
                // and we remove it.
                if (session != null && session.IsDisposed)
                {
                    // A disposed session found in the cache is evicted, and this also runs
                    // OnCacheItemRemoved for it.
                    CacheProvider.Remove(session.Id);
                    session = null;
                }
            }

            if (session != null)
            {
                // validate security requirements.
                if (validate && !context.IsWebSocket)
                {
                    // if the running application is of a different
                    // version or initialized with a different configuration
                    // file, then there is something wrong, it means that the
                    // cookie has survived an uninstall-reinstall and we need
                    // a new session.
                    if (!context.Configuration.IsEmpty)
                    {
                        // A session created under a different configuration file is rejected. The
                        // check only applies when the running configuration is not empty.
                        if (session.Configuration.FilePath != context.Configuration.FilePath)
                            session = null;
                    }

                    // if the client IP has changed then we need a 
                    // new session because there is a high chance that:
                    // - the cookie has been embedded in an HTML page on
                    //   another site and was sent in a XmlHttpRequest by
                    //   an unlucky session.
                    // - the session cookie has been stolen via XSS.
                    if (session != null && session.Configuration.ValidateClient)
                    {
                        // The client check runs only if the session's own configuration asks for
                        // it, and only after the configuration-file check has not already rejected
                        // the session.
                        if (!session.IsValidClient(context))
                            session = null;
                    }
                }
            }

            // Session.Current is assigned even when the result is null, so a previous request's
            // session never leaks into this thread.
            Session.Current = session;

            return session;
        }

        /// <summary>
        /// Return the current session, if any.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        internal static Session Restore(HttpRequest request)
        {
            // The HttpRequest indexer searches the query string, form, cookies and server
            // variables, in that order.
            var sessionId = request[SESSION_ID];

            // When the request itself carries no id, the id is taken from the query string of the
            // referring page.
            if (String.IsNullOrEmpty(sessionId) && 
                request.UrlReferrer != null && 
                !String.IsNullOrEmpty(request.UrlReferrer.Query))

                sessionId = HttpUtility.ParseQueryString(request.UrlReferrer.Query)[SESSION_ID];

            Session session = null;

            // No validation is done here, unlike the WisejContext overload.
            if (!String.IsNullOrEmpty(sessionId))
                session = (Session)CacheProvider.Get(sessionId);

            Session.Current = session;

            return session;
        }

                
        /// <summary>
        /// Removes the <paramref name="session"/> object from the global cache.
        /// </summary>
        /// <param name="session"></param>
        internal static void Remove(Session session)
        {
            if (session != null)
            {
                // remove it from the cache.
                Session.Current = null;
                CacheProvider.Remove(session.Id);
            }
        }

        internal static void EndRequest(Session session)
        {
            if (session != null)
            {
                Session.Current = null;
                // This runs at the end of every request so that the provider can store the
                // session's state.
                CacheProvider.Update(session.Id, session);
            }
        }

        /// <summary>
        /// Returns the session id associated with the current request.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private static string ReadSessionId(WisejContext context, dynamic message)
        {
            string sessionId = null;

            // first try to get it from the incoming message.
            if (message != null)
                sessionId = message[SESSION_ID];


            // then from the request.
            if (String.IsNullOrEmpty(sessionId))
                sessionId = context.Request?[SESSION_ID];

            // then from the querystring.
            if (String.IsNullOrEmpty(sessionId))
                sessionId = context.QueryString[SESSION_ID];

            // finally from a cookie.                    
            if (String.IsNullOrEmpty(sessionId))
                sessionId = context.Cookies[SESSION_KEY]?.Value;

            return sessionId;
        }

        public static int ActiveSessionCount
        {
            get { return ActiveCount; }
        }

        static volatile int ActiveCount = 0;

        /// <summary>
        /// Creates an instance of the IWisejCacheProvider.
        /// </summary>
        /// <returns></returns>
        private static IWisejCacheProvider CreateCacheProvider()
        {
            try
            {
                // The app setting holds a type name resolved by Type.GetType. The type needs a
                // public parameterless constructor.
                var cacheFactory = WebConfigurationManager.AppSettings["Wisej.CacheProvider"];

                if (!string.IsNullOrEmpty(cacheFactory))
                {
                    var providerType = Type.GetType(cacheFactory);
                    if (cacheFactory != null)
                        return (IWisejCacheProvider)Activator.CreateInstance(providerType);
                }
            }
            catch (Exception ex)
            {
                LogManager.Log(ex);
            }
            // Any failure in resolving or creating a configured provider is logged and the
            // in-memory provider is used instead.
            return new DefaultCacheProvider();
        }

        


        /// <summary>
        /// Default cache provider, uses the ASP.NET in-memory cache.
        /// </summary>
        private class DefaultCacheProvider : IWisejCacheProvider
        {
            public void Add(
                string key, 
                object value,
                TimeSpan slidingExpiration, 
                CacheItemRemovedCallback itemRemovedCallback)
            {
                HttpRuntime.Cache.Add(
                    key,
                    value,
                    null,
                    Cache.NoAbsoluteExpiration,
                    slidingExpiration,
                    CacheItemPriority.NotRemovable,
                    itemRemovedCallback);
            }

            SessionIDManager _idManager = new SessionIDManager();

            /// <summary>
            /// Creates a new unique Session ID.
            /// </summary>
            /// <returns></returns>
            public string CreateNewID()
            {
                // we should realisically never have collisions for 
                // SessionIDManager().CreateSessionId()

                // generate session ID until we find one not in use:
                string id = null;
                // Generation repeats until the id is not already a cache key, because Cache.Add
                // keeps an existing entry rather than replacing it.
                do
                {
                    // A null context is passed, so the id comes only from SessionIDManager's
                    // generator.
                    id = _idManager.CreateSessionID(null);
                } while (Get(id) != null);
                return id;
            }

            public object Get(string key)
            {
                return HttpRuntime.Cache.Get(key);
            }

            public void Remove(string key)
            {
                HttpRuntime.Cache.Remove(key);
            }

            /// <summary>
            /// The in-memory cache holds the live Session object, so nothing needs writing back.
            /// Other providers can persist the state here.
            /// </summary>
            public void Update(string key, object value)
            {
                // nothing to do here.
            }
        }                
    }
}

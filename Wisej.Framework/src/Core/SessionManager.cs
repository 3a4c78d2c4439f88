namespace Wisej.Core {
	using Microsoft.AspNetCore.Http;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.Caching;
	using System.Security.Cryptography;
	using System.Text;
	using System.Threading;
	using System.Web;

	/// <summary>
	/// Manages the creation, validation, and expiration of sessions and session ids.
	/// </summary>
	static class SessionManager {

		// session in request cookie
		public const string SESSION_ID = "sid";

		// resource id in request query
		public const string RESOURCE_ID = "res";

		// session in response cookie
		public const string SESSION_KEY = "Wisej.SessionId";

		/// <summary>
		/// Gets the <see cref="IWisejCacheProvider" /> used to store <see cref="Session"/> objects.
		/// </summary>
		internal static IWisejCacheProvider CacheProvider {
			get {
				// create the cache provider only once.
				if (_cacheProvider != null)
					return _cacheProvider;

				// Double-checked creation: the second test inside the lock stops two threads that
				// both saw null from each creating a provider.
				lock (typeof(SessionManager)) {
					if (_cacheProvider != null)
						return _cacheProvider;

					_cacheProvider = SessionManager.CreateCacheProvider();

					return _cacheProvider;
				}
			}
		}
		private static IWisejCacheProvider _cacheProvider = null;

		private static object syncLock = new object();

		// keep track of the number of 
		// active sessions to set while
		// updating the WebArea ExpirationTime.
		private static volatile int ActiveCount = 0;

		// holds the resource id => sessionid
		private static System.Collections.Generic.Dictionary<string, string> ResIdToSessionId = new System.Collections.Generic.Dictionary<string, string>();


		/// <summary>
		/// Retrieves a <see cref="Session"/> object using the identity information sent 
		///	with the <see cref="WisejContext"/> request.
		/// </summary>
		/// <param name="context"><see cref="WisejContext"/></param>
		/// <param name="message">The message received by the user agent.</param>
		/// <param name="service">A <see cref="ResponseManager.ServiceType"/> value indicating the service request type.</param>
		/// <returns></returns>
		/// <exception cref="ExternalException">No more sessions available.</exception>
		internal static Session Restore(WisejContext context, dynamic message, ResponseManager.ServiceType service) {

			if (context == null)
				return null;

			string sessionId = ReadSessionId(context, message, service);

			Session session = null;

			if (!string.IsNullOrEmpty(sessionId)) {
				// A cache hit can still hold a disposed session, which is removed here together
				// with its resource id mapping.
				session = (Session)CacheProvider.Get(sessionId);
				if (session != null && session.IsDisposed) {
					// remove orphaned genuine session.
					lock (syncLock) {
						CacheProvider.Remove(session.Id);
						ResIdToSessionId.Remove(session.ResourceId);
					}
					session = null;
				}
			}

			// validate the underlying genuine session id.
			if (session != null) {
				// Despite its name, isPostback is true for every service except Postback, so
				// client and configuration checks run on all other requests that carry a message.
				var isPostback = (service != ResponseManager.ServiceType.Postback);

				if (isPostback && message != null) {
					var configuration = context.Configuration;

					// configuration cannot be null after the application is initialized.
					if (configuration == null || configuration.IsEmpty || session.Configuration.FilePath != configuration.FilePath) {
						session = null;
					} else if (session.Configuration.ValidateClient && !session.IsValidClient(context, message.clientId)) {
						// invalidate the session when a session id 
						// comes from another browser or browser instance.
						session = null;
					}
				}
			}

			// set the current request session.
			Session.Current = session;

			return session;
		}

		/// <summary>
		/// Creates a <see cref="Session"/> object using <see cref="ResponseManager"/>.
		/// </summary>
		/// <param name="response"></param>
		/// <param name="message"></param>
		/// <returns></returns>
		/// <exception cref="ExternalException">No more sessions available.</exception>
		internal static Session Create(ResponseManager response, dynamic message) {
			var context = response.Context;

			// child managers like ControlResponseManager don't have a context
			if (context == null)
				throw new ApplicationException(Wisej.Base.SR.GetString("NullContext"));

			// lock to make sure we create a unique sessionid
			// even for concurrent calls made by assemblies
			// that started separate application threads.
			lock (syncLock) {

				// Get the client id (browser window id).
				string clientId = message.clientId;

				var session = new Session(response, clientId);
				// Add runs inside syncLock so the new session id and resource id are registered
				// before another Create can run.
				Add(session, context.Configuration.SessionTimeout);

				return session;
			}
		}

		private static void Add(Session session, int seconds) {

			//set the current request session.
			Session.Current = session;

			// Cache lifetime is twice the session timeout with a 60 second floor, e.g. 20s gives
			// 60s and 600s gives 1200s; zero or negative timeout maps to TimeSpan.Zero.
			var ts = seconds <= 0 ? TimeSpan.Zero : TimeSpan.FromSeconds(Math.Max(60, 2 * seconds)); // 2x timeout, 60s minimum.
			session.Expiration = ts;

			// add the session to the cache manager
			CacheProvider.Set(session.Id, session, ts, OnCacheItemRemoved);

			// associate the resid to the session id
			ResIdToSessionId[session.ResourceId] = session.Id;

			Interlocked.Increment(ref ActiveCount);
		}

		private static void OnCacheItemRemoved(object value) {
			if (value is Session session)
				session.Dispose();
		}

		/// <summary>
		/// ResponseManager.Restore is called by the web sockets
		/// connection service only, which doesn't use the SessionModule.
		/// </summary>
		/// <param name="manager"></param>
		/// <returns></returns>
		internal static Session Restore(ResponseManager manager, dynamic message, ResponseManager.ServiceType service) {

			Session session = null;

			try {
				if (manager.IsDisposed)
					return null;

				session = SessionManager.Restore(manager.Context, message, service);
				// Only WebSocket managers replace the session's ResponseManager.
				if (session != null && manager is ResponseManager.WebSocket)
					session.ResponseManager = manager;
			}
			catch (Exception ex) {
				LogManager.Log(ex);
			}

			// Runs outside the try, so a null context or missing session still throws
			// ApplicationException to the caller for services other than Load, KeepAlive and Poll.
			session = SessionManager.ValidateApplication(manager.Context, session, message, service);
			return session;
		}

		/// <summary>
		/// This method is called directly only as part of the webSocket connection process
		/// and it's used to retrieve the sid from the incoming request before the session
		/// is available from the session module.
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		/// <exception cref="ExternalException">No more sessions available.</exception>
		internal static Session Restore(Microsoft.AspNetCore.Http.HttpRequest request) {

			// check the query string for the sid
			string sessionId = (string)request.Query[SESSION_ID];

			// then check if it comes from the referer
			if (string.IsNullOrEmpty(sessionId)) {
				// When the query has no sid, the sid is taken from the query of the Referer
				// header, which covers requests issued from a page that carried it.
				var referer = request.GetTypedHeaders().Referer;
				if (referer != null && !string.IsNullOrEmpty(referer.Query)) {
					sessionId = System.Web.HttpUtility.ParseQueryString(referer.Query)[SESSION_ID];
				}
			}

			var session = (Session)null;
			if (!string.IsNullOrEmpty(sessionId))
				session = (Session)CacheProvider.Get(sessionId);

			Session.Current = session;

			return session;
		}

		/// <summary>
		/// If the session is null and the request was an init request then we return null
		/// otherwise we throw an exception.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		/// <exception cref="ApplicationException"></exception>
		internal static Session ValidateApplication(WisejContext context, Session session, dynamic message, ResponseManager.ServiceType service) {
			if (session == null) {

				// Load, KeepAlive and Poll accept a missing session and return null; every other
				// service logs the request and throws below.
				if (service == ResponseManager.ServiceType.Load) {
					// return null when the app is not initialized.
					return null;
				} else if (service == ResponseManager.ServiceType.KeepAlive) {
					// return null to allow checks for session valid or not.
					return null;
				} else if (service == ResponseManager.ServiceType.Poll) {
					// return null when the application is terminated.
					return null;
				}

				var sessionId = SessionManager.ReadSessionId(context, message, service);
				var remoteAddr = context?.ServerVariables["REMOTE_ADDR"];
				var remoteHost = context?.ServerVariables["REMOTE_HOST"];
				var remoteUser = context?.ServerVariables["REMOTE_USER"];
				LogManager.Log($"Invalid session request. Id: {sessionId}, Addr: {remoteAddr}, Host: {remoteHost}, User:{remoteUser}");
			}
			else if (Web.Application.IsTerminated) {
				// return the session only to handle the initialization process.
				if (service == ResponseManager.ServiceType.Load) {
					// During termination a Load request disposes the session and returns null
					// instead of throwing.
					session.Dispose();
					return null;
				}

				// log it before destroying the session and nulling the context.
				var sessionId = SessionManager.ReadSessionId(context, message, service);
				var remoteAddr = context?.ServerVariables["REMOTE_ADDR"];
				var remoteHost = context?.ServerVariables["REMOTE_HOST"];
				var remoteUser = context?.ServerVariables["REMOTE_USER"];

				LogManager.Log($"Terminated session request. Id: {sessionId}, Addr: {remoteAddr}, Host: {remoteHost}, User:{remoteUser}");

				session.Dispose();
				session = null;
			}

			if (session == null)
				throw new ApplicationException(Base.SR.GetString("InvalidSession"));

			return session;
		}

		private static string ReadSessionId(WisejContext context, dynamic message, ResponseManager.ServiceType service) {
			string sessionId = null;

			var request = context.Request;

			// retrieve the session id using the resource id in the query string.
			if (service == ResponseManager.ServiceType.Load || service == ResponseManager.ServiceType.Postback || service == ResponseManager.ServiceType.None) {
				var resourceId = request != null ? (string)request.Query[RESOURCE_ID] : null;
				if (!string.IsNullOrEmpty(resourceId)) {
					lock (syncLock) {
						ResIdToSessionId.TryGetValue(resourceId, out sessionId);
					}
				}
			}

			// then check for the session in a message property.
			if (string.IsNullOrEmpty(sessionId)) {
				if (message != null)
					sessionId = message[SESSION_ID];
			}

			// then from the request query
			if (string.IsNullOrEmpty(sessionId) && request != null) {
				sessionId = (string)request.Query[SESSION_ID];
			}

			// then check for the session in the querystring
			if (string.IsNullOrEmpty(sessionId)) {
				// context.QueryString is consulted after request.Query, giving a second query
				// source when the first is empty.
				sessionId = context.QueryString[SESSION_ID];
			}

			// then from the service path
			if (string.IsNullOrEmpty(sessionId) && request != null) {
				// Falls back to the path segment after postback.wx; an unmapped segment is
				// returned as is and simply fails the cache lookup.
				sessionId = SessionManager.GetServiceSessionId(request.Path);
			}

			// check for the session in the cookie (used
			// when a page in a our website contains
			// an iframe with our url).
			var cookies = context.Cookies;
			// The cookie is the last source and only used when every earlier source gave nothing.
			if (string.IsNullOrEmpty(sessionId) && cookies != null) {
				sessionId = context.Cookies[SESSION_KEY];
			}

			return sessionId;
		}

		/// <summary>
		/// Gets a unique session id.
		/// </summary>
		/// <returns></returns>
		internal static string GetNewSessionId() {
			lock (syncLock) {
				return CacheProvider.CreateNewID();
			}
		}

		internal static string GetNewResourceId(string sessionid) {
			lock (syncLock) {
				
				string ret = ""; 
				do {
					// Each half is drawn from 0x10000000 to below 0x7FFFFFF0, so it always formats
					// to exactly 8 hex digits and the id is 16 characters.
					ret = GetRandomInt32(0x10000000, 0x7FFFFFF0).ToString("x8") + GetRandomInt32(0x10000000, 0x7FFFFFF0).ToString("x8");
				} while (ResIdToSessionId.ContainsKey(ret));

				// return the resource id
				ResIdToSessionId[ret] = sessionid;
				return ret;
			}
		}

		/// <summary>
		/// Returns a cryptographically random integer from <paramref name="fromInclusive"/> to below <paramref name="toExclusive"/>.
		/// </summary>
		private static int GetRandomInt32(int fromInclusive, int toExclusive) {
			var bytes = new byte[4];
			random.GetBytes(bytes);
			return fromInclusive + (int)(BitConverter.ToUInt32(bytes, 0) % (uint)(toExclusive - fromInclusive));
		}

		private static readonly RandomNumberGenerator random = RandomNumberGenerator.Create();

		/// <summary>
		/// Gets a value indicating the sessions currently active.
		/// </summary>
		public static int ActiveSessionCount {
			get { return ActiveCount; }
		}

		/// <summary>
		/// Creates an IWisejSessionProvider.
		/// </summary>
		/// <returns></returns>
		private static IWisejCacheProvider CreateCacheProvider() {
			return (IWisejCacheProvider)new MemoryCacheProvider();
		}

		internal static void SetTimeout(Session session, int seconds) {
			
			session.Timeout = seconds;

			// Uses the same 2x timeout, 60s minimum rule as Add and updates
			// session.Expiration, which RefreshId reuses later.
			var ts = seconds <= 0 ? TimeSpan.Zero : TimeSpan.FromSeconds(Math.Max(60, 2 * seconds)); // 2x timeout, 60s minimum.
			session.Expiration = ts;
			CacheProvider.Set(session.Id, session, ts, OnCacheItemRemoved);
		}

		internal static void RefreshId(Session session)
		{
			lock (syncLock)
			{
				var oldSessionId = session.Id;
				var newSessionId = CacheProvider.CreateNewID();

				// update the session id
				session.Id = newSessionId;

				// update the cache provider
				CacheProvider.Set(newSessionId, session, session.Expiration, OnCacheItemRemoved);

				// update the resId->sid cache
				ResIdToSessionId[session.ResourceId] = newSessionId;

				// remove the session under the old session id
				CacheProvider.Remove(oldSessionId);
			}
		}

		/// <summary>
		/// Notifies the session manager that a <see cref="Session"/> has been disposed.
		/// </summary>
		/// <param name="session"></param>
		internal static void Remove(Session session) {
			if (session != null) {
				lock (syncLock) {
					// ActiveCount is decremented under syncLock but incremented with Interlocked
					// in Add.
					ActiveCount--;
					Session.Current = null;
					CacheProvider.Remove(session.Id);
					ResIdToSessionId.Remove(session.ResourceId);
				}
			}
		}

		/// <summary>
		/// Must be called at the end of the resource delivery to
		/// write the session cookie in the open session stream and
		/// remove the session from the request.
		/// </summary>
		internal static void EndRequest(Session session) {
			// clear the access to session methods.
			if (session != null) {
				Session.Current = null;
				CacheProvider.Update(session.Id);
			}
		}

		/// <summary>
		/// Returns the service session id embedded within the path passed in.
		/// </summary>
		internal static string GetServiceSessionId(string path) {
			// Index 1 means the segment directly after postback.wx, e.g. "/x/postback.wx/abc/y"
			// gives "abc".
			var sid = GetServicePath(path, 1);
			string id;
			lock (syncLock) {
				if (!ResIdToSessionId.TryGetValue(sid, out id))
					return sid; // return an invalid session id.
			}

			return id;
		}

		/// <summary>
		/// Returns the part of a service resource path at the given index.
		/// </summary>
		/// <param name="filePath"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		internal static string GetServicePath(string filePath, int index) {
			if (string.IsNullOrEmpty(filePath))
				return "";

			var tokens = filePath.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			// An index not below the total segment count yields an empty string without scanning.
			if (index < tokens.Length) {
				var found = false;
				for (int i = 0; i < tokens.Length; i++) {

					// Once postback.wx is found, found stays true, so index counts segments from
					// that token onward, with the token itself at index 0.
					found |= tokens[i] == "postback.wx";
					if (found) {

						if (index-- <= 0)
							return tokens[i];
					}
				}
			}

			return "";
		}

		/// <summary>
		/// Represents a custom session state store provider for use with the Wisej.NET sessions.
		/// </summary>
		private class MemoryCacheProvider : IWisejCacheProvider {
			static RandomNumberGenerator CryptoRandom = RandomNumberGenerator.Create();

			public object Get(string key) {
				return MemoryCache.Default.Get(key);
			}

			public void Set(string key, object value, TimeSpan slidingExpiration, Action<object> itemRemovedCallback) {
				var cache = MemoryCache.Default;
				var policy = new CacheItemPolicy {
					SlidingExpiration = slidingExpiration,
					Priority = CacheItemPriority.NotRemovable, // don't let the caching framework remove it.
					RemovedCallback = (e) => {
						// Entries removed explicitly through Remove do not call back, so
						// Remove(Session) and RefreshId can drop cache entries without disposing
						// the session; only expiry and other eviction reasons dispose it.
						if (itemRemovedCallback != null && e.RemovedReason != CacheEntryRemovedReason.Removed) {
							itemRemovedCallback(e.CacheItem.Value);
						}
					}
				};

				cache.Set(key, value, policy);
			}

			public void Remove(string key) {
				MemoryCache.Default.Remove(key);
			}

			/// <summary>
			/// The Get only touches the entry; with sliding expiration a read resets the idle
			/// timer.
			/// </summary>
			public void Update(string key) { // called when a session request completes. Not prolonging session life - it's handled by MemoryCache.Set(sliding)
				var value = MemoryCache.Default.Get(key);
			}

			public string CreateNewID() {
				// use the Crpyto and Guid classes instead of generating a random
				// number avoid potential collision since Random has a very short
				// period length.
				string uniqueId = null;

				// uses this method to check that the guid is truly unique and
				// doesn't exist in the current cache repository.
				do {
					var bytes = new byte[16];
					SessionManager.MemoryCacheProvider.CryptoRandom.GetBytes(bytes);

					// Ids are Guid strings built from 16 random bytes; the loop retries until no
					// cache entry uses the id.
					uniqueId = new Guid(bytes).ToString();

				} while (this.Get(uniqueId) != null);

				return uniqueId;
			}
		}
	}
}

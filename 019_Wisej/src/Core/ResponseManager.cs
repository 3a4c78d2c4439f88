using System.Web;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.Versioning;
using System.Text;
using System.Threading;
using System.Web.WebSockets;
using Wisej.Base;

namespace Wisej.Core
{

	/// <summary>
	/// Manages the response content from a request.
	/// </summary>
	abstract class ResponseManager : IDisposable, IWisejSynchronized
	{
		/// <summary>
		/// In milliseconds. Modal waits wake up at this interval to recheck the frame state and
		/// whether the session was disposed, so a disposed session is noticed within about 10
		/// seconds.
		/// </summary>
		private const int MODAL_WAIT_TIMEOUT = 10000;

		private ResponseManager.ResponseActions Actions;
		[ThreadStatic]
		private static ResponseManager _current;
		internal WisejContext Context { get; private set; }
		private object _syncLock = new object();
		private static int _actionTypeCount;

		private ResponseManager(WisejContext context)
		{
			Context = context;
			Actions = new ResponseManager.ResponseActions();
		}

		/// <summary>
		/// Returns the <see cref="ResponseManager"/> for the current thread.
		/// </summary>
		internal static ResponseManager Current
		{
			get
			{
				// When no manager is attached to this thread, or the attached one has been
				// disposed, this falls back to the manager of the current session, which can be
				// null.
				if (_current == null)
					return Session.Current?.ResponseManager;
				else if (_current.IsDisposed)
					return Session.Current?.ResponseManager;
				return _current;
			}
		}
		internal abstract Session.ModalFrame Modal { get; set; }
		internal abstract bool IsWebSocket { get; }
		internal abstract bool IsHttp { get; }
		internal abstract ModalResult DoModal(IWisejComponent component);
		internal abstract void EndModal(IWisejComponent component, ModalResult result);
		internal ResponseManager.ServiceType Service { get; private set; }

		/// <summary>
		/// Attaches the <see cref="ResponseManager"/> to the current thread.
		/// </summary>
		public void Begin()
		{
			_current = this;
			ApplicationBase.RaiseThreadBegin();
		}

		/// <summary>
		/// Detaches the <see cref="ResponseManager"/> from the current thread.
		/// </summary>
		internal void End()
		{
			_current = null;
			ApplicationBase.RaiseThreadEnd();
		}

		internal virtual void ProcessRequest(ResponseManager.ServiceType service, dynamic message)
		{
			this.Service = service;
			if (service == ResponseManager.ServiceType.None)
				return;

			Session session = null;
			try
			{
				// restore the session for the current thread.
				session = SessionManager.Restore(this, message, service);

				// check if the session is valid and aborts the request if not.
				session = this.ValidateApplication(session, service);

				// initialize the synchronization context for the application thread.
				PlatformLayer.InitSynchronizationContext(session);

				switch (service)
				{
					case ResponseManager.ServiceType.Load:
						this.OnLoad(session, message);
						break;

					case ResponseManager.ServiceType.KeepAlive:
						this.OnKeepAlive(session, message);
						break;

					case ResponseManager.ServiceType.Create:
						this.OnCreate(session, message);
						break;

					case ResponseManager.ServiceType.Event:
						this.OnEvent(session, message);
						break;

					case ResponseManager.ServiceType.Poll:
						this.OnPoll(session, message);
						break;

					case ResponseManager.ServiceType.MethodCall:
						this.OnMethodCall(session, message);
						break;

					case ResponseManager.ServiceType.Postback:
						// postback requests are handled at the IIS level and written directly to the browser.
						this.OnPostback(session, System.Web.HttpContext.Current);
						break;

					case ResponseManager.ServiceType.SessionTimeout:
						this.OnSessionTimeout(session, message);
						break;

					case ResponseManager.ServiceType.Refresh:
						this.OnRefresh(session, message);
						break;

					case ResponseManager.ServiceType.Exit:
						this.OnExit(session, message);
						break;
					
					case ResponseManager.ServiceType.DataRead:
						this.OnDataRead(session, message);
						break;
					
					case ResponseManager.ServiceType.DataCount:
						this.OnDataCount(session, message);
						break;
				}
			}
			catch (Exception ex)
			{
				// get the active session for the request.
				session = Session.Current;
				
				// session is not available.
				if (session == null)
					this.OnInvalidSessionException(ex);
				else
					this.OnApplicationException(ex);
			}
			finally
			{
				// 'unlock' the thread and cleanup.
				session = Session.Current;
				// EndRequest runs even after a failure, so the session is never left locked by
				// this request.
				if (session != null)
					SessionManager.EndRequest(session);
			}
		}

		Session ValidateApplication(Session session, ResponseManager.ServiceType service)
		{
			if (session == null)
			{
				// A Load without a session is allowed, and OnLoad then creates a new session.
				if (service == ServiceType.Load)
					return null;

				LogManager.Log("Null session request from: Host {0}; Address {1}",
					this.Context?.ServerVariables["REMOTE_HOST"],
					this.Context?.ServerVariables["REMOTE_ADDR"]);

				// This only changes the local copy. The exception below is what actually stops the
				// request.
				service = ServiceType.None; // don't do anything.

				throw new ApplicationException(
					SR.GetString("InvalidSession"));
			}
			else if (ApplicationBase.IsTerminated)
			{
				// After the application domain terminated, a fresh Load discards the stale session
				// and starts a new one, while any other request fails.
				if (service == ServiceType.Load)
				{
					// recycle the session if the appdomain has ended and a new load request is received.
					session.Dispose();
					return null;
				}
				
				LogManager.Log("Null session request from: Host {0}; Address {1}",
					this.Context?.ServerVariables["REMOTE_HOST"],
					this.Context?.ServerVariables["REMOTE_ADDR"]);

				// abort.
				session.Dispose();
				throw new ApplicationException(
					SR.GetString("InvalidSession"));
			}

			return session;
		}

		/// <summary>
		/// Called when a service type is <see cref="ServiceType.KeepAlive"/>.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="message"></param>
		protected virtual void OnKeepAlive(Session session, dynamic message)
		{
			// KeepAlive replies without rendering components, so it does not depend on the
			// application's state.
			IWisejSynchronizedImplementation.Lock(this, () =>
			{
				this.AddAction(ActionType.KeepAliveResponse, null);
				this.SendActions();
			});
		}

		/// <summary>
		/// Called when a service type is <see cref="ServiceType.Create"/>.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="message"></param>
		protected virtual void OnCreate(Session session, dynamic message)
		{
			IWisejSynchronizedImplementation.Lock(session, () =>
			{
				ComponentManager cm = session.ComponentManager;
				string className = message.className;
				string elementId = message.elementId;

				if (string.IsNullOrEmpty(className))
					throw new ArgumentException("data-wisej");
				if (string.IsNullOrEmpty(elementId))
					throw new ArgumentException("data-wisej");

				var existing = ApplicationBase.FindComponent(c =>
				{
					var control = c as ControlBase;
					return control != null && control.RenderTo == elementId;
				});

				// instanciate the component created by WJ. (type=div; element=div; data-wisej="com.mycompany.custom.control")
				if (existing == null)
				{
					var target = (ControlBase)ComponentManager.CreateComponent(message);
					target.CreateControl();
					target.RenderTo = elementId;
				}

				// render immediately.
				this.ProcessResponse();
			});
		}

		/// <summary>
		/// Called when a service type is <see cref="ServiceType.Event"/>.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="message"></param>
		protected virtual void OnEvent(Session session, dynamic message)
		{
			IWisejSynchronizedImplementation.Lock(session, () =>
			{
				ApplicationBase.RaiseBeginRequest(EventArgs.Empty);
				ComponentManager cm = session.ComponentManager;
				try
				{
					// restore the state of the components.
					cm.ApplyState(session, message.state);
					cm.ApplyState(session, message.application);
					// process all recived events.
					cm.DispatchEvents(session, message.events);
					// notify application we are idle and our message queue is empty.
					ApplicationBase.RaiseIdle(EventArgs.Empty);
				}
				finally
				{
					ApplicationBase.RaiseEndRequest(EventArgs.Empty);
				}
				// send the response.
				if (this.Modal != null)
				{
					// normal request processing when inside a modal dialog.
					this.Modal.State = Session.ModalState.None;
				}
				else
				{
					this.ProcessResponse();
				}
			});
		}

		/// <summary>
		/// Called when a service type is <see cref="ServiceType.Poll"/>.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="message"></param>
		protected virtual void OnPoll(Session session, dynamic message)
		{
			// Polls lock the manager rather than the session, so they are answered while a long
			// event holds the session lock.
			IWisejSynchronizedImplementation.Lock(this, () =>
				{
					this.AddAction(ActionType.PollResponse, null);
					this.ProcessResponse();
				});
		}

		protected virtual void OnApplicationException(Exception exception)
		{
			if (exception.InnerException != null)
				exception = exception.InnerException;

			try
			{
				// raise the logging/tracing events on the server.
				if (!ApplicationBase.OnThreadException(exception))
					this.AddException(exception);
			}
			catch (Exception fatal)
			{
				this.AddException(fatal);
			}
			finally
			{
				// normal request processing when inside a modal dialog.
				if (this.Modal != null)
					this.Modal.State = Session.ModalState.None;
				else
					this.ProcessResponse();
			}
		}

		protected virtual void OnInvalidSessionException(Exception ex)
		{
			this.AddException(ex);
			this.SendActions();
		}

		/// <summary>
		/// Called when a service type is <see cref="ServiceType.Load"/>.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="message"></param>
		protected virtual void OnLoad(Session session, dynamic message)
		{
			// A null session means a first load. Otherwise the existing application is reloaded
			// and refreshed instead of restarted.
			bool isNew = (session == null);
			if (isNew)
			{
				// check if we can start a new instance of the application.
				if (!this.CheckAvailability())
				{
					var config = this.Context.Configuration;
					// respond with an eval message so that JS can redirect to the NotAvailableUrl address.
					this.AddAction(ActionType.Eval,
						new
						{
							guid = ApplicationBase.ID,
							script = "window.location.href='" + config.NotAvailableUrl + "'"
						});
					this.SendActions();
					return;
				}
				else
				{
					// create a new session.
					session = SessionManager.Create(this, message);
					PlatformLayer.InitSynchronizationContext(session);
				}
			}

			if (isNew)
			{
				try
				{
					ApplicationBase.Load(this.Context, message);
				}
				finally
				{
					ApplicationBase.RaiseBeginRequest(EventArgs.Empty);
					try
					{
						// add Init message to raise the AppInit event on the client.
						this.AddAppInit(isNew);

						// start the application.
						ApplicationBase.Start();
					}
					finally
					{
						ApplicationBase.RaiseEndRequest(EventArgs.Empty);
					}
				}
			}
			else
			{
				try
				{
					// load configuration in the application.
					ApplicationBase.Reload(this.Context, message);
				}
				finally
				{
					ApplicationBase.RaiseBeginRequest(EventArgs.Empty);
					try
					{
						this.AddAppInit(isNew);
						ApplicationBase.Refresh();
					}
					finally
					{
						ApplicationBase.RaiseEndRequest(EventArgs.Empty);
					}
				}
			}

			// send the response.
			if (this.Modal != null)
			{
				// normal request processing when inside a modal dialog.
				this.Modal.State = Session.ModalState.None;
			}
			else
			{
				this.ProcessResponse();
			}
		}

		/// <summary>
		/// Called when a service type is <see cref="ServiceType.Refresh"/>.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="message"></param>
		protected virtual void OnRefresh(Session session, dynamic message)
		{
			IWisejSynchronizedImplementation.Lock(session, () =>
			{
				ComponentManager.RefreshAll(false);
				this.ProcessResponse();
			});
		}

		private bool CheckAvailability()
		{
			var config = this.Context.Configuration;
			if (config != null && config.Exception == null)
			{
				var max = config.MaxSessions;
				if (max > -1)
				{
					// A negative MaxSessions means unlimited sessions and zero refuses every new
					// session. For example, with a maximum of 5 and 5 active sessions, the load is
					// refused.
					if (max == 0 || // no sessions allowed.
						SessionManager.ActiveSessionCount >= max)
					{
						return false;
					}
				}
			}

			return true;
		}


		/// <summary>
		/// Called when a service type is <see cref="ServiceType.MethodCall"/>.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="message"></param>
		protected virtual void OnMethodCall(Session session, dynamic message)
		{
			string methodName = message.methodName;
			string targetId = message.targetId;
			Array parameters = message.parameters;

			IWisejSynchronizedImplementation.Lock(session, () =>
			{
				object declaringTarget =
					// handle static calls.
					(targetId == ApplicationBase.ID) ? (object)session.TheApp.MainMethod.DeclaringType
					: ComponentManager.GetComponent(targetId);

				if (declaringTarget != null)
				{
					// find the method and invoke it.
					var method = WebMethodAttribute.GetMethod(
						declaringTarget is Type ? (Type)declaringTarget : declaringTarget.GetType(), methodName, parameters.Length);
					if (method != null)
					{
						try
						{
							object[] targetParameters = new object[parameters.Length];
							ParameterInfo[] methodParameters = method.GetParameters();
							for (int i = 0; i < parameters.Length; i++)
							{
								var targetParameter = parameters.GetValue(i);
								// Values are converted to the declared parameter type, for example
								// a long 3 to an int parameter. Null and dynamic objects are
								// passed through unchanged. The declared parameter list is assumed
								// to be at least as long as the sent parameters, since the method
								// was looked up by count.
								if (targetParameter != null && targetParameter.GetType() != typeof(DynamicObject))
									targetParameters[i] = Convert.ChangeType(targetParameter, methodParameters[i].ParameterType);
								else
									targetParameters[i] = targetParameter;
							}

							var result = method.Invoke(declaringTarget, targetParameters);
							if (method.ReturnType != typeof(void)) // return a value only if requested.
							{
								// send back the return value to the server and 
								// self-unlock the thread and process the response on
								// the server.
								if (this.Modal != null)
								{
									this.Modal.ReturnValue = result;
								}
								else
									this.AddAction(ActionType.ReturnValue, result);
							}
						}
						catch (TargetInvocationException tie)
						{
							// The reflection wrapper is unwrapped so that the real exception
							// reaches the error handler and the client.
							if (tie.InnerException != null)
								throw tie.InnerException;
							else
								throw tie;
						}
						finally
						{
							// Inside a modal dialog, the waiting thread is always released, even
							// when the invoked method throws.
							if (this.Modal != null)
								this.Modal.State = Session.ModalState.None;
						}
					}
					else
						this.AddAction(ActionType.ReturnValue, null);
				}
				else
					this.AddAction(ActionType.ReturnValue, null);

				if (this.Modal == null)
					this.ProcessResponse();
			});
		}

		/// <summary>
		/// Called when a service type is <see cref="ServiceType.Postback"/>.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="context"></param>
		protected virtual void OnPostback(Session session, System.Web.HttpContext context)
		{
			var request = Context.Request;
			var response = Context.Response;

			// find the id of the component that we need to invoke.
			string jsonObject = request["x"];
			if (string.IsNullOrEmpty(jsonObject))
				return;

			// get information the the component that is being requested.
			dynamic message = ResourceManager.FromBase64(jsonObject);
			if (message != null)
			{
				string id = message.id;
				var component = ComponentManager.GetComponent(id);
				var target = component as IWisejHandler;
				if (target != null)
				{
					if (target.Compress)
					{
						// if handler supports compression, we can add a 
						// compression filter on the response.
						this.AddPostbackCompressionFilter(context);
					}

					// invoke the handler.
					target.ProcessRequest(context);
					component.IsDirty = false;

					// Only requests marked as a postback produce an action response. Other handler
					// requests have their body written by the handler itself.
					if (GetWisejRequestType(context) == "Postback")
					{
						if (this.Modal != null)
						{
							this.Modal.State = Session.ModalState.None;
							return;
						}

						// This uses TryLock, so the response is rendered only when the session
						// lock can be obtained.
						IWisejSynchronizedImplementation.TryLock(session, () =>
						{
							this.ProcessResponse();
						});
					}
				}
			}
		}

		/// <summary>
		/// Adds a compression filter to the output stream
		/// if the browser supports compression.
		/// </summary>
		/// <param name="context"></param>
		void AddPostbackCompressionFilter(System.Web.HttpContext context)
		{
			var request = context.Request;
			var response = context.Response;

			HttpHandler.CompressOutput(
				HttpHandler.GetAcceptedEncodig(request.Headers), response);
		}

		/// <summary>
		/// Gets the type of the request sent from WJ. 
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		internal static string GetWisejRequestType(System.Web.HttpContext context)
		{
			if (context == null)
				return null;

			var request = context.Request;
			if (request == null)
				return null;

			return request.Headers["X-Wisej-RequestType"];
		}

		/// <summary>
		/// Called when a service type is <see cref="ServiceType.SessionTimeout"/>.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="message"></param>
		protected virtual void OnSessionTimeout(Session session, dynamic message)
		{
			IWisejSynchronizedImplementation.Lock(session, () =>
			{
				ApplicationBase.OnSessionTimeout();

				// sent the client back a keep-alive response to enter polling mode.
				this.AddAction(ActionType.KeepAliveResponse, null);
				this.ProcessResponse();
			});
		}

		/// <summary>
		/// Called when a service type is <see cref="ServiceType.Exit"/>.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="message"></param>
		protected virtual void OnExit(Session session, dynamic message)
		{
			IWisejSynchronizedImplementation.Lock(session, () =>
			{
				ApplicationBase.Exit();
			});
		}

		/// <summary>
		/// Called when a service type is <see cref="ServiceType.DataRead"/>.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="message"></param>
		protected virtual void OnDataRead(Session session, dynamic message)
		{
			// Data requests run without the session lock.
			ApplicationBase.RaiseBeginRequest(EventArgs.Empty);
			try
			{
				var request = this.Context.Request;
				IWisejDataStore dataStore = this.GetDataStoreTarget(message.storeId);
				if (dataStore != null)
				{
					AddAction(ActionType.Data, dataStore.OnDataRead(message));
				}
			}
			finally
			{
				ApplicationBase.RaiseEndRequest(EventArgs.Empty);
			}

			this.ProcessResponse();
		}

		/// <summary>
		/// Called when a service type is <see cref="ServiceType.DataCount"/>.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="message"></param>
		protected virtual void OnDataCount(Session session, dynamic message)
		{
			ApplicationBase.RaiseBeginRequest(EventArgs.Empty);

			try
			{
				var request = this.Context.Request;
				IWisejDataStore dataStore = this.GetDataStoreTarget(message.storeId);
				if (dataStore != null)
				{
					int count = dataStore.OnDataCount();
					AddAction(ActionType.Data, count);
				}
			}
			finally
			{
				ApplicationBase.RaiseEndRequest(EventArgs.Empty);
			}

			this.ProcessResponse();
		}

		/// <summary>
		/// Gets the component from the id and converts it to a IWisejDataStore object.
		/// </summary>
		/// <param name="id"></param>
		IWisejDataStore GetDataStoreTarget(string id)
		{
			var component = ComponentManager.GetComponent(id) as IWisejDataStore;
			if (component == null)
				LogManager.Log("Component not found: {0}", id == null ? "(null)" : id);

			return component;
		}


		/// <summary>
		/// Adds an exception to the queue.
		/// </summary>
		/// <param name="ex"></param>
		private void AddException(Exception ex)
		{
			// The exception is queued on the session's manager when there is one, so it reaches
			// the reply that is actually sent.
			var response = Session.Current?.ResponseManager ?? this;
			response.AddAction(ActionType.Exception,
				new { message = ex.Message, stackTrace = ex.StackTrace, type = ex.GetType().FullName, invalid = Session.Current == null });
		}

		/// <summary>
		/// Writes the components tree to the response.
		/// </summary>
		internal void ProcessResponse()
		{
			if (this.IsDisposed)
				return;

			bool isTerminated = ApplicationBase.IsTerminated;

			// collect components that belong to the current session and 
			// invoke the end.response event handler.
			if (!isTerminated)
				ComponentManager.InvokeEndResponseCallbacks();

			IWisejSynchronizedImplementation.Lock(this, () =>
			{
				try
				{
					// the application is terminating.
					if (isTerminated)
					{
						this.AddAction(ActionType.Exit, null);
					}
					else
					{
						ComponentManager.Render(this);
					}
				}
				catch (Exception ex)
				{
					LogManager.Log(ex);
					this.AddException(ex);
				}

				this.SendActions();
			});
		}

		/// <summary>
		/// Send a Error response immediately for things that might happen outside 
		/// a request, ex Timer exceptions.
		/// </summary>
		internal void RaiseApplicationException(Exception exception)
		{
			if (exception.InnerException != null)
				exception = exception.InnerException;

			try
			{
				// raise the logging/tracing events on the server.
				if (!ApplicationBase.OnThreadException(exception))
					AddException(exception);
			}
			catch (Exception fatal)
			{
				AddException(fatal);
			}
		}

		/// <summary>
		/// Sends queued messages to the client.
		/// </summary>
		private void SendActions()
		{
			if (this.Context == null)
				return;

			IWisejSynchronizedImplementation.Lock(this, () =>
			{
				var context = this.Context;
				var actions = this.Actions;
				var isTerminated = ApplicationBase.IsTerminated;

				try
				{
					// if there are no actions we need a dummy empty action in the request
					// or IIS will show an empty page to the client.
					if (actions.Count == 0)
					{
						context.Output.Write(string.Empty);
					}
					else
					{
						// serializes the actions object in JSON format.
						var json = WisejSerializer.Serialize(actions, WisejSerializerOptions.CamelCase);
						context.Output.Write(json);
					}

					// sends the output to the client.
					context.SendResponse();
				}
				catch (Exception ex)
				{
					LogManager.Log(ex);

					// on failure we send the exception back to the client.
					ClearActions();
					try
					{
						AddException(ex);
						var json = WisejSerializer.Serialize(actions, WisejSerializerOptions.CamelCase);
						context.Output.Write(json);
						context.SendResponse();
					}
					catch (Exception fatal)
					{
						LogManager.Log(fatal);
					}
				}
				finally
				{
					ClearActions();
				}

				// On termination the session is disposed after the final reply, which was the Exit
				// action queued by ProcessResponse.
				if (isTerminated)
					Session.Current?.Dispose();
			});
		}

		/// <summary>
		/// Adds the session creation information to the actions list.
		/// </summary>
		void AddAppInit(bool isNew)
		{
			var session = Session.Current;
			Configuration config = session.Configuration;

			int loaderTimeout = config.LoaderTimeout;
			int pollingInterval = config.PollingInterval;
			int keepAliveInterval = config.KeepAliveInterval;
			int autoExpire = config.SessionTimeout;
			int responseTimeout = config.ResponseTimeout;

			// add Init message to raise the AppInit event on the client.
			this.AddAction(ActionType.Init,
				new
				{
					isNew = isNew,
					debug = config.Debug,
					guid = session.Id,
					options = config.Options,
					secure = config.Secure,
					autoReload = config.AutoReload,
					culture = GetCultureInfo(),
					loaderTimeout = loaderTimeout,
					pollingInterval = pollingInterval,
					sessionTimeout = autoExpire * 1000, // convert to ms
					responseTimeout = responseTimeout * 1000, // convert to ms
					keepAliveInterval = keepAliveInterval * 1000, // convert to ms
					dropDuplicateClicks = config.DropDuplicateClicks,
					disableClientObjectModel = config.DisableClientObjectModel,
					theme = ApplicationBase.Theme,
					enableWebSocket = this.Context.SupportsWebSocket && config.EnableWebSocket,
					methods = WebMethodAttribute.GetMethods(session.TheApp.MainMethod?.DeclaringType)
				});
		}

		private object GetCultureInfo()
		{
			// The constructor argument 8 matches the seven culture members set below.
			dynamic culture = new DynamicObject(8);

			CultureInfo cultureInfo = CultureInfo.CurrentCulture;

			// send the localized parameters to the browser.
			culture.locale = cultureInfo.Name;
			culture.dayNames = cultureInfo.DateTimeFormat.DayNames;
			culture.monthNames = cultureInfo.DateTimeFormat.MonthNames;
			culture.shortDayNames = cultureInfo.DateTimeFormat.AbbreviatedDayNames;
			culture.shortMonthNames = cultureInfo.DateTimeFormat.AbbreviatedMonthNames;
			culture.groupSeparator = cultureInfo.NumberFormat.NumberGroupSeparator;
			culture.decimalSeparator = cultureInfo.NumberFormat.NumberDecimalSeparator;

			return culture;
		}

		/// <summary>
		/// Adds an action scheduled for execution.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="data"></param>
		internal void AddAction(ResponseManager.ActionType type, object data)
		{
			this.Actions.Add(type, data);
		}

		/// <summary>
		/// Empties the queue.
		/// </summary>
		internal void ClearActions()
		{
			this.Actions.Clear();
		}

		/// <summary>
		/// Gets the number of actions defined by the ResponseManager.ActionType enumeration.
		/// </summary>
		private static int ActionTypeCount
		{
			get
			{
				// The count is computed lazily and published with CompareExchange so that
				// concurrent first callers all store the same value. Zero means "not yet
				// computed", since the enum is never empty.
				if (_actionTypeCount == 0)
				{
					int count = Enum.GetValues(typeof(ResponseManager.ActionType)).Length;
					Interlocked.CompareExchange(ref _actionTypeCount, count, 0);
				}

				return _actionTypeCount;
			}
		}
		private bool _disposed;

		public virtual void Dispose()
		{
			if (_disposed)
				return;
			_disposed = true;

			try
			{
				this.Context?.Dispose();

				var session = Session.Current;
				// The session reference is cleared only if it still points to this manager, so a
				// newer manager is never detached.
				if (session != null && ReferenceEquals(session.ResponseManager, this))
					session.ResponseManager = null;
			}
			finally
			{
				this.Context = null;
			}
		}
		public bool IsDisposed
		{
			get
			{
				return _disposed;
			}
		}
		object IWisejSynchronized.SyncLock
		{
			get
			{
				return this._syncLock;
			}
		}
		/// <summary>
		/// Response actions types. This enumeration is sent to the client along with the value 
		/// serialized accordingly to the Response.Type property.
		/// </summary>
		public enum ActionType
		{
			None = 0,
			Init = 1,
			Destroy = 2,
			Create = 3,
			Update = 4,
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
			None,
			Load,					// Initialization.
			Event,					// Events.
			Create,					// Create new instance.
			EndModal,				// End modal dialog.
			MethodCall,				// Call a registered public method.
			Postback,				// Client connection to server.
			Poll,					// Periodic request for events (Long Polling).
			KeepAlive,				// KeepAlive request.	
			Refresh,				// Refresh components on the client.	
			SessionTimeout,			// Client was disconnected due to timeout
			Exit,                   // Terminate
			DataRead,               // Request data from a IWisejDataStore object.
			DataCount               // Request element count from a IWisejDataStore object.
		}

		internal class Http : ResponseManager
		{
			internal override bool IsWebSocket { get { return false; } }
			internal override bool IsHttp { get { return true; } }
			internal override Session.ModalFrame Modal { get; set; }

			public Http(HttpContext context)
				: base(new WisejContext(context))
			{
			}

			internal override ModalResult DoModal(IWisejComponent component)
			{
				var session = Session.Current;

				LogManager.Log("DoModal called on HTTP thread {0}", Thread.CurrentThread.ManagedThreadId);

				if (session == null)
				{
					LogManager.Log("Aborting DoModal on HTTP thread {0}", Thread.CurrentThread.ManagedThreadId);
					Thread.CurrentThread.Abort();
				}

				ApplicationBase.RaiseEnterThreadModal(EventArgs.Empty);

				// Only the outermost modal sends the response and ends the HTTP request. A nested
				// modal releases the previous frame's thread by setting its State to None instead.
				var previous = Modal;
				if (previous != null)
					previous.State = Session.ModalState.None;

				var frame = session.PushModalFrame(component);
				frame.IsHttp = true;
				frame.State = Session.ModalState.WaitingForClient;

				// resume the application thread.
				if (previous == null)
				{
					IWisejSynchronizedImplementation.Lock(session, () =>
					{
						try
						{
							this.ProcessResponse();
						}
						catch
						{
							session.PopModalFrame(component);
							throw;
						}
					});

					// send the response to the client.
					this.Context?.End();
				}

				// restore the current modal frame.
				Modal = frame;

				// unlock the request thread to allow for new requests from the client.
				while (IWisejSynchronizedImplementation.IsLocked(session))
					IWisejSynchronizedImplementation.Unlock(session);

				// suspend the current thread until the user closes the dialog.
				lock (frame.StateLock)
				{
					// The loop guards against spurious wakeups and timeouts: only a change of
					// State ends the wait. A disposed session forces Aborted so the thread does
					// not block forever.
					while (frame.State == Session.ModalState.WaitingForClient)
					{
						if (session.IsDisposed)
							frame.State = Session.ModalState.Aborted;

						Monitor.Wait(frame.StateLock, MODAL_WAIT_TIMEOUT);
					}
				}

				if (frame.State == Session.ModalState.Aborted)
				{
					LogManager.Log("Aborting DoModal for HTTP thread {0}", Thread.CurrentThread.ManagedThreadId);
					Thread.CurrentThread.Abort();
				}

				return frame.DialogResult;
			}

			internal override void EndModal(IWisejComponent component, ModalResult result)
			{
				LogManager.Log("EndModal called on HTTP thread {0}", Thread.CurrentThread.ManagedThreadId);

				// Throws when Session.Current is null. A frame that is not on the stack aborts
				// this thread.
				var frame = Session.Current.PopModalFrame(component);
				if (frame == null)
				{
					LogManager.Log("Aborting EndModal on HTTP thread {0}", Thread.CurrentThread.ManagedThreadId);
					Thread.CurrentThread.Abort();
				}

				frame.DialogResult = result;
				// For an HTTP frame, the closing thread waits here until the suspended DoModal
				// thread takes over and resets State.
				frame.State = Session.ModalState.WaitingForServer;

				if (frame.IsHttp)
				{
					// suspend the current thread until the thread in a Http request/response is restored.
					// the client, meanwhile, starts polling.
					lock (frame.StateLock)
					{
						while (frame.State == Session.ModalState.WaitingForServer)
							Monitor.Wait(frame.StateLock, MODAL_WAIT_TIMEOUT);
					}

					if (frame.State == Session.ModalState.Aborted)
					{
						LogManager.Log("Aborting EndModal on HTTP thread {0}", Thread.CurrentThread.ManagedThreadId);
						Thread.CurrentThread.Abort();
					}

					// if we have a return value we need to send it back.
					if (frame.ReturnValue != null)
						this.AddAction(ResponseManager.ActionType.ReturnValue, frame.ReturnValue);
				}

				ApplicationBase.RaiseLeaveThreadModal(EventArgs.Empty);
			}
		}

		internal class WebSocket : ResponseManager
		{
			internal override bool IsWebSocket { get { return true; } }
			internal override bool IsHttp { get { return false; } }
			/// <summary>
			/// WebSocket connections never use the per-request modal frame: reads always return
			/// null and writes always throw.
			/// </summary>
			internal override Session.ModalFrame Modal { get { return null; } set { throw new InvalidOperationException(); } }

			public WebSocket(AspNetWebSocketContext context)
				: base(new WisejContext(context))
			{
			}

			internal override ModalResult DoModal(IWisejComponent component)
			{
				var session = Session.Current;

				LogManager.Log("DoModal called on WebSocket thread {0}", Thread.CurrentThread.ManagedThreadId);

				if (session == null)
				{
					LogManager.Log("Aborting DoModal on WebSocket thread {0}", Thread.CurrentThread.ManagedThreadId);
					Thread.CurrentThread.Abort();
				}

				ApplicationBase.RaiseEnterThreadModal(EventArgs.Empty);

				var frame = session.PushModalFrame(component);
				frame.State = Session.ModalState.WaitingForClient;

				// send the response immediately to open the dialog.
				IWisejSynchronizedImplementation.Lock(session, () =>
				{
					try
					{
						this.ProcessResponse();
					}
					catch
					{
						session.PopModalFrame(component);
						throw;
					}
				});

				// unlock the request thread to allow for new requests from the client.
				while (IWisejSynchronizedImplementation.IsLocked(session))
					IWisejSynchronizedImplementation.Unlock(session);

				// suspend the current thread until the user closes the dialog.
				lock (frame.StateLock)
				{
					while (frame.State == Session.ModalState.WaitingForClient)
					{
						if (session.IsDisposed)
							frame.State = Session.ModalState.Aborted;

						Monitor.Wait(frame.StateLock, MODAL_WAIT_TIMEOUT);
					}
				}

				if (frame.State == Session.ModalState.Aborted)
				{
					LogManager.Log("Aborting DoModal on WebSocket thread {0}", Thread.CurrentThread.ManagedThreadId);
					Thread.CurrentThread.Abort();
				}

				// set the current context to the dialog context so we can change the
				// message settings (e.g. Encoding) based on the sender of the event.
				if (this.Context == null)
					this.Context = frame.Context;

				return frame.DialogResult;
			}

			internal override void EndModal(IWisejComponent component, ModalResult result)
			{
				LogManager.Log("EndModal called on WebSocket thread {0}", Thread.CurrentThread.ManagedThreadId);

				var frame = Session.Current.PopModalFrame(component);
				if (frame == null)
				{
					LogManager.Log("Aborting EndModal on WebSocket thread {0}", Thread.CurrentThread.ManagedThreadId);
					return;
				}

				// The dialog's own thread may have no context of its own, so this hands over this
				// socket's context. DoModal adopts it after waking up.
				frame.Context = this.Context;
				frame.DialogResult = result;
				frame.State = Session.ModalState.WaitingForServer;

				if (frame.IsHttp)
				{
					// suspend the current thread until the thread in a Http request/response is restored.
					// the client, meanwhile, starts polling.
					lock (frame.StateLock)
					{
						while (frame.State == Session.ModalState.WaitingForServer)
							Monitor.Wait(frame.StateLock, MODAL_WAIT_TIMEOUT);
					}

#pragma warning disable CS0618 // Type or member is obsolete
					if (frame.ReturnValue != null)
#pragma warning restore CS0618 // Type or member is obsolete
					{
						LogManager.Log("Aborting EndModal on WebSocket thread {0}", Thread.CurrentThread.ManagedThreadId);
#pragma warning disable CS0618 // Type or member is obsolete
						this.AddAction(ResponseManager.ActionType.ReturnValue, frame.ReturnValue);
#pragma warning restore CS0618 // Type or member is obsolete
					}
				}

				ApplicationBase.RaiseLeaveThreadModal(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gather the action messages to be sent to the client as a Json serialized string.
		/// </summary>
		public class ResponseActions : IWisejSerializable
		{
			/// <summary>
			/// Each action type occupies one slot of the array, indexed by its ActionType value, so
			/// the array length must match the number of enum values and the enum values must stay
			/// contiguous from zero. Serialization walks the slots in index order, so the client
			/// always receives actions grouped by type in enum order, not in the order they were
			/// added.
			/// </summary>
			private const int INITIAL_ACTION_CAPACITY = 8;

			// list of actions. The array is only allocated when the first action is added to the actions.
			// each message is an object in a list. usually, per type of action, there is only one
			// action available, so it is stored directly as the object.For actions with more than 1
			// message, the object is converted to a List<object>.
			private object[] actions = new object[ActionTypeCount];
			private static readonly object Empty = new object();

			/// <summary>
			/// Count of actions collected in the list.
			/// </summary>
			internal int Count;

			public ResponseActions()
			{
			}
			/// <summary>
			/// Clears all the actions.
			/// </summary>
			internal void Clear()
			{
				lock (this)
				{
					this.Count = 0;
					// A fresh array is allocated rather than cleared in place, so an array already
					// handed out through Find keeps its old contents.
					this.actions = new object[ResponseManager.ActionTypeCount];
				}
			}

			/// <summary>
			/// Adds new action to the collection.
			/// </summary>
			/// <param name="type"></param>
			/// <param name="data"></param>
			internal void Add(ResponseManager.ActionType type, object data)
			{
				lock (this)
				{
					this.Count++;
					// Null data is replaced by a shared sentinel so that a slot holding an action
					// without data is still non-null and gets serialized as {"type":n} without a
					// "data" member.
					data = data ?? Empty;

					int index = (int)type;
					var value = this.actions[index];
					if (value is List<object>)
					{
						((List<object>)value).Add(data);
					}
					else if (value != null)
					{
						// A second action of the same type either replaces the first or turns the
						// slot into a list. For example, two Eval actions become one slot holding
						// a list of both, serialized as a single JSON array under "data".
						switch (type)
						{
							// we can merge Data items.
							case ResponseManager.ActionType.Data:
								// Data actions are not accumulated: the last one added wins, while
								// Count still increases for each call.
								this.actions[index] = data;
								break;

							default:
								// convert to a list in case multiple actions of the same type are added to it.
								var oldValue = this.actions[index];
								this.actions[index] = value = new List<object>(INITIAL_ACTION_CAPACITY);
								((List<object>)value).Add(oldValue);
								((List<object>)value).Add(data);
								break;
						}
					}
					else
						this.actions[index] = data;
				}
			}

			/// <summary>
			/// Finds an existing action of a given type.
			/// </summary>
			/// <param name="type"></param>
			/// <returns></returns>
			internal object Find(ResponseManager.ActionType type)
			{
				return this.actions[(int)type];
			}

			bool IWisejSerializable.Serialize(TextWriter writer, WisejSerializerOptions options)
			{
				lock (this)
				{
					// Output shape example: [{"type":1,"data":{...}},{"type":8}] for an Init
					// action followed by a KeepAliveResponse without data.
					writer.Write('[');
					bool first = true;
					for (int i = 0, loop = this.actions.Length; i < loop; i++)
					{
						var data = this.actions[i];
						if (data != null)
						{
							if (!first)
								writer.Write(',');
							first = false;

							writer.Write("{\"type\":");
							writer.Write(i);
							// The sentinel is compared by reference, so an action added with null
							// data carries only its type. A list slot is serialized as a JSON
							// array.
							if (data != Empty)
							{
								writer.Write(",\"data\":");
								writer.Write(WisejSerializer.Serialize(data, options));
							}
							writer.Write('}');
						}
					}
					writer.Write(']');
					return true;
				}
			}
		}
	}
}

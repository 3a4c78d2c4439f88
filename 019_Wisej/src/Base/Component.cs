namespace Wisej.Base {

    using Wisej.Core;
    using System;
    using System.ComponentModel;

    /// <summary>
    ///     Defines an object used to host components whose
    ///     client-side code must be isolated from the execution
    ///     context of the application.
    /// </summary>
    [ToolboxItem(false)]
    public class Component : IDisposable, IWisejComponent, IWisejSerializable {

        #region Fields

        /// <summary>
        /// Bit flags for this instance, read and written through GetState and SetState; the high
        /// five bits are the STATE_ constants.
        /// </summary>
        uint state;

        internal const uint STATE_INCLIENTEVENT = 0x08000000;
        internal const uint STATE_DESIGNMODE = 0x10000000;
        internal const uint STATE_EMBEDDED = 0x20000000;
        internal const uint STATE_DISPOSED = 0x40000000;
        internal const uint STATE_ISDIRTY = 0x80000000;

        object _userData;

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of this class.
        /// </summary>
        public Component() : this(false) {
        }

        /// <summary>
        ///     Initializes a new instance of this class.
        /// </summary>
        public Component(bool embedded) {

            // The embedded flag is set before registering so that the IsDirty assignment below
            // already knows not to dirty the session.
            SetState(STATE_EMBEDDED, embedded);

            // register the component with the managers.
            ComponentManager.Register(this);

            ((IWisejComponent)this).IsNew = true;
            ((IWisejComponent)this).IsDirty = true;
        }

        /// <summary>
        ///     Finalizes this instance.
        /// </summary>
        ~Component() {
            // The finalizer passes false, so the Disposed event is not raised from the finalizer
            // thread.
            Dispose(false);
        }

        #endregion

        #region Events

        /// <summary>
        ///     Occurs when this component is disposed.
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [SRCategory("CatBehavior")]
        [SRDescription("ComponentDisposedDescr")]
        public event EventHandler Disposed;

        #endregion

        #region String

        string IWisejComponent.Id {
            get;
            set;
        }

        int IWisejComponent.Handle {
            get;
            set;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        System.Drawing.Rectangle IWisejComponent.DesignRect {
            get {
                // A rectangle stored in UserData is returned; when none is stored, Rectangle.Empty
                // is returned.
                return UserData.DesignRect ?? System.Drawing.Rectangle.Empty;
            }
            set {
                UserData.DesignRect = value;
            }
        }

        /// <summary>
        ///     Gets an object that provides access to data that is dynamically
        ///     added to this instance.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public dynamic UserData => _userData ?? (_userData = new DynamicObject());

        bool IWisejComponent.DesignMode {
            get {
                return GetState(STATE_DESIGNMODE);
            }
            set {
                SetState(STATE_DESIGNMODE, value);
            }
        }

        dynamic IWisejComponent.Configuration {
            get;
            set;
        }
        #endregion

        #region Methods

        /// <summary>
        ///     Gets a value that indicates if the component is 
        ///     disposed and no longer operational.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDisposed {
            get {
                return GetState(STATE_DISPOSED);
            }
            set {
                var disposed = GetState(STATE_DISPOSED);

                // reset the dirty flag.
                SetState(STATE_ISDIRTY, false);

                SetState(STATE_DISPOSED, value);

                // Only the first transition from live to disposed notifies
                // ComponentManager.SetDisposed; setting true again, or setting false, never calls
                // it.
                if (value && !disposed)
                    ComponentManager.SetDisposed(this);
            }
        }

        /// <summary>
        ///     Disposes this instace.
        /// </summary>
        public void Dispose() {
            this.Dispose(true);
            // The finalizer is skipped once Dispose has run, since there is nothing left for it to
            // do.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Disposes this instance.
        /// </summary>
        protected virtual void Dispose(bool disposing) {

            // already disposed.
            if (IsDisposed)
                return;

            // dispose the resources.
            ApplicationBase.RunInContext(this, () => {
                IsDisposed = true;

                // Disposed is raised only on an explicit Dispose, never from the finalizer.
                if (disposing && this.Disposed != null) {
                    this.Disposed(this, EventArgs.Empty);
                }
            });
        }

        bool IWisejSerializable.Serialize(System.IO.TextWriter writer, WisejSerializerOptions options) {
            // The component serializes as its Id wrapped in double quotes, for example "id_12",
            // not as its properties.
            writer.Write('"');
            writer.Write(((IWisejComponent)this).Id);
            writer.Write('"');
            return true;
        }

        object IWisejComponent.Session {
            get; set;
        }

        bool IWisejComponent.IsDirty {
            get {
                // A disposed component reads as clean even if its dirty bit is still set.
                return GetState(STATE_ISDIRTY) && !GetState(STATE_DISPOSED);
            }
            set {
                // Once disposed, the dirty flag can no longer be set or cleared through this
                // property.
                if (!GetState(STATE_DISPOSED)) {
                    var isDirty = GetState(STATE_ISDIRTY);
                    var embedded = GetState(STATE_EMBEDDED);
                    SetState(STATE_ISDIRTY, value);

                    // embedded components don't dirty the session.
                    if (value && !isDirty && !embedded)
                        ComponentManager.SetDirty( this);
                }
            }
        }

        bool IWisejComponent.IsNew {
            get {
                var self = (IWisejComponent)this;
                // A component counts as new until a configuration is assigned; setting IsNew to
                // true clears the configuration so the next cycle renders it again, while setting
                // false changes nothing.
                return self.Configuration == null && !self.IsDisposed;
            }
            set {
                if (value)
                    ((IWisejComponent)this).Configuration = null;
            }
        }

        bool IWisejComponent.IsTopLevel {
            get {
                return false;
            }
        }

		internal bool GetState(uint flag) {
			return (state & flag) != 0;
		}

		internal void SetState(uint flag, bool value) {
			state = value ? (state | flag) : (state & ~flag);
		}

		#endregion

		#region Scripting

		/// <summary>
		/// Evaluates a JavaScript expression in the context of this component.
		/// </summary>
		/// <param name="javaScript">JavaScript expression or statement to evaluate.</param>
		public void Eval(string javaScript) {
			if (String.IsNullOrEmpty(javaScript))
				throw new ArgumentNullException(nameof(javaScript));

			this.Eval(javaScript, null);
		}

		/// <summary>
		/// Evaluates a JavaScript expression in the context of this component and returns a result through a callback function.
		/// </summary>
		/// <param name="javaScript">JavaScript expression or statement.</param>
		/// <param name="callback">Callback action that executes after the javascript has completed on the client.</param>
		public void Eval(string javaScript, Action<object> callback) {
			// The callback is forwarded to the manager, which invokes it with the result.
			if (String.IsNullOrEmpty(javaScript))
				throw new ArgumentNullException(nameof(javaScript));

			ComponentManager.RegisterClientScript(this, javaScript, callback);
		}

		/// <summary>
		/// Evaluates a JavaScript expression in the context of this component and returns a result asynchronously.
		/// </summary>
		/// <param name="javaScript">JavaScript expression or statement to evaluate.</param>
		/// <returns>The result of the JavaScript expression as an object.</returns>
		public System.Threading.Tasks.Task<object> EvalAsync(string javaScript) {
			if (String.IsNullOrEmpty(javaScript))
				throw new ArgumentNullException("javaScript");

			// The task completes only when the callback passed to Eval is invoked.
			var tcs = new System.Threading.Tasks.TaskCompletionSource<object>();
			// A result that is an Exception faults the task; any other value, including null,
			// completes it.
			this.Eval(javaScript, result => {
				if (result is Exception)
					tcs.SetException((Exception)result);
				else
					tcs.SetResult(result);
			});

			return tcs.Task;
		}

		/// <summary>
		/// Calls a JavaScript function in the context of this component.
		/// </summary>
        /// <param name="function">JavaScript function name, including the complete object hierarchy to the function.</param>
        /// <param name="args">Array of objects to pass to the javascript function as parameters.</param>
		public void Call(string function, params object[] args) {
			if (String.IsNullOrEmpty(function))
				throw new ArgumentNullException(nameof(function));

			this.Call(function, null, args);
		}

		/// <summary>
		/// Calls a JavaScript function in the context of this component and returns a result
		/// through a callback function.
		/// </summary>
        /// <param name="function">JavaScript function name, including the complete object hierarchy to the function.</param>
        /// <param name="callback">Callback action that executes after the function execution completes.</param>
        /// <param name="args">Array of objects to pass to the javascript function as parameters.</param>
		public void Call(string function, Action<object> callback, object[] args) {
			if (String.IsNullOrEmpty(function))
				throw new ArgumentNullException(nameof(function));

			// The false argument is passed unchanged to the manager for every call made through
			// this overload.
			ComponentManager.RegisterClientFunction(this, function, callback, args, false);
		}

		/// <summary>
		/// Calls a JavaScript function in the context of this component and returns a result asynchronously.
		/// </summary>
        /// <param name="function">JavaScript function name, including the complete object hierarchy to the function.</param>
        /// <param name="args">Array of objects to pass to the javascript function as parameters.</param>
		public System.Threading.Tasks.Task<object> CallAsync(string function, params object[] args) {
			if (String.IsNullOrEmpty(function))
				throw new ArgumentNullException(nameof(function));

			var tcs = new System.Threading.Tasks.TaskCompletionSource<object>();
			// An Exception result faults the task; anything else is the task's result.
			this.Call(function, result => {
				if (result is Exception)
					tcs.SetException((Exception)result);
				else
					tcs.SetResult(result);
			}, args);

			return tcs.Task;
		}

        #endregion

        #region Wisej

        /// <summary>
        /// Called during the main update cycle to collect all the properties that require
        /// updates on the client.
        /// </summary>
        /// <param name="list"></param>
        protected virtual void OnAddReferences(System.Collections.IList list) {
        }

        /// <summary>
        /// Called during the main update cycle.
        /// </summary>
        /// <param name="state"></param>
        protected virtual void OnWebUpdate(dynamic state) {
        }

        /// <summary>
        /// Called during the main update cycle to render the controls for the first time.
        /// </summary>
        /// <param name="config"></param>
        protected virtual void OnWebRender(dynamic config) {
            var self = (IWisejComponent)this;

            // base the id of the component on the global id that is being assigned 
            // by the ComponentManager.
            config.id = self.Id;
        }

        protected virtual void OnWebEvent(WisejEventArgs e) {
        }

        void IWisejComponent.Reference(System.Collections.IList list) {
            this.OnAddReferences(list);
        }

        void IWisejComponent.UpdateWidget() {
            this.Update();
        }

        event EventHandler IWisejComponent.Updated {
            // This component never raises Updated; handlers added through the interface are
            // discarded.
            add {}
            remove {}
        }

        void IWisejComponent.UpdateComponent(dynamic state) {
            OnWebUpdate(state);
        }

        void IWisejComponent.Render(dynamic config) {
            OnWebRender(config);
        }

        void IWisejComponent.Event(WisejEventArgs e) {
            // InClientEvent is true only while OnWebEvent runs; the finally block clears it even
            // when the handler throws.
            SetState(STATE_INCLIENTEVENT, true);
            try {
				OnWebEvent(e);
			} finally {
                SetState(STATE_INCLIENTEVENT, false);
			}
		}

		/// <summary>
		/// Updates the client side after making changes in server side code.
		/// </summary>
		public virtual void Update() {
            // mark this instance always dirty.
            ((IWisejComponent)this).IsDirty = true;
		}

		/// <summary>
		/// Updates the client side after making changes in server side code.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected void Update(string property) {
			var self = (IWisejComponent)this;

			// Removing the property from the stored configuration forces it to be sent again on
			// the next update; with no configuration, the whole component is rendered anyway.
			if (self.Configuration != null)
				self.Configuration.Delete(property);

            Update();
		}

		/// <summary>
		/// Lets derived code tell whether a change comes from a client event being handled.
		/// </summary>
		protected internal bool InClientEvent {
			get { return GetState(STATE_INCLIENTEVENT); }
		}
		#endregion
	}
}

using System;
using Wisej.Core;
using Wisej.Web;
using System.IO;
using Wisej.Base;
using Microsoft.AspNetCore.Hosting;
using System.Threading.Tasks;
using System.Collections;
using System.Web;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Wisej.Base
{
	/// <summary>
	/// Provides the common implementation for all components in Wisej.Framework.
	/// </summary>
	[ApiCategory("General")]
	[ToolboxItem(false)]
	public class Component : IDisposable, IWisejComponent, IWisejSerializable
	{
		internal Wisej.Core.BitState32 state;

		/// <summary>
		/// These flags occupy the top five bits of the 32-bit state.
		/// </summary>
		internal const uint STATE_INCLIENTEVENT = 0x08000000;
		internal const uint STATE_DESIGNMODE = 0x10000000;
		internal const uint STATE_EMBEDDED = 0x20000000;
		internal const uint STATE_DISPOSED = 0x40000000;
		internal const uint STATE_ISDIRTY = 0x80000000;

		private dynamic _userData;

		public Component() : this(false) { }
		public Component(bool embedded)
		{
			// Set before anything else, because the IsDirty setter below reads this bit.
			this.state[STATE_EMBEDDED] = embedded;

			// Registration comes before IsDirty is set, because setting it passes the component to
			// ComponentManager.SetDirty.
			ComponentManager.Register(this);

			((IWisejComponent)this).IsNew = true;
			((IWisejComponent)this).IsDirty = true;
		}

		~Component()
		{
			this.Dispose(false);
		}

		/// <summary>
		/// Occurs when the component is disposed by a call to the <see cref="Dispose()" /> method.
		/// </summary>
		[Browsable(true)]
		[SRCategory("CatBehavior")]
		[SRDescription("ComponentDisposedDescr")]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler Disposed;

		protected internal bool InClientEvent {
			get { return state[STATE_INCLIENTEVENT]; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public dynamic UserData
		{
			// UserData is created lazily on first access.
			get { return _userData ?? (_userData = new DynamicObject()); }
		}

		[Browsable(false)]
		public bool HasUserData
		{
			// Checking the field first lets HasUserData answer without creating the object.
			get { return _userData != null && ((DynamicObject)UserData).Count > 0; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public bool IsDisposed
		{
			get { return state[STATE_DISPOSED]; }
			set
			{
				var disposed = state[STATE_DISPOSED];

				// Disposing clears the dirty bit first, so a pending update is dropped.
				// SetDisposed runs only on the first false-to-true transition, so setting the flag
				// again has no further effect.
				state[STATE_ISDIRTY] = false;
				state[STATE_DISPOSED] = value;

				if (value && !disposed)
					ComponentManager.SetDisposed(this);
			}
		}

		/// <summary>
		/// Disposes the component.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// Finalization is suppressed once disposal has run.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes the component.
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			// The early return makes repeated Dispose calls, including the finalizer after an
			// explicit Dispose, do nothing.
			if (this.IsDisposed)
				return;

			Wisej.Web.Application.RunInContext((IWisejComponent)this, () =>
			{
				((IWisejComponent)this).IsDisposed = true;

				// Disposed is raised only on the explicit path, never from the finalizer.
				if (disposing && Disposed != null)
					Disposed(this, EventArgs.Empty);
			});
		}

		/// <summary>
		/// Recreates the widget from scratch.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual void Recreate()
		{
			IWisejComponent i = this;

			// A new or disposed component has nothing to recreate.
			if (i.IsNew)
				return;

			if (i.IsDisposed)
				return;

			// This drops the stored configuration, so the component counts as new again.
			// UpdateWidget then marks it dirty.
			i.IsNew = true;
			i.UpdateWidget();
		}

		public virtual void Update()
		{
			((IWisejComponent)this).IsDirty = true;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public void Update(string property)
		{
			IWisejComponent i = this;

			// Removing the key from the stored configuration means that property is no longer
			// recorded there before the component is marked dirty.
			if (i.Configuration != null)
				i.Configuration.Delete(property);

			this.Update();
		}

		/// <summary>
		/// Updates the value of a custom state property on the widget.
		/// </summary>
		/// <param name="name">Name of the property</param>
		/// <param name="value">Value for the property.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal void UpdateState(string name, object value)
		{
			IWisejComponent i = this;

			if (i.Configuration != null)
				i.Configuration[name] = value;
		}

		/// <summary>
		/// Allows the execution of a javascript code that runs after the UI completes all
		/// pending updates.  
		/// 
		/// Warning: this method should not be used to execute Wisej client-side javascript API(s),
		/// only use to set plain DOM properties or call javascript methods directly on the DOM.
		/// </summary>
		/// <param name="javaScript">JavaScript that executes on the Wisej client.</param>
		public void Eval(string javaScript)
		{
			// An empty string is rejected the same way as null.
			if (string.IsNullOrEmpty(javaScript))
				throw new ArgumentNullException("javaScript");

			this.Eval(javaScript, null);
		}

		/// <summary>
		/// Allows the execution of a javascript code.
		/// 
		/// WARNING: 
		/// The method does not guarantee the order of execution of JavaScript methods that are
		/// registered via the <see cref="Eval(string)" /> and <see cref="Eval(string, Action{object})"/> methods because 
		/// the client downloads, queues, and runs them asynchronously.
		/// </summary>
		/// <param name="javaScript">JavaScript that executes on the Wisej client.</param>
		/// <param name="callback">Action that is called on the server when the JavaScript finishes executing.</param>
		public void Eval(string javaScript, Action<object> callback)
		{
			if (string.IsNullOrEmpty(javaScript))
				throw new ArgumentNullException("javaScript");

			ComponentManager.RegisterClientScript(this, javaScript, callback);
		}

		/// <summary>
		/// Allows the execution of a javascript code that runs after the UI completes all
		/// pending updates.  
		/// 
		/// Warning: this method should not be used to execute Wisej client-side javascript API(s),
		/// only use to set plain DOM properties or call javascript methods directly on the DOM.
		/// </summary>
		/// <param name="javaScript">JavaScript that executes on the Wisej client.</param>
		/// <returns>The result of running the JavaScript on the client.</returns>
		/// <exception cref="ArgumentNullException"/>
		public Task<object> EvalAsync(string javaScript)
		{
			if (string.IsNullOrEmpty(javaScript))
				throw new ArgumentNullException("javaScript");

			var tcs = new TaskCompletionSource<object>();

			this.Eval(javaScript, (result) =>
			{
				// A callback result that is an Exception faults the task, so awaiting it rethrows.
				// Any other value, including null, completes the task normally.
				if (result is Exception)
					tcs.SetException((Exception)result);
				else
					tcs.SetResult(result);
			});

			return tcs.Task;
		}

		public void Call(string function, params object[] args)
		{
			if (string.IsNullOrEmpty(function))
				throw new ArgumentNullException("function");

			this.Call(function, null, args);
		}

		public void Call(string function, System.Action<object> callback, object[] args)
		{
			if (string.IsNullOrEmpty(function))
				throw new ArgumentNullException("function");

			ComponentManager.RegisterClientFunction(this, function, callback, args, false);
		}

		public Task<object> CallAsync(string function, params object[] args)
		{
			if (string.IsNullOrEmpty(function))
				throw new ArgumentNullException("function");

			var tcs = new TaskCompletionSource<object>();

			this.Call(function, (result) =>
			{
				// The same rule applies as in EvalAsync: an Exception result faults the task.
				if (result is Exception)
					tcs.SetException((Exception)result);
				else
					tcs.SetResult(result);
			}, args);

			return tcs.Task;
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static Component FromHandle(IntPtr handle)
		{
			long h = (long)handle;

			// Handles above int.MaxValue return null rather than being truncated by the cast. For
			// example, 0x100000000 would otherwise become 0.
			if (h > int.MaxValue)
				return null;

			return ComponentManager.GetComponent((int)h) as Component;
		}

		internal bool GetState(uint flag) {
			return state[flag];
		}

		internal void SetState(uint flag, bool value) {
			state[flag] = value;
		}

		#region IWisejComponent

		#region Id

		string IWisejComponent.Id
		{
			get;
			set;
		}

		#endregion

		#region Handle

		int IWisejComponent.Handle
		{
			get;
			set;
		}

		#endregion

		#region Filter

		Func<IWisejComponent, object, string, object> IWisejComponent.Filter
		{
			get;
			set;
		}

		#endregion

		#region DesignRect

		[Browsable(false)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		System.Drawing.Rectangle IWisejComponent.DesignRect
		{
			// Stored in UserData, with Rectangle.Empty returned when no value was set. Reading it
			// creates UserData.
			get { return UserData.DesignRect ?? System.Drawing.Rectangle.Empty; }
			set { UserData.DesignRect = value; }
		}

		#endregion

		#region IsNew

		bool IWisejComponent.IsNew
		{
			// A component is new exactly while it has no stored configuration and is not disposed.
			// Setting true discards the configuration; setting false does nothing.
			get { return ((IWisejComponent)this).Configuration == null && !((IWisejComponent)this).IsDisposed; }
			set
			{
				if (value)
					((IWisejComponent)this).Configuration = null;
			}
		}

		#endregion

		#region IsTopLevel

		bool IWisejComponent.IsTopLevel
		{
			get { return false; }
		}

		#endregion

		#region Session

		object IWisejComponent.Session
		{
			get;
			set;
		}

		#endregion

		#region IsDirty

		bool IWisejComponent.IsDirty
		{
			// A disposed component never reads as dirty, whatever the stored bit says.
			get { return state[STATE_ISDIRTY] && !state[STATE_DISPOSED]; }
			set
			{
				if (!state[STATE_DISPOSED])
				{
					var dirty = state[STATE_ISDIRTY];
					var embedded = state[STATE_EMBEDDED];

					state[STATE_ISDIRTY] = value;

					// The manager is notified only on the clean-to-dirty transition, so repeated
					// updates queue the component once. Embedded components set the bit but are
					// never handed to SetDirty.
					if (value && !dirty && !embedded)
						ComponentManager.SetDirty(this);
				}
			}
		}

		#endregion

		#region Locked

		bool IWisejComponent.Locked
		{
			get { return false; }
			set { }
		}

		#endregion 

		#region DesignMode

		bool IWisejComponent.DesignMode
		{
			get { return state[STATE_DESIGNMODE]; }
			set { state[STATE_DESIGNMODE] = value; }
		}

		#endregion 

		#region Configuration

		dynamic IWisejComponent.Configuration { get; set; }

		#endregion 

		void IWisejComponent.Reference(System.Collections.IList list)
		{
			this.OnAddReferences(list);
		}

		void IWisejComponent.UpdateWidget()
		{
			this.Update();
		}

		event EventHandler IWisejComponent.Updated
		{
			add { }
			remove { }
		}

		protected virtual void OnAddReferences(System.Collections.IList list)
		{
		}

		void IWisejComponent.UpdateComponent(dynamic state)
		{
			this.OnWebUpdate(state);
		}

		void IWisejComponent.Render(dynamic config)
		{
			this.OnWebRender(config);

			// The filter runs after OnWebRender, so it sees and may alter the fully built
			// configuration.
			this.InvokeFilter(config, "Render");
		}

		protected virtual void OnWebRender(dynamic config)
		{
			IWisejComponent i = this;

			// Subclasses that override this should call the base so that config.id is always sent.
			config.id = i.Id;
		}

		protected virtual void OnWebUpdate(dynamic state)
		{
		}

		void IWisejComponent.Event(WisejEventArgs e)
		{
			// The flag is reset in finally, so an exception thrown by OnWebEvent cannot leave
			// InClientEvent stuck on true.
			this.state[STATE_INCLIENTEVENT] = true;
			try
			{
				this.OnWebEvent(e);
			}
			finally
			{
				this.state[STATE_INCLIENTEVENT] = false;
			}
		}

		protected virtual void OnWebEvent(WisejEventArgs e)
		{
		}

		protected object InvokeFilter(object data, string type)
		{
			var filter = ((IWisejComponent)this).Filter;
			if (filter == null)
				return data;

			return filter(this, data, type);
		}

		bool IWisejSerializable.Serialize(TextWriter writer, WisejSerializerOptions options)
		{
			// The component serializes as its Id wrapped in double quotes.
			writer.Write('"');
			writer.Write(((IWisejComponent)this).Id);
			writer.Write('"');

			return true;
		}

		#endregion
	}
}

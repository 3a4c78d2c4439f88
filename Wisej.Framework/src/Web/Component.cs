using System;
using System.Collections.Generic;
using System.ComponentModel;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Implements a generic client-side non-visual component.
	/// </summary>
	[ToolboxItem(false), ToolboxItemFilter("Wisej.Web", ToolboxItemFilterType.Require)]
	public class Component : Wisej.Base.Component, IComponent, IWisejComponent {

		private EventHandlerList _events;
		private ISite _site;

		public Component() {
		}

		public Component(bool embedded) : base(embedded) {
		}

		/// <summary>
		/// Created lazily on first access, so a component with no handlers never allocates the
		/// list.
		/// </summary>
		protected EventHandlerList Events {
			get {
				if (this._events == null)
					this._events = new EventHandlerList();

				return this._events;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected new void AddHandler(object key, Delegate handler) {
			this.Events.AddHandler(key, handler);
			// Every handler change, including removing one that was never added, triggers an
			// Update and so raises Updated.
			Update();
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected new void RemoveHandler(object key, Delegate handler) {
			this.Events.RemoveHandler(key, handler);
			Update();
		}

		/// <summary>
		/// Releases all resources used by this <see cref="Component"/>
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing) {
			// Removing the component from its site's container happens only when disposing managed
			// state, and before the base class releases anything.
			if (disposing && _site != null && _site.Container != null)
				_site.Container.Remove(this);

			base.Dispose(disposing);
		}

		/// <summary>
		/// Notifies the element that the configuration has changed.
		/// </summary>
		public override void Update() {
			base.Update();

			// Handlers are looked up under "IWisejComponent.Updated"; a different key here would
			// leave Updated subscribers never called.
			var handler = Events["IWisejComponent.Updated"] as EventHandler;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Gets or sets the <see cref="ISite"/> of the <see cref="Component"/>.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual ISite Site {
			get {
				return this._site;
			}
			set {
				// DesignMode is derived from the new site; a null site turns design mode off.
				this._site = value;
				((IWisejComponent)this).DesignMode = (value != null && value.DesignMode);
			}
		}

		/// <summary>
		/// Gets whether the <see cref="Component"/>
		/// is running in designer mode.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected bool DesignMode {
			get {
				return (_site != null && _site.DesignMode);
			}
		}

		/// <summary>
		/// Returns the name of a component: the designer site name, when there is one, wins over
		/// (and is copied into) the stored <paramref name="name"/>.
		/// </summary>
		internal static string GetComponentName(IComponent component, ref string name) {
			var site = component.Site;
			if (site != null && !string.IsNullOrEmpty(site.Name))
				name = site.Name;

			return name ?? string.Empty;
		}

		/// <summary>
		/// Stores a new name (null is stored as an empty string) and renames the designer site;
		/// returns true when the name changed.
		/// </summary>
		internal static bool SetComponentName(IComponent component, string value, ref string name) {
			value = value ?? string.Empty;
			if (name == value)
				return false;

			name = value;

			var site = component.Site;
			if (site != null)
				site.Name = value;

			return true;
		}

		#region IWisejComponent

		void IWisejComponent.UpdateWidget() {
			this.Update();
		}

		/// <summary>
		/// The Updated handlers sit in Events under the same string key Update reads, but these
		/// accessors call Events directly, so subscribing never triggers an Update.
		/// </summary>
		event EventHandler IWisejComponent.Updated {
			add { this.Events.AddHandler("IWisejComponent.Updated", value); }
			remove { this.Events.RemoveHandler("IWisejComponent.Updated", value); }
		}

		#endregion

		#region IComponent

		event EventHandler System.ComponentModel.IComponent.Disposed {
			add { base.Disposed += value; }
			remove { base.Disposed -= value; }
		}

		#endregion
	}
}

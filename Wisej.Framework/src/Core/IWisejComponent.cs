using System;
using System.Collections;
using System.Drawing;

namespace Wisej.Core
{
	/// <summary>
	/// Interface implemented by all the components that are rendered on the client
	/// and managed by the <see cref="ComponentManager"/>.
	/// </summary>
	public interface IWisejComponent
	{
		/// <summary>
		/// Unique id of the component, assigned when the component is registered.
		/// </summary>
		string Id { get; set; }

		/// <summary>
		/// Numeric handle of the component, assigned when the component is registered.
		/// </summary>
		int Handle { get; set; }

		/// <summary>
		/// True while the component has not been rendered yet; setting true discards the
		/// last rendered configuration so the component is created again.
		/// </summary>
		bool IsNew { get; set; }

		/// <summary>
		/// True when the component has pending changes to send to the client.
		/// </summary>
		bool IsDirty { get; set; }

		/// <summary>
		/// True when the component has been disposed.
		/// </summary>
		bool IsDisposed { get; set; }

		/// <summary>
		/// True when the component is hosted by the designer.
		/// </summary>
		bool DesignMode { get; set; }

		/// <summary>
		/// The session that owns the component.
		/// </summary>
		object Session { get; set; }

		/// <summary>
		/// The configuration sent to the client with the last render.
		/// </summary>
		dynamic Configuration { get; set; }

		/// <summary>
		/// True while updates to the client are suspended.
		/// </summary>
		bool Locked { get; set; }

		/// <summary>
		/// Optional filter called with the component, the data and the operation name
		/// (e.g. "Render"); returns the data to use.
		/// </summary>
		Func<IWisejComponent, object, string, object> Filter { get; set; }

		/// <summary>
		/// Rectangle of the component in the designer view.
		/// </summary>
		Rectangle DesignRect { get; set; }

		/// <summary>
		/// True when the component is a top-level component.
		/// </summary>
		bool IsTopLevel { get; }

		/// <summary>
		/// Fired after the component has been updated from the client.
		/// </summary>
		event EventHandler Updated;

		/// <summary>
		/// Marks the widget for an update.
		/// </summary>
		void UpdateWidget();

		/// <summary>
		/// Applies the state received from the client.
		/// </summary>
		void UpdateComponent(dynamic state);

		/// <summary>
		/// Builds the configuration sent to the client.
		/// </summary>
		void Render(dynamic config);

		/// <summary>
		/// Processes an event received from the client.
		/// </summary>
		void Event(WisejEventArgs e);

		/// <summary>
		/// Adds the referenced components that must be rendered with this component.
		/// </summary>
		void Reference(IList list);
	}
}

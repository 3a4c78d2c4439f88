using System;
using System.ComponentModel;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a control and provides client-based access to Web technologies.
	/// </summary>
	public partial class Control : ControlBase, IWisejControl, IWisejComponent, IDisposable, IComponent, ISynchronizeInvoke, IBindableComponent, System.Windows.Forms.IBindableComponent, IWisejSerializable, IHasPropertyStore, IHasResponsiveProfiles, IDropTarget
	{
		/// <summary>
		/// The store of the optional property values (CssClass, CssStyle, States, ClientEvents, InitScript).
		/// </summary>
		PropertyStore IHasPropertyStore.Properties { get; set; }
	}
}

using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web;
using Wisej.Base;
using Wisej.Design;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Audio player control.
	/// </summary>
	[ApiCategory("Media")]
	[ToolboxItem(true)]
	public class Audio : Media, IWisejControl {

		/// <summary>
		/// Constructor.
		/// </summary>
		public Audio() {
			// The control is created in the constructor, so a new Audio is ready before it is
			// added to a parent.
			this.CreateControl();
		}

		/// <summary>
		/// Gets the appearance style of the control.
		/// </summary>
		string IWisejControl.AppearanceKey {
			get {
				return AppearanceKey ?? "widget";
			}
		}

		/// <summary>
		/// Serializes the object when rendering to the client.
		/// </summary>
		protected override void OnWebRender(dynamic config) {
			// The base writes the shared media settings first; this only sets the client class
			// name, since Audio adds no properties of its own.
			base.OnWebRender((object)config);
			config.className = "wisej.web.Audio";
		}
	}
}

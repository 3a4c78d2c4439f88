using System.ComponentModel;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Represents an audio control.
	/// </summary>
	[ToolboxItem(true)]
	public class Audio : Media, IWisejControl {

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public Audio() {
			// Created in the constructor, unlike Video, which has no constructor of its own here.
			this.CreateControl();
		}

		#endregion

		#region IWisejControl

		/// <summary>
		/// Gets the widget's factory key in the runtime widget mapper.  
		/// When the AppearanceKey is not set it defaults to "widget".
		/// </summary>
		string IWisejControl.AppearanceKey {
			// A null AppearanceKey falls back to the shared "widget" factory key.
			get { return AppearanceKey ?? "widget"; }
		}

		#endregion

		#region Properties Overrides

		/// <summary>
		/// Renders the client widget's configuration.
		/// </summary>
		protected override void OnWebRender(dynamic config) {
			base.OnWebRender(config);

			// Set after the base call so this class name replaces whatever the base wrote.
			config.className = "wisej.web.Audio";			
		}

		#endregion
	}
}

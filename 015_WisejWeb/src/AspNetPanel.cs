using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;
using Wisej.Core.Design;

namespace Wisej.Web {

	/// <summary>
	/// Represents a <see cref="ContainerControl"/> that hosts an ASP.NET web form.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(AspNetPanel))]
	public class AspNetPanel : IFramePanel {
		/// <summary>
		/// Query-string key that carries the panel handle. AspNetPanelExtensions reads it to find
		/// this panel again.
		/// </summary>
		internal const string WISEJ_ID = "_wisej_id";

		/// <summary>
		/// Gets or sets the URL of the web page to display.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Url {
			// The getter adds the session id and this panel's handle to the configured page URL.
			// For example, "Page.aspx?x=1" becomes "Page.aspx?x=1&sid=<id>&_wisej_id=<handle>".
			get {
				string url = base.Url;

				// add the current client session id and the panel id.
				url += (url.Contains("?") ? "&" : "?") + "sid=" + ApplicationBase.SessionId + "&" + WISEJ_ID + "=" + base.Handle.ToString();

				return url;
			}
			set {
				base.Url = value;
			}
		}

		/// <summary>
		/// Gets or sets the ASPX page to display.
		/// </summary>
		[DefaultValue("")]
		[DesignerActionList]
		[SRDescription("AspNetPanelPageSourceDescr")]
		[Editor("Wisej.Web.Design.AspNetFileSourceEditor, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public string PageSource {
			// Returns the raw URL without the sid and panel-id parameters that the Url getter
			// appends.
			get {
				return base.Url;
			}
			set {
				base.Url = value;
			}
		}

		/// <summary>
		/// Serializes the object as a json object to be sent to the client.
		/// </summary>
		protected override void OnWebRender(dynamic config) {
			base.OnWebRender(config);

			// The icon and source label are sent only at design time. When no page is set, the
			// label shows the "none" text instead of an empty string.
			if (((IWisejComponent)this).DesignMode) {
				config.designIcon = GetDesignASPXIcon();
				config.source = string.IsNullOrEmpty(this.PageSource) ? SR.GetString(SR.toStringNone) : this.PageSource;
			}
		}

		private string GetDesignASPXIcon() {
			// Any failure to load the designer assembly or the image is ignored, and no icon is
			// sent.
			try {
				var type = Type.GetType("Wisej.Web.Design.PanelDesigner, Wisej.Web.Design");
				if (type != null) {
					// find the image.
					var path = ResourceManager.GetResourcePath("aspx-32.png", null, type.Assembly);

					if (!string.IsNullOrEmpty(path)) {
						// The image is disposed after it has been encoded to base64.
						using (var image = System.Drawing.Image.FromFile(path)) {
							return ResourceManager.GetImageBase64(image);
						}
					}
				}
			} catch {
				// ignore.
			}
			return null;
		}

	}
}

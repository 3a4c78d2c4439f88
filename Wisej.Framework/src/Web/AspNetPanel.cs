using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;
using Wisej.Design;

namespace Wisej.Web;

/// <summary>
/// Represents a Web forms <see cref="Panel"/>.
/// </summary>
[ToolboxItem(true)]
[ToolboxBitmap(typeof(AspNetPanel))]
[SRDescription(nameof(SR.DescriptionAspNetPanel))]
[ApiCategory("Content")]
public class AspNetPanel : IFramePanel {

	#region Class Interface

	/// <summary>
	/// Gets or sets the path to the ASPX file to load in the internal <see cref="Panel"/>.
	/// </summary>
	/// <value>
	/// A string, containing the URL of the ASPX page to open and display in the internal <see cref="Panel"/>.
	/// The default is string.Empty.
	/// </value>
	[Editor("Wisej.Design.AspNetFileSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[SRDescription(nameof(SR.AspNetPanelPageSourceDescr))]
	[DefaultValue("")]
	[DesignerActionList]
	public string PageSource {
		// Stores the raw source through base.Url, bypassing the overridden getter, so the designer
		// and serializer never see the session parameters.
		get { return base.Url; }
		set { base.Url = value; }
	}

	/// <summary>
	/// Gets or set the URL for this <see cref="AspNetPanel"/>.
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override string Url {
		get {
			string url = base.Url;

			// An empty source stays empty so no session parameters are sent to a blank frame.
			if (!string.IsNullOrEmpty(url)) {
				// Appends with "&" when the source already has a query string, otherwise starts
				// one with "?". For example "page.aspx?a=1" becomes
				// "page.aspx?a=1&sid=...&_wisej_id=...".
				url = url + (url.Contains("?") ? "&" : "?");
				url += "sid=" + Application.SessionId + "&" + AspNetPanel.WISEJ_ID + "=" + Handle.ToString();
			}

			return url;
		}
		set {
			base.Url = value;
		}
	}

	internal const string WISEJ_ID = "_wisej_id";

	#endregion

	#region Render

	/// <summary>
	/// Renders updates to the client.
	/// </summary>
	/// <param name="config">A PropertyStore object with the values of the modified properties.</param>
	protected override void OnWebRender(dynamic config) {
		base.OnWebRender((object)config);

		if (DesignMode) {
			config.designIcon = GetDesignASPXIcon();
			config.source = string.IsNullOrEmpty(PageSource) ? SR.GetString("toStringNone") : PageSource;
		}
	}

	/// <summary>
	/// Design time only; the design assembly may be absent, so any failure yields null and the
	/// panel shows no icon.
	/// </summary>
	string GetDesignASPXIcon() {
		try {
			var designType = System.Type.GetType("Wisej.Design.PanelDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171");
			if (designType != null) {
				var file = ResourceManager.GetResourcePath("aspx-32.png", null, designType.Assembly);
				if (!string.IsNullOrEmpty(file)) {
					// The image is disposed after encoding to release the file handle.
					using (var image = System.Drawing.Image.FromFile(file)) {
						return ResourceManager.GetImageBase64(image);
					}
				}
			}
		}
		catch { }
		return null;
	}

	#endregion
}

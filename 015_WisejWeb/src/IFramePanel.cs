using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Core;
using Wisej.Core.Design;

namespace Wisej.Web
{
	/// <summary>
	/// Defines a window that can be used to display a Web page from the browser on the client.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.WebBrowser))]
	[Designer("Wisej.Web.Design.ViewerControlDesigner, Wisej.Web.Design")]
	public class IFramePanel : Control, IWisejControl
	{
		private string _allow;
		private BorderStyle _borderStyle;
		private bool _scrollBars = true;
		private string _url = "";

		#region Events

		/// <summary>
		/// Occurs when the value of the IFramePanel.Url property changes.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("IFrameOnUrlChangedDescr")]
		public event EventHandler UrlChanged
		{
			add { AddHandler("UrlChanged", value); }
			remove { RemoveHandler("UrlChanged", value); }
		}

		/// <summary>
		/// Occurs when the document has completed loading.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("IFrameOnDocumentCompletedDescr")]
		public event EventHandler DocumentCompleted
		{
			add { AddHandler("DocumentCompleted", value); }
			remove { RemoveHandler("DocumentCompleted", value); }
		}
		
		/// <summary>
		/// Raises the UrlChanged event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable( EditorBrowsableState.Advanced)]
		protected virtual void OnUrlChanged(EventArgs e)
		{
			var handler = (EventHandler)Events["UrlChanged"];
			if (handler != null) handler(this, e);
		}

		/// <summary>
		/// Raises the DocumentCompleted event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnDocumentCompleted(EventArgs e)
		{
			var handler = (EventHandler)Events["DocumentCompleted"];
			if (handler != null) handler(this, e);
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets an optional list of permissions granted to the iframe.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory("CatBehavior")]
		[SRDescription("IFramePanelAllowDescr")]
		public string Allow
		{
			get { return _allow; }
			set
			{
				// An empty string is stored as null so that "" and null count as the same value
				// and never trip the creation check below.
				if (value == "")
					value = null;

				if (_allow != value)
				{
					// Allow can only change while the component is new or in the designer; once
					// the client frame exists, a different value throws. Setting the same value,
					// or "" when already null, returns before this check and never throws.
					if (!DesignMode && !((IWisejComponent)this).IsNew)
						throw new InvalidOperationException(Base.SR.GetString("CannotModifyAfterCreation", "Allow"));

					_allow = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the iframe will show a scrollbar or not
		/// </summary>
		[DesignerActionList]
		[DefaultValue(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("IFramePanelScrollBarsDescr")]
		public bool ScrollBars
		{
			get { return _scrollBars; }
			set
			{
				if (_scrollBars != value)
				{
					_scrollBars = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the URL to display in the IFrame.
		/// </summary>
		[DesignerActionList]
		[DefaultValue("")]
		[SRCategory("CatBehavior")]
		[SRDescription("IFramePanelUrlDescr")]
		public virtual string Url
		{
			get
			{
				return _url;
			}
			set
			{
				// null converts to an empty string.
				if (value == null)
					value = string.Empty;

				if (_url != value)
				{
					_url = value;
					// Only the "source" property is sent to the client, then UrlChanged is raised
					// after the field already holds the new value, so handlers read the updated
					// Url.
					this.Update("source");
					this.OnUrlChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the border style for the control.
		/// </summary>
		[DesignerActionList]
		[DefaultValue(Web.BorderStyle.None)]
		[SRCategory("CatAppearance")]
		[SRDescription("IFramePanelBorderStyleDescr")]
		public virtual BorderStyle BorderStyle
		{
			get
			{
				return _borderStyle;
			}
			set
			{
				if (_borderStyle != value)
				{
					_borderStyle = value;
					// The border can change the space the frame takes, so the style change is
					// raised after the update.
					this.Update();

					// in case the owner needs to adjust the size of the control.
					this.OnStyleChanged(EventArgs.Empty);
				}
			}
		}
		#endregion

		#region IWisejControl

		/// <summary>
		/// Gets or sets the enabled status of the control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable( EditorBrowsableState.Never)]
		public new bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				base.Enabled = value;
			}
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable( EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Padding Padding
		{
			get
			{
				// Padding always reads as empty and assigned values are discarded.
				return Padding.Empty;
			}
			set
			{
				// ignore values.
			}
		}

		/// <summary>
		/// Reload the page.
		/// </summary>
		public void Reload()
		{
			Call("reload");
		}

		/// <summary>
		/// Without an explicit AppearanceKey the control uses the "panel" appearance.
		/// </summary>
		string IWisejControl.AppearanceKey => AppearanceKey ?? "panel";

		#endregion

		/// <summary>
		/// Raises the <see cref="E:WebUpdated" /> event.
		/// </summary>
		/// <param name="state">The state</param>
		protected override void OnWebUpdate(object state)
		{
			base.OnWebUpdate(state);
		}

		/// <summary>
		/// Raises the WebEvent event.
		/// </summary>
		/// <param name="e">The arguments.</param>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "load":

					// A client "load" event becomes DocumentCompleted; every other event type goes
					// to the base class.
					this.OnDocumentCompleted(EventArgs.Empty);
					break;

				default:

					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		/// Called to serialize a control when the owning form is going to be re-rendered.
		/// </summary>
		/// <param name="config">An object of the current implementation that contains all the properties
		/// necessary to re-create the control.</param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender(config);

			var that = (IWisejControl)this;

			config.className = "wisej.web.IFrame";

			if (that.DesignMode)
			{
				// In the designer the frame shows an icon and the address as text, with a "none"
				// caption when Url is empty, instead of loading the page.
				config.designIcon = GetDesignIFrameIcon();

				config.source = string.IsNullOrEmpty(this.Url) ? Base.SR.GetString("toStringNone") : this.Url;
			}
			else
			{
				config.source = this.Url;
				config.allow = this.Allow;
				// The control Name becomes the frame's name, and "load" is wired only at run time,
				// so DocumentCompleted never fires in the designer.
				config.frameName = this.Name;

				// attach the load event.
				config.wiredEvents.Add("load");
			}
			config.borderStyle = this.BorderStyle;
			// true maps to "auto", which shows scrollbars only when the content overflows; false
			// maps to "no".
			config.scrollbar = this.ScrollBars ? "auto" : "no";
		}

		private string GetDesignIFrameIcon()
		{
			try
			{
				// The icon comes from the design assembly found by name; when that assembly or the
				// file is absent, or loading fails, null is returned and no icon is shown.
				var type = Type.GetType("Wisej.Web.Design.PanelDesigner, Wisej.Web.Design");
				if (type != null)
				{
					var file = Wisej.Core.ResourceManager.GetResourcePath("html-32.png", null, type.Assembly);
					if (!string.IsNullOrEmpty(file))
					{
						// The image is disposed once converted to base64, which releases the file.
						using (var image = Image.FromFile(file))
						{
							return Core.ResourceManager.GetImageBase64(image);
						}
					}
				}
			}
			catch { }

			return null;
		}
	}
}

/*
 * Hosts an external document in a frame: the server keeps the url, allowed features, scrollbar and
 * border settings, and OnWebRender copies them into the config for the client class
 * "wisej.web.IFrame". Each property setter stores a changed value and then calls Update. Url
 * passes "source" to Update and raises UrlChanged, while changing Allow on an existing runtime
 * control calls Recreate first. At runtime the render wires the client "load" event, which
 * OnWebEvent turns into DocumentCompleted. In design mode it sends an icon and a caption instead
 * of a live frame.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;
using Wisej.Design;

namespace Wisej.Web
{

    /// <summary>
    /// Represents a Wisej.Web.IFramePanel control.
    /// </summary>
    [ToolboxItem(true)]
    [ApiCategory("Content")]
    [SRDescription(nameof(SR.DescriptionIFramePanel))]
    [ToolboxBitmap(typeof(System.Windows.Forms.Control), "WebBrowser.bmp")]
    [Designer("Wisej.Design.ViewerControlDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
    public class IFramePanel : Control, IWisejControl
    {
        #region Events

        /// <summary>
        /// This event is raised when the url changes.
        /// </summary>
        [SRCategory(nameof(SR.CatPropertyChanged))]
        [SRDescription(nameof(SR.IFrameOnUrlChangedDescr))]
        public event EventHandler UrlChanged
        {
            // Handlers are stored in Events under the event name, the same key that OnUrlChanged
            // reads to invoke them.
            add { AddHandler(nameof(UrlChanged), value); }
            remove { RemoveHandler(nameof(UrlChanged), value); }
        }

        /// <summary>
        /// Raised when the document has been loaded.
        /// </summary>
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.IFrameOnDocumentCompletedDescr))]
        public event EventHandler DocumentCompleted
        {
            add { AddHandler(nameof(DocumentCompleted), value); }
            remove { RemoveHandler(nameof(DocumentCompleted), value); }
        }

        /// <summary>
        ///  Raises the UrlChanged event.
        /// </summary>
        protected virtual void OnUrlChanged(EventArgs e)
        {
            ((EventHandler)Events[nameof(UrlChanged)])?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the DocumentCompleted event.
        /// </summary>
        protected virtual void OnDocumentCompleted(EventArgs e)
        {
            ((EventHandler)Events[nameof(DocumentCompleted)])?.Invoke(this, e);
        }

        #endregion

        /// <summary>
        /// Gets or sets whether the frame shows scrollbars.
        /// </summary>
        [DefaultValue(true)]
        [DesignerActionList]
        [SRCategory(nameof(SR.CatAppearance))]
        [SRDescription(nameof(SR.IFramePanelScrollBarsDescr))]
        public bool ScrollBars
        {
            get { return _scrollBars; }
            set
            {
                // Assigning the current value does nothing, so Update is not called for it.
                if (_scrollBars != value)
                {
                    _scrollBars = value;
                    Update();
                }
            }
        }
        bool _scrollBars = true;

        /// <summary>
        /// Gets or sets the features the frame is allowed to use.
        /// </summary>
        [DefaultValue(null)]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.IFramePanelAllowDescr))]
        public string Allow
        {
            get { return _allow; }
            set
            {
                // Treating "" as null lets the two compare equal and match DefaultValue(null), so
                // setting "" while Allow is null is a no-op.
                if (value == "")
                    value = null;

                if (_allow != value)
                {
                    // Recreate runs before the new value is stored, and only for a runtime control
                    // that is no longer new; in design mode or for a new control, only Update is
                    // called.
                    if (!DesignMode && !((IWisejComponent)this).IsNew)
                        Recreate();

                    _allow = value;
                    Update();
                }
            }
        }
        string _allow;


        /// <summary>
        /// Gets or sets the url of the document to display.
        /// </summary>
        [DefaultValue("")]
        [DesignerActionList]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.IFramePanelUrlDescr))]
        public virtual string Url
        {
            get { return _url; }
            set
            {
                // Null is stored as "", so the getter never returns null, and setting null on an
                // empty Url raises no UrlChanged.
                value = value ?? string.Empty;

                if (_url != value)
                {
                    _url = value;
                    // "source" is the config key that OnWebRender fills from Url.
                    Update("source");

                    // The event is raised after the field and Update, so handlers read the new
                    // Url.
                    OnUrlChanged(EventArgs.Empty);
                }
            }
        }
        string _url = "";

        #region IWisejControl

        /// <summary>
        /// Hidden from the property grid, IntelliSense and serialization, but reads and writes
        /// still go straight to base.Enabled.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool Enabled
        {
            get { return base.Enabled; }
            set { base.Enabled = value; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Padding Padding
        {
            // Always reports Padding.Empty, and the setter discards its value, so assigned padding
            // has no effect.
            get
            {
                return Padding.Empty;
            }
            set
            {
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the border style of the control.
        /// </summary>
        [DefaultValue(BorderStyle.None)]
        [DesignerActionList]
        [SRCategory(nameof(SR.CatAppearance))]
        [SRDescription(nameof(SR.IFramePanelBorderStyleDescr))]
        public virtual BorderStyle BorderStyle
        {
            get { return _borderStyle; }
            set
            {
                if (_borderStyle != value)
                {
                    _borderStyle = value;

                    Update();

                    // Border changes also raise StyleChanged, after Update has been called.
                    OnStyleChanged(EventArgs.Empty);
                }
            }
        }
        BorderStyle _borderStyle;

        /// <summary>
        /// Instructs the browser to reload the document contained in this IFramePanel.
        /// </summary>
        public void Reload()
        {
            // Only calls "reload" on the client; Url stays the same and UrlChanged is not raised.
            Call("reload");
        }

        #region IWisejControl

        /// <summary>
        /// Returns the key used to load the default <see cref="Appearance" />.
        /// </summary>
        string IWisejControl.AppearanceKey
        {
            // Falls back to the "panel" appearance when no AppearanceKey is set.
            get { return this.AppearanceKey ?? "panel"; }
        }
        #endregion

        /// <summary>
        /// Overridden. See <seealso cref="Control.OnWebUpdate(object)"/>.
        /// </summary>
        /// <param name="state"></param>
        protected override void OnWebUpdate(object state)
        {
            base.OnWebUpdate(state);
        }

        /// <summary>
        /// Overridden. See <seealso cref="OnWebEvent(WisejEventArgs)"/>.
        /// </summary>
        protected override void OnWebEvent(WisejEventArgs e)
        {
            // "load" is consumed here and not passed to the base; every other event type goes to
            // base.OnWebEvent.
            if (e.Type == "load")
            {
                OnDocumentCompleted(EventArgs.Empty);
                return;
            }

            base.OnWebEvent(e);
        }

        /// <summary>
        /// Overridden. See <seealso cref="Control.OnWebRender(object)"/>.
        /// </summary>
        protected override void OnWebRender(dynamic config)
        {
            // Casting to object makes the base call bind statically to the object overload instead
            // of going through the dynamic binder.
            base.OnWebRender((object)config);

            var designMode = ((IWisejControl)this).DesignMode;

            // control class name
            config.className = "wisej.web.IFrame";

            if (designMode)
            {
                // design-mode icon.
                config.designIcon = GetDesignIFrameIcon();
                // The designer shows the url text, or the localized "none" string when Url is
                // empty, as the frame source.
                config.source = string.IsNullOrEmpty(this.Url) ? SR.GetString(nameof(SR.toStringNone)) : this.Url;
            }
            else
            {
                // runtime-mode attributes.
                config.source = this.Url;
                config.allow = this.Allow;
                // The control's Name becomes the frame name.
                config.frameName = this.Name;
                // Wiring "load" makes the client report it, which OnWebEvent turns into
                // DocumentCompleted.
                config.wiredEvents.Add("load");
            }

            config.borderStyle = this.BorderStyle;
            // ScrollBars true sends "auto" and false sends "no".
            config.scrollbar = this.ScrollBars ? "auto" : "no";
        }

        /// <summary>
        /// Returns an Iframe page image for the designer.
        /// </summary>
        /// <returns></returns>
        private string GetDesignIFrameIcon()
        {
            try
            {
                // The type is looked up by assembly-qualified name, and the result is null when
                // that assembly cannot be loaded, in which case the method returns null.
                var designerType = Type.GetType("Wisej.Design.PanelDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171");
                if (designerType != null)
                {
                    var imagePath = ResourceManager.GetResourcePath("html-32.png", null, designerType.Assembly);
                    if (!string.IsNullOrEmpty(imagePath))
                    {
                        // The image is disposed once GetImageBase64 has read it.
                        using (var image = Image.FromFile(imagePath))
                        {
                            return ResourceManager.GetImageBase64(image);
                        }
                    }
                }
            }

            catch
            {
                // Any failure ends with a null icon; the assert only fires in debug builds.
                Debug.Assert(false);
            }

            return null;
        }
    }
}

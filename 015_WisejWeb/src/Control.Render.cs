/*
 * Builds the configuration object that describes a control to the web client when it is rendered.
 * The base class fills its part first, then this class sets the class name, position, size and
 * style, which are sent in every mode. Outside design mode it also adds focus and tab settings,
 * resize limits, moving, IME mode, mouse capture, drag and drop, context menus and accessibility
 * data. Several of these entries are added only when their serialize check, nullable field or
 * state bit says so. Event wiring runs last.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Wisej;
using Wisej.Base;
using Wisej.Core;
using Wisej.Core.Design;

namespace Wisej.Web {
    /// <summary>
    /// Defines the base class for controls, with each assigned a specific rectangular area within the container
    ///     and has the ability to respond to user input such as the "Control" class of the ".NET Framework".
    /// </summary>
    [ToolboxItem(false)]
    [DefaultProperty("Text")]
    [PlatformAttribute(PlatformProvider.Web)]
    [ToolboxItemFilter("Wisej.Web", ToolboxItemFilterType.Require)]
    [HtmlDesignSurface("Wisej.Web.Design", "Wisej.Web.Design.Platform.DesignSurface.html")]
    [Designer("Wisej.Web.Design.DocumentDesigner, Wisej.Web.Design", typeof(IRootDesigner))]
    public partial class Control : Wisej.Base.ControlBase, IWisejControl {
        /// <summary>
        /// The base render runs first, so the entries this method sets come after the base class's
        /// own.
        /// </summary>
        protected override void OnWebRender(dynamic config) {
            base.OnWebRender(config);

            // required configuration for all controls.
            config.className = "wisej.web.Control";
            config.y = this.Top;
            config.x = this.Left;
            config.width = this.Width;
            config.height = this.Height;

            // render the style.
            this.RenderStyle(config);

            // skip it for design mode.
            if (!((IWisejComponent)this).DesignMode) {
                config.tabStop = this.TabStop;
                config.anonymous = this.Anonymous;
                config.focusable = this.Focusable;
                // keepFocus is always the opposite of Focusable, so a control that can't take
                // focus is sent keepFocus true.
                config.keepFocus = !this.Focusable;
                config.visible = this.VisibleInternal;
                // The client gets the tab index plus one: a TabIndex of 0 is sent as 1.
                config.tabIndex = (this.TabIndex + 1);

                // Resize limits go out only with resizable edges. A dimension of zero or less is
                // sent as null instead of its value: MinimumSize (0, 20) gives minWidth null and
                // minHeight 20.
                if (this.ShouldSerializeResizableEdges()) {
                    config.resizableEdges = this.TranslateResizableEdges(_resizableEdges);
                    if (this.MinimumSize.Width > 0)
                        config.minWidth = this.MinimumSize.Width;
                    else config.minWidth = null;

                    if (this.MaximumSize.Width > 0)
                        config.maxWidth = this.MaximumSize.Width;
                    else config.maxWidth = null;

                    if (this.MinimumSize.Height > 0)
                        config.minHeight = this.MinimumSize.Height;
                    else config.minHeight = null;

                    if (this.MaximumSize.Height > 0)
                        config.maxHeight = this.MaximumSize.Height;
                    else config.maxHeight = null;
                }

                if (this.ShouldSerializeMovable()) {
                    config.allowMove = this.Movable;
                }

                if (this._imeMode.HasValue) {
                    config.imeMode = _imeMode;
                }

                // Capture is sent only while this state bit is set.
                if (this.GetState(0x00100000L)) {
                    config.mouseCapture = this.Capture;
                }


                if (this.ShouldSerializeNativeContextMenu()) {
                    config.nativeContextMenu = this.EnableNativeContextMenu;
                }

                config.draggable = this.AllowDrag;
                config.droppable = ((System.Windows.Forms.Control)this).AllowDrop;

                // While this state bit is set, a missing context menu is sent as null, and a
                // present one is sent as its component Id.
                if (this.GetState(0x00200000L)) {
                    if (this.ContextMenu == null)
                        config.contextMenu = null;
                    else
                        config.contextMenu = ((IWisejComponent)this.ContextMenu).Id;
                }

                // render accessibility api.
                if (this.AccessibleName != null ||
                            this.AccessibleDescription != null ||
                            this.AccessibleRole != AccessibleRole.Default) {
                    // The accessibility object is built only when name, description or role is
                    // set. The role goes out as its enum name.
                    dynamic accessibility = new DynamicObject(3);
                    accessibility.name = this.AccessibleName;
                    accessibility.role = this.AccessibleRole.ToString();
                    accessibility.description = this.AccessibleDescription;
                    config.accessibility = accessibility;
                }

                // Events are wired only outside design mode.
                this.WireWebEvents(config);
            }
        }
    }
}

using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Wisej.Core;
using Drawing = System.Drawing;

namespace Wisej.Web {
    /// <summary>
    /// Specialized Menu handle to render MenuBarMenu items..
    /// </summary>
    /// <remarks>This class allows the MenuBarMenu component to handle the rendering
    /// of menu items as part of the MenuBarMenu, while prserving the MenuStrip line and
    /// have the same code base of desktop WinForms MenuStrip.
    /// </remarks>
    internal class MenuBarMenu : Menu {
        /// <summary>
        /// State bits passed to SetMenuState; they must not collide with other flags used by the
        /// base Menu state.
        /// </summary>
        private const uint TopLevelFlag = 256u;
        private const uint AutoOverflowFlag = 128u;

        private MenuBar owner;

        public MenuBarMenu(MenuBar menuBar)
            : base(null) {

            this.owner = menuBar;

            // always flag as topLevel. It can never be changed
            // and needs to be set before adding the MenuItems.
            // Overflow handling is enabled by default.
            this.SetMenuState(TopLevelFlag | AutoOverflowFlag, true);
        }

        /// <summary>
        /// Gets the MenuBar that owns this MenuBarMenu instance.
        /// </summary>
        internal MenuBar MenuBar {
            get {
                return this.owner;
            }
        }

        /// <summary>
        /// Gets or sets whether the MenuBar should automatically move the overflowing items
        /// into a "More..." submenu.
        /// </summary>
        [
        DefaultValue(true),
        Category("Behavior"),
        Description("Gets or sets whether the MenuBar should automatically move the overflowing items into a \"More...\" submenu."),
        ]
        public bool AutoOverflow {
            get {
                return GetMenuState(AutoOverflowFlag);
            }
            set {
                // Toggles only the overflow bit; the top-level bit set in the constructor stays
                // unchanged.
                SetMenuState(AutoOverflowFlag, value);
            }
        }

        /// <summary>
        /// Calls MenuBar.Update() to resize and render all the child controls as needed.
        /// </summary>
        public override void Update() {
            base.Update();
            // Owner may be null when constructed without a MenuBar; only then is the bar refresh
            // skipped.
            if ((object)owner != null) {
                owner.Update();
            }
        }

        /// <summary>
        /// Runs base rendering first, then overwrites className so the client builds a menu bar
        /// rather than a plain menu, and sends the overflow setting each render.
        /// </summary>
        protected override void OnWebRender(object config) {
            base.OnWebRender(config);

            IWisejComponent me = this;

            ((dynamic)config).className = "wisej.web.menu.MenuBar";
            ((dynamic)config).overflowHandling = this.AutoOverflow;
            
            // Invoke Render on the children
            if (me.DesignMode || (me.IsNew && this.ItemCount > 0))
                ((dynamic)config).menuItems = this.MenuItems.Render();
        }
    }
}

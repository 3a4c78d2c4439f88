/*
 * Design-time support for a container control. It adds a smart-tag panel that edits Collapsed,
 * ShowCheckBox, ShowCloseButton and Text, and it places new child controls at the origin of the
 * display area. The ActionLists getter builds its collection once by appending a nested ActionList
 * to the base lists, then caches it. The ActionList reads and writes each property by name on the
 * designed component through DesignerUtils, passing false or an empty string as the default. Its
 * AutoShow getter always returns true, so the panel opens automatically when the component is
 * added.
 */
namespace Wisej.Design
{
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Windows.Forms.PropertyGridInternal;
    using Wisej.Web;
    using Wisej.Base;

    internal class GroupBoxDesigner : ParentControlDesigner
    {
        /// <summary>
        /// Cached on the first read of ActionLists; null until then.
        /// </summary>
        private DesignerActionListCollection actionLists;

        /// <summary>
        /// Initializes a new instance of <see cref="GroupBoxDesigner"/>.
        /// </summary>
        public GroupBoxDesigner()
        {
            this.AutoResizeHandles = false;
        }

        /// <summary>
        /// Gets the smart tag action list collection.
        /// </summary>
        /// <value>
        /// A <see cref="DesignerActionListCollection"/> that contains the <see cref="DesignerActionList"/> objects used by the designer.
        /// </value>
        public override DesignerActionListCollection ActionLists
        {
            get
            {
                // Lazy creation means later reads return the same collection, so the ActionList is
                // appended only once.
                if (this.actionLists == null)
                {
                    this.actionLists = base.ActionLists;
                    this.actionLists.Add(new ActionList(this));
                }

                return this.actionLists;
            }
        }

        /// <summary>
        /// Gets the default location in which to place a control to prevent overlapping an existing control.
        /// </summary>
        /// <value>A <see cref="Point"/> containing the coordinates to use when placing a control. If no offset is required, (0,0) is returned.</value>
        protected override Point DefaultControlLocation
        {
            get
            {
                var control = this.Control;
                // New children go to the display-rectangle origin instead of (0,0); for example, a
                // display rectangle at (3,20) places a dropped control at (3,20).
                return new Point(control.DisplayRectangle.X, control.DisplayRectangle.Y);
            }
        }

        internal class ActionList : DesignerActionList
        {
            #region Constructors

            public ActionList(GroupBoxDesigner designer)
                : base(designer.Component)
            {
            }

            #endregion

            public override bool AutoShow
            {
                // The getter ignores the stored value, so setting false through the setter still
                // leaves the panel auto-showing.
                get {  return true; }
                set
                {
                    base.AutoShow = value;
                }
            }
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                // Each item names a property of this ActionList as a string, which the smart-tag
                // panel binds to by name, so the strings must match the properties below; items
                // appear in the order added.
                var items = new DesignerActionItemCollection();
                items.Add(new DesignerActionPropertyItem("Collapsed", SR.GetString("CollapsedDisplayName"), SR.GetString("CatAppearance"), SR.GetString("GroupBoxCollapsedDescr")));
                items.Add(new DesignerActionPropertyItem("ShowCheckBox", SR.GetString("ShowCheckBoxDisplayName"), SR.GetString("CatAppearance"), SR.GetString("GroupBoxShowCheckBoxDescr")));
                items.Add(new DesignerActionPropertyItem("ShowCloseButton", SR.GetString("ShowCloseButtonDisplayName"), SR.GetString("CatAppearance"), SR.GetString("GroupBoxShowCloseButtonDescr")));
                items.Add(new DesignerActionPropertyItem("Text", SR.GetString("TextDisplayName"), SR.GetString("CatAppearance"), SR.GetString("ControlTextDescr")));
                return items;
            }

            /// <summary>
            /// Reads through DesignerUtils with false as the default and writes the new value back
            /// to the component by name.
            /// </summary>
            public bool Collapsed
            {
                get { return DesignerUtils.ReadProperty<bool>(Component, "Collapsed", false); }
                set { DesignerUtils.WriteProperty(Component, "Collapsed", value); }
            }
            public string Text
            {
                // An empty string is passed as the default read value.
                get { return DesignerUtils.ReadProperty<string>(Component, "Text",""); }
                set { DesignerUtils.WriteProperty(Component, "Text", value); }
            }
            public bool ShowCheckBox
            {
                get { return DesignerUtils.ReadProperty<bool>(Component, "ShowCheckBox", false); }
                set { DesignerUtils.WriteProperty(Component, "ShowCheckBox", value); }
            }

            public bool ShowCloseButton
            {
                get { return DesignerUtils.ReadProperty<bool>(Component, "ShowCloseButton", false); }
                set { DesignerUtils.WriteProperty(Component, "ShowCloseButton", value); }
            }
        }
    }
}

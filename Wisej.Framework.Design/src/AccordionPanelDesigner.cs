/*
 * Supplies design-time behaviour for a panel hosted in an accordion. ActionLists builds its
 * collection once and adds the panel's smart-tag list to it. SelectionRules removes the move and
 * resize handles while the panel sits inside an Accordion. CanBeParentedTo accepts only an
 * Accordion designer as the parent. A newly created panel gets its Text set to its site name. The
 * nested ActionList passes Text, Image, ImageSource and HeaderAlignment through to the panel
 * component by property name.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using Wisej.Web;
using Wisej.Base;
using System.Drawing.Design;
using System.Collections;
using System.ComponentModel.Design.Serialization;

namespace Wisej.Design
{
    /// <summary>
    /// Defines a designer for the AccordionPanel class.
    /// </summary>
    class AccordionPanelDesigner : PanelDesigner
    {
        /// <summary>
        /// Cached on first read of ActionLists, so the panel's ActionList is appended only once and
        /// later reads return the same collection.
        /// </summary>
        DesignerActionListCollection actionLists;

        /// <summary>
        /// Initializes a new instance of the AccordionPanelDesigner class.
        /// </summary>
        public AccordionPanelDesigner()
        {
        }

        /// <summary>
        ///  Gets the design-time action lists supported by the component associated with the designer.
        /// </summary>
        /// <value>
        /// A System.ComponentModel.Design.DesignerActionListCollection containing the System.ComponentModel.Design.DesignerActionList objects associated with this designer.
        /// </value>
        public override DesignerActionListCollection ActionLists
        {
            get
            {
                if (this.actionLists == null)
                {
                    // The base lists are kept, and this designer's list is appended after them.
                    this.actionLists = base.ActionLists;
                    this.actionLists.Add(new ActionList(this));
                }

                return this.actionLists;
            }
        }


        /// <summary>
        /// Gets or sets the selection rules.
        /// </summary>
        public override System.Windows.Forms.Design.SelectionRules SelectionRules
        {
            get
            {
                var rules = base.SelectionRules;
                // Inside an Accordion the panel's bounds are set by the accordion's LayoutPanels,
                // so no move or resize handles are offered. Anywhere else the base rules apply.
                if (this.Control.Parent is Wisej.Web.Accordion)
                    rules = SelectionRules.None;
                return rules;
            }
        }

        /// <summary>
        /// Checks if the AccordionPanel object can be parented by this designer.
        /// </summary>
        public override bool CanBeParentedTo(IDesigner parentDesigner)
        {
            // A null parent designer is refused. Only a designer whose component is an Accordion
            // accepts the panel, so dropping it onto any other container is rejected.
            if (parentDesigner == null)
                return false;
            return (parentDesigner.Component is Wisej.Web.Accordion);
        }

        /// <summary>
        /// Initializes a newly created component.
        /// </summary>
        /// <param name="defaultValues">
        /// An <see cref="System.Collections.IDictionary" /> containing property
        /// name/value pairs with which to initialize the component.
        /// </param>
        public override void InitializeNewComponent(IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);

            var site = this.Component.Site;
            // Site is null when the component is not sited in a designer, and Text then keeps its
            // current value.
            if (site != null)
            {
                var textPropDesc = TypeDescriptor.GetProperties(this.Component)["Text"];
                // Text is written only when it is a writable, browsable string property. For
                // example, a panel sited as "accordionPanel1" gets the Text "accordionPanel1".
                if (textPropDesc != null && textPropDesc.PropertyType == typeof(string) && !textPropDesc.IsReadOnly && textPropDesc.IsBrowsable)
                    textPropDesc.SetValue(this.Component, site.Name);
            }
        }

        /// <summary>
        /// Smart-tag list for a panel. Every property below reads and writes the same-named
        /// property of the panel component through DesignerUtils, and each read passes a default
        /// value ("", null or Left).
        /// </summary>
        internal class ActionList : System.ComponentModel.Design.DesignerActionList
        {
            public ActionList(AccordionPanelDesigner designer) : base(designer.Component)
            {
            }

            /// <summary>
            /// The getter always returns true, so the smart-tag panel is shown automatically when
            /// the panel is created. The setter still passes the value to base, but that does not
            /// change what this getter returns.
            /// </summary>
            public override bool AutoShow
            {
                get
                {
                    return true;
                }

                set
                {
                    base.AutoShow = value;
                }
            }

            /// <summary>
            /// Items are listed in display order. Each name must match a public property of this
            /// class so the designer can bind the item to it.
            /// </summary>
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                DesignerActionItemCollection Items = new DesignerActionItemCollection();
                Items.Add(new DesignerActionPropertyItem("Text", SR.GetString("TextDisplayDisplayName"), SR.GetString("CatAppearance"), SR.GetString("ControlTextDescr")));
                Items.Add(new DesignerActionPropertyItem("Image", SR.GetString("ImageDisplayName"), SR.GetString("CatAppearance"), SR.GetString("AccordionPanelImageDescr")));
                Items.Add(new DesignerActionPropertyItem("ImageSource", SR.GetString("ImageSourceDisplayName"), SR.GetString("CatAppearance"), SR.GetString("AccordionPanelImageSourceDescr")));
                Items.Add(new DesignerActionPropertyItem("HeaderAlignment", SR.GetString("HeaderAlignmentDisplayName"), SR.GetString("CatAppearance"), SR.GetString("PanelHeaderAlignmentDescr")));
                return Items;
            }

            public string Text
            {
                get { return DesignerUtils.ReadProperty<string>(this.Component, "Text", ""); }
                set { DesignerUtils.WriteProperty<string>(this.Component, "Text", value); }
            }

            public System.Drawing.Image Image 
            {
                get { return DesignerUtils.ReadProperty<System.Drawing.Image>(this.Component, nameof(Image), null); }
                set { DesignerUtils.WriteProperty<System.Drawing.Image>(this.Component, nameof(Image), value); }
            }

            /// <summary>
            /// These attributes give the smart-tag entry the image-source editor and converter
            /// instead of a plain text field.
            /// </summary>
            [Editor(typeof(ImageSourceEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(ImageSourceConverter))]
            public string ImageSource 
            {
                get { return DesignerUtils.ReadProperty<string>(this.Component, nameof(ImageSource), ""); }
                set { DesignerUtils.WriteProperty<string>(this.Component, nameof(ImageSource), value); }
            }

            /// <summary>
            /// Reads fall back to Left alignment.
            /// </summary>
            public HorizontalAlignment HeaderAlignment { 
                    get { return DesignerUtils.ReadProperty(this.Component, nameof(HeaderAlignment), Wisej.Web.HorizontalAlignment.Left); }
                    set { DesignerUtils.WriteProperty(this.Component, nameof(HeaderAlignment), value); }
            }
        }
    }
}

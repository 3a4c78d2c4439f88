/*
 * Designs tab pages. It hides the smart-tag panel and locks a page in place while it sits in a
 * TabControl. It accepts only a TabControl as parent and sets a newly dropped page's Text to its
 * site name. PreFilterProperties swaps the Hidden descriptor for one declared on the designer, so
 * the property grid shows Hidden and reads and writes the private Hidden property, which keeps the
 * value in ShadowProperties rather than on the control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Wisej.Web.Design
{
    internal class TabPageDesigner : PanelDesigner
    {

        public TabPageDesigner()
        {
        }

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                // Returning null gives tab pages no smart-tag entries.
                return null;
            }
        }

        public override System.Windows.Forms.Design.SelectionRules SelectionRules
        {
            get
            {
                // Starting from the base rules lets a page outside a TabControl keep normal move
                // and resize behaviour.
                System.Windows.Forms.Design.SelectionRules rules = base.SelectionRules;

                // Move and Resize shouldn't be allowed if we are in a tabcontrol.
                if (this.Control.Parent is TabControl)
                    rules = System.Windows.Forms.Design.SelectionRules.Locked;
                // Inside a TabControl the base rules are replaced outright by Locked, not combined
                // with it.
                return rules;
            }
        }

        public override bool CanBeParentedTo(System.ComponentModel.Design.IDesigner parentDesigner)
        {
            // A null parent designer is rejected, so a page can be placed only where a
            // TabControl's designer exists.
            if (parentDesigner == null)
                return false;
            else
                return parentDesigner.Component is TabControl;
        }

        /// <summary>
        /// Set the default Text of the TabPage to its name upon drag.
        /// </summary>
        public override void InitializeNewComponent(System.Collections.IDictionary defaultValues)
        {
            // The base runs first so its defaults are applied before Text is overwritten.
            base.InitializeNewComponent(defaultValues);

            System.ComponentModel.ISite site = this.Component.Site;

            // Without a site there is no name to copy, and Text stays as the base left it.
            if (site != null)
            {
                PropertyDescriptor pd = TypeDescriptor.GetProperties(this.Component)["Text"];

                // Standard VS behavior
                if (pd != null && pd.PropertyType == typeof(string)
                         && !pd.IsReadOnly
                         && pd.IsBrowsable)
                {
                    // For example, a page sited as "tabPage1" gets the Text "tabPage1".
                    pd.SetValue(this.Component, site.Name);
                }
            }
        }

        protected override void PreFilterProperties(System.Collections.IDictionary properties)
        {
            base.PreFilterProperties(properties);

            // Force 'Hidden' property to be browsable.
            string[] shadowProps = new string[] { "Hidden" };

            for (int i = 0; i < shadowProps.Length; i++)
            {
                // Replace the normal PropertyDescriptor with a shadowed one.
                PropertyDescriptor prop = (PropertyDescriptor)properties[shadowProps[i]];

                if (prop != null)
                {
                    // The new descriptor uses the original as a template but is declared on the
                    // designer type, so the grid's reads and writes go to the private Hidden
                    // property. BrowsableAttribute.Yes overrides any Browsable(false) on the
                    // control's property.
                    properties[shadowProps[i]] = TypeDescriptor.CreateProperty(
                        typeof(TabPageDesigner),
                        prop,
                         new Attribute[] { BrowsableAttribute.Yes });
                }
            }
        }

        private bool Hidden
        {
            // If no shadow value has been stored yet, ShadowProperties returns the component's own
            // Hidden value.
            get { return (bool)this.ShadowProperties["Hidden"]; }
            set { this.ShadowProperties["Hidden"] = value; }
        }
    }
}

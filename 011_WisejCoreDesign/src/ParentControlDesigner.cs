using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using Wisej.Base;

namespace Wisej.Core.Design
{
    /// <summary>
    /// Base type for all parent controls (FlowLayoutPanel, TableLayoutPanel and child controls that can be parenting other controls like Form).
    /// </summary>
    public class ParentControlDesigner : System.Windows.Forms.Design.ScrollableControlDesigner
    {
        private bool wantsWndProc;
        private DesignerActionListCollection actionLists;
        private PropertyDescriptor lockedProperty;
        public override void Initialize(System.ComponentModel.IComponent component)
        {
            base.Initialize(component);

            // Only design targets get mouse messages forwarded to them in WndProc.
            if (component is IWisejDesignTarget)
            {
                this.wantsWndProc = true;
            }
        }

        public override bool CanParent(System.Windows.Forms.Design.ControlDesigner controlDesigner)
        {
            return CanParent(controlDesigner.Control);
        }

        /// <summary>
        /// Only Wisej controls can be dropped here, never an ancestor of this control, and never
        /// while this control is locked.
        /// </summary>
        public override bool CanParent(Control control)
        {
            if (control is IWisejControl)
            {
                // prevent back referencing.
                if (control.Contains(this.Control))
                    return false;

                if (this.IsLocked)
                    return false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the control being designed.
        /// </summary>
        public virtual Wisej.Base.ControlBase Control
        {
            get { return (Wisej.Base.ControlBase)base.Control; }
        }

        /// <summary>
        /// The ContextMenu property is taken out before the base class runs so the base filtering
        /// does not shadow or replace it, and then put back unchanged.
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            PropertyDescriptor contextMenu = (PropertyDescriptor)properties["ContextMenu"];
            if (contextMenu != null)
            {
                properties.Remove(contextMenu.Name);
            }

            // let base class do its work.
            base.PreFilterProperties(properties);

            // Clears any shadow value so the designer does not hold its own copy of the context
            // menu.
            this.ShadowProperties["ContextMenu"] = null;
            if (contextMenu != null)
            {
                properties[contextMenu.Name] = contextMenu;
            }
        }

        /// <summary>
        /// Called by the FlowLayoutPanelDesigner to apply default property values to child controls being dragged onto the designer.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="defaultValues"></param>
        internal virtual void OnAddingChildControl(ControlBase control, IDictionary defaultValues)
        {
        }

        /// <summary>
        /// Called by the FlowLayoutPanelDesigner on newly added child controls.
        /// </summary>
        /// <param name="control"></param>
        internal virtual void OnAddedChildControl(ControlBase control)
        {
        }

        protected override void OnPaintAdornments(PaintEventArgs pe)
        {
            if (this.ShouldDrawBorder())
            {
                DrawBorder(pe.Graphics);
            }

            base.OnPaintAdornments(pe);
        }

        /// <summary>
        /// When overridden in the derived class paints a border around the control.
        /// </summary>
        /// <param name="g"></param>
        protected virtual void DrawBorder(Graphics g)
        {
            Control control = base.Control;
            if (control == null || !control.Visible)
                return;

            // The pen is created on every access, so it is disposed here after drawing.
            using (Pen p = this.BorderPen)
            {
                // Width and height are reduced by one because DrawRectangle includes the right and
                // bottom edges.
                g.DrawRectangle(p, new Rectangle(control.ClientRectangle.X, control.ClientRectangle.Y,
                        control.ClientRectangle.Width - 1,
                        control.ClientRectangle.Height - 1));
            }
        }

        /// <summary>
        /// Returns the border pen, inverse of the control background that allows 
        /// us to always see through using the inverse color.
        /// </summary>
        protected Pen BorderPen
        {
            get
            {
                var color = this.Control.BackColor;
                // Dark backgrounds get a lighter dashed border and light ones a darker one, so the
                // border stays visible on any back color.
                return new Pen((color.GetBrightness() < 0.5) ? ControlPaint.Light(color) : ControlPaint.Dark(color)) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash };
            }
        }

        /// <summary>
        /// Returns true if the designer border should be painted.
        /// </summary>
        protected virtual bool ShouldDrawBorder()
        {
            return false;
        }

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                if (this.actionLists == null)
                {
                    this.actionLists = new DesignerActionListCollection();
                    this.actionLists.Add(new ControlDesigner.AutoActionList(this.Component));
                }

                return this.actionLists;
            }
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // The range 0x0200 to 0x020A covers the mouse messages; the target may handle one and
            // stop the designer's default processing.
            if (this.wantsWndProc && m.Msg >= 0x0200 && m.Msg <= 0x020A)
            {
                IWisejDesignTarget target = this.Control as IWisejDesignTarget;
                if (target != null && target.DesignerWndProc(ref m))
                    return;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Returns true if the current control is locked on the designer.
        /// </summary>
        protected bool IsLocked
        {
            get
            {
                // The descriptor is looked up once and reused; a control without a Locked property
                // is never treated as locked.
                if (lockedProperty == null)
                {
                    lockedProperty = TypeDescriptor.GetProperties(this.Component)["Locked"];
                }

                return (lockedProperty != null && (bool)lockedProperty.GetValue(this.Component));
            }
        }
    }
}

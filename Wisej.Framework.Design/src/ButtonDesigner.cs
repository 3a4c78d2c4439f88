/*
 * Extends the button designer with Button-specific behavior. The button's menu items are reported
 * as associated components, and a second smart-tag list adds TextImageRelation after the entries
 * inherited from ButtonBaseDesigner.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Collections;
using System.ComponentModel.Design.Serialization;
using Wisej.Web;
using System.ComponentModel.Design;
using Wisej.Base;

namespace Wisej.Design
{
	/// <summary>
	/// Provides a designer for the Button class.
	/// </summary>
	internal class ButtonDesigner : ButtonBaseDesigner
    {
		DesignerActionListCollection actionLists;

		/// <summary>
		/// Returns null when the control is not a Wisej Button; otherwise returns its MenuItems, so
		/// the designer treats those items as belonging to the button, for example when copying or
		/// deleting it.
		/// </summary>
		public override ICollection AssociatedComponents
		{
			get
			{
				return (this.Control as Wisej.Web.Button)?.MenuItems;
			}
		}

		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (this.actionLists == null)
				{
					// base.ActionLists already holds the inherited button list; this separate
					// cache keeps the TextImageRelation list from being appended more than once to
					// that shared collection.
					this.actionLists = base.ActionLists;
					this.actionLists.Add(new ButtonDesigner.ActionList(this));
				}
				return this.actionLists;
			}
		}
        /// <summary>
        /// Returns <see langword="true"/> if the designer should draw the border.
        /// </summary>
        protected override bool ShouldDrawBorder()
        {
            // draw the design-time border only if the control has no border.
            return DesignerUtils.ReadProperty<Wisej.Web.BorderStyle>(Component, "BorderStyle", Wisej.Web.BorderStyle.Solid) == Wisej.Web.BorderStyle.None;
        }

		/// <summary>
		/// AutoResizeHandles is set by the base constructor, which runs first.
		/// </summary>
		public ButtonDesigner()
		{
        }		

        internal class ActionList : DesignerActionList
		{
			public ActionList(ButtonDesigner designer)
				: base(designer.Component)
			{
				
			}

			/// <summary>
			/// A single entry; its name must match the TextImageRelation property below for the
			/// panel to bind to it.
			/// </summary>
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				var items = new DesignerActionItemCollection();
				items.Add(new DesignerActionPropertyItem("TextImageRelation", SR.GetString("TextImageRelationDisplayName"), SR.GetString("CatAppearance"), SR.GetString("ButtonTextImageRelationDescr")));
				return items;
			}

			public Wisej.Web.TextImageRelation TextImageRelation
			{
				get
				{
					return (Wisej.Web.TextImageRelation)TypeDescriptor.GetProperties(this.Component)["TextImageRelation"].GetValue(this.Component);
				}

				set
				{
					TypeDescriptor.GetProperties(this.Component)["TextImageRelation"].SetValue(this.Component, value);
				}
			}
		}
    }
}

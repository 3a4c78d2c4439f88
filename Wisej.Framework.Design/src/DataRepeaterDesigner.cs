/*
 * Designs the DataRepeater by sending all child editing into its item template. The repeater
 * refuses drops and children, hands toolbox creation to the template's designer, and exposes the
 * template as its single internal designer. Initialize takes the template from the repeater and
 * watches its size, so resizing it writes the matching dimension back to ItemSize. A smart-tag
 * list exposes layout, header and add/delete settings.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using Wisej.Base;
using Wisej.Web;
using System.Windows.Forms.Design;

namespace Wisej.Design
{
	internal class DataRepeaterDesigner : ParentControlDesigner
	{
		/// <summary>
		/// Reads go straight to the repeater, while writes go by property name through
		/// DesignerUtils.WriteProperty.
		/// </summary>
		private class DataRepeaterActionList : DesignerActionList
		{
			private DataRepeater repeater;
			
			public bool AllowUserToAddItems
			{
				get
				{
					return this.repeater.AllowUserToAddItems;
				}
				set
				{
					DesignerUtils.WriteProperty<bool>(this.repeater, "AllowUserToAddItems", value);
				}
			}
			
			public bool AllowUserToDeleteItems
			{
				get
				{
					return this.repeater.AllowUserToDeleteItems;
				}
				set
				{
					DesignerUtils.WriteProperty<bool>(this.repeater, "AllowUserToDeleteItems", value);
				}
			}
			
			public bool ItemHeaderVisible
			{
				get
				{
					return this.repeater.ItemHeaderVisible;
				}
				set
				{
					DesignerUtils.WriteProperty<bool>(this.repeater, "ItemHeaderVisible", value);
				}
			}
			
			public DataRepeaterLayoutStyles LayoutStyle
			{
				get
				{
					return this.repeater.LayoutStyle;
				}
				set
				{
					DesignerUtils.WriteProperty<DataRepeaterLayoutStyles>(this.repeater, "LayoutStyle", value);
				}
			}
			
			public DataRepeaterActionList(IComponent comp) : base(comp)
			{
				this.repeater = (DataRepeater)comp;
			}
			
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				return new DesignerActionItemCollection
				{
					new DesignerActionPropertyItem("LayoutStyle", SR.GetString("LayoutStyleDisplayName"), SR.GetString("CatAppearance")),
					new DesignerActionPropertyItem("ItemHeaderVisible", SR.GetString("ItemHeaderVisibleDisplayName"), SR.GetString("CatAppearance")),
					new DesignerActionPropertyItem("AllowUserToAddItems", SR.GetString("DataGridViewEnableAdding"), SR.GetString("CatBehavior")),
					new DesignerActionPropertyItem("AllowUserToDeleteItems", SR.GetString("DataGridViewEnableDeleting"), SR.GetString("CatBehavior"))
				};
			}
		}
		/// <summary>
		/// Both are set in Initialize; the template instance is captured once, and Dispose unhooks
		/// the handler from that same instance.
		/// </summary>
		private Wisej.Web.DataRepeater repeater;
		private Wisej.Web.DataRepeaterItem itemTemplate;
		/// <summary>
		/// Does nothing while the repeater is initializing. A negative size clamps to 0, and only
		/// the dimension along the layout axis changes.
		/// </summary>
		private void ItemTemplate_SizeChanged(object sender, System.EventArgs e)
		{
			if (this.repeater.InInitialization)
			{
				return;
			}
			Size size = this.repeater.ItemSize;
			System.Windows.Forms.Control control = (System.Windows.Forms.Control)sender;
			// Example: a vertical repeater with ItemSize 200x50 whose template is resized to
			// height 80 gets ItemSize 200x80; its width stays 200.
			if (this.repeater.IsHorizontal)
			{
				size = new Size(Math.Max(0, control.Width), size.Height);
			}
			else
			{
				size = new Size(size.Width, Math.Max(0, control.Height));
			}
			// While ChangingProfile is set, the size is assigned directly; otherwise it goes
			// through WriteProperty.
			if (base.ChangingProfile)
			{
				this.repeater.ItemSize = size;
				return;
			}
			DesignerUtils.WriteProperty<Size>(this.repeater, "ItemSize", size);
		}

		public override void Initialize(IComponent comp)
		{
			base.Initialize(comp);
			this.repeater = (Wisej.Web.DataRepeater)this.Control;
			this.itemTemplate = this.repeater.ItemTemplate;
			// Registers the template for design under the name ItemTemplate before hooking its
			// size event.
			base.EnableDesignMode(this.itemTemplate, "ItemTemplate");
			this.itemTemplate.SizeChanged += new System.EventHandler(this.ItemTemplate_SizeChanged);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.itemTemplate.SizeChanged -= new System.EventHandler(this.ItemTemplate_SizeChanged);
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Builds a new collection on each call, holding only the repeater list.
		/// </summary>
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				return new DesignerActionListCollection
				{
					new DataRepeaterDesigner.DataRepeaterActionList(this.Component)
				};
			}
		}
		public override System.Collections.ICollection AssociatedComponents
		{
			get
			{
				return new DataRepeaterItem[]
				{
					this.itemTemplate
				};
			}
		}

		/// <summary>
		/// Together with OnDragEnter and GetParentForComponent, refusing children here sends every
		/// new control into the item template.
		/// </summary>
		public override bool CanParent(System.Windows.Forms.Control control)
		{
			return false;
		}

		/// <summary>
		/// Tool creation goes to the template's designer; returning null means the repeater creates
		/// no component of its own.
		/// </summary>
		protected override IComponent[] CreateToolCore(ToolboxItem tool, int x, int y, int width, int height, bool hasLocation, bool hasSize)
		{
			System.Windows.Forms.Design.ParentControlDesigner.InvokeCreateTool(this.GetItemTemplateDesigner(), tool);
			return null;
		}

		private DataRepeaterItemDesigner GetItemTemplateDesigner()
		{
			IDesignerHost designerHost = (IDesignerHost)base.GetService(typeof(IDesignerHost));
			if (designerHost == null)
			{
				return null;
			}
			return (DataRepeaterItemDesigner)designerHost.GetDesigner(this.itemTemplate);
		}

		protected override System.Windows.Forms.Control GetParentForComponent(IComponent component)
		{
			return this.itemTemplate;
		}
		/// <summary>
		/// Index 0 maps to the template designer and any other index to null, matching the count of
		/// one reported below.
		/// </summary>
		public override System.Windows.Forms.Design.ControlDesigner InternalControlDesigner(int internalControlIndex)
		{
			if (internalControlIndex != 0)
			{
				return null;
			}
			return this.GetItemTemplateDesigner();
		}
		public override int NumberOfInternalControlDesigners()
		{
			return 1;
		}
		protected override void OnDragEnter(System.Windows.Forms.DragEventArgs de)
		{
			de.Effect = System.Windows.Forms.DragDropEffects.None;
		}
		/// <summary>
		/// Draws the design border only when BorderStyle reads as None; if it cannot be read, Solid
		/// is assumed and no border is drawn.
		/// </summary>
		protected override bool ShouldDrawBorder()
		{
			return DesignerUtils.ReadProperty<Wisej.Web.BorderStyle>(this.Component, "BorderStyle", Wisej.Web.BorderStyle.Solid) == Wisej.Web.BorderStyle.None;
		}
	}
}

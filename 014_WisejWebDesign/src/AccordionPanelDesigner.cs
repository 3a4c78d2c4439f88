/*
 * Supplies design-time support for a single accordion panel. Its smart tag shows Text, Image,
 * ImageSource and HeaderAlignment, each forwarded by name to the panel through DesignerUtils. The
 * panel may only be parented to a designer whose component is an Accordion. While inside one, it
 * gets no move or resize handles. A newly created panel takes its site name as its Text.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DesignerUtils = Wisej.Core.Design.DesignerUtils;
using SR = Wisej.Base.SR;

namespace Wisej.Web.Design
{
	internal class AccordionPanelDesigner : PanelDesigner
	{
		/// <summary>
		/// Built on the first read of ActionLists and reused afterwards.
		/// </summary>
		DesignerActionListCollection actionLists;

		public AccordionPanelDesigner()
		{

		}

		#region Smart tag support

		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (actionLists == null)
				{
					actionLists = new DesignerActionListCollection();
					actionLists.Add(new ActionList(this));
				}

				return actionLists;
			}
		}

		internal class ActionList : DesignerActionList
		{
			public ActionList(AccordionPanelDesigner designer) : base(designer.Component) { }

			public override bool AutoShow
			{
				// The getter always returns true, so the smart tag is shown automatically.
				// Assigned values reach the base class but do not change what this getter reports.
				get
				{
					return true;
				}
				set
				{
					base.AutoShow = value;
				}
			}

			public override DesignerActionItemCollection GetSortedActionItems()
			{
				DesignerActionItemCollection items = new DesignerActionItemCollection();
				// The property names given here must match the forwarding properties below.
				items.Add(new DesignerActionPropertyItem("Text", "Text", SR.GetString("CatAppearance"), SR.GetString("ControlTextDescr")));
				items.Add(new DesignerActionPropertyItem("Image", "Image", SR.GetString("CatAppearance"), SR.GetString("AccordionPanelImageDescr")));
				items.Add(new DesignerActionPropertyItem("ImageSource", "Image Source", SR.GetString("CatAppearance"), SR.GetString("AccordionPanelImageSourceDescr")));
				items.Add(new DesignerActionPropertyItem("HeaderAlignment", "Header Alignment", SR.GetString("CatAppearance"), SR.GetString("PanelHeaderAlignmentDescr")));
				return items;
			}

			public string Text
			{
				get { return DesignerUtils.ReadProperty<string>(Component, "Text", ""); }
				set { DesignerUtils.WriteProperty(Component, "Text", value); }
			}

			public System.Drawing.Image Image
			{
				get { return DesignerUtils.ReadProperty<System.Drawing.Image>(Component, "Image", null); }
				set { DesignerUtils.WriteProperty(Component, "Image", value); }
			}

			/// <summary>
			/// The editor and converter are resolved from assembly-qualified type names at design
			/// time.
			/// </summary>
			[System.ComponentModel.Editor("Wisej.Web.Design.ImageSourceEditor, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))]
			[TypeConverter("Wisej.Web.Design.ImageSourceConverter, Wisej.Web.Design")]
			public string ImageSource
			{
				get { return DesignerUtils.ReadProperty<string>(Component, "ImageSource", ""); }
				set { DesignerUtils.WriteProperty(Component, "ImageSource", value); }
			}

			public HorizontalAlignment HeaderAlignment
			{
				get { return DesignerUtils.ReadProperty<HorizontalAlignment>(Component, "HeaderAlignment", HorizontalAlignment.Left); }
				set { DesignerUtils.WriteProperty(Component, "HeaderAlignment", value); }
			}
		}

		#endregion

		#region UX
		public override SelectionRules SelectionRules
		{
			get
			{
				// Inside an Accordion, the rules become None, which removes the move and resize
				// grips. Under any other parent, the base rules apply.
				SelectionRules rules = base.SelectionRules;
				if (this.Control.Parent is Accordion)
					rules = SelectionRules.None;

				return rules;
			}
		}

		#endregion

		public override bool CanBeParentedTo(System.ComponentModel.Design.IDesigner parentDesigner)
		{
			// A null parent designer is refused. Otherwise the panel accepts only an Accordion as
			// its parent.
			if (parentDesigner == null)
				return false;

			return parentDesigner.Component is Accordion;
		}

		public override void InitializeNewComponent(IDictionary defaultValues)
		{

			base.InitializeNewComponent(defaultValues);

			// use the site name as the initial text.
			ISite site = Component.Site;
			if (site != null)
			{
				PropertyDescriptor nameProp = TypeDescriptor.GetProperties(Component)["Text"];
				// The Text value is written only when it is a string property that is writable and
				// browsable, and only when the component is sited.
				if (nameProp != null && nameProp.PropertyType == typeof(string) && !nameProp.IsReadOnly && nameProp.IsBrowsable)
				{
					nameProp.SetValue(Component, site.Name);
				}
			}
		}

	}
}

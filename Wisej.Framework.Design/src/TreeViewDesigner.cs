using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using Wisej.Web;
using Wisej.Base;

namespace Wisej.Design
{
	/// <summary>
	/// Provides a customized designer for the TreeView.
	/// </summary>
	internal class TreeViewDesigner : ControlDesigner
	{
		#region List class

		/// <summary>
		/// Defines SmartTag verbs.
		/// </summary>
		internal class ActionList : DesignerActionList
		{

			/// <summary>
			/// Initializes a new instance of ActionList class.
			/// </summary>
			/// <param name="designer"></param>
			public ActionList(TreeViewDesigner designer)
				: base(designer.Component) { }

			/// <summary>
			/// Returns the collection of <see cref="DesignerActionItem"/> objects contained in the list.
			/// </summary>
			/// <returns>A <see cref="DesignerActionItemCollection"/> containing
			/// the <see cref="DesignerActionItem"/> objects in the list.</returns>
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				// The smart-tag panel lists items in this order: the Nodes editor link first, then
				// the three appearance properties.
				DesignerActionItemCollection items = new DesignerActionItemCollection
				{
					new DesignerActionMethodItem(this, "EditNodes", SR.GetString("InvokeNodesDialogDisplayName"),
						SR.GetString("CatData"), SR.GetString("InvokeNodesDialogDescription"), true),

					new DesignerActionPropertyItem("ImageList",
						SR.GetString("ImageListDisplayName"), SR.GetString("CatAppearance"),
						SR.GetString("ImageListDescription")),

					new DesignerActionPropertyItem("CheckBoxes",
						SR.GetString("CheckBoxesDisplayName"), SR.GetString("CatAppearance"),
						SR.GetString("TreeViewCheckBoxesDescr")),

					new DesignerActionPropertyItem("ShowPlusMinus",
						SR.GetString("ShowPlusMinusDisplayName"), SR.GetString("CatAppearance"),
						SR.GetString("TreeViewShowPlusMinusDescr")),
				};
				return items;
			}

			/// <summary>
			/// Gets or sets the ImageList to use with the nodes.
			/// </summary>
			public ImageList ImageList
			{
				// Reads go straight to the TreeView, but writes go through the property descriptor
				// so that the designer records the change for undo and serialization.
				get { return ((TreeView)this.Component).ImageList; }
				set { TypeDescriptor.GetProperties(this.Component)["ImageList"].SetValue(this.Component, value); }
			}

			/// <summary>
			/// Gets or sets a value indicating whether the TreeView must display checkboxes on its nodes.
			/// </summary>
			public bool CheckBoxes
			{
				get { return ((TreeView)this.Component).CheckBoxes; }
				set { TypeDescriptor.GetProperties(this.Component)["CheckBoxes"].SetValue(this.Component, value); }
			}

			/// <summary>
			/// Gets or sets a value indicating whether the TreeView must show the plus and minus signs.
			/// </summary>
			public bool ShowPlusMinus
			{
				get { return ((TreeView)this.Component).ShowPlusMinus; }
				set { TypeDescriptor.GetProperties(this.Component)["ShowPlusMinus"].SetValue(this.Component, value); }
			}

			/// <summary>
			/// Bound by name from the "EditNodes" action item, so renaming this method breaks the
			/// smart-tag link.
			/// </summary>
			public void EditNodes()
			{
				// Opens the designer's editor for the Nodes property instead of changing the
				// collection here.
				DesignerUtils.EditValue(this.Component, "Nodes");
			}

		}

		#endregion

		DesignerActionListCollection actionLists;

		/// <summary>
		/// Initializes a new instance of TreeViewDesigner class.
		/// </summary>
		public TreeViewDesigner()
		{
			// Resize handles stay fixed for the tree, unlike the spin box designer, which turns
			// them on.
			this.AutoResizeHandles = false;
		}

		/// <summary>
		/// Gets the design-time action lists supported by the component associated with the 
		/// System.Windows.Forms.Design.ComponentDesigner.
		/// </summary>
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				// Built once and cached, so the base lists are fetched only once and the TreeView
				// list is appended only once, with no duplicates on later reads.
				if (this.actionLists == null)
				{
					this.actionLists = base.ActionLists;
					this.actionLists.Add(new TreeViewDesigner.ActionList(this));
				}
				return this.actionLists;
			}
		}
	}
}

/*
 * Designs a tree view: it turns automatic resize handles off and supplies a smart-tag panel. The
 * panel offers a link to the Nodes editor and entries for ImageList, CheckBoxes and ShowPlusMinus,
 * each bound by name to a wrapper property on the nested list. The getters read straight from the
 * TreeView instance, while the setters write through the component's property descriptors so the
 * design environment records each change.
 */
using System.ComponentModel.Design;
using System.Text;
using System.Windows.Forms.Design;
using Wisej.Base;
using Wisej.Web.Design;
using Wisej.Core.Design;
using Wisej.Design;
using System.ComponentModel;
using SR = Wisej.Base.SR;

namespace Wisej.Web.Design
{
	/// <include file='doc\TreeViewDesigner.uex' path='docs/doc[@for="TreeViewDesigner"]/*' />
	internal class TreeViewDesigner : Wisej.Core.Design.ControlDesigner
	{
		/// <summary>
		/// Null until ActionLists is first read, then reused.
		/// </summary>
		DesignerActionListCollection _actionLists;

		/// <include file='doc\TreeViewDesigner.uex' path='docs/doc[@for="TreeViewDesigner.TreeViewDesigner"]/*' />
		public TreeViewDesigner() : base()
		{
			// Unlike the other designers in this document, automatic resize handles are switched
			// off.
			this.AutoResizeHandles = false;
		}

		/// <summary>
		/// Returns the collection of <see cref="T:System.ComponentModel.Design.DesignerActionList"></see> objects assigned to the designer and that are associated with the component.
		///	</summary>
		///<value>A <see cref="T:System.ComponentModel.Design.DesignerActionListCollection"></see> that contains the <see cref="T:System.ComponentModel.Design.DesignerActionList"></see> objects that are assigned to the designer and are associated with the component.</value>
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (_actionLists == null)
				{
					_actionLists = new DesignerActionListCollection();
					// Builds the list only once; later reads return the same collection.
					_actionLists.Add(new TreeViewDesigner.ActionList(this));
				}
				return _actionLists;
			}
		}

		/// <include file='doc\TreeViewDesigner.uex' path='docs/doc[@for="TreeViewDesigner.ActionList"]/*' />
		internal class ActionList : DesignerActionList
		{
			public ActionList(TreeViewDesigner designer) : base(designer.Component) { }

			/// <include file='doc\TreeViewDesigner.uex' path='docs/doc[@for="TreeViewDesigner.ActionList.GetSortedActionItems"]/*' />
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				// EditNodes comes first and, through the final true, is also exposed as a designer
				// verb; its text and the ImageList display name come from resources rather than
				// the member names.
				return new DesignerActionItemCollection() {
					new DesignerActionMethodItem(this, "EditNodes", SR.GetString("InvokeNodesDialogDisplayName"), SR.GetString("PropertiesCategoryName"), SR.GetString("InvokeNodesDialogDescription"), true),
					new DesignerActionPropertyItem("ImageList", SR.GetString("ImageListDisplayName"), SR.GetString("PropertiesCategoryName"), SR.GetString("ImageListDescription")),
					new DesignerActionPropertyItem("CheckBoxes", "CheckBoxes", SR.GetString("PropertiesCategoryName"), SR.GetString("TreeViewCheckBoxesDescr")),
					new DesignerActionPropertyItem("ShowPlusMinus", "ShowPlusMinus", SR.GetString("PropertiesCategoryName"), SR.GetString("TreeViewShowPlusMinusDescr")),
				};
			}

			/// <include file='doc\TreeViewDesigner.uex' path='docs/doc[@for="TreeViewDesigner.ActionList.ImageList"]/*' />
			public ImageList ImageList
			{
				// The getter casts Component to TreeView, so it needs the designed component to be
				// a TreeView; the setter goes through the descriptor instead.
				get { return ((TreeView)Component).ImageList; }
				set { TypeDescriptor.GetProperties(Component)["ImageList"].SetValue(Component, value); }
			}

			/// <include file='doc\TreeViewDesigner.uex' path='docs/doc[@for="TreeViewDesigner.ActionList.CheckBoxes"]/*' />
			public bool CheckBoxes
			{
				get { return ((TreeView)Component).CheckBoxes; }
				// The read is direct and the write is through the descriptor, as with ImageList.
				set { TypeDescriptor.GetProperties(Component)["CheckBoxes"].SetValue(Component, value); }
			}

			/// <include file='doc\TreeViewDesigner.uex' path='docs/doc[@for="TreeViewDesigner.ActionList.ShowPlusMinus"]/*' />
			public bool ShowPlusMinus
			{
				get { return ((TreeView)Component).ShowPlusMinus; }
				// The read is direct and the write is through the descriptor, as with ImageList.
				set { TypeDescriptor.GetProperties(Component)["ShowPlusMinus"].SetValue(Component, value); }
			}

			/// <include file='doc\TreeViewDesigner.uex' path='docs/doc[@for="TreeViewDesigner.ActionList.EditNodes"]/*' />
			public void EditNodes()
			{
				// Opens the editor registered for the component's Nodes property.
				DesignerUtils.EditValue(Component, "Nodes");
			}
		}
	}
}

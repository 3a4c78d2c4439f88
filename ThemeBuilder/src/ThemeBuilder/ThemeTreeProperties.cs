/*
 * Extends the standard property grid with a Reset context menu and a per-node tooltip length
 * limit. EditNode is the entry point. It selects a tree node, expands all of its grid items and
 * picks the tooltip limit. The menu's item is enabled, and acts, only when the selected property
 * can be reset on the object that owns it. The tooltip is reached by reflection into private
 * PropertyGrid members, and the results are cached in two fields. If those members are not found,
 * the limit is simply not applied.
 */
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace Wisej.ThemeBuilder
{
	internal class ThemeTreeProperties : PropertyGrid
	{
		ContextMenuStrip contextMenu;

		// to resize the tooltip.
		object toolTip;
		FieldInfo toolTipMaxLengthField;

		protected override void OnCreateControl()
		{
			base.OnCreateControl();

			// The menu is built here rather than in a constructor, so it is created when the
			// control itself is created.
			contextMenu = new ContextMenuStrip();
			contextMenu.ShowImageMargin = false;
			contextMenu.Items.Add("Reset");
			contextMenu.Opening += contextMenu_Opening;
			contextMenu.ItemClicked += contextMenu_ItemClicked;

			this.ContextMenuStrip = contextMenu;
		}

		private void contextMenu_Opening(object sender, CancelEventArgs e)
		{
			if(SelectedGridItem != null && SelectedGridItem.PropertyDescriptor != null)
			{
				// The object that owns the selected property is the parent grid item's value, and
				// CanResetValue is checked against it.
				var target = this.SelectedGridItem.Parent.Value;
				var canReset = this.SelectedGridItem.PropertyDescriptor.CanResetValue(target);
				if (canReset)
					contextMenu.Items[0].Enabled = true;
				else
					contextMenu.Items[0].Enabled = false;
			}
			else
				contextMenu.Items[0].Enabled = false;

		}

		private void contextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if(e.ClickedItem.Text == "Reset")
			{
				if(SelectedGridItem != null)
				{
					var target = this.SelectedGridItem.Parent.Value;
					var canReset = this.SelectedGridItem.PropertyDescriptor.CanResetValue(target);
					if (canReset)
					{
						this.ResetSelectedProperty();
						// After the reset, PropertyValueChanged is raised with a null old value,
						// so listeners react to the reset as they would to an edit.
						this.OnPropertyValueChanged(new PropertyValueChangedEventArgs(this.SelectedGridItem, null));
					}
				}
			}
		}

		internal void EditNode(ThemeTreeNode treeNode)
		{
			// Nodes of the Appearances type are not edited, so the grid is left empty.
			if(treeNode.PropertyType == ThemePropertyType.Appearances)
			{
				this.SelectedObject = null;
				return;
			}

			this.SelectedObject = treeNode;
			this.ExpandAllGridItems();

			// Images nodes pass 0 and every other node passes 80.
			if(treeNode.PropertyType == ThemePropertyType.Images)
				SetTooltipMaxLength(0);
			else
				SetTooltipMaxLength(80);
		}

		private void SetTooltipMaxLength(int size)
		{
			// The reflection lookup runs only until a tooltip object has been found. If it finds
			// nothing, it is tried again on every call.
			if(toolTip == null)
			{
				// get tooltipmaxsize.
				var gridView = typeof(PropertyGrid).GetField("gridView", BindingFlags.Instance | BindingFlags.NonPublic);
				if (gridView != null)
				{
					var gridViewObject = gridView.GetValue(this);
					if (gridViewObject != null)
					{
						var controlToolTip = gridView.FieldType.GetProperty("ToolTip", BindingFlags.Instance | BindingFlags.NonPublic);
						if (controlToolTip != null)
						{
							toolTip = controlToolTip.GetValue(gridViewObject);

							// The length field is looked up on the declared type of the ToolTip
							// property, not on the runtime type of the tooltip object.
							toolTipMaxLengthField = controlToolTip.PropertyType.GetField("maximumToolTipLength", BindingFlags.NonPublic | BindingFlags.Instance);
						}
					}
				}
			}

			if( toolTip != null && toolTipMaxLengthField != null )
				toolTipMaxLengthField.SetValue(toolTip, size);
		}
	}
}

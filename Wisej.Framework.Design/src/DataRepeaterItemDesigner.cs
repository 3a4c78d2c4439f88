/*
 * Designs the repeater's item template. Its sizing handles follow the parent repeater's layout,
 * and while it has no children it paints a centered prompt to drop controls. The add and remove
 * handlers hooked in Initialize track whether children exist, and they invalidate the control when
 * that changes so the prompt appears or disappears.
 */
using System.Drawing;
using System.Windows.Forms.Design;
using Wisej.Base;
using Wisej.Web;

namespace Wisej.Design
{
	internal class DataRepeaterItemDesigner : ParentControlDesigner
	{
		private bool hasChildren;
		/// <summary>
		/// The parent is cast to DataRepeater. Vertical layout allows sizing from the bottom edge
		/// only and horizontal from the right edge only, matching the one dimension the repeater
		/// designer copies into ItemSize; other styles give no handles.
		/// </summary>
		public override SelectionRules SelectionRules
		{
			get
			{
				SelectionRules selectionRules = SelectionRules.None;
				switch (((DataRepeater)this.Control.Parent).LayoutStyle)
				{
				case DataRepeaterLayoutStyles.Vertical:
					selectionRules = SelectionRules.BottomSizeable;
					break;
				case DataRepeaterLayoutStyles.Horizontal:
					selectionRules = SelectionRules.RightSizeable;
					break;
				}
				return selectionRules;
			}
		}
		/// <summary>
		/// Repaints only on the first add; later adds change nothing.
		/// </summary>
		private void ChildControlAdded(object sender, ControlEventArgs e)
		{
			if (!this.hasChildren)
			{
				this.hasChildren = true;
				this.Control.Invalidate();
			}
		}
		/// <summary>
		/// Checks the live child list, so only removal of the last child resets the flag and
		/// repaints.
		/// </summary>
		private void ChildControlRemoved(object sender, ControlEventArgs e)
		{
			if (!this.Control.HasChildren)
			{
				this.hasChildren = false;
				this.Control.Invalidate();
			}
		}
		public override void Initialize(System.ComponentModel.IComponent comp)
		{
			base.Initialize(comp);
			this.Control.ControlAdded += new ControlEventHandler(this.ChildControlAdded);
			this.Control.ControlRemoved += new ControlEventHandler(this.ChildControlRemoved);
		}
		protected override void OnPaintAdornments(System.Windows.Forms.PaintEventArgs pe)
		{
			if (!this.Control.HasChildren)
			{
				using (StringFormat stringFormat = new StringFormat
				{
					Alignment = StringAlignment.Center,
					LineAlignment = StringAlignment.Center
				})
				{
					string @string = SR.GetString("DataRepeaterItemPromptToDragDrop");
					pe.Graphics.DrawString(@string, SystemFonts.DefaultFont, SystemBrushes.ControlText, this.Control.ClientRectangle, stringFormat);
				}
			}
		}
		protected override bool ShouldDrawBorder()
		{
			return true;
		}
	}
}

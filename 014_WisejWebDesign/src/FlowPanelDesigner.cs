#region Using directives
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Windows.Forms;
using Wisej.Core.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
#endregion
namespace Wisej.Web.Design {
	/// <include file='doc\FlowPayelDesigner.uex' path='docs/doc[@for="FlowPanelDesigner"]/*' />
	/// <devdoc>
	///      FlowPanelDesigner.
	/// </devdoc>
	internal class FlowPanelDesigner : PanelDesigner {
		
		/// <include file='doc\PanelDesigner.uex' path='docs/doc[@for="PanelDesigner.ParticipatesWithSnapLines"]/*' />
		public override bool ParticipatesWithSnapLines { get { return false; } }
		
		/// <include file='doc\ParentControlDesigner.uex' path='docs/doc[@for="ParentControlDesigner.SnapLines"]/*' />
		public override IList SnapLines {
			get {
				// The base list is cast to ArrayList so entries can be removed from it before it
				// is returned.
				ArrayList snapLines = (ArrayList)base.SnapLines;
				
				// the control will offset its Padding location itself
				// and we do not want to have a snaplines at the Padding inset.
				ArrayList removeList = new ArrayList(4);
				// Padding lines are collected first and removed afterwards, because removing from
				// the list inside this foreach would throw InvalidOperationException.
				foreach (SnapLine line in snapLines) {
					// Lines without a filter are always kept.
					if (line.Filter != null)
						if (line.Filter.Contains("Padding"))
							removeList.Add(line);
				}
				
				foreach (SnapLine line in removeList)
					snapLines.Remove(line);
				
				return snapLines;
			}
		}
		
		/// <include file='doc\FlowPayelDesigner.uex' path='docs/doc[@for="FlowPanelDesigner.OnDragDrop"]/*' />
		protected override void OnDragDrop(DragEventArgs de) {
			
			// call base class
			base.OnDragDrop(de);

			// refresh the designer layout.
			DesignerUtils.RefreshSelection(this.Component);
		}
	} // end of FlowPanelDesigner
} // end of Wisej.Web.Design

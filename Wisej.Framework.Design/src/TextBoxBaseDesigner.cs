using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using Wisej.Web;

namespace Wisej.Design
{
	/// <summary>
	/// Designer for the text boxes: an auto-sized single-line box keeps the height of its text, and
	/// the text baseline is offered as a snap line.
	/// </summary>
	internal class TextBoxBaseDesigner : ControlDesigner
	{
		/// <summary>
		/// Drops the top and bottom grips when the height follows the text.
		/// </summary>
		public override SelectionRules SelectionRules
		{
			get
			{
				var component = this.Component;
				var rules = base.SelectionRules | SelectionRules.AllSizeable;
				if (DesignerUtils.ReadProperty(component, "AutoSize", true) && !DesignerUtils.ReadProperty(component, "Multiline", false))
				{
					rules = rules & (SelectionRules.Moveable | SelectionRules.Visible |
						SelectionRules.Locked | SelectionRules.LeftSizeable | SelectionRules.RightSizeable);
				}
				return rules;
			}
		}

		/// <summary>
		/// Adds the text baseline, moved by the border as in UpDownBaseDesigner.
		/// </summary>
		public override IList SnapLines
		{
			get
			{
				ArrayList snapLines = (ArrayList)base.SnapLines;
				int baseline = DesignerUtils.GetTextBaseline(this.Control, ContentAlignment.TopLeft);
				var borderStyle = DesignerUtils.ReadProperty(this.Component, "BorderStyle", BorderStyle.Solid);
				baseline = (borderStyle == BorderStyle.None) ? baseline - 1 : baseline + 2;
				snapLines.Add(new SnapLine(SnapLineType.Baseline, baseline, SnapLinePriority.Medium));
				return snapLines;
			}
		}
	}
}

using System.Windows.Forms.Design;
using Wisej.Web;

namespace Wisej.Design
{
	/// <summary>
	/// Designer for the PictureBox: an auto-sized picture box can only be moved.
	/// </summary>
	internal class PictureBoxDesigner : ControlDesigner
	{
		public override SelectionRules SelectionRules
		{
			get
			{
				var rules = base.SelectionRules;
				if (this.Control is PictureBox pictureBox && pictureBox.SizeMode == PictureBoxSizeMode.AutoSize)
					rules &= ~SelectionRules.AllSizeable;
				return rules;
			}
		}
	}
}

using System.Windows.Forms;
using Wisej.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace Wisej.Design
{
	/// <summary>
	/// Designer for the Spacer component.
	/// </summary>
	internal class SpacerDesigner : ControlDesigner
	{
		public SpacerDesigner() : base()
		{
		}

		/// <summary>
		/// Show the grippers (dashed square border) at design-time.
		/// </summary>
		protected override bool ShouldDrawBorder()
		{
			// A spacer has no visible content of its own, so the border is always drawn to keep it
			// visible in the designer.
			return true;
		}
	}
}

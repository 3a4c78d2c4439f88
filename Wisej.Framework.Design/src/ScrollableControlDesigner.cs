using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Design;
using Wisej.Web;

namespace Wisej.Design
{
	/// <summary>
	/// Designer for the ScrollableControl.
	/// </summary>
	public class ScrollableControlDesigner : ParentControlDesigner
	{
		/// <summary>
		/// Initializes a new instance of the ScrollableControlDesigner object. 
		/// </summary>
		public ScrollableControlDesigner()
		{
		}
	}
}

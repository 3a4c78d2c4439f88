using System.Windows.Forms;

namespace Wisej.Web {
	/// <summary>
	/// Represents the method that handles the Format and Parse events of a Binding object. 
	/// </summary>
	public delegate void ConvertEventHandler(object sender, ConvertEventArgs e);

}

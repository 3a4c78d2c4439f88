using System.Windows.Forms;
using Wisej.Base;

namespace Wisej.Web {
	/// <summary>
	/// Represents the method that will handle the ItemChanged event of a BindingManagerBase instance.
	/// </summary>
		public delegate void ItemChangedEventHandler(object sender, ItemChangedEventArgs e);
}

using System;
using System.ComponentModel;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the data binding complete notification of the <see cref='ListView'/>.
	/// </summary>
	[ApiCategory("Lists & Grids/ListView")]
	public class ListViewBindingCompleteEventArgs : EventArgs
	{
		/// <summary>
		/// Records which kind of list change finished the binding.
		/// </summary>
		internal ListViewBindingCompleteEventArgs(ListChangedType listChangedType)
		{
			this.ListChangedType = listChangedType;
		}
		public ListChangedType ListChangedType
		{
			get;
			private set;
		}
	}
}

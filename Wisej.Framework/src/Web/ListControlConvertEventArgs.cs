using System;

namespace Wisej.Web
{
	///<summary>
	///Provides data for the ConvertEventArgs handler, which supports cancelling the formatting operation.
	///</summary>
	[ApiCategory("Lists & Grids/ListControl")]
	public class ListControlConvertEventArgs : ConvertEventArgs
	{
		//*********************************************************************/
		/// <summary>
		/// Creates new instance of ListControlConvertEventArgs.
		/// </summary>
		/// <param name="value">An object representing the value to convert.</param>
		/// <param name="desiredType">A type representing the desired value.</param>
		/// <param name="listItem">An object representing the list item to be used in the conversion</param>
		public ListControlConvertEventArgs(object value, Type desiredType, object listItem)
			: base(value, desiredType)
		{
			// Value and desired type go to the base class; only the list item is kept here,
			// unchecked, so it may be null.
			this.ListItem = listItem;
		}

		//*********************************************************************/
		/// <summary>
		/// The object to be used for obtaining display values.
		/// </summary>
		public object ListItem { get; private set; }

	}

}//Wisej.Web

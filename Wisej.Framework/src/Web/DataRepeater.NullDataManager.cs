using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Wisej.Base;

namespace Wisej.Web
{
	public partial class DataRepeater
	{
		/// <summary>
		/// A data connection abstraction for when the <see cref="DataRepeater" /> doesn't have a data connection.
		/// </summary>
		internal class NullDataManager : IDataManager
		{
			/// <summary>
			/// Occurs when the current position in the list changes.
			/// </summary>
			public event EventHandler PositionChanged
			{
				// Subscriptions are accepted and dropped, since an empty manager never changes.
				add
				{ 
				}

				remove
				{
				
				}
			}

			/// <summary>
			/// Occurs when the list managed by the data manager changes.
			/// </summary>
			public event ListChangedEventHandler ListChanged
			{
				add
				{
				}

				remove
				{

				}
			}

			/// <summary>
			/// The number of items in the managed list.
			/// </summary>
			public int Count
			{
				get
				{
					// Reports an empty list, which keeps ItemCount and paging at zero.
					return 0;
				}
				set
				{
					throw new System.InvalidOperationException(SR.GetString("DataRepeaterItemCountNeedsVirtualMode"));
				}
			}

			/// <summary>
			/// Gets or sets the index of the current item in the managed list.
			/// </summary>
			public int Position
			{
				get
				{
					// -1 means no current record; assigning any position throws.
					return -1;
				}
				set
				{
					throw new System.InvalidOperationException(SR.GetString("DataRepeaterMissingDataManager"));
				}
			}

			/// <summary>
			/// Adds a new item to the list.
			/// </summary>
			public void AddNew()
			{
				throw new System.InvalidOperationException(SR.GetString("DataRepeaterMissingDataManager"));
			}

			/// <summary>
			/// Cancels the current edit.
			/// </summary>
			public void CancelCurrentEdit()
			{
				throw new System.InvalidOperationException(SR.GetString("DataRepeaterMissingDataManager"));
			}

			/// <summary>
			/// Close the connection
			/// </summary>
			public void Close()
			{
			}

			/// <summary>
			/// Commit the changes to the current item
			/// </summary>
			public void EndCurrentEdit()
			{
				throw new System.InvalidOperationException(SR.GetString("DataRepeaterMissingDataManager"));
			}

			/// <summary>
			/// Removes the element at the specified index from the list.
			/// </summary>
			/// <param name="index">The zero-based index of the element to remove.</param>
			public void RemoveAt(int index)
			{
				throw new System.InvalidOperationException(SR.GetString("DataRepeaterMissingDataManager"));
			}
		}
	}
}

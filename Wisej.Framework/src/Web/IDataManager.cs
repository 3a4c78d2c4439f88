using System;
using System.ComponentModel;

namespace Wisej.Web
{
	/// <summary>
	/// Data connection used by the <see cref="DataRepeater"/> to read the number of items and the current
	/// position, and to add, remove and commit items, whether the data comes from a data source, from
	/// virtual mode or from nowhere.
	/// </summary>
	internal interface IDataManager
	{
		/// <summary>
		/// Occurs when the current position in the list changes.
		/// </summary>
		event EventHandler PositionChanged;

		/// <summary>
		/// Occurs when the list managed by the data manager changes.
		/// </summary>
		event ListChangedEventHandler ListChanged;

		/// <summary>
		/// Gets or sets the number of items in the managed list.
		/// </summary>
		int Count { get; set; }

		/// <summary>
		/// Gets or sets the index of the current item in the managed list.
		/// </summary>
		int Position { get; set; }

		/// <summary>
		/// Adds a new item to the list.
		/// </summary>
		void AddNew();

		/// <summary>
		/// Removes the item at the specified index.
		/// </summary>
		void RemoveAt(int index);

		/// <summary>
		/// Cancels the current edit.
		/// </summary>
		void CancelCurrentEdit();

		/// <summary>
		/// Commits the changes to the current item.
		/// </summary>
		void EndCurrentEdit();

		/// <summary>
		/// Closes the connection.
		/// </summary>
		void Close();
	}
}
